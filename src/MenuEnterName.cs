/*
 * Collects a name for profile slot mId. A blank or whitespace-only name shows an error and keeps
 * the menu open; otherwise the slot is reset, named, marked in use and saved before the menu pops.
 */
using TMPro;
using UnityEngine;




public class MenuEnterName : MenuBase
{
   public TextMeshProUGUI		mTxtName;
   public GameObject			mErrBlank;

   public int					mId;

   public override void Activate()
   {
      base.Activate();

      mTxtName.text = string.Empty;
      mErrBlank.SetActive(false);
   }

   public void SetId(int id)
   {
      mId                       = id;
   }

   public void OnOk()
   {
      // Trim makes a name of only spaces count as blank. Activate hides the error again.
      if (mTxtName.text.Trim().Length <= 0)
      {
         mErrBlank.SetActive(true);
         return;
      }

      AudioManager.Instance.PlayButtonClick();

      mGame.GetProfile(mId).ResetProfile();
      // The untrimmed text is stored.
      mGame.GetProfile(mId).mProfName = mTxtName.text;
      mGame.GetProfile(mId).mInUse    = true;
      mGame.SaveProfile();

      MenuManager.PopMenu();
   }

   public void OnCancel()
   {
      AudioManager.Instance.PlayButtonClick();
      MenuManager.PopMenu();
   }
}
