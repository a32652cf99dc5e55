/*
 * Sets the target's _Fade linearly from start to end over the beat window, unclamped, so it
 * overshoots past both ends.
 */
using UnityEngine;

[ExecuteInEditMode]
public class AnimateMaterial : MonoBehaviour {
	[SerializeField]
	float startBeat;
	
	[SerializeField]
	float durationInBeats;
	
	[SerializeField]
	Material target;
	
	[SerializeField]
	float start;
	
	[SerializeField]
	float end;
	
	void Update () {
		var parameter = (AudioTime.beat - startBeat) / durationInBeats;
		target.SetFloat("_Fade", (end - start) * parameter + start);
	}
}
