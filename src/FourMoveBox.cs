/*
 * A box that can move in each of four directions only once tracks the used directions as bits in
 * completedMoves and shows the remaining ones on an arrow face. On a MoveFourDirectionCommand, a
 * player move sets the direction's bit and moves the box, while a command with nonzero duration is
 * an undo replay that clears the bit and moves the box back. Two face objects are kept: during a
 * container rotation the hidden one is posed at its rotated place, and once the rotation completes
 * the two swap roles. Listeners are registered in Awake and are silently skipped if EventManager
 * has not woken yet.
 */
using UnityEngine;
using ExtendedEvents;

public class FourMoveBox : BoxMover
{
    public GameObject ArrowFace;
    /// <summary>
    /// The visible arrow face; m_TempArrowFace is the spare, and ReassignArrowFaces swaps the two.
    /// </summary>
    GameObject m_ArrowFace;
    GameObject m_TempArrowFace;
    Mesh m_ArrowMesh;
    Mesh m_TempArrowMesh;
    Material m_ArrowMaterial;
    Material m_TempArrowMaterial;
    /// <summary>
    /// Directions listed here start as used and stay used after a full reset.
    /// </summary>
    public MoveDirection[] invalidMoves;
    public Color materialColor;
    /// <summary>
    /// Bit (int)direction set means that direction is used; InitArrowFaces also sets bit 4 for a
    /// nonzero linkChannel.
    /// </summary>
    int completedMoves = 0;
    /// <summary>
    /// Bits of invalidMoves, the state a full reset returns to.
    /// </summary>
    int originalMoves = 0;
    int movesAtCheckpoint = 0;
    /// <summary>
    /// Indexes GameManager.instance.fourMoverMeshes. When the container links four-movers, it also
    /// selects which broadcast moves this box follows.
    /// </summary>
    public int linkChannel = 0;

    protected override void Awake()
    {
        base.Awake();

        GetComponent<MeshFilter>().sharedMesh = GameManager.instance.fourMoverMeshes[linkChannel];

        RegisterUsedMoves();
        // The starting mask also serves as the first checkpoint.
        movesAtCheckpoint = completedMoves;

        if (ArrowFace)
        {
            InitArrowFaces();
        }

        RegisterListeners();
    }

    void RegisterListeners()
    {
        EventManager.RegisterListener<MoveFourDirectionCommand>(TryMoveCommand);
        EventManager.RegisterListener<UpdateSingleDirectionFaceMessage>(UpdateFaceArrow);
        EventManager.RegisterListener<ContainerRotationCompleteMessage>(ReassignArrowFaces);
        EventManager.RegisterListener<ResetPuzzleMessage>(ResetMoves);
        EventManager.RegisterListener<ResetFourMoverFace>(OnUseMove);
    }

    /// <summary>
    /// With toCheckpoint, the checkpoint mask is restored. Otherwise each invalid direction's bit
    /// is ORed in; for example, directions with enum values 0 and 2 give 0b101 = 5.
    /// </summary>
    void RegisterUsedMoves(bool toCheckpoint = false)
    {
        
        if (toCheckpoint)
        {
            completedMoves = movesAtCheckpoint;
        }
        else
        {
            foreach (MoveDirection move in invalidMoves)
            {
                // Inspector-marked invalid directions count as already used.
                originalMoves |= (1 << (int)move);
            }

            completedMoves |= originalMoves;
        }
        
    }

    /// <summary>
    /// Clears the mask, rebuilds it, then redraws the face.
    /// </summary>
    public void ResetMoves(bool toCheckpoint)
    {
        completedMoves = 0;
        RegisterUsedMoves(toCheckpoint);
        OnUseMove();
    }

    public void SetCheckpointMoves()
    {
        movesAtCheckpoint = completedMoves;
    }

    void TryMoveCommand(MoveFourDirectionCommand command)
    {
        // Unlinked boxes and undo replays react only to their own ID; linked boxes react to every
        // move on their channel.
        if ((!m_Container.linkFourMovers || command.duration != 0) && gameObject.GetInstanceID() != command.boxID)
        {
            return;
        }

        if (m_Container.linkFourMovers && linkChannel != command.linkChannel)
        {
            return;
        }

        // The direction is classified by its angle to Vector3.up, rounded to whole degrees. 0
        // means Up, 90 means Right or Left by the sign of x, and 180 means Down. Any other angle
        // leaves tempMove at -1, and the command is ignored.
        int tempMove = -1;

        float preAngle = Vector3.Angle(command.direction, Vector3.up);
        preAngle = Mathf.RoundToInt(preAngle);

        float tolerance = .5f;

        if (preAngle > -tolerance && preAngle < tolerance)
        {
            tempMove = (int)MoveDirection.Up;
        }

        else if (preAngle > (90f - tolerance) && preAngle < (90f + tolerance))
        {
            if (command.direction.x > 0)
            {
                tempMove = (int)MoveDirection.Right;
            }
            else
            {
                tempMove = (int)MoveDirection.Left;
            }
        }
        else if (preAngle > (180f - tolerance) && preAngle < (180f + tolerance))
        {
            tempMove = (int)MoveDirection.Down;
        }
        else
        {
            Debug.Log(preAngle + " " + command.direction);
        }

        if (tempMove == -1)
        {
            Debug.Log("4 Mover: tempMove == -1");
            return;
        }

        // Undo replay: the bit is cleared and the box moves against command.direction. This path
        // plays no sound, changes no move count and adds no undo entry.
        if(command.duration != 0)
        {
            completedMoves &= ~(1 << tempMove);
            if (TryMove(-command.direction, command.duration))
            {       
                OnUseMove();
            }
            return;
        }

        // Checks whether the bit is already set. For example, mask 5 with tempMove 2 gives 5 | 4
        // == 5, so the move is refused.
        if (completedMoves == (completedMoves | (1 << (tempMove))))
        {
            Debug.Log("4 Mover: Move used already");
            // An unlinked refused move takes its undo entry off the stack.
            if (!m_Container.linkFourMovers)
            {
                EventManager.PopBadCommand();
            }
            return;
        }

        // The bit is set before TryMove, so it stays set even when the move fails.
        completedMoves |= (1 << tempMove);
        if (TryMove(command.direction, moveDuration))
        {
            if (!m_Container.linkFourMovers)
            {
                LevelManager.moveCount++;
            }
            SoundManager.instance.PlaySingle(SoundManager.instance.moveBox, 1);
            // The inverse entry carries this box's own ID and a nonzero duration, so replaying it
            // takes the undo path and reaches only this box.
            m_Container.AddLinkedFourMove(new MoveFourDirectionCommand(command.direction, gameObject.GetInstanceID(), linkChannel, InputManager.inverseMoveDuration));
            OnUseMove();
        }
        else
        {
            Debug.Log("4 Mover : try move failed");
            if (m_Container.linkFourMovers)
            {
                OnUseMove();
            }
            else
            {
                EventManager.PopBadCommand();
            }
        }
    }

    /// <summary>
    /// Builds the visible face from the current mask, plus a hidden spare with the same mesh and
    /// angle, both placed 0.501 toward -z in front of the box.
    /// </summary>
    void InitArrowFaces()
    {
        if (linkChannel != 0)
        {
            // A nonzero channel adds bit 4 to the mask used for the face lookup.
            completedMoves |= (1 << 4);
        }

        m_ArrowFace = Instantiate(ArrowFace, m_Transform.position + Vector3.back * .501f, Quaternion.identity);
        m_ArrowFace.transform.SetParent(m_Transform);

        FourMoverFaceChangeMap.FaceChangeInfo faceChange = GameManager.instance.faceChangeMap.GetFaceChangeDirections(completedMoves);

        m_ArrowFace.GetComponent<MeshFilter>().sharedMesh = faceChange.faceMesh;
        m_ArrowFace.transform.Rotate(Vector3.back, faceChange.angleToRotate);
        m_ArrowFace.SetActive(true);

        m_TempArrowFace = Instantiate(ArrowFace, m_Transform.position + Vector3.back * .501f, Quaternion.identity);
        m_TempArrowFace.transform.SetParent(m_Transform);
        m_TempArrowFace.GetComponent<MeshFilter>().sharedMesh = faceChange.faceMesh;
        m_TempArrowFace.transform.Rotate(Vector3.back, faceChange.angleToRotate);
        m_TempArrowFace.SetActive(false);
    }

    /// <summary>
    /// Resets each face's rotation to identity before turning it by the mapped angle. The optional
    /// parameter lets this method also serve as the ResetFourMoverFace listener.
    /// </summary>
    void OnUseMove(ResetFourMoverFace message = null)
    {
        if (!ArrowFace)
        {
            return;
        }

        FourMoverFaceChangeMap.FaceChangeInfo faceChange;

        if(linkChannel == 0)
        {
             faceChange = GameManager.instance.faceChangeMap.GetFaceChangeDirections(completedMoves);
        }
        else
        {
             faceChange = GameManager.instance.faceChangeMap.GetFaceChangeDirections(completedMoves | (1 << 4));
        }

        m_ArrowFace.GetComponent<MeshFilter>().sharedMesh = faceChange.faceMesh;
        m_ArrowFace.transform.rotation = Quaternion.identity;
        m_ArrowFace.transform.Rotate(Vector3.back, faceChange.angleToRotate);

        m_TempArrowFace.GetComponent<MeshFilter>().sharedMesh = faceChange.faceMesh;
        m_TempArrowFace.transform.rotation = Quaternion.identity;
        m_TempArrowFace.transform.Rotate(Vector3.back, faceChange.angleToRotate);
    }

    void UpdateFaceArrow(UpdateSingleDirectionFaceMessage message)
    {
        if (!ArrowFace)
        {
            return;
        }

        // Poses the hidden spare where the face will sit after the container turns -angle about
        // rotationAxis, then shows it.
        Transform faceTransform = m_TempArrowFace.transform;
        faceTransform.position = m_Transform.position + 
                                    Quaternion.AngleAxis(-message.angle, message.rotationAxis) * Vector3.back * .501f;

        faceTransform.rotation = Quaternion.AngleAxis(-message.angle, message.rotationAxis);

        FourMoverFaceChangeMap.FaceChangeInfo faceChange = GameManager.instance.faceChangeMap.GetFaceChangeDirections(completedMoves);
        m_TempArrowFace.transform.Rotate(Vector3.back, faceChange.angleToRotate);

        m_TempArrowFace.SetActive(true);
    }

    /// <summary>
    /// Hides and deselects the old visible face and swaps the references, so the posed spare
    /// becomes visible and the old face becomes the spare.
    /// </summary>
    void ReassignArrowFaces(ContainerRotationCompleteMessage message)
    {
        if (m_ArrowFace)
        {
            m_ArrowFace.SetActive(false);
            m_ArrowFace.GetComponent<BoxRenderController>().OnDeselect();
        }
        
        GameObject tempFace = m_ArrowFace;

        if (m_ArrowFace && m_TempArrowFace)
        {
            m_ArrowFace = m_TempArrowFace;
        }

        m_TempArrowFace = tempFace;
    }

    /// <summary>
    /// Restores the mask but does not redraw the visible face; only the spare is posed and shown.
    /// </summary>
    void ResetMoves(ResetPuzzleMessage message)
    {
        if (message.toCheckPoint)
        {
            completedMoves = movesAtCheckpoint;
        }
        else
        {
            completedMoves = originalMoves;
        }

        if (!ArrowFace)
        {
            return;
        }

        Transform faceTransform = m_TempArrowFace.transform;

        if (!faceTransform)
        {
            return;
        }

        if (message.rotationAxis != Vector3.zero)
        {
            faceTransform.position = m_Transform.position +
                                        Quaternion.AngleAxis(message.angle, message.rotationAxis) * Vector3.back * .501f;
            faceTransform.rotation = Quaternion.AngleAxis(message.angle, message.rotationAxis);
        }

        FourMoverFaceChangeMap.FaceChangeInfo faceChange = GameManager.instance.faceChangeMap.GetFaceChangeDirections(completedMoves);
        m_TempArrowFace.transform.Rotate(Vector3.back, faceChange.angleToRotate);
        m_TempArrowFace.SetActive(true);

    }
}
