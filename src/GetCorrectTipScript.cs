/*
 * Returns the touch tip text on touch devices and the keyboard text otherwise.
 */
using UnityEngine;

public class GetCorrectTipScript : MonoBehaviour {

	public TextAsset touchText;
	public TextAsset keyboardText;
	
	public TextAsset GetTipScript()
	{
		if(Input.touchSupported)
			return touchText;
		else
			return keyboardText;
	}
}
