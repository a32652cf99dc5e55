/*
 * Scrubs an intro animation to beat time until shortly after the sandworm's start. From startBeat
 * + sandWormBeatOffset, it swings the sandworm about local z.
 */
using UnityEngine;

[ExecuteInEditMode]
public class SandwormSequence : MonoBehaviour {
	[SerializeField]
	Animation animation;
	
	[SerializeField]
	float startBeat;
	
	[SerializeField]
	float sandWormBeatOffset;
	
	[SerializeField]
	float sandWormAngleOffset;
	
	[SerializeField]
	float sandWormSpeed;

	[SerializeField]
	GameObject sandworm;
	
	void Update() {
		// 60/BPM is seconds per beat, so seconds below counts from startBeat +
		// sandWormBeatOffset.
		var beatTime = 60.0f / AudioTime.BPM;
		var seconds = (AudioTime.beat - startBeat - sandWormBeatOffset) * beatTime; 
		
		// The intro stays shown until 0.2 seconds past the sandworm's start.
		if (seconds > 0.2f) {
			if (animation.gameObject.activeSelf) {
				animation.gameObject.SetActive(false);
			}
		} else {
			if (!animation.gameObject.activeSelf) {
				animation.gameObject.SetActive(true);
			}
			
			animation.Play();
			// This time counts from startBeat, not from the offset start.
			animation[animation.clip.name].time = (AudioTime.beat - startBeat) * beatTime;
			animation.Sample();
			animation.Stop();
		}
		
		
		if (seconds < 0) {
			if (sandworm.activeSelf) {
				sandworm.SetActive(false);
			}
			return;
		} else {
			if (!sandworm.activeSelf) {
				sandworm.SetActive(true);
			}
		}
		
		// Halved because it becomes a quaternion half angle.
		var s = seconds * sandWormSpeed * 0.5f;
		if (s < -4 * 0.5f) {
			if (sandworm.activeSelf) {
				sandworm.SetActive(false);
			}
			return;
		} 
		
		var x = Mathf.Sin(s + sandWormAngleOffset);
		var y = Mathf.Cos(s + sandWormAngleOffset);

		// The rotation about z is π - 2(s + offset), so it starts at 180° with offset 0 and turns
		// back at sandWormSpeed radians per second.
		sandworm.transform.localRotation = new Quaternion(0, 0, y, x);
	}
}
