/*
 * Checks three small scene scripts by building a test scene through World.Scene and stepping the
 * host a set number of frames: a delayed animation starter, arrows that fade on contact and a
 * scale tween that loops.
 */
using UnityEngine;
using Xunit;

public class SmallScriptsTests
{
    /// <summary>
    /// Builds a bare object at x with uniform scale, with a renderer and a collider so that trigger
    /// scripts and visibility checks have something to act on.
    /// </summary>
    static GameObject Shape(string name, float x, float size)
    {
        var o = new GameObject(name);
        o.transform.localPosition = new Vector3(x, 0, 0);
        o.transform.localScale = new Vector3(size, size, size);
        o.AddComponent<Renderer>();
        o.AddComponent<Collider>();
        return o;
    }

    [Fact]
    public void AnimTimerHidesTheObjectUntilItsDelayThenPlaysAndShows()
    {
        GameObject o = null;
        // 25 frames are expected to fall short of the 0.5 s delay, leaving the object hidden and
        // idle, and 35 frames to pass it.
        World.Scene(() => { o = Shape("title", 0, 1); o.AddComponent<Animation>(); o.AddComponent<animTimer>().Delay = 0.5f; });
        Host.Frames(25);
        Assert.False(o.renderer.enabled);
        Assert.False(o.animation.isPlaying);
        Host.Frames(10);
        Assert.True(o.renderer.enabled);
        Assert.True(o.animation.isPlaying);
    }

    [Fact]
    public void ArrowFadesWhenABoxEntersAndArrowBackOnAnyCollider()
    {
        GameObject arrow = null, back = null, hook = null, box = null;
        World.Scene(() =>
        {
            // The arrow at x 0 and arrow_back at x 10 are triggers, while kruk at 5 and box at 20
            // start out touching neither.
            arrow = Shape("arrow", 0, 2); back = Shape("arrow_back", 10, 2);
            foreach (var a in new[] { arrow, back }) { a.collider.isTrigger = true; a.AddComponent<Animation>(); a.AddComponent<arrow_fade>(); }
            hook = Shape("kruk", 5, 1); box = Shape("box", 20, 1);
        });
        // The hook on the arrow, or on a hidden arrow_back, must not start a fade; the box on the
        // arrow does, and so does the hook on a visible arrow_back.
        hook.transform.position = new Vector3(0, 0, 0);
        Host.Frames(3);
        Assert.False(arrow.animation.isPlaying);
        hook.transform.position = new Vector3(10, 0, 0);
        back.renderer.enabled = false;
        Host.Frames(3);
        Assert.False(back.animation.isPlaying);
        hook.transform.position = new Vector3(5, 0, 0);
        back.renderer.enabled = true;
        box.transform.position = new Vector3(0, 0, 0);
        Host.Frames(3);
        Assert.True(arrow.animation.isPlaying && arrow.animation.clip == "arrow_fade");
        hook.transform.position = new Vector3(10, 0, 0);
        Host.Frames(3);
        Assert.True(back.animation.isPlaying && back.animation.clip == "arrow_fade");
    }

    [Fact]
    public void TweenScalesToItsTargetAndBackForever()
    {
        GameObject o = null;
        // With a time of 0.5 s, 30 frames reach the doubled scale, the next 30 return it to 1 and
        // the next 30 reach 2 again.
        World.Scene(() => { o = Shape("touch", 0, 1); var t = o.AddComponent<Tween>(); t.scale = new Vector3(2, 2, 1); t.time = 0.5f; });
        Host.Frames(30);
        Assert.Equal(2, o.transform.localScale.x, 1);
        Host.Frames(30);
        Assert.Equal(1, o.transform.localScale.x, 1);
        Host.Frames(30);
        Assert.Equal(2, o.transform.localScale.x, 1);
    }
}
