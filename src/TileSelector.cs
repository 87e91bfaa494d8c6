/*
 * Each frame, focuses this object's Tile when the shared mouse position lies within its square and
 * unfocuses it otherwise, doing nothing while input is disallowed.
 */
using UnityEngine;

[RequireComponent(typeof(Tile))]
public class TileSelector : MonoBehaviour
{
    Tile mTile;

    void Awake()
    {
        mTile = GetComponent<Tile>();
    }
    
    // Update is called once per frame
    void Update()
    {
        if(!Globals.AllowInput)
        {
            return;
        }
        // The square spans 33 units each way from the centre, including its low edges and
        // excluding its high ones.
        if(Globals.mousePosition.x >= transform.position.x - 33 &&
            Globals.mousePosition.x < transform.position.x + 33)
        {
            if(Globals.mousePosition.y >= transform.position.y - 33 &&
                Globals.mousePosition.y < transform.position.y + 33)
            {
                mTile.Focus();
                return;
            }
        }
        mTile.LostFocus();
    }
}
