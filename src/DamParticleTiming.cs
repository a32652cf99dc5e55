/*
 * Ramps this particle system's emission and stretches the object along x between startBeat and
 * startClosingBeat, then holds the final rate.
 */
using UnityEngine;

[ExecuteInEditMode]
public class DamParticleTiming : MonoBehaviour {
	[SerializeField]
	float startBeat;
	
	[SerializeField]
	float startClosingBeat;
	
	[SerializeField]
	float startSize;

	[SerializeField]
	float endSize;
	
	[SerializeField]
	int emissionRate;

	
	void Update () {
		var parameter = AudioTime.beat - startBeat;
		var stepDurationInBeats = startClosingBeat - startBeat;
		var stepParameter = 1.0f / stepDurationInBeats;
		var sizeDelta = endSize - startSize;
		var emRate = emissionRate / stepDurationInBeats;
		var posDelta = sizeDelta / 2;
		if (parameter < 0.0f) {
			particleSystem.emissionRate = 0.0f;
		} else if (parameter < stepDurationInBeats) {
			// Position shifts by minus half the size change as the x scale grows, e.g. size 2 to 6
			// ends at -2.
			transform.localPosition = new Vector3(-posDelta * parameter * stepParameter, 0, 0);
			transform.localScale = new Vector3(startSize + sizeDelta * parameter * stepParameter, 5, 5);
			particleSystem.emissionRate = parameter * emRate;
		} else {
			// emRate times the step length equals emissionRate, so the final rate matches it.
			particleSystem.emissionRate = stepDurationInBeats * emRate;
		}
	}
}
