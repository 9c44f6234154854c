/*
 * Sets up a level: it additively loads the stored level when its number is above zero, pins
 * interface objects to the screen edges in world units, shows and fades the controls matching the
 * stored control type, then half a second later places the helicopter above the finish and enables
 * its physics.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class start_level : MonoBehaviour {

	private GameObject heli;

	private GameObject finish;

	private DontDestroy GlobalStore;

	public virtual void Start() {
		this.GlobalStore = (DontDestroy) GameObject.Find("GlobalStore").GetComponent(typeof(DontDestroy));

		// Appends the level number to the name, so level 3 loads Level_3 on top of this scene, and
		// level zero loads nothing extra.
		if (this.GlobalStore.current_level > 0) Application.LoadLevelAdditive(RuntimeServices.op_Addition("Level_", this.GlobalStore.current_level));

		var pos = GameObject.Find("menu_s").transform.position;
		// This is the world x of the screen's right edge, and negating it gives the left edge when
		// the camera is centred on x zero.
		pos.x = -Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, 0, 0)).x;
		GameObject.Find("menu_s").transform.position = pos;

		var pos2 = GameObject.Find("renew_s").transform.position;
		pos2.x = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, 0, 0)).x;
		GameObject.Find("renew_s").transform.position = pos2;

		var pos3 = GameObject.Find("skip").transform.position;
		pos3.x = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, 0, 0)).x - 39.5f;
		GameObject.Find("skip").transform.position = pos3;

		var pos4 = GameObject.Find("corner").transform.position;
		pos4.x = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, 0, 0)).x - 36;
		GameObject.Find("corner").transform.position = pos4;

		if (this.GlobalStore.control_type == "keys")
		{
			var pos5 = GameObject.Find("button_up").transform.position;
			pos5.x = -Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, 0, 0)).x + 2.2f;
			GameObject.Find("button_up").transform.position = pos5;

			var pos6 = GameObject.Find("button_right").transform.position;
			pos6.x = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, 0, 0)).x - 2.2f;
			GameObject.Find("button_right").transform.position = pos6;

			var pos7 = GameObject.Find("button_left").transform.position;
			pos7.x = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, 0, 0)).x - 6.5f;
			GameObject.Find("button_left").transform.position = pos7;

			GameObject.Find("button_up").renderer.enabled = true;
			GameObject.Find("button_right").renderer.enabled = true;
			GameObject.Find("button_left").renderer.enabled = true;

			// Each button becomes visible and, after three seconds, fades over one second down to
			// ten percent opacity.
			iTween.FadeTo(GameObject.Find("button_up"), iTween.Hash(new object[] { "alpha", 0.1f, "time", 1, "delay", 3 }));
			iTween.FadeTo(GameObject.Find("button_right"), iTween.Hash(new object[] { "alpha", 0.1f, "time", 1, "delay", 3 }));
			iTween.FadeTo(GameObject.Find("button_left"), iTween.Hash(new object[] { "alpha", 0.1f, "time", 1, "delay", 3 }));
		}

		// Only the left joystick is made visible and faded; the right one is only moved.
		if (this.GlobalStore.control_type == "joy")
		{
			var pos8 = GameObject.Find("joy_left").transform.position;
			pos8.x = -Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, 0, 0)).x + 2.2f;
			GameObject.Find("joy_left").transform.position = pos8;

			var pos9 = GameObject.Find("joy_right").transform.position;
			pos9.x = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, 0, 0)).x - 2.2f;
			GameObject.Find("joy_right").transform.position = pos9;

			GameObject.Find("joy_left").renderer.enabled = true;
			iTween.FadeTo(GameObject.Find("joy_left"), iTween.Hash(new object[] { "alpha", 0.1f, "time", 1, "delay", 3 }));
		}

		// LoadLevelAdditive completes after the current frame, so the delay lets the added level's
		// objects exist before DoTest looks them up.
		this.Invoke("DoTest", 0.5f);
	}

	public virtual void Update() {
	}

	public virtual void DoTest() {
		this.heli = GameObject.Find("Helicopter");
		this.finish = GameObject.Find("finish");

		var pos = this.heli.transform.position;
		// Sets x to 0.5 physic_koef left of the finish and y to 4.5 physic_koef above it, so with
		// a koef of 2 that is 1 left and 9 up.
		pos.x = this.finish.transform.position.x - 0.5f * this.GlobalStore.physic_koef;
		this.heli.transform.position = pos;

		var pos2 = this.heli.transform.position;
		pos2.y = this.finish.transform.position.y + 4.5f * this.GlobalStore.physic_koef;
		this.heli.transform.position = pos2;

		// Physics is switched on only after the move, so these bodies are not simulated at their
		// old spot.
		GameObject.Find("kruk").rigidbody.isKinematic = false;
		GameObject.Find("heli").rigidbody.isKinematic = false;
	}

	public virtual void Main() {
	}
}
