// Stand-in for the community script CameraFade: a full-screen overlay of one colour that fades in or
// out over a duration after a delay, then calls back. Nothing is drawn; the overlay is an object.
using System;
using UnityEngine;

public class CameraFade : MonoBehaviour
{
	static CameraFade current;
	bool fadeIn;
	float duration, delay, elapsed;
	Action onFinish;

	public static void StartAlphaFade(Color color, bool isFadeIn, float fadeDuration, float fadeDelay = 0f, Action onFadeFinish = null)
	{
		if (current == null) current = new GameObject("CameraFade", true).AddComponent<CameraFade>();
		current.fadeIn = isFadeIn;
		current.duration = fadeDuration;
		current.delay = fadeDelay;
		current.elapsed = 0f;
		current.onFinish = onFadeFinish;
	}

	// Counted in real time, so a paused game still fades.
	void Update()
	{
		if (duration < 0f) return;
		elapsed += Time.frame;
		if (elapsed < delay + duration) return;
		duration = -1f;
		Action finish = onFinish;
		if (fadeIn) Destroy(gameObject);
		if (finish != null) finish();
	}
}
