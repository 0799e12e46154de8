/*
 * Caches this object's Button when woken, beside an Inspector-assigned Image.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialPuzzleSelect : MonoBehaviour
{
    private Button button;
    public Image image;

    private void Awake()
    {
        // Runs before Start, so the Button is cached before first use.
        button = GetComponent<Button>();
    }
}
