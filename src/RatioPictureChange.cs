/*
 * On screens classed as 4:3, swaps in PictureFor43 and tints it to half brightness.
 */
using UnityEngine;

public class RatioPictureChange : RatioAdjuster {

	public Sprite PictureFor43;

	protected override void adjustFor43() {
		GetComponent<SpriteRenderer>().sprite = PictureFor43;
		GetComponent<SpriteRenderer>().color = new Color(0.5f,0.5f,0.5f,1f);
	}
}
