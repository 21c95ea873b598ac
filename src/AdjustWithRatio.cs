/*
 * Shifts the object's local x once at Start by an amount picked from the screen ratio: 0.3 units
 * on 16:10, 0.5 on 3:2, 1.3 on 4:3 and nothing on 16:9. The offset is added when AdjustLeft is
 * true and subtracted otherwise, so a 4:3 screen moves an object at x = 2 to 3.3 or to 0.7.
 */
using UnityEngine;

public class AdjustWithRatio : RatioAdjuster {
	public bool ScaleWithRatio = false;
	public bool AdjustLeft = true;

	protected override void adjustFor1610() {
		if (AdjustLeft) {
			transform.localPosition = new Vector3(transform.localPosition.x + 0.3f, transform.localPosition.y, transform.localPosition.z);
		} else {
			transform.localPosition = new Vector3(transform.localPosition.x - 0.3f, transform.localPosition.y, transform.localPosition.z);
		}
	}

	protected override void adjustFor32() {
		if (AdjustLeft) {
			transform.localPosition = new Vector3(transform.localPosition.x + 0.5f, transform.localPosition.y, transform.localPosition.z);
		} else {
			transform.localPosition = new Vector3(transform.localPosition.x - 0.5f, transform.localPosition.y, transform.localPosition.z);
		}
	}

	/// <summary>
	/// The narrowest ratio gets the largest shift.
	/// </summary>
	protected override void adjustFor43() {
		if (AdjustLeft) {
			transform.localPosition = new Vector3(transform.localPosition.x + 1.3f, transform.localPosition.y, transform.localPosition.z);
		} else {
			transform.localPosition = new Vector3(transform.localPosition.x - 1.3f, transform.localPosition.y, transform.localPosition.z);
		}
	}
}
