/*
 * Forwards a click to the scene's SoundPopup, passing the music flag and the raise-or-lower flag.
 */
using UnityEngine;

public class SoundButton : MonoBehaviour {
	public bool IsPlus = true;
	public bool IsMusic = true;

	void OnMouseDown() {
		GameObject.FindObjectOfType<SoundPopup>().ModifySound(IsMusic, IsPlus);
	}
}
