/*
 * Asset holding a sequence's puzzles with its dimension and sequence number.
 */
using UnityEngine;

[System.Serializable]
public class SequenceConfig : ScriptableObject
{
	public PuzzleData[] puzzles;

    public int dimensions;
	public int sequenceNumber;

}
