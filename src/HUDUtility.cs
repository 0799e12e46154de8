/*
 * Holds inspector references to the HUD panels, buttons, texts and puzzle selectors so other code
 * can reach them through one component; it has no behaviour of its own.
 */
using UnityEngine.UI;
using UnityEngine;

public class HUDUtility : MonoBehaviour {

	public GameObject HUD;
	public GameObject countdownScreen;
	public GameObject winScreen;
	public Button nextPuzzleButton;
	public Button menuButton;
	public Button refuseQuitButton;
	public PuzzleSelect puzzleSelect;
	public TutorialPuzzlePanel tutorialPuzzleSelect;
	public GameObject blackScreen;
	public Text moveCountText;
	public GameObject tipPanel;
	public Text tipText;
	public GameObject quitPanel;

	[SerializeField]
	public GameObject[] stars = new GameObject[3];
}
