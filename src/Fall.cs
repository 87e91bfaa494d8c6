using UnityEngine;

/// <summary>
/// Moves a dropped symbol down at a steady speed until it rests on a tile whose lower neighbour is
/// missing or holds a symbol, then links the two.
/// </summary>
[RequireComponent(typeof(Symbol))]
public class Fall : MonoBehaviour
{
    public float mSpeed = 600.0f;

    Symbol mSymbol;
    bool mIsFalling;

    void Awake()
    {
        mSymbol = GetComponent<Symbol>();
    }

    void Update()
    {
        if (mIsFalling)
            Move();
    }

    public void Drop()
    {
        mIsFalling = true;
    }

    public bool IsFalling()
    {
        return mIsFalling;
    }

    /// <summary>
    /// One frame's step; it waits while another symbol is just under it.
    /// </summary>
    public void Move()
    {
        Vector3 pos = transform.localPosition;
        if (SymbolManager.Instance.GetOverlapping(mSymbol) == null)
            pos.y -= mSpeed * Time.deltaTime;

        // The tile whose place it has reached: FindTileByPos reads one row lower than the places
        // CreateGrid gives, and nothing above row 0.
        Tile tile = TileManager.Instance.FindTileByPos(pos + new Vector3(0.0f, 66.0f, 0.0f));
        Tile below = TileManager.Instance.GetNeighborDn(tile);
        if (tile != null && (below == null || below.MySymbol != null))
        {
            pos = tile.transform.localPosition;
            mIsFalling = false;
            tile.MySymbol = mSymbol;
            mSymbol.MyTile = tile;
        }

        transform.localPosition = pos;
    }
}
