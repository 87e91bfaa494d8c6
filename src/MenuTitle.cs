/*
 * Title screen whose top layer is shown only while the menu is active. Start sends the player to
 * profile selection if the current profile is unused, otherwise to the main menu.
 */
using UnityEngine;

public class MenuTitle : MenuBase
{
    public GameObject mTopLayer;
    public AudioClip mSndStart;

    override public void Activate(){
        mTopLayer.SetActive(true);
        base.Activate();
    }

    override public void Deactivate(){
        mTopLayer.SetActive(false);
        base.Deactivate();
    }

    public void OnStart(){
        AudioManager.Instance.PlayOnce(mSndStart);
        // An unused profile has no player yet, so the profile menu is pushed over the title
        // instead of fading away.
        if(mGame.GetProfile().mInUse == false){
            MenuManager.PushMenu("MenuProfiles");
        }
        else{
            MenuManager.FadeToMenu("MenuMain", null);
        }
    }
}
