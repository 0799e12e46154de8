/*
 * Holds the camera's field of view and z distance for landscape and portrait. Awake caches the
 * camera and transform, sets the previous orientation to FaceDown and, when
 * useEditorTransformAsLandscape is on, replaces the landscape values with the camera's current FOV
 * and z.
 */
using UnityEngine;

//this class wont be called anywhere, god bless awake()
public class PhoneOrientationCameraCorrection : MonoBehaviour
{
    public bool useEditorTransformAsLandscape = true;

    public float landscapeFieldOfView = 60;
    public float landscapeZDistance = -8.04f;

    public float portraitFieldOfView;
    public float portraitZDistance;

    Camera m_Camera;
    Transform m_Transform;

    DeviceOrientation m_PreviousOrientation;

    void Awake()
    {
        m_Camera = GetComponent<Camera>();
        m_Transform = GetComponent<Transform>();

        m_PreviousOrientation = DeviceOrientation.FaceDown;

        if(useEditorTransformAsLandscape)
        {
            landscapeFieldOfView = m_Camera.fieldOfView;
            landscapeZDistance = m_Transform.position.z;
        }
    }

    void OnLevelWasLoaded()
    {
    }

    void Update()
    {
    }

    void ChangeOrientation(float fov, float zDistance)
    {
        m_Camera.fieldOfView = fov;
        // Vector3.forward * zDistance is (0, 0, zDistance), so x and y are reset to zero.
        m_Transform.position = Vector3.forward * zDistance;
    }
}
