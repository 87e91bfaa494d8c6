/*
 * Swings the object about Z around mOffsetAngle by up to mMaxRot degrees either way, as a sine of
 * time scaled by mSpeed.
 */
using UnityEngine;

public class Rotate : MonoBehaviour
{
    public float mOffsetAngle = 0;
    public float mMaxRot = 0;
    public float mSpeed = 0;

    void Start()
    {
    
    }

    void Update()
    {
        transform.rotation = Quaternion.Euler(0.0f, 0.0f, mOffsetAngle + mMaxRot * Mathf.Sin(Time.time * mSpeed));
    }
}
