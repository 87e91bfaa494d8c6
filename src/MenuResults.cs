/*
 * The end-of-level results screen. Activate logs analytics, starts the fireworks and fills the
 * score, time and gold fields from Game; Deactivate stops the fireworks. OnOk runs once per
 * showing: it applies the stats to the profile, saves, and goes to the winner screen, an unlock
 * notification or a fade back to the map.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Analytics;

public class MenuResults : MenuBase
{
    public GameObject mTxtHighScore;
    public TextMeshProUGUI mTxtResultsHeader;
    public TextMeshProUGUI mTxtLevelScore;
    public TextMeshProUGUI mTxtTimeUsed;
    public TextMeshProUGUI mTxtTimeLeft;
    public TextMeshProUGUI mTxtGoldTiles;
    public TextMeshProUGUI mTxtLuckyClovers;
    public TextMeshProUGUI mTxtGoldCoins;
    public TextMeshProUGUI mTxtGoldBonus;
    public TextMeshProUGUI mTxtTotalGold;

    private bool mOkPressed;

    public override void Activate()
    {
        base.Activate();

        // Reset on each showing, so each showing accepts one OK press.
        mOkPressed = false;

        //send analytics
        Analytics.CustomEvent("Level Completed", new Dictionary<string, object>
        {
                               {"level id", mGame.GetLevelId() },
                               {"coins", mGame.GetGoldCoins() },
                               { "score", mGame.GetScore() }
        }); 

        AudioManager.Instance.LoopFireworks();
        AudioManager.Instance.PlayTrumpet();

        //show ui
        mTxtResultsHeader.text = I2.Loc.LocalizationManager.GetTermTranslation("Level") + " " + (mGame.GetLevelId() + 1) + " " + I2.Loc.LocalizationManager.GetTermTranslation("Completed") + "!";

        // Compared with the stored best before OnOk updates the profile. A higher score shows the
        // banner, and a tie does not.
        if (mGame.GetScore() > mGame.CurProfile.GetHighScore(mGame.GetLevelId()))
            mTxtHighScore.SetActive(true);
        else
            mTxtHighScore.SetActive(false);

        mTxtLevelScore.text  = mGame.GetScore().ToString();
        // The cast drops the fraction: 95.7 seconds shows as 95.
        mTxtTimeUsed.text    = ((int)mGame.GetTimeUsed()).ToString();

        if (mGame.CurProfile.mTimeMode)
        {
            // Remaining time is floored at zero and shown as mm:ss. A limit of 180 and 95.7 used
            // gives (int)84.3 = 84, shown as 01:24.
            int   time     = (int)((mGame.GetTimeLimit()) - (mGame.GetTimeUsed()));
            if (time < 0) time = 0;
            TimeSpan sp = TimeSpan.FromSeconds(time);
            mTxtTimeLeft.text  = string.Format("{0:D2}:{1:D2}", sp.Minutes, sp.Seconds);
        }
        else
        {
            mTxtTimeLeft.text = I2.Loc.LocalizationManager.GetTermTranslation("Relaxed Mode");
        }

        PlayerStat stat    = mGame.GetPlayerStat();

        mTxtGoldTiles.text    = stat.GetGoldTiles().ToString();
        mTxtLuckyClovers.text = stat.GetReqGoldSkulls().ToString();
        mTxtGoldCoins.text    = stat.GetGoldCoins().ToString();
        mTxtGoldBonus.text    = mGame.GetGoldBonus().ToString();
        // The total adds gold tiles, coins and bonus, for example 12 + 30 + 50 = 92. The clover
        // count is shown but not added.
        mTxtTotalGold.text    = (stat.GetGoldTiles() + stat.GetGoldCoins() + mGame.GetGoldBonus()).ToString();
    }

    public override void Deactivate()
    {
        base.Deactivate();
        AudioManager.Instance.StopFireworks();
    }

    public void OnOk()
    {
        if (mOkPressed)
            return;

        mOkPressed = true;

        AudioManager.Instance.PlayButtonClick();
        mGame.UpdateProfileFromStats();
        mGame.DisableInput();

        // A level id of 99 or more goes to the winner screen and skips the unlock and map routes.
        if (mGame.GetLevelId() >= 99)
        {
            MenuManager.PopMenu();
            MenuManager.PushMenu("MenuGameWinner");
            mGame.SaveProfile();
            return;
        }

        if (mGame.HasNewUnlocks())
        {
            MenuManager.PopMenu();
            // The unlock uuid is set before the push, so the notification menu's Activate can read
            // it.
            MenuItemNotification.SetUuid( mGame.GetNewUnlock() );
            MenuManager.PushMenu("MenuItemNotification");
            mGame.ClearNewUnlock();
        }
        else
        {
            // The empty name makes the fade pop this menu and push nothing. The callback then runs
            // while the screen is black: it clears the game, pops the menu left on top and pushes
            // the map.
            MenuManager.FadeToMenu(string.Empty, () =>
            {
                mGame.ClearGame();
                MenuManager.PopMenu();
                MenuMap.SetScroll(false);
                MenuManager.PushMenu("MenuMap");
            });
        }

        // Reached after the unlock branch or the map branch; the winner branch saves on its own
        // and returns early.
        mGame.SaveProfile();
    }
}
