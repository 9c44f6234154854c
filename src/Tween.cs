/*
 * On start, iTween scales this object to scale over time seconds and back, repeating forever with
 * quad easing.
 */
using System;
using UnityEngine;
[Serializable]
public class Tween : MonoBehaviour
{
    public Vector3 scale;
    public float time;
	public virtual void  Start()
	{
        iTween.ScaleTo(this.gameObject, iTween.Hash(new object[]{"scale", scale, "time", time, "easetype", "easeInOutQuad", "looptype", "pingPong"}));
	}
	public virtual void Main(){}
}
