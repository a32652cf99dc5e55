/*
 * In LateUpdate, finds the first shot whose endBeat is still ahead, scrubs its animation across
 * the shot and copies the source pose to the camera.
 */
using UnityEngine;

[ExecuteInEditMode]
public class CameraSequencer : MonoBehaviour {
	[System.Serializable]
	struct CameraShot {
		public GameObject source;
		public float endBeat;
	}
	
	[SerializeField]
	GameObject targetCamera;

	[SerializeField]
	CameraShot[] shots = new CameraShot[]{};

	void LateUpdate () {
		for (var i = 0; i < shots.Length; ++i) {
			if (AudioTime.beat < shots[i].endBeat) {
				// Shots run back to back; each starts at the previous endBeat, and the first
				// starts at beat 0.
				var start = i > 0 ? shots[i - 1].endBeat : 0.0f;
				var parameter = (AudioTime.beat - start) / (shots[i].endBeat - start);
				// The animation lives on the source's grandparent.
				var animation = shots[i].source.transform.parent.parent.animation;
				animation[animation.clip.name].time = parameter * animation.clip.length;
				targetCamera.transform.position = shots[i].source.transform.position;
				targetCamera.transform.rotation = shots[i].source.transform.rotation;
				break;
			}
		}
	}
}
