/*
 * Runs one board piece: it drops when the tile below is empty and pops with a short explosion
 * before removing itself through SymbolManager. Update checks for a fall each frame and eases the
 * scale toward a target that Focus and LostFocus set. Pop, Drop and CheckForChanges share the
 * flags for a pending fall, a pop in progress, a swap, a web and pixie dust, and each flag blocks
 * some of those actions. Popping reports progress through MessageDispatcher: "SYMBOL_POPPED" at
 * once and "SYMBOL_DESTROYED" 0.3 seconds later. The symbol then unlinks from its tile and goes to
 * SymbolManager.DestroySymbol.
 */
using System.Collections;
using System.Collections.Generic;
using com.ootii.Messages;
using UnityEngine;

public class Symbol : MonoBehaviour
{
    /// <summary>
    /// SymbolManager matches these ids against each prefab's mSymbolId when spawning. Tile treats
    /// every id from S_PUMPKIN up as a special.
    /// </summary>
    public enum SYM_IDS
    {
        S_EMPTY = -1,
        S_BAT = 0,
        S_CAT = 1,
        S_GHOST = 2,
        S_HAT = 3,
        S_POT = 4,
        S_SKULL = 5,
        S_SYM7 = 6,
        S_SYM8 = 7,
        S_SYM9 = 8,
        S_SYM10 = 9,
        S_SYM11 = 10,
        S_SYM12 = 11,
        S_SYM13 = 12,
        S_SYM14 = 13,
        S_SYM15 = 14,
        S_SYM16 = 15,
        S_SYM17 = 16,
        S_SYM18 = 17,
        S_GOLDSKULL = 18,
        S_MAXSYMBOLS = 19,

        // SPECIALS
        S_PUMPKIN = 20,
        S_PUMPKIN2 = 21,
        S_PUMPKIN3 = 22,

        S_CANDLE1 = 23,
        S_CANDLE2 = 24,
        S_GARLIC = 25,
        S_GRAVE1 = 26,
        S_GRAVE2 = 27,
        S_LANTERN1 = 28,
        S_LANTERN2 = 29,
        S_MONEYBAG = 30,
        S_TORCH1 = 31,
        S_TORCH2 = 32,
        S_WELL1 = 33,
        S_WELL2 = 34,

        S_MAXSPECIAL = 35,
    }

    public enum SYM_STATE
    {
        IDLE,
        PENDING_FALL,
        POPPING
    }

    /// <summary>
    /// SetWeb does nothing while this is null, so a prefab without a web object can never become
    /// webbed.
    /// </summary>
    public GameObject mGoWeb;
    public GameObject mGoPixieDust;
    public GameObject mPrefabExplosion;

    #region " Properties "
    public SYM_IDS mSymbolId;
    private SYM_STATE mState = SYM_STATE.IDLE;
    public bool mCanBeMatched = true;
    private Fall mFall;
    private bool mPendingFall;
    private bool mPopping;
    private bool mIsWeb;
    private bool mIsSwapping;
    private bool mIsPixieDust;
    public bool mIsUsedMoreThanOnce;
    public bool mSpawnedBlip;
    public bool mSpawnBonusInPlace;
    #endregion

    /// <summary>
    /// Update eases the scale toward this value; only Focus and LostFocus change it.
    /// </summary>
    private Vector3 mTargetScale = new Vector3(1.0f, 1.0f, 1.0f);

    public Tile MyTile { get; set; }
    private void Awake()
    {
        mFall = GetComponent<Fall>();
        mPendingFall = false;
        mPopping = false;
        mIsWeb = false;
        mIsSwapping = false;
        mSpawnedBlip = false;
        mIsPixieDust = false;
        mSpawnBonusInPlace = false;
    }

    private void Update()
    {
        CheckForChanges();

        // Vector3.Lerp clamps t to 1. At 60 fps t is about 0.42, so each frame closes 42% of the
        // remaining gap, and any frame of 0.04 s or longer snaps straight to the target.
        transform.localScale = Vector3.Lerp(transform.localScale, mTargetScale, Time.deltaTime * 25.0f);
    }

    /// <summary>
    /// Starts a fall when the tile below holds no symbol. Nothing happens on the bottom row (no
    /// neighbour below), on a rock tile, while webbed, or while a fall or swap is already under
    /// way.
    /// </summary>
    private void CheckForChanges()
    {
        if (MyTile == null || mPendingFall || mIsSwapping)
            return;

        Tile tile = TileManager.Instance.GetNeighborDn(MyTile);
        if (tile == null)
            return;

        if (MyTile.CanBeMatched() == false)
            return;

        if (mIsWeb == true)
            return;

        if (tile.MySymbol == null)
        {
            // The flag is set before the delayed call so that later frames don't queue a second
            // Drop; Drop clears it again.
            mPendingFall = true;
            // Invoke finds Drop by its string name, so renaming Drop stops symbols from falling
            // without any compile error.
            Invoke("Drop", 0.025f);
        }
    }

    public void Shake()
    {
        StartCoroutine(CoShake());
    }

    /// <summary>
    /// Wiggles the symbol sideways for up to one second. It stops early if the symbol starts
    /// swapping, falling or popping, and either way it puts back the starting local position.
    /// </summary>
    IEnumerator CoShake()
    {
        float timer = 1.0f;
        Vector3 pos = transform.localPosition;
        Vector3 origPos = transform.localPosition;

        while (timer > 0)
        {
            if (mIsSwapping || mPendingFall || mFall.IsFalling() || IsPopping() == true)
                break;

            timer -= Time.deltaTime;
            // An amplitude of 2.5 at 20 radians per second gives a full swing about every 0.31 s.
            pos.x = origPos.x + 2.5f * Mathf.Sin(Time.time * 20.0f);
            transform.localPosition = pos;
            yield return null;
        }

        transform.localPosition = origPos;
    }

    /// <summary>
    /// Returns true only when a pop actually starts. It refuses while already popping or pending a
    /// fall, while swapping unless force is set, and on a rock tile. A webbed symbol loses its web
    /// instead and stays on the board.
    /// </summary>
    public bool Pop(bool force = false)
    {
        if (mPopping == true)
            return false;

        if (mPendingFall == true)
            return false;

        if (mIsSwapping == true && force == false)
            return false;

        // A symbol with no tile, for example one in mid-fall after Drop, skips the rock check.
        if (MyTile != null && MyTile.CanBeMatched() == false)
            return false;

        if (mIsWeb == true)
        {
            MessageDispatcher.SendMessageData("SYMBOL_WEB_POPPED", this);
            SetWeb(false);
            return false;
        }

        // Pixie dust only adds an extra message; the pop then goes on as usual.
        if (mIsPixieDust == true)
        {
            MessageDispatcher.SendMessageData("SYMBOL_PIXIEDUST_POPPED", this);
        }


        MessageDispatcher.SendMessageData("SYMBOL_POPPED", this);
        // The flag keeps repeated calls returning false during the 0.3 s animation.
        mPopping = true;

        StartCoroutine(PopAnimate());
        return true;
    }

    IEnumerator PopAnimate()
    {
        // The sprite is hidden at once and the explosion covers the gap; the tile stays occupied
        // until the wait ends.
        GetComponent<SpriteRenderer>().enabled = false;
        Instantiate(mPrefabExplosion, transform.position, Quaternion.identity);
        yield return new WaitForSeconds(0.3f);

        MessageDispatcher.SendMessageData("SYMBOL_DESTROYED", this);

        if (MyTile != null)
        {
            // Going through the Tile.MySymbol setter also turns off the tile's special highlight,
            // and the tile reads as empty for spawning and for the symbol above.
            MyTile.MySymbol = null;
            MyTile = null;
        }

        SymbolManager.Instance.DestroySymbol(this);
    }

    /// <summary>
    /// The tile link is cleared before Fall takes over, so in the same frame the tile reads as
    /// empty to Tile.CheckForSymbolSpawn and to the symbol above it.
    /// </summary>
    public void Drop()
    {
        mPendingFall = false;
        if (MyTile != null)
        {
            MyTile.MySymbol = null;
            MyTile = null;
        }

        mFall.Drop();
        mFall.Move();
    }

    public bool IsPopping()
    {
        return mPopping;
    }

    public bool IsPendingFall()
    {
        return mPendingFall;
    }

    public bool IsPixieDust()
    {
        return mIsPixieDust;
    }


    public bool CanBeMatched() { return mCanBeMatched; }

    public void SetIsSwapping(bool flag)
    {
        mIsSwapping = flag;
    }

    public bool IsSwapping()
    {
        return mIsSwapping;
    }

    /// <summary>
    /// Writes a world z of 1 when flag is true and 0 otherwise, keeping x and y.
    /// </summary>
    public void SetLayerTop(bool flag)
    {
        if (flag == true)
            transform.position = new Vector3(transform.position.x, transform.position.y, 1.0f);
        else
            transform.position = new Vector3(transform.position.x, transform.position.y, 0.0f);
    }

    public void Focus()
    {
        mTargetScale.Set(1.1f, 1.1f, 1.0f);
    }

    public void LostFocus()
    {
        mTargetScale.Set(1.0f, 1.0f, 1.0f);
    }

    public void SetWeb(bool flag)
    {
        if (mGoWeb == null)
            return;

        mIsWeb = flag;
        if (mIsWeb == true)
            mGoWeb.SetActive(true);
        else
            mGoWeb.SetActive(false);
    }

    public bool IsWeb()
    {
        return mIsWeb;
    }

    /// <summary>
    /// Unlike SetWeb, the flag is stored even when there is no pixie dust object, so IsPixieDust
    /// and Pop still see it.
    /// </summary>
    public void SetIsPixie(bool flag)
    {
        mIsPixieDust = flag;
        if (mGoPixieDust == null)
            return;

        if (mIsPixieDust == true)
            mGoPixieDust.SetActive(true);
        else
            mGoPixieDust.SetActive(false);
    }
}
