using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// A full-screen overlay of one colour. StartAlphaFade waits delay seconds, then fades the overlay
/// out (isFadeIn: the scene appears) or in over duration, then calls onFinish.
/// </summary>
public class CameraFade : MonoBehaviour
{
    private static CameraFade _instance;

    public Color overlayColor = Color.clear;

    public static void StartAlphaFade(Color color, bool isFadeIn, float duration, float delay, Action onFinish)
    {
        if (_instance == null)
        {
            _instance = new GameObject("CameraFade").AddComponent<CameraFade>();
        }
        _instance.StopAllCoroutines();
        _instance.StartCoroutine(_instance.Fade(color, isFadeIn, duration, delay, onFinish));
    }

    private IEnumerator Fade(Color color, bool isFadeIn, float duration, float delay, Action onFinish)
    {
        yield return new WaitForSeconds(delay);
        float from = isFadeIn ? 1f : 0f;
        float to = isFadeIn ? 0f : 1f;
        for (float t = 0f; t < duration; t += Time.deltaTime)
        {
            overlayColor = new Color(color.r, color.g, color.b, Mathf.Lerp(from, to, t / duration));
            yield return null;
        }
        overlayColor = new Color(color.r, color.g, color.b, to);
        if (onFinish != null)
        {
            onFinish();
        }
    }
}
