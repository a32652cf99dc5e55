/*
 * Each frame, activates every object of any set whose [startBeat, endBeat) window holds the beat,
 * and deactivates objects of sets outside their window.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class ManualActivator : MonoBehaviour {
	[System.Serializable]
	struct ActiveSet {
		public GameObject[] objects;
		public float startBeat;
		public float endBeat;
	}
	
	[SerializeField]
	ActiveSet[] activators;
	
	void Update() {
		float beat = AudioTime.beat;

		List<GameObject> toActivate = new List<GameObject>();
		foreach (var set in activators) {
			if (beat >= set.startBeat && beat < set.endBeat) {
				toActivate.AddRange(set.objects);
			}
		}
		
		List<GameObject> toDeactivate = new List<GameObject>();
		foreach (var set in activators) {
			// An object in both an active and an inactive set stays on, since activation wins.
			if (beat < set.startBeat || beat >= set.endBeat) {
				foreach (var obj in set.objects) {
					if (toActivate.Contains(obj))
						continue;
					toDeactivate.Add(obj);
				}
			}
		}
		
		foreach (var obj in toActivate) {
			if (obj.activeSelf)
				continue;
			obj.SetActive(true);
		}

		foreach (var obj in toDeactivate) {
			if (!obj.activeSelf)
				continue;
			obj.SetActive(false);
		}
	}
}
