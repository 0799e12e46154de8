/*
 * Finds the object named TipManager, takes its tip for this puzzle and resets it, then disables
 * this component.
 */
using UnityEngine;

public class TipScript : MonoBehaviour
{
    public HelpTipManager tipManager;
    public Tip puzzleTip;
    public int puzzleNumber;

    protected virtual void Awake(){
        tipManager = GameObject.Find("TipManager").GetComponent<HelpTipManager>();
        // puzzleNumber counts from 1, so puzzle 1 uses tips[0].
        puzzleTip = tipManager.tips[puzzleNumber - 1];
        puzzleTip.ResetTip();
        this.enabled = false;
    }

    void Start() {
        this.enabled = false;
    }
}
