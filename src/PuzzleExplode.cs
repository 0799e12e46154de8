using UnityEngine;
using System.Collections;

/// <summary>
/// Flings a puzzle piece outward from the world origin and returns it to its start or checkpoint
/// position.
/// </summary>
public class PuzzleExplode : MonoBehaviour {

    private Transform m_Transform;
    public Vector3 m_StartPos;
    public Vector3 m_CheckPointPos;
    private Quaternion m_OriginalRotation;
    private CameraShake m_CameraShake;

    public bool overrideRandom;

    protected Easing.VectorEasingFunction explodeEaseFunc = Easing.VectorEaseOut;
    public EasingType explodeEaseType = EasingType.Quintic;
    public float explodeDuration = .82f;
    public float explodeDistance = 3.4f;
    public float maxExplodeDistance = 6;

    protected Easing.VectorEasingFunction returnEaseFunc = Easing.VectorEaseIn;
    public EasingType returnEaseType = EasingType.Quintic;
    private float returnDuration = .12f;
    public float maxReturnDuration = .3f;

	// Use this for initialization
	void Awake ()
    {
        m_Transform = GetComponent<Transform>();
        m_StartPos = m_Transform.localPosition;
        m_CheckPointPos = m_Transform.localPosition;
        // World rotation is saved and restored at the start of BackToStartPos.
        m_OriginalRotation = m_Transform.rotation;
        // Needs an object tagged MainCamera that has a CameraShake component.
        m_CameraShake = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<CameraShake>();

        // Randomly explode around the world
        if (!overrideRandom)
        {
            // With the defaults, the distance lies between 3.4 and 6 and the return duration
            // between 0.12 and 0.3.
            explodeDistance = Random.Range(explodeDistance, maxExplodeDistance);
            returnDuration = Random.Range(returnDuration, maxReturnDuration);
        }
	}
	
	public IEnumerator ExplodePuzzle()
    {
        float t = 0f;
        // The explosion lasts between 0.61 and 0.65 seconds.
        float rate = 1f / Random.Range(.61f, .65f);

        StartCoroutine(m_CameraShake.Shake(.12f, .15f * 1.4f, 3, false));

        // Starting pos is the current pos
        var startPos = m_Transform.position;

        // Target pos is furhter away
        var target = Vector3.Normalize(startPos) * explodeDistance;

        // Top puzzle sometimes start at 0,0,0 so handle that here
        if (target == Vector3.zero)
        {
            target = Vector3.up * explodeDistance;
        }

        while (t < 1f)
        {
            // Interpolate ease
            m_Transform.position = Easing.InterpolateVector(startPos, target, t, explodeEaseType, explodeEaseFunc);

            // Increment lerp based on rate of increase and the time between frames
            t += rate * Time.deltaTime;
            yield return null;
        }

        // Snap to target
        m_Transform.position = target;
    }

    public IEnumerator BackToStartPos(bool toCheckPoint = false)
    {
        float t = 0f;
        // The return takes between 0.08 and 0.12 seconds.
        float rate = 1f / Random.Range(.08f, .12f);
        m_Transform.rotation = m_OriginalRotation;
        var startPos = m_Transform.position;

        // Remember we're all children of our parent's transform, so we must cast our point in local space
        var target = toCheckPoint ? transform.parent.TransformVector(m_CheckPointPos) : transform.parent.TransformVector(m_StartPos);
        while (t < 1f)
        {
            // Interpolate ease
            m_Transform.position = Easing.InterpolateVector(startPos, target, t, returnEaseType, returnEaseFunc);

            // Increment lerp based on rate of increase and the time between frames
            t += rate * Time.deltaTime;
            yield return null;
        }

        // Snap to target
        m_Transform.position = target;
    }

    public void BackToStartInstant(bool toCheckPoint = false)
    {
        m_Transform.localPosition = toCheckPoint ? m_CheckPointPos : m_StartPos;
    }

    public void SetCheckpointPosition()
    {
        m_CheckPointPos = m_Transform.localPosition;
    }

}
