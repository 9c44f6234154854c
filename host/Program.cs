// The host: does the engine's part for the scripts. It reads PlayerPrefs, boots GlobalStore, then
// runs frames of 1/60 s and feeds input as the commands typed on standard input ask.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class Host
{
    /// <summary>
    /// Engine.Frame runs one FixedUpdate and physics step per 0.02 s it has gathered, so frames of
    /// 1/60 s give five fixed steps every six frames (0.1 s). The first frame runs none, because
    /// 0.0167 is below 0.02.
    /// </summary>
    public const float FrameTime = 1 / 60f;
    static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

    public static void Main(string[] args)
    {
        // Lite unless some argument is exactly "full". Boot copies this flag into GlobalStore when
        // it builds, so it must be set before Start.
        Scenes.isLite = !args.Contains("full");
        // With no PREFS_FILE variable, the file in the working directory is used. A missing file
        // leaves every pref at its default.
        Start(Environment.GetEnvironmentVariable("PREFS_FILE") ?? "playerprefs.txt");
        string line;
        while (!Engine.quit && (line = Console.ReadLine()) != null) Run(line);
        // Input that ends without a script quitting still goes through Application.Quit, so
        // PlayerPrefs are saved either way.
        if (!Engine.quit) Application.Quit();
    }

    // Boots as the game's first scene does: GlobalStore's Awake loads Menu at the end of the first frame.
    public static void Start(string prefsFile)
    {
        Engine.Reset();
        PlayerPrefs.Load(prefsFile);
        // Builders must be registered before LoadScene, which otherwise logs "No scene named Boot"
        // and builds nothing.
        Scenes.Register();
        Engine.LoadScene("Boot", false);
        Frames(1);
    }

    public static void Frames(int n)
    {
        // Stops early if a script calls Application.Quit partway through the count.
        for (int i = 0; i < n && !Engine.quit; i++) Engine.Frame(FrameTime);
    }

    public static void Run(string line)
    {
        // Empty entries are dropped, so repeated spaces between words do no harm.
        var w = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0) return;
        try
        {
            switch (w[0])
            {
                // "frames" with no count throws IndexOutOfRangeException, which the catch below
                // reports.
                case "frames": Frames(int.Parse(w[1])); break;
                case "press": Point(w); break;
                case "move": Input.SetPointer(true, float.Parse(w[1], Inv), float.Parse(w[2], Inv)); break;
                // Lifts the pointer where it already is, so scripts see the button-up at the last
                // pressed or moved position.
                case "release": Input.SetPointer(false, Input.mousePosition.x, Input.mousePosition.y); break;
                case "tap":
                    // Press, one frame held, release, then one more frame so scripts can see
                    // GetMouseButtonUp. If the target cannot be found, no frame runs.
                    if (!Point(w)) break;
                    Frames(1);
                    Run("release");
                    Frames(1);
                    break;
                case "key":
                    // The name is case-sensitive and must be one of the four KeyCode members. Any
                    // other name throws ArgumentException.
                    var key = (KeyCode)Enum.Parse(typeof(KeyCode), w[1]);
                    Input.SetKey(key, true);
                    // GetKeyDown is true only in the first of these frames, because Input.EndFrame
                    // clears it.
                    Frames(w.Length > 2 ? int.Parse(w[2]) : 1);
                    Input.SetKey(key, false);
                    break;
                // Only the x tilt is set; y and z stay at zero.
                case "tilt": Input.acceleration = new Vector3(float.Parse(w[1], Inv), 0, 0); break;
                case "show": if (w.Length > 1) ShowObject(string.Join(" ", w.Skip(1))); else Show(); break;
                default: Console.WriteLine("Unknown command: " + w[0] + " (frames, press, move, release, tap, key, tilt, show)"); break;
            }
        }
        catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException)
        {
            // Only these three kinds are caught here. Exceptions thrown inside scripts are already
            // reported by Engine.Send.
            Console.WriteLine("Cannot read '" + line + "': " + e.Message);
        }
    }

    // Puts the pointer down at a screen point, or at the screen position of a named object on screen.
    static bool Point(string[] w)
    {
        // Exactly two words with a numeric first one are taken as pixels, e.g. "press 640 360". A
        // non-numeric second word then throws FormatException, which Run reports.
        if (w.Length == 3 && float.TryParse(w[1], NumberStyles.Float, Inv, out _)) { Input.SetPointer(true, float.Parse(w[1], Inv), float.Parse(w[2], Inv)); return true; }
        var name = string.Join(" ", w.Skip(1));
        var o = GameObject.Find(name);
        if (o == null) { Console.WriteLine("No object named " + name); return false; }
        // With the camera's orthographicSize of 25, a point 22 units above its centre gives
        // viewport y 22/25/2+0.5 = 0.94, which is pixel 676.8 on the 720-pixel screen.
        Vector3 v = Camera.main.WorldToViewportPoint(o.transform.position);
        if (v.x < 0 || v.x > 1 || v.y < 0 || v.y > 1) { Console.WriteLine(name + " is off screen"); return false; }
        Input.SetPointer(true, v.x * Screen.width, v.y * Screen.height);
        return true;
    }

    /// <summary>
    /// Up to three decimals with trailing zeros dropped: 0.5 prints "0.5" and 1 prints "1".
    /// </summary>
    static string Alpha(Renderer r) { return r.material.color.a.ToString("0.###", Inv); }

    public static void Show()
    {
        Console.WriteLine("scenes: " + string.Join(", ", Engine.loadedScenes) + "   time scale " + Time.timeScale.ToString(Inv));
        // Only objects that are active and whose renderer is enabled are listed.
        foreach (var o in Engine.Objects())
            if (o.activeInHierarchy && o.renderer && o.renderer.enabled)
                Console.WriteLine("  " + o.name + " " + o.transform.position + " alpha " + Alpha(o.renderer));
        var store = GameObject.Find("GlobalStore");
        if (store == null) return;
        var d = store.GetComponent<DontDestroy>();
        // Only public instance fields declared on DontDestroy itself are shown, not inherited
        // ones.
        Console.WriteLine("GlobalStore: " + string.Join(" ", typeof(DontDestroy).GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly).Select(f => f.Name + "=" + Convert.ToString(f.GetValue(d), Inv))));
    }

    static void ShowObject(string name)
    {
        var o = GameObject.Find(name);
        if (o == null) { Console.WriteLine("No object named " + name); return; }
        var t = o.transform;
        Console.WriteLine(name + " tag " + o.tag + ", position " + t.position + ", local " + t.localPosition + ", scale " + t.localScale + ", angles " + t.localEulerAngles);
        if (o.renderer) Console.WriteLine("  renderer " + (o.renderer.enabled ? "on" : "off") + ", alpha " + Alpha(o.renderer));
        Console.WriteLine("  components: " + string.Join(", ", o.GetComponents<Component>().Select(c => c.GetType().Name)));
    }
}
