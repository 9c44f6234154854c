/*
 * Two fade directions, In as zero and Out as one.
 */
using System;
using UnityEngine;

[Serializable]
public enum Fade {

	In = 0,

	Out = 1,
}
