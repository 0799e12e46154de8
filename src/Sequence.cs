/*
 * Groups a sequence's puzzles and recomputes its counts (finished puzzles, stars, three-star
 * puzzles) from each puzzle's record on every read. Puzzle records either come freshly numbered
 * from a SequenceConfig asset or are swapped for entries of a flat saved list found by position.
 * Equality, hashing and sorting all use the same key, dimensions * 10 + sequenceNumber.
 */
using System.Collections.Generic;

[System.Serializable]
public class Sequence
{
	/// <summary>
	/// Gives 1 only when every puzzle has at least one star, else 0, so summing it over sequences
	/// counts finished ones; the empty setters make assignments do nothing.
	/// </summary>
	public int completed {
		get {
			if (completedPuzzles == puzzleData.Length) {
				return 1;
			} else {
				return 0;
			}
		}
		private set {

		}
	}

	public int totalStars {
        get
        {
            int sum = 0;
            foreach (PuzzleData data in puzzleData) {
                sum += data.info.currentStars;
            }
            return sum;
        }
        private set {

        }

    }

    public int completedPuzzles {
        get
        {
            int completed = 0;
            foreach (PuzzleData data in puzzleData) {
                if (data.info.currentStars > 0) {
                    completed += 1;
                }
            }
            return completed;
        }
        private set {

        }
    }

    public int totalThreeStarred {
        get
        {
            int completed = 0;
            foreach (PuzzleData data in puzzleData)
            {
                if (data.info.currentStars == 3)
                {
                    completed += 1;
                }
            }
            return completed;
        }
        private set
        {

        }
    }

	public int dimensions;
	public int sequenceNumber;
	public PuzzleData[] puzzleData = new PuzzleData[5];

	public Sequence () {

	}

	/// <summary>
	/// Shares the source's puzzle array rather than copying it, so record changes show through
	/// both.
	/// </summary>
	public Sequence(Sequence s1) {
		dimensions = s1.dimensions;
		sequenceNumber = s1.sequenceNumber;
		puzzleData = s1.puzzleData;
	}

	public void AssignPuzzleData (SequenceConfig sequenceConfig) {
		dimensions = sequenceConfig.dimensions;
		sequenceNumber = sequenceConfig.sequenceNumber;
		// puzzleData becomes the config's own array, so the renumbering below writes into the
		// asset's PuzzleData objects.
		puzzleData = sequenceConfig.puzzles;

		PuzzleData data;

        // Sequence 7 renumbers every puzzle it has; the others renumber exactly the first five, so
        // they need at least five entries.
        if (sequenceNumber == 7)
        {
            UnityEngine.Debug.Log("Sequence number 7 being initialized in Assign puzzle DATA");
            for (int i = 0; i < puzzleData.Length; i++)
            {
                data = puzzleData[i];
                data.info.dimensions = dimensions;
                data.info.sequenceNumber = sequenceNumber;
                data.info.puzzleNumber = i + 1;
            }
        }
        else
        {
            for (int i = 0; i < 5; i++)
            {
                data = puzzleData[i];
                data.info.dimensions = dimensions;
                data.info.sequenceNumber = sequenceNumber;
                data.info.puzzleNumber = i + 1;
            }
        }
	}

    /// <summary>
    /// Replaces each puzzle's info with the saved entry at its slot, so the saved list and the
    /// puzzle then hold the same object.
    /// </summary>
    public void AssignPuzzleInfo(SequenceConfig sequenceConfig, List<PuzzleInfo> puzzleInfo) {
		dimensions = sequenceConfig.dimensions;
		sequenceNumber = sequenceConfig.sequenceNumber;
		puzzleData = sequenceConfig.puzzles;

        if (sequenceNumber == 7)
        {
            for (int i = 0; i < puzzleData.Length; i++)
            {
                puzzleData[i].info = puzzleInfo[90 + (dimensions - 3) * 5 + i];
            }
        }
        else
        {
            for (int i = 0; i < puzzleData.Length; i++)
            {
                // The saved list holds 30 entries per dimension from 3 up and 5 per sequence:
                // dimension 4, sequence 2, puzzle index 0 reads slot 30 + 5 = 35, while sequence 7
                // reads from slot 90 on, 5 per dimension.
                puzzleData[i].info = puzzleInfo[(dimensions - 3) * (6 * 5) + (sequenceNumber - 1) * 5 + i];
            }
        }
	}

	public override bool Equals(object obj)
	{
		Sequence seq = obj as Sequence;
		if (ReferenceEquals(seq, null)) {
			return false;
		}

		// Return true if the fields match:
		return this == seq;
	}

	/// <summary>
	/// Uses the same key as ==, so sequences that compare equal hash alike.
	/// </summary>
	public override int GetHashCode() {
		return dimensions * 10 + sequenceNumber;
	}

	public static int SortSequenceAscending(Sequence t1, Sequence t2)
	{
		int sequenceID1 = t1.dimensions * 10 + t1.sequenceNumber;
		int sequenceID2 = t2.dimensions * 10 + t2.sequenceNumber;

		if (sequenceID1 > sequenceID2) return 1;
		if (sequenceID1 < sequenceID2) return -1;
		return 0;
	}

	public static bool operator ==(Sequence t1, Sequence t2)
	{
		int id1 = t1.dimensions * 10 + t1.sequenceNumber;
		int id2 = t2.dimensions * 10 + t2.sequenceNumber;
		return id1 == id2;
	}


	public static bool operator !=(Sequence t1, Sequence t2)
	{
		int id1 = t1.dimensions * 10 + t1.sequenceNumber;
		int id2 = t2.dimensions * 10 + t2.sequenceNumber;
		return id1 != id2;
	}
}
