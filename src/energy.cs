/*
 * Draws a ring of LineRenderer points around curtrans whose length grows with GlobalStore.damage
 * relative to curhelimaxdamage, and hides it when damage is 1000. The points are rebuilt every
 * frame.
 */
using System;
using UnityEngine;
[Serializable]
public class energy : MonoBehaviour
{
    public Transform curtrans;
    private DontDestroy GlobalStore;
    private float r = 0.6f;
    private float theta_scale = 0.5f;
    private int size;
    private LineRenderer lineRenderer;
    private float PIDiv180;
    public energy()
	{
        // 2π / 0.5 + 2 ≈ 14.57, truncated to 14 points, enough to close the circle.
        size = ( int )( 2f * Mathf.PI / theta_scale + 2f );
        PIDiv180 = Mathf.Deg2Rad;
	}
	public virtual void  Start()
	{
		GlobalStore = (DontDestroy)GameObject.Find("GlobalStore").GetComponent(typeof(DontDestroy));
        lineRenderer = ( LineRenderer )this.gameObject.GetComponent( "LineRenderer" );
        lineRenderer.SetWidth( 0.17f, 0.17f );
        lineRenderer.SetVertexCount( size );
	}
	public virtual void  Update()
	{
		float theta = 0;
		if (GlobalStore.damage == 1000) lineRenderer.renderer.enabled = false;
        // Example: size 14 and max damage 50 give 0.28 points per damage; damage 25 draws 7
        // points, about half the ring.
        float limit = size / GlobalStore.curhelimaxdamage;
		int cursize = (int)(GlobalStore.damage * limit);
		if (cursize > size) cursize = size;
        lineRenderer.SetVertexCount( cursize );
        for ( int i = 0; i < cursize; i++ )
        {
            float x = r * Mathf.Cos( theta );
            float y = r * Mathf.Sin( theta );
            // Sin feeds x and Cos feeds y, so the arc starts at the top and runs clockwise.
            float z = y + curtrans.position.x;
            var pos = new Vector3 ( z, x + curtrans.position.y, -5 );
            lineRenderer.SetPosition( i, pos );
            theta += theta_scale;
        }
	}
	public virtual void Main(){}
}
