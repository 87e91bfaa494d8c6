/*
 * Per-level player statistics: score, gold tiles and coins, rocks, a counter per symbol id, time
 * used and the level's remaining requirements. The requirement values are set with Set methods and
 * counted down with Dec methods. Clear resets everything and is called from Start.
 */
using UnityEngine;

public class PlayerStat : MonoBehaviour
{
    int mScore;
    int mGoldTiles;
	int mGoldCoins;
    int mRocks;
    /// <summary>
    /// Allocated by Clear, so symbol counters exist only after Start or an explicit Clear has run.
    /// </summary>
    int[] mSymbolCount;
	/// <summary>
	/// The Req fields hold what remains of the goal; the Dec methods do not clamp, so they can go
	/// below zero.
	/// </summary>
	int mReqSymId;
	int mReqSymCount;
	int mReqGoldTiles;
	int mReqGoldSkulls;
	int mReqRocks;
	float mTimeUsed;

    void Start(){
        Clear();
    }

    public void Clear(){
        // A counter per symbol id below S_MAXSYMBOLS; the others are ignored on increment and
        // read as 0.
        mSymbolCount = new int[(int)Symbol.SYM_IDS.S_MAXSYMBOLS];
        mScore = 0;
        mGoldTiles = 0;
        mRocks = 0;
		mReqSymId = 0;
		mReqSymCount = 0;
		mReqGoldTiles = 0;
		mReqGoldSkulls = 0;
		mReqRocks = 0;
		mGoldCoins = 0;
		mTimeUsed = 0.0f;
    }

	public int GetGoldCoins(){return mGoldCoins;}
	public void IncGoldCoins(int v){mGoldCoins += v;}

	public void IncTimeUsed(float time){mTimeUsed += time;}
	public float GetTimeUsed(){return mTimeUsed;}

    //INCREMENT    
    public void IncScore(int score){
        mScore += score;
    }

    public void IncGoldTiles(){
        mGoldTiles++;
    }

    public void IncRock(){
        mRocks++;
    }

    /// <summary>
    /// Ids at or above S_MAXSYMBOLS are ignored.
    /// </summary>
    public void IncSymbol(int symbolId){
        if(symbolId >= (int)Symbol.SYM_IDS.S_MAXSYMBOLS)
            return;
        mSymbolCount[symbolId]++;
    }

	//GET
    public int GetScore(){return mScore;}
    public int GetGoldTiles() { return mGoldTiles; }
    public int GetRocks() { return mRocks; }

	/// <summary>
	/// Ids at or above S_MAXSYMBOLS read as 0 rather than indexing past the array.
	/// </summary>
	public int GetSymbolCount(int symbolId){
		if(symbolId >= (int)Symbol.SYM_IDS.S_MAXSYMBOLS)
			return 0;
		return mSymbolCount[symbolId];
	}
	public int GetReqSymId() { return mReqSymId; } 
	public int GetReqSymCount() { return mReqSymCount; }
	public int GetReqGoldTiles() { return mReqGoldTiles; }
	public int GetReqGoldSkulls() { return mReqGoldSkulls; }
	public int GetReqRocks() { return mReqRocks; }


	//DECREMENT
	public void DecReqSymCount(int v = 1){mReqSymCount -= v;}
	/// <summary>
	/// The default step is 1; a call with 3 lowers the remaining gold tiles by 3.
	/// </summary>
	public void DecReqGoldTiles(int v = 1){mReqGoldTiles -= v;}
	public void DecReqGoldSkulls(int v = 1){mReqGoldSkulls -= v;}
	public void DecReqRocks(int v = 1){mReqRocks -= v; }

	//SET
	public void SetReqSymId(int v){mReqSymId = v;}
	public void SetReqSymCount(int v){mReqSymCount = v;}
	public void SetReqGoldTiles(int v){mReqGoldTiles = v;}
	public void SetReqGoldSkulls(int v){mReqGoldSkulls = v;}
	public void SetReqRocks(int v){mReqRocks = v;}
}
