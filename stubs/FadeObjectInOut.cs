// Replacement for the outside FadeObjectInOut script, written from its callers: fades its object's renderers.
using UnityEngine;

public class FadeObjectInOut : MonoBehaviour
{
    public float fadeAlpha;
    float target, rate;

    /// <summary>fadeAlpha goes to exactly 1 over seconds.</summary>
    public void FadeIn(float seconds) { Fade(1f, seconds); }
    /// <summary>fadeAlpha goes to exactly 0 over seconds.</summary>
    public void FadeOut(float seconds) { Fade(0f, seconds); }

    void Fade(float to, float seconds)
    {
        target = to;
        rate = seconds > 0 ? 1f / seconds : float.MaxValue;
    }

    void Update()
    {
        fadeAlpha = Mathf.MoveTowards(fadeAlpha, target, rate * Time.deltaTime);
        foreach (Renderer r in GetComponentsInChildren<Renderer>())
        {
            Color c = r.material.color;
            r.material.color = new Color(c.r, c.g, c.b, fadeAlpha);
        }
    }
}
