// Placeholder scenes, built in code instead of Unity scene files: blank objects with the names,
// tags, children and components that the scripts look up, and the inspector fields they read.
using System;
using UnityEngine;

public static class Scenes
{
    /// <summary>
    /// Main sets this before Start. Boot reads it once, when it builds GlobalStore.
    /// </summary>
    public static bool isLite = true;

    public static void Register()
    {
        Engine.RegisterScene("Boot", Boot);
        Engine.RegisterScene("Menu", Menu);
        Engine.RegisterScene("Game", Game);
        // Level_1 through Level_30 all map to the same builder.
        for (int n = 1; n <= 30; n++) Engine.RegisterScene("Level_" + n, Level);
    }

    // A blank object with a renderer, placed at a local position under its parent.
    static GameObject Obj(string name, GameObject parent, float x, float y, float z = 0, string tag = "Untagged", bool visible = true)
    {
        // Every object made here carries a Renderer, so it appears in Show while visible. With a
        // null parent it is a root object, which a non-additive load removes unless the object is
        // kept.
        var o = new GameObject(name) { tag = tag };
        o.transform.SetParent(parent ? parent.transform : null);
        o.transform.localPosition = new Vector3(x, y, z);
        o.AddComponent<Renderer>().enabled = visible;
        return o;
    }

    /// <summary>
    /// Returns the same object so that calls can be chained.
    /// </summary>
    static GameObject Scaled(this GameObject o, float x, float y, float z = 1)
    {
        o.transform.localScale = new Vector3(x, y, z);
        return o;
    }

    static T Add<T>(this GameObject o) where T : Component { return o.AddComponent<T>(); }

    /// <summary>
    /// A root object with only an AudioSource and no renderer, so Show never lists it.
    /// </summary>
    static AudioSource Sound(string name) { return new GameObject(name).Add<AudioSource>(); }

    static GameObject Camera(float size)
    {
        // Camera.main finds the camera by this tag.
        var cam = new GameObject("Main Camera") { tag = "MainCamera" };
        cam.transform.localPosition = new Vector3(0, 0, -10);
        // A size of 25 shows 50 units of height and 50*1280/720 ≈ 88.9 units of width, so x beyond
        // about ±44.4 from the camera is off screen.
        cam.Add<Camera>().orthographicSize = size;
        return cam;
    }

    static void Boot()
    {
        // The flag is copied at build time, so a later change to isLite does not reach the store.
        new GameObject("GlobalStore").Add<DontDestroy>().isLite = isLite;
    }

    static void Menu()
    {
        var cam = Camera(25);
        cam.Add<menu>().click_sound = Sound("click_sound");
        Obj("back1", cam, 0, 0, 5);
        Obj("overlay", cam, 0, 0, 1);
        // rate_app and props_s share the same point, so tapping either by name presses the same
        // pixel.
        Obj("corner", cam, 0, 22, 0, "Selector");
        Obj("rate_app", cam, 0, -22, 0, "Selector");
        Obj("props_s", cam, 0, -22, 0, "Selector");
        Obj("exitpromt", cam, 0, -15, 0, "Untagged", false);
        var pages = Obj("pages", cam, 0, -8);
        Obj("point1g", pages, -2, 0);
        Obj("point2g", pages, 2, 0, 0, "Untagged", false);

        // Helicopter pages: h1-h3 on the first, h4-h6 132 units to the right. No button stands at the
        // view's centre x, which menu.cs reads as "no press yet".
        var select = Obj("SelectHelicopter", cam, 132, 0);
        Obj("selheli", select, 0, 15);
        for (int h = 1; h <= 6; h++)
        {
            // Local x for h1 to h6 is -22, 3, 28, then 110, 135, 160, under a parent that is
            // itself 132 units to the right.
            var button = Obj("select_h" + h, select, (h - 1) / 3 * 132 + ((h - 1) % 3 - 1) * 25 + 3, 0, 0, "Selector");
            Obj("glow_red", button, 0, 0, 0, "Untagged", h > 1);
            // Only h1 starts with glow showing; h2 to h6 show glow_red.
            Obj("glow", button, 0, 0, 0, "Untagged", h == 1);
        }

        var props = Obj("Properties", cam, 100, 0);
        string[] controls = { "control_gyro", "control_keys", "control_joystik" }, glows = { "glow_accel", "glow_keys", "glow_joy" };
        for (int i = 0; i < 3; i++)
        {
            // Buttons sit at x -17, 3 and 23, each with its hidden glow at the same spot.
            Obj(controls[i], props, (i - 1) * 20 + 3, 8, 0, "Selector");
            Obj(glows[i], props, (i - 1) * 20 + 3, 8, 0, "Untagged", false);
        }
        Obj("line_point", Obj("line", props, 0, -10).Scaled(30, 1), 0, 0);

        // These are root objects, not camera children, so they stay where they are when the camera
        // moves.
        Obj("logo", null, 0, 40, -10);
        // The Tween's scale and time fields are set to 1.2 and 1.
        var pulse = Obj("touch", null, 0, -40, -10).Add<Tween>();
        pulse.scale = new Vector3(1.2f, 1.2f, 1);
        pulse.time = 1;
        Obj("copyright", null, 0, -50, -10);
        var title = Obj("title_heli", null, 0, 20, -10);
        title.Add<Animation>();
        title.Add<animTimer>().Delay = 1.5f;

        // Level pages, 15 buttons each, at x -132 and -264.
        for (int n = 1; n <= 30; n++)
        {
            int i = (n - 1) % 15;
            // Rows of five, 15 units apart, at y 12, 0 and -12. Level 1 sits at (-162, 12), level
            // 15 at (-102, -12), and level 16 starts the second page at (-294, 12).
            var button = Obj("but_lev_" + n, null, -132 * (1 + (n - 1) / 15) + (i % 5 - 2) * 15, 12 - i / 5 * 12, -10, "Selector");
            Obj("number", button, 0, 0).Add<TextMesh>().text = n.ToString();
            Obj("glow_red", button, 0, 0);
            // Star glows at local x -2, 0 and 2, all hidden at first.
            for (int s = 1; s <= 3; s++) Obj("star_glow_" + s, button, (s - 2) * 2, -3, 0, "Untagged", false);
        }
    }

    static void Game()
    {
        var cam = Camera(25);
        var over = cam.Add<menu_over>();
        over.click_sound = Sound("click_sound");
        // A separate root object carries start_level, apart from the camera.
        new GameObject("Game").Add<start_level>();

        Obj("overlay", cam, 0, 0, 1);
        Obj("menu_s", cam, 0, 21, 0, "Menu");
        Obj("renew_s", cam, 0, 21, 0, "Menu");
        Obj("corner", cam, 0, 21, 0, "Menu", false);
        Obj("skip", cam, 0, -18, 0, "Menu", false);
        Obj("skip2", cam, 0, -21, 0, "Untagged", false);
        Obj("overglow", cam, 0, -18, 0, "Untagged", false);
        // Each of these is scaled 13 by 13 and hidden at first.
        foreach (var b in new[] { "button_up", "button_right", "button_left", "joy_left" }) Obj(b, cam, 0, -18, 0, "Menu", false).Scaled(13, 13);
        Obj("joy_right", cam, 0, -18, 0, "Untagged", false).Scaled(13, 13);
        Obj("exitpromt", cam, 0, -15, 0, "Untagged", false);
        new GameObject("txt").Add<GUIText>();
        // The camera is 25 units tall here too, so x 120 is off screen, and "tap next" reports
        // this until something moves the panel into view.
        var moved = Obj("moved", cam, 120, 0);
        Obj("renew", moved, -20, 0, 0, "Menu", false);
        Obj("tomenu", moved, 0, 0, 0, "Menu", false);
        Obj("next", moved, 20, 0, 0, "Menu", false);
        Obj("complete", moved, 0, 35, 0, "Untagged", false);
        // Stars at x -10, 0 and 10, each with a hidden glow child.
        for (int s = 1; s <= 3; s++) Obj("star_glow_" + s, Obj("star_" + s, moved, (s - 2) * 10, -37, 0, "Untagged", false), 0, 0, 0, "Untagged", false);

        var helicopter = Obj("Helicopter", null, 0, 20);
        // heli has no Renderer, so Show never lists it. It sits under Helicopter at (0, 20).
        var heli = new GameObject("heli");
        heli.transform.SetParent(helicopter.transform);
        heli.Add<LineRenderer>();
        var body = heli.Add<Rigidbody>();
        // Kinematic bodies are never moved by Engine's physics, and their velocity is zeroed each
        // step until isKinematic is cleared.
        body.isKinematic = true; body.mass = 45; body.drag = 2;
        var kruk = Obj("kruk", helicopter, 0, 0).Scaled(0.3f, 0.3f, 0.3f);
        var hook = kruk.Add<Rigidbody>();
        hook.isKinematic = true; hook.drag = 2;
        kruk.Add<Collider>();
        // A disabled collider is left out of every trigger test.
        Obj("kruk_col", kruk, 0, 0).Add<Collider>().enabled = false;
        Obj("kruk3_b", helicopter, 0, 0).Add<LineRenderer>();
        Obj("tros_1", heli, 0, -0.3f);
        Obj("tros_2", heli, 0, -0.6f);
        var rotor = Obj("rotor", heli, 0, 0.5f).Scaled(1.5f, 0.2f, 0.5f);
        // Engine sends trigger messages only when one of the two colliders is a trigger, so the
        // rotor's overlaps reach both objects.
        rotor.Add<Collider>().isTrigger = true;
        // A single AudioSource, shared by rotor_collision and the helicopter script.
        var electro = Sound("electro_sound");
        rotor.Add<rotor_collision>().electro_sound = electro;
        var rotate = Obj("rotatepoint", heli, 0, 0);
        for (int h = 1; h <= 6; h++) { Obj("heli_side" + h, rotate, 0, 0); Obj("heli3D" + h, rotate, 0, 0); }
        for (int p = 0; p <= 4; p++) Obj(p.ToString(), null, 0, 0, 0, "Untagged", false);
        Obj("iskry", null, 0, 0, -7, "Untagged", false);
        var wreck = Obj("heli_destroy", null, 0, 50, 0, "Untagged", false);
        wreck.Add<Animation>();
        for (int d = 1; d <= 5; d++) {
            // Pieces at x -1, -0.5, 0, 0.5 and 1, raised 0.3 for odd d.
            var piece = Obj("heli_destroy_" + d, wreck, (d - 3) * 0.5f, 0.3f * (d % 2), 0, "Untagged", false).Add<Rigidbody>();
            piece.isKinematic = true; piece.mass = 20;
        }
        Obj("explosion", wreck, 0, 0, 0, "Untagged", false);
        Sound("crash_sound");

        var tros = heli.Add<SpringJoint>();
        // maxDistance is left at 0, so once the hook is no longer kinematic, each physics step
        // pulls it back onto heli's position.
        tros.connectedBody = hook;
        var script = heli.Add<helicopter>();
        script.tros = tros;
        script.rotor_sound = Sound("rotor_sound");
        script.rotor_sound.pitch = 0.8f;
        script.rotor_sound.volume = 0;
        script.get_sound = Sound("get_sound");
        script.star_sound = Sound("star_sound");
        script.win_sound = Sound("win_sound");
        script.electro_sound = electro;
        heli.Add<energy>().curtrans = heli.transform;

        cam.Add<camera2d>().target = heli.transform;
        var background = Obj("background", null, 0, 0, 20);
        background.Add<parallax>().target = cam.transform;
        // Reads back the parallax added two lines above.
        background.GetComponent<parallax>().ParalaxFactor = 0.5f;
    }

    // One layout serves every level: finish, a box, its slot and a star on each side.
    static void Level()
    {
        Obj("finish", null, 0, -10);
        // Scale 200 by 2 about (40, -14), so the collider spans x -60 to 140 and y -15 to -13. The
        // hidden left and right markers below sit at its two ends.
        Obj("terrain", null, 40, -14).Scaled(200, 2).Add<Collider>();
        Obj("left", null, -60, 0, 0, "Untagged", false);
        Obj("right", null, 140, 0, 0, "Untagged", false);
        // A kinematic body that serves only as the slots' joint anchor.
        var ground = new GameObject("ground").Add<Rigidbody>();
        ground.isKinematic = true;
        for (int i = 0; i < 2; i++)
        {
            float height = 1 + i;
            float side = 1 - 2 * i;
            // i = 0 gives a box 1 high at (10, -12.5); i = 1 gives one 2 high at (-10, -12). Both
            // rest their bottom on the terrain top at y -13.
            var box = Obj("box", null, 10 * side, -13 + height / 2, 0, "Box").Scaled(1, height);
            box.Add<Rigidbody>().useGravity = false;
            box.Add<Collider>();
            box.Add<MeshFilter>().mesh.bounds = new Bounds(Vector3.zero, new Vector3(1, height, 1));
            Obj("box_g", box, 0, 0, 0, "Untagged", false);
            Obj("glow2", box, 0, 0);
            Obj("glow3", box, 0, 0, 0, "Untagged", false);
            // Each slot sits 8 units further out than its box, at x 18 or -18.
            var slot = Obj("box_in", null, 18 * side, -13 + height / 2, 0, "Box_in");
            slot.Add<MeshFilter>().mesh.bounds = box.GetComponent<MeshFilter>().mesh.bounds;
            // The slot has no Rigidbody of its own, so Engine's joint step passes it by and it
            // stays where it is.
            slot.Add<FixedJoint>().connectedBody = ground;
            // Stars have no Collider, so no trigger message ever involves them.
            Obj("star", null, 5 * side, -8, 0, "Bonus").Add<Animation>();
        }
        var back = Obj("arrow_back", null, -3, -8, 0, "Untagged", false).Scaled(3, 3);
        back.Add<Collider>().isTrigger = true;
        back.Add<Animation>();
        back.Add<arrow_fade>();
        // Scaled 2, the trigger box covers x 17 to 19 and y -11 to -9.
        var arrow = Obj("arrow", null, 18, -10).Scaled(2, 2);
        arrow.Add<Collider>().isTrigger = true;
        arrow.Add<Animation>();
        arrow.Add<arrow_fade>();
    }
}
