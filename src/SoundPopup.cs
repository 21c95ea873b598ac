/*
 * Steps either volume by 0.1, clamped to 0 to 1, applies it, and rescales two child gauges to
 * match.
 */
using UnityEngine;

public class SoundPopup : MonoBehaviour
{
	
	
	// Use this for initialization
	void Start ()
	{
		
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}
	
	public void ModifySound (bool isMusic, bool isPlus)
	{
		if (isMusic) {
			if (isPlus) {
				SoundManager.MusicVolume = Mathf.Min (1f, SoundManager.MusicVolume + 0.1f);
			} else {
				SoundManager.MusicVolume = Mathf.Max (0f, SoundManager.MusicVolume - 0.1f);
			}
			// Music must be pushed to the camera source at once. Effect volume is read on each
			// PlaySound, so a test sound plays instead.
			SoundManager.UpdateMusicVolume ();
		} else {
			if (isPlus) {
				SoundManager.SFXVolume = Mathf.Min (1f, SoundManager.SFXVolume + 0.1f);
			} else {
				SoundManager.SFXVolume = Mathf.Max (0f, SoundManager.SFXVolume - 0.1f);
			}
			Object.FindObjectOfType<SoundManager> ().PlaySound ("CheckSound");
		}
		UpdateGraph ();
	}
	
	void UpdateGraph ()
	{
		// Gauge scale equals the volume, so at 0 a gauge shrinks to nothing.
		transform.FindChild ("musicJauge").localScale = new Vector3 (SoundManager.MusicVolume, SoundManager.MusicVolume, 1f);
		transform.FindChild ("soundJauge").localScale = new Vector3 (SoundManager.SFXVolume, SoundManager.SFXVolume, 1f);
	}
}
