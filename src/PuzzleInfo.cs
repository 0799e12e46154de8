/*
 * Saved progress for one puzzle, keyed by dimension, sequence and puzzle number, with a comparer
 * that orders by those three.
 */
using UnityEngine;

[System.Serializable]
public class PuzzleInfo {
	public int currentStars;
	public int bestMoveCount = -1;
    public int dimensions;
    public int sequenceNumber;
    public int puzzleNumber;

	public PuzzleInfo (int dimension, int sequenceNumber, int puzzleNumber) {
		this.dimensions = dimension;
		this.sequenceNumber = sequenceNumber;
		this.puzzleNumber = puzzleNumber;
	}

	public static int SortPuzzleInfoAscending(PuzzleInfo p1, PuzzleInfo p2)
	{
		// The key packs the numbers as digits, so dimension 3, sequence 2, puzzle 4 gives 324; the
		// order holds while sequence and puzzle numbers stay below 10.
		int id1 = p1.dimensions * 100 + p1.sequenceNumber * 10 + p1.puzzleNumber;
		int id2 = p2.dimensions * 100 + p2.sequenceNumber * 10 + p2.puzzleNumber;

		if (id1 > id2) return 1;
		if (id1 < id2) return -1;
		return 0;
	}
}
