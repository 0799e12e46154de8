/*
 * While shown, posts a message that blocks input control and hides the next-puzzle button when
 * LevelManager's current container is last in its list; hiding the screen allows input again.
 */
using UnityEngine;
using ExtendedEvents;

public class WinScreen : MonoBehaviour {

    public GameObject nextPuzzleButton;
    LevelManager m_levelManager;

	// Use this for initialization
	void Awake () {
        // Awake runs before OnEnable, so this reference is set before CheckLastContainer first
        // runs.
        m_levelManager = GameObject.Find("LevelManager").GetComponent<LevelManager>();
	}

    //See if last container of the list
    bool CheckLastContainer()
    {
        if(m_levelManager.containerList.IndexOf(m_levelManager.currentContainer) == (m_levelManager.containerList.Count -1))
        {
            return true;
        }
        return false;
    }

    void OnEnable()
    {
        nextPuzzleButton.SetActive(!CheckLastContainer());
        EventManager.PostMessage(new InputControlAllowedMessage(false));
    }


    void OnDisable()
    {
        EventManager.PostMessage(new InputControlAllowedMessage(true));
    }


}
