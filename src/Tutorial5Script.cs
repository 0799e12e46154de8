/*
 * Works like the puzzle 3 tutorial, with the demonstration turn about the Y axis. After the
 * reverse turn, input unlocks and the tip advances. The first ToggleBlockCommand then posts
 * completion.
 */
using UnityEngine;
using ExtendedEvents;

public class Tutorial5Script : TipScript 
{
  public float tipOneWaitDuration = 1.2f;

  /// <summary>
  /// puzzleNumber is not assigned here and keeps its existing value.
  /// </summary>
  protected override void Awake()
  {
    base.Awake();
  }

  void OnEnable()
  {
    EventManager.PostMessage<InputControlAllowedMessage>(new InputControlAllowedMessage(false));
    Invoke("FireRotate", 0.2f);
    Invoke("TipOneComplete", tipOneWaitDuration);
  }

  void FireRotate()
  {
    EventManager.PostMessage<RotateContainerCommand>(new RotateContainerCommand(Vector3.up, 90, .4f));
  }

  void TipOneComplete()
  {
    // The reverse of the 90° turn from FireRotate, returning the container to where it started.
    EventManager.PostMessage<RotateContainerCommand>(new RotateContainerCommand(Vector3.up, -90, .4f));
    EventManager.PostMessage<InputControlAllowedMessage>(new InputControlAllowedMessage(true));
    EventManager.PostMessage<UpdateTipTextMessage>(new UpdateTipTextMessage());
    EventManager.RegisterListener<ToggleBlockCommand>(TipTwoComplete);
  }

  void TipTwoComplete(ToggleBlockCommand message)
  {
    EventManager.RemoveListener<ToggleBlockCommand>(TipTwoComplete);
    EventManager.PostMessage<TutorialCompleteMessage>(new TutorialCompleteMessage(puzzleNumber));
    enabled = false;
  }
}
