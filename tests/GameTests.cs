/*
 * Drives whole levels through the World helper. World.Level loads Game and Level_1 with a control
 * type and returns the store, and World.Run plays scripted frames, keys, taps, presses and tilts.
 * The tests often place the helicopter directly through Put or Carry and then let frames pass, so
 * physics, hooks, slots, stars, damage and the camera react. They then check positions, tags,
 * renderers, sound play counts, HUD visibility and saved prefs.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class GameTests
{
    static Transform Heli { get { return World.Find("heli").transform; } }
    static GameObject[] Tagged(string tag) { return GameObject.FindGameObjectsWithTag(tag); }
    /// <summary>
    /// Only x and y change, and z is kept so the object stays in its depth layer.
    /// </summary>
    static void Put(Transform t, float x, float y) { t.position = new Vector3(x, y, t.position.z); }
    // Moves the helicopter with its hook and what hangs on it.
    static void Carry(float x, float y)
    {
        // The same offset moves every piece, so the hook and a hanging box keep their places under
        // the helicopter. For a helicopter at (-0.15, -8.65), Carry(10, -9.6) shifts everything by
        // (10.15, -0.95).
        Vector3 d = new Vector3(x, y, 0) - Heli.position;
        foreach (var t in new[] { Heli, World.Find("kruk").transform }.Concat(Tagged("Box").Where(b => b.hingeJoint).Select(b => b.transform)))
            t.position = t.position + d;
    }
    static AudioSource Sound(string name) { return World.Find(name).audio; }

    [Fact]
    public void LevelStartPlacesHudControlsAndHelicopterByFinish()
    {
        var store = World.Level("keys");
        Assert.Equal(new[] { "Game", "Level_1" }, Engine.loadedScenes);
        Assert.Equal(-44.44f, World.Find("menu_s").transform.localPosition.x, 2);
        Assert.Equal(44.44f - 39.5f, World.Find("skip").transform.localPosition.x, 2);
        // Keys control shows the arrow buttons and hides the joystick, and joystick control
        // (checked at the end) does the reverse.
        Assert.True(World.Shown("button_up") && World.Shown("button_left") && !World.Shown("joy_left"));
        Assert.Equal(new Vector3(-0.15f, -8.65f, 0).x, Heli.position.x, 3);
        Assert.False(Heli.GetComponent<Rigidbody>().isKinematic);
        Assert.True(World.Find("heli_side1").activeSelf);
        // After 200 frames the arrow button has faded to alpha 0.1, the overlay is gone and the
        // rotor plays at volume 0.3.
        World.Run("frames 200");
        Assert.Equal(0.1f, World.Find("button_up").renderer.material.color.a);
        Assert.False(World.Shown("overlay"));
        Assert.Equal(0.3f, Sound("rotor_sound").volume, 2);

        World.Level("joy");
        Assert.True(World.Shown("joy_left") && !World.Shown("button_up"));
    }

    [Theory]
    [InlineData(1, "heli_side2")]
    [InlineData(6, "heli_side6")]
    public void CurrentHeliChoosesItsModel(int heli, string model)
    {
        World.Level("keys", heli);
        // Exactly one of heli_side1 to heli_side6 may exist, and it must be the model named in the
        // case.
        Assert.Equal(new[] { model }, Enumerable.Range(1, 6).Select(h => "heli_side" + h).Where(n => World.Find(n) != null));
        Assert.Null(World.Find("heli3D1"));
    }

    [Fact]
    public void KeysAndButtonsLiftAndSteerTurnAndRaiseRotorPitch()
    {
        World.Level("keys");
        float y = Heli.position.y;
        World.Run("key UpArrow 60");
        Assert.True(Heli.position.y > y + 1);
        float x = Heli.position.x;
        var rotate = World.Find("rotatepoint").transform;
        // Left is held one frame at a time until the turn is under way, meaning the y angle lies
        // between 2 and 178. The loop stops after 300 frames.
        for (int i = 0; i < 300 && !(rotate.localEulerAngles.y > 2 && rotate.localEulerAngles.y < 178); i++) World.Run("key LeftArrow");
        World.Run("frames 1");
        Assert.True(Heli.position.x < x - 2);
        // heli3D1 is looked up among all objects, not through World.Find, and during the turn it
        // is active while the side model is gone.
        Assert.True(Engine.Objects().Single(o => o.name == "heli3D1").activeSelf);
        Assert.Null(World.Find("heli_side1"));
        World.Run("frames 80");
        // Eighty frames later the turn has settled near 180, the side model is back and the rotor
        // pitch has returned to 1.
        Assert.Equal(179.9f, World.Find("rotatepoint").transform.localEulerAngles.y, 1);
        Assert.True(World.Find("heli_side1").activeSelf);
        Assert.Equal(1, Sound("rotor_sound").pitch, 2);
        x = Heli.position.x;
        // Holding the on-screen right button for 60 frames must push the helicopter more than 0.5
        // units right.
        World.Run("press button_right", "frames 60", "release", "frames 1");
        Assert.True(Heli.position.x > x + 0.5f);
    }

    [Fact]
    public void TiltWithATapAndTheJoystickFly()
    {
        World.Level("accel");
        float y = Heli.position.y;
        // A tilt of 0.5 with a press held at screen point (1000, 600) for 90 frames lifts the
        // helicopter and drifts it right.
        World.Run("tilt 0.5", "press 1000 600", "frames 90", "release");
        Assert.True(Heli.position.y > y + 1);
        Assert.True(Heli.position.x > 0.5f);

        World.Level("joy");
        y = Heli.position.y;
        // Pressing at (200, 150) and dragging to (200, 250) deflects the joystick, whose y scale
        // becomes 14, and the helicopter climbs.
        World.Run("press 200 150", "frames 1", "move 200 250", "frames 60");
        Assert.Equal(14, World.Find("joy_left").transform.localScale.y);
        Assert.True(Heli.position.y > y + 1);
    }

    [Fact]
    public void NoSidewaysForceNearFinishAndASoftCeiling()
    {
        World.Level("keys");
        World.Run("key RightArrow 60");
        // Sixty frames of Right leave x exactly at its start of -0.15, so no sideways force acts
        // near the finish.
        Assert.Equal(-0.15f, Heli.position.x, 3);
        Put(Heli, 5, 12);
        // Placed at y 12, sixty frames of Up still end below 11.
        World.Run("key UpArrow 60");
        Assert.True(Heli.position.y < 11);
    }

    [Fact]
    public void TiltOverHalfSetsDamageFifty()
    {
        var store = World.Level("keys", 6);
        // Even with a maximum damage of 150, a 70 degree tilt leaves damage between 49 and 50
        // after three frames.
        store.curhelimaxdamage = 150;
        Heli.rotation = Quaternion.Euler(0, 0, 70);
        World.Run("frames 3");
        Assert.InRange(store.damage, 49, 50);
    }

    [Fact]
    public void HookTakesBoxAndSlotOfItsHeightTakesItUntilTheLevelIsFull()
    {
        World.Level("keys");
        // The box furthest right is the one the hook reaches at x 10.
        var box = Tagged("Box").OrderByDescending(b => b.transform.position.x).First();
        Carry(10, -9.6f);
        // Ninety frames at the box let the hook attach it with a hinge and play the pickup sound
        // once.
        World.Run("frames 90");
        Assert.NotNull(box.hingeJoint);
        Assert.Equal(1, Sound("get_sound").plays);
        Carry(18, -9.6f);
        World.Run("frames 90");
        // At the slot of its height the box loses its tag and its plain renderer and shows its
        // glow children. It also gets a FixedJoint, and one of the level's two slots stays open.
        Assert.Equal("Untagged", box.tag);
        Assert.Single(Tagged("Box_in"));
        Assert.False(box.renderer.enabled);
        Assert.True(menu.FindChild(box, "box_g").renderer.enabled && menu.FindChild(box, "glow3").renderer.enabled);
        Assert.NotNull(box.GetComponent<FixedJoint>());
        Assert.False(World.Shown("arrow_back"));

        // The second box is fetched at y -8.6 and left at the other slot, which empties Box_in and
        // shows the back arrow.
        Carry(-10, -8.6f);
        World.Run("frames 90");
        Carry(-18, -8.6f);
        World.Run("frames 90");
        Assert.Empty(Tagged("Box_in"));
        Assert.True(World.Shown("arrow_back"));
    }

    [Fact]
    public void SlotOfAnotherHeightRefusesABoxAndABoxWithoutHingeDrops()
    {
        World.Level("keys");
        Carry(10, -9.6f);
        World.Run("frames 90");
        // The box taken at y -9.6 is brought to the slot at y -9.1, which refuses it, so both
        // slots and both boxes keep their tags.
        Carry(-18, -9.1f);
        World.Run("frames 90");
        Assert.Equal(2, Tagged("Box_in").Length);
        Assert.Equal(2, Tagged("Box").Length);
        var box = Tagged("Box").Single(b => b.hingeJoint);
        // Destroy takes effect at the end of the frame. The box then hangs without a hinge, and
        // two frames after the move the electro sound plays once and the hook is shown.
        Object.Destroy(box.hingeJoint);
        Carry(-5, -9.1f);
        World.Run("frames 2");
        Assert.Equal(1, Sound("electro_sound").plays);
        Assert.True(World.Shown("kruk"));
    }

    [Fact]
    public void StarNearbyIsCollectedOnce()
    {
        World.Level("keys");
        var star = Tagged("Bonus").OrderByDescending(b => b.transform.position.x).First();
        // Placing the helicopter at (5, -7) puts it near the rightmost star.
        Put(Heli, 5, -7);
        World.Run("frames 130");
        Assert.Equal(1, Sound("star_sound").plays);
        // After 130 frames the star has played its sound once, grown to scale 50, faded to alpha 0
        // and been hidden. Seventy more frames must not collect it again.
        Assert.Equal(50, star.transform.localScale.x);
        Assert.Equal(0, star.renderer.material.color.a);
        Assert.False(star.renderer.enabled);
        World.Run("frames 70");
        Assert.Equal(1, Sound("star_sound").plays);
    }

    [Theory]
    [InlineData(0, 3, 0)]
    [InlineData(1, 3, 1)]
    [InlineData(2, 3, 2)]
    [InlineData(3, 3, 3)]
    [InlineData(0, 0, 3)]
    public void FinishWithAllSlotsFilledShowsStarGlowsByShare(int collected, int stars, int glows)
    {
        var store = World.Level("keys");
        // Untagging every star and slot makes the level count as full, so the finish comes from
        // the stars made below.
        foreach (var o in Tagged("Bonus").Concat(Tagged("Box_in"))) o.tag = "Untagged";
        for (int i = 0; i < stars; i++)
        {
            var star = new GameObject("star") { tag = "Bonus" };
            // A star counts as collected when its renderer is disabled, so the first 'collected'
            // stars start hidden.
            star.AddComponent<Renderer>().enabled = i >= collected;
        }
        World.Run("frames 60");
        // The glows follow the share collected. With 2 of 3 stars there are 2 glows and a saved
        // score of 0.667, and with no stars at all there are 3 glows and a score of 1.
        Assert.Equal(glows, Enumerable.Range(1, 3).Count(s => World.Shown("star_glow_" + s)));
        Assert.Equal(1, store.state);
        Assert.Equal(1, store.played_levels);
        Assert.True(World.Shown("next") && World.Shown("complete"));
        // The stars > 0 test picks 1 when the division by zero stars gives NaN.
        Assert.Equal((float)collected / stars is float share && stars > 0 ? share : 1, PlayerPrefs.GetFloat("level_score_1"));
    }

    [Fact]
    public void LevelFlownFromTypedInputShowsItsStarsInTheMenu()
    {
        World.Boot("string control_type keys");
        // A full flight from the title screen with keyboard control, timed in frames, carries both
        // boxes to their slots and reaches the finish.
        World.Run("frames 120", "tap 700 300", "frames 90", "tap select_h1", "frames 90", "tap but_lev_1", "frames 120",
            "key UpArrow 40", "key RightArrow 275", "frames 210", "key UpArrow 30", "key RightArrow 200", "frames 120",
            "key UpArrow 70", "key LeftArrow 700", "key LeftArrow 40", "frames 90", "key UpArrow 30", "key LeftArrow 230", "frames 120",
            "key UpArrow 30", "key RightArrow 440", "frames 150");
        Assert.Equal(1, World.Store.played_levels);
        World.Run("tap tomenu", "frames 120");
        // Back in the menu, all three glows on the level 1 button are lit.
        Assert.Equal(3, Enumerable.Range(1, 3).Count(s => World.Child("but_lev_1", "star_glow_" + s).renderer.enabled));
    }

    [Fact]
    public void RotorOnTerrainAddsDamageWithSparksThatFallsAwayAfter()
    {
        var store = World.Level("keys");
        // Kinematic keeps the helicopter where Put places it, with the rotor against the terrain
        // at y -13.4.
        Heli.GetComponent<Rigidbody>().isKinematic = true;
        Put(Heli, 30, -13.4f);
        World.Run("frames 30");
        Assert.InRange(store.damage, 20, 30);
        Assert.True(World.Shown("iskry"));
        Assert.Equal(-7, World.Find("iskry").transform.position.z);
        // The damage line has damage * 14 / 50 points, truncated, so damage 25 gives 7 points.
        Assert.Equal((int)(store.damage * 14 / 50f), Heli.GetComponent<LineRenderer>().points.Length);
        // Lifted clear, the sparks vanish within 10 frames and the damage falls back into 10 to
        // 20.
        Put(Heli, 30, -8);
        World.Run("frames 10");
        Assert.False(World.Shown("iskry"));
        Assert.InRange(store.damage, 10, 20);
    }

    [Theory]
    [InlineData(0, 1, true)]
    [InlineData(3, 2, false)]
    [InlineData(29, 30, false)]
    public void CrashBlowsUpAndOffersSkipOnlyOnTheNextUnplayedLevel(int played, int level, bool skip)
    {
        // The string sets played_levels in the prefs. Skip is expected only for played 0 at level
        // 1, and not for level 2 after 3 played or for level 30 after 29 played.
        var store = World.Level("keys", 0, level, 90, "int played_levels " + played);
        // Without kinematic, the helicopter placed on the terrain crashes: damage becomes 1000,
        // the crash sound plays once, the explosion shows and the debris starts falling.
        Put(Heli, 30, -13.4f);
        World.Run("frames 70");
        Assert.Equal(1000, store.damage);
        Assert.Equal(1, Sound("crash_sound").plays);
        Assert.True(World.Shown("explosion"));
        Assert.False(World.Find("heli_destroy_1").rigidbody.isKinematic);
        Assert.False(Heli.GetComponent<LineRenderer>().enabled);
        World.Run("frames 200");
        // Two hundred frames later the Helicopter object is gone, the state is 1 and the next
        // button sits at alpha 0.2.
        Assert.Null(World.Find("Helicopter"));
        Assert.Equal(1, store.state);
        Assert.Equal(0.2f, World.Find("next").renderer.material.color.a);
        Assert.Equal(skip, World.Shown("skip"));
    }

    [Fact]
    public void CameraFollowsSidewaysWithinTheMarkersAndParallaxFollowsIt()
    {
        World.Level("keys");
        var cam = World.Find("Main Camera").transform;
        Heli.GetComponent<Rigidbody>().isKinematic = true;
        Put(Heli, 30, -5);
        // After 180 frames the camera x rounds to 30, its y stays 0 and the background moves at
        // half the camera's x.
        World.Run("frames 180");
        Assert.Equal(30, cam.position.x, 0);
        Assert.Equal(0, cam.position.y);
        Assert.Equal(cam.position.x * 0.5f, World.Find("background").transform.position.x, 3);
        Put(Heli, 130, -5);
        World.Run("frames 240");
        // Far to the right the camera stops at 95.56, and far to the left at -15.56.
        Assert.Equal(140 - 44.44f, cam.position.x, 1);
        Put(Heli, -59, -5);
        World.Run("frames 400");
        Assert.Equal(-60 + 44.44f, cam.position.x, 1);
    }
}
