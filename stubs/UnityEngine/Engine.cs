// Stand-in for the Unity engine: time, input, logging, resources, JSON, the application, the
// screen and cursor, and the asset and component types that draw or play nothing here.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        internal static double sTime;

        public static float deltaTime { get; internal set; }
        public static float time { get { return (float)sTime; } }
        public static int frameCount { get; internal set; }
    }

    // Set by the host between frames; a button's down flag lasts for the next frame only.
    public static class Input
    {
        static readonly bool[] sHeld = new bool[3];
        static readonly bool[] sDown = new bool[3];
        static bool sAnyKey;

        public static Vector3 mousePosition { get; private set; }
        public static bool anyKey { get { return sAnyKey || sHeld[0] || sHeld[1] || sHeld[2]; } }

        public static bool GetMouseButtonDown(int button) { return sDown[button]; }
        public static bool GetMouseButton(int button) { return sHeld[button]; }

        public static void SetMousePosition(Vector3 position)
        {
            mousePosition = position;
        }

        public static void SetMouseButton(int button, bool held)
        {
            sDown[button] = held && !sHeld[button];
            sHeld[button] = held;
        }

        public static void SetAnyKey(bool down)
        {
            sAnyKey = down;
        }

        internal static void EndFrame()
        {
            Array.Clear(sDown);
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    // Reads the Resources folder beside the program; the path has no extension.
    public static class Resources
    {
        /// <summary>
        /// Always a TextAsset here, whereas Unity's untyped Load returns whatever asset the path
        /// holds.
        /// </summary>
        public static Object Load(string path)
        {
            return Load<TextAsset>(path);
        }

        public static T Load<T>(string path) where T : Object
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            string[] found = Directory.Exists(Path.GetDirectoryName(file)) ? Directory.GetFiles(Path.GetDirectoryName(file), Path.GetFileName(file) + ".*") : new string[0];
            if (found.Length == 0)
                return null;
            string text = File.ReadAllText(found[0]);
            Object asset = typeof(ScriptableObject).IsAssignableFrom(typeof(T)) ? (Object)JsonUtility.FromJson<T>(text) : new TextAsset { text = text };
            asset.name = Path.GetFileName(path);
            return asset as T;
        }
    }

    // The public fields of a [Serializable] class, as System.Text.Json writes them.
    public static class JsonUtility
    {
        static readonly JsonSerializerOptions sOptions = new JsonSerializerOptions { IncludeFields = true };

        /// <summary>
        /// Unlike Unity's JsonUtility, this writes public properties too and leaves out private
        /// fields marked SerializeField.
        /// </summary>
        public static string ToJson(object obj)
        {
            return JsonSerializer.Serialize(obj, obj.GetType(), sOptions);
        }

        public static T FromJson<T>(string json)
        {
            return JsonSerializer.Deserialize<T>(json, sOptions);
        }
    }

    // UNITY_PERSISTENT_DATA_PATH and UNITY_DATA_PATH move the two folders.
    public static class Application
    {
        public static event Action quitting;

        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".config", "unity3d", "DefaultCompany", "Match3");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static string dataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("UNITY_DATA_PATH");
                return string.IsNullOrEmpty(path) ? Path.Combine(AppContext.BaseDirectory, "Game_Data") : path;
            }
        }

        /// <summary>
        /// Always true here, whereas Unity gives false in the editor outside play mode.
        /// </summary>
        public static bool isPlaying { get { return true; } }

        public static void Quit()
        {
            // This only raises quitting and the program goes on, whereas Unity's Quit also closes
            // the player.
            quitting?.Invoke();
        }
    }

    public static class Screen
    {
        public static bool fullScreen { get; set; } = true;
        /// <summary>
        /// Fixed in this stub, whereas Unity reports the window's current size.
        /// </summary>
        public static int width { get { return 1024; } }
        public static int height { get { return 768; } }
    }

    public enum CursorMode
    {
        Auto,
        ForceSoftware
    }

    public static class Cursor
    {
        // The texture last set; null is the system cursor.
        public static Texture2D CurrentTexture { get; private set; }

        /// <summary>
        /// The hotspot and mode are ignored here, whereas Unity uses them to place and draw the
        /// cursor.
        /// </summary>
        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode)
        {
            CurrentTexture = texture;
        }
    }

    // Nothing is drawn: LoadImage only keeps the bytes.
    public class Texture2D : Object
    {
        public int width { get; private set; }
        public int height { get; private set; }
        public byte[] mData;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        /// <summary>
        /// Always true here and the size never changes, whereas Unity decodes PNG or JPG data,
        /// resizes the texture and gives false on bad data.
        /// </summary>
        public bool LoadImage(byte[] data)
        {
            mData = data;
            return true;
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture, name = texture.name };
        }
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public bool enabled { get; set; } = true;
    }

    public class AudioClip : Object
    {
    }

    // No sound device: each clip started writes one line, and a one-shot ends at once.
    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1.0f;
        public bool loop { get; set; }
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = clip != null;
            if (isPlaying)
                Console.WriteLine("sound: " + clip.name);
        }

        public void Stop()
        {
            isPlaying = false;
        }

        public void PlayOneShot(AudioClip clip)
        {
            if (clip != null)
                Console.WriteLine("sound: " + clip.name);
        }
    }

    public class Canvas : Behaviour
    {
    }

    public class CanvasGroup : Component
    {
        public float alpha { get; set; } = 1.0f;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
    }

    public abstract class PropertyAttribute : Attribute
    {
    }

    public class TooltipAttribute : PropertyAttribute
    {
        /// <summary>
        /// The text is dropped, as in the two attributes below, whereas Unity's attributes keep
        /// their arguments for the inspector.
        /// </summary>
        public TooltipAttribute(string tooltip)
        {
        }
    }

    public class HeaderAttribute : PropertyAttribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    public class TextAreaAttribute : PropertyAttribute
    {
        public TextAreaAttribute(int minLines, int maxLines)
        {
        }
    }

    public class SerializeField : Attribute
    {
    }

    public class CreateAssetMenuAttribute : Attribute
    {
        public string fileName { get; set; }
        public string menuName { get; set; }
        public int order { get; set; }
    }

    // AddComponent adds the required components first.
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public Type m_Type0;

        /// <summary>
        /// Only the one-type form exists here, whereas Unity's attribute also has two- and
        /// three-type constructors.
        /// </summary>
        public RequireComponent(Type requiredComponent)
        {
            m_Type0 = requiredComponent;
        }
    }
}
