/*
 * A store dialog for buying items with gold. Each Activate reloads the item database and builds
 * one StoreItem card for each item the profile neither owns nor is too low-level for. mPageUuids
 * keeps the cards in page order, so the page number set by OnPageChange picks the item to buy.
 * OnPurchase checks the gold, spends it through the profile and saves. OnCancel plays the close
 * animation, destroys the cards and pops the menu.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UI.Pagination;
using UnityEngine;
using UnityEngine.Analytics;

public class MenuBuyDialog : MenuBase
{
    /// <summary>
    /// Inspector-filled pairs of an item uuid and its card sprite, searched one by one by
    /// FindSpriteByUuid.
    /// </summary>
    [Serializable]
    public class BuyImages
    {
        public int     uuid;
        public Sprite  sprite;
    }

    /// <summary>
    /// Links a built card to its item uuid. Its index in mPageUuids equals the zero-based page
    /// number.
    /// </summary>
    private struct PageItem
    {
        public int       uuid;
        public StoreItem item;

        public PageItem(int _uuid, StoreItem _storeItem)
        {
            uuid = _uuid;
            item = _storeItem;
        }
    }

    public List<BuyImages> mBuyImages = new List<BuyImages>();
    List<PageItem>         mPageUuids = new List<PageItem>();

    public AudioClip      mSndPurchase;
    public PagedRect      mPagedRect;
    public GameObject     mDlgRoot;
    public GameObject     mGoViewport;
    public int            mCurPageNumber;
    public TextMeshProUGUI mAvailGold;
    public StoreItem      mStoreItemPrefab;

    BonusItemInfoList mBonusItemInfoList;

    public override void Activate()
    {
        base.Activate();
        mBonusItemInfoList = BonusItemInfoList.CreateFromResource("Databases/Powerups");

        mAvailGold.text = Helpers.AddCommas(mGame.GetProfile().mGold) + " Gold";
        // Page list and cards are rebuilt each opening; CoBack destroys the old cards, and an
        // opening after another menu takes them out of the viewport at once (Destroy waits for the
        // frame's end).
        mPageUuids.Clear();
        for (int i = mGoViewport.transform.childCount - 1; i >= 0; i--)
        {
            Transform card = mGoViewport.transform.GetChild(i);
            card.SetParent(null);
            Destroy(card.gameObject);
        }

        // Counts the cards built; only the first card is explicitly activated here.
        int first = 0;

        for (int i=0; i<mBonusItemInfoList.GetNumItems(); i++)
        {
            BonusItemInfo info = mBonusItemInfoList.GetItem(i);

            // Owned items get no card, and neither do items whose mMinLevel is above mMaxLevel:
            // with mMaxLevel 4, an item with mMinLevel 5 is hidden.
            if (mGame.GetProfile().HasItem(info.mUuid) == true)
                continue;

            if (mGame.GetProfile().mMaxLevel < info.mMinLevel)
                continue;

            StoreItem storeItem = Instantiate(mStoreItemPrefab, mGoViewport.transform);

            storeItem.mImage.sprite = FindSpriteByUuid( info.mUuid );
            storeItem.mTitle.text       = info.mName;
            storeItem.mDescription.text = info.mDescription;
            storeItem.mCost.text        = info.mPrice + " " + I2.Loc.LocalizationManager.GetTermTranslation("Gold");
            // Any type other than exactly "Special" is labelled Powerup.
            storeItem.mType.text        = (info.mType ==  "Special") ? "Special" : "Powerup";

            if (first == 0)
                storeItem.gameObject.SetActive(true);

            first++;

            mPageUuids.Add(new PageItem(info.mUuid, storeItem));
        }

        // PagedRect counts pages from 1, and OnPageChange subtracts 1 to index mPageUuids.
        mPagedRect.SetCurrentPage(1);
        mPagedRect.UpdatePages();
        mPagedRect.UpdateDisplay();
    }

    public void OnPurchase()
    {
        // Expects at least one card, since mCurPageNumber indexes mPageUuids directly.
        BonusItemInfo info = mBonusItemInfoList.FindItemByUuid(mPageUuids[mCurPageNumber].uuid);
        // The ownership check stops a second purchase of the same card within one opening.
        if (mGame.GetProfile().HasItem(info.mUuid) == true)
            return;

        // Gold equal to the price is enough: 500 gold buys a 500-gold item and leaves 0.
        if (mGame.GetProfile().mGold >= info.mPrice)
        {
            AudioManager.Instance.PlayOnce(mSndPurchase);
            mGame.GetProfile().Purchase(mPageUuids[mCurPageNumber].uuid, info.mPrice);
            mPageUuids[mCurPageNumber].item.ShowPurchase();

            Analytics.CustomEvent("Purchased Item Success", new Dictionary<string, object>
            {
                                   { "name", info.mName },
            });

            mAvailGold.text = Helpers.AddCommas(mGame.GetProfile().mGold) + " " + I2.Loc.LocalizationManager.GetTermTranslation("Gold");

            // The achievement fires only when the owned count is exactly 3 after this purchase.
            if (mGame.GetProfile().NumItemsOwned() == 3)
                SteamAchievements.PurchasedFirstItem();

            mGame.SaveProfile();
        }
        else
        {
            Analytics.CustomEvent("Purchased Item Fail", new Dictionary<string, object>
            {
                                   { "name", info.mName },
                                   { "coins", mGame.CurProfile.mGold }
            });

            AudioManager.Instance.PlayButtonClick();
            // The dialog is pushed on top, so this menu loses input but stays on the stack. When
            // the dialog pops, this menu's Activate runs again and rebuilds the cards.
            MenuDialog d =  MenuManager.PushMenu("MenuDialog") as MenuDialog;
            d.SetTitle(I2.Loc.LocalizationManager.GetTermTranslation("Gold"));
            // Literal \n sequences in the translated text become real line breaks.
            d.SetDescription(I2.Loc.LocalizationManager.GetTermTranslation("NoGold").Replace("\\n", "\n"));
            d.ShowCancel(false);
        }
    }

    public void OnCancel()
    {
        AudioManager.Instance.PlayButtonClick();
        StartCoroutine( CoBack() );
    }

    IEnumerator CoBack()
    {
        // The open tween plays in reverse, and there is a fixed 1-second wait before the cards are
        // destroyed and the menu pops.
        mDlgRoot.GetComponent<DOTweenAnimation>().DOPlayBackwards();

        yield return new WaitForSeconds(1f);

        // Destroy waits until the end of the frame, so a forward loop over childCount still
        // reaches every card.
        for (int i=0; i<mGoViewport.transform.childCount; i++)
        {
            Destroy(mGoViewport.transform.GetChild(i).gameObject);
        }

        MenuManager.PopMenu();
    }

    public void OnPageChange(Page to, Page from)
    {
        // Page 1 maps to mPageUuids[0].
        mCurPageNumber = to.PageNumber-1;
    }

    /// <summary>
    /// Returns null when no entry matches the uuid, so that card gets no sprite.
    /// </summary>
    public Sprite FindSpriteByUuid(int uuid)
    {
        foreach (BuyImages images in mBuyImages)
        {
            if (images.uuid == uuid)
                return images.sprite;
        }

        return null;
    }
}
