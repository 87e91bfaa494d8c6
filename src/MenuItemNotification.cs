/*
 * Shows a bonus item picked by the static uuid set with SetUuid. Each activation reloads the
 * power-up list from the Databases/Powerups resource, takes the item's name and description, and
 * picks its picture from the inspector list of uuid and sprite pairs. OK then fades out, clears
 * the game and opens the map without its opening scroll.
 */
using Beam.ObjectExtensions;
using Beam.StringExtensions;
using System;
using System.Collections.Generic;
using UnityEngine;


public class MenuItemNotification : MenuBase
{
    #region Local Class

   [Serializable]
   public class BuyImages
   {
      /// <summary>
      /// Pairs a power-up uuid with the sprite FindSpriteByUuid returns for it.
      /// </summary>
      public int                uuid;
      public Sprite             sprite;
   }
    #endregion

    #region Serialized Variables

    public TMPro.TextMeshProUGUI mTxtName;
    public TMPro.TextMeshProUGUI mTxtDesc;
    public UnityEngine.UI.Image	mImage;

    public List<BuyImages>		mBuyImages	= new List<BuyImages>();
    #endregion

    #region Constants

    /// <summary>
    /// Static, so a caller can set it through SetUuid before this menu activates.
    /// </summary>
    private static int           mUuid;

    #endregion

    #region Local Variables

    private BonusItemInfoList    mBonusItemInfoList;

    #endregion

    public static void SetUuid(int uuid)
   {
      mUuid = uuid;
   }

   public override void Activate()
   {
      base.Activate();

      mBonusItemInfoList = BonusItemInfoList.CreateFromResource("Databases/Powerups");

      BonusItemInfo itemInfo = mBonusItemInfoList.FindItemByUuid(mUuid);

      mTxtName.text				= itemInfo.mName;
      mTxtDesc.text				= itemInfo.mDescription;
      mImage.sprite				= FindSpriteByUuid(itemInfo.mUuid);
   }

   public void OnOk()
   {
      AudioManager.Instance.PlayButtonClick();

      MenuManager.FadeToMenu(string.Empty, delegate
                                           {
                                              mGame.ClearGame();
                                              MenuManager.PopMenu();
                                              MenuMap.SetScroll(false);
                                              MenuManager.PushMenu("MenuMap");
                                           });
   }

   public Sprite FindSpriteByUuid(int uuid)
   {
      // A linear search that returns the first matching sprite, or null when no pair has the uuid.
      foreach (var item in mBuyImages)
      {
         if (item.uuid == uuid)
            return item.sprite;
      }

      return null;
   }
}
