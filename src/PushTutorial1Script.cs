/*
 * Runs the push tutorial on timers: input is blocked, tips advance after set delays, then input
 * returns and the tutorial waits for one block push. After the push two more timed tips run before
 * TutorialCompleteMessage is posted. With the defaults, input comes back about 3.2 seconds after
 * enabling.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using ExtendedEvents;

public class PushTutorial1Script : TipScript {

	public GameObject toggleToPush;
	
	public float tipOneWaitDuration=1.3f, tipTwoWaitDuration=1.9f, tipFourWaitDuration=1.9f, tipFiveWaitDuration=2.2f;

	protected override void Awake()
	{
		base.Awake();
	}

	void Start()
	{
		// On first enable Unity runs Start after OnEnable, so this repeats the input block posted
		// there.
		EventManager.PostMessage(new InputControlAllowedMessage(false));
	}
	
	void OnEnable ()
	{
		EventManager.PostMessage(new InputControlAllowedMessage(false));
		// Invoke calls by method name, so renaming a Tip method breaks the chain without an error
		// at compile time.
		Invoke("TipOneComplete", tipOneWaitDuration);
	}
	
	void TipOneComplete()
	{
		EventManager.PostMessage(new InputControlAllowedMessage(false));
		EventManager.PostMessage(new UpdateTipTextMessage());
		Invoke("TipTwoComplete", tipTwoWaitDuration);
	}

	void TipTwoComplete()
	{
		EventManager.PostMessage(new InputControlAllowedMessage(true)); 
		EventManager.PostMessage(new UpdateTipTextMessage());
		EventManager.RegisterListener<PushBlockCommand>(TipThreeComplete);
	}

	void TipThreeComplete(PushBlockCommand message)
	{
		EventManager.PostMessage(new UpdateTipTextMessage());
		// Only the first push counts; the listener is dropped before the timed tips resume.
		EventManager.RemoveListener<PushBlockCommand>(TipThreeComplete);
		Invoke("TipFourComplete", tipFourWaitDuration);
	}

	void TipFourComplete()
	{
		EventManager.PostMessage(new UpdateTipTextMessage());
		Invoke("TipFiveComplete", tipFiveWaitDuration);
	}

	void TipFiveComplete()
	{
		EventManager.PostMessage(new TutorialCompleteMessage(puzzleNumber));
		this.enabled=false;
	}
}
