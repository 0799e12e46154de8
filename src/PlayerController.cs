/*
 * Moves the player block one grid cell at a time, either on a MovePlayerCommand event or when a
 * pusher box pushes it forward along +z. TryMove rounds the command direction, accepts only up,
 * down, left or right, checks that the target stays inside the container cube, and raycasts one
 * unit for blocking tags. If the move passes, it starts the MovePlayer coroutine. Touching a
 * Finish collider posts SolvedPuzzleMessage, clears the command stack and shrinks the player.
 * TryMoveBack is the chain-push path: it returns a positive chain length or -10 and records a
 * reverse SingleMoveCommand. OnDisable restores the scale captured in Awake.
 */
using ExtendedEvents;
using UnityEngine;

public class PlayerController : BoxMover
{
    /// <summary>
    /// Scale as it was at Awake; OnDisable puts it back so a finish shrink does not carry over when
    /// the object is disabled and enabled again.
    /// </summary>
    private Vector3 m_StartScale;
    public float shrinkDuration = 0.3f;

    protected override void Awake()
    {
        base.Awake();
        m_StartScale = m_Transform.localScale;
        RegisterListeners();
    }

    private void RegisterListeners()
    {
        // Registered once per instance, so every PlayerController hears every MovePlayerCommand;
        // inactive ones drop it at the activity check below.
        EventManager.RegisterListener<MovePlayerCommand>(TryMove);
    }

    private void TryMove(MovePlayerCommand command)
    {
        // An inactive player ignores the command without calling PopBadCommand.
        if (!gameObject.activeSelf || !gameObject.activeInHierarchy)
        {
            return;
        }

        // Commands arriving while the container rotates are rejected through PopBadCommand.
        if (m_Container.isRotating)
        {
            EventManager.PopBadCommand();
            return;
        }

        // A command duration of 0 means use the default moveDuration.
        var currentMoveDuration = moveDuration;
        if (command.duration != 0f)
            currentMoveDuration = command.duration;

        // Make moves discrete
        var dir = new Vector3(Mathf.RoundToInt(command.direction.x), 
                              Mathf.RoundToInt(command.direction.y),
                              Mathf.RoundToInt(command.direction.z));

        // Only the four in-plane unit directions pass. For example, (0.6, -0.2, 0) rounds to (1,
        // 0, 0) and moves right, but (0.6, 0.6, 0) rounds to (1, 1, 0) and returns silently. Any z
        // component is also rejected.
        if (dir != Vector3.up && dir != Vector3.left && dir != Vector3.right && dir != Vector3.down)
        {
            return;
        }

        var targetPosition = dir + m_Transform.position;
        
        // The container is treated as a cube centred on the world origin with side localScale.x.
        // With a scale of 5 the half size is 2.5, so a target x of 2 passes and 3 is rejected.
        var halfContainerSize = m_ContainerTransform.localScale.x / 2f;
        if (Mathf.Abs(targetPosition.x) > halfContainerSize ||
            Mathf.Abs(targetPosition.y) > halfContainerSize ||
            Mathf.Abs(targetPosition.z) > halfContainerSize)
        {
            EventManager.PopBadCommand();
            return;
        }

        // Length 1 reaches only the neighbouring cell, along the rounded direction.
        var hits = Physics.RaycastAll(m_Transform.position, dir, 1f);
        foreach (var hit in hits)
        {
            var hitCollider = hit.collider;
            // Any of these tags within one unit makes the move illegal.
            if (hitCollider.CompareTag("Blocker") || hitCollider.CompareTag("Container") || hitCollider.CompareTag("LinkedMover") || hitCollider.CompareTag("FourMover") || hitCollider.CompareTag("PusherBox"))
            {
                // Illegal move
                EventManager.PopBadCommand();
                return;
            }

            // A ToggleBlocker blocks only while activated; an inactive one is passed through.
            if (hitCollider.CompareTag("ToggleBlocker") && hitCollider.GetComponent<ToggleBlock>().activated)
            {
                // Illegal move
                EventManager.PopBadCommand();
                return;
            }

            // If we collide into the finish, play it
            if (hitCollider.CompareTag("Finish"))
            {
                // After the solve sequence, break stops scanning hits, and the code below still
                // moves the player into the finish cell while it shrinks.
                EventManager.PostMessage(new SolvedPuzzleMessage());
                EventManager.ClearCommandStack();
                StartCoroutine(ShrinkPlayer());
                SoundManager.instance.PlaySingle(SoundManager.instance.puzzleCompletedSound, 1f);
                hitCollider.GetComponent<BoxRenderController>().OnSelect();
                break;
            }
        }

        // Reached only when nothing blocked, whether or not a Finish was hit.
        LevelManager.moveCount++;
        SoundManager.instance.PlaySingle(SoundManager.instance.moveBox, 1f);
        StartCoroutine(MovePlayer(targetPosition, currentMoveDuration));
    }

    /// <summary>
    /// t advances by deltaTime/duration each frame. With duration 0.25, rate is 4, so the move
    /// takes about 15 frames at 60 fps. isMoving stays true until the final snap.
    /// </summary>
    private System.Collections.IEnumerator MovePlayer(Vector3 target, float duration)
    {
        float t = 0f; // Lerp value
        float rate = 1f / duration;
        var startPosition = m_Transform.position;
        isMoving = true;

        while (t < 1f)
        {
            // Interpolate ease
            m_Transform.position = Easing.InterpolateVector(startPosition, target, t, easeType, easeFunc);

            // Increment lerp based on rate of increase and the time between frames
            t += rate * Time.deltaTime;
            yield return null; // Wait until next frame
        }

        // t rarely lands exactly on 1, so the position is snapped to the exact cell.
        m_Transform.position = target;
        isMoving = false;
    }

    private System.Collections.IEnumerator ShrinkPlayer()
    {
        float t = 0;
        float rate = 1f / shrinkDuration;
        var startScale = m_Transform.localScale;
        // Half of whatever scale the player has when the coroutine starts.
        var endScale = startScale * .5f;

        while (t < 1f)
        {
            m_Transform.localScale = Easing.InterpolateVector(startScale, endScale, t, easeType, easeFunc);
            t += rate * Time.deltaTime;

            yield return null;
        }
        yield return null;
    }

    void OnDisable()
    {
        m_Transform.localScale = m_StartScale;
    }

    /// <summary>
    /// Pushes the player one cell along +z on behalf of a PusherBox. It returns -10 when refused
    /// and otherwise the number of pieces moved: 1 when stopping at an empty placeholder or the
    /// finish, result+1 when the next piece moved. For example, player then box then empty
    /// placeholder gives 1 from the box and 2 from the player.
    /// </summary>
    public override int TryMoveBack(PusherBox box)
    {
        if (!gameObject.activeSelf || !gameObject.activeInHierarchy)
        {
            return -10;
        }

        var targetPosition = Vector3.forward + m_Transform.position;

        var halfContainerSize = m_ContainerTransform.localScale.x / 2f;
        if (Mathf.Abs(targetPosition.x) > halfContainerSize ||
            Mathf.Abs(targetPosition.y) > halfContainerSize ||
            Mathf.Abs(targetPosition.z) > halfContainerSize)
        {
            return -10;
        }

        var hit = new RaycastHit();
        // A one-unit ray along +z; if nothing is hit, even an empty placeholder collider, the push
        // is refused.
        if (Physics.Raycast(m_Transform.position, Vector3.forward, out hit, 1f))
        {
            // If we collide into a placeholder
            if (hit.collider.CompareTag("PlaceHolder"))
            {
                // If we run into an occupied placehldoer
                var placeHolder = hit.collider.gameObject.GetComponent<PlaceHolder>();
                if (placeHolder.occupied)
                {
                    Debug.Log("Error: Should not have casted against placeHolder");
                    return -10;
                }

                StartCoroutine(MovePlayer(m_Transform.position + Vector3.forward, moveDuration));
                // In linked-pusher mode the reverse move goes to the container's linked list
                // instead of the global command stack.
                if (!m_Container.allowLinkedPushers)
                {
                    EventManager.AddToStack(new SingleMoveCommand(gameObject.GetInstanceID(), Vector3.back, 0.1f, -1));
                }
                else
                {
                    m_Container.AddLinkedPushCommands(new SingleMoveCommand(gameObject.GetInstanceID(), Vector3.back, 0.1f, -1));
                }
                return 1;
            }

            // If we collide into the finish, play it
            if (hit.collider.CompareTag("Finish"))
            {
                EventManager.PostMessage(new SolvedPuzzleMessage());
                EventManager.ClearCommandStack();
                StartCoroutine(ShrinkPlayer());
                StartCoroutine(MovePlayer(m_Transform.position + Vector3.forward, moveDuration));
                hit.collider.GetComponent<BoxRenderController>().OnSelect();
                return 1;
            }

            // If we run into a valid move back, then move back accordingly
            int result = 0;
            // Any other collider is expected to carry an IPushBack component, which is asked to
            // move further down the chain.
            if ((result = hit.collider.GetComponent<IPushBack>().TryMoveBack(box)) > 0)
            {
                StartCoroutine(MovePlayer(m_Transform.position + Vector3.forward, moveDuration));
                if (!m_Container.allowLinkedPushers)
                {
                    EventManager.AddToStack(new SingleMoveCommand(gameObject.GetInstanceID(), Vector3.back, 0.1f, -1));
                }
                else
                {
                    m_Container.AddLinkedPushCommands(new SingleMoveCommand(gameObject.GetInstanceID(), Vector3.back, 0.1f, -1));
                }

                // Adds one for the player itself.
                return result + 1;
            }
        }

        return -10;
    }
}
