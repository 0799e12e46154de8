/*
 * Pairs a puzzle's prefab and move limits with its saved record and rates each finished run in
 * stars.
 */
using UnityEngine;

[System.Serializable]
public class PuzzleData
{
	public GameObject puzzle;
	public int threeStarMinimum;
	public int twoStarMinimum;

	public PuzzleInfo info = new PuzzleInfo(1, 1, 1);

	public PuzzleData () {
		threeStarMinimum = 2;
		twoStarMinimum = 3;
	}

    /// <summary>
    /// Keeps the lowest move count (a negative best means no run yet) and only ever raises the
    /// stars: with the defaults 2 and 3, a 3-move run gives 2 stars unless 3 are held, and a 5-move
    /// run gives 1 only when none are held.
    /// </summary>
    public int AssignStars(int moveCount)
    {
        if (info.bestMoveCount < 0)
        {
            info.bestMoveCount = moveCount;
        }
        else
        {
            if (moveCount < info.bestMoveCount)
            {
                info.bestMoveCount = moveCount;
            }
        }

        if (moveCount <= threeStarMinimum)
        {
            if (info.currentStars < 3)
            {
                info.currentStars = 3;
            }
        }
        else if (moveCount <= twoStarMinimum)
        {
            if (info.currentStars < 2)
            {
                info.currentStars = 2;
            }
        }
        else
        {
            if (info.currentStars == 0)
            {
                info.currentStars = 1;
            }
        }

        return info.currentStars;
    }
}
