/*
 * Scrubs this object's animation to a normalized time from the beat. The time is wrapped by the
 * clip's wrap mode, then mapped into normalizedStartTime..normalizedEndTime.
 */
using UnityEngine;

[ExecuteInEditMode]
public class PlayAnimation : MonoBehaviour {
	[SerializeField]
	float startBeat;
	
	[SerializeField]
	float durationInBeats;
	
	[SerializeField]
	float normalizedStartTime;
	
	[SerializeField]
	float normalizedEndTime;

	void Update () {
		var parameter = (AudioTime.beat - startBeat) / durationInBeats;
		
		// Wrap modes not listed leave the parameter unwrapped.
		switch (animation.clip.wrapMode) {
			case WrapMode.Once:
				parameter = Mathf.Clamp01(parameter);
				break;
			case WrapMode.Loop:
				if (parameter < 0) {
					// C# % keeps the dividend's sign, so negatives are wrapped by hand, e.g. -0.25
					// gives 0.75.
					parameter = 1.0f - ((1.0f - parameter) % 1.0f);
				} else {
					parameter = parameter % 1.0f;
				}
				break;
			case WrapMode.PingPong:
				// Triangle wave: 0 at even values, 1 at odd values; adding 2 keeps the remainder in 0..2.
				parameter = Mathf.Abs((((parameter + 1.0f) % 2.0f + 2.0f) % 2.0f) - 1.0f);
				break;
			case WrapMode.ClampForever:
				parameter = Mathf.Clamp01(parameter);
				break;
		}
		
		parameter = parameter * (normalizedEndTime - normalizedStartTime) + normalizedStartTime;
		
		animation.Play();
		animation[animation.clip.name].normalizedTime = parameter;
		animation.Sample();
		animation.Stop();
	}
}
