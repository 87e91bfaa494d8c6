/*
 * Refreshes every LevelDot child on Start and on each enable. The child index becomes the dot's
 * id, and the profile's max level picks each dot's state.
 */
using UnityEngine;

public class LevelDotManager : MonoBehaviour
{
    private void Start()
    {
        UpdateMapIcons();
    }

    private void OnEnable()
    {
        UpdateMapIcons();
    }


    private void UpdateMapIcons()
    {
        for (int i=0; i< transform.childCount; i++)
        {
            Transform t = transform.GetChild(i);

            LevelDot dot = t.GetComponent<LevelDot>();
            // Children without a LevelDot still use up an index, so ids follow sibling order.
            if (dot == null)
                continue;

            dot.SetId(i);
            // With mMaxLevel 3, dots 0 to 2 open, dot 3 flashes as the max, and dot 4 onward are
            // closed.
            if (Game.Instance.CurProfile.mMaxLevel > i)
                dot.SetOpen();
            else if (Game.Instance.CurProfile.mMaxLevel == i)
                dot.SetMax();
            else
                dot.SetClosed();
        }
    }
}
