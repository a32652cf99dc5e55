/*
 * Places each child along a TransformCurve as the beat advances, characterSpacingSamples apart.
 * Each child drops onto whatever lies beneath and faces along the curve; all are hidden outside
 * the run.
 */
using UnityEngine;

[ExecuteInEditMode]
public class CharactersCurve : MonoBehaviour {
	[SerializeField]
	TransformCurve curve;
	
	[SerializeField]
	float startBeat;
	
	[SerializeField]
	float characterSpacingSamples;
	
	[SerializeField]
	float durationInBeats = 8;

	void Update() {
		var sampleCount = curve.SampleCount();
		// Map from beat 0 .. durationInBeats to sample 0 .. sampleCount - 1
		var parameter = (AudioTime.beat - startBeat) / durationInBeats * (sampleCount - 1);

		for (int i = 0; i < transform.childCount; ++i) {
			var child = transform.GetChild(i);
			// Visibility depends only on the shared parameter, not on each child's offset.
			if (parameter < 0.0f || parameter > sampleCount - 1) {
				if (child.gameObject.activeSelf)
					child.gameObject.SetActive(false);
			} else {
				if (!child.gameObject.activeSelf)
					child.gameObject.SetActive(true);
				// Child i sits i spacings ahead, e.g. child 3 at 3 spacings.
				Vector3 p, d, n;
				curve.SampleAt(parameter + i * characterSpacingSamples, out p, out d, out n);

				RaycastHit hit;
				// The ray goes straight down, so only ground below the point is found; with no
				// hit, the curve height is kept.
				if (Physics.Raycast(p, Vector3.down, out hit)) {
					p.y = hit.point.y;
				}
				
				var r = Quaternion.LookRotation(d, Vector3.up);
				child.position = p;
				child.rotation = r;
			}
		}
	}
}
