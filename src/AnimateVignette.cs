/*
 * Interpolates the vignette scale and powers between beat-keyed keys. Before the first key, its
 * values hold; after the last key, the last key's values hold.
 */
using UnityEngine;

[ExecuteInEditMode]
class AnimateVignette : MonoBehaviour {
	[System.Serializable]
	struct Key {
		public float scale;
		public float power1;
		public float power2;
		public float beat;
	}
	
	[SerializeField]
	Material target;
	
	[SerializeField]
	Key[] keys = new Key[]{};
	
	void Update () {
		for (var i = 0; i < keys.Length; ++i) {
			// Keys must ascend by beat; the first key at or after the current beat closes the
			// active segment.
			if (keys[i].beat >= AudioTime.beat) {
				if (i == 0) {
					target.SetFloat("_Scale", keys[0].scale);
					target.SetFloat("_Power1", keys[0].power1);
					target.SetFloat("_Power2", keys[0].power2);
					return;
				}
			
				// This is the fraction from the previous key, e.g. keys at 4 and 8 with beat 5
				// give 0.25.
				var parameter = (AudioTime.beat - keys[i - 1].beat) / (keys[i].beat - keys[i - 1].beat);
				var scale = (keys[i].scale - keys[i - 1].scale) * parameter + keys[i - 1].scale;
				var power1 = (keys[i].power1 - keys[i - 1].power1) * parameter + keys[i - 1].power1;
				var power2 = (keys[i].power2 - keys[i - 1].power2) * parameter + keys[i - 1].power2;
				target.SetFloat("_Scale", scale);
				target.SetFloat("_Power1", power1);
				target.SetFloat("_Power2", power2);
				return;
			}
		}
		
		// Reached only when every key lies before the current beat.
		target.SetFloat("_Scale", keys[keys.Length - 1].scale);
		target.SetFloat("_Power1", keys[keys.Length - 1].power1);
		target.SetFloat("_Power2", keys[keys.Length - 1].power2);
	}
}
