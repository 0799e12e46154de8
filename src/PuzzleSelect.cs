/*
 * Builds the puzzle-select page for GameManager's current sequence. Awake gathers child Images
 * (skipping its own and any on a Button) as unlock markers, gathers all child Buttons, and shows
 * slot i (1 to 4) when puzzle i or puzzle i-1 has stars. SetSelectedImage highlights one of five
 * buttons through alpha and moves the stats panel under it, filling in stars and moves.
 * SetButtonInteractable turns every button on or off. The code assumes five slots throughout.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class PuzzleSelect : MonoBehaviour {

    public List<Image> unlockImages;
    public Button[] selectedButtons;

    public GameObject puzzleStats;
    private Text[] statText;

	// Use this for initialization
	void Awake ()
    {
        var tempImages = GetComponentsInChildren<Image>(true);
        unlockImages = new List<Image>();
        selectedButtons = GetComponentsInChildren<Button>(true);
        foreach (var image in tempImages)
        {
            // Keeps only marker images; Button backgrounds and the root image are left out.
            if (image.gameObject != gameObject && !image.GetComponent<Button>())
            {
                unlockImages.Add(image);
            }
        }

        // Puzzles must be beaten before accessing the next page
        for (int i = 1; i < 5; i++)
        {
            try
            {
                // For example, if puzzle 0 has 2 stars and puzzle 1 has 0, slot 1 is shown. Slot 0
                // is handled only in the null catch.
                if (GameManager.instance.currentSequence.puzzleData[i].info.currentStars > 0 || GameManager.instance.currentSequence.puzzleData[i - 1].info.currentStars > 0)
                {
                    unlockImages[i].gameObject.SetActive(true);
                    selectedButtons[i].gameObject.SetActive(true);
                }
                else
                {
                    // For a locked slot only the image is hidden; its button keeps whatever active
                    // state it had.
                    unlockImages[i].gameObject.SetActive(false);
                }
            }
            catch (System.IndexOutOfRangeException)
            {
                // Handle when no puzzles exist for that selection
                for (int j = i; j < 5; j++)
                {
                    // An index past the end of puzzleData hides this slot and every later one up
                    // to slot 4.
                    unlockImages[j].gameObject.SetActive(false);
                }
                break;
            }
            catch (System.NullReferenceException)
            {
                // Unlock the first item
                unlockImages[0].gameObject.SetActive(true);
                selectedButtons[0].gameObject.SetActive(true);
                break;
            }
        }

        // The texts are used by position: index 0 for stars, index 1 for moves.
        statText = puzzleStats.GetComponentsInChildren<Text>(true);
    }

    void Start()
    {
        SetSelectedImage(0);
    }

    // Sets Selected to whichever button you click on (this should rarely be changed)
    public void SetSelectedImage(int puzzleIndex)
    {
        // Every button reuses button 0's RGB; only alpha differs, 1 for the selected button and 0
        // for the rest.
        var colors = selectedButtons[0].image.color;
        for (int i = 0; i < 5; i++)
        {
            if (i == puzzleIndex)
            {
                selectedButtons[i].image.color = new Color(colors.r, colors.g, colors.b, 1);
                puzzleStats.transform.position = selectedButtons[i].transform.position + Vector3.down * 5f; 
                var puzzle = GameManager.instance.currentSequence.puzzleData[i];

                try
                {
                    // Reading currentStars throws when the puzzle or its info is null; a fresh
                    // PuzzleData is then shown instead.
                    var starsCollected = puzzle.info.currentStars;
                }
                catch (System.NullReferenceException)
                {
                    puzzle = new PuzzleData();
                }

                statText[0].text = "Stars: " + puzzle.info.currentStars + "/3";
                // For 1 star the target is twoStarMinimum, for 2 stars threeStarMinimum, and for 3
                // or more no target is shown. For example, 1 star with a best of 14 and
                // twoStarMinimum 10 shows "Moves: 14/10".
                switch (puzzle.info.currentStars)
                {
                    case 0:
                        statText[1].text = "Moves: --";
                        break;
                    case 1: 
                        statText[1].text = "Moves: " + puzzle.info.bestMoveCount + "/" + puzzle.twoStarMinimum;
                        break;
                    case 2:
                        statText[1].text = "Moves: " + puzzle.info.bestMoveCount + "/" + puzzle.threeStarMinimum;
                        break;
                    default: 
                        statText[1].text = "Moves: " + puzzle.info.bestMoveCount;
                        break;
                }
            }
            else
            {
                selectedButtons[i].image.color = new Color(colors.r, colors.g, colors.b, 0);
            }
        }
    }

    public void SetButtonInteractable(bool active)
    {
        foreach (var button in selectedButtons)
        {
            button.interactable = active;
        }
    }

}
