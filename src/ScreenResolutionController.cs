/*
 * Drives a resolution dropdown and a fullscreen toggle with a keep-or-revert step. It keeps
 * proposed (prop) and previous (prev) width, height, fullscreen and dropdown index. A user change
 * shifts proposed into previous, applies the new values and opens revertPanel;
 * SetResolution(false) re-applies the previous ones. isReverting mutes the UI handlers while code
 * itself sets the toggle and dropdown, and AllowToggle clears it one end-of-frame later.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class ScreenResolutionController : MonoBehaviour {

    [TooltipAttribute("Add panel for keeping changes here")]
    public GameObject revertPanel;
    public Toggle fullscreenToggle;
    public Dropdown resolutionDropdown;
    public List<FakeResolution> resolutionOptions;

    /// <summary>
    /// Starts true so the values assigned during Awake don't count as user changes.
    /// </summary>
    public bool isReverting = true;

    [HideInInspector]
    public int propX;
    [HideInInspector]
    public int propY;
    [HideInInspector]
    public bool propFullscreen;

    [HideInInspector]
    public int prevX;
    [HideInInspector]
    public int prevY;
    [HideInInspector]
    public bool prevFullscreen;

    [HideInInspector]
    public int propIndex;
    [HideInInspector]
    public int prevIndex;

    private List<string> m_StringResolutionOptions = new List<string>();
    private Resolution m_InitialResolution;

    [System.Serializable]
    public class FakeResolution
    {
        public int width;
        public int height;
        public FakeResolution(int x, int y)
        {
            width = x;
            height = y;
        }
    }

    void Awake()
    {
        resolutionDropdown.ClearOptions();

        AddResolutionOptions();
        fullscreenToggle.isOn = Screen.fullScreen;
        StartCoroutine(AllowToggle(.8f));

        // Previous and proposed start equal, so an immediate revert changes nothing.
        prevX = propX = Screen.width;
        prevY = propY = Screen.height;
        prevFullscreen = propFullscreen = Screen.fullScreen;
        prevIndex = propIndex = resolutionDropdown.value;
    }

    void AddResolutionOptions()
    {
        // For example, with options 1280x720 and 1920x1080 and a current 2560x1440, the current
        // one is appended and 2 is returned.
        int currentIndex = AddCurrentResolution();

        ConvertResolutionDataToString();
        resolutionDropdown.AddOptions(m_StringResolutionOptions);

        // Hack to set current resolution to true in dropdown menu
        resolutionDropdown.value = 1;
        // Stepping through 1 and 0 ensures the last assignment is a real change, so the dropdown
        // refreshes to currentIndex.
        resolutionDropdown.value = 0;
        resolutionDropdown.value = currentIndex;
    }

    // Add the current resolution to resolutionOptiosn, and output its index
    int AddCurrentResolution()
    {
        FakeResolution current = new FakeResolution(Screen.currentResolution.width, Screen.currentResolution.height);

        for (int i = 0; i < resolutionOptions.Count; i++)
        {
            if (current.width != resolutionOptions[i].width)
                continue;
            if (current.height != resolutionOptions[i].height)
                continue;

            return i;
        }

        resolutionOptions.Add(current);
        return resolutionOptions.Count - 1;
    }

    void ConvertResolutionDataToString()
    {
        foreach(var option in resolutionOptions)
        {
            // Entries read as width x height, e.g. "1920x1080".
            string converted = string.Format("{0}x{1}", option.width, option.height);
            m_StringResolutionOptions.Add(converted);
        }
    }

    IEnumerator AllowToggle(float wait)
    {
        yield return new WaitForEndOfFrame();
        isReverting = false;
    }

    public void OnSetResolution(int index)
    {
        if (isReverting)
            return;

        // Choosing a resolution keeps the current fullscreen state.
        propFullscreen = Screen.fullScreen;
        prevIndex = propIndex;
        propIndex = index;

        FakeResolution res = resolutionOptions[index];
        SetProposedValues(res.width, res.height, propFullscreen);

        SetResolution(true);
        revertPanel.SetActive(true);
    }

    public void OnToggleFullscreen(bool fullscreen)
    {
        if (isReverting)
            return;

        SetProposedValues(Screen.width, Screen.height, fullscreen);
        // A fullscreen toggle keeps the current size and dropdown entry, so a revert returns to
        // the same entry.
        prevIndex = propIndex;

        SetResolution(true);
        revertPanel.SetActive(true);
    }

    // Handle setting resolution
    public void SetProposedValues(int x, int y, bool fullscreen)
    {
        prevX = propX;
        prevY = propY;
        prevFullscreen = propFullscreen;

        propX = x;
        propY = y;
        propFullscreen = fullscreen;
    }

    /// <summary>
    /// true applies the proposed values; false applies the previous ones and copies them into
    /// proposed. After a revert, prev therefore holds the rejected values.
    /// </summary>
    public void SetResolution(bool proposed)
    {
        int x, y, dropdownIndex;
        bool fullscreen;

        if (proposed)
        {
            x = propX;
            y = propY;
            fullscreen = propFullscreen;
            dropdownIndex = propIndex;
        }
        else
        {
            x = prevX;
            y = prevY;
            fullscreen = prevFullscreen;
            dropdownIndex = prevIndex;
        }

        // necessary to make revert options work
        if (!proposed)
        {
            SetProposedValues(x, y, fullscreen);
            propIndex = dropdownIndex;
        }

        Screen.SetResolution(x, y, fullscreen);

        // Set before the toggle and dropdown assignments so OnToggleFullscreen and OnSetResolution
        // return early if these assignments raise them.
        isReverting = true;// if toggle triggers committ, will think it's reverting as fullscreen is toggled
        fullscreenToggle.isOn = fullscreen; // trigger isFullScreen
        resolutionDropdown.value = dropdownIndex;
        StartCoroutine(AllowToggle(.3f)); 
    }
}
