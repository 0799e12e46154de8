using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class CameraShake : MonoBehaviour 
{	
	//Attached object's transform
	Transform m_Transform;
	
	//Animation Configurations
	public float duration;
	public float magnitude;
	public int cycles;
	public bool isShaking;
	
	//Easing Configurations
	public EasingType cameraMoveType;
	public Easing.VectorEasingFunction cameraMoveEase = Easing.VectorEaseIn;
	public Easing.EasingFunction magnitudeEase = Easing.EaseIn;
	public EasingType magnitudeEaseType = EasingType.Quintic;
	
	
	
	
	void Awake()
	{
		m_Transform = transform;
		RegisterListeners();
	}
	
	//Registers the camera shake method to an event
	void RegisterListeners()
	{
		ExtendedEvents.EventManager.RegisterListener<ExtendedEvents.ShakeCameraMessage>(ShakeCamera);
		
	}
	
	//Wrapper method for coroutine use
	public void ShakeCamera(ExtendedEvents.ShakeCameraMessage message)
	{
		if(isShaking) return;
		// A value of zero or less in the message falls back to the inspector default.
		float sDuration = (message.shakeDuration > 0)? message.shakeDuration : duration;
		float sMagnitude = (message.shakeMagnitude > 0)? message.shakeMagnitude : magnitude;
		int sCycle = (message.shakeCycles > 0)? message.shakeCycles : cycles;
		if(message.randomShake){StartCoroutine(RandomShake(sDuration,sMagnitude,message.easeOutMagnitude));}
		else {StartCoroutine(Shake(sDuration,sMagnitude,sCycle,message.easeOutMagnitude));}
	}
	
	
	/**
	 * Alternates the position to either side of the start every frame.
	 * Eased total movement amount down with an ease out
	 * resets position on completion.
	 * 
	 */
	public IEnumerator Shake(float sDuration, float sMagnitude, int cycle, bool easeOutMagnitude)
	{
		if(isShaking) yield break;
		
		isShaking = true;
		Vector3 startPosition = m_Transform.position;
		//Ensures initial mvt is towards the left on awake
		int cycleCount = -1;
		float t = 0.0f;
		float rate = 1.0f/sDuration;
		while(t<1.0)
		{
			// sMagnitude is overwritten every frame, so the easing compounds and decays faster
			// than a plain lerp from the start value.
			sMagnitude = easeOutMagnitude? Easing.InterpolateFloat(sMagnitude,0.0f,t,magnitudeEaseType, magnitudeEase,0):sMagnitude;
			//Shake along the X-axis, alternating sides
			m_Transform.position = startPosition +  new Vector3(cycleCount*sMagnitude,0,0);
			t+=rate*Time.deltaTime;
			//Invert so that shifting resets as it bounces on opposite sides
			cycleCount*=-1;
			yield return null;
		}
		// Restores the exact start position; if the camera moves elsewhere during the shake, that
		// change is overwritten.
		m_Transform.position = startPosition;
		
		// isShaking stays true for one more frame after the position is restored.
		yield return null;
		isShaking = false;
	}
	
	//Same as coroutine, but with random axis instead of alternating sides
	public IEnumerator RandomShake(float sDuration, float sMagnitude, bool easeOutMagnitude)
	{
		if(isShaking) yield break;
		
		isShaking= true;
		Vector3 startPosition = m_Transform.position;
		float t = 0.0f;
		float rate = 1.0f/sDuration;
		while(t<1.0)
		{
			sMagnitude = easeOutMagnitude? Easing.InterpolateFloat(sMagnitude,0.0f,t,magnitudeEaseType,magnitudeEase, 0):sMagnitude;
			// insideUnitCircle gives a random offset in the XY plane only, with a length of at
			// most sMagnitude.
			m_Transform.position = startPosition + (Vector3)Random.insideUnitCircle * sMagnitude;
			t+=rate*Time.deltaTime;
			yield return null;
		}
		m_Transform.position = startPosition;
		yield return null;
		isShaking = false;
	}
	
}
