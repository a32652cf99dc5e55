/*
 * Each frame, drives AudioTime.beat into a color blend on every target material, in edit mode too.
 */
using UnityEngine;

[ExecuteInEditMode]
public class AnimateElectric : MonoBehaviour {	
	[SerializeField]
	float startBeat;
	
	[SerializeField]
	float durationInBeats;
	
	[SerializeField]
	Color color1;
	
	[SerializeField]
	Color color2;
	
	[SerializeField]
	Material[] targets = new Material[]{};
	
	void Update () {
		// The sine peaks at 1 halfway through the window, e.g. start 4, duration 2, beat 5.
		var parameter = Mathf.Sin((AudioTime.beat - startBeat) / durationInBeats * Mathf.PI);
		for (int i = 0; i < targets.Length; ++i) {
			targets[i].SetColor("_Color", Color.Lerp(color1, color2, parameter));
		}
	}
}
