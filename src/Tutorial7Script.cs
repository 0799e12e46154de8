/*
 * Records the main tutorial as finished and saves it each time this component is enabled. It then
 * runs a short sequence: lock input, unlock after a delay, advance the tip, and wait for one
 * MoveFourDirectionCommand. After tipThreeWaitDuration it posts completion.
 */
using UnityEngine;
using ExtendedEvents;

public class Tutorial7Script : TipScript {
  public float tipOneWaitDuration = 1.3f;
  public float tipThreeWaitDuration = 1.9f;

  protected override void Awake()
  {
    base.Awake();
  }

  void OnEnable()
  {
    GameManager.instance.hasCompletedMainTut = true;

    // Rebuilds PlayerData from its current fields, with only the third constructor argument set to
    // true. This needs SaveLoad.playerData to exist already and relies on the constructor's
    // parameter order.
    SaveLoad.playerData = new PlayerData(SaveLoad.playerData.firstLoad, SaveLoad.playerData.firstTut, true, SaveLoad.playerData.resetTut, SaveLoad.playerData.musicVolume, SaveLoad.playerData.sfxVolume);
    SaveLoad.Save();

    // Saving happens before the tutorial runs, so the flag is kept even if the player leaves
    // early.
    EventManager.PostMessage<InputControlAllowedMessage>(new InputControlAllowedMessage(false));

    Invoke("TipOneComplete", tipOneWaitDuration);
  }

  void TipOneComplete()
  {
    EventManager.PostMessage<InputControlAllowedMessage>(new InputControlAllowedMessage(true));
    EventManager.PostMessage<UpdateTipTextMessage>(new UpdateTipTextMessage());
    EventManager.RegisterListener<MoveFourDirectionCommand>(TipTwoComplete);
  }

  void TipTwoComplete(MoveFourDirectionCommand message)
  {
    EventManager.PostMessage<UpdateTipTextMessage>(new UpdateTipTextMessage());
    EventManager.RemoveListener<MoveFourDirectionCommand>(TipTwoComplete);
    Invoke("TipThreeComplete", tipThreeWaitDuration);
  }

  void TipThreeComplete()
  {
    EventManager.PostMessage<TutorialCompleteMessage>(new TutorialCompleteMessage(puzzleNumber));
    enabled = false;
  }
}
