// Small working replacement for the iTween tweening library (not served by any registry): MoveTo,
// ScaleTo, RotateTo (local angles) and FadeTo with the arguments that src/ passes. Each tween is a
// component on its object, advanced each frame on scaled time; at its end it sets the target exactly.
using System;
using System.Collections;
using System.Linq;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType { linear, easeInOutQuad, easeOutQuad }

    string kind;
    Hashtable args;
    float delay, time, elapsed;
    bool begun, pingPong, local;
    EaseType ease;
    Vector3 from, to;
    bool[] axes;

    public static Hashtable Hash(params object[] args)
    {
        var h = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2) h[args[i]] = args[i + 1];
        return h;
    }

    public static void MoveTo(GameObject target, Hashtable args) { Launch(target, "move", args); }
    public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, "scale", args); }
    public static void RotateTo(GameObject target, Hashtable args) { Launch(target, "rotate", args); }
    public static void FadeTo(GameObject target, Hashtable args) { Launch(target, "fade", args); }
    public static void FadeTo(GameObject target, float alpha, float time) { FadeTo(target, Hash("alpha", alpha, "time", time)); }

    static float Number(Hashtable args, string key, float otherwise)
    {
        return args.ContainsKey(key) ? Convert.ToSingle(args[key]) : otherwise;
    }

    // A new tween of the same kind replaces the one running on the object.
    static void Launch(GameObject target, string kind, Hashtable args)
    {
        foreach (var old in target.GetComponents<iTween>().Where(t => t.kind == kind)) { Destroy(old); old.enabled = false; }
        var tween = (iTween)target.AddComponent(typeof(iTween));
        tween.kind = kind;
        tween.args = args;
        tween.time = Number(args, "time", 1);
        tween.delay = Number(args, "delay", 0);
        tween.local = args.ContainsKey("islocal") && (bool)args["islocal"];
        tween.pingPong = Convert.ToString(args["looptype"]) == "pingPong";
        object e = args["easetype"];
        // With no easetype the tween is linear here, whereas iTween's default ease is easeOutExpo,
        // and an unknown name makes Enum.Parse throw.
        tween.ease = e is EaseType t ? t : e == null ? EaseType.linear : (EaseType)Enum.Parse(typeof(EaseType), e.ToString());
    }

    Vector3 Current()
    {
        if (kind == "move") return local ? transform.localPosition : transform.position;
        if (kind == "scale") return transform.localScale;
        // Rotation tweens blend each local Euler angle on its own, so 350 to 10 runs back through
        // 180. iTween's rotate interpolation takes the shorter way round.
        if (kind == "rotate") return transform.localEulerAngles;
        var r = Renderers().FirstOrDefault();
        return new Vector3(r ? r.material.color.a : 1, 0, 0);
    }

    Renderer[] Renderers() { return gameObject.GetComponentsInChildren<Renderer>(); }

    void Begin()
    {
        begun = true;
        from = Current();
        to = from;
        if (kind == "fade") { to.x = Number(args, "alpha", from.x); return; }
        if (kind == "scale") { to = (Vector3)args["scale"]; return; }
        to = new Vector3(Number(args, "x", from.x), Number(args, "y", from.y), Number(args, "z", from.z));
    }

    void Apply(Vector3 v)
    {
        if (kind == "move") { if (local) transform.localPosition = v; else transform.position = v; }
        else if (kind == "scale") transform.localScale = v;
        else if (kind == "rotate") transform.localEulerAngles = v;
        else foreach (var r in Renderers()) { Color c = r.material.color; c.a = v.x; r.material.color = c; }
    }

    float Eased(float t)
    {
        if (ease == EaseType.easeInOutQuad) return t < 0.5f ? 2 * t * t : 1 - 2 * (1 - t) * (1 - t);
        if (ease == EaseType.easeOutQuad) return 1 - (1 - t) * (1 - t);
        return t;
    }

    // Runs after the scripts' Update, so a tween started this frame moves this frame.
    public virtual void LateUpdate()
    {
        if (delay > 0) { delay -= Time.deltaTime; return; }
        if (!begun) Begin();
        elapsed += Time.deltaTime;
        float t = time > 0 ? Math.Min(1, elapsed / time) : 1;
        Apply(t >= 1 ? to : from + (to - from) * Eased(t));
        if (t < 1) return;
        if (!pingPong) { Destroy(this); enabled = false; return; }
        elapsed = 0;
        Vector3 swap = from; from = to; to = swap;
    }
}
