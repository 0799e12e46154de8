/*
 * Shows or hides three modifier icons to match flags on the current container's
 * ContainerController. Awake finds the object named "LevelManager" and subscribes to
 * SwitchContainersMessage, so each container switch refreshes the icons. Start runs one refresh
 * with an empty message, since the handler ignores its argument.
 */
using UnityEngine;
using UnityEngine.UI;
using ExtendedEvents;

public class ModifierPanel : MonoBehaviour
{
    //this after the game manager, go find the current levelmanager.
    //get the data from that levelmanager
    public Image[] modifiers;
    public LevelManager m_levelManager; 

    void Awake()
    {
        m_levelManager = GameObject.Find("LevelManager").GetComponent<LevelManager>();
        EventManager.RegisterListener<SwitchContainersMessage>(UpdateModifierPanel);
    }

    void Start()
    {
        UpdateModifierPanel(new SwitchContainersMessage());
    }

    private void UpdateModifierPanel(SwitchContainersMessage message)
    {
        // Each refresh reads currentContainer again; modifiers needs at least three entries, in
        // the order linkFourMovers, allowLinkedPushers, allowPlayerPush.
        var currContainer = m_levelManager.currentContainer.GetComponent<ContainerController>();

        //set modifier object states
        if (currContainer.linkFourMovers)
            modifiers[0].gameObject.SetActive(true);
        else
            modifiers[0].gameObject.SetActive(false);


        if (currContainer.allowLinkedPushers)
            modifiers[1].gameObject.SetActive(true);
        else
            modifiers[1].gameObject.SetActive(false);



        if (currContainer.allowPlayerPush)
            modifiers[2].gameObject.SetActive(true);
        else
            modifiers[2].gameObject.SetActive(false);
    }
}
