/*
 * Base class for menus. Awake finds the child Canvas and CanvasGroup, registers with MenuManager
 * under the GameObject's name, and finds the Game. Overrides of Activate and Deactivate should
 * call base.
 */
using UnityEngine;

public class MenuBase : MonoBehaviour
{
    protected Game mGame;
    protected Canvas mCanvas;
    protected CanvasGroup mCanvasGroup;

    virtual protected void Awake()
    {
        mCanvasGroup = GetComponentInChildren<CanvasGroup>(true);
        mCanvas      = GetComponentInChildren<Canvas>(true);
        // Registering hides the canvas at once, so a menu stays hidden until it is pushed. The
        // GameObject name is the key PushMenu looks up.
        MenuManager.Register(gameObject.name, mCanvas, mCanvasGroup, this);
        mGame        = FindObjectOfType<Game>();
    }

    public virtual void Activate()
    {
        if (mCanvasGroup != null)
            mCanvasGroup.interactable = true;
    }

    public virtual void Deactivate()
    {
        if (mCanvasGroup != null)
            mCanvasGroup.interactable = false;
    }
}
