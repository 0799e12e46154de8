/*
 * Tracks which object sits in a slot through trigger enter and exit, ignoring containers, other
 * placeholders and toggle blockers. An object that also has a ToggleBlock becomes a toggle slot:
 * at Start it marks the boxes in its starting object as occupying the toggle and subscribes to
 * CompletedPuzzleReset. After a reset it waits briefly, then puts its start or checkpoint object
 * back in the slot. Boxes entering or leaving a toggle slot get their link channel and material
 * updated.
 */
using UnityEngine;
using ExtendedEvents;
using System.Collections;

public class PlaceHolder : MonoBehaviour
{
    public GameObject currentObject;
    public bool occupied;
    public bool hasCollided;


    public bool toggleBlockPlaceholder;
    private ToggleBlock m_ToggleBlock;

    public GameObject m_StartObj;
    public GameObject checkPointObj;


    void Start()
    {
        // The assignment inside the condition caches the ToggleBlock and tests it with Unity's
        // object truth check in one step.
        if ((m_ToggleBlock = GetComponent<ToggleBlock>()))
        {
            toggleBlockPlaceholder = true;
            m_StartObj = currentObject;

            if (m_StartObj && m_StartObj.GetComponentInChildren<BoxRenderController>(true))
            {
                foreach (var box in m_StartObj.GetComponentsInChildren<BoxRenderController>(true))
                {
                    box.startOccupied = true;
                    box.occupyingToggle = true;
                    box.toggleLink = m_ToggleBlock.linkChannel;
                    box.OnDeselect(true);
                }
            }

            EventManager.RegisterListener<CompletedPuzzleReset>(ResetPlaceholder);
        }
    }

    void OnTriggerEnter(Collider other)
    {
        // A toggle slot skips a PusherBox flagged toggleBeingPushed on enter; on exit it clears
        // the flag and returns, so both events of that pass leave the slot unchanged.
        if (other.GetComponent<PusherBox>() && other.GetComponent<PusherBox>().toggleBeingPushed && toggleBlockPlaceholder)
        {
            return;
        }
        // Any other object becomes the occupant, replacing whatever currentObject held.
        if (!other.CompareTag("Container") && !other.CompareTag("PlaceHolder") && !other.CompareTag("ToggleBlocker"))
        {
            occupied = true;
            currentObject = other.gameObject;

            if (toggleBlockPlaceholder && currentObject.GetComponentInChildren<BoxRenderController>(true))
            {
                foreach (var box in currentObject.GetComponentsInChildren<BoxRenderController>(true))
                {
                    Debug.Log("Updating " + other.gameObject);
                    box.toggleLink = m_ToggleBlock.linkChannel;

                    box.UpdateMaterial(true, true);
                }
            }
        }
    }
    void OnTriggerExit(Collider other)
    {
        PusherBox pb = other.GetComponent<PusherBox>();

        if (pb && pb.toggleBeingPushed && toggleBlockPlaceholder)
        {//if being pushed. make sure the other box isnt the being pushed one.
            pb.toggleBeingPushed = false;
            return;
        }

        // Only the box in the slot empties it.
        if (other.gameObject != currentObject)
        {
            return;
        }

        occupied = false;

        // Materials are updated before currentObject is cleared, since the loop reads it.
        if (toggleBlockPlaceholder && currentObject && currentObject.GetComponentInChildren<BoxRenderController>())
        {
            foreach (var box in currentObject.GetComponentsInChildren<BoxRenderController>(true))
            {
                Debug.Log("Updating exit " + other.gameObject);
                box.UpdateMaterial(false, box.movingIntoToggle);
            }
        }

        currentObject = null;
    }

    private void ResetPlaceholder(CompletedPuzzleReset message)
    {
        StartCoroutine(WaitSetState(message.toCheckpoint));
    }

    private void TrialAndError()
    {
            currentObject = m_StartObj;
            occupied = true;
    }    
    

    /// <summary>
    /// Waits 0.15 s before reassigning the slot.
    /// </summary>
    private IEnumerator WaitSetState(bool toCheckpoint)
    {
        yield return new WaitForSeconds(.15f);
        SetStateWhenStationary(toCheckpoint);
    }

    public void SetStateWhenStationary(bool toCheckpoint)
    {
        // toCheckpoint picks checkPointObj, otherwise m_StartObj, which Start fills only on toggle
        // slots; if the chosen object is missing, the slot is emptied.
        GameObject setObject = toCheckpoint ? checkPointObj : m_StartObj;
        
        if (setObject)
        {
            currentObject = setObject;
            occupied = true;
        }
        else
        {
            currentObject = null;
            occupied = false;
        }
    }
}
