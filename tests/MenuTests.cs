/*
 * Drives the main menu through the shared World helper: each test boots the host with seeded
 * PlayerPrefs lines, runs text commands (taps, drags, key presses, frame counts) and then checks
 * positions, renderer visibility, GlobalStore values, billing requests, loaded scenes and printed
 * output. Tests run one after another because World keeps the engine, the store and the request
 * list as shared static state, and each Boot clears the request list first. Two tests run the host
 * as a child process so that quitting, and a prefs file saved in one run, can be observed.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests
{
    /// <summary>
    /// Runs 120 frames after booting so the opening animations have settled before any check.
    /// </summary>
    static void Menu(params string[] prefs) { World.Boot(prefs); World.Run("frames 120"); }
    static menu Script { get { return World.Find("Main Camera").GetComponent<menu>(); } }
    static float X(string name) { return World.Find(name).transform.localPosition.x; }
    /// <summary>
    /// Counts which of the three star_glow children under a level button are drawn, so a level with
    /// no score gives 0.
    /// </summary>
    static int Stars(int level) { return Enumerable.Range(1, 3).Count(s => World.Child("but_lev_" + level, "star_glow_" + s).renderer.enabled); }
    static bool Locked(int level) { return World.Child("but_lev_" + level, "glow_red").renderer.enabled; }
    /// <summary>
    /// Presses at 700,300, drags dx pixels over three frames, releases, then waits 90 frames for
    /// the page to settle; a negative dx moves forward one page.
    /// </summary>
    static void Swipe(int dx) { World.Run("press 700 300", "frames 1", "move " + (700 + dx) + " 300", "frames 3", "release", "frames 90"); }

    [Fact]
    public void MenuOpensWithProgressStarsControlTypeAndSliderRestored()
    {
        Menu("int played_levels 4", "float level_score_1 0.3", "float level_score_2 0.5", "float level_score_3 1",
             "string control_type joy", "float control_sensitivity 1.5");
        // Scores 0.3, 0.5 and 1 are expected to show 1, 2 and 3 stars, and level 4, with no saved
        // score, shows none.
        Assert.Equal(new[] { 1, 2, 3, 0 }, new[] { Stars(1), Stars(2), Stars(3), Stars(4) });
        // With played_levels 4, level 5 is open with a white number while level 6 is locked and
        // grey.
        Assert.False(Locked(5));
        Assert.Equal(Color.white, World.Child("but_lev_5", "number").renderer.material.color);
        Assert.True(Locked(6));
        Assert.Equal(Color.gray, World.Child("but_lev_6", "number").renderer.material.color);
        Assert.Equal(0, World.Find("overlay").renderer.material.color.a);
        Assert.True(World.Shown("glow_joy") && !World.Shown("glow_accel"));
        Assert.Equal("joy", World.Store.control_type);
        // A saved sensitivity of 1.5 puts the slider knob at local x 0.1.
        Assert.Equal(0.1f, X("line_point"), 3);
        Assert.Equal(44.444f, World.Find("corner").transform.position.x, 2);
        Assert.Equal(8.983036f, World.Find("logo").transform.position.y);
    }

    [Fact]
    public void NothingSavedGivesAccelAndSensitivityOne()
    {
        Menu();
        Assert.True(World.Shown("glow_accel"));
        Assert.Equal("accel", World.Store.control_type);
        Assert.Equal(1, World.Store.control_sensitivity);
        Assert.False(Locked(1));
        Assert.True(Locked(2));
    }

    [Fact]
    public void SavedPlayedLevelsAtTheMaximumIsKeptBelowIt()
    {
        // A saved value of 30 is expected to come back as 29, which leaves level 30 open.
        Menu("int played_levels 30");
        Assert.Equal(29, World.Store.played_levels);
        Assert.False(Locked(30));
    }

    [Fact]
    public void SliderSetsSensitivityWithinItsClampAndDoesNotFlipPages()
    {
        Menu();
        // Opens the properties panel, then drags the knob 60 pixels right, moving it from 0.1 to
        // 0.15 and sensitivity from 1.5 to 1.75.
        World.Run("tap props_s", "frames 80", "press line_point", "frames 1", "move 700 216", "frames 1", "move 760 216", "frames 1", "release", "frames 1");
        Assert.Equal(0.15f, X("line_point"));
        Assert.Equal(1.75f, World.Store.control_sensitivity);
        World.Run("press line_point", "frames 1");
        // Dragging far left must stop sensitivity at 0.25, and because the drag began on the knob,
        // neither the camera nor the panel may move as a page swipe would.
        foreach (int x in new[] { 660, 600, 540, 480 }) World.Run("move " + x + " 216", "frames 1");
        World.Run("release", "frames 90");
        Assert.Equal(0.25f, World.Store.control_sensitivity);
        Assert.Equal(0, Script.transform.localPosition.x);
        Assert.Equal(0, X("Properties"));
    }

    [Fact]
    public void ControlTypeButtonsSetHighlightSaveAndCloseProperties()
    {
        Menu();
        // Each triple is button name, stored control type and glow object; the panel is reopened
        // on every pass because choosing a type closes it, sending Properties back to x 100.
        foreach (var c in new[] { new[] { "control_keys", "keys", "glow_keys" }, new[] { "control_joystik", "joy", "glow_joy" }, new[] { "control_gyro", "accel", "glow_accel" } })
        {
            World.Run("tap props_s", "frames 80");
            Assert.Equal(0, X("Properties"));
            World.Run("tap " + c[0], "frames 80");
            Assert.Equal(c[1], World.Store.control_type);
            Assert.Equal(c[1], PlayerPrefs.GetString("control_type"));
            Assert.True(World.Shown(c[2]));
            Assert.Equal(Color.white, World.Find(c[0]).renderer.material.color);
            Assert.Equal(100, X("Properties"));
        }
    }

    [Fact]
    public void SwipesMoveBetweenTitleHelicopterAndLevelPages()
    {
        Menu();
        // Tapping the title opens the helicopter page at x 0; one swipe shifts it by 132 and moves
        // the page dot from point1g to point2g.
        World.Run("tap 700 300", "frames 90");
        Assert.Equal(0, X("SelectHelicopter"));
        Swipe(-100);
        Assert.Equal(-132, X("SelectHelicopter"));
        Assert.True(World.Shown("point2g") && !World.Shown("point1g"));
        Swipe(100);
        Assert.Equal(0, X("SelectHelicopter"));
        Assert.True(World.Shown("point1g"));
        // Picking the first helicopter moves the camera one page (132) to the levels, and two
        // right swipes from there return to the title, with the logo restored and the helicopter
        // page parked at 132.
        World.Run("tap select_h1", "frames 90");
        Assert.Equal(-132, X("Main Camera"));
        Swipe(-100);
        Assert.Equal(-264, X("Main Camera"));
        Swipe(100);
        Assert.Equal(-132, X("Main Camera"));
        Swipe(100);
        Swipe(100);
        Assert.Equal(8.983036f, World.Find("logo").transform.position.y);
        Assert.Equal(132, X("SelectHelicopter"));
    }

    [Fact]
    public void LockedHelicopterAsksBillingAndStaysOwnedOneIsTaken()
    {
        Menu();
        World.Run("tap 700 300", "frames 90", "tap select_h2", "frames 90");
        // Without a saved unlock, the second helicopter sends one billing request, and both the
        // camera and current_heli stay put.
        Assert.Equal(new[] { "com.ralrizo.flycargo_h1_lt" }, OnePF.OpenIAB.requested);
        Assert.Equal(0, X("Main Camera"));
        Assert.Equal(0, World.Store.current_heli);

        // Seeding max_heli_3 must unlock the fourth helicopter: no red glow, selecting it sets
        // current_heli 4 and damage 110, and no billing request is made.
        Menu("int max_heli_3 1");
        World.Run("tap 700 300", "frames 90");
        Swipe(-100);
        Assert.False(World.Child("select_h4", "glow_red").renderer.enabled);
        World.Run("tap select_h4", "frames 90");
        Assert.Equal(4, World.Store.current_heli);
        Assert.Equal(110, World.Store.curhelimaxdamage);
        Assert.Equal(-132, X("Main Camera"));
        Assert.Empty(OnePF.OpenIAB.requested);
    }

    [Fact]
    public void OpenLevelLoadsGameAfterAnAdGreyLevelDoesNothing()
    {
        Menu("int played_levels 1");
        // With one played level, level 3 is locked, so tapping it leaves only the Menu scene
        // loaded.
        World.Run("tap 700 300", "frames 90", "tap select_h1", "frames 90", "tap but_lev_3", "frames 60");
        Assert.Equal(new[] { "Menu" }, Engine.loadedScenes);
        // Tapping an open level prints the full-screen ad call and then loads Game and Level_2.
        string printed = World.Run("tap but_lev_2", "frames 60");
        Assert.Contains("AppFlood.ShowFullScreen", printed);
        Assert.Equal(new[] { "Game", "Level_2" }, Engine.loadedScenes);
        Assert.Equal(2, World.Store.current_level);
    }

    [Theory]
    [InlineData(true, "com.ralrizo.flycargo_levels")]
    [InlineData(false, null)]
    public void LevelAboveNineWithoutThePackAsksBillingOnlyInLite(bool lite, string asked)
    {
        // Level 10 is open by progress; only the lite build asks for the levels product, and
        // neither build leaves the menu.
        Menu("int played_levels 15");
        World.Store.isLite = lite;
        World.Run("tap 700 300", "frames 90", "tap select_h1", "frames 90", "tap but_lev_10", "frames 60");
        Assert.Equal(asked == null ? new string[0] : new[] { asked }, OnePF.OpenIAB.requested);
        Assert.Equal(new[] { "Menu" }, Engine.loadedScenes);
    }

    [Fact]
    public void RateOpensTheStoreAddressOfTheBuild()
    {
        Menu();
        Assert.Contains("OpenURL market://details?id=com.ralrizo.flycargolt", World.Run("tap rate_app"));
        World.Store.isLite = false;
        // The full-build id is a prefix of the lite one, so the check includes the line break to
        // require the exact id; carriage returns are stripped first.
        Assert.Contains("OpenURL market://details?id=com.ralrizo.flycargo\n", World.Run("tap rate_app").Replace("\r", ""));
    }

    [Fact]
    public void ExitPromptOpensAndClosesByEscapeCornerAndTheRightHalf()
    {
        Menu();
        // Escape shows the prompt over a 0.7-alpha overlay, and a tap at x 1000, on the right
        // half, closes it; opening it from the corner, Escape closes it as well.
        World.Run("key Escape", "frames 40");
        Assert.True(World.Shown("exitpromt"));
        Assert.Equal(0.7f, World.Find("overlay").renderer.material.color.a);
        World.Run("tap 1000 300", "frames 70");
        Assert.False(World.Shown("exitpromt"));
        World.Run("tap corner", "frames 40", "key Escape", "frames 70");
        Assert.False(World.Shown("exitpromt"));
    }

    [Fact]
    public void ReleaseOnTheLeftHalfOfThePromptQuitsTheProgram()
    {
        // Runs in a child process because quitting ends the process: shutdown must print its three
        // calls in this order, the trailing show must never print its scenes line, and the exit
        // code must be non-zero.
        string printed = World.Process(System.IO.Path.GetTempFileName(), "frames 120;tap corner;frames 40;tap 200 300;frames 5;show\n", out int exitCode);
        Assert.Contains("OpenIAB.unbindService\nAppFlood.Destroy\nApplication.Quit\n", printed.Replace("\r", ""));
        Assert.DoesNotContain("scenes:", printed);
        Assert.NotEqual(0, exitCode);
    }

    [Fact]
    public void ControlTypeAndSensitivityChosenInOneRunShowInTheNext()
    {
        string file = System.IO.Path.GetTempFileName();
        // The first run saves the keys control type and a knob dragged to 700, and its prefs file,
        // read back line by line, seeds the second boot.
        World.Process(file, "frames 120;tap props_s;frames 80;press line_point;frames 1;move 700 216;frames 1;release;frames 1;tap control_keys;frames 80\n", out _);
        Menu(System.IO.File.ReadAllLines(file));
        Assert.True(World.Shown("glow_keys"));
        Assert.Equal(0.139f, X("line_point"), 3);
    }
}
