/*
 * Follows target with smoothing, clamped so the view stays between the x positions of the scene
 * objects "left" and "right", with y pinned at 0. The bounds are looked up in Update once those
 * objects exist.
 */
using System;
using UnityEngine;
[Serializable]
public class camera2d : MonoBehaviour
{
    public float dampTime;
    private Vector3 velocity;
    public Transform target;
    private float left;
    private float right;
    private float screen_width;
    public camera2d()
	{
        dampTime = 0.3f;
        velocity = Vector3.zero;
	}
	public virtual void  Start()
	{
        // World x of the screen's right edge, used as the half-width of the view when clamping.
        screen_width = this.camera.ScreenToWorldPoint( new Vector3( Screen.width, 0, 0 )).x;
	}
	public virtual void  DoTest()
	{
	}
	public virtual void  Update()
	{
		// left and right both stay 0 until the scene's markers exist; a level's two markers
		// never both sit at x = 0.
		if (left == 0 && right == 0 && GameObject.Find("left") != null) {
			left = GameObject.Find("left").transform.position.x;
			right = GameObject.Find("right").transform.position.x;
		}
		
        // Example: left = -10, right = 10, screen_width = 4; a destination x of -8 becomes -6 and
        // 9 becomes 6, keeping the view edges inside the markers.
        if ( target && (left != 0 || right != 0) )
        {
            var point = this.camera.WorldToViewportPoint( target.position );
            // Offset of the target from the view centre at the target's depth, so adding it
            // centres the target.
            var delta = target.position - this.camera.ViewportToWorldPoint( new Vector3(0.5f, 0.5f, point.z));
            var destination = this.transform.position + delta;			
            if (destination.x - screen_width < left) destination.x = left+screen_width;
            if (destination.x + screen_width > right) destination.x = right-screen_width;
            destination.y = 0;
			
            this.transform.position = Vector3.SmoothDamp ( this.transform.position, destination, ref velocity, dampTime );
        }
	}
	public virtual void Main(){}
}
