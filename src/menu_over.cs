/*
 * Drives the in-game menu layer: touch joystick feedback, the pause menu, the exit prompt and the
 * buttons that restart, advance or leave a level. Every screen hangs on GlobalStore.state, which
 * Start resets to 0 and the DontDestroy component holds: 0 while playing, 1 or 5 with the pause
 * menu open (5 after a skip purchase is requested), 3 with the exit prompt shown, and 2 once a
 * scene load is scheduled. Each frame Update reads touches, the Escape key and mouse presses. It
 * picks the nearest visible object tagged Menu and moves between states with iTween slides and
 * overlay fades. Scene loads and quitting are deferred through Invoke so the tweens can play
 * first.
 */
using System;
using UnityEngine;

[Serializable]
public class menu_over : MonoBehaviour
{
	/// <summary>
	/// Full-screen dimming layer; its alpha is faded to 0.7 behind menus and to 1 before a scene
	/// load.
	/// </summary>
	private GameObject overlay;

	/// <summary>
	/// Object whose guiText text is polled in Update as a one-shot flag for skipping the level.
	/// </summary>
	private GameObject txt;

	private DontDestroy GlobalStore;

	/// <summary>
	/// Read for is_finished to decide whether "next" resumes play or advances, and told to
	/// CheckBonus on a skip.
	/// </summary>
	private helicopter heliscript;

	/// <summary>
	/// Scratch world-space point for the current touch or mouse press; (500,500,500) marks no press
	/// this frame.
	/// </summary>
	private Vector3 ray;

	/// <summary>
	/// Screen-pixel point where the current joystick drag began; an x of 0 means no drag is in
	/// progress.
	/// </summary>
	private Vector3 joypos;

	private GameObject joystik;

	private GameObject joystik2;

	public AudioSource click_sound;

	public virtual void Start()
	{
		// Objects are looked up by name once here and cached, so Update relies on these names
		// existing in the scene.
		overlay = GameObject.Find("overlay");
		heliscript = (helicopter)GameObject.Find("heli").GetComponent(typeof(helicopter));
		txt = GameObject.Find("txt");
		joystik = GameObject.Find("joy_left");
		joystik2 = GameObject.Find("joy_right");
		GlobalStore = (DontDestroy)GameObject.Find("GlobalStore").GetComponent(typeof(DontDestroy));
		// Each scene load starts in play mode, since GlobalStore survives scene changes and keeps
		// its last state.
		GlobalStore.state = 0;
	}

	/// <summary>
	/// Stops time only once the overlay alpha equals 0.7 exactly, the target that menu fades aim
	/// for.
	/// </summary>
	public virtual void Pause()
	{
		if (overlay.renderer.material.color.a == 0.7f)
		{
			Time.timeScale = 0f;
		}
	}

	/// <summary>
	/// Invoked one second after the overlay fades to 0 on resume, so the fade finishes before the
	/// renderer is hidden.
	/// </summary>
	public virtual void OverlayOFF()
	{
		overlay.renderer.enabled = false;
	}

	public virtual void Update()
	{
		// All fingers lifted after a drag: clear the start point, restore the joystick scale to 13
		// and fade it out.
		if (Input.touchCount == 0 && joypos.x != 0)
		{
			joypos = Vector3.zero;
			joystik.transform.localScale = new Vector3(13f, joystik.transform.localScale.y, joystik.transform.localScale.z);
			joystik.transform.localScale = new Vector3(joystik.transform.localScale.x, 13f, joystik.transform.localScale.z);
			iTween.FadeTo(GameObject.Find("joy_left"), iTween.Hash("alpha", 0, "time", 1));
		}
		if (Input.touchCount > 0)
		{
			if (GlobalStore.control_type == "joy" || GlobalStore.control_type == "keys")
			{
				for (int i = 0; i < Input.touchCount; i++)
				{
					// Mouse input below resets this same field to the off-screen value each frame.
					ray = new Vector3(500f, 500f, 500f);
					ray = Camera.main.ScreenToWorldPoint(Input.GetTouch(i).position);
					// Only the first touch moves the joystick, and only below world y 6 and during
					// play, so upper-screen taps don't drag it.
					if (i == 0 && !(ray.y >= 6) && GlobalStore.state == 0)
					{
						joystik.transform.position = new Vector3(ray.x, joystik.transform.position.y, joystik.transform.position.z);
						joystik.transform.position = new Vector3(joystik.transform.position.x, ray.y, joystik.transform.position.z);
						Color color = GameObject.Find("joy_left").renderer.material.color;
						color.a = 0.5f;
						GameObject.Find("joy_left").renderer.material.color = color;
					}
					GameObject button = null;
					if (ray.x != 0)
					{
						// GetNearestTaggedObject skips hidden renderers, so a touch only ever
						// resolves to a visible Menu object.
						button = GetNearestTaggedObject("Menu", ray);
					}
					// If the touch's x is 0, or no visible Menu object exists, the touch presses nothing.
					if (!button)
					{
						continue;
					}
					// Directional buttons grow to 14 while touched; nothing in this method shrinks
					// them back.
					if (button.name == "button_up")
					{
						button.transform.localScale = new Vector3(14f, button.transform.localScale.y, button.transform.localScale.z);
					}
					if (button.name == "button_right")
					{
						button.transform.localScale = new Vector3(14f, button.transform.localScale.y, button.transform.localScale.z);
					}
					if (button.name == "button_left")
					{
						button.transform.localScale = new Vector3(14f, button.transform.localScale.y, button.transform.localScale.z);
					}
					if (button.name == "joy_left")
					{
						// The first frame of a drag records the touch's screen position as the
						// origin; later frames measure from it.
						if (joypos.x == 0)
						{
							joypos.x = Input.GetTouch(i).position.x;
						}
						if (joypos.y == 0)
						{
							joypos.y = Input.GetTouch(i).position.y;
						}
						// Scale shrinks as the finger moves right or up from the origin. Example:
						// origin x 400, finger at 450 gives 13 - (-50 × 0.02) = 14; finger at 300
						// gives 11, clamped to 12.
						button.transform.localScale = new Vector3(13f - (joypos.x - Input.GetTouch(i).position.x) * 0.02f, button.transform.localScale.y, button.transform.localScale.z);
						button.transform.localScale = new Vector3(button.transform.localScale.x, 13f - (joypos.y - Input.GetTouch(i).position.y) * 0.02f, button.transform.localScale.z);
						// x and y are each clamped to the range 12 to 14.
						if (button.transform.localScale.x > 14)
						{
							button.transform.localScale = new Vector3(14f, button.transform.localScale.y, button.transform.localScale.z);
						}
						if (button.transform.localScale.x < 12)
						{
							button.transform.localScale = new Vector3(12f, button.transform.localScale.y, button.transform.localScale.z);
						}
						if (button.transform.localScale.y > 14)
						{
							button.transform.localScale = new Vector3(button.transform.localScale.x, 14f, button.transform.localScale.z);
						}
						if (button.transform.localScale.y < 12)
						{
							button.transform.localScale = new Vector3(button.transform.localScale.x, 12f, button.transform.localScale.z);
						}
					}
				}
			}
		}
		// Escape while the exit prompt is shown cancels it, the same as tapping the right half of
		// the screen below.
		if (Input.GetKeyDown(KeyCode.Escape) && GlobalStore.state == 3)
		{
			GlobalStore.state = 0;
			Time.timeScale = 1f;
			// With time back at scale 1, the prompt's renderer is hidden one second later, after
			// its 0.5 s slide out.
			Invoke("ExitPromtHide", 1f);
			iTween.MoveTo(GameObject.Find("exitpromt"), iTween.Hash("y", -15, "time", 0.5f, "easetype", "easeInOutQuad"));
			// With an object named Helicopter present, play resumes; otherwise the state becomes 1
			// and the pause menu slides back in from x -120.
			if (GameObject.Find("Helicopter"))
			{
				iTween.FadeTo(overlay, 0f, 0.5f);
			}
			else
			{
				GlobalStore.state = 1;
				GameObject.Find("moved").transform.localPosition = new Vector3(-120f, GameObject.Find("moved").transform.localPosition.y, GameObject.Find("moved").transform.localPosition.z);
				iTween.MoveTo(GameObject.Find("moved"), iTween.Hash("x", 0, "time", 0.5f, "easetype", "easeInOutQuad", "islocal", true));
			}
		}
		else if (Input.GetKeyDown(KeyCode.Escape) && (GlobalStore.state == 1 || GlobalStore.state == 5))
		{
			click_sound.Play();
			GlobalStore.state = 3;
			// A tiny time scale instead of 0 keeps scaled tweens running: 0.0005 s of game time at
			// scale 0.001 lasts about half a real second.
			Time.timeScale = 0.001f;
			overlay.renderer.enabled = true;
			iTween.FadeTo(overlay, 0.7f, 0.5f);
			GameObject.Find("exitpromt").renderer.enabled = true;
			// The prompt is placed above view at y 15, centred on the camera's x, then tweened
			// down to y 0.
			GameObject.Find("exitpromt").transform.position = new Vector3(GameObject.Find("exitpromt").transform.position.x, 15f, GameObject.Find("exitpromt").transform.position.z);
			GameObject.Find("exitpromt").transform.position = new Vector3(Camera.main.transform.position.x, GameObject.Find("exitpromt").transform.position.y, GameObject.Find("exitpromt").transform.position.z);
			iTween.MoveTo(GameObject.Find("exitpromt"), iTween.Hash("y", 0, "time", 0.0005f, "easetype", "easeInOutQuad"));
			iTween.MoveTo(GameObject.Find("moved"), iTween.Hash("x", 120, "time", 0.0005f, "easetype", "easeInOutQuad", "islocal", true));
			iTween.MoveTo(GameObject.Find("complete"), iTween.Hash("y", 35, "time", 0.0005f, "easetype", "easeInOutQuad", "islocal", true));
			iTween.MoveTo(GameObject.Find("star_1"), iTween.Hash("y", -37, "time", 0.0005f, "easetype", "easeInOutQuad", "islocal", true));
			iTween.MoveTo(GameObject.Find("star_2"), iTween.Hash("y", -37, "time", 0.0005f, "easetype", "easeInOutQuad", "islocal", true));
			iTween.MoveTo(GameObject.Find("star_3"), iTween.Hash("y", -37, "time", 0.0005f, "easetype", "easeInOutQuad", "islocal", true));
		}
		else if (Input.GetKeyDown(KeyCode.Escape) && GlobalStore.state == 0)
		{
			click_sound.Play();
			GameObject.Find("renew").renderer.enabled = true;
			GameObject.Find("tomenu").renderer.enabled = true;
			GameObject.Find("next").renderer.enabled = true;
			GameObject.Find("corner").renderer.enabled = true;
			// Skip controls appear only on the first unplayed level (played_levels + 1) and never
			// on the last level. Example: played 4, current 5, max 20 shows them.
			if (GlobalStore.current_level == GlobalStore.played_levels + 1 && GlobalStore.current_level < GlobalStore.max_levels)
			{
				GameObject.Find("skip").renderer.enabled = true;
				GameObject.Find("skip2").renderer.enabled = true;
				GameObject.Find("overglow").renderer.enabled = true;
			}
			GlobalStore.state = 1;
			Time.timeScale = 0.001f;
			GameObject.Find("complete").renderer.enabled = false;
			GameObject.Find("moved").transform.localPosition = new Vector3(-120f, GameObject.Find("moved").transform.localPosition.y, GameObject.Find("moved").transform.localPosition.z);
			iTween.MoveTo(GameObject.Find("moved"), iTween.Hash("x", 0, "time", 0.0005f, "easetype", "easeInOutQuad", "islocal", true));
			overlay.renderer.enabled = true;
			iTween.FadeTo(overlay, 0.7f, 0.0005f);
		}
		// While the exit prompt is shown, a click on the left half of the screen quits and the
		// right half cancels.
		if (Input.GetMouseButtonDown(0) && GlobalStore.state == 3)
		{
			// Screen.width / 2 is integer division, so the split point is rounded down on odd
			// widths.
			if (Input.mousePosition.x - Screen.width / 2 < 0f)
			{
				if (GlobalStore.isLite)
				{
					if (!GlobalStore.levelsunlocked)
					{
						AppQuit();
					}
					else
					{
						AppQuit();
					}
				}
				else
				{
					AppQuit();
				}
			}
			else
			{
				GlobalStore.state = 0;
				Time.timeScale = 1f;
				Invoke("ExitPromtHide", 1f);
				iTween.MoveTo(GameObject.Find("exitpromt"), iTween.Hash("y", -15, "time", 0.5f, "easetype", "easeInOutQuad"));
				if (GameObject.Find("Helicopter"))
				{
					iTween.FadeTo(overlay, 0f, 0.5f);
				}
				else
				{
					GlobalStore.state = 1;
					GameObject.Find("moved").transform.localPosition = new Vector3(-120f, GameObject.Find("moved").transform.localPosition.y, GameObject.Find("moved").transform.localPosition.z);
					iTween.MoveTo(GameObject.Find("moved"), iTween.Hash("x", 0, "time", 0.5f, "easetype", "easeInOutQuad", "islocal", true));
				}
			}
		}
		// The off-screen default stays when the mouse is not held; only an object within 8.8 units
		// of the point counts as pressed.
		ray = new Vector3(500f, 500f, 500f);
		if (Input.GetMouseButton(0))
		{
			ray = Camera.main.ScreenToWorldPoint(Input.mousePosition);
		}
		if (ray.x != 0)
		{
			GameObject nearestTaggedObject = GetNearestTaggedObject("Menu", ray);
			// Hidden objects are ignored, and the press must fall within 8.8 world units of the
			// object's position.
			if (nearestTaggedObject.renderer.enabled && !(Vector3.Distance(ray, nearestTaggedObject.transform.position) >= 8.8f))
			{
				if (nearestTaggedObject.name == "corner" && (GlobalStore.state == 1 || GlobalStore.state == 5))
				{
					click_sound.Play();
					GlobalStore.state = 3;
					Time.timeScale = 0.001f;
					overlay.renderer.enabled = true;
					iTween.FadeTo(overlay, 0.7f, 0.5f);
					GameObject.Find("exitpromt").renderer.enabled = true;
					GameObject.Find("exitpromt").transform.position = new Vector3(GameObject.Find("exitpromt").transform.position.x, 15f, GameObject.Find("exitpromt").transform.position.z);
					GameObject.Find("exitpromt").transform.position = new Vector3(Camera.main.transform.position.x, GameObject.Find("exitpromt").transform.position.y, GameObject.Find("exitpromt").transform.position.z);
					iTween.MoveTo(GameObject.Find("exitpromt"), iTween.Hash("y", 0, "time", 0.0005f, "easetype", "easeInOutQuad"));
					iTween.MoveTo(GameObject.Find("moved"), iTween.Hash("x", 120, "time", 0.0005f, "easetype", "easeInOutQuad", "islocal", true));
					iTween.MoveTo(GameObject.Find("complete"), iTween.Hash("y", 35, "time", 0.0005f, "easetype", "easeInOutQuad", "islocal", true));
					iTween.MoveTo(GameObject.Find("star_1"), iTween.Hash("y", -37, "time", 0.0005f, "easetype", "easeInOutQuad", "islocal", true));
					iTween.MoveTo(GameObject.Find("star_2"), iTween.Hash("y", -37, "time", 0.0005f, "easetype", "easeInOutQuad", "islocal", true));
					iTween.MoveTo(GameObject.Find("star_3"), iTween.Hash("y", -37, "time", 0.0005f, "easetype", "easeInOutQuad", "islocal", true));
				}
				if (nearestTaggedObject.name == "renew" && (GlobalStore.state == 1 || GlobalStore.state == 5))
				{
					click_sound.Play();
					// State 2 blocks the other handlers while the load is pending; the overlay
					// goes fully opaque to cover the switch.
					GlobalStore.state = 2;
					Time.timeScale = 0.001f;
					overlay.renderer.enabled = true;
					iTween.FadeTo(overlay, 1f, 0.0005f);
					iTween.MoveTo(GameObject.Find("moved"), iTween.Hash("x", 120, "time", 0.0005f, "easetype", "easeInOutQuad", "islocal", true));
					iTween.MoveTo(GameObject.Find("complete"), iTween.Hash("y", 35, "time", 0.0005f, "easetype", "easeInOutQuad", "islocal", true));
					iTween.MoveTo(GameObject.Find("star_1"), iTween.Hash("y", -37, "time", 0.0005f, "easetype", "easeInOutQuad", "islocal", true));
					iTween.MoveTo(GameObject.Find("star_2"), iTween.Hash("y", -37, "time", 0.0005f, "easetype", "easeInOutQuad", "islocal", true));
					iTween.MoveTo(GameObject.Find("star_3"), iTween.Hash("y", -37, "time", 0.0005f, "easetype", "easeInOutQuad", "islocal", true));
					// At scale 0.001 this 0.0006 s delay is about 0.6 real seconds, just after the
					// 0.5-second tweens end.
					Invoke("LoadLevel", 0.0006f);
				}
				// The "_s" buttons act during play (state 0), unlike the menu buttons that need
				// state 1 or 5.
				if (nearestTaggedObject.name == "renew_s" && GlobalStore.state == 0)
				{
					click_sound.Play();
					GlobalStore.state = 2;
					Time.timeScale = 0.001f;
					overlay.renderer.enabled = true;
					iTween.FadeTo(overlay, 1f, 0.0005f);
					iTween.MoveTo(GameObject.Find("moved"), iTween.Hash("x", 120, "time", 0.0005f, "easetype", "easeInOutQuad", "islocal", true));
					Invoke("LoadLevel", 0.0006f);
				}
				if (nearestTaggedObject.name == "menu_s" && GlobalStore.state == 0)
				{
					click_sound.Play();
					GameObject.Find("renew").renderer.enabled = true;
					GameObject.Find("tomenu").renderer.enabled = true;
					GameObject.Find("next").renderer.enabled = true;
					GameObject.Find("corner").renderer.enabled = true;
					if (GlobalStore.current_level == GlobalStore.played_levels + 1 && GlobalStore.current_level < GlobalStore.max_levels)
					{
						GameObject.Find("skip").renderer.enabled = true;
						GameObject.Find("skip2").renderer.enabled = true;
						GameObject.Find("overglow").renderer.enabled = true;
					}
					GlobalStore.state = 1;
					Time.timeScale = 0.001f;
					GameObject.Find("complete").renderer.enabled = false;
					GameObject.Find("moved").transform.localPosition = new Vector3(-120f, GameObject.Find("moved").transform.localPosition.y, GameObject.Find("moved").transform.localPosition.z);
					iTween.MoveTo(GameObject.Find("moved"), iTween.Hash("x", 0, "time", 0.0005f, "easetype", "easeInOutQuad", "islocal", true));
					overlay.renderer.enabled = true;
					iTween.FadeTo(overlay, 0.7f, 0.0005f);
				}
				if (nearestTaggedObject.name == "tomenu" && (GlobalStore.state == 1 || GlobalStore.state == 5))
				{
					click_sound.Play();
					GlobalStore.state = 2;
					Time.timeScale = 0.001f;
					overlay.renderer.enabled = true;
					iTween.FadeTo(overlay, 1f, 0.0005f);
					iTween.MoveTo(GameObject.Find("moved"), iTween.Hash("x", 120, "time", 0.0005f, "easetype", "easeInOutQuad", "islocal", true));
					iTween.MoveTo(GameObject.Find("complete"), iTween.Hash("y", 35, "time", 0.0005f, "easetype", "easeInOutQuad", "islocal", true));
					iTween.MoveTo(GameObject.Find("star_1"), iTween.Hash("y", -37, "time", 0.0005f, "easetype", "easeInOutQuad", "islocal", true));
					iTween.MoveTo(GameObject.Find("star_2"), iTween.Hash("y", -37, "time", 0.0005f, "easetype", "easeInOutQuad", "islocal", true));
					iTween.MoveTo(GameObject.Find("star_3"), iTween.Hash("y", -37, "time", 0.0005f, "easetype", "easeInOutQuad", "islocal", true));
					Invoke("LoadMenu", 0.0006f);
				}
				if (nearestTaggedObject.name == "skip" && GlobalStore.state == 1)
				{
					click_sound.Play();
					// State 5 keeps the menu buttons usable while the purchase flow runs but stops
					// a second skip request.
					GlobalStore.state = 5;
					if (GlobalStore.isLite)
					{
						OnePF.OpenIAB.purchaseProduct("com.ralrizo.flycargo_skip_lt", string.Empty);
					}
					if (!GlobalStore.isLite)
					{
						OnePF.OpenIAB.purchaseProduct("com.ralrizo.flycargo_skip", string.Empty);
					}
				}
				// "next" only reacts when its material alpha is exactly 1.
				if (nearestTaggedObject.name == "next" && nearestTaggedObject.renderer.material.color.a == 1f && (GlobalStore.state == 1 || GlobalStore.state == 5))
				{
					click_sound.Play();
					Time.timeScale = 0.001f;
					// A level that is not finished means "next" simply resumes: normal time, menu
					// slides out, overlay fades and is hidden after one second.
					if (!heliscript.is_finished)
					{
						Time.timeScale = 1f;
						iTween.MoveTo(GameObject.Find("moved"), iTween.Hash("x", 120, "time", 0.5f, "easetype", "easeInOutQuad", "islocal", true));
						iTween.FadeTo(overlay, 0f, 0.5f);
						Invoke("OverlayOFF", 1f);
					}
					else
					{
						// The level counter is advanced before the bounds check, so the check sees
						// the new level number.
						GlobalStore.current_level++;
						// Past the last level, or past level 9 without levels unlocked, the player
						// goes to the menu instead; the locked case also starts a levels purchase.
						if (GlobalStore.current_level > GlobalStore.max_levels || (!GlobalStore.levelsunlocked && GlobalStore.current_level > 9))
						{
							if (!GlobalStore.levelsunlocked && GlobalStore.current_level > 9)
							{
								OnePF.OpenIAB.purchaseProduct("com.ralrizo.flycargo_levels", string.Empty);
							}
							overlay.renderer.enabled = true;
							iTween.FadeTo(overlay, 1f, 0.0005f);
							iTween.MoveTo(GameObject.Find("moved"), iTween.Hash("x", 120, "time", 0.0005f, "easetype", "easeInOutQuad", "islocal", true));
							iTween.MoveTo(GameObject.Find("complete"), iTween.Hash("y", 35, "time", 0.0005f, "easetype", "easeInOutQuad", "islocal", true));
							iTween.MoveTo(GameObject.Find("star_1"), iTween.Hash("y", -37, "time", 0.0005f, "easetype", "easeInOutQuad", "islocal", true));
							iTween.MoveTo(GameObject.Find("star_2"), iTween.Hash("y", -37, "time", 0.0005f, "easetype", "easeInOutQuad", "islocal", true));
							iTween.MoveTo(GameObject.Find("star_3"), iTween.Hash("y", -37, "time", 0.0005f, "easetype", "easeInOutQuad", "islocal", true));
							Invoke("LoadMenu", 0.0006f);
						}
						else
						{
							overlay.renderer.enabled = true;
							iTween.FadeTo(overlay, 1f, 0.0005f);
							iTween.MoveTo(GameObject.Find("moved"), iTween.Hash("x", 120, "time", 0.0005f, "easetype", "easeInOutQuad", "islocal", true));
							iTween.MoveTo(GameObject.Find("complete"), iTween.Hash("y", 35, "time", 0.0005f, "easetype", "easeInOutQuad", "islocal", true));
							iTween.MoveTo(GameObject.Find("star_1"), iTween.Hash("y", -37, "time", 0.0005f, "easetype", "easeInOutQuad", "islocal", true));
							iTween.MoveTo(GameObject.Find("star_2"), iTween.Hash("y", -37, "time", 0.0005f, "easetype", "easeInOutQuad", "islocal", true));
							iTween.MoveTo(GameObject.Find("star_3"), iTween.Hash("y", -37, "time", 0.0005f, "easetype", "easeInOutQuad", "islocal", true));
							Invoke("LoadLevel", 0.0006f);
						}
					}
					// Runs after both branches: back to play (0), or leaving the scene (2) once
					// the level is finished.
					GlobalStore.state = heliscript.is_finished ? 2 : 0;
				}
			}
		}
		// The text is cleared at once so this skip runs a single time per setting.
		if (txt.guiText.text == "skip")
		{
			click_sound.Play();
			txt.guiText.text = string.Empty;
			GlobalStore.state = 2;
			// CheckBonus runs before current_level is advanced.
			heliscript.CheckBonus();
			Time.timeScale = 0.001f;
			GlobalStore.current_level++;
			if (GlobalStore.current_level > GlobalStore.max_levels)
			{
				overlay.renderer.enabled = true;
				iTween.FadeTo(overlay, 1f, 0.0005f);
				iTween.MoveTo(GameObject.Find("moved"), iTween.Hash("x", 120, "time", 0.0005f, "easetype", "easeInOutQuad", "islocal", true));
				iTween.MoveTo(GameObject.Find("complete"), iTween.Hash("y", 35, "time", 0.0005f, "easetype", "easeInOutQuad", "islocal", true));
				iTween.MoveTo(GameObject.Find("star_1"), iTween.Hash("y", -37, "time", 0.0005f, "easetype", "easeInOutQuad", "islocal", true));
				iTween.MoveTo(GameObject.Find("star_2"), iTween.Hash("y", -37, "time", 0.0005f, "easetype", "easeInOutQuad", "islocal", true));
				iTween.MoveTo(GameObject.Find("star_3"), iTween.Hash("y", -37, "time", 0.0005f, "easetype", "easeInOutQuad", "islocal", true));
				Invoke("LoadMenu", 0.0006f);
			}
			else
			{
				overlay.renderer.enabled = true;
				iTween.FadeTo(overlay, 1f, 0.0005f);
				iTween.MoveTo(GameObject.Find("moved"), iTween.Hash("x", 120, "time", 0.0005f, "easetype", "easeInOutQuad", "islocal", true));
				iTween.MoveTo(GameObject.Find("complete"), iTween.Hash("y", 35, "time", 0.0005f, "easetype", "easeInOutQuad", "islocal", true));
				iTween.MoveTo(GameObject.Find("star_1"), iTween.Hash("y", -37, "time", 0.0005f, "easetype", "easeInOutQuad", "islocal", true));
				iTween.MoveTo(GameObject.Find("star_2"), iTween.Hash("y", -37, "time", 0.0005f, "easetype", "easeInOutQuad", "islocal", true));
				iTween.MoveTo(GameObject.Find("star_3"), iTween.Hash("y", -37, "time", 0.0005f, "easetype", "easeInOutQuad", "islocal", true));
				Invoke("LoadLevel", 0.0006f);
			}
		}
	}

	public virtual void LoadLevel()
	{
		// Called through Invoke from the restart, next and skip paths; "Game" is reloaded and
		// reads the level from GlobalStore.
		Application.LoadLevel("Game");
	}

	public virtual void LoadMenu()
	{
		// Only the lite build with levels still locked shows the full-screen AppFlood display
		// before the menu loads.
		if (GlobalStore.isLite && !GlobalStore.levelsunlocked)
		{
			AppFlood.ShowFullScreen();
		}
		Application.LoadLevel("Menu");
	}

	public virtual void AppQuit()
	{
		// Billing and the AppFlood SDK are shut down first, then the app quits and the process is
		// killed so it exits at once.
		OnePF.OpenIAB.unbindService();
		AppFlood.Destroy();
		Application.Quit();
		System.Diagnostics.Process.GetCurrentProcess().Kill();
	}

	/// <summary>
	/// Runs by Invoke after the exit prompt slides away, hiding it until the next opening
	/// re-enables it.
	/// </summary>
	public virtual void ExitPromtHide()
	{
		GameObject.Find("exitpromt").renderer.enabled = false;
	}

	/// <summary>
	/// Returns the visible object with the given tag closest to pos, or null when none is visible.
	/// Ties keep the earlier array entry, as the test is strict.
	/// </summary>
	public virtual GameObject GetNearestTaggedObject(object searchTag, Vector3 pos)
	{
		float nearestDist = float.PositiveInfinity;
		object tagName = searchTag;
		// Non-string tags are converted through the Boo runtime before the lookup, which needs a
		// string.
		if (!(searchTag is string))
		{
			tagName = Boo.Lang.Runtime.RuntimeServices.Coerce(tagName, typeof(string));
		}
		GameObject[] taggedObjects = GameObject.FindGameObjectsWithTag((string)tagName);
		GameObject nearest = null;
		for (int i = 0; i < taggedObjects.Length; i++)
		{
			Vector3 position = taggedObjects[i].transform.position;
			// Squared distances order the candidates the same as true distances without a square
			// root.
			float dist = (position - pos).sqrMagnitude;
			if (!(dist >= nearestDist) && taggedObjects[i].renderer.enabled)
			{
				nearest = taggedObjects[i];
				nearestDist = dist;
			}
		}
		return nearest;
	}

	public virtual void Main()
	{
	}
}
