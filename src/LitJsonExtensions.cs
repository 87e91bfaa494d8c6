/*
 * Extension helpers over LitJson. The readers copy an optional key from a JsonData object into a
 * ref variable and leave it unchanged when the key is absent. The writers emit a property name and
 * then its value. Where a type has both a ref-first and a key-first reader, the two behave the
 * same. Vector3, Color and Quaternion are written as separate suffixed keys in the current object,
 * not as nested objects.
 */
using System;
using System.Linq;

using UnityEngine;
using LitJson;

// -----------------------------------------------------------------------------

public static class LitJsonExtensions
{
    /// <summary>
    /// Returns the child under key only when it exists and is a JSON object. A missing key or a
    /// value of any other kind gives null, so callers can null-check the result.
    /// </summary>
    public static JsonData FindObject(this JsonData jd, string key)
    {
        if (!jd.Keys.Contains(key))
            return null;

        if (!jd[key].IsObject)
            return null;

        return jd[key];
    }

    //---------------------------------------------------------------------------
    public static void ReadString(this JsonData jd, ref string val, string key)
    {
        // When the key is absent, val keeps whatever the caller set, so callers should start val
        // at the default they want.
        if (jd.Keys.Contains(key))
            val = jd[key].GetString();
    }
    //---------------------------------------------------------------------------
    public static void Read(this JsonData jd, string key, ref string val)
    {
        if (jd.Keys.Contains(key))
            val = jd[key].GetString();
    }   
    //---------------------------------------------------------------------------
    public static void ReadLong(this JsonData jd, ref long val, string key)
    {
        if (jd.Keys.Contains(key))
            val = jd[key].GetNatural();
    }
    //---------------------------------------------------------------------------
    public static void ReadInt(this JsonData jd, ref int val, string key)
    {
        // The natural value is narrowed with an explicit cast. In C#'s default unchecked context,
        // a value beyond int range wraps instead of throwing.
        if (jd.Keys.Contains(key))
            val = (int)jd[key].GetNatural();
    }
    //---------------------------------------------------------------------------
    public static void Read(this JsonData jd, string key, ref int val)
    {
        if (jd.Keys.Contains(key))
            val = (int)jd[key].GetNatural();
    }

    public static void Read(this JsonData jd, string key, ref uint val)
    {
        // Same explicit-cast narrowing as the int readers, here to uint.
        if (jd.Keys.Contains(key))
            val = (uint)jd[key].GetNatural();
    }

    public static void Read(this JsonData jd, string key, ref ulong val)
    {
        if (jd.Keys.Contains(key))
            val = (ulong)jd[key].GetNatural();
    }

    //---------------------------------------------------------------------------
    public static void Read(this JsonData jd, ref bool val, string key)
    {
        // Takes a JSON boolean or a natural number. A natural 1 gives true, and any other natural
        // (0, 2 and so on) gives false. Any other kind of value leaves val as it was.
        if (jd.Keys.Contains(key))
        {
            if (jd[key].IsBoolean)
                val = jd[key].GetBoolean();
            if (jd[key].IsNatural)
            {
                if (jd[key].GetNatural() == 1)
                    val = true;
                else
                    val = false;
            }
        }            
    }
    //---------------------------------------------------------------------------
    public static void Read(this JsonData jd, string key, ref bool val)
    {
        // Same rules as the ref-first bool reader above, with the arguments in the other order.
        if (jd.Keys.Contains(key))
        {
            if (jd[key].IsBoolean)
                val = jd[key].GetBoolean();
            if (jd[key].IsNatural)
            {
                if (jd[key].GetNatural() == 1)
                    val = true;
                else
                    val = false;
            }
        }
    }

    //---------------------------------------------------------------------------
    public static void ReadFloat(this JsonData jd, ref float val, string key)
    {
        // A real value is narrowed to float, and a natural one converts implicitly, so {"t": 3}
        // reads as 3.0f. A string or bool leaves val unchanged.
        if (jd.Keys.Contains(key))
        {
            if (jd[key].IsReal)
                val = (float)jd[key].GetReal();
            else if (jd[key].IsNatural)
                val = jd[key].GetNatural();
        }
    }

    //---------------------------------------------------------------------------
    public static void Read(this JsonData jd, string key, ref float val)
    {
        if (jd.Keys.Contains(key))
        {
            if (jd[key].IsReal)
                val = (float)jd[key].GetReal();
            else if (jd[key].IsNatural)
                val = jd[key].GetNatural();
        }
    }

    //------------------------------------------------
    public static void WriteObjectStart(this JsonWriter writer, string key)
    {
        // Opens a nested object under key. The caller must close it with WriteObjectEnd to keep
        // the output well formed.
        writer.WritePropertyName(key);
        writer.WriteObjectStart();
    }

    //------------------------------------------------
    public static void WriteArrayStart(this JsonWriter writer, string key)
    {
        // Opens an array under key. It must be closed with WriteArrayEnd.
        writer.WritePropertyName(key);
        writer.WriteArrayStart();
    }

    //------------------------------------------------
    public static void Write(this JsonWriter writer, string key, bool value)
    {
        // These keyed writers emit a property name first, so they belong inside an object that is
        // already open.
        writer.WritePropertyName(key);
        writer.Write(value);
    }

    public static void Write(this JsonWriter writer, string key, float value)
    {
        writer.WritePropertyName(key);
        writer.Write(value);
    }

    //------------------------------------------------
    public static void Write(this JsonWriter writer, string key, int value)
    {
        writer.WritePropertyName(key);
        writer.Write(value);
    }
    //------------------------------------------------
    public static void Write(this JsonWriter writer, string key, ulong value)
    {
        writer.WritePropertyName(key);
        writer.Write(value);
    }

    public static void Write(this JsonWriter writer, string key, string value)
    {
        writer.WritePropertyName(key);
        writer.Write(value);
    }

    //------------------------------------------------
    public static void Write(this JsonWriter writer, string key, Vector3 value)
    {
        // With key "pos", this writes "pos.x", "pos.y" and "pos.z" as siblings. Reading it back
        // takes three float reads with those keys.
        writer.WritePropertyName(key + ".x");
        writer.Write(value.x);

        writer.WritePropertyName(key + ".y");
        writer.Write(value.y);

        writer.WritePropertyName(key + ".z");
        writer.Write(value.z);
    }

    //------------------------------------------------
    public static void Write(this JsonWriter writer, string key, Color val)
    {
        // Components are written in r, g, b, a order, each under its own suffixed key.
        writer.WritePropertyName(key + ".r");
        writer.Write(val.r);

        writer.WritePropertyName(key + ".g");
        writer.Write(val.g);

        writer.WritePropertyName(key + ".b");
        writer.Write(val.b);

        writer.WritePropertyName(key + ".a");
        writer.Write(val.a);
    }

    //------------------------------------------------
    public static void Write(this JsonWriter writer, string key, Quaternion value)
    {
        // The four raw quaternion components are stored, not Euler angles, under keys ending .x,
        // .y, .z and .w.
        writer.WritePropertyName(key + ".x");
        writer.Write(value.x);

        writer.WritePropertyName(key + ".y");
        writer.Write(value.y);

        writer.WritePropertyName(key + ".z");
        writer.Write(value.z);

        writer.WritePropertyName(key + ".w");
        writer.Write(value.w);
    }
}
