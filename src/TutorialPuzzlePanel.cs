/*
 * Collects every child Button, inactive ones included, and highlights one by giving only its image
 * full alpha. It can also switch all buttons' interactability together.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialPuzzlePanel : MonoBehaviour {
	public Button[] buttons;
	public Image selectedImage;
	public LevelManager levelManager;
	
	void Awake()
	{
		// This replaces any inspector-assigned array with the children found at Awake.
		buttons = GetComponentsInChildren<Button>(true);
	}
	
	void Start () {
		SetSelectedPuzzle(0);
	}
	
	/// <summary>
	/// Only alpha changes, so the colors are kept. An index with no matching button, such as -1,
	/// leaves every button's image transparent.
	/// </summary>
	public void SetSelectedPuzzle(int index)
	{
		for (int i = 0; i < buttons.Length; i++)
		{
			Color c = buttons[i].image.color;
			if (i == index)
			{
				buttons[i].image.color = new Color(c.r, c.g, c.b, 1);
			}
			else
			{
				buttons[i].image.color = new Color(c.r, c.g, c.b, 0);
			}
		}
	}
	
	public void SetButtonInteractable(bool active)
	{
		foreach(Button button in buttons)
		{
			button.interactable = active;
		}
	}
}
