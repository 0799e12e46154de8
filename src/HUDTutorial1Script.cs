/*
 * Runs the first HUD tutorial as a chain of steps, each advanced by one RotateContainerCommand. On
 * wake it marks the first tutorial as done and saves the player data at once. Each step posts
 * UpdateTipTextMessage, brings HUD pieces in or out through the Fade list and the HUD objects,
 * registers the next step's handler and removes its own. The chain only moves forward in this
 * order, and the last step posts TutorialCompleteMessage.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using ExtendedEvents;

public class HUDTutorial1Script : TipScript
{
	/// <summary>
	/// Indices 0 through 9 are used by the steps, so the list must hold at least ten entries in the
	/// order the steps expect; 0 to 7 are each called with true and later with false, while 8 and 9
	/// are only called with true.
	/// </summary>
	public List<Fade> HUDFadeComponents;
	public HUDUtility hud;
	public Button launchResetTut;
	public GameObject puzzleStats, resetButtons;
	/// <summary>
	/// puzzleNumber is assigned before base.Awake, so it is already in place when the base
	/// initialisation runs.
	/// </summary>
	protected override void Awake()
	{
		puzzleNumber = 1;
		base.Awake();
		GameManager.instance.hasCompletedFirstTut = true;
		// PlayerData is rebuilt from the current values with only the second argument forced to
		// true, so the other saved settings, such as both volumes, carry over unchanged into the
		// save that follows.
		SaveLoad.playerData = new PlayerData(SaveLoad.playerData.firstLoad, true, 
		SaveLoad.playerData.mainTut, SaveLoad.playerData.resetTut,SaveLoad.playerData.musicVolume, SaveLoad.playerData.sfxVolume);
		Debug.Log("In tutorial " + SaveLoad.playerData.musicVolume);
		SaveLoad.Save();
	}

	/// <summary>
	/// The chain starts here; re-enabling the component registers TipOneComplete again.
	/// </summary>
	void OnEnable()
	{
		EventManager.RegisterListener<RotateContainerCommand>(TipOneComplete);
	}

	/// <summary>
	/// After the first rotation the puzzle select control is shown and the next rotation is routed
	/// to TipTwoComplete.
	/// </summary>
	void TipOneComplete(RotateContainerCommand message)
	{
		EventManager.PostMessage(new UpdateTipTextMessage());
		hud.puzzleSelect.gameObject.SetActive(true);
		EventManager.RegisterListener<RotateContainerCommand>(TipTwoComplete);
		EventManager.RemoveListener<RotateContainerCommand>(TipOneComplete);
	}
	
	void TipTwoComplete(RotateContainerCommand command)
	{
		EventManager.PostMessage(new UpdateTipTextMessage());
		HUDFadeComponents[0].FadeScreen(0.5f, true);
		EventManager.RegisterListener<RotateContainerCommand>(TipThreeComplete);
		EventManager.RemoveListener<RotateContainerCommand>(TipTwoComplete);
	}
	
	void TipThreeComplete(RotateContainerCommand command)
	{
		EventManager.PostMessage(new UpdateTipTextMessage());
		HUDFadeComponents[0].FadeScreen(0.3f, false);
		HUDFadeComponents[1].FadeScreen(0.3f, true);
		EventManager.RegisterListener<RotateContainerCommand>(TipFourComplete);
		EventManager.RemoveListener<RotateContainerCommand>(TipThreeComplete);
		// The component is disabled here and in later steps, but the next handler has already been
		// registered with EventManager, so the following rotation still advances the chain.
		this.enabled=false;
	}

	void TipFourComplete(RotateContainerCommand command)
	{
		EventManager.PostMessage(new UpdateTipTextMessage());
		EventManager.RegisterListener<RotateContainerCommand>(TipFiveComplete);
		EventManager.RemoveListener<RotateContainerCommand>(TipFourComplete);
		this.enabled=false;
	}

	void TipFiveComplete(RotateContainerCommand command)
	{
		EventManager.PostMessage(new UpdateTipTextMessage());
		HUDFadeComponents[1].FadeScreen(0.3f, false);
		HUDFadeComponents[2].FadeScreen(0.3f, true);
		// The move count text's parent object is shown rather than the text itself.
		hud.moveCountText.transform.parent.gameObject.SetActive(true);
		EventManager.RegisterListener<RotateContainerCommand>(TipSixComplete);
		EventManager.RemoveListener<RotateContainerCommand>(TipFiveComplete);
		this.enabled=false;
	}

	void TipSixComplete(RotateContainerCommand command)
	{
		EventManager.PostMessage(new UpdateTipTextMessage());
		EventManager.RegisterListener<RotateContainerCommand>(TipSevenComplete);
		EventManager.RemoveListener<RotateContainerCommand>(TipSixComplete);
		this.enabled=false;
	}

	void TipSevenComplete(RotateContainerCommand command)
	{
		EventManager.PostMessage(new UpdateTipTextMessage());
		puzzleStats.SetActive(true);
		HUDFadeComponents[2].FadeScreen(0.3f, false);
		HUDFadeComponents[3].FadeScreen(0.3f, true);
		EventManager.RegisterListener<RotateContainerCommand>(TipEightComplete);
		EventManager.RemoveListener<RotateContainerCommand>(TipSevenComplete);
		this.enabled=false;
	}

	void TipEightComplete(RotateContainerCommand command)
	{
		EventManager.PostMessage(new UpdateTipTextMessage());
		HUDFadeComponents[4].FadeScreen(0.3f, true);
		EventManager.RegisterListener<RotateContainerCommand>(TipNineComplete);
		EventManager.RemoveListener<RotateContainerCommand>(TipEightComplete);
		this.enabled=false;
	}

	void TipNineComplete(RotateContainerCommand command)
	{
		EventManager.PostMessage(new UpdateTipTextMessage());
		HUDFadeComponents[3].FadeScreen(0.3f, false);
		HUDFadeComponents[4].FadeScreen(0.3f, false);
		// Fades 3 and 4 are taken down in the same step that shows the win screen.
		hud.winScreen.SetActive(true);
		EventManager.RegisterListener<RotateContainerCommand>(TipTenComplete);
		EventManager.RemoveListener<RotateContainerCommand>(TipNineComplete);
		this.enabled=false;
	}
	
	void TipTenComplete(RotateContainerCommand command)
	{
		EventManager.PostMessage(new UpdateTipTextMessage());
		HUDFadeComponents[5].FadeScreen(0.3f, true);
		EventManager.RegisterListener<RotateContainerCommand>(TipElevenComplete);
		EventManager.RemoveListener<RotateContainerCommand>(TipTenComplete);
		this.enabled=false;
	}

	void TipElevenComplete(RotateContainerCommand command)
	{
		EventManager.PostMessage(new UpdateTipTextMessage());
		HUDFadeComponents[6].FadeScreen(0.3f, true);
		EventManager.RegisterListener<RotateContainerCommand>(TipTwelveComplete);
		EventManager.RemoveListener<RotateContainerCommand>(TipElevenComplete);
		this.enabled=false;
	}
	
	void TipTwelveComplete(RotateContainerCommand command)
	{
		EventManager.PostMessage(new UpdateTipTextMessage());
		HUDFadeComponents[7].FadeScreen(0.3f, true);
		EventManager.RegisterListener<RotateContainerCommand>(TipThirteenComplete);
		EventManager.RemoveListener<RotateContainerCommand>(TipTwelveComplete);
		this.enabled=false;
	}

	void TipThirteenComplete(RotateContainerCommand command)
	{
		EventManager.PostMessage(new UpdateTipTextMessage());
		// Fades 5, 6 and 7, brought in over the previous three steps, are all taken down together.
		HUDFadeComponents[5].FadeScreen(0.3f, false);
		HUDFadeComponents[6].FadeScreen(0.3f, false);
		HUDFadeComponents[7].FadeScreen(0.3f, false);
		EventManager.RegisterListener<RotateContainerCommand>(TipFourteenComplete);
		EventManager.RemoveListener<RotateContainerCommand>(TipThirteenComplete);
		this.enabled=false;
	}

	void TipFourteenComplete(RotateContainerCommand command)
	{
		EventManager.PostMessage(new UpdateTipTextMessage());
		// From here the reset buttons are visible and the control that launches the reset tutorial
		// can be clicked; fades 8 and 9 stay up.
		resetButtons.SetActive(true);
		HUDFadeComponents[8].FadeScreen(0.3f, true);
		HUDFadeComponents[9].FadeScreen(0.3f, true);
		launchResetTut.interactable = true;
		EventManager.RegisterListener<RotateContainerCommand>(TipFifteenComplete);
		EventManager.RemoveListener<RotateContainerCommand>(TipFourteenComplete);
		GameManager.instance.hasCompletedFirstTut = true;
		this.enabled = false;
	}
	
	void TipFifteenComplete(RotateContainerCommand command)
	{
		// This is the only step that posts no tip text update; it reports the tutorial finished
		// with puzzleNumber, which is 1 here, and leaves no rotation listener behind.
		EventManager.PostMessage(new TutorialCompleteMessage(puzzleNumber));
		EventManager.RemoveListener<RotateContainerCommand>(TipFifteenComplete);
		this.enabled=false;
	}
}
