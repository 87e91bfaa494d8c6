/*
 * Runs one grid cell: it holds at most one Symbol, can carry gold and a rock needing one or two
 * hits, and spawns symbols when nothing lies above it. LateUpdate runs the spawn check after the
 * frame's Update calls. Pop bumps rocks on the neighbours and on itself, then pops its symbol; on
 * success it reports TILE_POPPED and clears any gold. A rock blocks matching through CanBeMatched,
 * and Symbol checks that before falling or popping. The bonus hover objects mark good or bad
 * targets.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using com.ootii.Messages;
using UnityEngine;

public class Tile : MonoBehaviour
{
    /// <summary>
    /// A second gate on spawning, false by default; mSpawner has to be true as well.
    /// </summary>
    public bool CanSpawn { get { return mCanSpawn; } set { mCanSpawn = value; } }

    public GameObject mGoGold;
    public GameObject mGoHighlight;
    public GameObject mGoSpecialHighlight;
    public GameObject mGoRock1;
    public GameObject mGoRock2;
    public GameObject mGoSheen;
    public GameObject mGoBonusGoodHover;
    public GameObject mGoBonusBadHover;
    public GameObject mParticleTileBreak;

    Symbol mMySymbol;
    bool mCanSpawn = false;
    public bool mSpawner = false;

    bool mIsGold = false;
    int mIsRock = 0;

    public int Col { get; set; }
    public int Row { get; set; }

    /// <summary>
    /// Keeps the special highlight in step with whether the held symbol's id is S_PUMPKIN or above.
    /// </summary>
    public Symbol MySymbol
    {
        get { return mMySymbol; }
        set {
            mMySymbol = value;
            if (MySymbol != null)
            {
                // The ids from S_PUMPKIN up are the specials.
                if (MySymbol.mSymbolId >= Symbol.SYM_IDS.S_PUMPKIN)
                {
                    mGoSpecialHighlight.SetActive(true);
                }
                else
                {
                    mGoSpecialHighlight.SetActive(false);
                }
            }
            else
            {
                mGoSpecialHighlight.SetActive(false);
            }
        }
    }

    private void Start()
    {
        // A tile with no neighbour above becomes a spawner.
        if (TileManager.Instance.GetNeighborUp(this) == null)
            mSpawner = true;
    }

    // Update is called once per frame
    void LateUpdate()
    {
        CheckForSymbolSpawn();
    }

    /// <summary>
    /// Spawns only when the tile is empty, is a spawner, CanSpawn is set, and no symbol that is
    /// loose or linked to this tile sits in the 66-by-66 area tested below.
    /// </summary>
    public void CheckForSymbolSpawn()
    {
        if (MySymbol != null)
            return;

        if (mSpawner == true)
        {
            Vector3 pos;
            // do not spawn another symbol, this is handled elsewhere
            bool canSpawn = true;
            for (int i = 0; i < SymbolManager.Instance.GetSymbolCount(); i++)
            {
                Symbol symbol = SymbolManager.Instance.GetSymbol(i);
                pos = symbol.transform.localPosition;
                // Symbols linked to other tiles are ignored.
                if (symbol.MyTile == null || symbol.MyTile == this)
                {
                    if (pos.x + 33.0f >= transform.localPosition.x)
                    {
                        if (pos.x + 33.0f < transform.localPosition.x + 66.0f)
                        {
                            if (pos.y >= transform.localPosition.y)
                            {
                                if (pos.y < transform.localPosition.y + 66.0f)
                                {
                                    canSpawn = false;
                                }
                            }
                        }
                    }
                }
            }

            if (canSpawn == true && mCanSpawn == true)
            {
                // Spawns one row above this tile, then drops it straight away; an id with no
                // prefab spawns nothing.
                Symbol newSymbol = SymbolManager.Instance.SpawnSymbol(Col * 66, -(Row - 1) * 66);
                if (newSymbol == null)
                    return;
                newSymbol.Drop();

                // see if pixie dust
                if (Random.Range(0, 100) > 80)
                    newSymbol.SetIsPixie(true);
            }
        }
    }

    /// <summary>
    /// A normal pop bumps the four neighbours and itself once. A pop from a bonus skips the
    /// neighbours and bumps itself twice, which clears a two-hit rock. The bumps come before the
    /// symbol pop, so clearing a one-hit rock here lets the symbol pass its rock check in the same
    /// call.
    /// </summary>
    public void Pop(bool force = false, bool fromBonus = false)
    {
        Tile tile;
        TileManager tileManager = TileManager.Instance;
        if (fromBonus == false)
        {

            tile = tileManager.GetNeighborDn(this);
            if (tile != null)
                tile.Bump();

            tile = tileManager.GetNeighborUp(this);
            if (tile != null)
                tile.Bump();

            tile = tileManager.GetNeighborLt(this);
            if (tile != null)
                tile.Bump();

            tile = tileManager.GetNeighborRt(this);
            if (tile != null)
                tile.Bump();
        }

        Bump();
        if (fromBonus == true)
            Bump();

        if (MySymbol == null)
            return;

        bool valid = MySymbol.Pop(force);
        if (valid == true)
        {
            MessageDispatcher.SendMessageData("TILE_POPPED", this);
            // Gold is cleared only when the symbol pop actually started.
            if (mIsGold == true)
            {
                MessageDispatcher.SendMessageData("TILE_GOLD_DESTROYED", this);
                FadeOutGold();
            }
        }
    }

    /// <summary>
    /// A two-hit rock drops to one and swaps visuals. Any other nonzero level goes straight to 0,
    /// sends TILE_ROCK_DESTROYED and plays the break particle.
    /// </summary>
    public void Bump()
    {
        if (mIsRock == 0)
            return;

        if (mIsRock == 2)
        {
            mIsRock = 1;
            mGoRock2.SetActive(false);
            mGoRock1.SetActive(true);
        }
        else
        {
            mIsRock = 0;
            mGoRock2.SetActive(false);
            mGoRock1.SetActive(false);

            MessageDispatcher.SendMessage("TILE_ROCK_DESTROYED");

            mParticleTileBreak.SetActive(true);

        }
    }

    public void Focus()
    {
        mGoHighlight.SetActive(true);
    }

    public void LostFocus()
    {
        mGoHighlight.SetActive(false);
    }

    public bool IsGold() { return mIsGold; }

    public void SetIsGold(bool locked)
    {
        mIsGold = locked;
        mGoGold.SetActive(locked);
    }

    public bool IsRock() { return mIsRock > 0; }
    /// <summary>
    /// Sets the rock level, 0 for none, 1 or 2 hits; 0 leaves any active rock visuals as they are.
    /// </summary>
    public void SetIsRock(int type)
    {
        mIsRock = type;

        if (type == 0)
            return;

        if (type == 1)
            mGoRock1.SetActive(true);
        else
            mGoRock2.SetActive(true);
    }

    /// <summary>
    /// The flag goes off at once, so IsGold and Sheen stop at once while the gold visual fades
    /// through its DOTween animation.
    /// </summary>
    void FadeOutGold()
    {
        mIsGold = false;

        mGoGold.GetComponent<DOTweenAnimation>().DOPlay();
    }

    /// <summary>
    /// Restarts the gold tween from its start and hides the gold object.
    /// </summary>
    public void OnFadeOutLockedComplete()
    {
        mGoGold.GetComponent<DOTweenAnimation>().DORestart(false);
        mGoGold.SetActive(false);
    }

    public bool CanBeMatched()
    {
        return mIsRock == 0;
    }

    public void Sheen()
    {
        if (mIsGold == false)
            return;

        StartCoroutine(CoSheen());
    }

    /// <summary>
    /// The alpha is timer / 0.75, so it starts near 0.67 and fades to about 0 over 0.5 s; the sheen
    /// then hides after a further 0.25 s.
    /// </summary>
    IEnumerator CoSheen()
    {
        mGoSheen.SetActive(true);
        Color c = new Color(1.0f, 1.0f, 1.0f, 1.0f);
        float timer = 0.5f;

        while (timer > 0)
        {
            timer -= Time.deltaTime;
            c.a = (timer / 0.75f);
            mGoSheen.GetComponent<SpriteRenderer>().color = c;
            yield return null;
        }

        yield return new WaitForSeconds(0.25f);

        mGoSheen.SetActive(false);
    }

    /// <summary>
    /// True shows the good hover and false the bad one. IsBonusHover reports only the good one, and
    /// SymbolSelector ignores clicks on such tiles.
    /// </summary>
    public void SetBonusHover(bool flag)
    {
        if (flag == true)
        {
            mGoBonusGoodHover.SetActive(true);
            mGoBonusBadHover.SetActive(false);
        }
        else
        {
            mGoBonusGoodHover.SetActive(false);
            mGoBonusBadHover.SetActive(true);
        }
    }

    public void ClearBonusHover()
    {
        mGoBonusGoodHover.SetActive(false);
        mGoBonusBadHover.SetActive(false);
    }

    public bool IsBonusHover()
    {
        if (mGoBonusGoodHover.activeSelf == true)
            return true;

        return false;
    }
}
