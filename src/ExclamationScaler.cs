/*
 * Pops the scale up over the window: sin of 0..0.7π ends near 0.809, and × 1.236 lands at about
 * size.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ExclamationScaler : MonoBehaviour {
	[SerializeField]
	float startBeat;
	
	[SerializeField]
	float durationInBeats = 2.0f;
	
	[SerializeField]
	float size = 0.1f;
	
	void Update() {
		float parameter = (AudioTime.beat - startBeat) / durationInBeats;
		transform.localScale = Vector3.one * size * Mathf.Sin(Mathf.Clamp01(parameter) * Mathf.PI * 0.7f) * 1.236068f;
	}
}
