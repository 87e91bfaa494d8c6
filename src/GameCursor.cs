/*
 * Puts the assigned cursor texture, hotspot and mode into effect on Awake. TurnOffCustom brings
 * back the system default cursor by passing a null texture.
 */
using UnityEngine;

public class GameCursor : MonoBehaviour
{
    public Texture2D mCursorTexture;
    public CursorMode mCursorMode;
    public Vector2    mHotSpot = Vector2.zero;

    void Awake()
    {
        TurnOnCustom();
    }

    public void TurnOnCustom()
    {
        Cursor.SetCursor(mCursorTexture, mHotSpot, mCursorMode);
    }

    public void TurnOffCustom()
    {
        Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto);  
    }

}
