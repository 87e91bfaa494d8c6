/*
 * Unity component that holds a public list of level assets.
 */
using System.Collections.Generic;
using UnityEngine;

public class LevelLoader : MonoBehaviour
{
    public List<LevelAsset> mLevels;
    
    void Start()
    {
        
    }
}
