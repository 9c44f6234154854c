/*
 * Plays "arrow_fade" on trigger entry, only while no clip is playing and both animation and
 * renderer are enabled.
 */
using System;
using UnityEngine;
[Serializable]
public class arrow_fade : MonoBehaviour
{
	public virtual void  Start()
	{
	}
	public virtual void  Update()
	{
	}
    public virtual void OnTriggerEnter( Collider other  )
	{
        if (other.name == "box") 
        {
            if (!animation.isPlaying && animation.enabled == true && renderer.enabled == true)
            animation.Play("arrow_fade");
        }
        
        // Tests this arrow's own name, so "arrow_back" fades on any collider.
        if (this.name == "arrow_back") 
        {
             if (!animation.isPlaying && animation.enabled == true && renderer.enabled == true)
             animation.Play("arrow_fade");
        }
	}
	public virtual void Main(){}
}
