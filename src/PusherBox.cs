/*
 * Reacts to PushBlockCommand events by pushing this box one cell along +z. In unlinked mode only
 * the box whose instance ID matches the command acts; in linked mode every box on the command's
 * linkChannel acts. A one-unit raycast decides the outcome: an empty placeholder or one holding an
 * inactive toggle block lets the box move, Finish or a non-pushable player fails with a sound, and
 * anything else is asked through IPushBack.TryMoveBack to move first. Each successful push records
 * a reverse SingleMoveCommand on the global stack or the container's linked list.
 */
using ExtendedEvents;
using UnityEngine;

public class PusherBox : BoxMover
{
    /// <summary>
    /// Indexes pusherMeshes for this box's look and, in linked mode, selects which
    /// PushBlockCommands move it.
    /// </summary>
    public int linkChannel;
    public bool toggleBeingPushed;

    protected override void Awake()
    {
        base.Awake();
        RegisterListeners();
    }

    private void RegisterListeners()
    {
        EventManager.RegisterListener<PushBlockCommand>(TryPush);
    }

    void Start()
    {
        GetComponent<MeshFilter>().sharedMesh = GameManager.instance.pusherMeshes[linkChannel];
    }

    void SetColor()
    {
        var meshToChange = GetComponent<MeshFilter>().mesh;
        meshToChange = GameManager.instance.pusherMeshes[linkChannel];
    }


    //Checks if there's a valid position and if so begins moving the box
    //Else throws the command away and plays an error sound
    public void TryPush(PushBlockCommand command)
    {
        // check for with linked channel if the pushers are linked
        if ((!m_Container.allowLinkedPushers && command.ID != gameObject.GetInstanceID())
            || (m_Container.allowLinkedPushers && command.linkChannel != linkChannel))
        {
            return;
        }
        
        if (!gameObject.activeSelf || !gameObject.activeInHierarchy)
        {
            Debug.Log("Pusher not active");
            return;
        }
        
        // A box still moving, or a container still rotating, rejects the command through
        // PopBadCommand.
        if (isMoving || m_Container.isRotating)
        {
            EventManager.PopBadCommand();
            return;
        }

        var hit = new RaycastHit();
        if (Physics.Raycast(m_Transform.position, Vector3.forward, out hit, 1f))
        {
            // If we collide into a placeholder
            if (hit.collider.CompareTag("PlaceHolder"))
            {
                // If we run into an occupied placeholder
                var placeHolder = hit.collider.gameObject.GetComponent<PlaceHolder>();
                if (placeHolder.occupied)
                {
                    // If we run into an an inactive toggleBlock
                    if (placeHolder.currentObject.CompareTag("ToggleBlocker") && !placeHolder.currentObject.GetComponent<ToggleBlock>().activated)
                    {
                        StartCoroutine(MoveBox(m_Transform.position + Vector3.forward, moveDuration));
                        EventManager.AddToStack(new SingleMoveCommand(gameObject.GetInstanceID(), Vector3.back, 0.1f, -1));
                        Debug.Log("Should move into inactive toggle block");
                        return; 
                    }
                    Debug.Log("Error: Should not have casted against placeHolder");
                    return;
                }

                StartCoroutine(MoveBox(m_Transform.position + Vector3.forward, moveDuration));
                // The move sound plays only in unlinked mode.
                if (!m_Container.allowLinkedPushers)
                {
                    SoundManager.instance.PlaySingle(SoundManager.instance.moveBox, 1f);
                    EventManager.AddToStack(new SingleMoveCommand(gameObject.GetInstanceID(), Vector3.back, 0.1f, -1));
                }
                else
                {
                    m_Container.AddLinkedPushCommands(new SingleMoveCommand(gameObject.GetInstanceID(), Vector3.back, 0.1f, -1));
                }
                return;
            }

            // The finish cell cannot be pushed into, and the player can be pushed only when the
            // container sets allowPlayerPush.
            if (hit.collider.CompareTag("Finish") || (hit.collider.CompareTag("Player") && !m_Container.allowPlayerPush))
            {
                SoundManager.instance.PlaySingle(SoundManager.instance.toggleBlockFail, 1f);
                return;
            }

            // If we run into a valid move back, then move back accordingly
            int res = 0;
            // res is the chain length reported by the object hit, e.g. 1 when the player moved
            // into an empty placeholder.
            if ((res = hit.collider.GetComponent<IPushBack>().TryMoveBack(this)) > 0)
            {
                if (m_Container.allowLinkedPushers)
                {
                    StartCoroutine(MoveBox(m_Transform.position + Vector3.forward, moveDuration));
                    m_Container.AddLinkedPushCommands(new SingleMoveCommand(gameObject.GetInstanceID(), Vector3.back, 0.1f, -1));
                }
                else
                {
                    SoundManager.instance.PlaySingle(SoundManager.instance.moveBox, 1f);
                    StartCoroutine(MoveBox(m_Transform.position + Vector3.forward, moveDuration));
                    EventManager.AddToStack(new SingleMoveCommand(gameObject.GetInstanceID(), Vector3.back, 0.1f, -1));
                    // The stack ends up with the chained objects' reverse moves first, then this
                    // box's, then the instruction; with the player example res becomes 2.
                    EventManager.AddToStack(new PushBackInstruction(++res));
                }
            }
            else
            {
                SoundManager.instance.PlaySingle(SoundManager.instance.toggleBlockFail, 1f);
            }
        }
        else
        {
            SoundManager.instance.PlaySingle(SoundManager.instance.toggleBlockFail, 1f);
            // With nothing within one unit, the fail sound plays and LevelManager.moveCount drops
            // by one.
            LevelManager.moveCount--;
        }
    }
}
