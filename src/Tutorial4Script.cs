/*
 * Teaches two actions in turn. After a delay input unlocks and the tip advances, and the first
 * ToggleBlockCommand advances it again. After tipThreeWaitDuration the tip advances once more, and
 * the first MovePlayerCommand then posts completion and disables the script.
 */
using UnityEngine;
using ExtendedEvents;

public class Tutorial4Script : TipScript {
  public float tipOneWaitDuration = 1.2f;
  public float tipThreeWaitDuration = 1.9f;

  /// <summary>
  /// Unlike the puzzle 2 and 3 scripts, puzzleNumber is not set here, so completion reports
  /// whatever value it already holds.
  /// </summary>
  protected override void Awake()
  {
    base.Awake();
  }

  void OnEnable()
  {
    EventManager.PostMessage<InputControlAllowedMessage>(new InputControlAllowedMessage(false));

    Invoke("TipOneComplete", tipOneWaitDuration);
  }

  void TipOneComplete()
  {
    EventManager.PostMessage<InputControlAllowedMessage>(new InputControlAllowedMessage(true));
    EventManager.PostMessage<UpdateTipTextMessage>(new UpdateTipTextMessage());
    EventManager.RegisterListener<ToggleBlockCommand>(TipTwoComplete);
  }

  void TipTwoComplete(ToggleBlockCommand command)
  {
    EventManager.PostMessage<UpdateTipTextMessage>(new UpdateTipTextMessage());
    EventManager.RemoveListener<ToggleBlockCommand>(TipTwoComplete);
    // Input stays unlocked through this wait; only the tip text changes when it ends.
    Invoke("TipThreeComplete", tipThreeWaitDuration);
  }

  void TipThreeComplete()
  {
    EventManager.PostMessage<UpdateTipTextMessage>(new UpdateTipTextMessage());
    // A move made during the wait before this line is not counted.
    EventManager.RegisterListener<MovePlayerCommand>(TipFourComplete);
  }

  void TipFourComplete(MovePlayerCommand message)
  {
    EventManager.RemoveListener<MovePlayerCommand>(TipFourComplete);
    EventManager.PostMessage<TutorialCompleteMessage>(new TutorialCompleteMessage(puzzleNumber));
    enabled = false;
  }
}
