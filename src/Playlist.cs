using UnityEngine;

/// <summary>
/// Plays random tracks without repeating the last one, and fades out into a looping boss track once
/// a boss battle starts.
/// </summary>
public class Playlist : MonoBehaviour {
	public AudioClip[] Musics;
	public AudioClip[] BossMusics;
	public bool ForceBossMusic = false;

	/// <summary>
	/// -1 means no track has been played yet.
	/// </summary>
	private int lastSondId = -1;
	private bool isBoss = false;
	private float currentVolume = 1;
	private bool isFadingOut = false;
	private float currentMusicTime = 0;
	private float _prevRealTime = -1;

	void Start() {

	}

	// Update is called once per frame
	void Update () {
		if (_prevRealTime == -1) {
			_prevRealTime = Time.realtimeSinceStartup;
		}
		// Real time is used so the playlist keeps running while Time.timeScale is 0.
		float deltaTime = Time.realtimeSinceStartup - _prevRealTime;

		//Boss music

		//Check actual music
		if (!isBoss) {
			if (GameObject.FindObjectOfType<DungeonInfos>().IsBossBattle() || ForceBossMusic) {
				isBoss = true;
				stopMusicForBoss();
			}
		}

		//Fade out
		if (isFadingOut) {
			// Fades by 0.02 per frame from the music volume, so at most 50 frames, no matter the frame rate.
			currentVolume -= 0.02f;

			GetComponent<AudioSource>().volume = currentVolume;

			if (currentVolume<=0) {
				isFadingOut = false;
				GetComponent<AudioSource>().volume = SoundManager.MusicVolume;
				PlayBossMusic();
			}
		}

		//Random music
		if (currentMusicTime >= 0) {
			currentMusicTime -= deltaTime;
		}

		// isBoss never resets, so random tracks stop for the rest of this object's life.
		if (!isBoss && !GetComponent<AudioSource>().isPlaying && GetComponent<AudioSource>() && currentMusicTime <= 0) {
			PlayRandomMusic();
		}

		_prevRealTime = Time.realtimeSinceStartup;
	}

	private void stopMusicForBoss() {
		currentVolume = SoundManager.MusicVolume;
		isFadingOut = true;
	}

	private void PlayBossMusic() {
		GetComponent<AudioSource>().clip = BossMusics[Random.Range(0, BossMusics.Length)];
		GetComponent<AudioSource>().loop = true;
		GetComponent<AudioSource>().Play();
	}

	private void PlayRandomMusic() {
		//Pickup random music (don't play the last one)
		int sid = lastSondId;

		// Rerolls until the track differs from the last one. A list of one track breaks out to
		// avoid an endless loop.
		while (sid == lastSondId) {
			sid = Random.Range(0, Musics.Length);
			if (Musics.Length <= 1) break;
		}

		lastSondId = sid;
		GetComponent<AudioSource>().clip = Musics[sid];
		GetComponent<AudioSource>().Play();
		currentMusicTime = GetComponent<AudioSource>().clip.length;
	}
}
