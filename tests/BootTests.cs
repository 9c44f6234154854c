/*
 * Checks booting the game and stepping through the menu into a level. Boot must print the lite ad
 * keys, keep the screen awake, load the menu scene and keep one store object across scene loads,
 * and the full build prints its own keys. A second test shows that HideAll and ShowAll switch
 * every renderer under a menu object.
 */
using UnityEngine;
using Xunit;

public class BootTests
{
    [Fact]
    public void BootKeepsGlobalStoreKeepsTheScreenOnInitialisesAdsAndLoadsMenu()
    {
        // Starting from 0 means the -1 below can only come from Boot.
        Screen.sleepTimeout = 0;
        string printed = World.Boot();
        Assert.Contains("AppFlood.Initialize YOUR_APPFLOOD_LITE_APP_KEY YOUR_APPFLOOD_LITE_SECRET_KEY", printed);
        Assert.Equal(-1, Screen.sleepTimeout);
        Assert.Equal(new[] { "Menu" }, Engine.loadedScenes);
        var store = World.Store;
        // Each step waits a number of frames or taps a screen point or a named object, walking
        // from the title to helicopter 1 and level 1.
        World.Run("frames 120", "tap 700 300", "frames 90", "tap select_h1", "frames 90", "tap but_lev_1", "frames 60");
        Assert.Equal(new[] { "Game", "Level_1" }, Engine.loadedScenes);
        Assert.Same(store, World.Store);

        Scenes.isLite = false;
        // isLite is static, so the finally block puts lite mode back for the other tests even when
        // Boot throws.
        try { printed = World.Boot(); } finally { Scenes.isLite = true; }
        Assert.Contains("AppFlood.Initialize YOUR_APPFLOOD_APP_KEY YOUR_APPFLOOD_SECRET_KEY", printed);
    }

    [Fact]
    public void HideAllAndShowAllSwitchEveryRendererUnderAnObject()
    {
        World.Boot();
        var helicopter = World.Find("select_h2");
        World.Store.HideAll(helicopter);
        Assert.All(helicopter.GetComponentsInChildren<Renderer>(), r => Assert.False(r.enabled));
        World.Store.ShowAll(helicopter);
        Assert.All(helicopter.GetComponentsInChildren<Renderer>(), r => Assert.True(r.enabled));
    }
}
