/*
 * Moves and aims a target camera between src/dst and lookAtSrc/lookAtDst during a beat window. It
 * also sets the field of view and depth of field and adds random shake. Parameter turns the beat
 * into 0..1 and reports whether the window is active. Update uses it to show or hide this object's
 * children and place the camera; LateUpdate reuses it for an optional sky time-of-day override.
 */
using UnityEngine;
using System;

[ExecuteInEditMode]
public class CameraShot : MonoBehaviour {
	[SerializeField]
	public Transform target;
	
	[SerializeField]
	public float startBeat;
	
	[SerializeField]
	public float durationInBeats;
	
	[SerializeField]
	bool easeIn;
	
	[SerializeField]
	bool easeOut;
	
	[SerializeField]
	public Transform src;
	
	[SerializeField]
	public Transform dst;
	
	[SerializeField]
	public Transform lookAtSrc;
	
	[SerializeField]
	public Transform lookAtDst;

	[SerializeField]
	float fov = 40.0f;

	[SerializeField]
	Vector2 cameraShake;
	
	[SerializeField]
	bool useWrongCameraShake = true;
	
	[SerializeField]
	AnimationCurve timeOfDayOverride;
	
	[SerializeField]
	float focalSize = 0.37f;
	
	[SerializeField]
	float aperture = 5.0f;
	
	// Returns true if active
	bool Parameter(out float result) {
		// This is the raw position in the window; when false is returned, result still holds the
		// unclamped value.
		result = (AudioTime.beat - startBeat) / durationInBeats;
		if (result < 0.0f || result > 1.0f) {
			return false;
		}

		if ((easeIn && result < 0.5f) || (easeOut && result > 0.5f)) {
			// The cosine ease is applied only on the eased half, e.g. easeIn at 0.25 gives about
			// 0.146, and both halves meet at 0.5.
			result = 1.0f - (Mathf.Cos(result * Mathf.PI) * 0.5f + 0.5f);
		}

		return true;
	}
	
	
	/// <summary>
	/// Turns on any inactive child; Deactivate does the reverse.
	/// </summary>
	void Activate () {
		// active all children
		for (int i = 0; i < transform.childCount; ++i) {
			var child = transform.GetChild(i);
			if (!child.gameObject.activeSelf) {
				child.gameObject.SetActive(true);
			}
		}
	}
	
	void Deactivate() {
		for (int i = 0; i < transform.childCount; ++i) {
			var child = transform.GetChild(i);
			if (child.gameObject.activeSelf) {
				child.gameObject.SetActive(false);
			}
		}
	}
	
	void Update () {
		float p;
		if (!Parameter(out p)) {
			Deactivate();
			return;
		} else {
			Activate();
		}
		
		target.position = Vector3.Lerp(src.position, dst.position, p);
		var lookAtPosition = Vector3.Lerp(lookAtSrc.position, lookAtDst.position, p);
		target.LookAt(lookAtPosition);
		target.camera.fieldOfView = fov;
		// The focal distance is the look-at point's viewport depth as a fraction of the far clip
		// plane.
		target.GetComponent<DepthOfFieldScatter>().focalDistance01 = (target.camera.WorldToViewportPoint(lookAtPosition).z / target.camera.farClipPlane);
		target.GetComponent<DepthOfFieldScatter>().focalSize = focalSize;
		target.GetComponent<DepthOfFieldScatter>().aperture = aperture;
		
		// Shake amplitude runs from cameraShake.x at both ends to cameraShake.y mid-shot.
		float shakeScale = (cameraShake.y - cameraShake.x) * Mathf.Sin(p * Mathf.PI) + cameraShake.x;
		
		// Rotating this object adds to its rotation every frame. The target's rotation is reset by
		// LookAt above.
		if (useWrongCameraShake) {
			transform.Rotate(UnityEngine.Random.Range(-shakeScale, shakeScale),
			                 UnityEngine.Random.Range(-shakeScale, shakeScale),
			                 UnityEngine.Random.Range(-shakeScale, shakeScale));
		} else {
			target.transform.Rotate(UnityEngine.Random.Range(-shakeScale, shakeScale),
			                 UnityEngine.Random.Range(-shakeScale, shakeScale),
			                 UnityEngine.Random.Range(-shakeScale, shakeScale));		
		}
	}
	
	void LateUpdate() {
		// Skipped when no curve is set or the curve has no keys.
		if (timeOfDayOverride == null || timeOfDayOverride.length == 0) {
			return;
		}

		float p;
		if (!Parameter(out p)) {
			return;
		}
		
		target.parent.gameObject.GetComponent<SkyColors>().SetTime(timeOfDayOverride.Evaluate(p));
	}
}
