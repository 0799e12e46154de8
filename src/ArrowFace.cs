/*
 * Holds an arrow face's link channel. Once InitFace has swapped in that channel's mesh from
 * GameManager, it also keeps a snapshot of the face's world rotation, which ArrowBoxMover composes
 * with while a container rotates.
 */
using UnityEngine;

public class ArrowFace : MonoBehaviour {
	MeshFilter m_Mesh;
	public BoxMover.MoveDirection moveDirectionKey;
	
	public int link;
	
	public Quaternion initialRotation;
	public Vector3 initialPosition;
	
	void Awake()
	{
		m_Mesh = GetComponent<MeshFilter>();
	}
	
	//Give linkChannel so the arrow can retrieve its single direction model 
	public void InitFace(int linkChannel)
	{
		link = linkChannel;
		m_Mesh.sharedMesh = GameManager.instance.arrowFaceMeshes[linkChannel];
		SetInitialRotation();
		
	}
	
	public void SetInitialRotation()
	{
		switch(moveDirectionKey)
		{
			case BoxMover.MoveDirection.Up:
				break;
			case BoxMover.MoveDirection.Down:
				break;
			case BoxMover.MoveDirection.Right:
				break;
			default:
				break;
		}
		initialRotation = transform.rotation;
	}
}
