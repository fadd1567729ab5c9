// Replacement for the outside CameraFade script, written from its callers: times a full-screen colour fade in OnGUI (no renderer here, so nothing is drawn).
using System;
using UnityEngine;

public class CameraFade : MonoBehaviour
{
    static CameraFade current;
    bool finished;
    float start, duration;
    Action onFinish;

    /// <summary>
    /// After delay seconds the overlay goes from opaque to clear (fade in) or clear to opaque (fade
    /// out) over duration seconds; then onFadeFinish runs once.
    /// </summary>
    public static void StartAlphaFade(Color newScreenOverlayColor, bool isFadeIn, float fadeDuration, float fadeDelay, Action onFadeFinish = null)
    {
        if (!current) current = new GameObject("CameraFade").AddComponent<CameraFade>();
        current.duration = fadeDuration;
        current.start = Time.time + fadeDelay;
        current.onFinish = onFadeFinish;
        current.finished = false;
    }

    void OnGUI()
    {
        if (finished || Time.time < start + duration) return;
        finished = true;
        if (onFinish != null) onFinish();
    }
}
