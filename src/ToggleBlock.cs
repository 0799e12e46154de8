/*
 * A movable box that switches between an active and a deactivated state when a ToggleBlockCommand
 * arrives on its link channel. If the container reports that channel as occupied, the switch is
 * refused with a camera shake, a fail sound and a red emission flash. The state shows through
 * scale and material, and only active blocks can be pushed back. Reset methods restore either the
 * checkpoint state stored by SetCheckpointState or the inspector state, and can also restore the
 * placeholder's occupant.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public class ToggleBlock : BoxMover
{
    public bool activated;
    bool m_InitialState;
	public int linkChannel;

    private Vector3 m_OriginalScale;
    private Vector3 m_ShrinkScale;

    private PlaceHolder m_placeHolder;

    private Mesh m_Mesh;

    private Material m_BoxMaterial;
    private Material m_ActiveMaterial;
    private Material m_DeactivatedMaterial;
    private Color m_ActiveColor;
    public bool checkpointActivated;

    //Flash Red Vars
    float flashDuration = 1.1f;
    public int flashCycles = 2;

	protected override void Awake ()
	{
        base.Awake();
        // The inspector value serves as both the initial state and the first checkpoint state.
        m_InitialState = activated;
        checkpointActivated = activated;
		m_Transform = transform;
        m_OriginalScale = m_Transform.localScale;
        // Inactive blocks are shrunk by .01 on each axis.
        m_ShrinkScale = m_OriginalScale - new Vector3(.01f, .01f, .01f);
        m_placeHolder = GetComponent<PlaceHolder>();
        // linkChannel indexes toggleMeshes, so all blocks on a channel share a mesh and the
        // channel must lie within that array.
        GetComponent<MeshFilter>().sharedMesh = GameManager.instance.toggleMeshes[linkChannel];
        m_BoxMaterial = GetComponent<MeshRenderer>().material;
        
        m_ActiveMaterial = GameManager.instance.atlasMaterials[0];
        m_DeactivatedMaterial = GameManager.instance.atlasMaterials[1];
        ToggleAppearance();
        m_Container = transform.parent.GetComponent<ContainerController>();
        
        // Every block hears every command; ToggleActive filters them by channel.
        RegisterListeners();

	}

    void RegisterListeners() {
        ExtendedEvents.EventManager.RegisterListener<ExtendedEvents.ToggleBlockCommand>(ToggleActive);
        ExtendedEvents.EventManager.RegisterListener<ExtendedEvents.ResetFourMoverFace>(ResetBox);
    }

    void Start(){

    }

    public void ToggleActive(ExtendedEvents.ToggleBlockCommand command){
        // Inactive objects ignore commands.
        if (!gameObject.activeInHierarchy){
            return;
        }
        if (command.linkChannel != linkChannel){
            return;
        }
        int occupied = m_Container.CheckToggleBoxOccupied();
        // True exactly when bit linkChannel is set. With channel 2 and occupied 0b0101, OR-ing in
        // 0b0100 leaves 0b0101, so the toggle is refused; with 0b0001 the result 0b0101 differs,
        // so the block toggles.
        if (occupied == (occupied | 1 << linkChannel)){
            ExtendedEvents.EventManager.PostMessage(new ExtendedEvents.ShakeCameraMessage(.15f, .2f, -1, false,false));
            SoundManager.instance.PlaySingle(SoundManager.instance.toggleBlockFail);
            StartCoroutine(FlashRed(flashDuration, flashCycles));
            return;
        }
        activated = !activated;
        SoundManager.instance.PlaySingle(SoundManager.instance.toggleBlockSuccess);
        ToggleAppearance();
    }

    void ToggleAppearance(){
        if (activated){
            m_Transform.localScale = m_OriginalScale;
            try {
                m_BoxMaterial = m_ActiveMaterial;
                GetComponent<MeshRenderer>().sharedMaterial = m_ActiveMaterial;
            } catch (System.Exception e) {
                Debug.Log("Error setting deselected color: " + e);
                
            }
        } else {
            m_Transform.localScale = m_ShrinkScale;
            GetComponent<MeshRenderer>().sharedMaterial = m_DeactivatedMaterial;
        }
    }

    public override int TryMoveBack(PusherBox box){
        // Deactivated blocks cannot be pushed back and report -10; a positive result from the base
        // move marks the pusher as pushing a toggle.
        if (activated){
            int moveResult = base.TryMoveBack(box);
            if (moveResult > 0) box.toggleBeingPushed = true;
            return moveResult;
        }
        else{
            return -10;
        }
    }

    /// <summary>
    /// Shows the checkpoint or initial state, then leaves activated true.
    /// </summary>
    public void ResetToggleBlock(bool toCheckPoint){
        activated = (toCheckPoint) ? checkpointActivated : m_InitialState;
        ToggleAppearance();
        activated = true;
    }
    

    public void ResetToggleBlockEnd(bool toCheckpoint){
        activated = (toCheckpoint) ? checkpointActivated : m_InitialState;
        ToggleAppearance();
        // The placeholder is restored after .13 seconds rather than at once.
        StartCoroutine(TimedInvokeReset(.13f, toCheckpoint));
    }

    IEnumerator TimedInvokeReset(float waitTime, bool toCheckpoint){
        yield return new WaitForSeconds(waitTime);
        SetStateWhenStationary(toCheckpoint);
    }

    public void SetStateWhenStationary(bool toCheckpoint){
        
        activated = (toCheckpoint) ? checkpointActivated : m_InitialState;
        ToggleAppearance();
        // Chooses which object the placeholder should hold; if there is none, the placeholder is
        // marked empty.
        GameObject holderObj = (toCheckpoint) ? m_placeHolder.checkPointObj : m_placeHolder.m_StartObj;
        if (holderObj){
            m_placeHolder.currentObject = holderObj;
            m_placeHolder.occupied = true;
        }
        else{
            m_placeHolder.currentObject = null;
            m_placeHolder.occupied = false;
        }
    }

	public IEnumerator ResetToggleBlock()
	{
		// Disables the collider for 0.08 seconds.
		GetComponent<BoxCollider>().enabled = false;
        yield return new WaitForSeconds(0.08f);
        GetComponent<BoxCollider>().enabled = true;
	}

    /// <summary>
    /// Splits duration into equal cycles; with the defaults of 1.1 and 2, each cycle lasts .55
    /// seconds. Within a cycle the emission rises from white to red over the first half and falls
    /// back over the second.
    /// </summary>
    IEnumerator FlashRed(float duration, int cycles){
        Color startColor = Color.white;
        Color target;
        if (activated) {
            // Active blocks get a stronger red channel.
            target = new Color(1.2f, .1f, .1f);
        } else {
            target = new Color(1f, .1f, .1f);
        }
        float t = 0f;
        float cycleDuration = duration / cycles;
        float rate = 1f / cycleDuration;
        int completedCycles = 0;

        while (completedCycles < cycles){
            while (t < 1f){
                if (t < .5f){
                    m_BoxMaterial.SetColor("_EmissionColor",Color.Lerp(startColor, target, t * 2f));
                    t+=rate * Time.deltaTime;
                    
                } else {
                    m_BoxMaterial.SetColor("_EmissionColor",Color.Lerp(target, startColor, (t - .5f) * 2f));
                    t += rate * Time.deltaTime;
                }
                yield return null;
            }
            m_BoxMaterial.SetColor("_EmissionColor", startColor);
            completedCycles++;
            t = 0f;
            yield return null;
        }

        // Reapplies the material for the current state after the flash.
        ToggleAppearance();
        yield return null;
    }

    void ResetBox(ExtendedEvents.ResetFourMoverFace message){
        // Switches the collider off and straight back on whenever a ResetFourMoverFace message
        // arrives.
        GetComponent<Collider>().enabled = false;
        GetComponent<Collider>().enabled = true;
    }

    public void SetCheckpointState(){
        // Captures the current state for later resets to the checkpoint.
        checkpointActivated = activated;
    }
}
