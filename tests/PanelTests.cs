using System.Linq;
using UnityEngine;
using Xunit;

public class PanelTests
{
    static float MovedX { get { return World.Find("moved").transform.localPosition.x; } }
    /// <summary>
    /// Untags every Box_in slot, then waits 60 frames. The tests treat this as a finished level.
    /// </summary>
    static void Finish() { foreach (var slot in GameObject.FindGameObjectsWithTag("Box_in")) slot.tag = "Untagged"; World.Run("frames 60"); }
    /// <summary>
    /// Puts heli at a fixed point the tests use as a crash, then waits 270 frames.
    /// </summary>
    static void Crash() { var t = World.Find("heli").transform; t.position = new Vector3(30, -13.4f, 0); World.Run("frames 270"); }
    /// <summary>
    /// Unity's == reports a destroyed object as null. A reload therefore leaves the old heli null
    /// and a new heli present.
    /// </summary>
    static bool Reloaded(GameObject old) { return old == null && World.Find("heli") != null; }

    [Fact]
    public void EscapeOrMenuButtonPausesWithThePanel()
    {
        var store = World.Level();
        World.Run("key Escape", "frames 40");
        // State 1 is the panel. timeScale drops to 0.001, not 0.
        Assert.Equal(1, store.state);
        Assert.Equal(0.001f, Time.timeScale);
        Assert.True(new[] { "renew", "tomenu", "next", "corner", "skip", "skip2", "overglow" }.All(World.Shown));
        Assert.Equal(0, MovedX);
        // Boots a fresh level so that menu_s can be checked the same way as Escape.
        World.Level();
        World.Run("tap menu_s", "frames 40");
        Assert.Equal(1, store.state);
        Assert.Equal(0.7f, World.Find("overlay").renderer.material.color.a);
    }

    [Fact]
    public void RenewFromThePanelOrWhilePlayingReloadsTheLevel()
    {
        var store = World.Level("keys", 0, 4);
        var heli = World.Find("heli");
        World.Run("key Escape", "frames 40", "tap renew", "frames 60");
        Assert.True(Reloaded(heli));
        Assert.Equal(new[] { "Game", "Level_4" }, Engine.loadedScenes);
        heli = World.Find("heli");
        World.Run("tap renew_s", "frames 60");
        Assert.True(Reloaded(heli));
        Assert.Equal(4, store.current_level);
    }

    [Fact]
    public void ToMenuShowsAnAdAndLoadsMenu()
    {
        World.Level();
        Assert.Contains("AppFlood.ShowFullScreen", World.Run("key Escape", "frames 40", "tap tomenu", "frames 60"));
        Assert.Equal(new[] { "Menu" }, Engine.loadedScenes);
    }

    [Fact]
    public void ButtonsAnswerOnlyInTheirStates()
    {
        var store = World.Level();
        var heli = World.Find("heli");
        // A tap while playing leaves state 0.
        World.Run("tap 600 360", "frames 5");
        Assert.Equal(0, store.state);
        // renew_s and menu_s do nothing while the panel is up. The heli stays the same object.
        World.Run("key Escape", "frames 40", "tap renew_s", "frames 60", "tap menu_s", "frames 5");
        Assert.Equal(1, store.state);
        Assert.Same(heli, World.Find("heli"));
        // The second skip tap is ignored, so only one request is made.
        World.Run("tap skip", "frames 5", "tap skip", "frames 5");
        Assert.Equal(new[] { "com.ralrizo.flycargo_skip_lt" }, OnePF.OpenIAB.requested);
    }

    [Fact]
    public void NextResumesBeforeTheFinishAndLoadsTheNextLevelAfter()
    {
        var store = World.Level();
        World.Run("key Escape", "frames 40", "tap next", "frames 70");
        Assert.Equal(0, store.state);
        Assert.Equal(1, Time.timeScale);
        // Next before the finish resumes play, moves the panel back to x 120 and hides the
        // overlay.
        Assert.Equal(120, MovedX);
        Assert.False(World.Shown("overlay"));
        Finish();
        World.Run("tap next", "frames 60");
        Assert.Equal(new[] { "Game", "Level_2" }, Engine.loadedScenes);
        Assert.Equal(2, store.current_level);
    }

    [Theory]
    [InlineData(9, false, "com.ralrizo.flycargo_levels")]
    [InlineData(30, true, null)]
    public void NextPastNineWithoutThePackOrPastTheLastGoesToMenu(int level, bool unlocked, string asked)
    {
        // Level 9 without the pack asks billing. Level 30 with the pack has nowhere to go. Both
        // cases end in Menu.
        var store = World.Level("keys", 0, level);
        store.levelsunlocked = unlocked;
        Finish();
        World.Run("tap next", "frames 60");
        Assert.Equal(asked == null ? new string[0] : new[] { asked }, OnePF.OpenIAB.requested);
        Assert.Equal(new[] { "Menu" }, Engine.loadedScenes);
    }

    [Fact]
    public void AfterACrashDimmedNextIsIgnoredAndThePromptClosesBackToThePanel()
    {
        var store = World.Level();
        Crash();
        // After a crash, next loads nothing, so the last loaded scenes stay Game and Level_1.
        World.Run("tap next", "frames 60");
        Assert.Equal(new[] { "Game", "Level_1" }, Engine.loadedScenes);
        World.Run("tap corner", "frames 40");
        // State 3 is the exit prompt. Escape goes back to the panel, state 1.
        Assert.Equal(3, store.state);
        World.Run("key Escape", "frames 60");
        Assert.Equal(1, store.state);
        Assert.Equal(0, MovedX);
    }

    [Fact]
    public void SkipAsksBillingAndAGrantedSkipCountsTheLevelAndLoadsTheNext()
    {
        var store = World.Level();
        World.Run("key Escape", "frames 40", "tap skip", "frames 5");
        // State 5 waits on billing.
        Assert.Equal(5, store.state);
        Assert.Equal(new[] { "com.ralrizo.flycargo_skip_lt" }, OnePF.OpenIAB.requested);
        // Writing "skip" into txt is taken as a granted skip. Level 1 counts as played with score
        // 0 and Level_2 loads.
        World.Find("txt").guiText.text = "skip";
        World.Run("frames 60");
        Assert.Equal(1, store.played_levels);
        Assert.Equal(0, PlayerPrefs.GetFloat("level_score_1"));
        Assert.Equal(new[] { "Game", "Level_2" }, Engine.loadedScenes);

        // The full build asks for the product without the _lt suffix.
        store.isLite = false;
        World.Run("frames 40", "key Escape", "frames 40", "tap skip", "frames 5");
        Assert.Equal("com.ralrizo.flycargo_skip", OnePF.OpenIAB.requested.Last());
    }

    [Fact]
    public void ExitPromptFromThePanelClosesBackToPlayByTapOrEscape()
    {
        var store = World.Level();
        World.Run("key Escape", "frames 40", "tap corner", "frames 40");
        Assert.Equal(3, store.state);
        Assert.True(World.Shown("exitpromt"));
        World.Run("tap 1000 300", "frames 70");
        // Closing the prompt from the panel goes straight back to play with full timeScale and no
        // overlay.
        Assert.Equal(0, store.state);
        Assert.Equal(1, Time.timeScale);
        Assert.False(World.Shown("exitpromt"));
        Assert.Equal(0, World.Find("overlay").renderer.material.color.a);
        // Three Escapes, 40, 2 and 5 frames apart, must still end in play.
        World.Run("key Escape", "frames 40", "key Escape", "frames 2", "key Escape", "frames 5");
        Assert.Equal(0, store.state);
    }

    [Fact]
    public void TouchAtWorldXZeroPressesNothingAndTheFrameGoesOn()
    {
        // Waits only 5 frames after the level loads.
        var store = World.Level("keys", 0, 1, 5);
        World.Run("key Escape", "frames 40", "tap corner", "frames 40");
        // Screen x 640 maps to world x 0. A tap there must not throw and still closes the prompt.
        Assert.Equal(0, Camera.main.ScreenToWorldPoint(new Vector3(640, 300, 0)).x);
        Assert.DoesNotContain("Exception", World.Run("tap 640 300", "frames 70"));
        Assert.Equal(0, store.state);
        Assert.False(World.Shown("exitpromt"));
    }

    [Fact]
    public void TapOnTheLeftHalfOfThePromptQuits()
    {
        string printed = World.Process(System.IO.Path.GetTempFileName(),
            "frames 120;tap 700 300;frames 90;tap select_h1;frames 90;tap but_lev_1;frames 120;key Escape;frames 40;tap corner;frames 40;tap 200 300;frames 5;show\n", out int exitCode);
        Assert.Contains("OpenIAB.unbindService\nAppFlood.Destroy\nApplication.Quit\n", printed.Replace("\r", ""));
        Assert.DoesNotContain("scenes:", printed);
        Assert.NotEqual(0, exitCode);
    }

    [Fact]
    public void JoystickFollowsTheFirstTouchAndItsDragWithinItsClamps()
    {
        World.Level("joy");
        var joy = World.Find("joy_left").transform;
        World.Run("press 200 600", "frames 2");
        // The first touch at (200, 600) leaves the joystick clamped at local x -42.2.
        Assert.Equal(-42.2f, joy.localPosition.x, 1);
        World.Run("release", "frames 2", "press 200 150", "frames 2");
        // A later press puts the joystick right under the touch at half alpha.
        Assert.Equal(Camera.main.ScreenToWorldPoint(new Vector3(200, 150, 0)).x, joy.position.x, 3);
        Assert.Equal(0.5f, joy.GetComponent<Renderer>().material.color.a);
        World.Run("move 300 50", "frames 1");
        // A drag right and down scales it to 14 by 12, and a drag left and up to 12 by 14. Release
        // brings back 13 by 13 and alpha 0.
        Assert.Equal(new Vector3(14, 12, 1), joy.localScale);
        World.Run("move 100 350", "frames 1");
        Assert.Equal(new Vector3(12, 14, 1), joy.localScale);
        World.Run("release", "frames 70");
        Assert.Equal(new Vector3(13, 13, 1), joy.localScale);
        Assert.Equal(0, joy.GetComponent<Renderer>().material.color.a);
    }
}
