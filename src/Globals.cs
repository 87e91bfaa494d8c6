/*
 * Static state shared by all code: the mouse position shifted by a fixed offset, a global input
 * switch and the grid bounds.
 */
using UnityEngine;

public class Globals
{
    public static Vector3 mouseOffset = new Vector3(512.0f, 384.0f);
    public static Vector3 mousePosition
    {
        get { return Input.mousePosition - mouseOffset; }
    }
    public static bool AllowInput = true;

    public static int MAX_COL = 13;
    public static int MAX_ROW = 10;
}
