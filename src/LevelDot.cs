/*
 * Drives one level marker on the map. It picks the open or closed sprite, labels the marker with a
 * one-based level number and moves a shared hover header above it. Awake caches the image, the
 * first child's text and the header, so the other methods expect Awake to have run.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class LevelDot : MonoBehaviour
{
    public Sprite mOpen;
    public Sprite mClosed;

    public int mId;

    private Image mImage;
    private TextMeshProUGUI mTxtCaption;

    private GameObject mGoHeader;

    public void SetId(int id)
    {
        mId = id;

        // The id is zero-based, so the label adds one: id 0 shows "Level 1".
        if (mTxtCaption != null)
            mTxtCaption.text = "Level " + (mId+1).ToString();
    }

    public void OnPointerEnter()
    {
        // The one shared header is moved 50 units above whichever dot the pointer is over, and its
        // text is rebuilt on every enter.
        mGoHeader.transform.position = transform.position + new Vector3(0.0f, 50.0f, 0.0f);
        mGoHeader.GetComponent<TextMeshProUGUI>().text = I2.Loc.LocalizationManager.GetTermTranslation("Level") + " " + (mId + 1).ToString();
        mGoHeader.SetActive(true);
    }

    public void OnPointerExit()
    {
        mGoHeader.SetActive(false);
    }

    public void SetOpen()
    {
        // Rewinding the flash tween leaves an opened dot at its start pose, even if it flashed as
        // the max level before.
        GetComponent<DOTweenAnimation>().DORewind();
        if (mImage != null)
            mImage.sprite = mOpen;
    }

    public void SetMax()
    {
        if (mImage != null)
            mImage.sprite = mOpen;

        Flash();
    }

    public void SetClosed()
    {
        if (mImage != null)
            mImage.sprite = mClosed;
    }

    /// <summary>
    /// A dot counts as unlocked whenever the open sprite is showing, and both SetOpen and SetMax
    /// set that sprite.
    /// </summary>
    public bool IsUnlocked()
    {
        return (mImage.sprite == mOpen);
    }

    void Awake()
    {
        mImage = GetComponent<Image>();
        mTxtCaption = transform.GetChild(0).GetComponent<TextMeshProUGUI>();
        mGoHeader = GameObject.Find("Header");  // a single global header for all map dots
    }


    void Flash()
    {
        GetComponent<DOTweenAnimation>().DOPlay();
    }
}
