/*
 * Colors four lights from child indicator objects that turn with the container. A face-update
 * message rotates this object about the world origin by the message angle, and either reset
 * message sets its rotation back to identity. Each change re-sorts the indicators and fades each
 * light toward the color of the indicator at a fixed sorted index.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ExtendedEvents;

public class ContainerLightController : MonoBehaviour {

	public Light frontLight;
	public Light bottomLight;
	public Light leftLight;
	public Light rightLight;

	public List<LightColorIndicator> lightColorObjects;
	/// <summary>
	/// Keys are indicator local positions taken in Awake; two indicators at the same position leave
	/// only the later color.
	/// </summary>
	public Dictionary<Vector3, Color> lightColorMap = new Dictionary<Vector3, Color>();
	public EasingType colorEaseType;
	public Easing.VectorEasingFunction colorEaseFunc = Easing.VectorEaseInOut;
	public float colorChangeDuration = 0.4f;

	void Awake(){
		LightColorIndicator[] indicators = GetComponentsInChildren<LightColorIndicator> ();


		foreach (LightColorIndicator g in indicators) {
			lightColorObjects.Add (g);
			lightColorMap[g.transform.localPosition] = g.associatedColor;
		}

		EventManager.RegisterListener<UpdateSingleDirectionFaceMessage> (RotateColorContainer);
		EventManager.RegisterListener<ResetContainerMessage> (ResetColorContainer);
		EventManager.RegisterListener<ResetColorLightsMessage> (ResetColorContainer);
	}


	void Start(){

		lightColorObjects.Sort (LightColorIndicator.SortLightIndicatorAscending);
		UpdateLights ();
	}

	private void RotateColorContainer(UpdateSingleDirectionFaceMessage message){
		// The rotation is applied all at once, so the lights begin fading to their new colors at
		// the start of the container's turn.
		transform.RotateAround (Vector3.zero, message.rotationAxis, message.angle);
		UpdateLights ();
	}

	private void ResetColorContainer(ResetContainerMessage message){
		transform.rotation = Quaternion.identity;
		UpdateLights ();
	}

	private void ResetColorContainer(ResetColorLightsMessage message){
		transform.rotation = Quaternion.identity;
		UpdateLights ();
	}

	private void UpdateLights(){
		lightColorObjects.Sort (LightColorIndicator.SortLightIndicatorAscending);

		// Indices 4, 2, 0 and 1 are read from the sorted list, so at least five indicators are
		// needed or the indexing throws.
		StartCoroutine(InterpolateLightColor(frontLight, lightColorObjects [4].associatedColor));
		StartCoroutine(InterpolateLightColor(bottomLight, lightColorObjects [2].associatedColor));
		StartCoroutine(InterpolateLightColor(leftLight, lightColorObjects [0].associatedColor));
		StartCoroutine(InterpolateLightColor(rightLight, lightColorObjects [1].associatedColor));
	}

	public IEnumerator InterpolateLightColor(Light lightToChange, Color targetColor, float duration = -1.0f){
		
		// A duration of zero or less falls back to colorChangeDuration.
		if(duration <= 0.0f ){
			duration = colorChangeDuration;
		}

		// The interpolation parameter.
		float t = 0;
		// Change rate multiplier.
		float rate = (1.0f/duration);

		Color startColor = lightToChange.color;
		// RGB is eased as a Vector3 and alpha is held at 1 during the fade; after one more frame
		// the exact targetColor, alpha included, is set.
		Vector3 startRGB = new Vector3 (startColor.r, startColor.g, startColor.b);
		Vector3 targetRGB = new Vector3 (targetColor.r, targetColor.g, targetColor.b);

		while( t < 1){
			Vector3 temp = Easing.InterpolateVector(startRGB, targetRGB, t, colorEaseType, colorEaseFunc) ;
			lightToChange.color = new Color(temp.x, temp.y, temp.z, 1.0f);
			t += rate * Time.deltaTime;
			yield return null;
		}
		yield return null;
		lightToChange.color = targetColor;
	}

}
