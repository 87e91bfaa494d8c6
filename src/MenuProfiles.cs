/*
 * Profile picker over five save slots. RefreshDisplay labels each slot from Game's profiles and
 * selects the current one. OnProfileSelected records the slot and switches between the Delete and
 * Create buttons. Create and Delete push child menus that receive the selected id, and a confirmed
 * delete comes back through OnOkDelete. Leaving commits the selection and saves profile and
 * settings after the close tween.
 */
using UnityEngine;
using System.Collections;

public class MenuProfiles : MenuBase
{
    public PlayerList mPlayerList;
    public GameObject mDlgRoot;
    public GameObject mBtnOk;
    public GameObject mBtnDelete;
    public GameObject mBtnCreate;
    int mSelectedId;

    override public void Activate(){
        base.Activate();
        RefreshDisplay();
    }

    void RefreshDisplay(){
        // Five slots, matching the 0..4 range PlayerList.GetPlayer accepts; the level shown is
        // mMaxLevel+1, so mMaxLevel 0 reads "Level 1".
        for(int i = 0; i < 5; i++){
            if(mGame.GetProfile(i).mInUse){
                mPlayerList.GetPlayer(i).SetName(mGame.GetProfile(i).mProfName + " (Level " + (mGame.GetProfile(i).mMaxLevel+1) + ")");
            }else{
                mPlayerList.GetPlayer(i).SetName("[Empty]");
            }
        }

        mPlayerList.SelectItem(mGame.GetSettings().mCurProfileId);
        // Updates the buttons for the slot held in mSelectedId.
        OnProfileSelected(mSelectedId);
    }

    public void OnCreate(){
        AudioManager.Instance.PlayButtonClick();
        MenuEnterName menu = MenuManager.PushMenu("MenuEnterName") as MenuEnterName;
        menu.SetId(mSelectedId);
    }

    public void OnDelete(){
        AudioManager.Instance.PlayButtonClick();
        MenuConfirmDelete menu = MenuManager.PushMenu("MenuConfirmDelete") as MenuConfirmDelete;
        menu.SetId(mSelectedId);
    }

    public void OnOkDelete(bool flag){
        AudioManager.Instance.PlayButtonClick();
        // false means the confirmation was declined; nothing changes.
        if(flag == false)
            return;

        mGame.GetProfile(mSelectedId).mInUse = false;
        mGame.GetProfile(mSelectedId).mProfName = "[Enter Name]";
        RefreshDisplay();
    }

    public void OnBack(){
        AudioManager.Instance.PlayButtonClick();
        StartCoroutine(CoBack());
    }

    IEnumerator CoBack(){
        mDlgRoot.GetComponent<DG.Tweening.DOTweenAnimation>().DOPlayBackwards();
        yield return new WaitForSeconds(0.5f);
        // The selection is committed and saved only after the half-second tween wait, just before
        // the menu pops.
        mGame.SetSelectedProfile(mSelectedId);
        mGame.SaveProfile();
        mGame.SaveSettings();
        MenuManager.PopMenu();
    }

    public void OnProfileSelected(int id){
        mSelectedId = id;
        mGame.SetSelectedProfile(mSelectedId);
        // Exactly one of Delete and Create is shown: Delete for a used slot, Create for an empty
        // one.
        if(mGame.GetProfile(id).mInUse){
            mBtnDelete.SetActive(true);
            mBtnCreate.SetActive(false);
        }
        else{
            mBtnDelete.SetActive(false);
            mBtnCreate.SetActive(true);
        }
    }
}
