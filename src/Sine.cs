/*
 * Sets local rotation to the product of sine-driven rotations. Each swings by range around neutral
 * radians about its own axis, with a period of 2/speed beats.
 */
using UnityEngine;

public class Sine : MonoBehaviour {
	[System.Serializable]
	struct Action {
		public float neutral;
		public float range;
		public Vector3 axis;
		public float speed;
		public float offset;
	}
	
	[SerializeField]
	Action[] sineActions = new Action[]{};
	
	void Update () {
		Quaternion r = Quaternion.identity;
		for (var i = 0; i < sineActions.Length; ++i) {
			var action = sineActions[i];
			// The axis is normalized and written back so each quaternion stays unit length.
			action.axis.Normalize();
			sineActions[i] = action;
			var sin = Mathf.Sin((AudioTime.beat + action.offset) * action.speed * Mathf.PI);
			var angle = (sin * action.range + action.neutral) * 0.5f;
			float sinh = Mathf.Sin(angle);
			float cosh = Mathf.Cos(angle);
			r = r * new Quaternion(action.axis.x * sinh, action.axis.y * sinh, action.axis.z * sinh, cosh);
		}
	
		transform.localRotation = r;
	}
}
