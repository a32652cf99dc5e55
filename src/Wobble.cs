/*
 * Drifts the object toward random points on a sphere of radius around its start. It picks a new
 * point every 1/speed seconds and eases toward it each frame.
 */
using UnityEngine;

public class Wobble : MonoBehaviour {

	[SerializeField]
	float radius;
	
	[SerializeField]
	float speed;
	
	Vector3 origin;
	Vector3 target;
	float timeout = 0;
	
	void Start() {
		origin = transform.position;
		target = origin;
	}
	
	void Update () {
		transform.position = Vector3.Lerp(transform.position, target, speed * Time.deltaTime);

		if (timeout > 0) {
			timeout -= Time.deltaTime;
			return;
		}
		
		timeout = 1/speed;
		
		// Normalizing the random vector puts the point on the sphere's surface.
		Vector3 v = radius * new Vector3(UnityEngine.Random.value - 0.5f, UnityEngine.Random.value - 0.5f, UnityEngine.Random.value - 0.5f).normalized;
		target = origin + v;
	}
	
	void OnDrawGizmos() {
		if (Application.isPlaying) {
			Gizmos.DrawWireSphere(origin, radius);
		} else {
			Gizmos.DrawWireSphere(transform.position, radius);
		}
	}
}
