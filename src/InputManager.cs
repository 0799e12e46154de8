/*
 * Turns touch, mouse and direction-button input into game commands queued through EventManager. In
 * each frame Update first lets HandleContainerRotation act on a swipe or direction button; a
 * rotation ends the frame, so the same release is not also read as a tap. Otherwise the tap is
 * raycast: with no Player or FourMover in focus SelectBlock selects or triggers what it hits, and
 * with one in focus SelectMove moves it to a neighbouring cell. Move and rotate commands also push
 * an inverse onto the stack, and event messages switch the whole object on and off.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using ExtendedEvents;

public class InputManager : MonoBehaviour
{
    public GameObject inFocusObject;
    public Camera mainCamera;
    LevelManager m_LevelManager;
    public LayerMask ignoreRaycast, placeHolders;

    /// <summary>
    /// Compared with the squared drag length, so 100 means a swipe must cover at least 10 pixels to
    /// count.
    /// </summary>
    public float dragTolerance = 100;

    public float stationaryTime = 0.03f;

    Touch m_PreviousTouch;
    /// <summary>
    /// Set when a touch begins and read when it ends; it starts at (-1,-1).
    /// </summary>
    Vector2 touchOrigin = -Vector2.one;

    /// <summary>
    /// Duration given to the undo commands for rotations and moves.
    /// </summary>
    public static float inverseMoveDuration = 0.2f;

    Regulator m_HandleTouchInputRegulator;

    // Use this for initialization
    void Awake()
    {
        mainCamera = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<Camera>();

        try
        {
            // A missing LevelManager is let through here, but the FourMover and PusherBox paths
            // below use it.
            m_LevelManager = GameObject.Find("LevelManager").GetComponent<LevelManager>();
        }
        catch (NullReferenceException) { }

        m_HandleTouchInputRegulator = GetComponent<Regulator>();
        m_HandleTouchInputRegulator.StartTimer();

        // Listeners are registered before the object turns itself off, because only the
        // AllowControl messages turn input back on.
        RegisterListeners();
        gameObject.SetActive(false);
    }

    void OnEnable()
    {
        m_HandleTouchInputRegulator.StartTimer();
    }

    void RegisterListeners()
    {
        EventManager.RegisterListener<BeginPlayMessage>(AllowControl);
        EventManager.RegisterListener<InputControlAllowedMessage>(AllowControl);
    }

    public void AllowControl(BeginPlayMessage message)
    {
        gameObject.SetActive(true);
    }

    public void AllowControl(InputControlAllowedMessage message)
    {
        // Unlike BeginPlayMessage, this message can also switch input off.
        gameObject.SetActive(message.allowControl);
    }

    void Update()
    {
        //Give short cut to rmove confusion bug
        if (HandleContainerRotation())
            return;

        // Mouse clicks are read only when no touch is active.
        if (Input.touchSupported && Input.touchCount > 0)
        {
            Touch touchInput = Input.touches[0];

            // Moving frames are skipped, and for any phase but Ended GetInputPosition casts from
            // (-1,-1) rather than the finger position.
            if (touchInput.phase == TouchPhase.Moved)
                return;

            Ray touchRay = GetInputPosition();

            // While a Player or FourMover has focus, every tap is a move target, so tapping
            // another block does not switch focus; focus clears after a move or a rotation.
            if (inFocusObject && (inFocusObject.CompareTag("Player") || inFocusObject.CompareTag("FourMover")))
			{
                SelectMove(touchRay);
			}
            else
			{
                SelectBlock(touchRay);
			}

			m_PreviousTouch = Input.touches[0];
        }
        else if (Input.GetMouseButtonDown(0))
        {
            Ray touchRay = GetInputPosition();

            if (inFocusObject && (inFocusObject.CompareTag("Player") || inFocusObject.CompareTag("FourMover")))
            {
                SelectMove(touchRay);
            }
            else
            {
                SelectBlock(touchRay);
            }
        }
    }

    private bool HandleContainerRotation()
    {
        bool rotated = false;
        Vector3 axis = Vector3.zero;
        float rotationAmount = 0.0f;

        if (Input.touchSupported && Input.touchCount > 0)
        {
            Touch touchInput = Input.touches[0];

            if (touchInput.phase == TouchPhase.Began)
            {
                touchOrigin = touchInput.position;
            }
            else if (touchInput.phase == TouchPhase.Ended)
            {
                Vector2 touchEnd = touchInput.position;
                Vector2 touchDistance = touchEnd - touchOrigin;

                if (Vector2.SqrMagnitude(touchDistance) < dragTolerance)
                    return false;

                float x = touchDistance.x;
                float y = touchDistance.y;

                // The dominant axis decides the turn: a drag of (30, -5) has squared length 925,
                // which is above the tolerance, and |x| > |y| with x > 0, so the container turns
                // -90° about up.
                if (Mathf.Abs(x) > Mathf.Abs(y))
                {
                    if (x > 0)
                    {
                        axis = Vector3.up;
                        rotationAmount = -90f;
                        rotated = true;
                    }
                    else
                    {
                        axis = Vector3.up;
                        rotationAmount = 90f;
                        rotated = true;
                    }
                }
                else
                {
                    if (y > 0)
                    {
                        axis = Vector3.right;
                        rotationAmount = 90f;
                        rotated = true;
                    }
                    else
                    {
                        axis = Vector3.right;
                        rotationAmount = -90f;
                        rotated = true;
                    }
                }
            }
        }
        else if (Input.GetButtonDown("Up"))
        {
            // Buttons are checked in the order Up, Down, Right, Left, and only the first one
            // pressed counts in a frame.
            axis = Vector3.right;
            rotationAmount = -90f;
            rotated = true;
        }
        else if (Input.GetButtonDown("Down"))
        {
            axis = Vector3.right;
            rotationAmount = 90f;
            rotated = true;
        }
        else if (Input.GetButtonDown("Right"))
        {
            axis = Vector3.up;
            rotationAmount = 90f;
            rotated = true;
        }
        else if (Input.GetButtonDown("Left"))
        {
            axis = Vector3.up;
            rotationAmount = -90f;
            rotated = true;
        }

        if (rotated)
        {
            // Focus is dropped first; the forward rotation is queued and its opposite is stacked,
            // so -90 about up stacks +90 about up.
            DeselectObject();
            EventManager.QueueEvent(new RotateContainerCommand(axis, rotationAmount));
            EventManager.AddToStack(new RotateContainerCommand(axis, -rotationAmount, inverseMoveDuration));

            return true;
        }

        return false;
    }

    Ray GetInputPosition()
    {
        Vector3 touchPos = -Vector3.one;

        if (Input.touchSupported && Input.touchCount > 0)
        {
            Touch touchInput = Input.touches[0];

            if (touchInput.phase == TouchPhase.Ended)
            {
                touchPos = touchInput.position;
            }
        }
        else
        {
            touchPos = Input.mousePosition;
        }

        return mainCamera.ScreenPointToRay(touchPos);
    }

    void SelectMove(Ray toBoxRay)
    {
        RaycastHit hit = new RaycastHit();

        // Placeholder layers are not masked out here, unlike in SelectBlock, so objects on them
        // can be hit as targets.
        if (Physics.Raycast(toBoxRay, out hit, 20, ~ignoreRaycast))
        {
            Transform hitObject = hit.collider.transform;

            Vector3 diff = hitObject.position - inFocusObject.transform.position;

            //Make sure player doesn't try to move in a direction that will take it outside of the container
            if(diff == Vector3.back) //Container is yet to scale up
                return;
            
            float sqrMag = Vector3.SqrMagnitude(diff);

            // The target must be about one unit away, with ±0.02 on the squared length for float
            // drift; a diagonal hit (squared length 2) is rejected and focus stays.
            if (sqrMag > 0.98f && sqrMag < 1.02f)
            {
                if (inFocusObject.CompareTag("Player"))
                {
                    EventManager.QueueEvent(new MovePlayerCommand(diff));
                    EventManager.AddToStack(new MovePlayerCommand(-diff, inverseMoveDuration));

                    DeselectObject();
                }
                else if (inFocusObject.CompareTag("FourMover"))
                {
                    EventManager.QueueEvent(new MoveFourDirectionCommand(diff,
                        inFocusObject.GetInstanceID(),
                        inFocusObject.GetComponent<FourMoveBox>().linkChannel));

                    // The undo entry is pushed only when the container does not link four movers,
                    // and it carries channel -1 instead of the block's link channel.
                    if (!m_LevelManager.currentContainer.GetComponent<ContainerController>().linkFourMovers)
                        EventManager.AddToStack(new MoveFourDirectionCommand(diff,
                            inFocusObject.GetInstanceID(), -1, inverseMoveDuration));

                    DeselectObject();
                }
            }
        }
    }

    bool SelectBlock(Ray toBoxRay)
    {
        RaycastHit hit = new RaycastHit();

        if (Physics.Raycast(toBoxRay, out hit, 20, ~(ignoreRaycast | placeHolders)))
        {
            Collider hitCollider = hit.collider;

			if (hitCollider.CompareTag("Player") || hitCollider.CompareTag("FourMover"))
			{
				SelectObject(hitCollider.gameObject);

                return true;
			}
			else if (hitCollider.CompareTag("Blocker"))
			{ 
				return false;
			}
            else if (hitCollider.CompareTag("ToggleBlocker"))
            {
                // Each tap on a toggle counts a move and pushes the same command as its undo
                // entry.
                LevelManager.moveCount++;

                SelectObject(hitCollider.gameObject);
                EventManager.QueueEvent(new ToggleBlockCommand(hitCollider.GetComponent<ToggleBlock>().linkChannel));
                EventManager.AddToStack(new ToggleBlockCommand(hitCollider.GetComponent<ToggleBlock>().linkChannel));

                return true;
            }

            else if (hitCollider.CompareTag("PusherBox"))
            {
                // The first tap on a pusher selects it, and a second tap on the focused pusher
                // queues PushBlockCommand with no undo entry; with linked pushers allowed no move
                // is counted and only the move sound plays.
                if(hitCollider.gameObject == inFocusObject)
                {
                    if (!m_LevelManager.currentContainer.GetComponent<ContainerController>().allowLinkedPushers)
                        LevelManager.moveCount++;
                    else
                        SoundManager.instance.PlaySingle(SoundManager.instance.moveBox);

                    EventManager.QueueEvent(new PushBlockCommand(inFocusObject.GetInstanceID(), inFocusObject.GetComponent<PusherBox>().linkChannel));
                    DeselectObject();

                    return true;
                }
                else
                {
                    SelectObject(hitCollider.gameObject);
                }
            }
            else if (hitCollider.CompareTag("LinkedMover"))
            {
                // Same two-tap pattern: the second tap queues MoveLinkedCommand on the box's link
                // channel and returns false.
                if (hitCollider.gameObject == inFocusObject)
                {
                    int channel = hitCollider.GetComponent<ArrowBoxMover>().linkChannel;

                    SoundManager.instance.PlaySingle(SoundManager.instance.moveBox);

                    EventManager.QueueEvent(new MoveLinkedCommand(channel));

                    DeselectObject();
                    return false;
                }
                else
                {
                    SelectObject(hitCollider.gameObject);

                    return true;
                }

            }
        }
        else
        {
            return false;
        }

        return false;
    }

    void SelectObject(GameObject selected)
    {
        // The old focus is deselected first, so its ISelectable children get OnDeselect before the
        // new object gets OnSelect.
        if (inFocusObject)
            DeselectObject();

        inFocusObject = selected;

        EventManager.PostMessage(new SelectObjectMessage(inFocusObject));

        if (!inFocusObject.GetComponent<ToggleBlock>())
            SoundManager.instance.PlaySingle(SoundManager.instance.selectBox);

        try
        {
            // Calls OnSelect on each ISelectable on the object and its children; errors are
            // logged, not rethrown.
            foreach (ISelectable i in inFocusObject.GetComponentsInChildren<ISelectable>())
                i.OnSelect();
        }
        catch (Exception selectionException)
        {
            Debug.Log("Error. Could not find ISelectable: " + selectionException);
        }
    }

    void DeselectObject()
    {
        // Errors are swallowed, so a call with nothing focused just clears inFocusObject.
        try
        {
            foreach (ISelectable i in inFocusObject.GetComponentsInChildren<ISelectable>())
                i.OnDeselect();
        }
        catch { }
        
        inFocusObject = null;
    }
}
