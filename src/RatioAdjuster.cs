/*
 * Reads the screen's width-to-height ratio once at Start and calls one of four empty virtual
 * hooks, which subclasses override to adapt their object.
 */
using UnityEngine;

public class RatioAdjuster : MonoBehaviour {
	private float ratio;

	void Start() {
		ratio = (float)Screen.width / (float)Screen.height;
		adjustAccordingToRatio();
	}

	void adjustAccordingToRatio() {
		// Thresholds are checked from high to low: 1280x800 (1.6) passes 1.59 and counts as 16:10,
		// while 1024x768 (1.33) falls through to 4:3.
		if (ratio > 1.7) {
			adjustFor169();
		} else if(ratio>1.59) {
			adjustFor1610();
		} else if(ratio>1.4) {
			adjustFor32();
		} else {
			adjustFor43();
		}
	}

	protected virtual void adjustFor43() { }
	protected virtual void adjustFor32() { }
	protected virtual void adjustFor1610() { }
	protected virtual void adjustFor169() { }
}
