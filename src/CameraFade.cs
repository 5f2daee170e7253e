/*
 * Fades a full-screen overlay of one colour, from opaque to clear (fade in) or from clear to
 * opaque (fade out), after a delay and over a duration, then calls the finish action once. One
 * overlay object serves every caller; a new fade replaces the one running.
 */
using System;
using UnityEngine;

public class CameraFade : MonoBehaviour
{
	private static CameraFade instance;

	/// <summary>
	/// The overlay's colour and alpha as they stand now.
	/// </summary>
	public Color overlay;

	private Color fadeColor;
	private bool fadeIn, isFading;
	private float duration, progress;
	private Action onFinish;

	public static void StartAlphaFade(Color color, bool isFadeIn, float fadeDuration, float fadeDelay = 0, Action onFadeFinish = null)
	{
		if (instance == null)
		{
			instance = new GameObject("CameraFade").AddComponent<CameraFade>();
		}

		instance.fadeColor = color;
		instance.fadeIn = isFadeIn;
		instance.duration = fadeDuration;
		// Progress starts below zero by the delay, so the overlay holds its start alpha until then.
		instance.progress = -fadeDelay;
		instance.onFinish = onFadeFinish;
		instance.isFading = true;
		instance.overlay = new Color(color.r, color.g, color.b, isFadeIn ? 1f : 0f);
	}

	void Update()
	{
		if (!isFading)
		{
			return;
		}

		progress += Time.deltaTime;
		float t = Mathf.Clamp01(progress / duration);
		overlay = new Color(fadeColor.r, fadeColor.g, fadeColor.b, fadeIn ? 1f - t : t);

		if (progress >= duration)
		{
			isFading = false;
			Action finished = onFinish;
			onFinish = null;
			if (finished != null)
			{
				finished();
			}
		}
	}
}
