/*
 * Scrubs an Animation clip to a beat-derived time and switches timed particle effects by the same
 * beat offset. The clip plays forward from startBeat and backward as startClosingBeat nears.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ArmAnimator : MonoBehaviour {
	[System.Serializable]
	struct TimedParticle {
		public GameObject fx;
		public float onBeat;
		public float offBeat;
		public int emissionRate;
	}

	[SerializeField]
	Animation animation;
	
	[SerializeField]
	float startBeat;
	
	[SerializeField]
	float startClosingBeat;
	
	[SerializeField]
	TimedParticle[] timedParticles = new TimedParticle[]{};

	void Update () {
		var parameter = AudioTime.beat - startBeat;
		
		var afterClosingParam = startClosingBeat - AudioTime.beat;
		
		// Takes the smaller of beats since the start and beats until closing, e.g. start 0,
		// closing 10, beat 8 gives 2, so the clip rewinds.
		parameter = Mathf.Min(parameter, afterClosingParam);
		
		var beatTime = 60.0f / AudioTime.BPM;
		
		animation.Play();
		// Play, set time, Sample, then Stop poses the object at that time without letting the clip
		// run on.
		animation[animation.clip.name].time = parameter * beatTime;
		animation.Sample();
		animation.Stop();
		
		foreach (var timedParticle in timedParticles) {
			if (parameter < timedParticle.onBeat) {
				if (timedParticle.fx.activeSelf) {
					timedParticle.fx.SetActive(false);
				}
				
				continue;
			}
			
			if (parameter > timedParticle.offBeat) {
				timedParticle.fx.particleSystem.emissionRate = 0.0f;
				
				// make sure all particles have the time to fade out, just deactivate it if not
				var offTime = (parameter - timedParticle.offBeat) * beatTime;
				if (offTime > timedParticle.fx.particleSystem.duration) {
					if (timedParticle.fx.activeSelf) {
						timedParticle.fx.SetActive(false);
					}
				}
				
				continue;
			} 
			
			// The emission rate is restored only when the effect switches on from inactive.
			if (!timedParticle.fx.activeSelf) {
				timedParticle.fx.particleSystem.emissionRate = timedParticle.emissionRate;
				timedParticle.fx.SetActive(true);
			}
		}
	}
}
