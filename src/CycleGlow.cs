using UnityEngine;
using System.Collections;

/// <summary>
/// Pulses a Fade component out and in while doCycle stays true.
/// </summary>
public class CycleGlow : MonoBehaviour {

	private Fade m_Fade;

	public bool flashOnAwake = false;
	public bool doCycle = false;
	public float fadeDuration = 0.3f;
	private int m_CycleCount = 0;

	void Awake(){
		m_Fade = GetComponent<Fade> ();
	}

	void Start(){
		if (flashOnAwake) {
			doCycle = true;
			StartCoroutine(CycleFade());
		}
	}

	public IEnumerator CycleFade(float duration = -1.0f){
		// A negative duration means use fadeDuration; zero is kept as given.
		if(duration < 0){
			duration = fadeDuration;
		}
		int cycle = ++m_CycleCount;
		// Clearing doCycle, or a newer loop, stops the loop only after the current fade-out,
		// fade-in and pauses finish.
		while(doCycle && cycle == m_CycleCount){
			yield return StartCoroutine (m_Fade.FadeOut (duration));
			yield return new WaitForSeconds(0.3f);
			yield return StartCoroutine (m_Fade.FadeIn (duration));
			yield return new WaitForSeconds(0.2f);
		}
	}

	public IEnumerator StopCycleFade(float duration = -1.0f){
		if(duration < 0){
			duration = fadeDuration;
		}
		yield return StartCoroutine (m_Fade.FadeIn (duration));
	}

	public void StartCycle(float duration = -1.0f){
		if(duration < 0){
			duration = fadeDuration;
		}
		// Each call starts a new loop, which ends the one already running after its current pass.
		doCycle = true;
		StartCoroutine (CycleFade (duration));
	}

	public void StopCycle(float duration = -1.0f){
		if(duration < 0){
			duration = fadeDuration;
		}
		doCycle = false;
		// Fades back in to end on full visibility, even if the loop is still finishing its last
		// pass.
		StartCoroutine (StopCycleFade (duration));
	}
}
