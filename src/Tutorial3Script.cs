/*
 * Shows a demonstration rotation before the player may act. Input is locked and the container
 * turns 90° about X after 0.2 s. At tipOneWaitDuration it turns back, the tip advances and input
 * unlocks. The first MoveLinkedCommand then completes puzzle 3.
 */
using UnityEngine;
using ExtendedEvents;

public class Tutorial3Script : TipScript 
{
  public float tipOneWaitDuration = 1.2f;

  protected override void Awake()
  {
    puzzleNumber = 3;
    base.Awake();
  }

  void OnEnable()
  {
    EventManager.PostMessage<InputControlAllowedMessage>(new InputControlAllowedMessage(false));

    // The 0.4 s turn started at 0.2 s ends at 0.6 s, before the reverse turn at the default 1.2 s.
    Invoke("FireRotate", 0.2f);
    Invoke("TipOneComplete", tipOneWaitDuration);
  }

  void FireRotate()
  {
    EventManager.PostMessage<RotateContainerCommand>(new RotateContainerCommand(Vector3.right, 90, 0.4f));
  }

  void TipOneComplete()
  {
    EventManager.PostMessage<UpdateTipTextMessage>(new UpdateTipTextMessage());
    EventManager.PostMessage<RotateContainerCommand>(new RotateContainerCommand(Vector3.right, -90, 0.4f));
    EventManager.PostMessage<InputControlAllowedMessage>(new InputControlAllowedMessage(true));
    EventManager.RegisterListener<MoveLinkedCommand>(TipTwoComplete);
  }

  void TipTwoComplete(MoveLinkedCommand message)
  {
    // The listener is removed before completion is posted, so the handler runs at most once per
    // enable.
    EventManager.RemoveListener<MoveLinkedCommand>(TipTwoComplete);
    EventManager.PostMessage<TutorialCompleteMessage>(new TutorialCompleteMessage(puzzleNumber));
    enabled = false;
  }
}
