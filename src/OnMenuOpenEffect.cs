/*
 * Blurs the camera's view for menus by tweening DepthOfField.focalSize between defaultFocal and
 * menuFocal. BlurIn enables the effect and eases toward menuFocal; BlurOut eases back and disables
 * the effect after the same duration through a named Invoke. Each tween starts from its fixed end
 * value, not from the current focalSize.
 */
using UnityEngine;
using System.Collections;
using UnityStandardAssets.ImageEffects;

public class OnMenuOpenEffect : MonoBehaviour
{

    private Camera m_Camera;
    private DepthOfField m_Effect;
    public MainMenuScript mainMenu;

    public float menuFocal;
    public Easing.EasingFunction easeFunction = Easing.EaseInOut;
    public EasingType blurEaseType = EasingType.Cubic;

    public float defaultFocal = 2f;

	void Awake()
	{
	    m_Camera = GetComponent<Camera>();
	    m_Effect = GetComponent<DepthOfField>();
	}

    public IEnumerator AddBlur(float duration)
    {
        float t = 0;
        float rate = 1f / duration;

        while (t < 1)
        {
            m_Effect.focalSize = Easing.InterpolateFloat(defaultFocal, menuFocal, t, blurEaseType, easeFunction, 0, 2);
            t += rate * Time.deltaTime;
            yield return null;
        }

        m_Effect.focalSize = menuFocal;
       
    }

    public IEnumerator RemoveBlur(float duration)
    {
        float t = 0;
        float rate = 1f / duration;

        while (t < 1)
        {
            m_Effect.focalSize = Easing.InterpolateFloat(menuFocal, defaultFocal, t, blurEaseType, easeFunction, 0, 2);
            t += rate * Time.deltaTime;
            yield return null;
        }
        m_Effect.focalSize = defaultFocal;
    }

    public void BlurIn(float duration)
    {
        // A blur-out still running or waiting to deactivate would undo this blur.
        CancelInvoke("Deactivate");
        // Also stops any running RemoveBlur, so the two tweens do not write focalSize in the same
        // frame.
        StopAllCoroutines();
        m_Effect.enabled = true;
        StartCoroutine(AddBlur(duration));
    }

    public void BlurOut(float duration)
    {
        // A negative duration marks a call that is skipped while the main menu is at level select;
        // otherwise its absolute value is used, so -0.18 runs for 0.18 s.
        if (duration < 0 && mainMenu && mainMenu.m_InLevelSelect) //if they hit escape from the level select, dont fade
            return;

        duration = Mathf.Abs(duration);

        StartCoroutine(RemoveBlur(duration));
        // Deactivate fires after the tween has had its full duration; BlurIn cancels it by name.
        Invoke("Deactivate", duration);
    }

    private void Deactivate()
    {
        m_Effect.enabled = false;
    }
}
