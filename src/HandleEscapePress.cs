/*
 * Each Escape press toggles the quit panel by its active state. It plays the open or close sound
 * and runs the blur only when one is assigned.
 */
using UnityEngine;

public class HandleEscapePress : MonoBehaviour {

    public GameObject quitPanel;
    public OnMenuOpenEffect blurEffect;
	
	// Update is called once per frame
	void Update () {

	    if (Input.GetKeyDown(KeyCode.Escape))
	    {
	        if (!quitPanel.activeSelf)
	        {
	            SoundManager.instance.PlaySingle(SoundManager.instance.openQuitPanel);
	            quitPanel.SetActive(true);

	            if (blurEffect)
	                blurEffect.BlurIn(.18f);
	        }
	        else
	        {
	            quitPanel.SetActive(false);
                SoundManager.instance.PlaySingle(SoundManager.instance.closeQuitPanel);
	            if (blurEffect)
	                blurEffect.BlurOut(-.18f);
	        }
	    }
	}
}
