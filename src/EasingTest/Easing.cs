/*
 * Easing curves turn a progress value t, normally 0 to 1, into an eased fraction, and the
 * interpolation helpers scale that fraction onto a start-to-end range. EaseIn picks the curve by
 * EasingType, EaseOut mirrors it and EaseInOut joins the two halves. The Spawner component lets
 * keys choose the vector ease that its coroutines use as they step t each frame to lay out balls
 * or move a spawned object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public enum EasingType
{
	Linear,
	Quadratic,
	Cubic,
	Quartic,
	Quintic,
	Sin,
	Bounce,

}

/// <summary>
/// Easing curves: each runs 0 to 1 as t runs 0 to 1, and Interpolate maps that onto start..end.
/// </summary>
public static class Easing
{
	public delegate float EasingFunction(float t, EasingType type, int bounces, float bounceDecay);
	public delegate Vector3 VectorEasingFunction(Vector3 start, Vector3 end, float t, EasingType type);

	/// <summary>
	/// bounces and bounceDecay shape the Bounce curve only: each rebound is bounceDecay times lower
	/// than the one before.
	/// </summary>
	public static float InterpolateFloat(float start, float end, float t, EasingType type, EasingFunction func, int bounces = 0, float bounceDecay = 2f)
	{
		return start + (end - start) * func(t, type, bounces, bounceDecay);
	}

	public static Vector3 InterpolateVector(Vector3 start, Vector3 end, float t, EasingType type, VectorEasingFunction func)
	{
		return func(start, end, t, type);
	}

	public static float EaseIn(float t, EasingType type, int bounces = 0, float bounceDecay = 2f)
	{
		switch (type)
		{
			case EasingType.Quadratic: return t * t;
			case EasingType.Cubic: return t * t * t;
			case EasingType.Quartic: return t * t * t * t;
			case EasingType.Quintic: return t * t * t * t * t;
			case EasingType.Sin: return 1f - Mathf.Cos(t * Mathf.PI / 2f);
			case EasingType.Bounce: return Bounce(t, bounces, bounceDecay);
			default: return t;
		}
	}

	public static float EaseOut(float t, EasingType type, int bounces = 0, float bounceDecay = 2f)
	{
		// Mirrors the curve through its centre, so a slow start becomes a slow finish: Quadratic
		// at t 0.25 gives 1 − 0.75² = 0.4375.
		return 1f - EaseIn(1f - t, type, bounces, bounceDecay);
	}

	public static float EaseInOut(float t, EasingType type, int bounces = 0, float bounceDecay = 2f)
	{
		// Each half runs its curve at double speed and half height, and the two halves meet at
		// 0.5; Quadratic gives 0.125 at t 0.25 and 0.875 at t 0.75.
		if (t < 0.5f)
			return 0.5f * EaseIn(2f * t, type, bounces, bounceDecay);
		return 0.5f + 0.5f * EaseOut(2f * t - 1f, type, bounces, bounceDecay);
	}

	public static float EaseInFloat(float t, EasingType type, int bounces = 0, float bounceDecay = 2f)
	{
		return EaseIn(t, type, bounces, bounceDecay);
	}

	public static float EaseInOutFloat(float t, EasingType type, int bounces = 0, float bounceDecay = 2f)
	{
		return EaseInOut(t, type, bounces, bounceDecay);
	}

	public static Vector3 VectorEaseIn(Vector3 start, Vector3 end, float t, EasingType type)
	{
		// No bounce arguments are passed, here or in the two functions below, so Bounce gets
		// bounces 0 and is a plain t² drop.
		return start + (end - start) * EaseIn(t, type);
	}

	public static Vector3 VectorEaseOut(Vector3 start, Vector3 end, float t, EasingType type)
	{
		return start + (end - start) * EaseOut(t, type);
	}

	public static Vector3 VectorEaseInOut(Vector3 start, Vector3 end, float t, EasingType type)
	{
		return start + (end - start) * EaseInOut(t, type);
	}

	/// <summary>
	/// Yields the eased value once a frame until duration has passed, ending on end.
	/// </summary>
	public static IEnumerator CoEase(float start, float end, float duration, EasingType type, EasingFunction func)
	{
		// t advances by each frame's share of duration, so progress follows real time; the loop
		// stops short of 1, and the last yield gives end exactly.
		for (float t = 0f; t < 1f; t += Time.deltaTime / duration)
			yield return InterpolateFloat(start, end, t, type, func);
		yield return end;
	}

	/// <summary>
	/// A drop from 0 that lands on 1 and rebounds the given number of times, each rebound
	/// bounceDecay times lower, timed as a falling body: a height h takes sqrt(h) to fall.
	/// </summary>
	static float Bounce(float t, int bounces, float bounceDecay)
	{
		if (t >= 1f)
			return 1f;

		// total is the whole run in fall-time units: 1 for the first drop, plus
		// 2·sqrt(bounceDecay^−i) for rebound i to rise and fall back; bounceDecay 2 with one
		// bounce gives 1 + 1.414 = 2.414.
		float total = 1f;
		for (int i = 1; i <= bounces; i++)
			total += 2f * Mathf.Sqrt(Mathf.Pow(bounceDecay, -i));

		// Rescales t so the drop and every rebound fit inside 0..1; in that example t 0.2 gives
		// time 0.483 and value 0.233.
		float time = t * total;
		if (time < 1f)
			return time * time;

		time -= 1f;
		for (int i = 1; i <= bounces; i++)
		{
			float half = Mathf.Sqrt(Mathf.Pow(bounceDecay, -i));
			if (time < 2f * half)
			{
				// fromTop runs from −half to +half, so the value is 1 at both ends of the rebound
				// and 1 − bounceDecay^−i at its peak, which is 0.5 in the example.
				float fromTop = time - half;
				return 1f - (half * half - fromTop * fromTop);
			}
			time -= 2f * half;
		}
		return 1f;
	}
}

namespace EasingTest{

	public class Spawner : MonoBehaviour {
		public GameObject obj;
		public List<GameObject> ballList;
		public EasingType e;
		float outY;
		public float rate = 0.01f;
		public Vector3 destination = new Vector3(3.0f, 3.0f, 0.0f);

		public Easing.EasingFunction easeFunc = Easing.EaseIn;
		public Easing.VectorEasingFunction vectorEaseFunc = Easing.VectorEaseIn;

		void Awake () {
		
		}
	
		// Update is called once per frame
		void Update () {
			if(Input.GetKeyDown("1")){
				vectorEaseFunc = Easing.VectorEaseIn;
			}
			if(Input.GetKeyDown("2")){
				vectorEaseFunc = Easing.VectorEaseOut;
			}
			if(Input.GetKeyDown("3")){
				vectorEaseFunc = Easing.VectorEaseInOut;
			}
			if(Input.GetKeyDown("r")){
				StartCoroutine(MovePlayer(20.0f));
			}
			if(Input.GetKeyDown("s")){
				ClearBallList();
			}
			if(Input.GetKeyDown("a")){
				ClearBallList();
				StartCoroutine(Spawn());
			}
		}

		void ClearBallList(){
			foreach(GameObject b in ballList){
				Destroy(b);
			}
			ballList.Clear ();
		}

		
		
		IEnumerator Spawn(){
			Vector3 start = Vector3.zero;
			Vector3 end = new Vector3(1f,1f,0f);
			float t = 0.0f;
			// t grows by rate each frame rather than by elapsed time, so rate 0.01 places about
			// 100 balls from (0,0,0) to (1,1,0) over as many frames.
			while (t <= 1.0f){
				GameObject ball = Instantiate(obj, Easing.InterpolateVector(start, end, t, e, vectorEaseFunc), Quaternion.identity);
				ballList.Add (ball);
				t += rate;
				yield return null;
				
			}
			yield return null;
		}

		IEnumerator StartInterp(){
			yield return StartCoroutine(Easing.CoEase(5.0f, 9.0f, 100.0f, e, Easing.EaseIn));
			yield return null;
		}

		IEnumerator MovePlayer(float duration){
			GameObject player = Instantiate(obj, Vector3.zero, Quaternion.identity);
			Vector3 startPosition = player.transform.position;
			float t = 0f;
			// This local rate shadows the field and is progress per second: duration 20 gives
			// 0.05.
			float rate = 1.0f/duration;
			while(t <= 1.0f){
				// vectorEaseFunc is read each frame, so pressing 1 to 3 mid-move changes the curve
				// from that point on.
				player.transform.position = vectorEaseFunc(startPosition, destination, t, e);
				t += rate * Time.deltaTime;
				yield return null;
			}
			yield return null;
		}
	
	

	}
}
