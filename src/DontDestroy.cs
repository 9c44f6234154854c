/*
 * Holds game-wide settings and progress on one object that survives scene loads; energy finds it
 * as "GlobalStore" and reads damage and curhelimaxdamage from it. Awake pins the object, keeps the
 * screen awake, starts the ad service with the key pair matching isLite, then loads the Menu
 * scene. HideAll and ShowAll switch off or on every renderer under a given parent.
 */
using System;
using UnityEngine;
[Serializable]
public class DontDestroy : MonoBehaviour
{
    public bool isLite;
    public int state;
    public int played_levels;
    public int current_level;
    public int max_levels;
    public bool levelsunlocked;
    public int current_heli;
    public bool helistore_1;
    public bool helistore_2;
    public bool helistore_3;
    public bool helistore_4;
    public bool helistore_5;
    public int damage;
    public float curhelimaxdamage;
    public float physic_koef;
    public string control_type;
    public float control_sensitivity;
    /// <summary>
    /// These defaults apply at construction; values saved in the inspector are serialized over them
    /// afterwards.
    /// </summary>
    public DontDestroy()
	{
        isLite = true;
        max_levels = 30;
        curhelimaxdamage = 50f;
        physic_koef = 0.3f;
        control_type = "accel";
        control_sensitivity = 1f;
	}
	public virtual void  Awake()
	{
        // Must run before LoadLevel, or this object would be destroyed along with the starting
        // scene.
        UnityEngine.Object.DontDestroyOnLoad(this.transform.gameObject);
        // Keeps the screen from dimming or sleeping during play.
        UnityEngine.Screen.sleepTimeout = SleepTimeout.NeverSleep;
        // Only one of the two branches runs, since isLite is either false or true.
        if (isLite == false)
        AppFlood.Initialize(
            "YOUR_APPFLOOD_APP_KEY",
            "YOUR_APPFLOOD_SECRET_KEY",
            AppFlood.AD_FULLSCREEN
        );
        if (isLite == true)
        AppFlood.Initialize(
            "YOUR_APPFLOOD_LITE_APP_KEY",
            "YOUR_APPFLOOD_LITE_SECRET_KEY",
            AppFlood.AD_FULLSCREEN
        );
        // Loaded last, so the ad service is already started when the menu appears.
        UnityEngine.Application.LoadLevel("Menu");
	}
//START DISABLE/ENABLE ALL RENDERERS IN CHILDREN
    public virtual void  HideAll( GameObject parent )
	{
		// Walks every Transform, the parent included; one without a renderer is skipped.
		Component[] renderers = parent.GetComponentsInChildren(typeof(Transform));
		foreach ( Transform r in renderers) {
		    if (r.gameObject.renderer) r.gameObject.renderer.enabled = false;
		}
	}
	
	/// <summary>
	/// Same walk as HideAll, enabling each renderer it finds.
	/// </summary>
	public virtual void  ShowAll ( GameObject parent )
	{
		Component[] renderers = parent.GetComponentsInChildren(typeof(Transform));
		foreach ( Transform r in renderers) {
		    if (r.gameObject.renderer) r.gameObject.renderer.enabled = true;
		}
	}
//END DISABLE/ENABLE ALL RENDERERS IN CHILDREN 
	public virtual void Main(){}
}
