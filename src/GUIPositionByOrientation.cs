using UnityEngine;

//This component adjusts the position of a RectTransform based on the device orientation
public class GUIPositionByOrientation : MonoBehaviour {

    /// <summary>
    /// Anchor position meant for landscape; portraitTransform holds the portrait layout.
    /// </summary>
    public Vector2 lamdscapeAnchorPosition;
    public RectTransform portraitTransform;
    public bool useEditorTransformAsLandscape = true;

    private RectTransform m_RectTransform;
    private DeviceOrientation m_PreviousOrientation;

	// Use this for initialization
	void Awake () {
        m_RectTransform = GetComponent<RectTransform>();

        if(!m_RectTransform) 
		{
			Debug.Log("This component is not attached to a valid GUIgameObject");
		}

        // Unknown as the starting value, so the first real orientation reading always counts as a
        // change.
        m_PreviousOrientation = DeviceOrientation.Unknown;
    }
	
	// Update is called once per frame
	void Update ()
    {
	    
	}

    class GUIPositionWrapper
    {
        public Vector2 anchorPosition;
        public Vector2 dimensions;
    }
}
