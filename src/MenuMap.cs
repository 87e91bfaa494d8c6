/*
 * Level map screen. Each activation places the map at a start position and picks a target from the
 * profile's max level. It then either scrolls there over about five seconds or, once after
 * SetScroll(false), jumps straight there; either way mOnMapReady fires afterwards. An unlocked
 * level dot loads its level, crossfades to level music and fades to the HUD, which sends
 * GAME_START. The mode button switches the profile between timed and relaxed play.
 */
using Beam.AndroidExtensions;
using com.ootii.Messages;
using DG.Tweening;
using I2.Loc;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

public class MenuMap : MenuBase
{
    #region Serialized Variables

    public TMPro.TextMeshProUGUI mTxtMode;
	public Transform			mMapTransform;
	public UnityEvent			mOnMapReady;

   #endregion

   #region Local Variables

   private Vector3      mCurVel;
   private Vector3   mTargetPos;
   /// <summary>
   /// Below max level 25 the map scrolls from y -384 to this target at y 384.
   /// </summary>
   private Vector3 mTargetPosBot = new Vector3(0, 384, 0);
   private float	mSmoothTime = 1;
   private bool     mSelected;
    #endregion

    #region Constants

    /// <summary>
    /// True by default. SetScroll(false) skips only the next scroll, because Activate sets the flag
    /// back to true.
    /// </summary>
    private static bool    mStartScroll = true;
    #endregion

    public static void SetScroll(bool flag)
   {
      mStartScroll = flag;
   }

   protected override void Awake ()
	{
		base.Awake();

		RefreshUi();
	}

	public override void Activate()
	{
		base.Activate();
		mMapTransform.position	= new Vector3(0, -384, 0);

        mSelected = false;

        RefreshUi();

        mTargetPos = mTargetPosBot;

        // From max level 25 to 54 the target becomes the origin, showing the middle of the map.
        if (mGame.CurProfile.GetMaxLevel() >= 25 && mGame.CurProfile.GetMaxLevel() < 55)
        {
            mTargetPos = new Vector3(0,0,0);
        }
        else if (mGame.CurProfile.GetMaxLevel() >= 55)
        {
            // From level 55 the target is the start position just set, so the map does not move.
            mTargetPos = mMapTransform.position;
        }
        if ( mStartScroll )
        {
            StartCoroutine(ScrollMap());
        }
        else
        {
            mStartScroll = true;
            mMapTransform.position = mTargetPos;

            if (mOnMapReady != null)
            {
                mOnMapReady.Invoke();
            }
        }
	}

	private IEnumerator ScrollMap()
	{
        // Looks up the Game object again, then waits one second before moving.
        mGame = FindObjectOfType<Game>();

		yield return new WaitForSeconds(1.0f);

      // Damps toward the target for mSmoothTime times five seconds, which is 5 with the default of
      // 1. mCurVel carries the velocity between frames.
      float								time = mSmoothTime * 5;

      while (time > 0)
      {
         time						-= Time.deltaTime;
         mMapTransform.position	= Vector3.SmoothDamp(mMapTransform.position, mTargetPos, ref mCurVel, mSmoothTime);
         yield return null;
      }

      if (mOnMapReady != null)
         mOnMapReady.Invoke();

      yield return null;
  }

   public void OnLoadLevel(LevelDot dot)
   {
      if (dot.IsUnlocked() == false)
      {
         AudioManager.Instance.PlayError();
         return;
      }

      // mSelected is cleared on each activation, so only the first unlocked dot chosen loads a
      // level.
      if (mSelected == true)
         return;

      mSelected                 = true;

      AudioManager.Instance.PlayButtonClick();

      mGame.SetLevel(dot.mId);
      MusicManager.Instance.CrossFadeTo(mGame.GetLevelMusic());
      MenuManager.FadeToMenu("MenuHUD", delegate { MessageDispatcher.SendMessage("GAME_START"); });
   }


   /// <summary>
   /// Loads level 0 or 1 directly, without the unlock check or the mSelected guard.
   /// </summary>
   public void OnLvl1()
   {
      mGame.SetLevel(0);
      MenuManager.FadeToMenu("MenuHUD", delegate { MessageDispatcher.SendMessage("GAME_START"); });
   }

   public void OnLvl2()
   {
      mGame.SetLevel(1);
      MenuManager.FadeToMenu("MenuHUD", delegate { MessageDispatcher.SendMessage("GAME_START"); });
   }


   public void OnStore()
   {
      AudioManager.Instance.PlayButtonClick();
      MenuManager.FadeToMenu("MenuStore");
   }

   public void OnBack()
   {
      AudioManager.Instance.PlayButtonClick();
      MenuManager.FadeToMenu("MenuMain");
   }

   public void OnMode()
   {
      AudioManager.Instance.PlayButtonClick();

      mGame.CurProfile.mTimeMode	= !mGame.CurProfile.mTimeMode;

      RefreshUi();
   }

   void RefreshUi()
   {
      // Does nothing while mGame is null; Activate and OnMode call this method again.
      if(mGame == null)
      {
         return;
      }

      if(mGame.CurProfile.mTimeMode == true)
      {
         mTxtMode.text				= LocalizationManager.GetTermTranslation("Timed");
      }
      else
      {
         mTxtMode.text				= LocalizationManager.GetTermTranslation("Relaxed");
      }
   }
}
