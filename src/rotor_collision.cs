/*
 * Turns rotor trigger overlaps into damage and sparks: while it overlaps a collider named like
 * solid ground, terrain, a box or a visible zip, the shared store's damage rises by one per stay
 * callback, the spark object jumps to the closest contact point, and a sound plays.
 */
using System;
using UnityEngine;

[Serializable]
public class rotor_collision : MonoBehaviour {

	private DontDestroy GlobalStore;

	private GameObject iskry;

	public virtual void Start() {
		this.iskry = GameObject.Find("iskry");
		this.GlobalStore = (DontDestroy) GameObject.Find("GlobalStore").GetComponent(typeof(DontDestroy));
		this.GlobalStore.damage = 0;
	}

	public virtual void OnTriggerExit(Collider collision) {
		this.iskry.renderer.enabled = false;
	}

	public virtual void OnTriggerStay(Collider collision) {
		if (collision.name == "zip" && !collision.renderer.enabled) return;

		var name = collision.name;
		// Keeps five characters so any name beginning with solid matches below.
		if (name.Length > 4) name = collision.name.Substring(0, 5);

		// Counting halts once damage reaches exactly 1000.
		if (this.GlobalStore.damage != 1000)
			if (name == "solid" || collision.name == "box" || collision.name == "box_r" || collision.name == "terrain" || collision.name == "zip")
			{
				this.iskry.transform.position = collision.ClosestPointOnBounds(this.transform.position);

				var pos = this.iskry.transform.position;
				pos.z = -7;
				this.iskry.transform.position = pos;

				this.iskry.renderer.enabled = true;

				this.GlobalStore.damage = this.GlobalStore.damage + 1;
				this.electro_sound.Play();
			}
	}

	public virtual void Main() {
	}

	public AudioSource electro_sound;
}
