/*
 * Runs the splash sequence once: fade the black screen in, play the start sound, wait, fade out
 * over one second, then load the scene at build index 1.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SplashController : MonoBehaviour
{
    public Fade blackScreen;
    public AudioClip startSound;
    public float waitTime = 4f;
    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine(LoadGame());
    }

    public IEnumerator LoadGame() {
        yield return StartCoroutine(blackScreen.FadeIn(.6f));

        SoundManager.instance.PlaySingle(startSound);
        // Shortens the pause by the screen's fadeDuration, so the pause plus that duration equals
        // waitTime.
        yield return new WaitForSeconds(waitTime - blackScreen.fadeDuration);

        yield return StartCoroutine(blackScreen.FadeOut(1f));

        SceneManager.LoadScene(1);
    }
}
