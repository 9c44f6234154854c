/*
 * Moves this object along x by the target's x times ParalaxFactor, offset from where it stood at
 * Start.
 */
using System;
using UnityEngine;

[Serializable]
public class parallax : MonoBehaviour {

	private Vector3 initial_pos;

	public parallax() {
		this.ParalaxFactor = 1;
	}

	public virtual void Start() {
		this.initial_pos = this.transform.position;
	}

	public virtual void Update() {
		if (this.target) {
			this.transform.position = this.initial_pos;
			var pos = this.transform.position;
			// Example: start x 2, target x 10, factor 0.5 gives x 7, while y and z stay at the
			// start values.
			pos.x = this.transform.position.x + (this.target.position.x * this.ParalaxFactor);
			this.transform.position = pos;
		}
	}

	public virtual void Main() {
	}

	public float ParalaxFactor;

	public Transform target;
}
