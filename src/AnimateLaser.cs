/*
 * Reveals the sequence objects one every sequenceStepBeats after startBeat. Once all are shown,
 * the laser grows over four beats. Past startFadingOutBeat, everything is hidden.
 */
using UnityEngine;

[ExecuteInEditMode]
public class AnimateLaser : MonoBehaviour {
	[SerializeField]
	float startBeat;	
	
	[SerializeField]
	float startFadingOutBeat;
	
	[SerializeField]
	float sequenceStepBeats;
	
	[SerializeField]
	GameObject[] sequence;
	
	[SerializeField]
	Transform laser;
	
	void Update () {
		if (AudioTime.beat - startFadingOutBeat > 0) {
			// fade out
			if (laser.gameObject.activeSelf) {
				laser.gameObject.SetActive(false);
			}
			
			for (int i = 0; i < sequence.Length; ++i) {
				if (sequence[i].activeSelf) {
					sequence[i].SetActive(false);
				}
			}
			
			return;
		}
		
		for(int i = 0; i < sequence.Length; ++i) {
			// Object i turns on strictly after sequenceStepBeats × i beats past startBeat, so at
			// exactly that beat it stays off.
			var val = (AudioTime.beat - startBeat) - (sequenceStepBeats * i);
			if (val > 0) {
				if (!sequence[i].activeSelf) {
					sequence[i].SetActive(true);
				}
			} else if (sequence[i].activeSelf) {
				sequence[i].SetActive(false);
			}
		}
		
		var igniteTime = (AudioTime.beat - startBeat) - (sequence.Length * sequenceStepBeats);
		// Capping at 4 and then dividing gives growth from 0 to 1 over four beats, e.g. 2 beats
		// past the sequence gives 0.5.
		igniteTime = Mathf.Min(igniteTime, 4) / 4.0f;
		if (igniteTime > 0) {
			if (!laser.gameObject.activeSelf) {
				laser.gameObject.SetActive(true);
			}
			laser.localPosition = new Vector3(0, igniteTime, 0);
			laser.localScale = new Vector3(0.1f, igniteTime, 0.1f);
		} else if (laser.gameObject.activeSelf) {
			laser.gameObject.SetActive(false);
		}
	}
}
