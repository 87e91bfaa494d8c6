/*
 * Options dialog that loads the shared Settings object into its sliders, toggles and language
 * dropdown on Activate, and writes them back on OnBack. The music, sound and language handlers
 * write straight into the same Settings and call ApplySettings, so changes take effect at once.
 * Only OnBack saves them to disk, then plays the dialog's tween backwards and pops the menu.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class MenuOptions : MenuBase
{
    public GameObject mDlgRoot;
    public Slider mSliderMusic;
    public Slider mSliderSounds;
    public Toggle mFullscreen;
    public Toggle mCustomCursor;
    public Dropdown mLanguageDropDown;

    /// <summary>
    /// Copies the stored values into the widgets so the dialog opens showing the current settings.
    /// </summary>
    override public void Activate(){
        base.Activate();
        Settings settings = mGame.GetSettings();
        mFullscreen.isOn = settings.mFullscreen;
        mCustomCursor.isOn = settings.mCustomCursor;
        mSliderSounds.value = settings.mSounds;
        mSliderMusic.value = settings.mMusic;
        mLanguageDropDown.value = settings.mLanguageId;
    }

    public void OnBack(){
        AudioManager.Instance.PlayButtonClick();
        Settings settings = mGame.GetSettings();
        settings.mFullscreen = mFullscreen.isOn;
        settings.mCustomCursor = mCustomCursor.isOn;
        settings.mSounds = mSliderSounds.value;
        settings.mMusic = mSliderMusic.value;
        settings.mLanguageId = mLanguageDropDown.value;

        // Saves before applying, so the file holds every value the dialog ends with, toggles
        // included.
        mGame.SaveSettings();
        mGame.ApplySettings();
        StartCoroutine(CoBack());
    }

    /// <summary>
    /// Waits half a second so the reversed dialog tween can play before the menu is popped.
    /// </summary>
    IEnumerator CoBack(){
        mDlgRoot.GetComponent<DG.Tweening.DOTweenAnimation>().DOPlayBackwards();
        yield return new WaitForSeconds(0.5f);
        MenuManager.PopMenu();
    }

    public void OnToggleCursor(){
        if(mCustomCursor.isOn)
            mGame.mGameCursor.TurnOnCustom();
        else
            mGame.mGameCursor.TurnOffCustom();
    }

    public void OnToggleFullScreen(){
        // Flips the current screen state rather than reading the toggle, unlike OnToggleFullscreen
        // below.
        Screen.fullScreen = !Screen.fullScreen;
    }

    public void OnSliderMusic(float v){
        Settings settings = mGame.GetSettings();
        settings.mMusic = v;
        mGame.ApplySettings();
    }

    public void OnSliderSounds(float v){
        Settings settings = mGame.GetSettings();
        settings.mSounds = v;
        mGame.ApplySettings();
    }

    public void OnToggleFullscreen(bool flag){
        Screen.fullScreen = flag;
    }

    public void OnLanguageChange(int index){
        Settings settings = mGame.GetSettings();
        settings.mLanguageId = index;
        mGame.ApplySettings();
    }
}
