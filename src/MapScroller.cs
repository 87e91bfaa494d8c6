/*
 * Scrolls the map up or down while the pointer sits near the top or bottom of the screen, easing
 * toward a fixed end position. Scrolling is off after each enable until OnMapReady is called.
 */
using UnityEngine;

public class MapScroller : MonoBehaviour
{
    bool     mCanScroll  = false;
    Vector3  mTop        = new Vector3(0.0f, -384.0f, 0.0f);
    Vector3  mBot        = new Vector3(0.0f,  384.0f, 0.0f);

    private void OnEnable()
    {
        mCanScroll = false;
    }

    public void OnMapReady()
    {
        mCanScroll = true;
    }

    // Update is called once per frame
    void Update()
    {
        HandleScroll();
    }



    private void HandleScroll()
    {
        if (!mCanScroll)
            return;

        // Above 700 screen pixels the map eases toward mTop, and below 100 toward mBot. Lerping by
        // deltaTime covers a fraction of the remaining distance each frame, so the motion slows
        // near each end.
        if (Input.mousePosition.y > 700)
            transform.position = Vector3.Lerp(transform.position, mTop, Time.deltaTime * 1.0f);

        if (Input.mousePosition.y < 100)
            transform.position = Vector3.Lerp(transform.position, mBot, Time.deltaTime * 1.0f);
    }

}
