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
    /// One frame's step. It never moves into the symbol under it but stacks 66 above it, and it
    /// rests on the next tile place it reaches when the tile below that one is missing or holds a
    /// symbol, so it never snaps back up past a symbol spawned behind it.
    /// </summary>
    public void Move()
    {
        Vector3 pos = transform.localPosition;
        // The next tile place at or below it (rows are 66 apart, downwards).
        int row = Mathf.CeilToInt(-pos.y / 66.0f - 0.01f);

        pos.y -= mSpeed * Time.deltaTime;
        transform.localPosition = pos;
        Symbol under = SymbolManager.Instance.GetOverlapping(mSymbol);
        if (under != null)
            pos.y = under.transform.localPosition.y + 66.0f;

        // FindTileByPos reads one row lower than the places CreateGrid gives.
        Tile tile = TileManager.Instance.FindTileByPos(new Vector3(pos.x, 66.0f - row * 66.0f, 0.0f));
        if (tile != null && pos.y <= tile.transform.localPosition.y)
        {
            Tile below = TileManager.Instance.GetNeighborDn(tile);
            if (below == null || below.MySymbol != null)
            {
                pos = tile.transform.localPosition;
                mIsFalling = false;
                tile.MySymbol = mSymbol;
                mSymbol.MyTile = tile;
            }
        }

        transform.localPosition = pos;
    }
}
