/*
 * Teaches the reset buttons as a scripted sequence mixing timers, coroutines that replay puzzle
 * commands, and button clicks. Each step lights one glow, makes one button clickable and waits for
 * its click, removing the click listener as soon as it fires. Player input stays blocked until
 * TipElevenComplete, which unlocks every button and input. The last timed step saves the reset
 * tutorial flag, and the next rotation posts TutorialCompleteMessage.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using ExtendedEvents;

public class ResetButtonsTutorialScript : TipScript {

	/// <summary>
	/// Indices 0 to 5 are used, and buttons 0 to 3, so both arrays must be at least that long.
	/// </summary>
	public CycleGlow[] resetButtonsGlow;
	public GameObject fourMoveBox;
	public Button[] resetButtons;
	public GameObject quitMenuPointer;
	
	public float tipZeroWaitTime = 2f;

	public float tipOneWaitTime=2f, tipThreeWaitTime=2f, 
	tipSixWaitTime=2f, tipSevenWaitTime=2f, tipEightWaitTime=2f;
	
	public float finalTipWaitTime = 2f;
	
	protected override void Awake()
	{
		puzzleNumber = 1;
		base.Awake();
	}

	void Start()
	{
		EventManager.PostMessage(new InputControlAllowedMessage(false)); 
	}

	void OnEnable()
	{
		// Every button is locked first; each step below unlocks only the one it teaches.
		foreach(Button b in resetButtons)
			b.interactable = false;
		
		EventManager.PostMessage(new InputControlAllowedMessage(false)); 
		resetButtonsGlow[0].StartCycle();
		Invoke("TipZeroComplete", tipZeroWaitTime);

	}

	void TipZeroComplete()
	{
		EventManager.PostMessage(new InputControlAllowedMessage(false)); 
		EventManager.PostMessage(new UpdateTipTextMessage());
		// The delay before TipOneComplete reuses tipZeroWaitTime, so each of the first two waits
		// is 2 seconds by default.
		Invoke("TipOneComplete", tipZeroWaitTime);
	}
	
	void TipOneComplete()
	{

		resetButtonsGlow[0].StopCycle();
		StartCoroutine(TipTwoSetup());
		resetButtonsGlow[1].StartCycle();
	}

	IEnumerator TipTwoSetup()
	{
		EventManager.PostMessage(new MoveLinkedCommand(0));
		// The button becomes clickable 0.3 seconds after the move command, with the tip text and
		// click listener attached at that same moment.
		yield return new WaitForSeconds(.3f);
		resetButtons[0].interactable=true;
		EventManager.PostMessage(new UpdateTipTextMessage()); 
		resetButtons[0].onClick.AddListener(TipTwoComplete);
	}
	public void TipTwoComplete()
	{
		resetButtons[0].onClick.RemoveListener(TipTwoComplete);
		resetButtonsGlow[1].StopCycle();
		EventManager.PostMessage(new UpdateTipTextMessage());
		Invoke("TipThreeComplete", tipThreeWaitTime);
	}

	void TipThreeComplete()
	{
		EventManager.PostMessage(new UpdateTipTextMessage());
		// The delay before TipFourComplete reuses tipThreeWaitTime as well.
		Invoke("TipFourComplete", tipThreeWaitTime);
	}

	void TipFourComplete()
	{
		resetButtonsGlow[2].StartCycle();
		StartCoroutine(TipFourSetup());
		// The click listener is attached at once, but the button only becomes clickable after the
		// coroutine's waits finish: 0.5 + 0.3 + 0.3 + 0.3 + 0.5 = 1.9 seconds.
		resetButtons[1].onClick.AddListener(TipFiveComplete);
	}

	IEnumerator TipFourSetup()
	{
		yield return new WaitForSeconds(.5f);
		EventManager.PostMessage(new MoveLinkedCommand(0));
		yield return new WaitForSeconds(.3f);
		EventManager.PostMessage(new ToggleBlockCommand(0));
		yield return new WaitForSeconds(.3f);
		// The box's instance ID and link channel are sent with a downward move so the command is
		// aimed at that box.
		EventManager.PostMessage(new MoveFourDirectionCommand(Vector3.down, fourMoveBox.GetInstanceID(), fourMoveBox.GetComponent<FourMoveBox>().linkChannel));
		yield return new WaitForSeconds(.3f);
		EventManager.PostMessage(new RotateContainerCommand(Vector3.right, 90f));
		yield return new WaitForSeconds(.5f);
		resetButtons[1].interactable=true;
		EventManager.PostMessage(new UpdateTipTextMessage());
	}
	public void TipFiveComplete()
	{
		resetButtons[1].onClick.RemoveListener(TipFiveComplete);
		resetButtons[1].interactable=false;
		resetButtonsGlow[2].StopCycle();
		EventManager.PostMessage(new UpdateTipTextMessage());
		resetButtonsGlow[3].StartCycle();
		Invoke("TipSixComplete", tipSixWaitTime);
	}
	
	void TipSixComplete()
	{
		resetButtonsGlow[3].StopCycle();
		// The coroutine and the Invoke run side by side: with the defaults the setup posts its tip
		// at 0.8 seconds and TipSevenComplete posts the next at 2 seconds; a tipSevenWaitTime
		// under 0.8 would swap those two tip updates.
		StartCoroutine(TipSevenSetup());
		Invoke("TipSevenComplete", tipSevenWaitTime);
	}

	IEnumerator TipSevenSetup()
	{
		yield return new WaitForSeconds(.5f);
		EventManager.PostMessage(new MoveLinkedCommand(0));
		yield return new WaitForSeconds(.3f);
		EventManager.PostMessage(new ToggleBlockCommand(0));
		EventManager.PostMessage(new UpdateTipTextMessage());
		yield return new WaitForSeconds(.26f);
		
	}
	
	void TipSevenComplete()
	{
		resetButtonsGlow[4].StartCycle();
		resetButtons[2].onClick.AddListener(TipEightComplete);
		resetButtons[2].interactable = true;
		EventManager.PostMessage(new UpdateTipTextMessage());
	}

	public void TipEightComplete()
	{
		resetButtons[2].onClick.RemoveListener(TipEightComplete);
		resetButtonsGlow[4].StopCycle();
		EventManager.PostMessage(new UpdateTipTextMessage());
		Invoke("TipNineComplete", tipEightWaitTime);

	}
	void TipNineComplete()
	{
		StartCoroutine(TipElevenSetup());
	}

	IEnumerator TipElevenSetup()
	{
		yield return new WaitForSeconds(.4f);
		EventManager.PostMessage(new MoveFourDirectionCommand(Vector3.down, fourMoveBox.GetInstanceID(), fourMoveBox.GetComponent<FourMoveBox>().linkChannel));
		yield return new WaitForSeconds(.3f);
		EventManager.PostMessage(new UpdateTipTextMessage());
		// tipEightWaitTime is used twice: once before this coroutine starts and again here before
		// TipTenComplete, which is called directly rather than through Invoke.
		yield return new WaitForSeconds(tipEightWaitTime);
		TipTenComplete();
	}
	void TipTenComplete()
	{
		resetButtonsGlow[5].StartCycle();
		resetButtons[3].onClick.AddListener(TipElevenComplete);
		resetButtons[3].interactable = true;
		EventManager.PostMessage(new UpdateTipTextMessage());
	}
	
	public void TipElevenComplete()
	{
		resetButtons[3].interactable = false;
		resetButtons[3].onClick.RemoveListener(TipElevenComplete);
		resetButtonsGlow[5].StopCycle();
		// Glow 3, used earlier in TipFiveComplete, is lit again while every button and player
		// input are unlocked.
		resetButtonsGlow[3].StartCycle();
		EventManager.PostMessage(new UpdateTipTextMessage());
		
		foreach(Button b in resetButtons)
			b.interactable = true;
		
		EventManager.PostMessage(new InputControlAllowedMessage(true));
		Invoke("TipTwelveComplete", finalTipWaitTime);
	}
	
	void TipTwelveComplete()
	{
		resetButtonsGlow[3].StopCycle();
		EventManager.PostMessage(new UpdateTipTextMessage());
		quitMenuPointer.SetActive(true);
		GameManager.instance.hasCompletedResetTut = true;
		// Only the fourth argument is forced to true; every other saved field is copied from the
		// current data before saving.
		SaveLoad.playerData = new PlayerData(SaveLoad.playerData.firstLoad, SaveLoad.playerData.firstTut, 
		SaveLoad.playerData.mainTut, true, SaveLoad.playerData.musicVolume, SaveLoad.playerData.sfxVolume); 
		SaveLoad.Save();
		EventManager.RegisterListener<RotateContainerCommand>(FinalTipComplete);
	}

	void FinalTipComplete(RotateContainerCommand cmd)
	{
		EventManager.PostMessage(new TutorialCompleteMessage(puzzleNumber));
		EventManager.RemoveListener<RotateContainerCommand>(FinalTipComplete);
		this.enabled=false;
	}
}
