using UnityEngine;
using UnityEngine.UI;

public class PuzzleSelectButton : MonoBehaviour {


	// Use this for initialization
	void Start ()
    {
    }

	void Update ()
    {
    }
}
