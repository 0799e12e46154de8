using UnityEngine;
using System.Collections;

/// <summary>
/// Moves a box by one unit inside its parent container, checking bounds and what the raycast hits,
/// and takes part in chained push-backs.
/// </summary>
public class BoxMover : MonoBehaviour, IPushBack {
	public enum MoveDirection {Left,Up,Right,Down,Null}	
	
	//protected class used to cache objects found by raycast
	protected class HitCache
	{
		public bool canMove;
		public Collider collider;
		public HitCache(Collider c, bool b)
		{
			canMove = b;
			collider = c;
		}
	}
	//Associated Container
	protected ContainerController m_Container;
	//Cached Transforms	
	protected Transform m_Transform;
	protected Transform m_ContainerTransform;
	
	//Easing configurations
	protected Easing.VectorEasingFunction easeFunc = Easing.VectorEaseInOut;	
	public EasingType easeType = EasingType.Cubic;	
	
	//Animation Configurations
	public float moveDuration = 0.3f;
	
	//Used to check for movement in progress
	public bool isMoving {get; protected set;}
	
	//Used on awake to define references before start is called
	protected virtual void Awake()
	{
		try
		{
			// The box must be a direct child of its container; the bounds checks use the parent's
			// scale.
			m_Container = transform.parent.GetComponent<ContainerController>();
			m_Transform = transform;
			m_ContainerTransform = transform.parent;
		}
		catch (System.NullReferenceException e)
		{
			Debug.Log(e);
		}
		RegisterListeners();
	}
	
	
	//Add listeners for various container events
	void RegisterListeners()
	{
		ExtendedEvents.EventManager.RegisterListener<ExtendedEvents.SingleMoveCommand>(TryMove);
	}
	
	
	//Called when movement is attempted
	public virtual bool TryMove(Vector3 moveDirection, float duration)
	{
		if(!gameObject.activeSelf || !gameObject.activeInHierarchy) return false;
		
		Vector3 checkPosition = moveDirection + m_Transform.position;
		// Assumes the container is a cube centred at the world origin, so a scale of 6 allows
		// coordinates within ±3 on every axis.
		float checkScale = m_ContainerTransform.localScale.x/2;
				
		//Check to see if moving out of bonds
		if(Mathf.Abs(checkPosition.x) > checkScale || Mathf.Abs(checkPosition.y) > checkScale || Mathf.Abs(checkPosition.z) > checkScale){
			return false;}
		
		//Cast ray to check for block
		RaycastHit[] hits;
		// A length of 1.0 covers exactly one cell step, so only the neighbouring cell is checked.
		hits = Physics.RaycastAll(m_Transform.position, moveDirection, 1.0f);
		
		//For each found block, check for obstruction or movement boundaries
		foreach(RaycastHit hit in hits)
		{
			Collider h = hit.collider;
			//If hits a toggle block, block, or another box
			if(hit.collider.CompareTag("ToggleBlocker"))
			{
				//Check if toggle is on and whether the target is either occupied or currently moving into
				if(h.GetComponent<ToggleBlock>().activated || h.GetComponent<PlaceHolder>().occupied) return false;
			}
			else if(h.CompareTag("PlaceHolder"))
			{
				//Check if placeholder already has an occupant, or if some other object is moving into that position
				PlaceHolder holder = h.gameObject.GetComponent<PlaceHolder>();
				if(holder.occupied) return false;
				if(!holder.occupied)
				{
					//Check overlapping toggles that have not yet registered occupied overlap
					foreach(RaycastHit checkHit in hits)
					{
						Collider check = checkHit.collider;
						//Check for toggle box overlap
						if(check.CompareTag("ToggleBlocker") && Vector3.SqrMagnitude(check.transform.position - (m_Transform.position + moveDirection)) <= 0.2 && check.GetComponent<ToggleBlock>().activated) return false;
					}
					// Marked before the animation starts, so another box moving in the same frame
					// sees the cell as taken.
					holder.occupied = true;
					//Begin move coroutine
					StartCoroutine(MoveBox(m_Transform.position + moveDirection, duration));
					return true;
					
				}
				
			}
			else if(h.CompareTag("Blocker") || h.CompareTag("Container") || h.CompareTag("Player") || h.CompareTag("Finish") || h.CompareTag("LinkedMover") || h.CompareTag("PusherBox") || h.CompareTag("FourMover"))
			{
				return false;
			}
			
		}
		//Move the box
		StartCoroutine(MoveBox(m_Transform.position + moveDirection, duration));
		return true;
	}
	
	public void TryMove(ExtendedEvents.SingleMoveCommand command)
	{
		if(gameObject.GetInstanceID() == command.ID) TryMove(command.direction, command.duration);
		
		else return;
	}
	
	//Coroutine to animate movement
	protected IEnumerator MoveBox(Vector3 target, float duration)
	{
		float t = 0;
		// A duration of zero makes the rate infinite, so the box lands on the target after one
		// frame.
		float rate = 1/duration;
		Vector3 startPosition = m_Transform.position;
		isMoving = true;
		while(t<1)
		{
			//Interpolate position using the easing function set.
			m_Transform.position = Easing.InterpolateVector(startPosition,target,t,easeType,easeFunc);
			// t can overshoot 1 on the last frame, so the position is snapped afterwards.
			t += rate*Time.deltaTime;
			yield return null;
		}
		//Ensure final position spot on
		m_Transform.position = target;
		
		if(GetComponent<BoxRenderController>())
		{
			BoxRenderController[] renderers = GetComponentsInChildren<BoxRenderController>(true);
			foreach(BoxRenderController box in renderers)
			{
				// Clears movingInto while keeping the current occupied state, to refresh materials
				// after landing.
				box.UpdateMaterial(box.occupyingToggle,false);
			}
		}
		isMoving = false;
	}
	
	
	/// <summary>
	/// Returns the length of the pushed chain (1 for the last box, plus one per box in front), or
	/// -10 when the chain is blocked.
	/// </summary>
	public virtual int TryMoveBack(PusherBox box)
	{
		//Stop if moving off-container
		//Check for other blocks in the way
		if(!gameObject.activeSelf || !gameObject.activeInHierarchy) return -10;
		
		Vector3 checkPosition = Vector3.forward + m_Transform.position;
		//offset check by half scale to account for halved scale of container side
		float checkScale = m_ContainerTransform.localScale.x/2;
				
		//Check to see if moving out of bonds
		if(Mathf.Abs(checkPosition.x) > checkScale || Mathf.Abs(checkPosition.y) > checkScale || Mathf.Abs(checkPosition.z) > checkScale){
			return -10;}
		
		//Cast ray to check for block
		RaycastHit hit;
		hit = new RaycastHit();
		if(Physics.Raycast(m_Transform.position, Vector3.forward, out hit, 1.0f)){
			if(hit.collider.CompareTag("PlaceHolder"))
			{
				//If chckpoint, move back to corner, return a successful movement
				PlaceHolder p = hit.collider.gameObject.GetComponent<PlaceHolder>();
				if(p.occupied){
					Debug.Log("Error: Should not have cast against placeHolder");
					return -10;
				}
				StartCoroutine(MoveBox(m_Transform.position + Vector3.forward,moveDuration));
				//Move box back after brief delay for new locations to update
				if(!m_Container.allowLinkedPushers){ExtendedEvents.EventManager.AddToStack<ExtendedEvents.SingleMoveCommand>(new ExtendedEvents.SingleMoveCommand(gameObject.GetInstanceID(),Vector3.back,0.1f));}
				else{m_Container.AddLinkedPushCommands(new ExtendedEvents.SingleMoveCommand(gameObject.GetInstanceID(),Vector3.back,0.1f));}
				return 1;
			}
			//If hits finish line
			if(hit.collider.CompareTag("Finish") || (hit.collider.CompareTag("Player") && !m_Container.allowPlayerPush)) return -10;
			//If not a placeholder, but something else
			int recursiveCheck;
			// Asks the collider ahead to move back first; the hit object must implement IPushBack.
			if((recursiveCheck = hit.collider.GetComponent<IPushBack>().TryMoveBack(box)) > 0)
			{
				StartCoroutine(MoveBox(m_Transform.position + Vector3.forward,moveDuration));
				if(m_Container.allowLinkedPushers)
				{m_Container.AddLinkedPushCommands(new ExtendedEvents.SingleMoveCommand(gameObject.GetInstanceID(),Vector3.back,0.1f));}
				else{ExtendedEvents.EventManager.AddToStack<ExtendedEvents.SingleMoveCommand>(new ExtendedEvents.SingleMoveCommand(gameObject.GetInstanceID(),Vector3.back,0.1f));}
				return recursiveCheck+1;
			}
		}
		return -10;
		
	}
}
