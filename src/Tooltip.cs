/*
 * Shows a localized tooltip once the pointer has rested over this element for half a second, and
 * hides it when the pointer leaves or drifts away. Entry and exit stop running coroutines first,
 * so a pending show or cancel never outlives them.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using TMPro;
using I2.Loc;

public class Tooltip : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    private const float ToolTipDelay = 0.5f;
    private const float MouseMoveLeeway = 10.0f;

    public GameObject mToolTipObj;
    public TextMeshProUGUI mToolTipText;
    public string mToolTipMsg;
    public bool mMoveToolTipToMouse = true;

    Vector2 mLastPosition;

    public void Start()
    {
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (mToolTipObj == null)
            return;

        StopAllCoroutines();     
        StartCoroutine(CheckForHover());
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (mToolTipObj == null)
            return;

        StopAllCoroutines();
        Hide();
    }

    public void Show()
    {
        if (mToolTipObj == null)
            return;
    

        if(mMoveToolTipToMouse)
        {
            MoveToolTipToMousePosition();
        }

        mToolTipText.text = LocalizationManager.GetTermTranslation(mToolTipMsg);
        mToolTipObj.SetActive(true);
        StartCoroutine(CheckForCancel());
    }

    public void Hide()
    {
        if (mToolTipObj == null)
            return;

        mToolTipObj.SetActive(false);
    }

    protected void MoveToolTipToMousePosition()
    {
        // Input.mousePosition starts at the screen's bottom-left, so subtracting half the screen
        // gives an offset from the centre before the 100 right, 20 up shift; on a 1920 by 1080
        // screen a mouse at (960, 540) puts the tooltip at (100, 20).
        mToolTipObj.transform.localPosition = new Vector2(((int)Input.mousePosition.x - Screen.width / 2) + 100, ((int)Input.mousePosition.y - Screen.height / 2) + 20);
    }

    protected IEnumerator CheckForHover()
    {
        float timeStill = 0.0f;
        mLastPosition = Input.mousePosition;

        yield return true;

        // Any frame moving the mouse more than MouseMoveLeeway restarts the count, so only half a
        // second of near stillness shows the tooltip.
        while (timeStill < ToolTipDelay)
        {
            if (Vector2.Distance(mLastPosition, Input.mousePosition) > MouseMoveLeeway)
            {
                timeStill = 0.0f;
            }
            else
            {
                timeStill += Time.deltaTime;
            }

            mLastPosition = Input.mousePosition;
            yield return true;
        }

        Show();
    }

    protected IEnumerator CheckForCancel()
    {
        mLastPosition = Input.mousePosition;
        yield return true;

        // Distance is measured from the position saved when shown, not frame to frame, so slow
        // drift adds up and hides it past 10 units.
        while (Vector2.Distance(mLastPosition, Input.mousePosition) < MouseMoveLeeway)
        {
            yield return true;
        }

        Hide();
    }

}
