/*
 * Fades a screen cover in or out by easing either an Image's alpha or a CanvasGroup's alpha over
 * time. Awake takes both components from this GameObject and can subscribe to FadeScreenMessage,
 * and Start can begin a fade-in. All four fade coroutines share the isFading flag, so a fade
 * started while another runs exits at once. The message handler stops running coroutines and
 * clears the flag, so a message interrupts a fade. The float overloads do not, so their request is
 * dropped while a fade is running. isUsingCanvasGroup picks which component is animated.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using ExtendedEvents;

public class Fade : MonoBehaviour {
  public Easing.EasingFunction fadeInFunction = Easing.EaseIn;
  public Easing.EasingFunction fadeOutFunction = Easing.EaseOut;
  public Image blackScreen;
  public CanvasGroup canvasGroup;
  public EasingType fadeType;
  public bool fadeOnAwake;
  public bool isUsingCanvasGroup;
  public float fadeDuration = 1;
  public bool doRegisterForMessages = true;

  public bool isFading {get; private set;}

  void Awake() 
  {
    // These overwrite any references set in the inspector, so the Image or CanvasGroup must sit on
    // this same GameObject for its fade path to work.
    blackScreen = GetComponent<Image>();
    canvasGroup = GetComponent<CanvasGroup>();
    isFading = false;

    // The handler is registered in Awake, so messages posted before this object first wakes are
    // not seen.
    if (doRegisterForMessages)
      EventManager.RegisterListener<FadeScreenMessage>(FadeScreen);
  }

  void Start()
  {
    if (fadeOnAwake)
      StartCoroutine(FadeIn());
  }

  /// <summary>
  /// A duration of zero or less means fadeDuration. t grows by deltaTime/duration each frame: at 60
  /// fps a 2-second fade adds about 0.0083 per frame, so it takes about 120 frames. Only alpha
  /// changes; RGB is kept from the starting color.
  /// </summary>
  public IEnumerator FadeIn(float duration = -1)
  {
    // A fade is already running; this call does nothing rather than fight over the alpha.
    if (isFading)
      yield break;

    isFading = true;

    duration = duration > 0 ? duration : fadeDuration;

    float t = 0;
    float rate = 1/duration;
    // The ease starts from the current alpha, so a half-transparent cover still takes the full
    // duration to clear.
    Color startColor = blackScreen.color;

    while (t < 1)
    {
      blackScreen.color = new Color(startColor.r, startColor.g, startColor.b, Easing.InterpolateFloat(startColor.a, 0, t, fadeType, fadeInFunction));
      t += rate * Time.deltaTime;
      yield return null;
    }
    yield return null;

    // The last eased value used a t below 1, so alpha is snapped to the exact target after one
    // extra frame.
    blackScreen.color = new Color(startColor.r, startColor.g, startColor.b, 0);
    isFading = false;
  }

  /// <summary>
  /// Mirror of FadeIn that raises the Image alpha to 1, covering the screen, and eases with
  /// fadeOutFunction.
  /// </summary>
  public IEnumerator FadeOut(float duration = -1)
  {
    if (isFading)
      yield break;
    
    isFading = true;

    duration = duration > 0 ? duration : fadeDuration;

    float t = 0;
    float rate = 1/duration;
    Color startColor = blackScreen.color;
    
    while (t < 1)
    {
      blackScreen.color = new Color(startColor.r, startColor.g, startColor.b, Easing.InterpolateFloat(startColor.a, 1, t, fadeType, fadeOutFunction));
      t += rate * Time.deltaTime;
      yield return null;
    }
    yield return null;

    blackScreen.color = new Color(startColor.r, startColor.g, startColor.b, 1);
    isFading = false;
  }

  /// <summary>
  /// Unlike FadeOut, which raises the Image alpha to 1, this lowers the group's alpha to 0. The
  /// timing and snapping are the same as FadeIn.
  /// </summary>
  public IEnumerator FadeOutCanvas(float duration = -1)
  {
    if (isFading)
      yield break;

    isFading = true;

    duration = duration > 0 ? duration : fadeDuration;

    float t = 0;
    float rate = 1/duration;
    float startAlpha = canvasGroup.alpha;

    while (t < 1)
    {
      canvasGroup.alpha = Easing.InterpolateFloat(startAlpha, 0, t, fadeType, fadeOutFunction);
      t += rate * Time.deltaTime;
      yield return null;
    }
    yield return null;

    canvasGroup.alpha = 0;
    isFading = false;
  }

  /// <summary>
  /// Raises the group's alpha to 1 with fadeInFunction, the reverse of the Image FadeIn direction.
  /// </summary>
  public IEnumerator FadeInCanvas(float duration = -1)
  {
    if (isFading)
      yield break;
    
    isFading = true;
    
    duration = duration > 0 ? duration : fadeDuration;
    
    float t = 0;
    float rate = 1/duration;
    float startAlpha = canvasGroup.alpha;
    
    while (t < 1)
    {
      canvasGroup.alpha = Easing.InterpolateFloat(startAlpha, 1, t, fadeType, fadeInFunction);
      t += rate * Time.deltaTime;
      yield return null;
    }
    yield return null;
    
    canvasGroup.alpha = 1;
    isFading = false;
  }

  public void FadeScreen(FadeScreenMessage message)
  {
    // A stopped coroutine never reaches its own line that clears isFading. Without the reset
    // below, the new fade would hit the guard and exit. This also stops every other coroutine on
    // this behaviour.
    StopAllCoroutines();
    isFading = false;
    if (isUsingCanvasGroup)
    {
      if (message.fadeIn)
        StartCoroutine(FadeInCanvas(message.duration));
      else
        StartCoroutine(FadeOutCanvas(message.duration));
    
      return;
    }

    if (message.fadeIn)
      StartCoroutine(FadeIn(message.duration));
    else
      StartCoroutine(FadeOut(message.duration));
  }

  /// <summary>
  /// The object is activated first because Unity cannot start a coroutine on an inactive
  /// GameObject.
  /// </summary>
  public void FadeScreen(float duration, bool fadeIn)
  {
    if (!gameObject.activeSelf)
      gameObject.SetActive(true);

    if (isUsingCanvasGroup)
    {
      if (fadeIn)
        StartCoroutine(FadeInCanvas(duration));
      else
        StartCoroutine(FadeOutCanvas(duration));
      
      return;
    }
    
    if (fadeIn)
      StartCoroutine(FadeIn(duration));
    else
      StartCoroutine(FadeOut(duration));
  }

  /// <summary>
  /// The sign of duration picks the direction: 0.5 fades in over 0.5 s, and -0.5 fades out over 0.5
  /// s. Zero fades out, and the coroutine then substitutes fadeDuration.
  /// </summary>
  public void FadeScreen(float duration)
  {
    if (!gameObject.activeSelf)
      gameObject.SetActive(true);

    if (isUsingCanvasGroup)
    {
      if (duration > 0)
        StartCoroutine(FadeInCanvas(duration));
      else
        StartCoroutine(FadeOutCanvas(-duration));
      
      return;
    }

    if (duration > 0)
      StartCoroutine(FadeIn(duration));
    else
      StartCoroutine(FadeOut(-duration));
  }
}
