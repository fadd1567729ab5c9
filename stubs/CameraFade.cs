// Replacement for the outside CameraFade script, written from its callers: a full-screen colour fade drawn in OnGUI.
using System;
using UnityEngine;

public class CameraFade : MonoBehaviour
{
    static CameraFade current;
    Color color;
    bool fadeIn, finished;
    float start, duration;
    Action onFinish;

    /// <summary>The overlay's alpha as last drawn.</summary>
    internal float alpha;

    /// <summary>
    /// After delay seconds the overlay goes from opaque to clear (fade in) or clear to opaque (fade
    /// out) over duration seconds; then onFadeFinish runs once.
    /// </summary>
    public static void StartAlphaFade(Color newScreenOverlayColor, bool isFadeIn, float fadeDuration, float fadeDelay, Action onFadeFinish = null)
    {
        if (!current) current = new GameObject("CameraFade").AddComponent<CameraFade>();
        current.color = newScreenOverlayColor;
        current.fadeIn = isFadeIn;
        current.duration = fadeDuration;
        current.start = Time.time + fadeDelay;
        current.onFinish = onFadeFinish;
        current.finished = false;
        current.alpha = isFadeIn ? 1f : 0f;
    }

    void OnGUI()
    {
        if (finished || Time.time < start) return;
        float t = duration > 0 ? Mathf.Clamp01((Time.time - start) / duration) : 1f;
        alpha = fadeIn ? 1f - t : t;
        if (t < 1f) return;
        finished = true;
        if (onFinish != null) onFinish();
    }
}
