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
			Vector3 temp = Vector3.zero;
			Vector3 end = new Vector3(1f,1f,0f);
			float t = 0.0f;
			while (t <= 1.0f){
				GameObject tempObj = Instantiate(obj, Easing.InterpolateVector(temp, end, t, e, vectorEaseFunc), Quaternion.identity) as GameObject;
				ballList.Add (tempObj);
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
			GameObject temp = Instantiate(obj, Vector3.zero, Quaternion.identity) as GameObject;
			Vector3 tempPos = temp.transform.position;
			float t = 0f;
			float rate = 1.0f/duration;
			while(t <= 1.0f){
				temp.transform.position = vectorEaseFunc(tempPos, destination, t, e);
				t += rate * Time.deltaTime;
				yield return null;
			}
			yield return null;
		}
	
	

	}
}
