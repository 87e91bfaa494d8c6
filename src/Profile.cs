/*
 * Serializable save record for one player: name, progress, gold, owned item uuids, per-level high
 * scores and a pending new unlock. ResetProfile restores defaults and grants the starting items.
 * Save writes the object as JSON to playerData<id>.dat under persistentDataPath. Load reads it
 * back into this instance field by field.
 */
using System;
using System.IO;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class Profile{
    public string mProfName;
    public int mMaxLevel;
    public bool mInUse;
	public int mScore;
	public int mGold;
	public bool mTimeMode;
	public List<int> mOwnedUuids = new List<int>();
	/// <summary>
	/// Ten values, cleared by ResetProfile and overwritten by Load.
	/// </summary>
	public float[] mPixieDustValue = new float[10];
    /// <summary>
    /// -1 means no pending unlock; HasNewUnlock treats any value of 0 or below as none.
    /// </summary>
    public int mNewUnlock = -1;

    /// <summary>
    /// One best score per level id, 0..199.
    /// </summary>
    public int[] mHighScores = new int[200];

    public Profile(){
        ResetProfile();
    }

    /// <summary>
    /// mProfName and mInUse are left as they are; only progress, gold, scores and items are reset.
    /// </summary>
    public void ResetProfile(){
        mMaxLevel = 0;
		mScore = 0;
		mGold = 0;
		mTimeMode = false;
        mNewUnlock = -1;
        for(int i = 0; i < mPixieDustValue.Length; i++)
            mPixieDustValue[i] = 0.0f;

        for(int i = 0; i < mHighScores.Length; i++){
            mHighScores[i] = 0;
        }

        mOwnedUuids.Clear();

        // Runs after the list is cleared, so a reset profile always owns uuids 1 and 13.
        GiveDefaultItems();
    }

    void GiveDefaultItems(){
        mOwnedUuids.Add(1);
        mOwnedUuids.Add(13);
    }

    public void IncScore(int newScore){
        mScore += newScore;
    }

    public void IncGold(int newGold){
        mGold += newGold;
    }

    public void DecGold(int newGold){
        mGold -= newGold;
    }

    /// <summary>
    /// Capped at 99: from 99 it goes to 100 and back to 99.
    /// </summary>
    public void IncMaxLevel(){
        mMaxLevel++;
		if(mMaxLevel >= 100)
			mMaxLevel = 99;
    }

    public int GetMaxLevel(){
		return mMaxLevel;
    }

    //high score
    public int GetHighScore(int levelId){
        // No range check here, unlike SetHighScore.
        return mHighScores[levelId];
    }

    /// <summary>
    /// Ids of 200 or more are ignored, and a lower score never replaces a higher one: stored 500,
    /// new 400 keeps 500.
    /// </summary>
    public void SetHighScore(int levelId, int score){
        if(levelId >= mHighScores.Length)
            return;
        
        if(mHighScores[levelId] > score) 
            return;

        mHighScores[levelId] = score;
    }

    //item
    public void Purchase(int uuid, int gold){
        // Buying an owned item costs nothing; gold is not checked, so mGold can go below zero.
        if(HasItem(uuid))
            return;
        
        DecGold(gold);
        mOwnedUuids.Add(uuid);
    }

    public int NumItemsOwned(){
        return mOwnedUuids.Count;
    }

    public bool HasItem(int uuid){
        return mOwnedUuids.Contains(uuid);
    }

    //New Item Unlock
    public bool HasNewUnlock(){
        return mNewUnlock > 0;
    }

    public void SetNewUnlock(int uuid){
        mNewUnlock = uuid;
    }

    public void ClearNewUnlock(){
        mNewUnlock = -1;
    }

    public int GetNewUnlock(){
        return mNewUnlock;
    }

    //load/save
    public void Save(int profileId){
        // One file per slot id, so slots 0..4 never share a file.
        string json = JsonUtility.ToJson(this);
        File.WriteAllText(Application.persistentDataPath + "/playerData" + profileId + ".dat", json);
    }
    
    public void Load(int profileId){
        // With no file, the instance keeps its current values.
        if(File.Exists(Application.persistentDataPath + "/playerData" + profileId + ".dat") == false)
            return;
        
        string json = File.ReadAllText(Application.persistentDataPath + "/playerData" + profileId + ".dat");
        
        // Values are copied into this instance rather than replacing it, so references held
        // elsewhere stay valid.
        Profile dat = JsonUtility.FromJson<Profile>(json);

        mProfName = dat.mProfName;
        mMaxLevel = dat.mMaxLevel;
        mInUse = dat.mInUse;
		mScore = dat.mScore;
		mGold = dat.mGold;
		mTimeMode = dat.mTimeMode;
		mNewUnlock = dat.mNewUnlock;
		
		// Copies into the existing arrays; a stored array longer than 10 or 200 entries makes
		// CopyTo throw.
		dat.mPixieDustValue.CopyTo(mPixieDustValue, 0);
        if(dat.mHighScores != null)
            dat.mHighScores.CopyTo(mHighScores, 0);

        // The owned list is replaced wholesale, so the default items survive only if the file
        // lists them.
        mOwnedUuids.Clear();
        foreach(int uuid in dat.mOwnedUuids){
            mOwnedUuids.Add(uuid);
        }
    }
}
