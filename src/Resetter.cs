/*
 * Loads saved player stats at Start, and wipes every PlayerPrefs entry on each frame while DoReset
 * is set.
 */
using UnityEngine;

public class Resetter : MonoBehaviour {
	public bool DoReset = false;

	void Start() {
		PlayerInfos.LoadPlayerStats();
	}

	void Update() {
		if (DoReset) {
			PlayerPrefs.DeleteAll();
		}
	}
}
