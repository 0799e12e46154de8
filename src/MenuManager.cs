using UnityEngine;
using System;
using ExtendedEvents;

public class MenuManager : MonoBehaviour
{
    //level select menu
    //level Canvas
    public GameObject pauseMenu;
    public GameObject settingsMenu;
    public GameObject quitPanel;
    public GameObject deleteMenu;
    public GameObject unlockMenu;
    public GameObject revertMenu;
    public GameObject credits;

    public OnMenuOpenEffect m_DepthEffect;
    public int activePanels = 0;
    public int prevPanels = 0;
    private bool firstPress = true;

    public AudioClip backOutPause;
    public AudioClip openQuit;
    public AudioClip backOutQuit;

    void Start()
    {
        openQuit = SoundManager.instance.openQuitPanel;
        backOutQuit = SoundManager.instance.closeQuitPanel;
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Saved before recomputing, so the blur check below uses the panel state from the
            // previous press.
            prevPanels = activePanels; // set the old value. the state has yet to change. - probably could use a boolean instead, but this works.
            // One bit per panel: pause 1, settings 2, quit 4, delete 8, unlock 16, revert 32,
            // credits 64; settings over pause gives 3.
            activePanels = Convert.ToUInt16(pauseMenu.activeSelf) | Convert.ToUInt16(settingsMenu.activeSelf) << 1 | Convert.ToUInt16(quitPanel.activeSelf) << 2 |
                Convert.ToUInt16(deleteMenu.activeSelf) << 3 | Convert.ToUInt16(unlockMenu.activeSelf) << 4 | Convert.ToUInt16(revertMenu.activeSelf) << 5
                    | Convert.ToUInt16(credits.activeSelf) << 6; //bool to binary conversion :O
            
            BackUpMenu(activePanels); // check to see what menu was open
            // The first press has no earlier state, and a press that opens the quit panel keeps its
            // blur, so neither resets it.
            if (!firstPress && activePanels != 0)
            {
                SetDepthEffect(prevPanels); // disable the blur
            }
            firstPress = false;
        }
    }

    public void BackUpMenu(int activePanelState)
    {
        // check struct is very wasteful, its better to check like this
        switch (activePanelState)
        {
            // Only exact bit combinations are handled; any other mix of open panels does nothing
            // on Escape.
            case 0: // quit screen
                quitPanel.SetActive(true);
                SoundManager.instance.PlaySingle(openQuit, 1f);
                m_DepthEffect.BlurIn(.18f);

                break;
            case 1: //pause screen
                pauseMenu.SetActive(false);
                SoundManager.instance.PlaySingle(backOutPause, 1f);
                EventManager.PostMessage(new InputControlAllowedMessage(true));
                m_DepthEffect.BlurOut(.18f);
                break;
            case 2: //settings screen
                settingsMenu.SetActive(false);
                SoundManager.instance.PlaySingle(backOutPause, 1f);
                m_DepthEffect.BlurOut(.18f);
                break;
            case 4: //close quit screen
                quitPanel.SetActive(false);
                SoundManager.instance.PlaySingle(backOutQuit, 1f);
                m_DepthEffect.BlurOut(.18f);
                break;
            case 3: //for settings input
                SoundManager.instance.PlaySingle(backOutPause, 1f);
                settingsMenu.SetActive(false);
                break;
            case 5: //for quit input
                SoundManager.instance.PlaySingle(backOutQuit, 1f);
                quitPanel.SetActive(false);
                break;
            case 6: //for settings (disable quit)
                SoundManager.instance.PlaySingle(backOutQuit, 1f);
                quitPanel.SetActive(false);
                break;
            case 9: //clearing progress input screen
                SoundManager.instance.PlaySingle(backOutQuit, 1f);
                deleteMenu.SetActive(false);
                break;
            case 16: //unlock dim 3
                SoundManager.instance.PlaySingle(backOutQuit, 1f);
                unlockMenu.SetActive(false);
                m_DepthEffect.BlurOut(.18f);
                break;
            case 21: //for unlocking third dimension input
                SoundManager.instance.PlaySingle(backOutQuit, 1f);
                unlockMenu.SetActive(false);
                break;
            case 20: //for unlocking 4th dimension, but don't want to
                SoundManager.instance.PlaySingle(backOutQuit, 1f);
                unlockMenu.SetActive(false);
                break;
            case 32: //revert menu (not used)
                break;
            case 64: //credits screen
                SoundManager.instance.PlaySingle(backOutQuit, 1f);
                credits.SetActive(false);
                m_DepthEffect.BlurOut(.18f);
                break;
            case 65: // for credit input
                SoundManager.instance.PlaySingle(backOutPause, 1f);
                credits.SetActive(false);
                break;
        }
    }

    /// <summary>
    /// Removes the blur only if no panel was open on the previous press.
    /// </summary>
    public void SetDepthEffect(int active)
    {
        if (active == 0)
        {
            m_DepthEffect.BlurOut(.18f);
        }
        
    }
    
}
