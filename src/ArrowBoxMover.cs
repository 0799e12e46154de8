/*
 * Moves a box one step along a fixed direction when a linked-move command on its channel arrives,
 * and shows an arrow face behind it. Awake derives the move vector from moveDirectionKey, and also
 * the face prefab when none is assigned. It then builds a visible face and a hidden temp face.
 * During container rotation the temp face is posed by angle, and on completion the two swap roles.
 */
using UnityEngine;
using System;


public class ArrowBoxMover : BoxMover 
{
	/// <summary>
	/// If left empty, Awake fills it from GameManager.arrowFaceObjects according to the direction.
	/// </summary>
	public GameObject kArrowFace;
	GameObject m_ArrowFace;
	GameObject m_TempArrowFace;
	ArrowFace m_ArrowComponent;
	ArrowFace m_TempArrowComponent;
	
	/// <summary>
	/// Null leaves m_MoveDirection at its zero default.
	/// </summary>
	public MoveDirection moveDirectionKey;
	
	protected Vector3 m_MoveDirection;
	public Material boxMaterial;
	private Color m_ChannelColor;
	
	
	public int linkChannel;
	
	protected override void Awake()
	{
		// Must run first: it caches m_Transform and m_Container, which InitArrowFaces and
		// TryBoxMove use.
		base.Awake();
		AssignDirectionFromKey();
		SetColor();
		if(!kArrowFace){
			GetArrowFace();
		}
		InitArrowFaces();
		RegisterListeners();
	}
	
	void Start() 
	{
	
	}
	
	//Add listeners for various container events
	void RegisterListeners()
	{
		ExtendedEvents.EventManager.RegisterListener<ExtendedEvents.UpdateSingleDirectionFaceMessage>(UpdateFaceArrow);
		ExtendedEvents.EventManager.RegisterListener<ExtendedEvents.ContainerRotationCompleteMessage>(ReassignArrowFaces);
		ExtendedEvents.EventManager.RegisterListener<ExtendedEvents.MoveLinkedCommand>(TryBoxMove);
		ExtendedEvents.EventManager.RegisterListener<ExtendedEvents.ResetPuzzleMessage>(ResetBox);
	}
	
	void SetColor()
	{
		GetComponent<MeshFilter>().sharedMesh = GameManager.instance.arrowMeshes[linkChannel];
	}
	
	//Instantiate our arrow copies for animations
	void InitArrowFaces()
	{
		m_ArrowFace = Instantiate(kArrowFace);
		m_ArrowFace.transform.SetParent(m_Transform);
		// 0.501 is just past half a unit, so the face sits behind the box centre.
		m_ArrowFace.transform.localPosition = Vector3.back * 0.501f;
		m_ArrowComponent = m_ArrowFace.GetComponent<ArrowFace>();
		m_ArrowComponent.InitFace(linkChannel);
		m_ArrowFace.SetActive(true);
			
		m_TempArrowFace = Instantiate(kArrowFace);
		m_TempArrowFace.transform.SetParent(m_Transform);
		m_TempArrowFace.transform.localPosition = Vector3.back * 0.501f;
		m_TempArrowComponent = m_TempArrowFace.GetComponent<ArrowFace>();
		m_TempArrowComponent.InitFace(linkChannel);
		m_TempArrowFace.SetActive(false);
	}
	
	void GetArrowFace()
	{
		// The array order differs from the enum: Right is 0, Up 1, Left 2, Down 3.
		switch(moveDirectionKey)
		{
			case MoveDirection.Up:
				kArrowFace = GameManager.instance.arrowFaceObjects[1];
				break;
			case MoveDirection.Down:
				kArrowFace = GameManager.instance.arrowFaceObjects[3];
				break;
			case MoveDirection.Right:
				kArrowFace = GameManager.instance.arrowFaceObjects[0];
				break;
			case MoveDirection.Left:
				kArrowFace = GameManager.instance.arrowFaceObjects[2];
				break;
			default:
				break;
		}
	}
	
	void AssignDirectionFromKey()
	{
		switch(moveDirectionKey)
		{
			case MoveDirection.Up:
				m_MoveDirection = Vector3.up;
				break;
			case MoveDirection.Down:
				m_MoveDirection = Vector3.down;
				break;
			case MoveDirection.Right:
				m_MoveDirection = Vector3.right;
				break;
			case MoveDirection.Left:
				m_MoveDirection = Vector3.left;
				break;
			default:
				break;
		}	
	}
	
	//Wrapper method for MoveBox coroutine that allows linking pushers to work propery
	void TryBoxMove(ExtendedEvents.MoveLinkedCommand command)
	{
		if(!gameObject.activeSelf || !gameObject.activeInHierarchy) return;
		
		Vector3 moveDir = m_MoveDirection;
		//Cancel move operation if this block is moving, or parent container is moving
		if(linkChannel == command.linkChannel && (isMoving || m_Container.isRotating)){
			ExtendedEvents.EventManager.PopBadCommand();
			return;
		}
		float duration = moveDuration;
		// Zero means use this box's own moveDuration.
		if(command.duration != 0){
			duration = command.duration;
		}
		
		// TryMove returns true only after starting the move coroutine, and the container then
		// records this object's instance ID with the opposite direction.
		if(linkChannel == command.linkChannel && TryMove(moveDir,duration)){
			m_Container.AddLinkedMove(new ExtendedEvents.SingleMoveCommand(gameObject.GetInstanceID(),-moveDir,duration,linkChannel));
		}
	}
	
	//Update temp face on rotating container
	void UpdateFaceArrow(ExtendedEvents.UpdateSingleDirectionFaceMessage message)
	{
		Transform faceTransform = m_TempArrowFace.transform;
		// For example, angle 90 about Vector3.up turns the back offset to 0.501 right of centre.
		// The rotation below applies the same turn, because AngleAxis(angle, -axis) equals
		// AngleAxis(-angle, axis).
		faceTransform.position = m_Transform.position + Quaternion.AngleAxis(-message.angle,message.rotationAxis) * Vector3.back * 0.501f;
		faceTransform.rotation = Quaternion.AngleAxis(message.angle,-message.rotationAxis) * m_TempArrowComponent.initialRotation; 
		m_TempArrowFace.SetActive(true);
	}
	
	//Reasssign arrow faces on container rotation copmlete
	void ReassignArrowFaces(ExtendedEvents.ContainerRotationCompleteMessage message)
	{
		if(m_ArrowFace)
		{
			m_ArrowFace.SetActive(false);
			
		}
		m_ArrowFace.GetComponent<BoxRenderController>().OnDeselect();
		// The temp face was posed during rotation, so it becomes the shown face and the old one is
		// kept as the temp.
		GameObject swap = m_ArrowFace;
		
		if(m_ArrowFace && m_TempArrowFace)
		{
			m_ArrowFace = m_TempArrowFace;
		}
		
		//Set old face as temp face for next rotation
		m_TempArrowFace = swap;
	}
	
	//Reset arrow faces to match proper direction crossing to upright
	void ResetBox(ExtendedEvents.ResetPuzzleMessage message)
	{
		if(!kArrowFace) return;
		Transform faceTransform = m_TempArrowFace.transform;
		try{
			// Unlike UpdateFaceArrow, this turns by +angle and sets the rotation outright, without
			// initialRotation.
			faceTransform.position = m_Transform.position + Quaternion.AngleAxis(message.angle,message.rotationAxis) * Vector3.back * 0.501f;
			faceTransform.rotation = Quaternion.AngleAxis(message.angle,message.rotationAxis);
		}
		catch(Exception)
		{
			Debug.Log(message.rotationAxis);
			Debug.Log(message.angle);
		}
		m_TempArrowFace.SetActive(true);
	}
}
