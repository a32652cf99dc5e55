/*
 * Sets local rotation to offsetAngles followed by a beat-driven spin about axis.
 */
using UnityEngine;

[ExecuteInEditMode]
public class BeatRotator : MonoBehaviour {
	[SerializeField]
	public float offsetBeats;
	
	[SerializeField]
	public float revolutionsPerBeat;
	
	[SerializeField]
	public Vector3 axis;
	
	[SerializeField]
	public Vector3 offsetAngles;
	
	void Update () {
		// angle is the quaternion half angle, so revolutionsPerBeat 1 makes one full turn per
		// beat. The result is a unit quaternion only if axis is unit length.
		var angle = revolutionsPerBeat * Mathf.PI * (AudioTime.beat - offsetBeats);
		float s = Mathf.Sin(angle);
		float c = Mathf.Cos(angle);
		transform.localRotation = Quaternion.Euler(offsetAngles) * new Quaternion(s * axis.x, s * axis.y, s * axis.z, c);
	}
}
