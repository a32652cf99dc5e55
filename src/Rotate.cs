/*
 * Spins the object about axis by 2 × speed radians per second, not tied to the beat.
 */
using UnityEngine;

public class Rotate : MonoBehaviour {
	[SerializeField]
	public float speed;
	
	[SerializeField]
	public Vector3 axis;
	
	void Update () {
		float s = Mathf.Sin(speed * Time.deltaTime);
		float c = Mathf.Cos(speed * Time.deltaTime);
		transform.localRotation = transform.localRotation * new Quaternion(s * axis.x, s * axis.y, s * axis.z, c);
	}
}
