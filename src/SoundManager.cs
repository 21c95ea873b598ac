/*
 * Keeps shared static volumes. Music is applied to the Main Camera's AudioSource on Awake or on
 * request, and effects play as one-shots loaded from Resources/Sounds.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour
{
	public static float MusicVolume = 1f;
	public static float SFXVolume = 1f;
	
	
	public static void UpdateMusicVolume()
	{
		GameObject.Find ("Main Camera").GetComponent<AudioSource> ().volume = MusicVolume;
	}
	
	void Awake ()
	{
		UpdateMusicVolume ();
	}
	
	
	public void PlaySound (string id)
	{
		GetComponent<AudioSource> ().PlayOneShot (Resources.Load<AudioClip> ("Sounds/" + id), SFXVolume);
	}
}
