/*
 * Each frame, sets x and y scale to mOffsetScale plus mMaxScale times a sine of time times mSpeed,
 * keeping z at 1.
 */
using UnityEngine;

public class Zoomer : MonoBehaviour
{
    public float mOffsetScale = 1.0f;
    public float mMaxScale;
    public float mSpeed;

    Vector3 mScale;

    // Update is called once per frame
    void Update()
    {
        mScale.x = mOffsetScale + mMaxScale * Mathf.Sin(Time.time * mSpeed);
        mScale.y = mOffsetScale + mMaxScale * Mathf.Sin(Time.time * mSpeed);
        mScale.z = 1f;
        transform.localScale = mScale;
    }
}
