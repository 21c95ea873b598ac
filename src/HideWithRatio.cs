/*
 * Disables the object's SpriteRenderer at Start on 4:3 or 16:10 screens, each case switchable by
 * its own flag.
 */
using UnityEngine;

public class HideWithRatio : RatioAdjuster {
	public bool HideOn43 = true;
	public bool HideOn1610 = true;

	protected override void adjustFor43() {
		if (HideOn43) {
			GetComponent<SpriteRenderer>().enabled = false;
		}
	}

	protected override void adjustFor1610() {
		if (HideOn1610) {
			GetComponent<SpriteRenderer>().enabled = false;
		}
	}
}
