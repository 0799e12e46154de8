/*
 * Runs one tutorial as timed stages. It locks input and, after a delay, unlocks it and advances
 * the tip text. It then waits for the first MoveLinkedCommand, advances the text again, and after
 * a second delay posts completion for puzzle 2 and disables itself.
 */
using UnityEngine;
using ExtendedEvents;

public class Tutorial2Script : TipScript
{
  public float tipOneWaitDuration = 1.2f;
  public float tipThreeWaitDuration = 1.2f;

  protected override void Awake()
  {
    // Assigned before base.Awake so the value is already set when the base initialization runs.
    puzzleNumber = 2;
    base.Awake();
  }

  void OnEnable()
  {
    EventManager.PostMessage<InputControlAllowedMessage>(new InputControlAllowedMessage(false));
    // Invoke looks the method up by name, so renaming TipOneComplete silently stops the sequence.
    Invoke("TipOneComplete", tipOneWaitDuration);
  }

  void TipOneComplete()
  {
    EventManager.PostMessage<InputControlAllowedMessage>(new InputControlAllowedMessage(true));
    EventManager.PostMessage<UpdateTipTextMessage>(new UpdateTipTextMessage());
    EventManager.RegisterListener<MoveLinkedCommand>(TipTwoComplete);
  }

  void TipTwoComplete(MoveLinkedCommand message)
  {
    EventManager.PostMessage<UpdateTipTextMessage>(new UpdateTipTextMessage());
    // Unsubscribing here means later moves do not advance the text again.
    EventManager.RemoveListener<MoveLinkedCommand>(TipTwoComplete);
    Invoke("TipThreeComplete", tipThreeWaitDuration);
  }

  void TipThreeComplete()
  {
    EventManager.PostMessage<TutorialCompleteMessage>(new TutorialCompleteMessage(puzzleNumber));
    enabled = false;
  }
}
