/*
 * Registers a builder for each scene with SceneManager. Registering only records the builders;
 * each runs when its scene loads. Scene 0's builder makes the game's managers, their prefabs under
 * an inactive holder, and the level list. Scenes 1 to 16 go through Menu<T>: a menu object, its
 * explicit wiring, then Build.Fill for whatever is still unset. The two static fields carry state
 * from scene 0 to later scenes, so scene 0 must be built before the buy dialog's scene 15 reads
 * the store item prefab.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using DG.Tweening;
using I2.Loc;
using TMPro;
using UI.Pagination;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The build's scenes, made in code with the objects, prefabs and field values that the inspector
/// would hold: 0 the game, 1 to 16 one menu each.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// The board's top-left cell: all 13 x 10 cells lie on the 1024 x 768 screen, whose centre is 0.
    /// </summary>
    public static readonly Vector3 mBoardPos = new Vector3(-396.0f, 297.0f, 0.0f);

    /// <summary>
    /// Set by BuildGame and read by TilePrefab and SymbolPrefabs, so those two must run after the
    /// holder is made.
    /// </summary>
    static Transform mPrefabs;
    /// <summary>
    /// Stays null until scene 0 has been built; scene 15's wiring copies it into the buy dialog.
    /// </summary>
    static StoreItem mStoreItemPrefab;

    public static void Register()
    {
        SceneManager.RegisterScene(0, BuildGame);

        Menu<MenuLogo>(1, "MenuLogo", m =>
        {
            m.mTimeToStay = 2.0f;
            m.mLogosFromGame = new List<Sprite> { Build.Sprite("Logo1"), Build.Sprite("Logo2") };
        });
        Menu<MenuTitle>(2, "MenuTitle", m =>
        {
            m.mTopLayer = Build.Go("mTopLayer", m.transform);
            Rotate rotate = m.mTopLayer.AddComponent<Rotate>();
            rotate.mMaxRot = 5.0f;
            rotate.mSpeed = 2.0f;

            // The I2 callback example: Term1 shown with {PLAYER_COLOR} filled in.
            Localize term1 = Build.Text("Term1", m.transform).gameObject.AddComponent<Localize>();
            term1.mTerm = "Term1";
            term1.mOnLocalize.AddListener(term1.gameObject.AddComponent<CallbackNotification>().OnModifyLocalization);
        });
        Menu<MenuMain>(3, "MenuMain");
        Menu<MenuProfiles>(4, "MenuProfiles", m =>
        {
            m.mDlgRoot = Tween("mDlgRoot", m.transform);
            m.mPlayerList = Build.Add<PlayerList>("mPlayerList", m.transform);
            m.mPlayerList.mPlayers = new List<PlayerItem>();
            for (int i = 0; i < 5; i++)
            {
                // A fresh copy per pass: the for loop's i is one variable shared by every
                // listener, so without this copy each slot would report 5, the value i has when
                // the loop ends.
                int id = i;
                PlayerItem item = Build.Add<PlayerItem>("Slot" + i, m.mPlayerList.transform);
                // The slots act as a toggle group: the one turned on selects its profile.
                item.GetComponent<Toggle>().onValueChanged.AddListener(on =>
                {
                    // Turning the other slots off below fires their own listeners with false; this
                    // return keeps those calls from selecting their profiles or turning further
                    // slots off.
                    if (!on)
                        return;
                    foreach (PlayerItem other in m.mPlayerList.mPlayers)
                    {
                        // Skipping the slot itself keeps it from turning itself off again.
                        if (other != item)
                            other.GetComponent<Toggle>().isOn = false;
                    }
                    m.OnProfileSelected(id);
                });
                // List order is slot order, so index 0 to 4 is both the slot and the profile id it
                // passes.
                m.mPlayerList.mPlayers.Add(item);
            }
        });
        Menu<MenuEnterName>(5, "MenuEnterName");
        Menu<MenuConfirmDelete>(6, "MenuConfirmDelete");
        Menu<MenuOptions>(7, "MenuOptions", m =>
        {
            m.mDlgRoot = Tween("mDlgRoot", m.transform);
            m.mSliderMusic = Build.Add<Slider>("mSliderMusic", m.transform);
            m.mSliderMusic.onValueChanged.AddListener(m.OnSliderMusic);
            m.mSliderSounds = Build.Add<Slider>("mSliderSounds", m.transform);
            m.mSliderSounds.onValueChanged.AddListener(m.OnSliderSounds);
            m.mFullscreen = Build.Add<Toggle>("mFullscreen", m.transform);
            m.mFullscreen.onValueChanged.AddListener(m.OnToggleFullscreen);
            m.mCustomCursor = Build.Add<Toggle>("mCustomCursor", m.transform);
            // OnToggleCursor takes no argument, so the lambda drops the toggle's bool.
            m.mCustomCursor.onValueChanged.AddListener(on => m.OnToggleCursor());
            m.mLanguageDropDown = Build.Add<Dropdown>("mLanguageDropDown", m.transform);
            // Options are indexed in the order added: a value of 0 picks English and 1 picks
            // Spanish.
            m.mLanguageDropDown.options.Add(new Dropdown.OptionData("English"));
            m.mLanguageDropDown.options.Add(new Dropdown.OptionData("Spanish"));
            m.mLanguageDropDown.onValueChanged.AddListener(m.OnLanguageChange);
        });
        Menu<MenuMap>(8, "MenuMap", m =>
        {
            MapScroller map = Build.Add<MapScroller>("Map", m.transform);
            m.mMapTransform = map.transform;
            m.mOnMapReady = new UnityEvent();
            // The map's own OnMapReady runs whenever the menu invokes this event.
            m.mOnMapReady.AddListener(map.OnMapReady);

            // Before the dots, which look it up in their Awake.
            Build.Text("Header", map.transform);
            Transform dots = Build.Add<LevelDotManager>("Dots", map.transform).transform;
            for (int i = 1; i <= 100; i++)
            {
                GameObject dot = Build.Go("Dot" + i, dots);
                dot.AddComponent<Image>();
                dot.AddComponent<DOTweenAnimation>();
                Build.Text("Caption", dot.transform);
                // LevelDot comes last, so its Image, tween and Caption already exist when it wakes
                // on this active object.
                dot.AddComponent<LevelDot>();
            }
        });
        Menu<MenuHud>(9, "MenuHUD", m =>
        {
            m.mButtonGrid = Tween("mButtonGrid", m.transform);
            m.mTxtGoldValue = Ticker("mTxtGoldValue", m.transform);
            m.mTxtScoreValue = Ticker("mTxtScoreValue", m.transform);
            m.mGoReady = Build.Go("mGoReady", m.transform, false);
            m.mGoStart = Build.Go("mGoStart", m.transform, false);

            // One shared tooltip text, made hidden; the four buttons below are created beside it
            // under the menu and all write into it.
            TextMeshProUGUI tip = Build.Text("Tooltip", m.transform, false);
            m.mBtnSingle = Tip("mBtnSingle", "Tooltip/Single", tip);
            m.mBtnWeb = Tip("mBtnWeb", "Tooltip/Key", tip);
            m.mBtnRock = Tip("mBtnRock", "Tooltip/Hammer", tip);
            m.mBtnBolt = Tip("mBtnBolt", "Tooltip/Bolt", tip);

            m.mBtnSingleFull = Build.Go("mBtnSingleFull", m.transform);
            Zoomer zoomer = m.mBtnSingleFull.AddComponent<Zoomer>();
            zoomer.mMaxScale = 0.1f;
            zoomer.mSpeed = 5.0f;

            // A sprite object that follows the mouse.
            GameObject cursor = Build.Add<SpriteRenderer>("Cursor", m.transform).gameObject;
            cursor.AddComponent<MouseFollower>().useMouse = true;
            // Its list is filled with the board's symbols by the start before each click on it
            // (Program.Click): the symbols exist only while a level runs.
            Build.Add<Tester>("Tester", m.transform);
        });
        Menu<MenuResults>(10, "MenuResults");
        Menu<MenuFail>(11, "MenuFail");
        Menu<MenuGameWinner>(12, "MenuGameWinner");
        Menu<MenuItemNotification>(13, "MenuItemNotification", m =>
        {
            // Each database item gets a blank sprite named by its icon, keyed by its uuid.
            foreach (BonusItemInfo info in Items())
                m.mBuyImages.Add(new MenuItemNotification.BuyImages { uuid = info.mUuid, sprite = Build.Sprite(info.mIcon) });
        });
        Menu<MenuStore>(14, "MenuStore");
        Menu<MenuBuyDialog>(15, "MenuBuyDialog", m =>
        {
            m.mDlgRoot = Tween("mDlgRoot", m.transform);
            m.mGoViewport = Build.Go("mGoViewport", m.transform);
            m.mPagedRect = Build.Add<PagedRect>("mPagedRect", m.transform);
            // The paged rect pages within the viewport object made just above.
            m.mPagedRect.Viewport = m.mGoViewport;
            m.mPagedRect.PageChangedEvent.AddListener(m.OnPageChange);
            // Null if scene 0 has not been built yet.
            m.mStoreItemPrefab = mStoreItemPrefab;
            foreach (BonusItemInfo info in Items())
                m.mBuyImages.Add(new MenuBuyDialog.BuyImages { uuid = info.mUuid, sprite = Build.Sprite(info.mIcon) });
        });
        Menu<MenuDialog>(16, "MenuDialog");
    }

    /// <summary>
    /// A menu scene: one object named as the code pushes it, with the menu, a Canvas and a
    /// CanvasGroup; its explicit wiring, then the rest filled.
    /// </summary>
    static void Menu<T>(int scene, string name, Action<T> wire = null) where T : MenuBase
    {
        // The lambda runs each time the scene is loaded, building a new menu object every time.
        SceneManager.RegisterScene(scene, () =>
        {
            GameObject go = Build.Go(name);
            // Canvas and CanvasGroup are in place before the menu is added, and so before its
            // Awake.
            go.AddComponent<Canvas>();
            go.AddComponent<CanvasGroup>();
            T menu = go.AddComponent<T>();
            if (wire != null)
                wire(menu);
            // Runs after the wiring, so Fill only reaches fields the wiring left null: a menu
            // registered without wiring, such as MenuMain, gets every public object or component
            // field as a child named after that field.
            Build.Fill(go);
        });
    }

    /// <summary>
    /// Scene 0: Game first, so that it wakes before the menus that MenuManager loads.
    /// </summary>
    static void BuildGame()
    {
        Game game = Build.Add<Game>("Game");

        MenuManager menus = Build.Add<MenuManager>("MenuManager");
        // The name of the first menu MenuManager pushes.
        menus.mFirstMenu = "MenuLogo";
        menus.mFadeSpeed = 2.0f;
        menus.mFaderGroup = Build.Add<Canvas>("Fader").gameObject.AddComponent<CanvasGroup>();
        // The fader starts fully transparent.
        menus.mFaderGroup.alpha = 0.0f;

        // Prefabs sleep under an inactive holder until they are instantiated.
        mPrefabs = Build.Go("Prefabs", null, false).transform;

        TileManager tiles = Build.Add<TileManager>("TileManager");
        tiles.mTileRoot = Build.Go("Tiles").transform;
        // Tiles, borders and symbols share this origin. For example, column 12, row 9 sits at -396
        // + 12 x 66 = 396 and 297 - 9 x 66 = -297, inside the 512 x 384 half-extents of the
        // screen.
        tiles.mTileRoot.position = mBoardPos;
        tiles.mBorderRoot = Build.Go("Borders").transform;
        tiles.mBorderRoot.position = mBoardPos;
        tiles.mTilePrefab = TilePrefab();
        foreach (FieldInfo f in typeof(TileManager).GetFields())
        {
            if (f.FieldType == typeof(GameObject))
                f.SetValue(tiles, Build.Go(f.Name.Substring(1).Replace("Prefab", ""), mPrefabs));
        }

        SymbolManager symbols = Build.Add<SymbolManager>("SymbolManager");
        symbols.mSymRoot = Build.Go("Symbols").transform;
        symbols.mSymRoot.position = mBoardPos;
        SymbolPrefabs(symbols);

        AudioManager audio = Build.Add<AudioManager>("AudioManager");
        audio.mAudioTracks = new List<AudioSource>();
        for (int i = 0; i < 4; i++)
            audio.mAudioTracks.Add(Build.Add<AudioSource>("Track" + i, audio.transform));
        for (int i = 0; i < 3; i++)
            audio.mSymbolPopped[i] = Build.Clip("mSymbolPopped" + i);

        MusicManager music = Build.Add<MusicManager>("MusicManager");
        music.mPrimarySource = Build.Add<AudioSource>("Primary", music.transform);
        music.mSecondarySource = Build.Add<AudioSource>("Secondary", music.transform);
        // The same blank clip serves as the game's menu music and as the primary source's clip, so
        // menu music loops from the first frame.
        music.mPrimarySource.clip = game.mMenuMusic = Build.Clip("mMenuMusic");
        music.mPrimarySource.loop = true;
        music.mPrimarySource.Play();

        BlipManager blips = Build.Add<BlipManager>("BlipManager");
        // Twenty blips, made from a prefab that sleeps under the holder.
        blips.mNumBlips = 20;
        blips.mBlipPrefab = Build.Add<TextMeshPro>("ScoreBlip", mPrefabs).gameObject.AddComponent<ScoreBlip>();

        game.mPlayerStat = Build.Add<PlayerStat>("PlayerStat");
        game.mPowerupCursor = Build.Add<PowerupCursor>("PowerupCursor");
        // The powerup cursor shares the tile root and the same PlayerStat object as the game.
        game.mPowerupCursor.mRoot = tiles.mTileRoot;
        game.mPowerupCursor.mPlayerStat = game.mPlayerStat;

        game.mLevelLoader = Build.Add<LevelLoader>("LevelLoader");
        game.mLevelLoader.mLevels = new List<LevelAsset>();
        // Ids 0 to 99 load Level1 to Level100. All hundred must exist: Resources.Load returns null
        // for a missing one, and setting its clip then throws.
        for (int id = 0; id < 100; id++)
        {
            LevelAsset level = Resources.Load<LevelAsset>("Levels/Level" + (id + 1));
            // Each level's music is swapped for a blank clip.
            level.mMusicClip = Build.Clip("mMusicClip");
            game.mLevelLoader.mLevels.Add(level);
        }

        game.mGameCursor = Build.Add<GameCursor>("GameCursor");

        // The I2 examples: parameters for {[WINNER]} and {[NUM PLAYERS]}, and a log of Term1 and
        // Term2 at the first frame.
        GameObject examples = Build.Go("I2 Examples");
        examples.AddComponent<GlobalParametersExample>();
        examples.AddComponent<Example_LocalizedString>();

        // Made inactive as well as under the inactive holder, so instances start inactive until
        // activated.
        mStoreItemPrefab = Build.Add<StoreItem>("StoreItem", mPrefabs, false);
        mStoreItemPrefab.gameObject.AddComponent<Page>();
        // The purchased mark starts hidden.
        mStoreItemPrefab.mPurchased = Build.Go("mPurchased", mStoreItemPrefab.transform, false);

        // Left to fill: the sounds, the cursors' art, the loop track, the store item's texts.
        foreach (Transform root in new[] { audio.transform, music.transform, game.mPowerupCursor.transform, game.mGameCursor.transform, mPrefabs })
            Build.Fill(root.gameObject);
    }

    /// <summary>
    /// The tile, its overlays all hidden; the gold's fade calls back the tile when it ends.
    /// </summary>
    static Tile TilePrefab()
    {
        // Parented to the holder, so the prefab itself never wakes.
        Tile tile = Build.Add<Tile>("Tile", mPrefabs);
        tile.gameObject.AddComponent<TileSelector>();
        tile.mGoGold = Build.Go("Gold", tile.transform, false);
        // When the gold's tween ends, it calls back into the tile.
        tile.mGoGold.AddComponent<DOTweenAnimation>().onComplete.AddListener(tile.OnFadeOutLockedComplete);
        tile.mGoHighlight = Build.Go("Highlight", tile.transform, false);
        tile.mGoSpecialHighlight = Build.Go("SpecialHighlight", tile.transform, false);
        tile.mGoRock1 = Build.Go("Rock1", tile.transform, false);
        tile.mGoRock2 = Build.Go("Rock2", tile.transform, false);
        // Sheen carries a SpriteRenderer, and like the other overlays it starts hidden.
        tile.mGoSheen = Build.Add<SpriteRenderer>("Sheen", tile.transform, false).gameObject;
        tile.mGoBonusGoodHover = Build.Go("BonusGoodHover", tile.transform, false);
        tile.mGoBonusBadHover = Build.Go("BonusBadHover", tile.transform, false);
        tile.mParticleTileBreak = Build.Go("ParticleTileBreak", tile.transform, false);
        return tile;
    }

    /// <summary>
    /// A sprite per id in enum order, and a prefab per symbol (0 to 18) and special (20 to 34).
    /// </summary>
    static void SymbolPrefabs(SymbolManager symbols)
    {
        // One explosion prefab shared by every symbol, which removes itself after half a second.
        GameObject explosion = Build.Go("Explosion", mPrefabs);
        explosion.AddComponent<AutoDestroy>().mTimeToDestroy = 0.5f;

        // Sprites are added for every id, including S_MAXSYMBOLS itself, which gets no prefab.
        // This keeps sprite index equal to id, provided the list is empty before the loop.
        for (int id = 0; id < (int)Symbol.SYM_IDS.S_MAXSPECIAL; id++)
        {
            symbols.mSymbolSprites.Add(Build.Sprite(((Symbol.SYM_IDS)id).ToString()));
            if (id == (int)Symbol.SYM_IDS.S_MAXSYMBOLS)
                continue;

            // Ids below S_MAXSYMBOLS join the symbol prefabs, and later ones join the specials,
            // each list in id order.
            Symbol s = Build.Add<Symbol>("Symbol" + id, mPrefabs);
            s.gameObject.AddComponent<Fall>();
            s.gameObject.AddComponent<SymbolSelector>();
            s.gameObject.AddComponent<DoubleClickTest>();
            // Reads back the sprite added just above for this id.
            s.gameObject.AddComponent<SpriteRenderer>().sprite = symbols.mSymbolSprites[id];
            s.mSymbolId = (Symbol.SYM_IDS)id;
            s.mGoWeb = Build.Go("Web", s.transform, false);
            s.mGoPixieDust = Build.Go("PixieDust", s.transform, false);
            s.mPrefabExplosion = explosion;
            (id < (int)Symbol.SYM_IDS.S_MAXSYMBOLS ? symbols.mSymbolPrefabs : symbols.mSpecialPrefabs).Add(s);
        }
    }

    static BonusItemInfo[] Items()
    {
        // The store database that scenes 13 and 15 both read for their item images.
        return BonusItemInfoList.CreateFromResource("Databases/Powerups").mItems;
    }

    static GameObject Tween(string name, Transform parent)
    {
        // A child carrying only a DOTween animation, returned as its GameObject.
        return Build.Add<DOTweenAnimation>(name, parent).gameObject;
    }

    static TickerText Ticker(string name, Transform parent)
    {
        // A TMP text that its own TickerText drives, showing numbers with comma separators.
        TextMeshProUGUI text = Build.Text(name, parent);
        TickerText ticker = text.gameObject.AddComponent<TickerText>();
        ticker.mCtlText = text;
        ticker.mUseCommas = true;
        return ticker;
    }

    /// <summary>
    /// A power-up button whose tooltip shows its term in the shared tooltip text.
    /// </summary>
    static GameObject Tip(string name, string term, TextMeshProUGUI tip)
    {
        // Parented beside the shared tooltip text. The message is the term the tooltip shows in
        // that text, such as "Tooltip/Bolt".
        Tooltip tooltip = Build.Add<Tooltip>(name, tip.transform.parent);
        tooltip.mToolTipObj = tip.gameObject;
        tooltip.mToolTipText = tip;
        tooltip.mToolTipMsg = term;
        return tooltip.gameObject;
    }
}
