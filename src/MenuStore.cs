/*
 * Store screen that, on each Activate, checks whether any powerup is still buyable and shows
 * either the buy button or the no-items marker. The other handlers play a click and go to the map
 * or the buy dialog.
 */
using UnityEngine;

public class MenuStore : MenuBase
{
    public GameObject mBtnBuyItems;
    public GameObject mNoItems;

    private BonusItemInfoList mBonusItemInfoList;

    override public void Activate(){
        base.Activate();
        // Reloaded from the Databases/Powerups resource on every activation.
        mBonusItemInfoList = BonusItemInfoList.CreateFromResource("Databases/Powerups");
        bool anyItem = false;
        for(int i = 0; i < mBonusItemInfoList.GetNumItems(); i++){
            BonusItemInfo info = mBonusItemInfoList.GetItem(i);
            // Buyable means not owned and unlocked: with mMaxLevel 3, an item with mMinLevel 3
            // counts, and one with mMinLevel 4 does not.
            if(mGame.GetProfile().HasItem(info.mUuid) == false &&
            mGame.GetProfile().mMaxLevel >= info.mMinLevel)
            {
                anyItem = true;
            }
        }

        if(anyItem){
            mBtnBuyItems.SetActive(true);
            mNoItems.SetActive(false);
        }
        else{
            mBtnBuyItems.SetActive(false);
            mNoItems.SetActive(true);
        }
    }

    public void OnMap(){
        AudioManager.Instance.PlayButtonClick();
        MenuManager.FadeToMenu("MenuMap", null);
    }

    public void OnBuyItems(){
        AudioManager.Instance.PlayButtonClick();
        MenuManager.PushMenu("MenuBuyDialog");
    }
}
