/*
 * Moves each child along a looping TransformCurve at samplesPerBeat, each randomly offset from the
 * previous one. Children wobble sideways along the curve normal and are hidden during the pause
 * between loops.
 */
using UnityEngine;

[ExecuteInEditMode]
public class CurveFlock : MonoBehaviour {
	[SerializeField]
	TransformCurve curve;
	
	[SerializeField]
	float spread;
	
	[SerializeField]
	float pauseBetweenLoops;
	
	[SerializeField]
	float samplesPerBeat = 12;
	
	[SerializeField]
	float horizontalSpread = 1;
	
	[SerializeField]
	float horizontalWobbles = 10;

	void Update() {
		var c = curve.SampleCount();
		
		// Seeding with the sample count makes the offsets identical every frame.
		var random = new System.Random(c);
		
		var loopParameter = AudioTime.beat * samplesPerBeat / c;

		var parameter = loopParameter * (c - 1);
		for (int i = 0; i < transform.childCount; ++i) {
			var child = transform.GetChild(i);
			
			// Offsets accumulate, each child lying up to spread from the previous one.
			parameter += (float)random.NextDouble() * 2 * spread - spread;
			
			if (pauseBetweenLoops > 0) {
				// Wraps into one loop plus the pause, e.g. c 100 and pause 20 turn 130 into 10;
				// values above c fall in the pause.
				parameter %= c + pauseBetweenLoops;
				if (parameter > c) {
					if (child.gameObject.activeSelf)
						child.gameObject.SetActive(false);
					continue;
				} else if (!child.gameObject.activeSelf) {
					child.gameObject.SetActive(true);
				}
			}	
			
			Vector3 p, d, n;
			curve.SampleAt(parameter, out p, out d, out n);
			
			var shift = (Mathf.Sin(loopParameter * horizontalWobbles + i) * 0.7f +
						 Mathf.Sin((loopParameter * horizontalWobbles + i * 2) * 2) * 0.3f) * horizontalSpread;
			var pp = p + n * shift;

			var r = Quaternion.LookRotation(d, Vector3.up);
			// Turns the facing a quarter turn about the local up axis.
			r = r * new Quaternion(0.0f, 0.70710678f, 0.0f, -0.70710678f);
			child.position = pp;
			child.rotation = r;
		}
	}
}
