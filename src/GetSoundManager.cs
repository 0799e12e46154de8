/*
 * Forwards an audio clip to SoundManager.instance.PlaySingle.
 */
using UnityEngine;

public class GetSoundManager : MonoBehaviour {

	public void PlaySingle(AudioClip clip)
	{
		SoundManager.instance.PlaySingle(clip);
	}
}
