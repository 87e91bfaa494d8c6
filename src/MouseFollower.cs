/*
 * Moves the object to Globals.mousePosition each frame while useMouse is set.
 */
using UnityEngine;

public class MouseFollower : MonoBehaviour
{
    public bool useMouse = false;

    void Update(){
        if(useMouse)
            transform.position = Globals.mousePosition;
    }
}
