/*
 * Game-wide options stored as JSON in settings.dat under persistentDataPath, with defaults set in
 * the constructor. Load overwrites the fields only if the file exists, and applies the fullscreen
 * state at once.
 */
using System;
using System.IO;
using UnityEngine;

[Serializable]
public class Settings
{
    public float mMusic;
    public float mSounds;
    public bool mFullscreen;
    public bool mCustomCursor;
    /// <summary>
    /// Not set in the constructor, so it defaults to 0, the first profile slot.
    /// </summary>
    public int mCurProfileId;
    public int mLanguageId;

    public Settings(){
        mFullscreen = true;
        mCustomCursor = true;
        mMusic = 0.8f;
        mSounds = 0.8f;
        mLanguageId = 0;
    }

    public void Save(){
        string json = JsonUtility.ToJson(this);
        File.WriteAllText(Application.persistentDataPath + "/settings.dat", json);
    }

    public void Load(){
        // A missing file leaves the constructor defaults in place.
        if(File.Exists(Application.persistentDataPath + "/settings.dat") == false)
            return;

        string json = File.ReadAllText(Application.persistentDataPath + "/settings.dat");

        Settings dat = JsonUtility.FromJson<Settings>(json);

        mFullscreen = dat.mFullscreen;
        mCustomCursor = dat.mCustomCursor;
        mMusic = dat.mMusic;
        mSounds = dat.mSounds;
        mCurProfileId = dat.mCurProfileId;
        mLanguageId = dat.mLanguageId;
        // Only fullscreen is applied here; audio, cursor and language are left to the caller.
        Screen.fullScreen = mFullscreen;
    }
}
