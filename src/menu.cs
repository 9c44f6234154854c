/*
 * Runs a single-scene menu. Start lays out objects against the screen edges, loads saved progress,
 * control type and sensitivity from PlayerPrefs into the shared DontDestroy store, and animates
 * the title in. Update then polls the mouse and Escape every frame. Screens change by tweening
 * this object, SelectHelicopter, Properties and pages with iTween, and branches are picked by
 * comparing their resting positions exactly. Two integer fields gate input: state for the menu
 * stage and security for the slider drag and exit prompt. Taps resolve to the nearest
 * Selector-tagged object by name and may write PlayerPrefs, start a purchase through OpenIAB, or
 * load the Game scene after a fade.
 */
using UnityEngine;
public class menu: MonoBehaviour {
	/// <summary>
	/// Menu stage: 0 while the title is up, 1 once the selection screens are open (level buttons
	/// respond only here), 2 after a level is chosen so a second tap cannot start another load.
	/// </summary>
	int state;
	/// <summary>
	/// World point of the pointer, refreshed only while the button is held, so tap handling on
	/// release uses the last held position; its x stays 0 until the first press.
	/// </summary>
	private Vector3 ray;
	public AudioSource click_sound;
	/// <summary>
	/// Screen x of the pointer at the latest press; swipes need more than 50 px from it either way,
	/// and taps need less than 10 px.
	/// </summary>
	float oldx;
	private DontDestroy GlobalStore;
	private GameObject overlay;
	/// <summary>
	/// Input gate: 0 idle, 5 while the sensitivity slider is dragged (cleared on release), 2 while
	/// the exit prompt is up, 3 for the one frame after it is dismissed, 1 once a quit was
	/// requested so the next press quits. Swipes and taps run only at 0.
	/// </summary>
	int security;
	/// <summary>
	/// Slider handle; its local x, clamped to [-0.15, 0.15], maps to control sensitivity.
	/// </summary>
	private GameObject linepoint;	
	public virtual void Start() {
		// Restores normal time so iTween tweens and Invoke delays advance even if a previous scene
		// left the time scale at another value.
		Time.timeScale = 1;
		overlay = GameObject.Find("overlay");
		// The overlay starts opaque and fades to alpha 0 over 1 s; swipes later require its alpha
		// to be exactly 0.
		overlay.renderer.enabled = true;
		iTween.FadeTo(overlay,0,1);
		GlobalStore = (DontDestroy)(GameObject.Find("GlobalStore").GetComponent(typeof(DontDestroy)));
		GlobalStore.played_levels = PlayerPrefs.GetInt("played_levels");
		GlobalStore.control_sensitivity = PlayerPrefs.GetFloat("control_sensitivity");
		
		int i;
		GameObject level;
		float score;
		// World x of the right screen edge; corner is pinned to it.
		float delta = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width,0,0)).x;
		var pos = GameObject.Find("corner").transform.position;
		pos.x =  delta;
		GameObject.Find("corner").transform.position = pos;
		// The negated right edge mirrors to the left side, then moves 5.5*physic_koef inward.
		// props_s gets the same inset from the right edge below.
		delta = -Camera.main.ScreenToWorldPoint(new Vector3(Screen.width,0,0)).x+5.5f*GlobalStore.physic_koef;
		var pos2 = GameObject.Find("rate_app").transform.position;
		pos2.x =  delta;
		GameObject.Find("rate_app").transform.position = pos2;
		delta = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width,0,0)).x-5.5f*GlobalStore.physic_koef;
		var pos3 = GameObject.Find("props_s").transform.position;
		pos3.x =  delta;
		GameObject.Find("props_s").transform.position = pos3;
		// Background width follows the screen: edge x 20 with physic_koef 1 gives scale 20/2.5 =
		// 8.
		delta = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width,0,0)).x/(2.5f*GlobalStore.physic_koef);
		var backScale = GameObject.Find("back1").transform.localScale;
		backScale.x =  delta;
		GameObject.Find("back1").transform.localScale = backScale;
		// The exit prompt is centred on the camera, and SelectHelicopter is parked at x 132, off
		// to the right, until the selection opens.
		delta = Camera.main.transform.position.x;
		var pos5 = GameObject.Find("exitpromt").transform.position;
		pos5.x =  delta;
		GameObject.Find("exitpromt").transform.position = pos5;
		var pos6 = GameObject.Find("SelectHelicopter").transform.position;
		pos6.x =  132f;
		GameObject.Find("SelectHelicopter").transform.position = pos6;
	
// Clamps so played_levels+1 never exceeds max_levels and but_lev_(played_levels+1) exists: with
// max 20 and a saved 25, levels 1 to 19 are lit and 20 is next.
if (GlobalStore.played_levels>=GlobalStore.max_levels)	GlobalStore.played_levels = GlobalStore.max_levels -1 ;
// Every level number starts gray; the next loop whitens the ones reached.
for (i = 1; i <=  GlobalStore.max_levels; i++) {
	level = GameObject.Find("but_lev_"+i);
	FindChild (level,"number").renderer.material.color = Color.gray;
}
		// For each completed level, the lock glow is removed and stars come from the saved score:
		// 0.3 gives one, 0.5 or 0.9 give two, exactly 1 gives three, and 0 or a missing score
		// gives none.
		for (i = 1; i <=  GlobalStore.played_levels; i++) {
			level = GameObject.Find("but_lev_"+i);
			score = PlayerPrefs.GetFloat("level_score_"+i);
			FindChild (level,"glow_red").renderer.enabled = false;
			FindChild (level,"number").renderer.material.color = Color.white;
			if (score < 0.5f && score > 0)FindChild (level,"star_glow_1").renderer.enabled = true;
			if (score < 1 && score >= 0.5f) {
			 FindChild (level,"star_glow_1").renderer.enabled = true;
			 FindChild (level,"star_glow_2").renderer.enabled = true;
			}
			if (score == 1) {
			FindChild (level,"star_glow_1").renderer.enabled = true;
			FindChild (level,"star_glow_2").renderer.enabled = true;
			FindChild (level,"star_glow_3").renderer.enabled = true;
			}
		}
		// The first unplayed level is unlocked but shows no stars.
		FindChild (GameObject.Find("but_lev_"+(GlobalStore.played_levels+1)),"glow_red").renderer.enabled = false;
		FindChild (GameObject.Find("but_lev_"+(GlobalStore.played_levels+1)),"number").renderer.material.color = Color.white;
		
		// All three control buttons start black; the branch that matches the saved type whitens
		// one and lights its glow.
		GameObject.Find("control_gyro").renderer.material.color = Color.black;
		GameObject.Find("control_keys").renderer.material.color = Color.black;
		GameObject.Find("control_joystik").renderer.material.color = Color.black;
		
		if (PlayerPrefs.GetString("control_type") == "keys") {
			GameObject.Find("glow_accel").renderer.enabled = false;
			GameObject.Find("glow_joy").renderer.enabled = false;
			GameObject.Find("glow_keys").renderer.enabled = true;		
			GameObject.Find("control_keys").renderer.material.color = Color.white;
			GlobalStore.control_type = "keys";
		}
		// GetString returns an empty string when nothing was saved, so accel is the default. Any
		// other unknown value leaves the glows as the scene set them and control_type as it was.
		if (PlayerPrefs.GetString("control_type") == "accel" || PlayerPrefs.GetString("control_type") == string.Empty) {
			GameObject.Find("glow_accel").renderer.enabled = true;
			GameObject.Find("glow_keys").renderer.enabled = false;		
			GameObject.Find("glow_joy").renderer.enabled = false;
			GameObject.Find("control_gyro").renderer.material.color = Color.white;
			GlobalStore.control_type = "accel";
		}
		if (PlayerPrefs.GetString("control_type") == "joy") {
			GameObject.Find("glow_accel").renderer.enabled = false;
			GameObject.Find("glow_keys").renderer.enabled = false;		
			GameObject.Find("glow_joy").renderer.enabled = true;
			GameObject.Find("control_joystik").renderer.material.color = Color.white;
			GlobalStore.control_type = "joy";
		}
		
		linepoint = GameObject.Find("line_point");
		// An unsaved sensitivity reads 0 and becomes 1. This inverts Update's mapping, x =
		// (s-1)/5: 1 puts the handle at the centre, 1.75 at 0.15.
		if (GlobalStore.control_sensitivity == 0) GlobalStore.control_sensitivity = 1;
		var delta_x = (GlobalStore.control_sensitivity - 1)/5;
		var lx = linepoint.transform.localPosition;
		lx.x = delta_x;
		linepoint.transform.localPosition = lx;
		
		// Staggered entrance tweens. These local targets are the title's resting positions, reused
		// when returning to the title.
		iTween.MoveTo (GameObject.Find("logo"), iTween.Hash ("y", 8.983036f, "time", 1,"delay",0.5f ,"easetype", "easeInOutQuad", "islocal", true));
		iTween.MoveTo (GameObject.Find("touch"), iTween.Hash ("y", -6.454659f, "time", 1,"delay",0.7f ,"easetype", "easeInOutQuad", "islocal", true));
		iTween.MoveTo (GameObject.Find("copyright"), iTween.Hash ("y", -27.90076f , "time", 1,"delay",0.8f ,"easetype", "easeInOutQuad", "islocal", true));
	}
	
	public virtual void Update() {
		GameObject a;
		if (Input.GetMouseButton(0)) {
			ray= Camera.main.ScreenToWorldPoint(Input.mousePosition);
			// The drag starts only within 5.5 world units of the handle and never while the exit
			// prompt is up.
			if (security != 2 && Vector3.Distance(ray, linepoint.transform.position) < 5.5f) {
				var l = linepoint.transform.position;
				// The handle follows the pointer's world x, then its local x is clamped.
				l.x = ray.x;
				linepoint.transform.position = l;
				if (linepoint.transform.localPosition.x<-0.15f) {
					var l1 = linepoint.transform.localPosition;
					l1.x = -0.15f;
					linepoint.transform.localPosition = l1;
				}
				if (linepoint.transform.localPosition.x>0.15f) {
					var l0 = linepoint.transform.localPosition;
					l0.x = 0.15f;
					linepoint.transform.localPosition = l0;
				}
				// Sensitivity = 1 + 5x, so it ranges over [0.25, 1.75]; x = -0.1 gives 0.5. It is
				// saved on every frame of the drag, and security 5 blocks swipes and taps until
				// release.
				GlobalStore.control_sensitivity = 1+linepoint.transform.localPosition.x*5;
				PlayerPrefs.SetFloat("control_sensitivity",GlobalStore.control_sensitivity);
				security = 5;
			}
		}
		
		
		// Re-read every frame so a level unlock stored in PlayerPrefs takes effect without
		// reloading.
		GlobalStore.levelsunlocked = PlayerPrefs.GetInt("levels") == 1;
		
		// Purchase flags are applied only to the visible page: page 1 (select_h1 shown) unlocks h2
		// and h3, and page 2 unlocks h4 to h6. The helistore flags gate selection further down.
		if (GameObject.Find("select_h1").renderer.enabled) {
			
			if (PlayerPrefs.GetInt("max_heli") == 1) {
				FindChild (GameObject.Find("select_h2"),"glow_red").renderer.enabled = false;
				FindChild (GameObject.Find("select_h2"),"glow").renderer.enabled = true;
				GlobalStore.helistore_1 = true;
			}
			if (PlayerPrefs.GetInt("max_heli_2") == 1) {
				FindChild (GameObject.Find("select_h3"),"glow_red").renderer.enabled = false;
				FindChild (GameObject.Find("select_h3"),"glow").renderer.enabled = true;
				GlobalStore.helistore_2 = true;
			}
		}
			
		if (GameObject.Find("select_h4").renderer.enabled) {
			if (PlayerPrefs.GetInt("max_heli_3") == 1) {
				FindChild (GameObject.Find("select_h4"),"glow_red").renderer.enabled = false;
				FindChild (GameObject.Find("select_h4"),"glow").renderer.enabled = true;
				GlobalStore.helistore_3 = true;
			}
			if (PlayerPrefs.GetInt("max_heli_4") == 1) {
				FindChild (GameObject.Find("select_h5"),"glow_red").renderer.enabled = false;
				FindChild (GameObject.Find("select_h5"),"glow").renderer.enabled = true;
				GlobalStore.helistore_4 = true;
			}
			if (PlayerPrefs.GetInt("max_heli_5") == 1) {
				FindChild (GameObject.Find("select_h6"),"glow_red").renderer.enabled = false;
				FindChild (GameObject.Find("select_h6"),"glow").renderer.enabled = true;
				GlobalStore.helistore_5 = true;
			}
		}
		
		
		// Escape toggles the prompt. From idle it drops in from y 15 and dims the overlay to 0.7.
		// At any other security value, even mid-drag, it slides out and ExitPromtHide hides it 1 s
		// later.
		if (Input.GetKeyDown(KeyCode.Escape)) { 
			if (security == 0) {
				click_sound.Play();
				GameObject.Find("exitpromt").renderer.enabled = true;
				var a_pos1 = GameObject.Find("exitpromt").transform.position;
				a_pos1.y = 15;
				GameObject.Find("exitpromt").transform.position = a_pos1;
				
				iTween.MoveTo (GameObject.Find("exitpromt"), iTween.Hash ("y", 0 , "time", 0.5f ,"easetype", "easeInOutQuad"));
				iTween.FadeTo(overlay,0.7f,0.5f);
				security = 2;
			}
			else {
				Invoke("ExitPromtHide",1);
				iTween.MoveTo (GameObject.Find("exitpromt"), iTween.Hash ("y", -15 , "time", 0.5f ,"easetype", "easeInOutQuad"));
				iTween.FadeTo(overlay,0,0.5f);
				security = 3;
			}
		}		
		
		
		if (Input.GetMouseButtonDown(0)) {
			oldx = Input.mousePosition.x;
			// Set only in the lite path below, so the next press quits.
			if (security == 1) Application.Quit();
		}
		

		if (Input.GetMouseButtonUp(0)) {
			// Releasing ends a slider drag. With the prompt open, a release on the left half of
			// the screen quits and one on the right half dismisses. Screen.width/2 is integer
			// division.
			if (security == 5) security = 0;
			if (security == 2) {
				if (Input.mousePosition.x-Screen.width/2<0) {
					// In the lite build with levels locked, security becomes 1 first; every path
					// here calls AppQuit.
					if (GlobalStore.isLite) {
						if (!GlobalStore.levelsunlocked) {
							security = 1;
							AppQuit();
						}
						else AppQuit();
					}
					else AppQuit();
				}
				else {
					Invoke("ExitPromtHide",1);
					iTween.MoveTo (GameObject.Find("exitpromt"), iTween.Hash ("y", -15 , "time", 0.5f ,"easetype", "easeInOutQuad"));
					iTween.FadeTo(overlay,0,0.5f);
					security = 3;		
				}
			}
		}
		

		// Swipes fire while the button is held, only when the overlay is fully clear and
		// Properties is away from x 0. Positions are compared with == against resting values (0,
		// -132, -264, 132), so a swipe during a tween matches no branch.
		if (security == 0) {
			if (Input.GetMouseButton(0)) {
				if (Input.mousePosition.x-oldx > 50) {
					if (overlay.renderer.material.color.a == 0) {
						if (GameObject.Find("Properties").transform.position.x != 0) {
							// Menu on the level page (-132) and swiped right: SelectHelicopter is
							// snapped to -132, page 2 is hidden, both slide back to 0, and page 2
							// reappears after the 1 s tween.
							if (gameObject.transform.localPosition.x == -132) {
								var a_pos_2 = GameObject.Find("SelectHelicopter").transform.localPosition;
								a_pos_2.x = -132;
								GameObject.Find("SelectHelicopter").transform.localPosition = a_pos_2;
								var a_pos_2b = GameObject.Find("selheli").transform.localPosition;
								a_pos_2b.x = 0;
								GameObject.Find("selheli").transform.localPosition = a_pos_2b;
								
								HeliPage2Hide();
								iTween.MoveTo(gameObject, iTween.Hash("x", 0 , "time", 1 ,"easetype", "easeInOutQuad"));
								iTween.MoveTo (GameObject.Find("SelectHelicopter"), iTween.Hash ("x", 0, "time", 1 ,"easetype", "easeInOutQuad", "islocal", true));
									Invoke("HeliPage2Show", 1);
									iTween.MoveTo (GameObject.Find("pages"), iTween.Hash ("y", 5, "time", 1 ,"easetype", "easeInOutQuad", "islocal", true));
							}
							if (GameObject.Find("SelectHelicopter").transform.localPosition.x == 0) {
								// Selection page 1 with the menu at 0: swiping right returns to
								// the title and resets state to 0.
								if (gameObject.transform.localPosition.x == 0) {
									state = 0;
									iTween.MoveTo(gameObject, iTween.Hash("x", 0 , "time", 1 ,"easetype", "easeInOutQuad"));
									iTween.MoveTo (GameObject.Find("logo"), iTween.Hash ("y", 8.983036f , "time", 1 ,"easetype", "easeInOutQuad", "islocal", true));
									iTween.MoveTo (GameObject.Find("touch"), iTween.Hash ("y", -6.454659f , "time", 1,"delay",0.5f ,"easetype", "easeInOutQuad", "islocal", true));
									iTween.MoveTo (GameObject.Find("copyright"), iTween.Hash ("y", -27.90076f , "time", 1,"delay",0.5f ,"easetype", "easeInOutQuad" , "islocal", true));
									iTween.MoveTo (GameObject.Find("pages"), iTween.Hash ("y", -8, "time", 1 ,"easetype", "easeInOutQuad", "islocal", true));
									// Sends SelectHelicopter back to 132 unless its world x is
									// already to the right.
									if (!(GameObject.Find("SelectHelicopter").transform.position.x>0)) iTween.MoveTo (GameObject.Find("SelectHelicopter"), iTween.Hash ("x", 132 , "time", 1 ,"easetype", "easeInOutQuad", "islocal", true));
									
									}
								}
							// Page 2 back to page 1; the page dots switch halfway through the
							// slide.
							if (GameObject.Find("SelectHelicopter").transform.localPosition.x == -132) {
								if (gameObject.transform.localPosition.x == 0) {
									iTween.MoveTo (GameObject.Find("SelectHelicopter"), iTween.Hash ("x", 0, "time", 1 ,"easetype", "easeInOutQuad", "islocal", true));
									iTween.MoveTo (GameObject.Find("selheli"), iTween.Hash ("x", 0, "time", 1 ,"easetype", "easeInOutQuad", "islocal", true));
									Invoke("PageFlip1",0.5f);
								}
							}
							// From the far page (-264) one step back to the level page.
							if (gameObject.transform.localPosition.x == -264) {
								iTween.MoveTo (gameObject, iTween.Hash ("x", -132, "time", 1 ,"easetype", "easeInOutQuad", "islocal", true));
								Invoke("PageFlip1",0.5f);
							}
						}
					}
				}
			}
			// Left swipes reverse this: selection page 1 moves to page 2 (selheli pushed to 132),
			// and the level page (-132) moves to -264.
			if (Input.GetMouseButton(0)) {
				if (Input.mousePosition.x-oldx < -50) {
					if (overlay.renderer.material.color.a == 0) {
						if (GameObject.Find("Properties").transform.position.x != 0 ) {
							if (GameObject.Find("SelectHelicopter").transform.localPosition.x == 0) {
								
									iTween.MoveTo (GameObject.Find("SelectHelicopter"), iTween.Hash ("x", -132, "time", 1 ,"easetype", "easeInOutQuad", "islocal", true));
									iTween.MoveTo (GameObject.Find("selheli"), iTween.Hash ("x", 132, "time", 1 ,"easetype", "easeInOutQuad", "islocal", true));
									Invoke("PageFlip2",0.5f);
							}
							if (gameObject.transform.localPosition.x == -132) {
								iTween.MoveTo (gameObject, iTween.Hash ("x", -264, "time", 1 ,"easetype", "easeInOutQuad", "islocal", true));
								Invoke("PageFlip2",0.5f);
							}
							
						}
					}
				}
			}

			if (Input.GetMouseButtonUp(0)) {
				// A tap moves less than 10 px. ray.x of 0 means no held position yet. Nothing
				// within 6.5 units falls through to the title tap below.
				if (Mathf.Abs(oldx-Input.mousePosition.x) < 10) {
					a = GetNearestTaggedObject("Selector",ray);		
					if (ray.x!= 0) {
						if (Vector3.Distance(ray, a.transform.position) < 6.5f) {
							if (a.name == "rate_app") {
							click_sound.Play();
							// The market page opened depends on isLite.
							if (!GlobalStore.isLite) Application.OpenURL("market://details?id=com.ralrizo.flycargo");
							if (GlobalStore.isLite) Application.OpenURL("market://details?id=com.ralrizo.flycargolt");
							}
							else if (a.name == "corner") {
								click_sound.Play();
								GameObject.Find("exitpromt").renderer.enabled = true;
								var a_pos = GameObject.Find("exitpromt").transform.position;
								a_pos.y = 15;
								GameObject.Find("exitpromt").transform.position = a_pos;
								
								iTween.MoveTo (GameObject.Find("exitpromt"), iTween.Hash ("y", 0 , "time", 0.5f ,"easetype", "easeInOutQuad"));
								iTween.FadeTo(overlay,0.7f,0.5f);
								security = 2;
							}
							else if (a.name == "props_s") {
								click_sound.Play();
								
								iTween.MoveTo (GameObject.Find("logo"), iTween.Hash ("y", 36 , "time", 1 ,"easetype", "easeInOutQuad", "islocal", true));
								iTween.MoveTo (GameObject.Find("touch"), iTween.Hash ("y", -34.40955f , "time", 1,"easetype", "easeInOutQuad", "islocal", true));
								iTween.MoveTo (GameObject.Find("copyright"), iTween.Hash ("y", -39.59958f , "time", 1,"easetype", "easeInOutQuad" , "islocal", true));
								if (GameObject.Find("SelectHelicopter").transform.localPosition.x == 0) iTween.MoveTo (GameObject.Find("SelectHelicopter"), iTween.Hash ("x",-132 , "time", 1 ,"easetype", "easeInOutQuad", "islocal", true));
								if (GameObject.Find("SelectHelicopter").transform.localPosition.x == -132) iTween.MoveTo (GameObject.Find("SelectHelicopter"), iTween.Hash ("x",-264 , "time", 1 ,"easetype", "easeInOutQuad", "islocal", true));
								if (GameObject.Find("SelectHelicopter").transform.localPosition.x == 0) HeliPage2Hide();
								iTween.MoveTo (GameObject.Find("pages"), iTween.Hash ("y", -8, "time", 1 ,"easetype", "easeInOutQuad", "islocal", true));
								iTween.MoveTo (GameObject.Find("Properties"), iTween.Hash ("x", 0, "time", 1 ,"easetype", "easeInOutQuad", "islocal", true));
								
							}
							else if (a.name == "control_gyro") {
								click_sound.Play();
								state = 0;
								GlobalStore.control_type = "accel";
								
								iTween.MoveTo (GameObject.Find("logo"), iTween.Hash ("y", 8.983036f , "time", 1 ,"easetype", "easeInOutQuad", "islocal", true));
								iTween.MoveTo (GameObject.Find("touch"), iTween.Hash ("y", -6.454659f , "time", 1,"easetype", "easeInOutQuad", "islocal", true));
								iTween.MoveTo (GameObject.Find("copyright"), iTween.Hash ("y", -27.90076f , "time", 1,"easetype", "easeInOutQuad" , "islocal", true));
								
									var a_pos = GameObject.Find("SelectHelicopter").transform.localPosition;
									a_pos.x = 132;
									GameObject.Find("SelectHelicopter").transform.localPosition = a_pos;
								
									var a_pos1 = GameObject.Find("selheli").transform.localPosition;
									a_pos1.x = 0;
									GameObject.Find("selheli").transform.localPosition = a_pos1;
									
									GameObject.Find("glow_accel").renderer.enabled = true;
									GameObject.Find("glow_keys").renderer.enabled = false;		
									GameObject.Find("glow_joy").renderer.enabled = false;		
									GameObject.Find("control_gyro").renderer.material.color = Color.white;
									GameObject.Find("control_keys").renderer.material.color = Color.black;
									GameObject.Find("control_joystik").renderer.material.color = Color.black;							
								
								iTween.MoveTo (GameObject.Find("Properties"), iTween.Hash ("x", 100, "time", 1 ,"easetype", "easeInOutQuad", "islocal", true));
								
								PlayerPrefs.SetString("control_type","accel");
								PlayerPrefs.Save();
							}
							else if (a.name == "control_keys") {
								click_sound.Play();
								state = 0;
								GlobalStore.control_type = "keys";
								
								iTween.MoveTo (GameObject.Find("logo"), iTween.Hash ("y", 8.983036f , "time", 1 ,"easetype", "easeInOutQuad", "islocal", true));
								iTween.MoveTo (GameObject.Find("touch"), iTween.Hash ("y", -6.454659f , "time", 1,"easetype", "easeInOutQuad", "islocal", true));
								iTween.MoveTo (GameObject.Find("copyright"), iTween.Hash ("y", -27.90076f , "time", 1,"easetype", "easeInOutQuad" , "islocal", true));
								
									var a_posb = GameObject.Find("SelectHelicopter").transform.localPosition;
									a_posb.x = 132;
									GameObject.Find("SelectHelicopter").transform.localPosition = a_posb;
								
									var a_posb1 = GameObject.Find("selheli").transform.localPosition;
									a_posb1.x = 0;
									GameObject.Find("selheli").transform.localPosition = a_posb1;
									
									GameObject.Find("glow_accel").renderer.enabled = false;
									GameObject.Find("glow_keys").renderer.enabled = true;		
									GameObject.Find("glow_joy").renderer.enabled = false;		
									GameObject.Find("control_gyro").renderer.material.color = Color.black;
									GameObject.Find("control_keys").renderer.material.color = Color.white;
									GameObject.Find("control_joystik").renderer.material.color = Color.black;	
								
								iTween.MoveTo (GameObject.Find("Properties"), iTween.Hash ("x", 100, "time", 1 ,"easetype", "easeInOutQuad", "islocal", true));
								
								PlayerPrefs.SetString("control_type","keys");
								PlayerPrefs.Save();
							}
							else if (a.name == "control_joystik") {
								click_sound.Play();
								state = 0;
								GlobalStore.control_type = "joy";
								
								iTween.MoveTo (GameObject.Find("logo"), iTween.Hash ("y", 8.983036f , "time", 1 ,"easetype", "easeInOutQuad", "islocal", true));
								iTween.MoveTo (GameObject.Find("touch"), iTween.Hash ("y", -6.454659f , "time", 1,"easetype", "easeInOutQuad", "islocal", true));
								iTween.MoveTo (GameObject.Find("copyright"), iTween.Hash ("y", -27.90076f , "time", 1,"easetype", "easeInOutQuad" , "islocal", true));
								
									var a_posc = GameObject.Find("SelectHelicopter").transform.localPosition;
									a_posc.x = 132;
									GameObject.Find("SelectHelicopter").transform.localPosition = a_posc;
								
									var a_posc1 = GameObject.Find("selheli").transform.localPosition;
									a_posc1.x = 0;
									GameObject.Find("selheli").transform.localPosition = a_posc1;
									
									GameObject.Find("glow_accel").renderer.enabled = false;
									GameObject.Find("glow_keys").renderer.enabled = false;		
									GameObject.Find("glow_joy").renderer.enabled = true;		
									GameObject.Find("control_gyro").renderer.material.color = Color.black;
									GameObject.Find("control_keys").renderer.material.color = Color.black;
									GameObject.Find("control_joystik").renderer.material.color = Color.white;
								
								iTween.MoveTo (GameObject.Find("Properties"), iTween.Hash ("x", 100, "time", 1 ,"easetype", "easeInOutQuad", "islocal", true));
								
								PlayerPrefs.SetString("control_type","joy");
								PlayerPrefs.Save();
							}
							else if (a.name == "select_h1" && a.renderer.enabled) {
								click_sound.Play();
								iTween.MoveTo(gameObject, iTween.Hash("x", -132 , "time", 1 ,"easetype", "easeInOutQuad", "islocal", true));
								
								iTween.MoveTo (GameObject.Find("SelectHelicopter"), iTween.Hash ("x", -132 , "time", 1 ,"easetype", "easeInOutQuad", "islocal", true));
								
								iTween.MoveTo (GameObject.Find("pages"), iTween.Hash ("y", 0, "time", 1 ,"easetype", "easeInOutQuad", "islocal", true));
								if (GameObject.Find("SelectHelicopter").transform.localPosition.x == 0) HeliPage2Hide();
								GlobalStore.current_heli = 0; 
								GlobalStore.curhelimaxdamage = 50;
							}
							else if (a.name == "select_h2" && a.renderer.enabled) {
								if (GlobalStore.helistore_1){
								click_sound.Play();
									iTween.MoveTo(gameObject, iTween.Hash("x", -132 , "time", 1 ,"easetype", "easeInOutQuad", "islocal", true));
								
									iTween.MoveTo (GameObject.Find("SelectHelicopter"), iTween.Hash ("x", -132 , "time", 1 ,"easetype", "easeInOutQuad", "islocal", true));
								
									iTween.MoveTo (GameObject.Find("pages"), iTween.Hash ("y", 0, "time", 1 ,"easetype", "easeInOutQuad", "islocal", true));
									if (GameObject.Find("SelectHelicopter").transform.localPosition.x == 0) HeliPage2Hide();
									GlobalStore.current_heli = 1;
									GlobalStore.curhelimaxdamage = 70;
								}
								else {
									click_sound.Play();
									OnePF.OpenIAB.purchaseProduct ("com.ralrizo.flycargo_h1_lt");
								}
							}
							else if (a.name == "select_h3" && a.renderer.enabled) {
								if (GlobalStore.helistore_2){
								click_sound.Play();
								iTween.MoveTo(gameObject, iTween.Hash("x", -132 , "time", 1 ,"easetype", "easeInOutQuad", "islocal", true));
								
								iTween.MoveTo (GameObject.Find("SelectHelicopter"), iTween.Hash ("x", -132 , "time", 1 ,"easetype", "easeInOutQuad", "islocal", true));
								
								iTween.MoveTo (GameObject.Find("pages"), iTween.Hash ("y", 0, "time", 1 ,"easetype", "easeInOutQuad", "islocal", true));
									if (GameObject.Find("SelectHelicopter").transform.localPosition.x == 0) HeliPage2Hide();
									GlobalStore.current_heli = 3;
									GlobalStore.curhelimaxdamage = 90;
								}
								else {
									click_sound.Play();
									OnePF.OpenIAB.purchaseProduct ("com.ralrizo.flycargo_h2");
								}
							}
							else if (a.name == "select_h4" && a.renderer.enabled) {
								if (GlobalStore.helistore_3){
								click_sound.Play();
								iTween.MoveTo(gameObject, iTween.Hash("x", -132 , "time", 1 ,"easetype", "easeInOutQuad", "islocal", true));
								
								iTween.MoveTo (GameObject.Find("SelectHelicopter"), iTween.Hash ("x", -264 , "time", 1 ,"easetype", "easeInOutQuad", "islocal", true));
								
								iTween.MoveTo (GameObject.Find("pages"), iTween.Hash ("y", 0, "time", 1 ,"easetype", "easeInOutQuad", "islocal", true));
								GlobalStore.current_heli = 4; 
								GlobalStore.curhelimaxdamage = 110;
							}
								else {
									click_sound.Play();
									OnePF.OpenIAB.purchaseProduct ("com.ralrizo.flycargo_h3_lt");
								}
							}
							else if (a.name == "select_h5" && a.renderer.enabled) {
								if (GlobalStore.helistore_4){
								click_sound.Play();
								iTween.MoveTo(gameObject, iTween.Hash("x", -132 , "time", 1 ,"easetype", "easeInOutQuad", "islocal", true));
								
								iTween.MoveTo (GameObject.Find("SelectHelicopter"), iTween.Hash ("x", -264 , "time", 1 ,"easetype", "easeInOutQuad", "islocal", true));
								
								iTween.MoveTo (GameObject.Find("pages"), iTween.Hash ("y", 0, "time", 1 ,"easetype", "easeInOutQuad", "islocal", true));
								GlobalStore.current_heli = 5; 
								GlobalStore.curhelimaxdamage = 130;
							}
								else {
									click_sound.Play();
									OnePF.OpenIAB.purchaseProduct ("com.ralrizo.flycargo_h4_lt");
								}
							}
							else if (a.name == "select_h6" && a.renderer.enabled) {
								if (GlobalStore.helistore_5){
								click_sound.Play();
								iTween.MoveTo(gameObject, iTween.Hash("x", -132 , "time", 1 ,"easetype", "easeInOutQuad", "islocal", true));
								
								iTween.MoveTo (GameObject.Find("SelectHelicopter"), iTween.Hash ("x", -264 , "time", 1 ,"easetype", "easeInOutQuad", "islocal", true));
								
								iTween.MoveTo (GameObject.Find("pages"), iTween.Hash ("y", 0, "time", 1 ,"easetype", "easeInOutQuad", "islocal", true));
								GlobalStore.current_heli = 6; 
								GlobalStore.curhelimaxdamage = 150;
							}
								else {
									click_sound.Play();
									OnePF.OpenIAB.purchaseProduct ("com.ralrizo.flycargo_h5_lt");
								}
							}
							else if (a.name.Substring(0,7) == "but_lev") {
								TextMesh lvlnum;
								lvlnum = (TextMesh)a.GetComponentInChildren(typeof(TextMesh));
								GlobalStore.current_level = int.Parse(lvlnum.text);
								if (a.name.Substring(0,7) == "but_lev" && state == 1 && !FindChild (a,"glow_red").renderer.enabled) {
									// Levels above 9 need levelsunlocked: the lite build offers
									// the purchase, any other build ignores the tap.
									if (GlobalStore.current_level > 9 && !GlobalStore.levelsunlocked) {
										if (GlobalStore.isLite) {
											OnePF.OpenIAB.purchaseProduct ("com.ralrizo.flycargo_levels");
										}
									}
									else {
									// Fades to opaque over 0.5 s and calls DoTest at 0.7 s, so the
									// load starts after the fade ends.
									state = 2;
									iTween.FadeTo(overlay,1,0.5f);	
									click_sound.Play();
									Invoke ("DoTest",0.7f);
									}
								}
							}
						}
						else if (state == 0) {
							if (GameObject.Find("Properties").transform.position.x != 0) {
								if (GameObject.Find("logo").transform.position.y < 9) {
									click_sound.Play();
									iTween.MoveTo (GameObject.Find("logo"), iTween.Hash ("y", 36 , "time", 1 ,"easetype", "easeInOutQuad", "islocal", true));
									iTween.MoveTo (GameObject.Find("touch"), iTween.Hash ("y", -34.40955f , "time", 1,"easetype", "easeInOutQuad", "islocal", true));
									iTween.MoveTo (GameObject.Find("copyright"), iTween.Hash ("y", -39.59958f , "time", 1,"easetype", "easeInOutQuad" , "islocal", true));
									// SelectHelicopter is snapped to 132 and slid in to 0, pages
									// follows after 0.5 s, and page 2's buttons are shown.
									var a_pos4 = GameObject.Find("SelectHelicopter").transform.localPosition;
									a_pos4.x = 132;
									GameObject.Find("SelectHelicopter").transform.localPosition = a_pos4;
									iTween.MoveTo (GameObject.Find("SelectHelicopter"), iTween.Hash ("x", 0, "time", 1 ,"easetype", "easeInOutQuad", "islocal", true));
									iTween.MoveTo (GameObject.Find("pages"), iTween.Hash ("y", 5, "time", 1 ,"easetype", "easeInOutQuad", "delay",0.5f,"islocal", true));
									state = 1;
									HeliPage2Show();
								}
							}
						}
					}
				}
			}
		}
			
		// The dismissed state lasts only until here. The release that dismissed the prompt set 3
		// before the security == 0 block, so it is not also handled as a tap.
		if (security == 3) security = 0;
	
	}
	
	/// <summary>
	/// Only the AppFlood full-screen call depends on the lite and unlock flags;
	/// Application.LoadLevel("Game") runs in every case.
	/// </summary>
	public virtual void DoTest() {
		Debug.Log ("AppFlood: "+GlobalStore.levelsunlocked);
		if (GlobalStore.isLite) if (!GlobalStore.levelsunlocked) AppFlood.ShowFullScreen();
			Application.LoadLevel("Game");

	}
	
	/// <summary>
	/// Unbinds the OpenIAB service and destroys AppFlood before quitting, then kills the current
	/// process after Application.Quit.
	/// </summary>
	public virtual void AppQuit() {
			OnePF.OpenIAB.unbindService();
			AppFlood.Destroy();
			Application.Quit();
			System.Diagnostics.Process.GetCurrentProcess().Kill();
			
	}
	
	/// <summary>
	/// Runs 1 s after a dismissal and hides the prompt only if security is still 0, so a prompt
	/// reopened meanwhile stays visible.
	/// </summary>
	public virtual void ExitPromtHide() {
		if (security== 0 ) GameObject.Find("exitpromt").renderer.enabled= false;
	}
	
	/// <summary>
	/// Page dots: point1g lit for the first page; PageFlip2 lights point2g instead.
	/// </summary>
	public virtual void PageFlip1 () {
		GameObject.Find("point1g").renderer.enabled= true;
		GameObject.Find("point2g").renderer.enabled= false;
	}
	public virtual void PageFlip2 () {
		GameObject.Find("point1g").renderer.enabled= false;
		GameObject.Find("point2g").renderer.enabled= true;
	}
	
	/// <summary>
	/// Shows or hides every renderer under the three page 2 helicopter buttons.
	/// </summary>
	public virtual void HeliPage2Show () {
		ShowAll(GameObject.Find("select_h4"));
		ShowAll(GameObject.Find("select_h5"));
		ShowAll(GameObject.Find("select_h6"));
	}
	public virtual void HeliPage2Hide () {
		HideAll(GameObject.Find("select_h4"));
		HideAll(GameObject.Find("select_h5"));
		HideAll(GameObject.Find("select_h6"));
	}


	/// <summary>
	/// Returns the tagged object closest to pos in the x/y plane, with z ignored on both sides, by
	/// squared distance. Strict &lt; keeps the first found on a tie, and the result is null when
	/// nothing carries the tag.
	/// </summary>
	public virtual GameObject GetNearestTaggedObject(object searchTag, Vector3 pos) {
	var closestDistanceSqr = System.Single.PositiveInfinity;
	
	GameObject[] gos = GameObject.FindGameObjectsWithTag(System.Convert.ToString(searchTag));

	GameObject closest = null;
	
	pos.z = 0;
	foreach (GameObject go in gos) {
		Vector3 diff = go.transform.position;
		diff.z = 0;
		float curDistanceSqr = (diff - pos).sqrMagnitude;
		if (curDistanceSqr < closestDistanceSqr) {
		closest = go;
		closestDistanceSqr = curDistanceSqr;
		}
	}

return closest;
}



	/// <summary>
	/// Returns parent if its own name matches, else the first match among its Transform components
	/// from GetComponentsInChildren, which by default covers only active objects. Returns null if
	/// none match.
	/// </summary>
	public static GameObject FindChild(GameObject parent, string name) {
	if (parent.name == name) return parent;
	else {
	Component[] allChildren = parent.GetComponentsInChildren(typeof(Transform));
	foreach (Component t in allChildren) {
		if (t.name==name) { return t.gameObject; }	
	}
}
				
   	return null;
}

	/// <summary>
	/// Disables the renderer on parent and each active descendant that has one; ShowAll below
	/// enables them the same way.
	/// </summary>
	public virtual void HideAll(GameObject parent) {
	Component[] allChildren = parent.GetComponentsInChildren(typeof(Transform));
	foreach (Component t in allChildren) {
		if (t.gameObject.renderer)t.gameObject.renderer.enabled = false;
	}
}

	public virtual void ShowAll(GameObject parent) {
	Component[] allChildren = parent.GetComponentsInChildren(typeof(Transform));
	foreach (Component t in allChildren) {
		if (t.gameObject.renderer)t.gameObject.renderer.enabled = true;
	}
}
}
