/*
 * Eases the chromatic aberration of the camera's VignetteAndChromaticAberration effect to a target
 * value over a given time.
 */
using System.Collections;
using UnityEngine;
using UnityStandardAssets.ImageEffects;

/// <summary>
/// On the menu camera: eases the camera image effect's chromatic aberration.
/// </summary>
public class MainMenuEffectsControl : MonoBehaviour
{
    public float defaultAberration = -9.1f;
    public float levelSelectAberration = -18f;
    public EasingType aberrationEaseType = EasingType.Quadratic;

    private VignetteAndChromaticAberration m_Aberration;

    void Awake()
    {
        m_Aberration = GetComponent<VignetteAndChromaticAberration>();
    }

    public IEnumerator InterpolateAberration(float duration, float target)
    {
        float start = m_Aberration.chromaticAberration;
        float t = 0f;
        // Progress advances by deltaTime / duration each frame: with duration 0.5, rate 2, so at
        // 60 frames per second the loop runs about 30 frames.
        float rate = 1f / duration;

        while (t < 1f)
        {
            m_Aberration.chromaticAberration = Easing.InterpolateFloat(start, target, t, aberrationEaseType, Easing.EaseInOut);
            t += rate * Time.deltaTime;
            yield return null;
        }

        // The loop stops at the first t of 1 or more, before easing that value, so the target is
        // set exactly here.
        m_Aberration.chromaticAberration = target;
    }

    public void DefaultInterpolateAberration(float duration)
    {
        StartCoroutine(InterpolateAberration(duration, defaultAberration));
    }
}
