using UnityEngine;

/// <summary>
/// Marks one face colour of the light cube; indicators sort by the face their position points to.
/// </summary>
public class LightColorIndicator : MonoBehaviour
{
    public Color associatedColor;

    /// <summary>
    /// Face order: 0 left (-x), 1 right (+x), 2 bottom (-y), 3 top (+y), 4 front (-z), 5 back (+z).
    /// </summary>
    static int FaceIndex(Vector3 p)
    {
        float ax = Mathf.Abs(p.x), ay = Mathf.Abs(p.y), az = Mathf.Abs(p.z);
        if (ax >= ay && ax >= az)
            return p.x < 0 ? 0 : 1;
        if (ay >= az)
            return p.y < 0 ? 2 : 3;
        return p.z < 0 ? 4 : 5;
    }

    public static int SortLightIndicatorAscending(LightColorIndicator l1, LightColorIndicator l2)
    {
        return FaceIndex(l1.transform.position).CompareTo(FaceIndex(l2.transform.position));
    }
}
