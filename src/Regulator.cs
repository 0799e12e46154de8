using UnityEngine;

/// <summary>
/// Times real (unscaled) frame time: realDeltaTime is the real time between the last two frames.
/// </summary>
public class Regulator : MonoBehaviour
{
    public float realDeltaTime { get; private set; }
    private float m_LastTime;

    public void StartTimer()
    {
        m_LastTime = Time.realtimeSinceStartup;
        realDeltaTime = 0f;
    }

    void Update()
    {
        realDeltaTime = Time.realtimeSinceStartup - m_LastTime;
        m_LastTime = Time.realtimeSinceStartup;
    }
}
