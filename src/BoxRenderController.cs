/*
 * Swaps a box's renderer between GameManager.atlasMaterials entries by state: 0 is plain, 1
 * selected, 2+2*toggleLink occupied, and 3+2*toggleLink occupied and selected, so toggleLink 1
 * uses 4 and 5. UpdateMaterial records occupancy and redraws the deselected look, and the reset
 * events restore startOccupied.
 */
using UnityEngine;

//Box class for managing material animations and switching
public class BoxRenderController : MonoBehaviour, ISelectable
{
	public bool occupyingToggle = false;
	public bool movingIntoToggle = false;
	public bool startOccupied = false;
	/// <summary>
	/// Picks which pair of occupied materials is used, since each link takes two consecutive slots
	/// after index 1.
	/// </summary>
	public int toggleLink = 0;
	
	Material m_BoxMaterial;
	public float colorMultiplier = 0.2f;
	
	//Initialization
	void Start()
	{
		//Add listeners for reset events
		ExtendedEvents.EventManager.RegisterListener<ExtendedEvents.ResetContainerMessage>(OnReset);
		ExtendedEvents.EventManager.RegisterListener<ExtendedEvents.CompletedPuzzleReset>(OnResetComplete);
		//Initialize this to compare original mat
		m_BoxMaterial = GetComponent<MeshRenderer>().material;
		if(startOccupied)
		{
			UpdateMaterial(true,false);
		}
	}
	/// <summary>
	/// OnEnable runs before Start, so the startUp path sets the occupied material without relying
	/// on m_BoxMaterial.
	/// </summary>
	void OnEnable()
	{
		//Force box to check if entering/exiting viewport
		OnDeselect(true);
	}
	
	//Triggered when selected by raycaster, displays selection and lock on matches
	public void OnSelect()
	{
		// Selection clears any pending move-into state before choosing the selected variant.
		movingIntoToggle = false;
		if(occupyingToggle)
		{
			if(m_BoxMaterial == GameManager.instance.atlasMaterials[3 + (2*toggleLink)]) return;
			GetComponent<MeshRenderer>().sharedMaterial = GameManager.instance.atlasMaterials[3 + (2*toggleLink)];
			return;
		}
		if(m_BoxMaterial == GameManager.instance.atlasMaterials[1]) return;
		GetComponent<MeshRenderer>().sharedMaterial = GameManager.instance.atlasMaterials[1];
	}
	//Triggered when deselected, display default/occupy matches.
	public void OnDeselect()
	{
		
		if(occupyingToggle)
		{
			if(m_BoxMaterial == GameManager.instance.atlasMaterials[2 + (2*toggleLink)]) return;
			GetComponent<MeshRenderer>().sharedMaterial = GameManager.instance.atlasMaterials[2 + (2*toggleLink)];
			return;
		}
		if(m_BoxMaterial == GameManager.instance.atlasMaterials[0]) return;
		GetComponent<MeshRenderer>().sharedMaterial = GameManager.instance.atlasMaterials[0];
	}
	public void OnDeselect(bool startUp)
	{
		
		if(startUp)
		{
			if(startOccupied)
			{
				//Disregards check since not keeping track yet of initial state.
				GetComponent<MeshRenderer>().sharedMaterial = GameManager.instance.atlasMaterials[2 + (2*toggleLink)];
				return;
			}
		}
		if(occupyingToggle)
		{
			if(m_BoxMaterial == GameManager.instance.atlasMaterials[2 + (2*toggleLink)]) return;
			GetComponent<MeshRenderer>().sharedMaterial = GameManager.instance.atlasMaterials[2 + (2*toggleLink)];
			return;
		}
		if(m_BoxMaterial == GameManager.instance.atlasMaterials[0]) return;
		GetComponent<MeshRenderer>().sharedMaterial = GameManager.instance.atlasMaterials[0];
		
	}
	
	
	void OnResetComplete(ExtendedEvents.CompletedPuzzleReset message)
	{
		movingIntoToggle = false;
		// Returns occupancy to its starting value, then redraws through UpdateMaterial with
		// movingInto false.
		occupyingToggle = startOccupied;
		UpdateMaterial(startOccupied,movingIntoToggle);
	}
	void OnReset(ExtendedEvents.ResetContainerMessage message)
	{
		movingIntoToggle = false;
	}
	
	public void UpdateMaterial(bool occupying, bool movingInto)
	{
		
		movingIntoToggle = movingInto;
		// A move-into update alone only records the flag and leaves occupancy and material as they
		// were. BoxMover calls this after each move with (occupyingToggle, false) to redraw.
		if(movingInto && !occupying)
		{
			return;
		}
		occupyingToggle = occupying;
		OnDeselect();
	}
	
}
