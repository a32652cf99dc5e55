/*
 * Moves target along the line A to B during a beat window with optional cosine easing. It
 * interpolates camera field of view and optionally aims at lookAt; gizmos draw the eased path.
 */
using UnityEngine;

[ExecuteInEditMode]
public class Dolly : MonoBehaviour {
	[SerializeField]
	float startBeat;
	
	[SerializeField]
	float durationInBeats;
	
	[SerializeField]
	Transform A;
	
	[SerializeField]
	Transform B;
	
	[SerializeField]
	bool easeIn;
	
	[SerializeField]
	bool easeOut;
	
	// if these are not null they will be linked to cameras
	[SerializeField]
	Transform target;
	
	[SerializeField]
	float aFOV;
	
	[SerializeField]
	float bFOV;
	
	[SerializeField]
	Transform lookAt;

	void Update () {
		var parameter = (AudioTime.beat - startBeat) / durationInBeats;
		// Nothing is written outside the window, so the target keeps its last pose.
		if (parameter < 0.0f || parameter > 1.0f || target == null) {
			return;
		}

		target.transform.position = Sample(parameter); 
		
		// Field of view uses the raw parameter, not the eased one.
		if (target.camera != null)
			target.camera.fieldOfView = aFOV + (bFOV - aFOV)*parameter;
		if (lookAt != null)
			target.transform.LookAt(lookAt);
	}
	

	Vector3 Sample(float parameter) {
		var cos = ((1.0f - Mathf.Cos(parameter * Mathf.PI)) * 0.5f);
		// Easing one half blends linear toward cosine, e.g. easeIn at 0.25: cos is about 0.146,
		// and the result is 0.146 + 0.104 × 0.5 ≈ 0.198.
		if (easeIn && easeOut) {
			parameter = cos;
		} else if (easeIn && parameter < 0.5f) {
			parameter = cos + (parameter - cos) * (parameter * 2);
		} else if (easeOut && parameter > 0.5f) {	
			parameter = parameter + (cos - parameter) * (parameter * 2 - 1);
		}
		
		return Vector3.Lerp(A.position, B.position, parameter);
	}
	
	void OnDrawGizmos() {
		Gizmos.DrawLine(A.position, B.position);
		// Draws 50 samples from 0 to 1 inclusive.
		for (int i = 0; i < 50; ++i) {
			Gizmos.DrawSphere(Sample(i / 49.0f), 0.02f);
		}
	}
}
