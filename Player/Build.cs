using System;
using System.Reflection;
using TMPro;
using UnityEngine;

/// <summary>
/// Makes objects as a scene or prefab holds them, and fills what the inspector would have filled.
/// </summary>
public static class Build
{
    public static GameObject Go(string name, Transform parent = null, bool active = true)
    {
        GameObject go = new GameObject(name);
        if (parent != null)
            go.transform.SetParent(parent, false);
        go.SetActive(active);
        return go;
    }

    public static T Add<T>(string name, Transform parent = null, bool active = true) where T : Component
    {
        return Go(name, parent, active).AddComponent<T>();
    }

    public static TextMeshProUGUI Text(string name, Transform parent, bool active = true)
    {
        return Add<TextMeshProUGUI>(name, parent, active);
    }

    // Blank art and sound, named after what they stand for.
    public static Sprite Sprite(string name)
    {
        return new Sprite { name = name };
    }

    public static AudioClip Clip(string name)
    {
        return new AudioClip { name = name };
    }

    /// <summary>
    /// Each public field of the game's behaviours under root that is still unset gets a child named
    /// after the field (a GameObject, or one carrying the field's component, whose own fields are
    /// filled likewise), or a blank Sprite, AudioClip or Texture2D named after the field.
    /// </summary>
    public static void Fill(GameObject root)
    {
        foreach (MonoBehaviour b in root.GetComponentsInChildren<MonoBehaviour>(true))
            Fill(b);
    }

    static void Fill(MonoBehaviour b)
    {
        if (b == null || b.GetType().Assembly != typeof(Game).Assembly)
            return;

        foreach (FieldInfo f in b.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
        {
            Type t = f.FieldType;
            if (f.GetValue(b) != null)
                continue;

            if (t == typeof(GameObject))
                f.SetValue(b, Go(f.Name, b.transform));
            else if (typeof(Component).IsAssignableFrom(t))
            {
                GameObject go = Go(f.Name, b.transform);
                Component c = go.GetComponent(t) ?? go.AddComponent(t);
                f.SetValue(b, c);
                Fill(c as MonoBehaviour);
            }
            else if (t == typeof(Sprite))
                f.SetValue(b, Sprite(f.Name));
            else if (t == typeof(AudioClip))
                f.SetValue(b, Clip(f.Name));
            else if (t == typeof(Texture2D))
                f.SetValue(b, new Texture2D(32, 32) { name = f.Name });
        }
    }
}
