/*
 * Runs a puzzle container. It fills a cube grid with placeholder objects, gathers the mover,
 * toggle, exploding and four-mover blocks beneath it, and turns the whole container when a
 * RotateContainerCommand arrives through EventManager. The rotation and reset coroutines hold
 * isRotating true while they run and post ContainerRotationCompleteMessage when they finish. A
 * rotation request is refused while the container, the player or any arrow box is moving.
 * PlainReset snaps blocks back at once, while ExplosionResetPuzzle scatters and returns them with
 * input disabled. Linked moves queued during a frame are flushed onto the EventManager stack in
 * LateUpdate, and each batch counts as one move.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ExtendedEvents;

public class ContainerController : MonoBehaviour {

    public GameObject placeHolder;
    public bool spawnPlaceholders = true;

    private PlayerController m_Player;
    private Transform m_Transform;
    public Quaternion originalRotation;

    private List<BoxMover> moverBoxList;
    private List<GameObject> placeHolders;
    private List<ToggleBlock> toggleBlocks;
    /// <summary>
    /// Unlike the lists created in Awake, this array is only assigned in Start, so PlainReset and
    /// SetCheckpointPosition depend on Start having run.
    /// </summary>
    private FourMoveBox[] fourMoverBlocks;
	private List<PuzzleExplode> explodingBlocks;
	public bool allowPlayerPush = false;
	public bool linkFourMovers = false;
	public bool allowLinkedPushers = false;

	public int linkedMoves = 0;
	/// <summary>
	/// These three lists collect commands during a frame; LateUpdate pushes each non-empty list as
	/// one batch and then clears it.
	/// </summary>
	private List<SingleMoveCommand> linkedMoveCommands = new List<SingleMoveCommand>();
	private List<MoveFourDirectionCommand> linkedFourMovesCommands = new List<MoveFourDirectionCommand> ();
	private List<SingleMoveCommand> linkedPushBackCommands = new List<SingleMoveCommand>();

    // this function will be performed when an object is created
    private void Awake()
    {
                      
		m_Transform = transform;
        // ResetRotationOverTime turns the container back to this rotation captured at creation.
        originalRotation = m_Transform.rotation;
        isRotating = false;

        // The lists are created before InitPlaceHolders so it can add to placeHolders; Start fills
        // the rest.
        moverBoxList = new List<BoxMover>();
        placeHolders = new List<GameObject>();
        toggleBlocks = new List<ToggleBlock>();
		explodingBlocks = new List<PuzzleExplode> ();

        if (spawnPlaceholders == true)
        {
			InitPlaceHolders();
        }
		// The player is found among the children; RotateContainer reads m_Player.isMoving, so a
		// missing player only logs here but leaves that call without a reference.
		m_Player = GetComponentInChildren<PlayerController>();
		if (!m_Player) {
			Debug.Log ("Player reference failed");
		}

        RegisterListeners();

    }

    public bool isRotating
    {
        get;
        private set;
    }


    private void RegisterListeners()
    {
        EventManager.RegisterListener<RotateContainerCommand>(RotateContainer);
        
    }


    private void InitPlaceHolders()
    {
		// The grid side is the x scale cut to an int, and gridSize cubed placeholders are spawned
		// around the container's position. Example: scale 3 gives offset 1, so each axis uses
		// positions -1, 0 and 1, which makes 27 placeholders.
		int gridSize = (int)m_Transform.localScale.x;
		Vector3 offset = Vector3.one * (0.5f * (gridSize - 1));
		for (int i = 0; i < gridSize; i++) {
			for (int j = 0; j < gridSize; j++) {
				for (int k = 0; k < gridSize; k++) {
					GameObject tempHolder = Instantiate(placeHolder,
						new Vector3 (i, j, k) - offset + m_Transform.position, 
						Quaternion.identity);
					tempHolder.transform.SetParent(m_Transform);
					placeHolders.Add(tempHolder);
				}
			}
		}
    }

    private void Start()
    {
		// GetComponentsInChildren with no argument skips inactive children, so only blocks that
		// are active at Start are managed.
		BoxMover[] moverBlocks = GetComponentsInChildren<BoxMover> ();
		foreach(BoxMover o in moverBlocks){
            moverBoxList.Add(o);
        }

        ToggleBlock[] togBlocks = GetComponentsInChildren<ToggleBlock>();
		foreach (ToggleBlock o in togBlocks) {
            toggleBlocks.Add(o);
        }

		PuzzleExplode[] explBlocks = GetComponentsInChildren<PuzzleExplode>();
		foreach (PuzzleExplode o in explBlocks) {
			explodingBlocks.Add (o);
		}

		fourMoverBlocks = GetComponentsInChildren<FourMoveBox> ();

		// Sets up the starting face and completion state, snaps everything to its start, and then
		// records that start as the first checkpoint.
		EventManager.PostMessage<UpdateSingleDirectionFaceMessage>(new UpdateSingleDirectionFaceMessage(Vector3.back, 0f));
		EventManager.PostMessage<ContainerRotationCompleteMessage>(new ContainerRotationCompleteMessage());
		PlainReset (false);
		SetCheckpointPosition ();
    }

    /// <summary>
    /// Sets one bit for each link channel that has an occupied toggle block, and wraps channels mod
    /// 32 so channel 33 shares bit 1 with channel 1. Example: channels 0 and 3 occupied gives
    /// binary 1001, which is 9.
    /// </summary>
    public int CheckToggleBoxOccupied()
    {
        int occupancyBits = 0;
        foreach (ToggleBlock t in toggleBlocks)
        {
            if (t.GetComponent<PlaceHolder>().occupied)
            {
                occupancyBits = occupancyBits | (1 << (t.linkChannel % 32));
            }
        }

        return occupancyBits;
    }

    /// <summary>
    /// Returns true at the first moving mover, and false when the list is empty.
    /// </summary>
    public bool CheckArrowBoxMoving()
    {
        foreach (BoxMover t in moverBoxList)
        {
            if (t.isMoving)
            {
                return true;
            }
        }

        return false;
    }

	/// <summary>
	/// Stores each block's current state so that a later reset with toCheckpoint true returns to
	/// it.
	/// </summary>
	public void SetCheckpointPosition(){
		foreach (PuzzleExplode o in explodingBlocks) {
			o.SetCheckpointPosition ();
		}
		foreach (FourMoveBox o in fourMoverBlocks) {
			o.SetCheckpointMoves ();
		}
		foreach (ToggleBlock o in toggleBlocks) {
			o.SetCheckpointState ();
		}
	}


    public void RotateContainer(RotateContainerCommand command)
    {
        // A refused request is popped with EventManager.PopBadCommand, but the inactive-object
        // check below returns without popping.
        if (isRotating || m_Player.isMoving || CheckArrowBoxMoving())
        {
			Debug.Log("Popped bad command on: " + gameObject + "\n Container isRotating" + isRotating
			          + "\n player in moving " + m_Player.isMoving);
			EventManager.PopBadCommand();
            return;
        }
		if (!gameObject.activeSelf || !gameObject.activeInHierarchy) {
			return;
		}

        float duration = rotationDuration;
        // A command duration of zero keeps the default rotationDuration of 0.52 seconds.
        if (command.duration != 0f)
        {
            duration = command.duration;
        }

		SoundManager.instance.PlaySingle (SoundManager.instance.containerRotate, 1.0f);
		
		StartCoroutine(SmoothRotate(command.rotationAxis, command.angle, duration));
    }


	public EasingType easeType = EasingType.Sin;
	private Easing.EasingFunction easeFunc = Easing.EaseInOut;
	private float rotationDuration = 0.52f;

	private IEnumerator SmoothRotate(Vector3 axis, float angle, float duration)
	{
		float t = 0f;
		// With rate = 1/duration, t reaches 1 after duration seconds of frame time.
		float rate = (1f/duration);

		isRotating = true;

		float lastAngle = 0f;
		float tempAngle = 0f;
		// midpoint is the eased angle at t = 0.55, where the bounce phase takes over.
		float midpoint = Easing.InterpolateFloat (0f, angle, 0.55f, easeType, easeFunc);

		// ContainerLightController receives this message and turns its own transform by the full
		// angle at once.
		EventManager.PostMessage<UpdateSingleDirectionFaceMessage >(new UpdateSingleDirectionFaceMessage(axis, angle));

		while( t < 1f) {

			// Until t reaches 0.55 the configured ease runs from 0 to angle; after that a bounce
			// ease runs from midpoint to angle.
			if (t < 0.55f) {
				tempAngle = Easing.InterpolateFloat(0f, angle, t, easeType, easeFunc);
			} else {
				tempAngle = Easing.InterpolateFloat(midpoint, angle, t, EasingType.Bounce, Easing.EaseInFloat, 3, 3);
			}	
			// Only the change since the last frame is applied, about the world origin, so the
			// total turn equals the latest eased angle.
			m_Transform.RotateAround(Vector3.zero, axis, tempAngle - lastAngle);
			lastAngle = tempAngle;
			t += rate * Time.deltaTime;
			yield return null;
		}

		// The loop ends once t passes 1, so the last eased value can fall short; the remainder is
		// added so the total turn is exactly angle.
		if (lastAngle != angle) {
			m_Transform.RotateAround(Vector3.zero, axis, (angle - lastAngle));
		}

		isRotating = false;
        EventManager.PostMessage<ContainerRotationCompleteMessage>(new ContainerRotationCompleteMessage());
        foreach(ToggleBlock box in toggleBlocks){
			box.ResetToggleBlock();

        }

	}

	/// <summary>
	/// Input stays disabled from here until the very end, covering the explode wait, the return and
	/// the toggle block resets.
	/// </summary>
	public IEnumerator ExplosionResetPuzzle(bool toCheckpoint){
		EventManager.PostMessage<ResetContainerMessage>(new ResetContainerMessage());
		foreach(ToggleBlock box in toggleBlocks){
			box.ResetToggleBlock(toCheckpoint);
		}
		EventManager.PostMessage<InputControlAllowedMessage> (new InputControlAllowedMessage (false));

		// Each yield waits for the fixed timers inside the helper, so the return starts only after
		// the 0.7-second explode wait.
		yield return StartCoroutine (ExplodePuzzle ());
		yield return StartCoroutine (ReturnPuzzle (toCheckpoint));

		foreach(ToggleBlock box in toggleBlocks){
			box.ResetToggleBlock();
		}

		EventManager.PostMessage<CompletedPuzzleReset>(new CompletedPuzzleReset(toCheckpoint));

		foreach(ToggleBlock box in toggleBlocks){
			box.ResetToggleBlockEnd(toCheckpoint);
		}

		EventManager.PostMessage<UpdateSingleDirectionFaceMessage>(new UpdateSingleDirectionFaceMessage(Vector3.back, 0f));
		EventManager.PostMessage<ContainerRotationCompleteMessage>(new ContainerRotationCompleteMessage());


		EventManager.PostMessage<InputControlAllowedMessage> (new InputControlAllowedMessage (true));
	}

	public void PlainReset(bool toCheckPoint){

		foreach (ToggleBlock o in toggleBlocks) {
			// Toggle block colliders stay off while the other blocks and placeholders reset, and
			// come back on just before the toggle blocks set their own state.
			o.GetComponent<BoxCollider> ().enabled = false;
		}

		foreach (PuzzleExplode o in explodingBlocks) {
			o.BackToStartInstant (toCheckPoint);
		}

		foreach (FourMoveBox o in fourMoverBlocks) {
			o.ResetMoves (toCheckPoint);
		}

		foreach (GameObject g in placeHolders) {
			g.GetComponent<PlaceHolder> ().SetStateWhenStationary (toCheckPoint);
		}
        
        EventManager.PostMessage<UpdateSingleDirectionFaceMessage>(new UpdateSingleDirectionFaceMessage(Vector3.back, 0f));

		foreach (ToggleBlock o in toggleBlocks) {
			o.GetComponent<BoxCollider> ().enabled = true;
			o.SetStateWhenStationary(toCheckPoint);
			// A NullReferenceException here, such as from a block with no BoxRenderController, is
			// caught so the remaining toggle blocks are still reset.
			try{
				o.GetComponent<BoxRenderController>().OnDeselect(true);
			} catch(System.NullReferenceException) {}
		}
	}

	private IEnumerator ExplodePuzzle(){

		foreach(PuzzleExplode block in explodingBlocks){
			// All explosions start at the same time; the wait is a fixed 0.7 seconds and does not
			// track when they finish.
			StartCoroutine(block.ExplodePuzzle());
		}

		yield return new WaitForSeconds (0.7f);
	}
	private IEnumerator ReturnPuzzle(bool toCheckPoint = false){
		
		foreach(PuzzleExplode block in explodingBlocks){
			StartCoroutine( block.BackToStartPos (toCheckPoint));

		}

		yield return new WaitForSeconds (0.12f);

		// After the block returns have run for 0.12 seconds, PlainReset snaps every block to its
		// final reset state.
		PlainReset (toCheckPoint);

	}
    

    

    public IEnumerator ResetRotationOverTime(float duration, bool toCheckpoint)
    {
		float t = 0f;
		float rate = 1.0f/duration;

		isRotating = true;

		Quaternion start = m_Transform.rotation;

        Vector3 axis = new Vector3();
        float angle = 0f;
        // ResetPuzzleMessage carries the current angle and axis, and is posted only when
        // ToAngleAxis gives a nonzero axis.
        m_Transform.rotation.ToAngleAxis(out angle, out axis);
        if (axis != Vector3.zero)
        {
            EventManager.PostMessage<ResetPuzzleMessage>(new ResetPuzzleMessage(axis, angle, toCheckpoint));
        }

        while (t < 1f)
        {
            m_Transform.rotation = Quaternion.Slerp(start, originalRotation, t);
            t += rate * Time.deltaTime;
            yield return null;
        }

        // The slerp loop stops before t reaches exactly 1, so the rotation is set to the target
        // directly.
        m_Transform.rotation = originalRotation;
        isRotating = false;
        EventManager.PostMessage<ContainerRotationCompleteMessage>(new ContainerRotationCompleteMessage());
        EventManager.PostMessage<ResetFourMoverFace>(new ResetFourMoverFace());

    }


	void LateUpdate(){
		// Example: three linked single moves in one frame push three SingleMoveCommands, then
		// MoveLinkedInstruction(3), and raise moveCount by 1.
		if (linkedMoveCommands.Count > 0) {
			
			foreach (SingleMoveCommand cmd in linkedMoveCommands) {
				EventManager.AddToStack<SingleMoveCommand>(cmd);
			}
			LevelManager.moveCount ++;
			EventManager.AddToStack<MoveLinkedInstruction>(new MoveLinkedInstruction (linkedMoveCommands.Count));

            linkedMoveCommands.Clear();
        }

		// When linkFourMovers or allowLinkedPushers is false, those lists are neither pushed nor
		// cleared, so their commands pile up.
		if (linkedFourMovesCommands.Count > 0 && linkFourMovers) {
			foreach (MoveFourDirectionCommand cmd in linkedFourMovesCommands) {
				EventManager.AddToStack<MoveFourDirectionCommand>(cmd);
			}
			LevelManager.moveCount ++;
			EventManager.AddToStack<MoveLinkedFourInstruction>(new MoveLinkedFourInstruction (linkedFourMovesCommands.Count));
			linkedFourMovesCommands.Clear ();
		}

		if (linkedPushBackCommands.Count > 0 && allowLinkedPushers) {
			foreach(SingleMoveCommand cmd in linkedPushBackCommands){
				EventManager.AddToStack<SingleMoveCommand>(cmd);
			}
			LevelManager.moveCount ++;
			EventManager.AddToStack<LinkedPushBackInstruction>(new LinkedPushBackInstruction(linkedPushBackCommands.Count));
			linkedPushBackCommands.Clear ();
		}
    }
	/// <summary>
	/// Callers queue commands here during the frame, and LateUpdate pushes them.
	/// </summary>
	public void AddLinkedMove(SingleMoveCommand move){
        linkedMoveCommands.Add(move);
    }

    public void AddLinkedFourMove(MoveFourDirectionCommand move) {
        linkedFourMovesCommands.Add(move);
    }

    public void AddLinkedPushCommands(SingleMoveCommand instruction){
        linkedPushBackCommands.Add(instruction);
    }
}
