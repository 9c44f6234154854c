/*
 * Optionally hides the renderer at start, then after Delay seconds plays the default animation and
 * shows the renderer again.
 */
using System;
using UnityEngine;
[Serializable]
public class animTimer : MonoBehaviour
{
    public float Delay;
    public bool Hidden = true;
	public virtual void  Start()
	{
        if (Hidden)
        this.renderer.enabled = false;
        Invoke("PlayAnim", Delay);
	}
	public virtual void  PlayAnim()
	{
        this.animation.Play();
        if (Hidden == true)
        this.renderer.enabled = true;
	}
	public virtual void Main(){}
}
