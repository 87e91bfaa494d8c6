/*
 * Keeps every live symbol: it instantiates symbols from prefab lists under mSymRoot, tracks them
 * in mSymbols, and destroys them when Symbol.PopAnimate hands them back. SetSymbols parses the
 * comma-separated ids that random spawns draw from, so it has to be called before SpawnSymbol is
 * used without an id. Tiles go through the live list by index to check for symbols over a spawner.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SymbolManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so the most recently awakened manager wins.
    /// </summary>
    public static SymbolManager Instance;

    public Transform mSymRoot;
    List<Symbol> mSymbols;
    public List<Symbol> mSymbolPrefabs = new List<Symbol>();
    public List<Symbol> mSpecialPrefabs = new List<Symbol>();

    [Tooltip("Must be in order - match enum list")]
    public List<Sprite> mSymbolSprites = new List<Sprite>();

    int[] mUsedSymbols;

    public int[] GetUsedSymbols()
    {
        return mUsedSymbols;
    }

    /// <summary>
    /// Unity's Destroy takes effect at the end of the frame, so childCount doesn't shrink during
    /// this loop. The new list drops the old references without calling DestroySymbol.
    /// </summary>
    public void Reset()
    {
        for (int i = 0; i < mSymRoot.childCount; i++)
        {
            Destroy(mSymRoot.GetChild(i).gameObject);
        }

        mSymbols = new List<Symbol>();
    }

    private void Awake()
    {
        Instance = this;
        Reset();
    }

    /// <summary>
    /// Indexes the sprite list by id directly, so an id beyond the list throws.
    /// </summary>
    public Sprite GetSprite(int symId)
    {
        return mSymbolSprites[symId];
    }

    /// <summary>
    /// Entries that fail to parse are skipped and the array is cut to the ones read: "1,x,3"
    /// gives {1, 3}.
    /// </summary>
    public void SetSymbols(string symbols)
    {
        symbols = symbols.Trim();
        string[] words = symbols.Split(',');
        int size = 0;

        // The word count is an upper bound; the array is trimmed after parsing. TryParse accepts
        // spaces around each entry, so "1, 2" works. An empty string yields one empty word and an
        // empty array, which leaves random spawns nothing to pick from.
        mUsedSymbols = new int[words.Length];
        for (int i = 0; i < words.Length; i++)
        {
            int symbol;
            if (Int32.TryParse(words[i], out symbol))
            {
                mUsedSymbols[size] = symbol;
                size++;
            }
        }
        Array.Resize(ref mUsedSymbols, size);
    }

    public void PopAllSymbols()
    {
        for (int i = 0; i < mSymbols.Count; i++)
        {
            mSymbols[i].Pop(true);
        }
    }

    /// <summary>
    /// With symId -1 the id is drawn from the parsed list. The result is null when no prefab has
    /// the id; otherwise it is placed at local (x, y, 0) and tracked.
    /// </summary>
    public Symbol SpawnSymbol(float x, float y, int symId = -1)
    {
        Symbol sym = null;

        if (symId == -1)
            symId = mUsedSymbols[UnityEngine.Random.Range(0, mUsedSymbols.Length)];

        for (int i = 0; i < mSymbolPrefabs.Count; i++)
        {
            if ((int)mSymbolPrefabs[i].mSymbolId == symId)
            {
                sym = Instantiate(mSymbolPrefabs[i], mSymRoot);
            }
        }

        if (sym == null)
            return null;

        sym.transform.localPosition = new Vector3(x, y, 0.0f);
        mSymbols.Add(sym);

        return sym;
    }

    /// <summary>
    /// Works like SpawnSymbol but searches the special prefabs and has no random pick, so an id is
    /// required.
    /// </summary>
    public Symbol SpawnSpecialSymbol(float x, float y, int symId)
    {
        Symbol sym = null;

        for (int i = 0; i < mSpecialPrefabs.Count; i++)
        {
            if ((int)mSpecialPrefabs[i].mSymbolId == symId)
            {
                sym = Instantiate(mSpecialPrefabs[i], mSymRoot);
            }
        }

        if (sym == null)
            return null;

        sym.transform.localPosition = new Vector3(x, y, 0.0f);
        mSymbols.Add(sym);

        return sym;
    }

    public void DestroySymbol(Symbol sym)
    {
        mSymbols.Remove(sym);
        Destroy(sym.gameObject);
    }

    public int GetSymbolCount()
    {
        return mSymbols.Count;
    }

    /// <summary>
    /// Index into the live list in spawn order; indices shift as DestroySymbol removes entries.
    /// </summary>
    public Symbol GetSymbol(int id)
    {
        return mSymbols[id];
    }

    /// <summary>
    /// Returns another symbol at exactly the same world x whose y lies strictly between s.y - 66
    /// and s.y. For s.y = 200, c.y = 150 matches, while 134 and 200 don't.
    /// </summary>
    public Symbol GetOverlapping(Symbol s)
    {
        for (int i = 0; i < mSymbols.Count; i++)
        {
            Symbol c = mSymbols[i];
            if (s.transform.position.x != c.transform.position.x)
                continue;
            if (c == s)
                continue;

            if (s.transform.position.y - 66.0f < c.transform.position.y)
            {
                if (s.transform.position.y - 66.0f > (c.transform.position.y - 66.0f))
                {
                    return c;
                }
            }
        }

        return null;
    }

}
