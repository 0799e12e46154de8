using System.Collections.Generic;
using UnityEngine;

public class LevelManager : MonoBehaviour
{
    public static int moveCount;

    public GameObject currentContainer;
    public List<GameObject> containerList;
}
