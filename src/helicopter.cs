/*
 * Flies a physics-driven helicopter that picks up boxes with a hook and drops each one into a
 * matching slot. It also handles the win and crash screens. Update turns keyboard, on-screen
 * button, tilt and joystick input into speed and speedup, and FixedUpdate turns those into forces
 * on the rigidbody. ScanForTarget runs once a second and refreshes target, target_in and bonus,
 * which FixedUpdate then reads. GlobalStore is shared with the rest of the game and holds control
 * settings, physic_koef, damage and level progress. A damage value of 1000 marks the helicopter as
 * destroyed, so the crash sequence runs only once.
 */
using System;
using UnityEngine;
using System.Collections;
using Boo.Lang.Runtime;
[System.Serializable]
public class helicopter : MonoBehaviour
{
	/// <summary>
	/// Cable spring. FixedUpdate sets its maxDistance to 9.5*physic_koef while a box is within
	/// reach, and back to 0 when out of range or after a drop.
	/// </summary>
	public SpringJoint tros;
	
	/// <summary>
	/// Horizontal drive. It decays by 10% each frame and each held frame adds 0.1*sensitivity, so a
	/// held key settles at 0.9x+0.1s=x, which gives x=s (1 at sensitivity 1).
	/// </summary>
	private float speed;
	/// <summary>
	/// Vertical thrust factor. It is reset to 0 at the start of every Update, so thrust lasts only
	/// while input is present that frame.
	/// </summary>
	private float speedup;
	private Vector3 inputVector = new Vector3(0.0f, 0.0f, 0.0f);
	
	/// <summary>
	/// X position at the last facing check. At 0 the first check only records a position.
	/// </summary>
	private float oldhx;
	
	/// <summary>
	/// An on-screen button counts as pressed while its localScale.x equals 14. Update writes 13
	/// back, so the button must be set to 14 again to stay held.
	/// </summary>
	private GameObject button_up;
	private GameObject button_right;
	private GameObject button_left;
	
	/// <summary>
	/// Joystick deflection is read as the localScale offset from 13 on each axis.
	/// </summary>
	private GameObject joy_left;
	private GameObject joy_right;
	
	private GameObject kruk;
	private GameObject tros_1;
	private GameObject tros_2;
	/// <summary>
	/// Line drawn in LateUpdate from the carried box up to point3.
	/// </summary>
	private LineRenderer kruk_3b;
	/// <summary>
	/// Hook collider, enabled only once the carried box hangs nearly aligned with the hook.
	/// </summary>
	private GameObject kruk_col;
	
	private GameObject dest_heli;
	private GameObject heli3d;
	/// <summary>
	/// Pivot whose local Y angle picks the projection: near 0 or 180 shows the side sprite, and
	/// between them shows the 3D model.
	/// </summary>
	private GameObject heli_rotate;
	private GameObject heli_side;
	
	/// <summary>
	/// While this renderer is hidden, Update lowers damage by one each frame.
	/// </summary>
	private GameObject iskry;
	
	/// <summary>
	/// target is the nearest "Box" to the hook, target_in is the nearest "Box_in" slot, and
	/// getted_box is the box currently hanging on the hook.
	/// </summary>
	private GameObject target;
	private GameObject target_in;
	private GameObject getted_box;
	
	private GameObject overlay;
	
	private GameObject finish;
	/// <summary>
	/// Guards the win sequence so it runs once. CheckBonus scores only when this is true.
	/// </summary>
	public bool is_finished = false;
	/// <summary>
	/// Remaining "Box_in" slots. The level is won when none remain near the finish.
	/// </summary>
	private GameObject[] boxinar;
	
	/// <summary>
	/// Helper markers placed at the start of every FixedUpdate relative to the body, cable and
	/// hook. point3 anchors the top of the cable line.
	/// </summary>
	private GameObject point0;
	private GameObject point1;
	private GameObject point2;
	private GameObject point3;
	private GameObject point4;
	
	private DontDestroy GlobalStore;
	
	
	// ЗВУК
	
	public AudioSource rotor_sound;
	public AudioSource get_sound;
	public AudioSource star_sound;
	public AudioSource win_sound;
	public AudioSource electro_sound;
	
	
	// ОСТАЛЬНОЕ
	
	private float rotor_pitch = 0.8f;
	/// <summary>
	/// Set on winning. It switches FixedUpdate from lift to a downward pull and stops steering.
	/// </summary>
	private bool endgame = false;
	/// <summary>
	/// This object's LineRenderer, shown only in the side view.
	/// </summary>
	private LineRenderer fuelrender;
	private int aa;
	private int touchtimer;
	private float slow = 1;
	/// <summary>
	/// Nearest "Bonus" found by the last scan. BonusOff hides it after its pickup animation.
	/// </summary>
	private GameObject bonus;
	
	
	public virtual void Start ()
	{
	    // Time scale is global and survives scene loads, so a level entered after Pause would
	    // start frozen without this reset.
	    Time.timeScale = 1;

		overlay = GameObject.Find("overlay");
		overlay.renderer.enabled = true;
	
		// GlobalStore must already exist under this name, because every later step reads settings
		// from it.
		GlobalStore = (DontDestroy)GameObject.Find("GlobalStore").GetComponent(typeof(DontDestroy));
		
		GameObject heli_side1 = GameObject.Find("heli_side1");
		GameObject heli3D1 = GameObject.Find("heli3D1");
		
		GameObject heli_side2 = GameObject.Find("heli_side2");
		GameObject heli3D2 = GameObject.Find("heli3D2");
		
		GameObject heli_side3 = GameObject.Find("heli_side3");
		GameObject heli3D3 = GameObject.Find("heli3D3");
		
		GameObject heli_side4 = GameObject.Find("heli_side4");
		GameObject heli3D4 = GameObject.Find("heli3D4");

		GameObject heli_side5 = GameObject.Find("heli_side5");
		GameObject heli3D5 = GameObject.Find("heli3D5");
		
		GameObject heli_side6 = GameObject.Find("heli_side6");
		GameObject heli3D6 = GameObject.Find("heli3D6");
		
		
		
		// All six model pairs are disabled first, so only the one chosen below can appear.
		heli_side1.SetActive(false);
		heli3D1.SetActive(false);
		heli_side2.SetActive(false);
		heli3D2.SetActive(false);
		heli_side3.SetActive(false);
		heli3D3.SetActive(false);
		heli_side4.SetActive(false);
		heli3D4.SetActive(false);
		heli_side5.SetActive(false);
		heli3D5.SetActive(false);
		heli_side6.SetActive(false);
		heli3D6.SetActive(false);
		
		// Only the side view of the chosen pair is activated. Update enables the 3D model when the
		// pivot turns past the side-view band.
		if (GlobalStore.current_heli == 0) { heli3d = heli3D1; heli_side = heli_side1; heli_side1.SetActive(true); }
		if (GlobalStore.current_heli == 1) { heli3d = heli3D2; heli_side = heli_side2; heli_side2.SetActive(true); }
		if (GlobalStore.current_heli == 3) { heli3d = heli3D3; heli_side = heli_side3; heli_side3.SetActive(true); }
		if (GlobalStore.current_heli == 4) { heli3d = heli3D4; heli_side = heli_side4; heli_side4.SetActive(true); }
		if (GlobalStore.current_heli == 5) { heli3d = heli3D5; heli_side = heli_side5; heli_side5.SetActive(true); }
		if (GlobalStore.current_heli == 6) { heli3d = heli3D6; heli_side = heli_side6; heli_side6.SetActive(true); }
		
		heli_rotate = GameObject.Find("rotatepoint");
		
		iskry = GameObject.Find("iskry");
		
		button_up = GameObject.Find("button_up");
		button_right = GameObject.Find("button_right");
		button_left = GameObject.Find("button_left");
		joy_left = GameObject.Find("joy_left");
		joy_right = GameObject.Find("joy_right");
		
		kruk = GameObject.Find("kruk");
		tros_1 = GameObject.Find("tros_1");
		tros_2 = GameObject.Find("tros_2");
		kruk_3b = (LineRenderer)GameObject.Find("kruk3_b").GetComponent("LineRenderer");
		
		kruk_col = GameObject.Find("kruk_col");
		
		point0 = GameObject.Find("0");
		point1 = GameObject.Find("1");
		point2 = GameObject.Find("2");
		point3 = GameObject.Find("3");
		point4 = GameObject.Find("4");
		
		fuelrender = (LineRenderer)GetComponent("LineRenderer");
		
		// Scanning starts at once and repeats every second, so target fields can lag up to a
		// second behind movement.
		InvokeRepeating("ScanForTarget", 0, 1.0f);
		// finish is looked up only in DoTest. Until then FixedUpdate skips steering and the win
		// check and applies lift alone.
		Invoke("DoTest", 1.0f);
		
	    // ВЕШАЕМ ЗВУК
	    
	    StartCoroutine(FadeAudio(4.0f, Fade.In));
		
		
	}
	
	/// <summary>
	/// Fades the overlay out over 0.5 s. OverlayOFF disables its renderer a second later, once it
	/// is fully transparent.
	/// </summary>
	public virtual void DoTest() {
		
		iTween.FadeTo(overlay, 0.0f, 0.5f);
		
		finish = GameObject.Find("finish");
		Invoke("OverlayOFF", 1.0f);
	}
	
	public virtual void OverlayOFF () {
		overlay.renderer.enabled=false;
	}
	
	public virtual void Update ()
	{
		
		speed = speed*0.9f;
		speedup = 0;
		
		// Example: speed 1.5 at sensitivity 1 becomes 1.6. At 2 or above nothing is added.
		if (Input.GetKey(KeyCode.RightArrow) || (button_right.transform.localScale.x==14)) { // ВПРАВО
			if (speed<2) speed=speed+(0.1f*GlobalStore.control_sensitivity);
			
			Vector3 scalec = button_right.transform.localScale;
			scalec.x = 13;
			button_right.transform.localScale = scalec;
		}
		if (Input.GetKey(KeyCode.LeftArrow) || (button_left.transform.localScale.x==14)) { // ВЛЕВО
			if (speed>-2) speed=speed-(0.1f*GlobalStore.control_sensitivity);
			
			Vector3 scalec = button_left.transform.localScale;
			scalec.x = 13;
			button_left.transform.localScale = scalec;
		}
		if (Input.GetKey(KeyCode.UpArrow) || (button_up.transform.localScale.x==14)) { // ВВЕРХ
			speedup = 1;
			
			if (rotor_pitch<1) rotor_pitch=1;
			
			Vector3 scalec = button_up.transform.localScale;
			scalec.x = 13;
			button_up.transform.localScale = scalec;
		}
		
		
		// ЕСЛИ ВКЛЮЧЕН АККЕЛЕРОМЕТР
		
		if (Input.touchCount>0 && GlobalStore.control_type=="accel") {
			if (Input.GetTouch(0).tapCount>0) {
				speedup = 1;
				if (rotor_pitch<1) rotor_pitch=1;
			}
		}
		
		
		
		// ЕСЛИ ВКЛЮЧЕН ДЖОЙСТИК
		
		if (GlobalStore.control_type=="joy") { 
			// Joystick input overwrites the button values. For example, left y 14 and right y 13
			// give speedup 1, and x scales 12 and 13 give speed -1*sensitivity. Negative lift is
			// clamped to 0.
			speedup = (joy_left.transform.localScale.y-13+(joy_right.transform.localScale.y-13));
			if (speedup<0) speedup = 0;
			
			speed = (joy_left.transform.localScale.x-13+(joy_right.transform.localScale.x-13))*GlobalStore.control_sensitivity;
			
			if (rotor_pitch<1) rotor_pitch=1;
		}
		
		
		// РАЗВОРОТ ВЕРТОЛЕТА
		
		if (Mathf.Abs(oldhx-transform.position.x)>2) {
				
			
			if (oldhx!=0) {
				// Targets of 0.1 and 179.9 keep the end angle inside the side-view bands below (<1
				// or >179).
				if (oldhx<transform.position.x) if (heli_rotate.transform.localEulerAngles.y>2) iTween.RotateTo(heli_rotate,iTween.Hash("y",0.1f,"islocal",true,"time",1,"easetype",iTween.EaseType.easeInOutQuad));
				if (oldhx>transform.position.x) if (heli_rotate.transform.localEulerAngles.y<1) iTween.RotateTo(heli_rotate,iTween.Hash("y",179.9f,"islocal",true,"time",1,"easetype",iTween.EaseType.easeInOutQuad));
			}
				
			oldhx = transform.position.x;
		} 
		
		
		
		// ПЕРЕКЛЮЧЕНИЕ 3Д ПРОЕКЦИИ
		
		if (heli_rotate.transform.localEulerAngles.y<1 || heli_rotate.transform.localEulerAngles.y>179 ) {
			
			heli_side.SetActive(true);
			heli3d.SetActive(false);
			fuelrender.enabled = true;
		}
		
		if (heli_rotate.transform.localEulerAngles.y>2) if (heli_rotate.transform.localEulerAngles.y<178 ) {
			
			heli_side.SetActive(false);
			heli3d.SetActive(true);
			fuelrender.enabled = false;
		}
		
		// АВТОВИТАНИЕ КРЮКА
		
		
		if (getted_box != null) {
			float angle = 0;
			// With no hinge or with the collider already on, angle stays 0 and the collider is
			// simply enabled.
			if (getted_box.hingeJoint != null) if (!kruk_col.collider.enabled) angle = Quaternion.Angle(getted_box.transform.rotation, kruk.transform.rotation);
			if (angle<15) kruk_col.collider.enabled = true;
		}
		
		// ЕСЛИ ПОЛУЧИЛ БОЛЬШЕ ДМГ ЧЕМ ВЫДЕРЖИВАЕТ - ВЗРЫВ
		
		if (GlobalStore.damage>=GlobalStore.curhelimaxdamage) if (GlobalStore.damage!=1000) {
			
			GlobalStore.damage = 1000;
			
			GameObject heli_destroy_1 = GameObject.Find("heli_destroy_1");
			GameObject heli_destroy_2 = GameObject.Find("heli_destroy_2");
			GameObject heli_destroy_3 = GameObject.Find("heli_destroy_3");
			GameObject heli_destroy_4 = GameObject.Find("heli_destroy_4");
			GameObject heli_destroy_5 = GameObject.Find("heli_destroy_5");
			
			dest_heli = GameObject.Find("heli_destroy");
			
			
			Vector3 v1 = transform.position;
			
			dest_heli.transform.position = v1;
			
			// Freezing the body and hook stops them from flying off while the debris takes over.
			rigidbody.isKinematic = true;
			kruk.rigidbody.isKinematic = true;
			
			heli_destroy_1.renderer.enabled = true;
			heli_destroy_2.renderer.enabled = true;
			heli_destroy_3.renderer.enabled = true;
			heli_destroy_4.renderer.enabled = true;
			heli_destroy_5.renderer.enabled = true;
			
			float heli_destroy_force = 10000;
			float heli_destroy_radius = 10;
			
			// The debris pieces become dynamic and are thrown out from the helicopter's position,
			// with force 10000 and radius 10.
			heli_destroy_1.rigidbody.isKinematic = false;
			heli_destroy_2.rigidbody.isKinematic = false;
			heli_destroy_3.rigidbody.isKinematic = false;
			heli_destroy_4.rigidbody.isKinematic = false;
			heli_destroy_5.rigidbody.isKinematic = false;
			
			heli_destroy_1.rigidbody.AddExplosionForce(heli_destroy_force, v1, heli_destroy_radius);
			heli_destroy_2.rigidbody.AddExplosionForce(heli_destroy_force, v1, heli_destroy_radius);
			heli_destroy_3.rigidbody.AddExplosionForce(heli_destroy_force, v1, heli_destroy_radius);
			heli_destroy_4.rigidbody.AddExplosionForce(heli_destroy_force, v1, heli_destroy_radius);
			heli_destroy_5.rigidbody.AddExplosionForce(heli_destroy_force, v1, heli_destroy_radius);
			
			// After 0.1 s the helicopter is lifted out of view. After 3 s the debris animation and
			// the fail window follow.
			Invoke("moveHeliOut", 0.1f);
			
			GameObject heli_destroy_explosion = GameObject.Find("explosion");
			heli_destroy_explosion.renderer.enabled = true;
			dest_heli.animation.Play("explosion_anim");
			
			GameObject.Find("crash_sound").audio.Play();
			
			StartCoroutine(FadeAudio(1.0f, Fade.Out));
			
			Invoke("playDestroyAnim", 3.0f);
			
		}
		
		// ИСКРЫ ПО ВРЕМЕНИ
		
		if (GlobalStore.damage!=1000) if (!iskry.renderer.enabled) if (GlobalStore.damage>0) GlobalStore.damage = GlobalStore.damage-1;
	}
	
	public virtual void Pause ()
	{
		// With time scale 0, FixedUpdate and Invoke timers stop, but Update keeps running. Start
		// restores the scale.
		Time.timeScale = 0;
	}

	
	public virtual void LateUpdate ()
	{
		// The second point takes the box's z, so the line stays in the box's depth plane.
		if (getted_box != null) {
		kruk_3b.enabled = true;
		kruk_3b.SetPosition(0,getted_box.transform.position);
		kruk_3b.SetPosition(1,new Vector3(point3.transform.position.x,point3.transform.position.y,getted_box.transform.position.z));
		} else { kruk_3b.enabled = false; }
	}
	
	
	public virtual void FixedUpdate ()
	{
	
		// Offsets are in local space scaled by physic_koef, so the markers follow the body's
		// rotation.
		inputVector = transform.TransformDirection(new Vector3((0.7f*GlobalStore.physic_koef),(-5*GlobalStore.physic_koef),(5*GlobalStore.physic_koef))) + transform.position;
		point0.transform.position = inputVector;
		
		inputVector = transform.TransformDirection(new Vector3((0.7f*GlobalStore.physic_koef),(-3.8f*GlobalStore.physic_koef),(5*GlobalStore.physic_koef))) + transform.position;
		point1.transform.position = inputVector;
		
		inputVector = tros_2.transform.position-tros_2.transform.TransformDirection(new Vector3(0, 0.5f*GlobalStore.physic_koef, 3.0f*GlobalStore.physic_koef));
		point2.transform.position = inputVector;
		
		inputVector = kruk.transform.TransformDirection(new Vector3(0,1.0f*GlobalStore.physic_koef,0.5f*GlobalStore.physic_koef)) + kruk.transform.position;
		point3.transform.position = inputVector;
		
		inputVector = kruk.transform.TransformDirection(new Vector3(0,-5*GlobalStore.physic_koef,0.5f*GlobalStore.physic_koef)) + kruk.transform.position;
		point4.transform.position = inputVector;
		
		
		// ФИЗИКА ВЕРТОЛЕТА
		
		if (finish!=null) if (!endgame) {
			
			// Steering applies only beyond 9*physic_koef from the finish, while the win check
			// applies within 10. Between 9 and 10 both run.
			if (Vector3.Distance(finish.transform.position,transform.position)>9*GlobalStore.physic_koef) {
			
			float anispeed = 0;
			
			if (GlobalStore.control_type=="accel") anispeed = -Input.acceleration.x * GlobalStore.control_sensitivity;
			
			// rotation.z is a quaternion component, and 0.2 is about 23° of tilt. Below that, the
			// push is applied 3*physic_koef above the centre and adds torque. For example, speed 1
			// with koef 1 gives 700 sideways.
			if (Mathf.Abs(transform.rotation.z)<0.2f) inputVector = transform.TransformDirection(new Vector3(0, 3.0f*GlobalStore.physic_koef,0)); else inputVector = transform.TransformDirection(new Vector3(0, 0,0));
			transform.rigidbody.AddForceAtPosition(new Vector3(-anispeed*2500*GlobalStore.physic_koef+speed*700*GlobalStore.physic_koef, 0, 0), transform.position+inputVector);
			
			}
			
			
			if (Vector3.Distance(finish.transform.position,transform.position)<10*GlobalStore.physic_koef) {
				
				// placeBox destroys each filled slot, so an empty array means every slot has been
				// filled.
				boxinar = GameObject.FindGameObjectsWithTag("Box_in");
				
				if (boxinar.Length==0) if (!is_finished) {
					
					is_finished = true;
					
					CheckBonus();
					win_sound.Play();
					
					// State 1 makes playDestroyAnim skip its fail window if a crash follows the
					// win.
					GlobalStore.state = 1;
					
					GameObject.Find("renew").renderer.enabled = true;
					GameObject.Find("tomenu").renderer.enabled = true;
					GameObject.Find("next").renderer.enabled = true;
					GameObject.Find("complete").renderer.enabled = true;
					GameObject.Find("star_1").renderer.enabled = true;
					GameObject.Find("star_2").renderer.enabled = true;
					GameObject.Find("star_3").renderer.enabled = true;
					
					GameObject.Find("skip").renderer.enabled = false;
					GameObject.Find("skip2").renderer.enabled = false;
					GameObject.Find("overglow").renderer.enabled = false;
					GameObject.Find("corner").renderer.enabled = false;
					
					overlay.renderer.enabled = true;
					iTween.FadeTo(overlay, 0.7f, 0.5f);
					
					// Snaps the panel to x -120 and slides it back to 0 over 0.5 s.
					Vector3 movedPos = GameObject.Find("moved").transform.localPosition;
					movedPos.x = -120;
					GameObject.Find("moved").transform.localPosition = movedPos;
					iTween.MoveTo(GameObject.Find("moved"),iTween.Hash("x",0,"time",0.5f,"easetype",iTween.EaseType.easeInOutQuad,"islocal",true));
					
					iTween.MoveTo(GameObject.Find("complete"),iTween.Hash("y",15,"time",0.5f,"easetype",iTween.EaseType.easeInOutQuad,"islocal",true));
					iTween.MoveTo(GameObject.Find("star_1"),iTween.Hash("y",-15.18f,"time",0.5f,"easetype",iTween.EaseType.easeInOutQuad,"islocal",true));
					iTween.MoveTo(GameObject.Find("star_2"),iTween.Hash("y",-16.79f,"time",0.5f,"easetype",iTween.EaseType.easeInOutQuad,"islocal",true));
					iTween.MoveTo(GameObject.Find("star_3"),iTween.Hash("y",-15.18f,"time",0.5f,"easetype",iTween.EaseType.easeInOutQuad,"islocal",true));
					
					StartCoroutine(FadeAudio(1.0f, Fade.Out));
					
					endgame = true;
					
				}
			
			}
			
		}
		
		
		if (!endgame) {
			inputVector = transform.TransformDirection(new Vector3(0.19f, 2.5f,0));
			// Thrust pushes at the centre, while the base lift acts at a local offset. For
			// example, |rotation.z| 0.2 gives 400-10=390.
			transform.rigidbody.AddForce(new Vector3(0, speedup*500, 0));
			transform.rigidbody.AddForceAtPosition(new Vector3(0, 400-Mathf.Abs(transform.rotation.z)*50, 0), transform.position+inputVector);
		} else {
			// After winning, the helicopter gets a 200 downward pull applied 10 units below its
			// centre instead of lift.
			inputVector = transform.TransformDirection(new Vector3(0, -10, 0));
			transform.rigidbody.AddForceAtPosition(new Vector3(0, -200, 0), transform.position+inputVector);
		}
		
		// Soft ceiling. For example, y 24 with koef 1 gives -200*2 = -400.
		if (transform.position.y>22*GlobalStore.physic_koef) transform.rigidbody.AddForce(new Vector3(0,-200*(transform.position.y-22*GlobalStore.physic_koef),0));

		
		// Если слишком завален - дамаг
		if (Mathf.Abs(transform.rotation.z)>0.5f) if (GlobalStore.damage!=1000) GlobalStore.damage = 50;
		
		
		
		
		
		// ПОЙМАТЬ ЯЩИК НА РАССТОЯНИИ
		
		if (target!=null) if (getted_box==null) {
			
			// The cable can extend only while a box is within 22*physic_koef of the helicopter.
			if (Vector3.Distance(transform.position, target.transform.position) < 22*GlobalStore.physic_koef) {
				tros.maxDistance=9.5f*GlobalStore.physic_koef;
			} else { tros.maxDistance=0; tros.minDistance=0; }
			
			// Only a free "Box" with no hinge yet is hooked, so a box is never attached twice.
			if (Vector3.Distance(kruk.transform.position, target.transform.position) < 3.5f*GlobalStore.physic_koef) if (target.hingeJoint==null) if (target.tag=="Box") {
			
				target.AddComponent(typeof(HingeJoint));
				Vector3 hingeAxis = target.hingeJoint.axis;
				hingeAxis.x = 0;
				hingeAxis.z = 1;
				target.hingeJoint.axis = hingeAxis;
				// When torque exceeds 3 the joint breaks and Unity removes it. The release branch
				// below then drops the box.
				target.hingeJoint.breakTorque = 3;
				kruk.renderer.enabled = false;
				kruk.collider.enabled = false;
				// The hook is moved onto the box's x and y so the hinge pivots at the box.
				Vector3 krukPos = kruk.transform.position;
				krukPos.x = target.transform.position.x;
				krukPos.y = target.transform.position.y;
				kruk.transform.position = krukPos;

				target.hingeJoint.connectedBody = kruk.rigidbody;
				getted_box = target;
				get_sound.Play();



				
			}
		}
		
		
		// A placed box is tagged "Untagged", which stops this block once delivery is done.
		if (target_in!=null) if (getted_box!=null) if (getted_box.tag!="Untagged") {
			
			// A box lifted above the body loses its hinge, and the release branch then drops it.
			if (getted_box.transform.position.y>transform.position.y-1) Destroy(getted_box.GetComponent(typeof(HingeJoint)));
			
			// A drop needs the box within 3.5*physic_koef of the slot and within 30° of its
			// rotation.
			if ((Vector3.Distance(getted_box.transform.position, target_in.transform.position) < 3.5f*GlobalStore.physic_koef) && (Quaternion.Angle(getted_box.transform.rotation, target_in.transform.rotation) < 30.0f)) {
				
				// Finds the slot nearest to a point 7*physic_koef below the box.
				GameObject target_in_new = GetNearestTaggedObject("Box_in", getted_box.transform.position+new Vector3(0,-7*GlobalStore.physic_koef,0));
			
				// Mesh heights must match exactly. The slot nearest below must be target_in itself
				// or lie over 10*physic_koef away.
				if ((getted_box.GetComponent<MeshFilter>().mesh.bounds.size.y)==(target_in.GetComponent<MeshFilter>().mesh.bounds.size.y)) if ((Vector3.Distance(target_in_new.transform.position,getted_box.transform.position)>10*GlobalStore.physic_koef) || (target_in_new==target_in)) {
				
			
					Destroy(getted_box.GetComponent(typeof(HingeJoint))); 
					get_sound.Play();
					// The box tweens to the slot for 0.1 s, and placeBox then snaps it exactly.
					iTween.MoveTo(getted_box,iTween.Hash("x",target_in.transform.position.x,"y",target_in.transform.position.y,"time",0.1f,"easetype",iTween.EaseType.easeOutQuad));
					Invoke("placeBox",0.1f);
				
					
					Quaternion boxRot = getted_box.transform.rotation;
					boxRot.z = target_in.transform.rotation.z;
					getted_box.transform.rotation = boxRot;

					// Untagging also keeps ScanForTarget from offering this box as a target again.
					getted_box.tag = "Untagged";
					getted_box.rigidbody.isKinematic=true;
					tros.maxDistance=0; tros.minDistance=0;
					kruk.collider.enabled = true;
					kruk.renderer.enabled = true;
					
					boxinar = GameObject.FindGameObjectsWithTag("Box_in");
					
					// target_in is destroyed only later in placeBox, so a count of 1 means this
					// slot is the last.
					if (boxinar.Length==1) {
					
						GameObject ar = GameObject.Find("arrow_back");
						
						if (ar!=null) {
							ar.renderer.enabled=true;
							ar.animation.Play("arrow_show");
						}
					}
				}
		        
			
	        
	    	} else { if (getted_box.GetComponent("HingeJoint")==null) if (getted_box!=null) {
	    		
				getted_box = null;
				target = null;
				tros.maxDistance=0; tros.minDistance=0;
				kruk.collider.enabled = true;
				kruk_col.collider.enabled = false;
				kruk.renderer.enabled = true;
				electro_sound.Play();
			}
			}
			
		}

		// ШУМ ВИНТА
		
		if (rotor_sound.audio.pitch<rotor_pitch) rotor_sound.audio.pitch=rotor_sound.audio.pitch+0.005f;
		if (rotor_sound.audio.pitch>rotor_pitch) rotor_sound.audio.pitch=rotor_sound.audio.pitch-0.005f;

	}
	
	
	public virtual void ScanForTarget() {
		// Only one of target and target_in is refreshed, depending on whether a box is carried.
		if (getted_box==null) target = GetNearestTaggedObject("Box", kruk.transform.position);
		if (getted_box!=null) target_in = GetNearestTaggedObject("Box_in", kruk.transform.position);
		
		bonus = GetNearestTaggedObject("Bonus");
		
		// Alpha 1 means the bonus has not started fading, so a pickup triggers once. BonusOff
		// hides it, and CheckBonus counts hidden bonuses as collected.
		if (bonus!=null) if (Vector3.Distance(transform.position,bonus.transform.position) < 10*GlobalStore.physic_koef) { if (bonus.renderer.material.color.a==1) {
			star_sound.Play();
			
			bonus.animation.Stop();
			iTween.FadeTo(bonus,0,1);
			iTween.ScaleTo(bonus,iTween.Hash("scale",new Vector3(50,50,1),"time",1,"easetype",iTween.EaseType.easeInOutQuad));
			Invoke("BonusOff",1.0f);
		}	}
	}
	
	public virtual void BonusOff() {
		bonus.renderer.enabled = false;
	}
	
	/// <summary>
	/// Searches around the helicopter's position.
	/// </summary>
	public virtual GameObject GetNearestTaggedObject(
		object searchTag
	) {
		return GetNearestTaggedObject(
			searchTag,
			transform.position
		);
	}


	/// <summary>
	/// Compares squared distances, which keeps the same order without square roots. Ties keep the
	/// first found, and the method returns null when nothing has the tag.
	/// </summary>
	public virtual GameObject GetNearestTaggedObject(object searchTag, Vector3 pos) {
		float nearestDist = Mathf.Infinity;
		if (!(searchTag is string)) searchTag = Boo.Lang.Runtime.RuntimeServices.Coerce(searchTag, typeof(string));
		GameObject[] taggedGObjs = GameObject.FindGameObjectsWithTag((string)searchTag);
		GameObject nearestObj = null;
		foreach (GameObject tagObj in taggedGObjs) {
			Vector3 objPos = tagObj.transform.position;
			float dist = (objPos - pos).sqrMagnitude;
			if (dist < nearestDist) {
				nearestObj = tagObj;
				nearestDist = dist;
			}
		}
		return nearestObj;
	}
	
	
	/// <summary>
	/// Scores the share of bonuses collected. For example, 3 of 4 gives 0.75 and two glows. Under
	/// 0.5 (but above 0) gives one, and exactly 1 gives three.
	/// </summary>
	public virtual void CheckBonus() {
	
		float da = 0;
	
		if (is_finished) {
	
		GameObject[] bonuses = GameObject.FindGameObjectsWithTag("Bonus");
		float bon = 0;
		
		foreach (GameObject bo in bonuses) if (bo.renderer.enabled==false) bon = bon+1;
		
		// With no bonuses this is 0/0, which is NaN in float, and the next line replaces it with
		// 1.
		da = bon/bonuses.Length;
		
		if (bonuses.Length==0) da = 1;
		
		GameObject star_glow_1 = GameObject.Find("star_glow_1");
		GameObject star_glow_2 = GameObject.Find("star_glow_2");
		GameObject star_glow_3 = GameObject.Find("star_glow_3");
		

		if ((da<0.5f) && (da>0)) star_glow_1.renderer.enabled = true;
		if ((da<1.0f) && (da>=0.5f)) { star_glow_1.renderer.enabled = true; star_glow_2.renderer.enabled = true; }
		if (da==1.0f) { star_glow_1.renderer.enabled = true; star_glow_2.renderer.enabled = true; star_glow_3.renderer.enabled = true; }
		
		}
	
		// Progress and score are saved even when is_finished is false, in which case the score
		// stays 0.
		if (GlobalStore.played_levels<=GlobalStore.current_level) GlobalStore.played_levels=GlobalStore.current_level;
		
		
		PlayerPrefs.SetInt("played_levels", GlobalStore.played_levels);
		// The key is "level_score_" followed by the level number, and it stores this run's
		// fraction.
		PlayerPrefs.SetFloat(RuntimeServices.op_Addition("level_score_", GlobalStore.current_level), da);
		PlayerPrefs.Save();
	
	}
	
	
	/// <summary>
	/// i grows by deltaTime/timer and Lerp clamps it, so the loop ends at the end volume. For
	/// example, timer 4 gives 0.15 after 2 s of fading in.
	/// </summary>
	public virtual IEnumerator FadeAudio ( float timer, Fade fadeType ) {
     
	    float start = fadeType == Fade.In ? 0.0f : 0.3f;
	    float end = fadeType == Fade.In ? 0.3f : 0.0f;
	    var i = 0.0f;
	    var step = 1.0f / timer;
        
	    while (i <= 1.0f)
	    {
	        i += step * Time.deltaTime;
	        rotor_sound.audio.volume = Mathf.Lerp (start, end, i);
	        yield return null;
	    }
	}
	
	
	/// <summary>
	/// Only y changes, so the helicopter leaves view while the debris stays at the crash point.
	/// </summary>
	public virtual void moveHeliOut() {
		Vector3 hp = GameObject.Find("Helicopter").transform.position;
		hp.y = 100;
		GameObject.Find("Helicopter").transform.position = hp;
	}
	
	
	/// <summary>
	/// Snaps the box onto the slot, welds it with a FixedJoint and swaps its visuals to the placed
	/// look. It then clears all carry state, so ScanForTarget looks for the next box.
	/// </summary>
	public virtual void placeBox() {

			Vector3 boxPos = getted_box.transform.position;
			boxPos.x = target_in.transform.position.x;
			getted_box.transform.position = boxPos;
			boxPos = getted_box.transform.position;
			boxPos.y = target_in.transform.position.y;
			getted_box.transform.position = boxPos;
			Quaternion boxRot = getted_box.transform.rotation;
			boxRot.z = target_in.transform.rotation.z;
			getted_box.transform.rotation = boxRot;
			// Destroy takes effect at the end of the frame, so the slot's joint can still be read
			// just below.
			Destroy(target_in);
			FixedJoint joint = (FixedJoint)getted_box.AddComponent(typeof(FixedJoint));
			joint.connectedBody = ((FixedJoint)target_in.GetComponent(typeof(FixedJoint))).connectedBody;
			getted_box.renderer.enabled=false;
			Renderer[] rend = getted_box.GetComponentsInChildren<Renderer>();
			for (var i = 0; i < rend.Length; i++) {
				if (rend[i].gameObject.name=="box_g") rend[i].enabled = true;
				
				if (rend[i].gameObject.name=="glow3") rend[i].enabled = true;
				if (rend[i].gameObject.name=="glow2") rend[i].enabled = false;
		    }
			// Physics is turned back on only after the joint is in place, so the box stays fixed
			// to the slot's body.
			getted_box.rigidbody.isKinematic=false;
			getted_box = null;
			target = null;
			target_in = null;
			
			kruk_col.collider.enabled = false;
	}
	
	/// <summary>
	/// Plays the debris animation and hides the helicopter. It shows the fail window unless a win
	/// has already set state 1.
	/// </summary>
	public virtual void playDestroyAnim() {
		
		dest_heli.animation.Play();
		GameObject.Find("Helicopter").SetActive(false);
		
		// ПОКАЗЫВАЕМ ОКНО
		        
		if (GlobalStore.state==1) return;
		GlobalStore.state = 1;
		
		GameObject.Find("renew").renderer.enabled = true;
		GameObject.Find("tomenu").renderer.enabled = true;
		GameObject.Find("next").renderer.enabled = true;
		
		// The next button is shown dimmed at alpha 0.2.
		Color neww = GameObject.Find("next").renderer.material.color;
		neww.a = 0.2f;
		GameObject.Find("next").renderer.material.color = neww;
		
		
		
		GameObject.Find("corner").renderer.enabled = true;
		
		// Skip appears only for the first unplayed level when it is not the last. For example,
		// played 4, current 5 and max 10 shows it.
		if ((GlobalStore.current_level==GlobalStore.played_levels+1) && (GlobalStore.current_level<GlobalStore.max_levels)) {
			GameObject.Find("skip").renderer.enabled = true;
			GameObject.Find("skip2").renderer.enabled = true;
			GameObject.Find("overglow").renderer.enabled = true;
		}
		
		GameObject.Find("complete").renderer.enabled = false;
		
		Vector3 movedPos = GameObject.Find("moved").transform.localPosition;
		movedPos.x = -120;
		GameObject.Find("moved").transform.localPosition = movedPos;
		iTween.MoveTo(GameObject.Find("moved"),iTween.Hash("x",0,"time",0.5f,"easetype",iTween.EaseType.easeInOutQuad,"islocal",true));
		

		
		overlay.renderer.enabled = true;
		iTween.FadeTo(overlay, 0.7f, 0.5f);
		
	}
	
	// END CLASS DEFINITION 
}
