/*
 * Drops a star from 50 units above its starting position back onto it with a bounce easing. Awake
 * records that position, so PlayBounce must run after Awake and lands wherever the object was at
 * that time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StarAwardedAnim : MonoBehaviour
{
    private Transform m_Transform;
    private Vector3 m_TargetPosition;

    private float bounceHeight;
    private float bounceDuration = .5f;
    private int numberOfBounces = 4;

    void Awake()
    {
        m_Transform = transform;
        m_TargetPosition = m_Transform.position;
        bounceHeight = 50f;
    }

    public IEnumerator PlayBounce(){
        float t = 0f;
        // With bounceDuration .5 the rate is 2, so the drop, with numberOfBounces set to 4, takes
        // about half a second.
        float rate = 1f / bounceDuration;

        float startY = m_TargetPosition.y + bounceHeight;
        float targetY = m_TargetPosition.y;

        // Y is zeroed here because the eased height is added back through Vector3.up.
        Vector3 temp = new Vector3(m_TargetPosition.x, 0, m_TargetPosition.z);

        while (t < 1f){
            m_Transform.position = temp + (Vector3.up * Easing.InterpolateFloat(startY, targetY, t, EasingType.Bounce, Easing.EaseInFloat, numberOfBounces));
            t += rate * Time.deltaTime;
            yield return null;
        }

        // Ends at the parent's origin in local space rather than at the recorded world position.
        m_Transform.localPosition = Vector3.zero;
    }
}
