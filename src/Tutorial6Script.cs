/*
 * Guides the player through selecting and moving a particular piece. After a demonstration turn
 * about Y and a delay, input unlocks and the tip advances. Selecting an object tagged "FourMover"
 * advances the tip, and the first MoveFourDirectionCommand advances it once more. After
 * tipFourWaitDuration, completion is posted.
 */
using UnityEngine;
using ExtendedEvents;

public class Tutorial6Script : TipScript 
{
  public float tipOneWaitDuration = 1.3f;
  public float tipFourWaitDuration = 1.9f;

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
    EventManager.PostMessage<InputControlAllowedMessage>(new InputControlAllowedMessage(true));
    EventManager.PostMessage<UpdateTipTextMessage>(new UpdateTipTextMessage());
    EventManager.RegisterListener<SelectObjectMessage>(TipTwoComplete);
  }
  
  void TipTwoComplete(SelectObjectMessage message)
  {
    // Selecting anything else leaves this listener in place, so the tutorial waits until the right
    // piece is chosen.
    if (message.selectedObject.CompareTag("FourMover"))
    { 
      EventManager.PostMessage<UpdateTipTextMessage>(new UpdateTipTextMessage());
      EventManager.RegisterListener<MoveFourDirectionCommand>(TipThreeComplete);
      // Removed only after the correct selection, so reselecting the piece cannot register the
      // move listener twice.
      EventManager.RemoveListener<SelectObjectMessage>(TipTwoComplete);
    }
  }

  void TipThreeComplete(MoveFourDirectionCommand command)
  {
    EventManager.PostMessage<UpdateTipTextMessage>(new UpdateTipTextMessage());
    EventManager.RemoveListener<MoveFourDirectionCommand>(TipThreeComplete);

    // The delay leaves the last tip on screen before completion is posted.
    Invoke("TipFourComplete", tipFourWaitDuration);
  }

  void TipFourComplete()
  {
    EventManager.PostMessage<TutorialCompleteMessage>(new TutorialCompleteMessage(puzzleNumber));
    enabled = false;
  }
}
