/*
 * Teaches basic control in four steps: after a short wait with input blocked, it waits for the
 * player object to be selected, then for one player move, then for one container rotation, posting
 * a tip update at each step and TutorialCompleteMessage at the end. Each handler registers the
 * next and removes itself.
 */
using UnityEngine;
using ExtendedEvents;

public class Tutorial1Script : TipScript
{
	public float tipZeroWaitTime = 2f;
	protected override void Awake()
	{
		puzzleNumber = 1;
		base.Awake();
	}

	void OnEnable ()
	{
		EventManager.PostMessage(new InputControlAllowedMessage(false));
		Invoke("TipZeroComplete", tipZeroWaitTime);
	}

	void Start()
	{
		// On first enable this runs after OnEnable, blocking input again.
		EventManager.PostMessage(new InputControlAllowedMessage(false));
	}

	void TipZeroComplete()
	{
		EventManager.PostMessage(new InputControlAllowedMessage(true));
		EventManager.PostMessage(new UpdateTipTextMessage());
		EventManager.RegisterListener<SelectObjectMessage>(TipOneComplete);
	}

	void TipOneComplete(SelectObjectMessage message)
	{
		// Selections of objects without the "Player" tag are ignored and leave this listener
		// registered, so the step waits until the player itself is selected.
		if(message.selectedObject.CompareTag("Player"))
		{
			EventManager.PostMessage(new UpdateTipTextMessage());
			EventManager.RegisterListener<MovePlayerCommand>(TipTwoComplete);
			EventManager.RemoveListener<SelectObjectMessage>(TipOneComplete);
		}
	}

	void TipTwoComplete(MovePlayerCommand command)
	{
		EventManager.PostMessage(new UpdateTipTextMessage());
		EventManager.RegisterListener<RotateContainerCommand>(TipThreeComplete);
		EventManager.RemoveListener<MovePlayerCommand>(TipTwoComplete);
	}

	void TipThreeComplete(RotateContainerCommand command)
	{
		EventManager.PostMessage(new TutorialCompleteMessage(puzzleNumber));
		EventManager.RemoveListener<RotateContainerCommand>(TipThreeComplete);
		this.enabled = false;
	}
}
