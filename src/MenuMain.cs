/*
 * Main menu. On activation it fills in the profile name, total score, gold and next level, then
 * calls the base activation. Its buttons open the map, profiles or options, or quit the
 * application.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;




public class MenuMain : MenuBase
{
   public TextMeshProUGUI mName;
   public TextMeshProUGUI mScore;
   public TextMeshProUGUI mGold;
   public TextMeshProUGUI mLevel;

   public override void Activate()
   {
      mName.text			    = mGame.CurProfile.mProfName;

      int                   score = 0;

      // The total score sums the high scores of level slots 0 to 99.
      for(int i = 0; i < 100; ++i)
      {
         score				+= mGame.CurProfile.GetHighScore(i);
      }

      mScore.text = Helpers.AddCommas(score);

      // Zero is written directly; other amounts go through AddCommas.
      if (mGame.CurProfile.mGold == 0)
      {
         mGold.text = "0";
      }
      else
      {
         mGold.text = Helpers.AddCommas(mGame.CurProfile.mGold);
      }
      
      // Max level is zero-based, so 4 shows as Level 5.
      mLevel.text = "Level " + (mGame.CurProfile.GetMaxLevel() + 1).ToString();

      base.Activate();
   }

   public void Update()
   {
   }

   public void OnPlay()
   {
      AudioManager.Instance.PlayButtonClick();
      MenuManager.FadeToMenu("MenuMap");
   }

   public void OnOnProfiles()
   {
      AudioManager.Instance.PlayButtonClick();
      MenuManager.PushMenu("MenuProfiles");
   }

   public void OnExit()
   {
      AudioManager.Instance.PlayButtonClick();
      Application.Quit();
   }

   public void OnOptions()
   {
      AudioManager.Instance.PlayButtonClick();
      MenuManager.PushMenu("MenuOptions");
   }
}
