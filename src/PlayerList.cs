/*
 * Holds the five profile slot items, selects one by turning its Toggle on, and returns one by
 * index.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class PlayerList : MonoBehaviour
{
    public List<PlayerItem> mPlayers;

    public void SelectItem(int id){
        mPlayers[id].GetComponent<Toggle>().isOn = true;
    }

    public PlayerItem GetPlayer(int id){
        // Returns null for ids outside 0..4, while SelectItem has no such check.
        if(id < 0 || id > 4)
            return null;

        return mPlayers[id];
    }
}
