/*
 * A static registry and stack of menus that live in additively loaded scenes. Menus register from
 * their own Awake. PushMenu takes input away from the current top, then shows, activates and
 * stacks the named menu. PopMenu hides a menu and reactivates whatever is then on top. FadeToMenu
 * runs a coroutine on the single Instance: it fades a full-screen CanvasGroup to opaque, swaps the
 * top menu, runs an optional callback and fades back. A static flag blocks overlapping fades.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public class MenuManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, where the last instance to wake wins. The static FadeToMenu reaches the
    /// coroutines through it.
    /// </summary>
    public static MenuManager Instance;

    public string mFirstMenu;
    public float mFadeSpeed;
    public CanvasGroup mFaderGroup;

    /// <summary>
    /// A registry record. FindMenu returns the first record whose name matches, so a repeated name
    /// finds the earlier one.
    /// </summary>
    public class Menu
    {
        public string name;
        public Canvas canvas;
        public CanvasGroup canvasGroup;
        public MenuBase menu;
    }

    private void Awake()
    {
        Instance = this;

        // Build-index scenes 1 through 16 join this one additively, and their menus register
        // themselves from MenuBase.Awake.
        SceneManager.LoadScene(1, LoadSceneMode.Additive);
        SceneManager.LoadScene(2, LoadSceneMode.Additive);
        SceneManager.LoadScene(3, LoadSceneMode.Additive);
        SceneManager.LoadScene(4, LoadSceneMode.Additive);
        SceneManager.LoadScene(5, LoadSceneMode.Additive);
        SceneManager.LoadScene(6, LoadSceneMode.Additive);
        SceneManager.LoadScene(7, LoadSceneMode.Additive);
        SceneManager.LoadScene(8, LoadSceneMode.Additive);
        SceneManager.LoadScene(9, LoadSceneMode.Additive);
        SceneManager.LoadScene(10, LoadSceneMode.Additive);
        SceneManager.LoadScene(11, LoadSceneMode.Additive);
        SceneManager.LoadScene(12, LoadSceneMode.Additive);
        SceneManager.LoadScene(13, LoadSceneMode.Additive);
        SceneManager.LoadScene(14, LoadSceneMode.Additive);
        SceneManager.LoadScene(15, LoadSceneMode.Additive);
        SceneManager.LoadScene(16, LoadSceneMode.Additive);
    }

    // Start is called before the first frame update
    IEnumerator Start()
    {
        // Static fields outlive a scene reload, so the fade flag is reset explicitly here.
        mFadingToMenu = false;
        // The menu scenes load on the next frame; the first menu is pushed once they have
        // registered, otherwise PushMenu finds nothing and returns null.
        yield return null;
        PushMenu(mFirstMenu);
    }

    static bool mFadingToMenu = false;
    /// <summary>
    /// mMenus holds every registered menu. mMenuStack holds the open ones in push order, with the
    /// top as the last element.
    /// </summary>
    static List<Menu> mMenus = new List<Menu>();
    static List<Menu> mMenuStack = new List<Menu>();

    //-----------------------------------------------------------------
    public static void Register(string name, Canvas canvas, CanvasGroup canvasGroup, MenuBase menu)
    {
        Menu newMenu = new Menu();
        newMenu.name        = name;
        newMenu.canvas      = canvas;
        newMenu.canvasGroup = canvasGroup;
        newMenu.menu        = menu;

        // The canvas must not be null, since its GameObject is hidden here and shown again by
        // PushMenu.
        newMenu.canvas.gameObject.SetActive(false);
        mMenus.Add(newMenu);
    }

    //-----------------------------------------------------------------
    public static void UnRegister(string menu)
    {
        // Popping first means the stack keeps no entry for a menu that is leaving the registry. An
        // unknown name makes both steps no-ops.
        PopMenu(menu);
        Menu m = FindMenu(menu);
        mMenus.Remove(m);
    }



    //-----------------------------------------------------------------
    public static void FadeToMenu( string menuName, Action callback = null )
    {
        // While a fade is running, a new request is dropped, not queued.
        if (mFadingToMenu)
            return;

        Instance.StartFadeToMenu(menuName, callback);
    }

    //-----------------------------------------------------------------
    public void StartFadeToMenu(string menuName, Action callback)
    {
        StartCoroutine(CoTransitionToMenu(menuName, callback));
    }

    //-----------------------------------------------------------------
    IEnumerator CoTransitionToMenu(string menuName, Action callback)
    {
        // Only CoFadeToClear clears this flag, at its end, so it stays set through the fade to
        // black, the swap and the fade back.
        mFadingToMenu = true;

        yield return StartCoroutine(CoFadeToBlack());

        // The top menu is swapped while the screen is black. With an unknown or empty name,
        // PushMenu deactivates the newly exposed top and pushes nothing, so the callback has to
        // push the next menu.
        PopMenu();
        PushMenu(menuName);

        if (callback != null)
            callback();

        yield return StartCoroutine(CoFadeToClear());
    }

    //-----------------------------------------------------------------
    public void FadeToBlack()
    {
        StartCoroutine(CoFadeToBlack());
    }

    //-----------------------------------------------------------------
    public void FadeToClear()
    {
        StartCoroutine(CoFadeToClear());
    }

    //-----------------------------------------------------------------
    IEnumerator CoFadeToClear()
    {
        // Alpha falls by deltaTime × mFadeSpeed each frame and is clamped at 0. With mFadeSpeed 2,
        // a full fade lasts about half a second.
        while (mFaderGroup.alpha > 0.0f)
        {
            mFaderGroup.alpha -= Time.deltaTime * mFadeSpeed;

            if (mFaderGroup.alpha < 0.0f) mFaderGroup.alpha = 0.0f;

            yield return null;
        }

        mFadingToMenu = false;
    }

    //-----------------------------------------------------------------
    IEnumerator CoFadeToBlack()
    {
        while (mFaderGroup.alpha < 1.0f)
        {
            mFaderGroup.alpha += Time.deltaTime * mFadeSpeed;

            if (mFaderGroup.alpha > 1.0f) mFaderGroup.alpha = 1.0f;

            yield return null;
        }        
    }

    //-----------------------------------------------------------------
    public static MenuBase PushMenu(string menu)
    {
        // The old top loses input before the name is looked up, so an unknown name still leaves it
        // deactivated and returns null.
        DeactivateMenu(Top());

        Menu m = FindMenu(menu);
        if (m == null) return null;

        m.canvas.gameObject.SetActive(true);
        ActivateMenu(m);

        // Pushing a menu that is already on the stack adds a second entry, and Remove in PopMenu
        // takes out only the first one.
        mMenuStack.Add(m);

        return m.menu;
    }

    //-----------------------------------------------------------------
    public static void PopMenu()
    {
        PopMenu(Top());
    }

    //-----------------------------------------------------------------
    public static Menu Top()
    {
        if (mMenuStack.Count <= 0)
            return null;

        return mMenuStack[mMenuStack.Count - 1];
    }

    //-----------------------------------------------------------------
    public static void PopMenu(string menu)
    {
        // Popping by name also works for a menu below the top. The menu is removed from the
        // middle, and the top is activated again.
        Menu m = FindMenu(menu);
        if (m == null)
            return;

        PopMenu(m);
    }

    //-----------------------------------------------------------------
    static void PopMenu(Menu menu)
    {
        DeactivateMenu(menu);

        menu.canvas.gameObject.SetActive(false);
        mMenuStack.Remove(menu);

        Menu m = Top();
        if (m != null)
            ActivateMenu(m);
    }

    //-----------------------------------------------------------------
    static Menu FindMenu(string name)
    {
        foreach(Menu m in mMenus)
        {
            if (m.name == name)
                return m;
        }
        return null;
    }

    //-----------------------------------------------------------------
    static void DeactivateMenu(Menu menu)
    {
        if (menu == null) return;

        // The menu's own Deactivate runs first. The group then stops taking input and stops
        // blocking raycasts, so pointer events pass through to what lies behind it.
        menu.menu.Deactivate();

        menu.canvasGroup.interactable = false;
        menu.canvasGroup.blocksRaycasts = false;
    }

    //-----------------------------------------------------------------
    static void ActivateMenu(Menu menu)
    {
        if (menu == null) return;

        // Activate runs on every push and whenever a menu becomes top again after a pop, so setup
        // placed in Activate repeats each time.
        menu.menu.Activate();

        menu.canvasGroup.interactable = true;
        menu.canvasGroup.blocksRaycasts = true;
    }
}
