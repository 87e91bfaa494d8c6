/*
 * Builds and owns the board for a level: CreateGrid parses comma-separated text layouts into a
 * Tile grid indexed [column, row], spawns a symbol on each playable tile and then outlines the
 * board with border pieces. The neighbour lookups, FindTileByPos and BuildBorder all read that
 * grid afterwards. Game start and end messages toggle a running flag; while it is set, Update
 * launches a diagonal sheen sweep over the grid on a timer, and ending the game clears CanSpawn on
 * every tile. Reset destroys spawned tiles and border pieces but leaves mTileGrid untouched.
 */
using com.ootii.Messages;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TileManager : MonoBehaviour
{
    /// <summary>
    /// Overwritten by every Awake, so with several instances it points at the last one awakened.
    /// </summary>
    public static TileManager Instance;
    /// <summary>
    /// Parent of all spawned tiles; OnGameEnded, ClearBonusHover and the CanSpawn pass in
    /// CreateGrid call GetComponent&lt;Tile&gt; on each child, so every child needs a Tile.
    /// </summary>
    public Transform mTileRoot;
    public Tile mTilePrefab;
    /// <summary>
    /// Parent of the pieces BuildBorder creates; Reset destroys them.
    /// </summary>
    public Transform mBorderRoot;

    public GameObject mBorderLeftPrefab;
    public GameObject mBorderRightPrefab;
    public GameObject mBorderTopPrefab;
    public GameObject mBorderBotPrefab;

    /// <summary>
    /// Outer corners, placed where both sides of a corner and the diagonal between them are empty.
    /// </summary>
    public GameObject mBorderBLPrefab;
    public GameObject mBorderTLPrefab;
    public GameObject mBorderBRPrefab;
    public GameObject mBorderTRPrefab;

    /// <summary>
    /// Inner corners for concave turns of the outline, used both beside notches and at empty
    /// diagonals.
    /// </summary>
    public GameObject mBorderInnerBLPrefab;
    public GameObject mBorderInnerTLPrefab;
    public GameObject mBorderInnerBRPrefab;
    public GameObject mBorderInnerTRPrefab;


    /// <summary>
    /// Indexed [column, row], MAX_COL by MAX_ROW; empty cells stay null. CreateGrid replaces it on
    /// each build.
    /// </summary>
    public Tile[,] mTileGrid;
    private bool mIsRunning;

    /// <summary>
    /// Seconds until the next sheen, counting down only while running: the first sweep comes 2
    /// seconds in, later ones every 10.
    /// </summary>
    public float mTimer = 2f;

    private void Awake()
    {
        Instance = this;

        mIsRunning = false;

        MessageDispatcher.AddListener("GAME_START", OnGameStarted, true);
        MessageDispatcher.AddListener("GAME_END", OnGameEnded, true);
    }

    void OnDestroy()
    {        
        MessageDispatcher.RemoveListener("GAME_START", OnGameStarted, true);
        MessageDispatcher.RemoveListener("GAME_END", OnGameEnded, true);
    }

    /// <summary>
    /// Destroy is deferred to the end of the frame, so childCount stays the same during each loop
    /// and every child is reached.
    /// </summary>
    public void Reset()
    {
        for (int i = 0; i < mTileRoot.childCount; i++)
        {          
            Destroy(mTileRoot.GetChild(i).gameObject);
        }

        for (int i = 0; i < mBorderRoot.childCount; i++)
        {
            Destroy(mBorderRoot.GetChild(i).gameObject);
        }
    }

    private void OnGameEnded(IMessage msg)
    {
        // CreateGrid sets CanSpawn back to true on the next build.
        mIsRunning = false;

        for (int i = 0; i < mTileRoot.childCount; i++)
        {
            mTileRoot.GetChild(i).GetComponent<Tile>().CanSpawn = false;
        }
    }

    private void OnGameStarted(IMessage msg)
    {
        mIsRunning = true;
    }

    public void ClearBonusHover()
    {
        for (int i = 0; i < mTileRoot.childCount; i++)
        {
            mTileRoot.GetChild(i).GetComponent<Tile>().ClearBonusHover();
        }
    }


    private void Update()
    {
        if (!mIsRunning)
            return;

        mTimer -= Time.deltaTime;
        if (mTimer <= 0f)
        {
            // Set to 10 rather than added to, so any overshoot below zero is dropped.
            mTimer = 10f;
            StartCoroutine(RunSheen());
        }
    }

    /// <summary>
    /// Sweeps anti-diagonals: slice s visits cells whose column plus row equals s, pausing 0.1
    /// seconds between slices. With a 3 by 3 grid, slice 3 gives z1 = z2 = 1, so j runs from 2 down
    /// to 1 and visits [2,1] and [1,2].
    /// </summary>
    IEnumerator RunSheen()
    {
        int rows = Globals.MAX_ROW;
        int cols = Globals.MAX_COL;

        for (int slice = 0; slice < rows + cols - 1; ++slice)
        {
            int z1 = slice < cols ? 0 : slice - cols + 1;
            int z2 = slice < rows ? 0 : slice - rows + 1;

            for (int j = slice - z2; j >= z1; --j)
            {
                // These guards skip column or row indices that fall outside the grid.
                if (j >= Globals.MAX_COL)
                    continue;
                if (slice - j >= Globals.MAX_ROW)
                    continue;

                if (mTileGrid[j, slice - j] != null)
                {
                    mTileGrid[j, slice - j].Sheen();
                }
            }
            yield return new WaitForSeconds(.1f);
        }
    }

    /// <summary>
    /// Reads four parallel layouts, rows split by newlines and cells by commas: tiles (1 or 2 makes
    /// a tile, 2 also webs its symbol), shapes (symbol id, 0 for random), locked (1 makes it gold)
    /// and rocked (an int given to SetIsRock). Rows are counted from the tiles layout, so the
    /// others need at least as many rows, and as many cells wherever a tile sits, or indexing
    /// throws.
    /// </summary>
    public void CreateGrid(string tiles, string shapes, string locked, string rocked)
    {
        // A fixed seed makes the random symbols and pixies repeat for the same layout; it reseeds
        // Unity's shared generator for every other caller too.
        Random.InitState(100);

        // Carriage returns and spaces are removed so Windows line endings and padded cells still
        // parse.
        shapes = shapes.Replace("\r", string.Empty);
        tiles = tiles.Replace("\r", string.Empty);
        locked = locked.Replace("\r", string.Empty);
        rocked = rocked.Replace("\r", string.Empty);

        shapes = shapes.Replace(" ", string.Empty);
        tiles = tiles.Replace(" ", string.Empty);
        locked = locked.Replace(" ", string.Empty);
        rocked = rocked.Replace(" ", string.Empty);

        string[] rows = tiles.Split('\n');
        string[] shaperows = shapes.Split('\n');
        string[] lockedrows = locked.Split('\n');
        string[] rockedrows = rocked.Split('\n');

        // Sized by Globals, not by the layout, so a layout wider or taller than those limits
        // throws when a tile is stored.
        mTileGrid = new Tile[Globals.MAX_COL, Globals.MAX_ROW];

        for (int i = 0; i < rows.Length; ++i)
        {
            string[] cols = rows[i].Split(',');
            string[] shapecols = shaperows[i].Split(',');
            string[] lockedcols = lockedrows[i].Split(',');
            string[] rockedcols = rockedrows[i].Split(',');

            // Ids this level may use; random picks draw only from these.
            int[] usedsymbols = SymbolManager.Instance.GetUsedSymbols();

            for (int j = 0; j < cols.Length; ++j)
            {
                // Don't spawn anything for black tiles
                if (cols[j] == "1" || cols[j] == "2")
                {
                    // Tiles sit 66 units apart, x growing with the column and y falling with the
                    // row: cell [3, 2] lands at local (198, -132).
                    Tile t = Instantiate(mTilePrefab, mTileRoot);
                    t.transform.localPosition = new Vector3(j * 66, -i * 66, 0);
                    t.Row = i;
                    t.Col = j;

                    // TryParse writes 0 when a cell fails to parse, so such a cell counts as 0.
                    int golden = 0;
                    int.TryParse(lockedcols[j], out golden);
                    int rock = 0;
                    int.TryParse(rockedcols[j], out rock);

                    int shapeid = 0;
                    // A tile whose shape value does not parse gets no symbol at all, yet it is
                    // still stored in the grid; the line checks below pass over it.
                    if (int.TryParse(shapecols[j], out shapeid))
                    {
                        // Id 0 asks for a random symbol that avoids completing three in a line
                        // with the two placed tiles to the left or above, and avoids the fixed ids
                        // of the next two cells to the right and below.
                        if (shapeid == 0)
                        {
                            // Randomize from available symbols
                            List<int> availableids = new List<int>();
                            for (int k = 0; k < usedsymbols.Length; ++k)
                            {
                                availableids.Add(usedsymbols[k]);
                            }

                            bool accepted = true;

                            // This whole exclusion block, look-ahead included, is skipped while
                            // both the column and the row are below 2.
                            if (j >= 2 || i >= 2)
                            {
                                // Example: if [j-2, i] and [j-1, i] both hold id 4, then 4 is
                                // dropped from the choices; a missing tile or symbol stops the
                                // check.
                                if(j >= 2 && mTileGrid[j-2, i] != null && mTileGrid[j-1, i] != null && mTileGrid[j-2, i].MySymbol != null && mTileGrid[j-1, i].MySymbol != null && mTileGrid[j-2,i].MySymbol.mSymbolId == mTileGrid[j-1, i].MySymbol.mSymbolId)
                                {
                                    availableids.Remove((int)mTileGrid[j - 2, i].MySymbol.mSymbolId);
                                    accepted = false;
                                }

                                if(i >= 2 && mTileGrid[j, i-2] != null && mTileGrid[j, i-1] != null && mTileGrid[j, i-2].MySymbol != null && mTileGrid[j, i-1].MySymbol != null && mTileGrid[j, i-2].MySymbol.mSymbolId == mTileGrid[j,i-1].MySymbol.mSymbolId)
                                {
                                    availableids.Remove((int)mTileGrid[j, i - 2].MySymbol.mSymbolId);
                                    accepted = false;
                                }

                                // Fixed ids one and two cells to the right are dropped whether or
                                // not they match each other.
                                if(j < shapecols.Length - 1)
                                {
                                    int tmp = 0;
                                    if(int.TryParse(shapecols[j + 1], out tmp))
                                    {
                                        if(tmp != 0)
                                        {
                                            // List.Remove drops only the first match and ignores
                                            // ids that are already absent.
                                            availableids.Remove(tmp);
                                            accepted = false;
                                        }
                                    }
                                    // The short-circuit leaves tmp untouched when j + 2 is past
                                    // the row end, and the branch is then skipped.
                                    if (j < shapecols.Length - 2 && int.TryParse(shapecols[j + 2], out tmp))
                                    {
                                        if (tmp != 0)
                                        {
                                            availableids.Remove(tmp);
                                            accepted = false;
                                        }
                                    }
                                }

                                if (i < shaperows.Length - 1)
                                {
                                    int tmp = 0;
                                    // Lower rows were not split yet, so they are split here; a
                                    // short lower row simply adds no exclusion.
                                    string[] belowcols = shaperows[i + 1].Split(',');
                                    if (j < belowcols.Length && int.TryParse(belowcols[j], out tmp))
                                    {
                                        if (tmp != 0)
                                        {
                                            availableids.Remove(tmp);
                                            accepted = false;
                                        }
                                    }
                                    if (i < shaperows.Length - 2)
                                    {
                                        string[] below2cols = shaperows[i + 2].Split(',');
                                        if (j < below2cols.Length && int.TryParse(below2cols[j], out tmp))
                                        {
                                            if (tmp != 0)
                                            {
                                                availableids.Remove(tmp);
                                                accepted = false;
                                            }
                                        }
                                    }
                                }
                            }

                            // Only true when no rule removed anything. Random.Range with int
                            // bounds excludes the upper bound, so the whole length is passed and
                            // every entry of either list can be picked.
                            if (accepted)
                            {
                                shapeid = usedsymbols[Random.Range(0,usedsymbols.Length)];
                            }
                            else
                            {
                                // If every symbol was excluded this list is empty and Range(0, 0)
                                // yields 0, which throws.
                                shapeid = availableids[Random.Range(0, availableids.Count)];
                            }
                        }

                        // The symbol gets the same 66-unit spacing as the tile, from its Row and
                        // Col.
                        Symbol s = SymbolManager.Instance.SpawnSymbol(t.Col * 66, (-t.Row * 66), shapeid);
                        // Layout value 2 webs the symbol, which the pixie test below also checks.
                        if(cols[j] == "2")
                        {
                            s.SetWeb(true);
                        }
                        // Tile and symbol are linked both ways; later cells read MySymbol of
                        // earlier tiles for the line checks.
                        t.MySymbol = s;
                        t.MySymbol.MyTile = t;
                        t.SetIsGold(golden == 1);
                        t.SetIsRock(rock);

                        // Random.Range(0, 100) returns 0 to 99, so 87 to 99 pass: a 13 in 100
                        // chance for a symbol that is not gold, rock or webbed.
                        if(golden == 0 && rock == 0 && !s.IsWeb() && Random.Range(0,100) > 86 )
                        {
                           s.SetIsPixie(true);
                        }
                    }                    
                    mTileGrid[j,i] = t;
                }
            }
        }

        // Spawning is enabled on all tile children only after the grid is complete; OnGameEnded
        // turns it off.
        for (int i = 0; i < mTileRoot.childCount; i++)
        {
            mTileRoot.GetChild(i).GetComponent<Tile>().CanSpawn = true;
        }

        // Runs last because border placement reads neighbours from the filled mTileGrid.
        BuildBorder();
    }

    /// <summary>
    /// Maps a position to a cell by dividing by 66 and truncating toward zero: pos (100, -10) gives
    /// row -(int)(-76/66) = 1 and col (int)(133/66) = 2. Anything above y = 66 or outside the grid
    /// returns null, and truncation lets x just above -99 still reach column 0.
    /// </summary>
    public Tile FindTileByPos(Vector3 pos)
    {
        if (pos.y - 66 > 0) return null;

        int row = -(int)((pos.y - 66) / 66);
        int col = (int)((pos.x + 33) / 66);

        if (row < 0 || row >= Globals.MAX_ROW)
            return null;
        
        if (col < 0 || col >= Globals.MAX_COL)
            return null;

        return mTileGrid[col, row];
    }

    /// <summary>
    /// Each lookup returns null for a null tile, a step off the grid or an empty cell; row 0 is the
    /// top, so up is Row - 1.
    /// </summary>
    public Tile GetNeighborUp(Tile t)
    {
        if (t == null) return null;
        if (t.Row == 0) return null;
        return mTileGrid[t.Col, t.Row - 1];
    }

    public Tile GetNeighborDn(Tile t)
    {
        if (t == null) return null;
        if (t.Row == Globals.MAX_ROW - 1) return null;
        return mTileGrid[t.Col, t.Row + 1];
    }

    public Tile GetNeighborRt(Tile t)
    {
        if (t == null) return null;
        if (t.Col == Globals.MAX_COL - 1) return null;
        return mTileGrid[t.Col+ 1, t.Row];
    }

    public Tile GetNeighborLt(Tile t)
    {
        if (t == null) return null;
        if (t.Col == 0) return null;
        return mTileGrid[t.Col - 1, t.Row];
    }

    /// <summary>
    /// Diagonals check both steps, and can return a tile even when both orthogonal neighbours are
    /// empty.
    /// </summary>
    public Tile GetNeighborUpRt(Tile t)
    {
        if (t == null) return null;
        if (t.Row == 0) return null;
        if (t.Col == Globals.MAX_COL - 1) return null;
        return mTileGrid[t.Col + 1 , t.Row - 1];
    }

    public Tile GetNeighborUpLt(Tile t)
    {
        if (t == null) return null;
        if (t.Row == 0) return null;
        if (t.Col == 0) return null;
        return mTileGrid[t.Col - 1, t.Row - 1];
    }

    public Tile GetNeighborDnRt(Tile t)
    {
        if (t == null) return null;
        if (t.Row == Globals.MAX_ROW - 1) return null;
        if (t.Col == Globals.MAX_COL - 1) return null;
        return mTileGrid[t.Col + 1, t.Row + 1];
    }

    public Tile GetNeighborDnLt(Tile t)
    {
        if (t == null) return null;
        if (t.Row == Globals.MAX_ROW - 1) return null;
        if (t.Col == 0) return null;
        return mTileGrid[t.Col - 1, t.Row + 1];
    }

    /// <summary>
    /// For each tile, edges go on open sides and corners follow the pattern of its eight
    /// neighbours; pieces sit in world space, 38 units (half a tile of 33 plus 5) out from the tile
    /// centre.
    /// </summary>
    public void BuildBorder()
    {
        for (int x = 0; x < Globals.MAX_COL; ++x)
        {
            for (int y = 0; y < Globals.MAX_ROW; ++y)
            {
                Tile t = mTileGrid[x, y];
                if(t == null)
                {
                    continue;
                }
                Tile up = GetNeighborUp(t);
                Tile dn = GetNeighborDn(t);
                Tile lt = GetNeighborLt(t);
                Tile rt = GetNeighborRt(t);
                Tile uprt = GetNeighborUpRt(t);
                Tile uplt = GetNeighborUpLt(t);
                Tile dnrt = GetNeighborDnRt(t);
                Tile dnlt = GetNeighborDnLt(t);
                Vector3 v;

                // Open means the neighbour lookup returned null, whether from an empty cell or the
                // grid edge.
                if (up == null)
                {
                    v = new Vector3(t.transform.position.x, t.transform.position.y + 33f + 5, t.transform.position.z);
                    GameObject.Instantiate(mBorderTopPrefab, v, Quaternion.identity, mBorderRoot);
                }

                if (dn == null)
                {
                    v = new Vector3(t.transform.position.x, t.transform.position.y - 33f - 5, t.transform.position.z);
                    GameObject.Instantiate(mBorderBotPrefab, v, Quaternion.identity, mBorderRoot);
                }

                if (lt == null)
                {
                    v = new Vector3(t.transform.position.x - 33f - 5, t.transform.position.y, t.transform.position.z);
                    GameObject.Instantiate(mBorderLeftPrefab, v, Quaternion.identity, mBorderRoot);
                }

                if (rt == null)
                {
                    v = new Vector3(t.transform.position.x + 33f + 5, t.transform.position.y, t.transform.position.z);
                    GameObject.Instantiate(mBorderRightPrefab, v, Quaternion.identity, mBorderRoot);
                }

                // An outer corner needs both sides and the diagonal between them open, so the
                // outline turns around this tile.
                if (up == null && rt == null && uprt == null)
                {
                    v = new Vector3(t.transform.position.x + 33f + 5, t.transform.position.y + 33f + 5, t.transform.position.z);
                    GameObject.Instantiate(mBorderTRPrefab, v, Quaternion.identity, mBorderRoot);
                }

                if(up == null && lt == null && uplt == null)
                {
                    v = new Vector3(t.transform.position.x - 33f - 5, t.transform.position.y + 33f + 5, t.transform.position.z);
                    GameObject.Instantiate(mBorderTLPrefab, v, Quaternion.identity, mBorderRoot);
                }

                if(dn == null && rt == null && dnrt == null)
                {
                    v = new Vector3(t.transform.position.x + 33f + 5, t.transform.position.y - 33f - 5, t.transform.position.z);
                    GameObject.Instantiate(mBorderBRPrefab, v, Quaternion.identity, mBorderRoot);
                }

                if (dn == null && lt == null && dnlt == null)
                {
                    v = new Vector3(t.transform.position.x - 33f - 5, t.transform.position.y - 33f - 5, t.transform.position.z);
                    GameObject.Instantiate(mBorderBLPrefab, v, Quaternion.identity, mBorderRoot);
                }

                // Right side open but both right diagonals filled: the empty cell to the right is
                // boxed above and below, so inner corners go 5 units inside its top and bottom
                // edges, at y plus and minus 28.
                if (dnrt != null && uprt != null && rt == null)
                {
                    v = new Vector3(t.transform.position.x + 33f + 5, t.transform.position.y + 33f - 5, t.transform.position.z);
                    GameObject.Instantiate(mBorderInnerTLPrefab, v, Quaternion.identity, mBorderRoot);

                    v = new Vector3(t.transform.position.x + 33f + 5, t.transform.position.y - 33f + 5, t.transform.position.z);
                    GameObject.Instantiate(mBorderInnerBLPrefab, v, Quaternion.identity, mBorderRoot);
                }

                if (dnlt != null && uplt != null && lt == null)
                {
                    v = new Vector3(t.transform.position.x - 33f - 5, t.transform.position.y + 33f -5, t.transform.position.z);
                    GameObject.Instantiate(mBorderInnerTRPrefab, v, Quaternion.identity, mBorderRoot);

                    v = new Vector3(t.transform.position.x - 33f - 5, t.transform.position.y - 33f + 5, t.transform.position.z);
                    GameObject.Instantiate(mBorderInnerBRPrefab, v, Quaternion.identity, mBorderRoot);
                }

                // Same test facing up: a gap above flanked by the upper diagonals gets inner
                // corners 38 units up and 5 units in from the tile's left and right edges.
                if (uplt != null && uprt != null && up == null)
                {
                    v = new Vector3(t.transform.position.x - 33f + 5, t.transform.position.y + 33f + 5, t.transform.position.z);
                    GameObject.Instantiate(mBorderInnerBLPrefab, v, Quaternion.identity, mBorderRoot);

                    v = new Vector3(t.transform.position.x + 33f - 5, t.transform.position.y + 33f + 5, t.transform.position.z);
                    GameObject.Instantiate(mBorderInnerBRPrefab, v, Quaternion.identity, mBorderRoot);
                }

                if (dnrt != null && dnlt != null && dn == null)
                {
                    v = new Vector3(t.transform.position.x - 33f + 5, t.transform.position.y - 33f - 5, t.transform.position.z);
                    GameObject.Instantiate(mBorderInnerTLPrefab, v, Quaternion.identity, mBorderRoot);

                    v = new Vector3(t.transform.position.x + 33f - 5, t.transform.position.y - 33f - 5, t.transform.position.z);
                    GameObject.Instantiate(mBorderInnerTRPrefab, v, Quaternion.identity, mBorderRoot);
                }

                // Here both sides are filled but the diagonal between them is empty, so a single
                // inner corner goes just inside that gap's corner nearest this tile.
                if (rt != null && up != null && uprt == null)
                {
                    v = new Vector3(t.transform.position.x + 33f + 5, t.transform.position.y + 33f + 5, t.transform.position.z);
                    GameObject.Instantiate(mBorderInnerBLPrefab, v, Quaternion.identity, mBorderRoot);
                }

                if (lt != null && up != null && uplt == null)
                {
                    v = new Vector3(t.transform.position.x - 33f - 5, t.transform.position.y + 33f + 5, t.transform.position.z);
                    GameObject.Instantiate(mBorderInnerBRPrefab, v, Quaternion.identity, mBorderRoot);
                }

                if (rt != null && dn != null && dnrt == null)
                {
                    v = new Vector3(t.transform.position.x + 33f + 5, t.transform.position.y - 33f - 5, t.transform.position.z);
                    GameObject.Instantiate(mBorderInnerTLPrefab, v, Quaternion.identity, mBorderRoot);
                }

                if (lt != null && dn != null && dnlt == null)
                {
                    v = new Vector3(t.transform.position.x - 33f - 5, t.transform.position.y - 33f - 5, t.transform.position.z);
                    GameObject.Instantiate(mBorderInnerTRPrefab, v, Quaternion.identity, mBorderRoot);
                }
            }
        }
    }
}
