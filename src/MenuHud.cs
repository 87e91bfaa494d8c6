/*
 * Drives the in-level HUD. The GAME_START message, sent when a level is loaded or restarted, makes
 * OnGameStarted lay out the objective rows, the four bonus buttons and their tier labels from the
 * current profile. It then either opens a tutorial page for the first two levels or runs the
 * ready/start sequence that allows input. Update mirrors game state every frame: resuming from
 * pause, rolling gold and score, the countdown, objective counts, and eased bonus bars with their
 * full buttons. This class switches Globals.AllowInput off during setup, exit and deactivation,
 * and back on only in the start sequence or after a cancelled quit.
 */
using Beam.StringExtensions;
using com.ootii.Messages;
using DG.Tweening;
using I2.Loc;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;

public class MenuHud : MenuBase
{
    #region Constants

    private const int           mIdSingleI          = 13;
    private const int           mIdHammerI          = 14;
    private const int           mIdKeyI             = 15;
    private const int           mIdRandomI          = 16;
    private const int           mIdSingleII         = 17;
    private const int           mIdHammerII         = 18;
    private const int           mIdKeyII            = 19;
    private const int           mIdRandomII         = 20;

    #endregion

    #region Serialized Variables

    public AudioClip            mSndStart;
    /// <summary>
    /// Holds the DOTween animation that CloseBonusSymbols plays backwards.
    /// </summary>
    public GameObject           mButtonGrid;
    /// <summary>
    /// Shows gold tiles plus gold coins.
    /// </summary>
    public TickerText           mTxtGoldValue;
    public TickerText           mTxtScoreValue;
    public TMPro.TextMeshProUGUI mTxtName;
    public TMPro.TextMeshProUGUI mTxtLevel;
    public TMPro.TextMeshProUGUI mTxtTime;
    public TMPro.TextMeshProUGUI mDebugLevel;
    /// <summary>
    /// Overlay shown by OnPause and hidden by Update when a key resumes the game.
    /// </summary>
    public GameObject           mPaused;

    /// <summary>
    /// Level 0 goes through pages 1 and 3, and level 1 through pages 2, 4 and 5. Both paths end in
    /// the start sequence.
    /// </summary>
    [Header("Tutorial")]
    public GameObject           mTutorialPage1;
    public GameObject           mTutorialPage2;
    public GameObject           mTutorialPage3;
    public GameObject           mTutorialPage4;
    public GameObject           mTutorialPage5;

    /// <summary>
    /// Ready shows at once and Start three seconds later, both in CoStartSequence.
    /// </summary>
    [Header("Start Sequence")]
    public GameObject           mGoReady;
    public GameObject           mGoStart;

    [Header("Objectives")]
    public TMPro.TextMeshProUGUI mTxtGoldTiles;
    public TMPro.TextMeshProUGUI mTxtRocks;
    public TMPro.TextMeshProUGUI mTxtGoldSkulls;
    public TMPro.TextMeshProUGUI mTxtSymbols;
    public UnityEngine.UI.Image mImgGoldTiles;
    public UnityEngine.UI.Image mImgRocks;
    public UnityEngine.UI.Image mImgGoldSkulls;
    public UnityEngine.UI.Image mImgSymbols;

    [Header("Bonuses")]
    public GameObject           mBtnSingle;
    public GameObject           mBtnWeb;
    public GameObject           mBtnRock;
    public GameObject           mBtnBolt;

    /// <summary>
    /// Shown over a bonus button only while its bar is full, by UpdateVisibiltyHud.
    /// </summary>
    public GameObject           mBtnSingleFull;
    public GameObject           mBtnWebFull;
    public GameObject           mBtnRockFull;
    public GameObject           mBtnBoltFull;

    /// <summary>
    /// Bonus bars whose fill follows the game's pixie values through EaseFill.
    /// </summary>
    public UnityEngine.UI.Image mImgSingle;
    public UnityEngine.UI.Image mImgWeb;
    public UnityEngine.UI.Image mImgRock;
    public UnityEngine.UI.Image mImgBolt;

    /// <summary>
    /// Tier labels, "1" or "2". OnGameStarted writes them, and they are parsed back as the power-up
    /// index when a bonus is used.
    /// </summary>
    public TMPro.TextMeshProUGUI mSingleVersion;
    public TMPro.TextMeshProUGUI mKeyVersion;
    public TMPro.TextMeshProUGUI mHammerVersion;
    public TMPro.TextMeshProUGUI mRandomVersion;

    #endregion

    protected override void Awake()
   {
      base.Awake();

      // The listener is removed again in OnDestroy.
      MessageDispatcher.AddListener("GAME_START", OnGameStarted, true);
   }

   public override void Activate()
   {
      base.Activate();

      mTxtName.text             = mGame.GetProfile().mProfName;
      // Level ids are zero-based, so id 0 shows as Level 1.
      mTxtLevel.text            = LocalizationManager.GetTermTranslation("Level") + " " + (mGame.GetLevelId() + 1).ToString();
      // Left empty here; Update fills it only in time mode.
      mTxtTime.text				= string.Empty;
   }

   public override void Deactivate()
   {
      base.Deactivate();

      // Input stays off after the HUD leaves until a start sequence enables it again.
      Globals.AllowInput		= false;
   }

   void OnDestroy()
   {
      MessageDispatcher.RemoveListener("GAME_START", OnGameStarted, true);
   }

   void OnGameStarted(IMessage msg)
   {
      // Input stays off while a tutorial page or the ready countdown is shown.
      Globals.AllowInput		= false;

      // Each objective row is hidden when the level requires none of it. The activeSelf checks
      // call SetActive only on a change. The symbol row also takes its icon from the required
      // symbol id before it is shown.
      if (mGame.GetReqGoldTiles() == 0)
      {
         // Disable
         if (mTxtGoldTiles.gameObject.activeSelf == true)
         {
            mTxtGoldTiles.gameObject.SetActive(false);
         }

         if (mImgGoldTiles.gameObject.activeSelf == true)
         {
            mImgGoldTiles.gameObject.SetActive(false);
         }
      }
      else
      {
         // Enable
         if (mTxtGoldTiles.gameObject.activeSelf == false)
         {
            mTxtGoldTiles.gameObject.SetActive(true);
         }

         if (mImgGoldTiles.gameObject.activeSelf == false)
         {
            mImgGoldTiles.gameObject.SetActive(true);
         }
      }

      if (mGame.GetReqRocks() == 0)
      {
         // Disable
         if (mTxtRocks.gameObject.activeSelf == true)
         {
            mTxtRocks.gameObject.SetActive(false);
         }

         if (mImgRocks.gameObject.activeSelf == true)
         {
            mImgRocks.gameObject.SetActive(false);
         }
      }
      else
      {
         // Enable
         if (mTxtRocks.gameObject.activeSelf == false)
         {
            mTxtRocks.gameObject.SetActive(true);
         }

         if (mImgRocks.gameObject.activeSelf == false)
         {
            mImgRocks.gameObject.SetActive(true);
         }
      }

      if (mGame.GetReqGoldSkulls() == 0)
      {
         // Disable
         if (mTxtGoldSkulls.gameObject.activeSelf == true)
         {
            mTxtGoldSkulls.gameObject.SetActive(false);
         }

         if (mImgGoldSkulls.gameObject.activeSelf == true)
         {
            mImgGoldSkulls.gameObject.SetActive(false);
         }
      }
      else
      {
         // Enable
         if (mTxtGoldSkulls.gameObject.activeSelf == false)
         {
            mTxtGoldSkulls.gameObject.SetActive(true);
         }

         if (mImgGoldSkulls.gameObject.activeSelf == false)
         {
            mImgGoldSkulls.gameObject.SetActive(true);
         }
      }

      if (mGame.GetReqSymbols() == 0)
      {
         // Disable
         if (mTxtSymbols.gameObject.activeSelf == true)
         {
            mTxtSymbols.gameObject.SetActive(false);
         }

         if (mImgSymbols.gameObject.activeSelf == true)
         {
            mImgSymbols.gameObject.SetActive(false);
         }
      }
      else
      {
         // Enable and set icon
         mImgSymbols.sprite     = SymbolManager.Instance.GetSprite(mGame.GetReqSymbolId());

         if (mTxtSymbols.gameObject.activeSelf == false)
         {
            mTxtSymbols.gameObject.SetActive(true);
         }

         if (mImgSymbols.gameObject.activeSelf == false)
         {
            mImgSymbols.gameObject.SetActive(true);
         }
      }

      // A bonus button appears if either tier of its item is owned.
      if (mGame.CurProfile.HasItem(mIdSingleI) || mGame.CurProfile.HasItem(mIdSingleII))
      {
         mBtnSingle.SetActive(true);
      }
      else
      {
         mBtnSingle.SetActive(false);
      }

      if (mGame.CurProfile.HasItem(mIdKeyI) || mGame.CurProfile.HasItem(mIdKeyII))
      {
         mBtnWeb.SetActive(true);
      }
      else
      {
         mBtnWeb.SetActive(false);
      }

      if (mGame.CurProfile.HasItem(mIdHammerI) || mGame.CurProfile.HasItem(mIdHammerII))
      {
         mBtnRock.SetActive(true);
      }
      else
      {
         mBtnRock.SetActive(false);
      }

      if (mGame.CurProfile.HasItem(mIdRandomI) || mGame.CurProfile.HasItem(mIdRandomII))
      {
         mBtnBolt.SetActive(true);
      }
      else
      {
         mBtnBolt.SetActive(false);
      }

      if (mGame.CurProfile.HasItem(mIdSingleII))
      {
         mSingleVersion.text = "2";
      }
      else
      {
         mSingleVersion.text = "1";
      }

      if (mGame.CurProfile.HasItem(mIdKeyII))
      {
         mKeyVersion.text    = "2";
      }
      else
      {
         mKeyVersion.text    = "1";
      }

      if (mGame.CurProfile.HasItem(mIdHammerII))
      {
         mHammerVersion.text = "2";
      }
      else
      {
         mHammerVersion.text = "1";
      }

      if (mGame.CurProfile.HasItem(mIdRandomII))
      {
         mRandomVersion.text = "2";
      }
      else
      {
         mRandomVersion.text = "1";
      }

      // The pause overlay and every tutorial page are reset before choosing which one to show.
      mPaused.SetActive(false);
      mTutorialPage1.SetActive(false);
      mTutorialPage2.SetActive(false);
      mTutorialPage3.SetActive(false);
      mTutorialPage4.SetActive(false);
      mTutorialPage5.SetActive(false);

      // Level 0 opens page 1 and level 1 opens page 2; for these the start sequence runs later,
      // from the last tutorial page. Any other level starts the sequence now.
      if (mGame.GetLevelId() == 0)
      {
         mTutorialPage1.SetActive(true);
      }
      else if (mGame.GetLevelId() == 1)
      {
         mTutorialPage2.SetActive(true);
      }
      else
      {
         StartCoroutine(CoStartSequence());
      }
   }

   /// <summary>
   /// Input stays off through the three-second ready display and is enabled right after the start
   /// sound plays and the Start image appears.
   /// </summary>
   private IEnumerator CoStartSequence()
   {
	  Globals.AllowInput        = false;

      mGoReady.SetActive(true);

      yield return new WaitForSeconds(3.0F);

      AudioManager.Instance.PlayOnce(mSndStart);

      mGoStart.SetActive(true);

      Globals.AllowInput        = true;
   }

   void Update()
   {
      // While paused, any key resumes. The pause comes from OnPause, which also runs when the
      // application loses focus.
      if (mGame.IsPaused() == true)
      {
         if (Input.anyKey == true)
         {
            mPaused.SetActive(false);
            mGame.Resume();
         }
      }

      // RollTo runs only when the ticker's target differs from the game value, so a roll in
      // progress is not restarted every frame.
      if (mTxtGoldValue.mTarget != (mGame.GetGoldTiles() + mGame.GetGoldCoins()))
      {
         mTxtGoldValue.RollTo(mGame.GetGoldTiles() + mGame.GetGoldCoins(), -1, -1.0F);
      }

      if (mTxtScoreValue.mTarget != (mGame.GetScore()))
      {
         mTxtScoreValue.RollTo(mGame.GetScore(), -1, -1.0F);
      }

      // Time left is the limit minus time used, clamped at 0. For 125.7 seconds the span is 2
      // minutes 5 seconds and shows "02:05". Minutes drops whole hours, so 3700 seconds shows
      // "01:40".
      if(mGame.CurProfile.mTimeMode == true)
      {
         float							delta;

         delta = mGame.GetTimeLimit() - mGame.GetTimeUsed();

         if(delta < 0)
         {
            delta					= 0;
         }

         TimeSpan						span;

         span						= TimeSpan.FromSeconds(delta);

         mTxtTime.text				= string.Format("{0:D2}:{1:D2}", span.Minutes, span.Seconds);
      }

      // Required counts are written from the game every frame, whether or not the row is visible.
      mTxtGoldTiles.text			= mGame.GetReqGoldTiles().ToString();
      mTxtRocks.text				= mGame.GetReqRocks().ToString();
      mTxtGoldSkulls.text			= mGame.GetReqGoldSkulls().ToString();
      mTxtSymbols.text			= mGame.GetReqSymbols().ToString();

      // Update Pixie Bar
      mImgSingle.fillAmount = EaseFill(mImgSingle.fillAmount, mGame.GetPixieValue(0));
      // Pixie values 0 to 3 feed the single, web, rock and bolt bars in that order; OnBolt empties
      // index 3.
      mImgWeb.fillAmount = EaseFill(mImgWeb.fillAmount, mGame.GetPixieValue(1));
      mImgRock.fillAmount = EaseFill(mImgRock.fillAmount, mGame.GetPixieValue(2));
      mImgBolt.fillAmount = EaseFill(mImgBolt.fillAmount, mGame.GetPixieValue(3));

      // Update Fill Button Visibility
      UpdateVisibiltyHud();
   }

   /// <summary>
   /// Eases a bar's fill toward its value; within a thousandth it settles on the value, which the
   /// float steps alone never reach.
   /// </summary>
   float EaseFill(float fill, float value)
   {
      // The step is ten times the frame time. At 60 fps that is about 0.17, so a bar at 0 heading
      // for 1 reaches about 0.17 after one frame, then closes about that share of the remaining
      // gap each frame.
      fill = Mathf.Lerp(fill, value, Time.deltaTime * 10);
      return Mathf.Abs(value - fill) < 0.001f ? value : fill;
   }

   private void UpdateVisibiltyHud()
   {
      // Full buttons show only at a fill of 1 or more. EaseFill's snap lets a bar whose value is 1
      // reach exactly 1.
      if (mImgSingle.fillAmount >= 1.0F)
      {
         if (mBtnSingleFull.activeSelf == false) 
            mBtnSingleFull.SetActive(true);
      }
      else
      {
         if (mBtnSingleFull.activeSelf == true)
            mBtnSingleFull.SetActive(false);
      }

      if (mImgWeb.fillAmount >= 1.0F)
      {
         if (mBtnWebFull.activeSelf == false) 
            mBtnWebFull.SetActive(true);
      }
      else
      {
         if (mBtnWebFull.activeSelf == true)
            mBtnWebFull.SetActive(false);
      }

      if (mImgRock.fillAmount >= 1.0F)
      {
         if (mBtnRockFull.activeSelf == false)
            mBtnRockFull.SetActive(true);
      }
      else
      {
         if (mBtnRockFull.activeSelf == true)
            mBtnRockFull.SetActive(false);
      }

      if (mImgBolt.fillAmount >= 1.0F)
      {
         if (mBtnBoltFull.activeSelf == false)
            mBtnBoltFull.SetActive(true);
      }
      else
      {
         if (mBtnBoltFull.activeSelf == true)
            mBtnBoltFull.SetActive(false);
      }
   }

   #region Hud Actions

   public void OnSingle()
   {
      // The index comes from the tier label set in OnGameStarted, so a parsed label gives 1 or 2.
      int                       index = 1;
      int.TryParse(mSingleVersion.text, out index);

      mGame.ChangePowerUpCursor(PowerupCursor.TYPE.T_SINGLE, index);
   }

   public void OnWeb()
   {
      int                       index = 1;
      int.TryParse(mKeyVersion.text, out index);

      mGame.ChangePowerUpCursor(PowerupCursor.TYPE.T_WEB, index);
   }
    
   public void OnRock()
   {
      int                       index = 1;
      int.TryParse(mHammerVersion.text, out index);

      mGame.ChangePowerUpCursor(PowerupCursor.TYPE.T_ROCK, index);
   }

   public void OnBolt()
   {
      // The bolt acts at once, with no cursor and no tier index, then empties pixie value 3, the
      // bolt bar.
      mGame.DoBoltPowerUp();
      mGame.SetPixieValue(3, 0);
   }

   public void CloseBonusSymbols()
   {
      mButtonGrid.GetComponent<DOTweenAnimation>().DOPlayBackwards();
   }

   public void OnExit()
   {
      AudioManager.Instance.PlayButtonClick();
      // Input stays off while the quit dialog is open.
      Globals.AllowInput        = false;

      MenuDialog                dialog = MenuManager.PushMenu("MenuDialog") as MenuDialog;
      // The dialog calls OnOk with true on confirm and false on cancel.
      dialog.SetCallback(OnOk);
      dialog.SetTitle(LocalizationManager.GetTermTranslation("Quit"));
      // Any two-character backslash-n sequence in the translation becomes a real line break.
      dialog.SetDescription(LocalizationManager.GetTermTranslation("ConfirmQuit").Replace("\\n", "\n"));
      dialog.ShowCancel(true);
   }

   /// <summary>
   /// Only a confirmed quit logs the event, switches to menu music and fades to the main menu. A
   /// cancel gives input back, which OnExit turned off.
   /// </summary>
   public void OnOk(bool quit)
   {
      if (quit == false)
         Globals.AllowInput     = true;

      if (quit == true)
      {
         string							action = "Level Quit";

         Dictionary<string, object> parameters = new Dictionary<string, object>()
         {
            {"level id", mGame.GetLevelId()}
         };

         Analytics.CustomEvent(action, parameters);

         // Menu music starts crossfading first; ClearGame is passed to the fade as its callback.
         MusicManager.Instance.CrossFadeTo(mGame.GetMenuMusic());
         MenuManager.FadeToMenu("MenuMain", delegate { mGame.ClearGame(); });
      }
   }

   public void OnRestart()
   {
      AudioManager.Instance.PlayButtonClick();

      // Reloads the HUD, clears the game and resends GAME_START, so OnGameStarted runs the whole
      // setup again.
      MenuManager.FadeToMenu("MenuHUD", delegate
                                        {
                                           mGame.ClearGame();

                                           MessageDispatcher.SendMessage("GAME_START");
                                        });
   }

   void OnApplicationFocus(bool focus)
   {
      // Losing focus pauses; Update resumes on the next key.
      if (focus == false)
      {
         OnPause();
      }
   }

   public void OnPause()
   {
      mPaused.SetActive(true);
      mGame.Pause();
   }
   #endregion

   #region Tutorial Methods

   /// <summary>
   /// Level 0 path: page 1 leads to page 3, and page 3 starts the sequence.
   /// </summary>
   public void OnTutorialPage1()
   {
      mTutorialPage1.SetActive(false);
      mTutorialPage3.SetActive(true);
   }

   /// <summary>
   /// Level 1 path: page 2 leads to page 4, then page 5, then the start sequence.
   /// </summary>
   public void OnTutorialPage2()
   {
      mTutorialPage2.SetActive(false);
      mTutorialPage4.SetActive(true);
   }

   public void OnTutorialPage3()
   {
      mTutorialPage3.SetActive(false);
      StartCoroutine(CoStartSequence());
   }

   public void OnTutorialPage4()
   {
      mTutorialPage4.SetActive(false);
      mTutorialPage5.SetActive(true);
   }

   public void OnTutorialPage5()
   {
      mTutorialPage5.SetActive(false);
      StartCoroutine(CoStartSequence());
   }
   #endregion
}
