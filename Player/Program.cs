using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The start: plays Unity's part. It builds scene 0 (which loads the menus), runs frames of 1/30 s
/// and takes one command a line on standard input; each command runs at least one frame:
///   wait S           S seconds of game time
///   click M [ARG]    the public method M of the top menu or of an active component under it, ARG a
///                    number or text; OnLoadLevel takes a level number 1..100 (its LevelDot),
///                    OnProfileSelected a slot 0..4 (its toggle is turned on)
///   set NAME VALUE   the text, slider, toggle (on/off) or dropdown (index or option) of the top
///                    menu's field or active child NAME
///   cell C R         the mouse onto board column C, row R
///   mouse X Y        the mouse to screen pixel X, Y (0, 0 bottom left of 1024 x 768)
///   press [1]        left (right) button down; release [1] up
///   key              any key, for one frame
///   hover NAME       OnPointerEnter of the top menu's field or active child NAME; leave NAME its OnPointerExit
///   focus off|on     OnApplicationFocus
///   show             the top menu's name; a line per active object under it, depth first:
///                    "name: text" (text), "name: sprite fill" (image), "name: on|off" (toggle),
///                    "name: value" (slider), "name: option" (dropdown), "name" (none of these and no
///                    children, such as a shown button), and where it has moved "name: at x y",
///                    "name: rot degrees", "name: scale s"; while a level runs, the board: a line per
///                    row, each cell its symbol id and marks (g gold, r1 or r2 rock, w web, p pixie
///                    dust), "-" for a tile without symbol, "." for a gap, e.g. "  3g  5w 12p  .";
///                    "blips: +10 ..." and "explosions: N" while any show; "cursor: texture" (or
///                    "system"); "music: clip volume" for each music source playing; then "end"
///   quit             (so do the end of input and Application.Quit)
/// It prints "menu: NAME" each time another menu comes on top.
/// </summary>
public static class Program
{
    const float mFrameTime = 1.0f / 30.0f;

    static bool mQuit;
    static string mTopName;

    public static void Main()
    {
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Application.quitting += () => mQuit = true;
        Scenes.Register();
        SceneManager.LoadScene(0);
        // The menu scenes load a frame later and the first menu comes a frame after that.
        while (MenuManager.Top() == null)
            Frame();

        string line;
        while (!mQuit && (line = Console.ReadLine()) != null)
        {
            try
            {
                Run(line.Trim());
            }
            catch (TargetInvocationException e)
            {
                Console.WriteLine("exception: " + e.InnerException);
            }
            catch (Exception e)
            {
                Console.WriteLine("error: " + line + ": " + e.Message);
            }
        }
    }

    static void Run(string line)
    {
        string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0)
            return;
        // The words from the n-th on: a click's argument, a value, a name.
        string Rest(int n) { return w.Length > n ? string.Join(" ", w.Skip(n)) : null; }

        switch (w[0])
        {
            case "wait":
                for (int i = Math.Max(1, (int)Math.Round(float.Parse(w[1]) / mFrameTime)); i > 0 && !mQuit; i--)
                    Frame();
                return;
            case "click":
                Click(w[1], Rest(2));
                break;
            case "set":
                Set(w[1], Rest(2) ?? "");
                break;
            case "cell":
                Input.SetMousePosition(Globals.mouseOffset + Scenes.mBoardPos + new Vector3(int.Parse(w[1]) * 66, -int.Parse(w[2]) * 66, 0));
                break;
            case "mouse":
                Input.SetMousePosition(new Vector3(float.Parse(w[1]), float.Parse(w[2]), 0));
                break;
            case "press":
            case "release":
                Input.SetMouseButton(Rest(1) == "1" ? 1 : 0, w[0] == "press");
                break;
            case "key":
                I2.CoroutineManager.Start(CoKey());
                break;
            case "hover":
            case "leave":
                Pointer(Rest(1), w[0] == "hover" ? "OnPointerEnter" : "OnPointerExit");
                break;
            case "focus":
                EngineHost.SendApplicationFocus(Rest(1) != "off");
                break;
            case "show":
                Show();
                break;
            case "quit":
                mQuit = true;
                return;
            default:
                Console.WriteLine("error: unknown command " + w[0]);
                return;
        }
        if (!mQuit)
            Frame();
    }

    static void Frame()
    {
        EngineHost.RunFrame(mFrameTime);

        MenuManager.Menu top = MenuManager.Top();
        if (top != null && top.name != mTopName)
        {
            mTopName = top.name;
            Console.WriteLine("menu: " + mTopName);
        }
    }

    /// <summary>
    /// A key held for one frame: a coroutine outside the scenes lets it go after that frame's Update.
    /// </summary>
    static IEnumerator CoKey()
    {
        Input.SetAnyKey(true);
        yield return null;
        Input.SetAnyKey(false);
    }

    static MenuBase TopMenu()
    {
        return MenuManager.Top().menu;
    }

    static void Click(string method, string arg)
    {
        if (method == "OnProfileSelected")
        {
            TopMenu().GetComponentInChildren<PlayerList>().SelectItem(int.Parse(arg));
            return;
        }

        foreach (MonoBehaviour b in TopMenu().GetComponentsInChildren<MonoBehaviour>())
        {
            MethodInfo m = b.GetType().GetMethods().FirstOrDefault(x => x.Name == method && x.GetParameters().Length == (arg == null ? 0 : 1));
            if (m == null)
                continue;

            if (b is Tester tester)
                tester.mSymbols = Enumerable.Range(0, SymbolManager.Instance.GetSymbolCount()).Select(SymbolManager.Instance.GetSymbol).ToList();

            object[] args = null;
            if (arg != null)
            {
                Type type = m.GetParameters()[0].ParameterType;
                args = new[] { type == typeof(LevelDot) ? TopMenu().GetComponentsInChildren<LevelDot>().First(d => d.mId == int.Parse(arg) - 1) : Convert.ChangeType(arg, type) };
            }
            m.Invoke(b, args);
            return;
        }
        Console.WriteLine("error: no " + method + " on " + MenuManager.Top().name);
    }

    /// <summary>
    /// The top menu's field or child of that name, while it is shown.
    /// </summary>
    static GameObject Find(string name)
    {
        MenuBase menu = TopMenu();
        object field = menu.GetType().GetField(name)?.GetValue(menu);
        GameObject go = field is Component c ? c.gameObject : field as GameObject;
        if (go == null)
            go = menu.GetComponentsInChildren<Transform>().FirstOrDefault(t => t.name == name)?.gameObject;
        if (go == null || !go.activeInHierarchy)
            throw new ArgumentException("no " + name + " on " + MenuManager.Top().name);
        return go;
    }

    static void Set(string name, string value)
    {
        GameObject go = Find(name);
        TMP_Text text = go.GetComponent<TMP_Text>();
        Slider slider = go.GetComponent<Slider>();
        Toggle toggle = go.GetComponent<Toggle>();
        Dropdown dropdown = go.GetComponent<Dropdown>();
        if (text != null)
            text.text = value;
        else if (slider != null)
            slider.value = float.Parse(value);
        else if (toggle != null)
            toggle.isOn = value == "on" || value == "true" || value == "1";
        else if (dropdown != null)
        {
            int index = int.TryParse(value, out int i) ? i : dropdown.options.FindIndex(o => o.text == value);
            if (index < 0 || index >= dropdown.options.Count)
                throw new ArgumentException("no option " + value + " on " + name);
            dropdown.value = index;
        }
        else
            Console.WriteLine("error: " + name + " takes no value");
    }

    /// <summary>
    /// As the event system calls them: IPointerEnterHandler and the like, or a public
    /// OnPointerEnter() without arguments such as LevelDot's.
    /// </summary>
    static void Pointer(string name, string method)
    {
        foreach (MonoBehaviour b in Find(name).GetComponents<MonoBehaviour>())
        {
            MethodInfo m = b.GetType().GetMethod(method);
            if (m != null)
                m.Invoke(b, m.GetParameters().Length == 0 ? null : new object[] { new PointerEventData() });
        }
    }

    static void Show()
    {
        Console.WriteLine(MenuManager.Top().name);
        foreach (Transform t in TopMenu().GetComponentsInChildren<Transform>())
        {
            if (t != TopMenu().transform)
                ShowObject(t.gameObject);
        }
        ShowBoard();
        string[] blips = BlipManager.Instance.GetComponentsInChildren<TextMeshPro>().Select(b => b.text).ToArray();
        if (blips.Length > 0)
            Console.WriteLine("blips: " + string.Join(" ", blips));
        int explosions = UnityEngine.Object.FindObjectsOfType<AutoDestroy>().Length;
        if (explosions > 0)
            Console.WriteLine("explosions: " + explosions);
        Console.WriteLine("cursor: " + (Cursor.CurrentTexture == null ? "system" : Cursor.CurrentTexture.name));
        foreach (AudioSource music in new[] { MusicManager.Instance.mPrimarySource, MusicManager.Instance.mSecondarySource }.Where(a => a.isPlaying))
            Console.WriteLine("music: " + music.clip.name + " " + music.volume.ToString("0.##"));
        Console.WriteLine("end");
    }

    static void ShowObject(GameObject go)
    {
        TMP_Text text = go.GetComponent<TMP_Text>();
        Image image = go.GetComponent<Image>();
        Toggle toggle = go.GetComponent<Toggle>();
        Slider slider = go.GetComponent<Slider>();
        Dropdown dropdown = go.GetComponent<Dropdown>();

        if (text != null && !string.IsNullOrEmpty(text.text))
            Console.WriteLine(go.name + ": " + text.text.Replace("\n", "\\n"));
        if (image != null)
            Console.WriteLine(go.name + ": " + (image.sprite == null ? "-" : image.sprite.name) + " " + image.fillAmount.ToString("0.##"));
        if (toggle != null)
            Console.WriteLine(go.name + ": " + (toggle.isOn ? "on" : "off"));
        if (slider != null)
            Console.WriteLine(go.name + ": " + slider.value.ToString("0.##"));
        if (dropdown != null)
            Console.WriteLine(go.name + ": " + dropdown.options[dropdown.value].text);
        if (text == null && image == null && toggle == null && slider == null && dropdown == null && go.transform.childCount == 0)
            Console.WriteLine(go.name);

        Transform t = go.transform;
        float angle = 2.0f * (float)Math.Atan2(t.rotation.z, t.rotation.w) * 180.0f / (float)Math.PI;
        if (t.localPosition != Vector3.zero)
            Console.WriteLine(go.name + ": at " + t.localPosition.x.ToString("0.#") + " " + t.localPosition.y.ToString("0.#"));
        if (Math.Abs(angle) > 0.05f)
            Console.WriteLine(go.name + ": rot " + angle.ToString("0.#"));
        if (t.localScale != Vector3.one)
            Console.WriteLine(go.name + ": scale " + t.localScale.x.ToString("0.##"));
    }

    /// <summary>
    /// The board up to its last row and column that hold a tile; nothing when no level runs.
    /// </summary>
    static void ShowBoard()
    {
        Tile[,] grid = TileManager.Instance.mTileGrid;
        int cols = 0, rows = 0;
        for (int c = 0; grid != null && c < Globals.MAX_COL; c++)
        {
            for (int r = 0; r < Globals.MAX_ROW; r++)
            {
                if (grid[c, r] != null)
                {
                    cols = Math.Max(cols, c + 1);
                    rows = Math.Max(rows, r + 1);
                }
            }
        }

        for (int r = 0; r < rows; r++)
        {
            StringBuilder line = new StringBuilder();
            for (int c = 0; c < cols; c++)
            {
                Tile t = grid[c, r];
                Symbol s = t == null ? null : t.MySymbol;
                line.Append(t == null ? "  ." : s == null ? "  -" : ((int)s.mSymbolId).ToString().PadLeft(3));
                if (t != null && t.IsGold())
                    line.Append("g");
                if (t != null && t.IsRock())
                    line.Append(t.mGoRock2.activeSelf ? "r2" : "r1");
                if (s != null && s.IsWeb())
                    line.Append("w");
                if (s != null && s.IsPixieDust())
                    line.Append("p");
            }
            Console.WriteLine(line);
        }
    }
}
