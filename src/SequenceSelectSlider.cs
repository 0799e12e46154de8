/*
 * Shows a slider's progress popup while it is pressed, orders sliders for display, and animates
 * the slider value toward a target before invoking a completion callback. Both pointer handlers
 * share one popup, the parent of requirementText: a press moves, fills, colours and shows it, and
 * a release hides it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class SequenceSelectSlider : MonoBehaviour, IPointerDownHandler, IPointerUpHandler {
	public int startSequence;
	public int endSequence;
 
	public Text requirementText;
	public string reqText;
	public Slider progressSlider;
	
	void IPointerUpHandler.OnPointerUp(PointerEventData eventData){
		requirementText.transform.parent.gameObject.SetActive(false);
	}

	void Awake(){
		progressSlider = GetComponent<Slider>();
	}

	/// <summary>
	/// Comparison for sorting: sliders whose endSequence is 7 go after all others and are ordered
	/// among themselves by startSequence. The rest are ordered by startSequence plus endSequence,
	/// so (1,3) with sum 4 comes before (2,4) with sum 6.
	/// </summary>
	public static int SortSequenceSliderAscending(SequenceSelectSlider t1, SequenceSelectSlider t2)
	{
		if (t1.endSequence == 7 || t2.endSequence == 7)
		{
			if (t1.endSequence == 7 && t2.endSequence != 7) {
				return 1;
			} else if (t1.endSequence != 7 && t2.endSequence == 7){
				return -1;
			} else if (t1.startSequence > t2.startSequence){
				return 1;
			} else if (t1.startSequence < t2.startSequence){
				return -1;
			} else {
				return 0;
			}
		} else {
			int t1Difficulty = t1.startSequence + t1.endSequence;
			int t2Difficulty = t2.startSequence + t2.endSequence;
			if (t1Difficulty > t2Difficulty) {
				return 1;
			} else if (t1Difficulty < t2Difficulty){
				return -1;
			} else {
				return 0;
			} 
		}
	}

	public void OnPointerDown(PointerEventData eventData){
		requirementText.transform.parent.position = eventData.position + new Vector2(0, 25);
		// Produces text such as "reqText 3/10" from the slider's current and maximum values.
		requirementText.text = reqText + " " + progressSlider.value + "/" + progressSlider.maxValue;
		requirementText.transform.parent.GetComponent<Image>().color = GetComponentInParent<SequenceSelectManager>().popUpColor;
		requirementText.transform.parent.gameObject.SetActive(true);
	}

	public IEnumerator InterpolateSlider(float finalValue, SequenceSelectManager.OnSliderFill OnUpdateComplete, float duration = -1){
		
		// A negative duration, including the default -1, becomes one second.
		duration = duration < 0 ? 1 : duration;
		
		float t = 0;
		float rate = 1 / duration;
		float startValue = progressSlider.value;

		while (t < 1f){
			progressSlider.value = Easing.InterpolateFloat(startValue, finalValue, t, EasingType.Quadratic, Easing.EaseIn);
			// t climbs by deltaTime divided by duration, so a 2 second duration takes about 2
			// seconds of frames to reach 1.
			t += rate * Time.deltaTime;
			yield return null;
		}

		// Sets the exact target because the loop stops at the last eased value below t = 1.
		progressSlider.value = finalValue;
		yield return new WaitForSeconds(0.1f);
		OnUpdateComplete();
		yield return null;
	}
}
