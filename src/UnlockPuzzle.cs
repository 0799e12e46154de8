/*
 * Unlocks the second dimension entry at once. It marks all three tutorials complete in GameManager
 * and the saved data, then sets unlockedDimensions[1]. Finally it asks both sequence select
 * managers to refresh their buttons.
 */
using UnityEngine;
using UnityEngine.UI;

public class UnlockPuzzle : MonoBehaviour {
	public SequenceSelectManager threeSequence;
	public SequenceSelectManager threeSequenceFake;

	public void UnlockThreeDimensions()
	{
		GameManager.instance.hasCompletedResetTut = true;
		GameManager.instance.hasCompletedMainTut = true;
		GameManager.instance.hasCompletedFirstTut = true;

		// The first-load flag and both volumes are copied from the current data. The three
		// tutorial flags are forced true to match the fields set above.
		SaveLoad.playerData = new PlayerData(SaveLoad.playerData.firstLoad, true, true, true, SaveLoad.playerData.musicVolume, SaveLoad.playerData.sfxVolume);
		SaveLoad.Save();

		GameManager.instance.unlockedDimensions[1] = true;

		// Both managers are refreshed after the unlock, so their buttons are updated after the
		// change.
		threeSequence.UpdateButtonActivation();
		threeSequenceFake.UpdateButtonActivation();
	}
}
