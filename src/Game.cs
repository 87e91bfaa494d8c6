using com.ootii.Messages;
using I2.Loc;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Singleton of the game scene: settings, the five profiles, the current level and its rules on the
/// board (swaps, lines, specials, power-ups, win and loss).
/// </summary>
public class Game : MonoBehaviour
{
    public static Game Instance;

    public GameCursor mGameCursor;
    public PowerupCursor mPowerupCursor;
    public PlayerStat mPlayerStat;
    public LevelLoader mLevelLoader;
    public AudioClip mMenuMusic;

    /// <summary>
    /// Store items that charge each pixie bar, tier I and II: single, key, hammer, random.
    /// </summary>
    static readonly int[,] mPixieItems = { { 13, 17 }, { 15, 19 }, { 14, 18 }, { 16, 20 } };

    Settings mSettings;
    Profile[] mProfiles = new Profile[5];
    int mLevelId;
    bool mIsRunning;
    bool mIsPaused;
    Symbol mSelected;
    int mDestroyedFrame = -1;
    // The cursor and fullscreen settings last applied; the options that apply live leave the
    // toggles' own live state alone.
    bool? mAppliedCursor, mAppliedFullscreen;

    public Profile CurProfile { get { return mProfiles[mSettings.mCurProfileId]; } }

    void Awake()
    {
        Instance = this;

        mSettings = new Settings();
        mSettings.Load();
        for (int i = 0; i < mProfiles.Length; i++)
        {
            mProfiles[i] = new Profile();
            mProfiles[i].Load(i);
        }

        // Added before the menus wake, so these run before their own listeners.
        MessageDispatcher.AddListener("GAME_START", OnGameStarted, true);
        MessageDispatcher.AddListener("SYM_SELECTED", OnSymSelected, true);
        MessageDispatcher.AddListener("SYM_HOVERED", OnSymHovered, true);
        MessageDispatcher.AddListener("SYMBOL_POPPED", OnSymbolPopped, true);
        MessageDispatcher.AddListener("SYMBOL_DESTROYED", OnSymbolDestroyed, true);
        MessageDispatcher.AddListener("SYMBOL_PIXIEDUST_POPPED", OnPixieDustPopped, true);
        MessageDispatcher.AddListener("TILE_GOLD_DESTROYED", OnGoldDestroyed, true);
        MessageDispatcher.AddListener("TILE_ROCK_DESTROYED", OnRockDestroyed, true);
        MessageDispatcher.AddListener("POWERUP_USED", OnPowerupUsed, true);
    }

    /// <summary>
    /// The managers are awake by now.
    /// </summary>
    void Start()
    {
        ApplySettings();
    }

    #region Settings and profiles

    public Settings GetSettings() { return mSettings; }
    public void SaveSettings() { mSettings.Save(); }
    public Profile GetProfile() { return CurProfile; }
    public Profile GetProfile(int id) { return mProfiles[id]; }
    public void SetSelectedProfile(int id) { mSettings.mCurProfileId = id; }
    public void SaveProfile() { CurProfile.Save(mSettings.mCurProfileId); }

    public void ApplySettings()
    {
        foreach (AudioSource track in AudioManager.Instance.mAudioTracks)
            track.volume = mSettings.mSounds;
        AudioManager.Instance.mLoopTrack.volume = mSettings.mSounds;
        MusicManager.Instance.mPrimarySource.volume = mSettings.mMusic;
        MusicManager.Instance.mSecondarySource.volume = mSettings.mMusic;

        if (mAppliedCursor != mSettings.mCustomCursor)
        {
            if (mSettings.mCustomCursor)
                mGameCursor.TurnOnCustom();
            else
                mGameCursor.TurnOffCustom();
        }

        if (mAppliedFullscreen != mSettings.mFullscreen)
            Screen.fullScreen = mSettings.mFullscreen;
        mAppliedCursor = mSettings.mCustomCursor;
        mAppliedFullscreen = mSettings.mFullscreen;
        LocalizationManager.CurrentLanguage = LocalizationManager.GetAllLanguages()[mSettings.mLanguageId];
    }

    /// <summary>
    /// Adds the level's score and gold to the profile; a first win of the max level raises it and
    /// unlocks the unowned store item whose minlevel is the new max level.
    /// </summary>
    public void UpdateProfileFromStats()
    {
        Profile profile = CurProfile;
        profile.IncScore(GetScore());
        profile.IncGold(GetGoldTiles() + GetGoldCoins() + GetGoldBonus());
        profile.SetHighScore(mLevelId, GetScore());

        if (mLevelId != profile.GetMaxLevel())
            return;

        profile.IncMaxLevel();
        BonusItemInfoList items = BonusItemInfoList.CreateFromResource("Databases/Powerups");
        for (int i = 0; i < items.GetNumItems(); i++)
        {
            BonusItemInfo info = items.GetItem(i);
            if (info.mMinLevel == profile.GetMaxLevel() && !profile.HasItem(info.mUuid))
                profile.SetNewUnlock(info.mUuid);
        }
    }

    public bool HasNewUnlocks() { return CurProfile.HasNewUnlock(); }
    public int GetNewUnlock() { return CurProfile.GetNewUnlock(); }
    public void ClearNewUnlock() { CurProfile.ClearNewUnlock(); }

    /// <summary>
    /// Bars: 0 single, 1 key (web), 2 hammer (rock), 3 bolt; kept with the profile.
    /// </summary>
    public float GetPixieValue(int i) { return CurProfile.mPixieDustValue[i]; }
    public void SetPixieValue(int i, float v) { CurProfile.mPixieDustValue[i] = v; }

    #endregion

    #region Level and stats

    LevelAsset GetLevel() { return mLevelLoader.mLevels[mLevelId]; }
    public void SetLevel(int id) { mLevelId = id; }
    public int GetLevelId() { return mLevelId; }
    public AudioClip GetLevelMusic() { return GetLevel().mMusicClip; }
    public AudioClip GetMenuMusic() { return mMenuMusic; }
    public float GetTimeLimit() { return GetLevel().mTime; }

    public PlayerStat GetPlayerStat() { return mPlayerStat; }
    public int GetScore() { return mPlayerStat.GetScore(); }
    public int GetGoldTiles() { return mPlayerStat.GetGoldTiles(); }
    public int GetGoldCoins() { return mPlayerStat.GetGoldCoins(); }
    public float GetTimeUsed() { return mPlayerStat.GetTimeUsed(); }
    public int GetReqGoldTiles() { return mPlayerStat.GetReqGoldTiles(); }
    public int GetReqRocks() { return mPlayerStat.GetReqRocks(); }
    public int GetReqGoldSkulls() { return mPlayerStat.GetReqGoldSkulls(); }
    public int GetReqSymbols() { return mPlayerStat.GetReqSymCount(); }
    public int GetReqSymbolId() { return mPlayerStat.GetReqSymId(); }

    /// <summary>
    /// One gold per 100 points.
    /// </summary>
    public int GetGoldBonus() { return GetScore() / 100; }

    public void ChangePowerUpCursor(PowerupCursor.TYPE type, int version)
    {
        mPowerupCursor.SetCursorType(type, version);
    }

    public bool IsPaused() { return mIsPaused; }

    public void Pause()
    {
        mIsPaused = true;
        Globals.AllowInput = false;
    }

    public void Resume()
    {
        mIsPaused = false;
        Globals.AllowInput = true;
    }

    public void DisableInput() { Globals.AllowInput = false; }

    public void ClearGame()
    {
        StopLevel();
        mPowerupCursor.Clear();
        // The old board goes at the frame's end; switched off at once, its swap stopped and its
        // pending drops called off, it spawns, falls and pops nothing into the new one.
        StopAllCoroutines();
        foreach (Transform root in new[] { TileManager.Instance.mTileRoot, SymbolManager.Instance.mSymRoot })
            for (int i = 0; i < root.childCount; i++)
                root.GetChild(i).gameObject.SetActive(false);
        foreach (Symbol s in SymbolManager.Instance.mSymRoot.GetComponentsInChildren<Symbol>(true))
            s.CancelInvoke();
        TileManager.Instance.Reset();
        SymbolManager.Instance.Reset();
        mPlayerStat.Clear();
        mIsPaused = false;
    }

    void StopLevel()
    {
        mIsRunning = false;
        MessageDispatcher.SendMessage("GAME_END");
    }

    /// <summary>
    /// Ends the level with its results or fail menu over the HUD.
    /// </summary>
    void EndLevel(string menu)
    {
        StopLevel();
        Globals.AllowInput = false;
        MenuManager.PushMenu(menu);
    }

    #endregion

    #region Board

    /// <summary>
    /// Builds the level's board and requirements. Objectives read "qty, sym, gold tiles, rocks,
    /// gold skulls"; a flag of 1 requires all of that kind on the new board.
    /// </summary>
    void OnGameStarted(IMessage msg)
    {
        LevelAsset level = GetLevel();
        SymbolManager.Instance.SetSymbols(level.SymbolsUsed);
        TileManager.Instance.CreateGrid(level.Tiles, level.Symbols, level.GoldTiles, level.RockTiles);

        int gold = 0, rocks = 0, skulls = 0;
        foreach (Tile t in TileManager.Instance.mTileGrid)
        {
            if (t == null)
                continue;
            if (t.IsGold()) gold++;
            if (t.IsRock()) rocks++;
            if (t.MySymbol != null && t.MySymbol.mSymbolId == Symbol.SYM_IDS.S_GOLDSKULL) skulls++;
        }

        string[] objectives = level.Objectives.Split(',');
        mPlayerStat.SetReqSymCount(int.Parse(objectives[0]));
        mPlayerStat.SetReqSymId(int.Parse(objectives[1]));
        mPlayerStat.SetReqGoldTiles(int.Parse(objectives[2]) == 1 ? gold : 0);
        mPlayerStat.SetReqRocks(int.Parse(objectives[3]) == 1 ? rocks : 0);
        mPlayerStat.SetReqGoldSkulls(int.Parse(objectives[4]) == 1 ? skulls : 0);

        mSelected = null;
        mIsRunning = true;
    }

    /// <summary>
    /// The clock runs while the level runs, unpaused, with input on. At rest the board pops its
    /// lines, or is won; timed mode loses when the time is up first.
    /// </summary>
    void LateUpdate()
    {
        if (!mIsRunning)
            return;

        if (!mIsPaused && Globals.AllowInput)
            mPlayerStat.IncTimeUsed(Time.deltaTime);

        if (IsAtRest() && !PopLines() && GetReqSymbols() <= 0 && GetReqGoldTiles() <= 0 && GetReqRocks() <= 0 && GetReqGoldSkulls() <= 0)
            EndLevel("MenuResults");
        else if (CurProfile.mTimeMode && GetTimeUsed() >= GetTimeLimit())
            EndLevel("MenuFail");
    }

    /// <summary>
    /// No symbol falls (falling ones have no tile), waits to fall, pops or swaps. A symbol
    /// destroyed this frame leaves a gap that the ones above only see next frame.
    /// </summary>
    bool IsAtRest()
    {
        if (mDestroyedFrame == Time.frameCount)
            return false;

        for (int i = 0; i < SymbolManager.Instance.GetSymbolCount(); i++)
        {
            Symbol s = SymbolManager.Instance.GetSymbol(i);
            if (s.MyTile == null || s.IsPendingFall() || s.IsPopping() || s.IsSwapping())
                return false;
        }
        return true;
    }

    /// <summary>
    /// Null for a gap or outside the board.
    /// </summary>
    Tile GetTile(int col, int row)
    {
        if (col < 0 || row < 0 || col >= Globals.MAX_COL || row >= Globals.MAX_ROW)
            return null;
        return TileManager.Instance.mTileGrid[col, row];
    }

    /// <summary>
    /// The symbol id that can make a line at this place, or -1.
    /// </summary>
    int MatchId(int col, int row)
    {
        Tile t = GetTile(col, row);
        if (t == null || !t.CanBeMatched() || t.MySymbol == null || t.MySymbol.IsPopping())
            return -1;
        if (t.MySymbol.mSymbolId >= Symbol.SYM_IDS.S_MAXSYMBOLS)
            return -1;
        return (int)t.MySymbol.mSymbolId;
    }

    /// <summary>
    /// Every run of 3 or more equal symbols in a row or column.
    /// </summary>
    List<List<Tile>> FindLines()
    {
        List<List<Tile>> lines = new List<List<Tile>>();
        for (int col = 0; col < Globals.MAX_COL; col++)
        {
            for (int row = 0; row < Globals.MAX_ROW; row++)
            {
                AddLine(lines, col, row, 1, 0);
                AddLine(lines, col, row, 0, 1);
            }
        }
        return lines;
    }

    /// <summary>
    /// Adds the run that starts at (col, row) in direction (dc, dr) when it is 3 or longer.
    /// </summary>
    void AddLine(List<List<Tile>> lines, int col, int row, int dc, int dr)
    {
        int id = MatchId(col, row);
        if (id < 0 || MatchId(col - dc, row - dr) == id)
            return;

        List<Tile> line = new List<Tile>();
        for (; MatchId(col, row) == id; col += dc, row += dr)
            line.Add(GetTile(col, row));

        if (line.Count >= 3)
            lines.Add(line);
    }

    /// <summary>
    /// Pops each tile of the lines once. A symbol in two lines, or the first of a line of 4 or more
    /// that pops, leaves a special; a symbol whose web takes the pop leaves none. False when there
    /// is no line.
    /// </summary>
    bool PopLines()
    {
        List<List<Tile>> lines = FindLines();
        List<Tile> popped = new List<Tile>();
        foreach (List<Tile> line in lines)
        {
            foreach (Tile t in line)
            {
                if (popped.Contains(t))
                {
                    t.MySymbol.mIsUsedMoreThanOnce = t.MySymbol.IsPopping();
                    t.MySymbol.mSpawnBonusInPlace = t.MySymbol.IsPopping();
                    continue;
                }
                popped.Add(t);
                PopTile(t, false);
            }

            Tile first = line.Find(t => t.MySymbol.IsPopping());
            if (line.Count >= 4 && first != null)
                first.MySymbol.mSpawnBonusInPlace = true;
        }
        return lines.Count > 0;
    }

    /// <summary>
    /// Pops the tile; a symbol that pops scores 10 with a blip, once.
    /// </summary>
    void PopTile(Tile t, bool force)
    {
        Symbol s = t.MySymbol;
        t.Pop(force);
        if (s == null || !s.IsPopping() || s.mSpawnedBlip)
            return;

        s.mSpawnedBlip = true;
        mPlayerStat.IncScore(10);
        BlipManager.Instance.SpawnBlip(t.transform.position, 10);
    }

    static void Link(Tile t, Symbol s)
    {
        t.MySymbol = s;
        s.MyTile = t;
    }

    #endregion

    #region Swapping

    void OnSymSelected(IMessage msg)
    {
        mSelected = ((GameObject)msg.Data).GetComponent<Symbol>();
    }

    /// <summary>
    /// Swaps the hovered symbol with the selected one when their tiles are neighbours; the
    /// selection ends either way.
    /// </summary>
    void OnSymHovered(IMessage msg)
    {
        Symbol a = mSelected;
        Symbol b = ((GameObject)msg.Data).GetComponent<Symbol>();
        mSelected = null;

        if (a == null || !CanSwap(a) || !CanSwap(b))
            return;
        if (Mathf.Abs(a.MyTile.Col - b.MyTile.Col) + Mathf.Abs(a.MyTile.Row - b.MyTile.Row) != 1)
            return;

        a.SetIsSwapping(true);
        b.SetIsSwapping(true);
        StartCoroutine(CoSwap(a, b));
    }

    bool CanSwap(Symbol s)
    {
        return s.MyTile != null && !s.IsSwapping() && !s.IsPopping() && !s.IsPendingFall();
    }

    /// <summary>
    /// When neither stands in a line after the swap, they swap back.
    /// </summary>
    IEnumerator CoSwap(Symbol a, Symbol b)
    {
        yield return StartCoroutine(CoMove(a, b));

        if (!FindLines().Exists(line => line.Contains(a.MyTile) || line.Contains(b.MyTile)))
            yield return StartCoroutine(CoMove(a, b));

        a.SetIsSwapping(false);
        b.SetIsSwapping(false);
    }

    /// <summary>
    /// Relinks a and b to each other's tile and moves them there in 0.15 s, a on top.
    /// </summary>
    IEnumerator CoMove(Symbol a, Symbol b)
    {
        Tile tileA = a.MyTile;
        Link(b.MyTile, a);
        Link(tileA, b);

        Vector3 posA = a.transform.localPosition;
        Vector3 posB = b.transform.localPosition;
        float progress = 0.0f;
        while (progress < 1.0f)
        {
            progress = Mathf.Min(progress + Time.deltaTime / 0.15f, 1.0f);
            a.transform.localPosition = Vector3.Lerp(posA, posB, progress);
            b.transform.localPosition = Vector3.Lerp(posB, posA, progress);
            a.SetLayerTop(true);
            yield return null;
        }
        a.SetLayerTop(false);
    }

    #endregion

    #region Messages

    void OnSymbolPopped(IMessage msg)
    {
        Symbol s = (Symbol)msg.Data;
        mPlayerStat.IncSymbol((int)s.mSymbolId);
        if ((int)s.mSymbolId == GetReqSymbolId() && GetReqSymbols() > 0)
            mPlayerStat.DecReqSymCount();
        if (s.mSymbolId == Symbol.SYM_IDS.S_GOLDSKULL && GetReqGoldSkulls() > 0)
            mPlayerStat.DecReqGoldSkulls();
        AudioManager.Instance.PlaySymbolPopped();
    }

    /// <summary>
    /// A marked symbol leaves a special on its tile: a pumpkin or an owned store special (item
    /// uuid N is symbol id N + 22). It is unlinked first, as PopAnimate unlinks its tile after this.
    /// </summary>
    void OnSymbolDestroyed(IMessage msg)
    {
        mDestroyedFrame = Time.frameCount;

        Symbol s = (Symbol)msg.Data;
        Tile t = s.MyTile;
        if (!s.mSpawnBonusInPlace || t == null)
            return;
        s.MyTile = null;

        List<int> ids = new List<int> { (int)Symbol.SYM_IDS.S_PUMPKIN, (int)Symbol.SYM_IDS.S_PUMPKIN2, (int)Symbol.SYM_IDS.S_PUMPKIN3 };
        for (int uuid = 1; uuid <= 12; uuid++)
        {
            if (CurProfile.HasItem(uuid))
                ids.Add(uuid + 22);
        }
        Link(t, SymbolManager.Instance.SpawnSpecialSymbol(t.Col * 66, -t.Row * 66, ids[Random.Range(0, ids.Count)]));
    }

    /// <summary>
    /// Each bar of an owned power-up gains a quarter, up to full.
    /// </summary>
    void OnPixieDustPopped(IMessage msg)
    {
        for (int i = 0; i < 4; i++)
        {
            if (CurProfile.HasItem(mPixieItems[i, 0]) || CurProfile.HasItem(mPixieItems[i, 1]))
                SetPixieValue(i, Mathf.Min(GetPixieValue(i) + 0.25f, 1.0f));
        }
    }

    void OnGoldDestroyed(IMessage msg)
    {
        mPlayerStat.IncGoldTiles();
        if (GetReqGoldTiles() > 0)
            mPlayerStat.DecReqGoldTiles();
        AudioManager.Instance.PlayCoinWin();
    }

    void OnRockDestroyed(IMessage msg)
    {
        mPlayerStat.IncRock();
        if (GetReqRocks() > 0)
            mPlayerStat.DecReqRocks();
        AudioManager.Instance.PlayBlockBreak();
    }

    /// <summary>
    /// Empties the used type's bar (T_WEB 1, T_ROCK 2, T_SINGLE bar 0).
    /// </summary>
    void OnPowerupUsed(IMessage msg)
    {
        PowerupCursor.TYPE type = (PowerupCursor.TYPE)msg.Data;
        SetPixieValue(type == PowerupCursor.TYPE.T_SINGLE ? 0 : (int)type, 0.0f);
    }

    #endregion

    #region Specials and power-ups

    /// <summary>
    /// A special on a tile pops the 3 x 3 around it; the money bag also pays 10 gold coins.
    /// </summary>
    public void OnSymDoubleClicked(Symbol symbol)
    {
        Tile t = symbol.MyTile;
        if (symbol.mSymbolId < Symbol.SYM_IDS.S_PUMPKIN || t == null || symbol.IsPopping() || !Globals.AllowInput)
            return;

        if (symbol.mSymbolId == Symbol.SYM_IDS.S_MONEYBAG)
        {
            mPlayerStat.IncGoldCoins(10);
            AudioManager.Instance.PlayCoinWin();
        }

        for (int col = t.Col - 1; col <= t.Col + 1; col++)
        {
            for (int row = t.Row - 1; row <= t.Row + 1; row++)
            {
                if (GetTile(col, row) != null)
                    PopTile(GetTile(col, row), true);
            }
        }
    }

    /// <summary>
    /// Pops random matchable, unwebbed symbols: 5, or 10 with the random power-up II.
    /// </summary>
    public void DoBoltPowerUp()
    {
        List<Tile> tiles = new List<Tile>();
        foreach (Tile t in TileManager.Instance.mTileGrid)
        {
            if (t != null && t.CanBeMatched() && t.MySymbol != null && !t.MySymbol.IsWeb() && !t.MySymbol.IsPopping())
                tiles.Add(t);
        }

        for (int n = CurProfile.HasItem(mPixieItems[3, 1]) ? 10 : 5; n > 0 && tiles.Count > 0; n--)
        {
            Tile t = tiles[Random.Range(0, tiles.Count)];
            tiles.Remove(t);
            PopTile(t, false);
        }
    }

    #endregion
}
