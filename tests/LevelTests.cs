/*
 * Drives the game through PlayerSession scripts. Each test picks a level, often by scanning level
 * data with FindLevel, Layout and Objectives, and starts it. It then sends command strings
 * (clicks, drags, waits, presses, mouse, key and focus changes) through Run, whose returned lines
 * carry the menus, sounds, texts and board that the asserts read. The session keeps its state
 * between Run calls, so each step acts on the board the previous one left, and the order of calls
 * matters. Moves are chosen on the board Board returns, with FindSwap or Seek weighing the lines a
 * swap would make. Most expected values come from the level data or the board shown rather than
 * being written in.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using Xunit;

/// <summary>
/// Jobs 9 to 15, 17, 18 and 22 of JOBS.md and the board rules they rest on, played through the
/// start on levels picked by their data.
/// </summary>
public class LevelTests
{
    /// <summary>
    /// Passed as pixie to Start and Save where a test needs power-up buttons already full; with it,
    /// Job13 expects four Full buttons at the start.
    /// </summary>
    static readonly float[] mFull = { 1, 1, 1, 1, 0, 0, 0, 0, 0, 0 };

    [Fact]
    public void Job09_LevelStartsAfterTheTutorialAndReadyAndScoresASwap()
    {
        using PlayerSession s = new PlayerSession();
        Save(s.SaveFolder, 0);
        // Level 1 opens on the first tutorial page, and that page's button leads straight on to
        // page 3.
        Assert.Contains("mTutorialPage1", s.Run(ToMap.Concat(new[] { "click OnLoadLevel 1", "wait 1.5" }).ToArray()));
        Assert.Contains("mTutorialPage3", s.Run("click OnTutorialPage1"));
        List<string> ready = s.Run("click OnTutorialPage3");
        Assert.Contains("mGoReady", ready);
        // Only Ready is up at this point; mGoStart and its sound appear after the further 3.5
        // seconds waited below.
        Assert.DoesNotContain("mGoStart", ready);

        // Input stays off until Start: a drag swaps nothing.
        string[][] b = Board(ready);
        int[] swap = FindSwap(b);
        Assert.Equal(b, Board(s.Run(Drag(swap, "wait 0.5").Append("release").ToArray())));

        List<string> start = s.Run("wait 3.5");
        Assert.Contains("mGoStart", start);
        Assert.Contains("sound: mSndStart", start);
        int[] goal = Objectives(1);
        // Index 0 of the objectives is the number shown in mTxtSymbols, and index 1 a symbol id
        // whose SYM_IDS name followed by 1 is the mImgSymbols text.
        Assert.Equal(goal[0], Number(start, "mTxtSymbols"));
        Assert.Equal((Symbol.SYM_IDS)goal[1] + " 1", Text(start, "mImgSymbols"));
        // A lower bound of 10 points per symbol in the swap's own lines, for example 30 for one
        // line of three; anything popped afterwards may raise the score further.
        Assert.True(Number(s.Run(Swap(swap)), "mTxtScoreValue") >= 10 * Lines(b, swap).Sum(l => l.Count));
    }

    [Fact]
    public void Job10_BoardHoldsTheLevelsFeaturesAndGoldSkullsCount()
    {
        // Picks a level whose objectives have 1 at index 4; the asserts below need its board to
        // hold gold skulls.
        int n = FindLevel(l => Objectives(l)[4] == 1);
        using PlayerSession s = Start(n, out List<string> shown);
        string[][] b = Board(shown), tiles = Layout(n, "Tiles"), gold = Layout(n, "GoldTiles"), rocks = Layout(n, "RockTiles"), ids = Layout(n, "Symbols");
        // Each cell string is checked against the layouts: Tiles 0 shows as a dot, Tiles 2 adds w,
        // GoldTiles 1 adds g, and a RockTiles value n shows as rn, so rock 2 reads r2.
        foreach ((int c, int r) in Cells(b))
        {
            string cell = b[r][c];
            Assert.Equal(tiles[r][c] == "0", cell == ".");
            Assert.Equal(tiles[r][c] == "2", cell.Contains('w'));
            Assert.Equal(gold[r][c] == "1", cell.Contains('g'));
            Assert.Equal(rocks[r][c] == "0" ? "" : "r" + rocks[r][c], cell.Contains('r') ? cell.Substring(cell.IndexOf('r'), 2) : "");
            if (tiles[r][c] != "0" && ids[r][c] != "0")
                Assert.Equal(int.Parse(ids[r][c]), Id(cell));
        }
        int skulls = Cells(b).Count(p => Id(b, p) == (int)Symbol.SYM_IDS.S_GOLDSKULL);
        Assert.True(skulls > 0);
        Assert.Equal(skulls, Number(shown, "mTxtGoldSkulls"));
    }

    [Fact]
    public void Rules_SwapWithALinePopsScoresAndRefills_WithoutOneSwapsBack()
    {
        using PlayerSession s = Start(PlainLevel(), out List<string> shown);
        string[][] b = Board(shown);
        // The weight is 1 only for swaps that make no line, so the move found should be refused.
        int[] none = FindSwap(b, (t, lines) => lines.Count == 0 ? 1 : 0);
        Assert.Equal(Swapped(b, none), Board(s.Run(Drag(none, "wait 0.01"))));
        // Once released, the move undoes itself: the first board returns and no mTxtScoreValue
        // line is printed, which Text reports as null.
        List<string> back = s.Run("wait 0.5", "release", "wait 1");
        Assert.Equal(b, Board(back));
        Assert.Null(Text(back, "mTxtScoreValue"));

        // A drag onto a symbol two cells away swaps nothing.
        Pos far = Cells(b).First(p => Movable(Cell(b, p)) && Movable(Cell(b, (p.c + 2, p.r))) && Id(b, p) != Id(b, (p.c + 2, p.r)));
        Assert.Equal(b, Board(s.Run(Drag(new[] { far.c, far.r, far.c + 2, far.r }, "wait 0.01"))));
        s.Run("release");

        // Exactly one line, of exactly three cells, lying in a row, since its first and last cells
        // share r.
        int[] swap = FindSwap(b, (t, lines) => lines.Count == 1 && lines[0].Count == 3 && lines[0][0].r == lines[0][2].r ? 1 : 0);
        List<string> popped = s.Run(Drag(swap));
        Assert.Equal(3, Explosions(popped));
        Assert.Equal("+10 +10 +10", Text(popped, "blips"));

        // Each column above the line falls by one, and a new symbol comes in at the top.
        List<string> rest = s.Run("release", "wait 1.5");
        // t0 is the board just after the swap and before the pop, so the symbols above the line
        // are compared from there; no cell may stay marked - once refilled.
        string[][] after = Board(rest), t0 = Swapped(b, swap);
        Assert.Equal(0, Marks(after, "-"));
        foreach (Pos p in Lines(b, swap)[0])
            Assert.Equal(Ids(t0, Above(p)), Ids(after, Above(p, 1)));
        // Three symbols at 10 each give 30.
        Assert.Equal(30, Number(rest, "mTxtScoreValue"));
    }

    [Fact]
    public void Rules_GoldPaysAWebTakesAPopARock2TakesTwoBumps()
    {
        // A level with webs (Tiles 2), gold (GoldTiles 1) and a RockTiles 2 rock, so all three
        // rules can be tried in one session.
        int n = FindLevel(l => Count(l, "Tiles", "2") > 0 && Count(l, "GoldTiles", "1") > 0 && Count(l, "RockTiles", "2") > 0);
        using PlayerSession s = Start(n, out List<string> lines);

        Weight gilt = Counting((t, p) => Cell(t, p).Contains('g'));
        // Seek takes the session and the lines by ref, so the board is read from lines only after
        // it returns.
        int[] swap = Seek(s, ref lines, gilt);
        string[][] b = Board(lines);
        // paid is the number of gold cells inside the swap's lines, the least number of gold marks
        // the swap should remove.
        int paid = gilt(b, Lines(b, swap));
        lines = s.Run(Swap(swap));
        Assert.Contains("sound: mCoinWin", lines);
        // Later pops may clear more gold than the swap's own lines, hence the loose upper bound;
        // the gold counter must equal exactly the marks removed.
        Assert.InRange(Marks(b, "g") - Marks(Board(lines), "g"), paid, 99);
        Assert.Equal(Marks(b, "g") - Marks(Board(lines), "g"), Number(lines, "mTxtGoldValue"));

        // The web comes off; the symbol under it stays.
        swap = Seek(s, ref lines, Counting((t, p) => Cell(t, p).Contains('w')));
        b = Board(lines);
        Line line = Lines(b, swap).First(l => l.Any(p => Cell(b, p).Contains('w')));
        Pos web = line.First(p => Cell(b, p).Contains('w'));
        // Only the unwebbed cells of the line explode: a line of three with one web gives 2.
        Assert.Equal(line.Count - line.Count(p => Cell(b, p).Contains('w')), Explosions(s.Run(Drag(swap))));
        lines = s.Run("release", "wait 1.5");
        Assert.Equal(Marks(b, "w") - 1, Marks(Board(lines), "w"));
        Assert.DoesNotContain('w', Cell(Board(lines), web));

        // The rock is looked up on the board as it stands after the web step; bumps weighs line
        // cells that are neighbours of it.
        Pos rock = Find(Board(lines), cell => cell.Contains("r2"));
        Weight bumps = Counting((t, p) => Neighbours(p).Contains(rock));
        lines = s.Run(Swap(Seek(s, ref lines, bumps)));
        // The first bump leaves r1 without the break sound; the second removes the rock and plays
        // mBlockBreak.
        Assert.Contains("r1", Cell(Board(lines), rock));
        Assert.DoesNotContain("sound: mBlockBreak", lines);
        lines = s.Run(Swap(Seek(s, ref lines, bumps)));
        Assert.DoesNotContain('r', Cell(Board(lines), rock));
        Assert.Contains("sound: mBlockBreak", lines);
    }

    [Fact]
    public void Rules_ALineOfFourUnderAWebLeavesItsSpecialOnATileThatPops()
    {
        // Level 14 has webs; a column of 4 or more under a webbed top.
        using PlayerSession s = Start(14, out List<string> lines, pixie: mFull);
        // A line counts when it has four or more cells, runs down a column (its first two cells
        // share c) and its first cell carries a web.
        Func<string[][], Line, bool> webbed = (t, l) => l.Count >= 4 && l[0].c == l[1].c && Cell(t, l[0]).Contains('w');
        int[] swap = Seek(s, ref lines, (t, found) => found.Count(l => webbed(t, l)));
        string[][] b = Board(lines);
        Line line = Lines(b, swap).First(l => webbed(b, l));
        int id = Id(b, line[0]);
        b = Board(s.Run(Swap(swap)));
        // Some cell of that line now holds an id of 20 or more, the range these tests treat as a
        // special.
        Assert.Contains(line, p => Id(b, p) >= 20);

        // The symbol freed from the web, popped alone, leaves no special.
        Pos freed = line.Last(p => Id(b, p) == id);
        Assert.True(Id(Board(s.Run("click OnSingle", Aim(freed), "wait 0.1", "press", "release", "wait 1.5")), freed) < 20);
    }

    [Fact]
    public void Rules_AMetObjectiveStaysAtZeroWhileAnotherIsLeft()
    {
        // Needs index 0 and index 2 of the objectives both above zero, so one counter can be met
        // while the other is still open.
        int n = FindLevel(l => Objectives(l)[0] > 0 && Objectives(l)[2] > 0);
        using PlayerSession s = Start(n, out List<string> lines);
        // Lines of its symbol, off gold, go past the symbol count.
        for (int i = 0; i < 4; i++)
            lines = s.Run(Swap(Seek(s, ref lines, Counting((t, p) => Id(t, p) == Objectives(n)[1] && !Cell(t, p).Contains('g')))));
        // Past its goal, the symbol counter stays at 0 rather than going below it, and the
        // gold-tile counter is still above 0.
        Assert.Equal(0, Number(lines, "mTxtSymbols"));
        Assert.True(Number(lines, "mTxtGoldTiles") > 0);
    }

    [Fact]
    public void Job11_WinShowsTheResultsAndUpdatesTheProfile()
    {
        using PlayerSession s = Start(1, out _);
        List<string> results = PlayUntil(s, 1, "MenuResults");
        int score = Number(results, "mTxtLevelScore"), total = Number(results, "mTxtTotalGold");
        Assert.Equal(Term("Level") + " 1 " + Term("Completed") + "!", Text(results, "mTxtResultsHeader"));
        Assert.Contains("mTxtHighScore", results);
        // The gold bonus is the score divided by 100 in whole numbers: 2350 gives 23.
        Assert.Equal(score / 100, Number(results, "mTxtGoldBonus"));
        Assert.Equal(Term("Relaxed Mode"), Text(results, "mTxtTimeLeft"));

        List<string> map = s.Run("click OnOk", "wait 1.5");
        Assert.Contains("menu: MenuMap", map);
        Assert.Equal("mOpen 1", Text(map, "Dot2"));
        JsonElement saved = Saved(s, "playerData0.dat");
        // The save holds the level score both as mScore and as the first high score, the results'
        // total gold as mGold, and 1 as mMaxLevel.
        Assert.Equal(new[] { score, total, score, 1 }, new[] { saved.Int("mScore"), saved.Int("mGold"), saved.GetProperty("mHighScores")[0].GetInt32(), saved.Int("mMaxLevel") });
    }

    [Fact]
    public void Job12_TimedModeFailsWhenTheTimeIsUp()
    {
        // The limit is read from the level's data file in seconds, since the checks below compare
        // it with TotalSeconds.
        int limit = Json("Levels/Level3").Int("mTime");
        using PlayerSession s = Start(3, out List<string> shown, timed: true);
        TimeSpan left = TimeSpan.ParseExact(Text(shown, "mTxtTime"), "mm\\:ss", null);
        // By the time the HUD shows, the clock has run one to two seconds: a 120-second limit
        // would read between 01:58 and 01:59.
        Assert.InRange(left.TotalSeconds, limit - 2, limit - 1);
        Assert.Equal((left - TimeSpan.FromSeconds(10)).ToString("mm\\:ss"), Text(s.Run("wait 10"), "mTxtTime"));
        // The 10 seconds already waited plus limit minus 10 make up the whole limit, so the fail
        // menu must be up by then.
        Assert.Contains("menu: MenuFail", s.Run("wait " + (limit - 10)));
        Assert.Contains("menu: MenuMain", s.Run("click OnOk", "wait 1.5"));
    }

    [Fact]
    public void Job13_PowerupsPopWhatTheyAimAtAndEmptyTheirBar()
    {
        // A level with webs, rocks of value 1 and index 3 of its objectives equal to 1, so each
        // aimed power-up has a target.
        int n = FindLevel(l => Count(l, "Tiles", "2") > 0 && Count(l, "RockTiles", "1") > 0 && Objectives(l)[3] == 1);
        using PlayerSession s = Start(n, out List<string> lines, owned: new[] { 1, 13, 14, 15, 16 }, pixie: mFull);
        Assert.Equal(new[] { "mBtnSingleFull", "mBtnWebFull", "mBtnRockFull", "mBtnBoltFull" }, lines.Where(l => l.EndsWith("Full")));
        string[][] b = Board(lines);

        // The right button disarms.
        // One whose column, fallen by one, makes no line.
        Pos single = Cells(b).Last(p => p.r > 1 && Id(b, p) < 19 && Above(p).Append(p).All(q => Movable(Cell(b, q))) && !Above(p, 1).Any(q => Lines(Popped(b, p), q).Any()));
        // After the right-button press and release, the left press finds nothing armed: the board
        // is unchanged and the single bar is still full.
        lines = s.Run("click OnSingle", Aim(single), "wait 0.1", "press 1", "release 1", "press", "release", "wait 1");
        Assert.Equal(b, Board(lines));
        Assert.Equal(1, Fill(lines, "mImgSingle"));

        Assert.Equal(1, Explosions(s.Run("click OnSingle", Aim(single), "wait 0.1", "press", "release")));
        // A single-target pop scores 15, against 10 for a symbol popped in a line.
        Assert.Equal(15, Number(s.Run("wait 0.3"), "mTxtScoreValue"));
        lines = s.Run("wait 1.5");
        Assert.DoesNotContain("mBtnSingleFull", lines);
        Assert.Equal(Ids(b, Above(single)), Ids(Board(lines), Above(single, 1)));

        b = Board(lines);
        Pos web = Find(b, cell => cell.Contains('w'));
        List<string> popped = s.Run("click OnWeb", Aim(web), "wait 0.1", "press", "release");
        Assert.Equal(0, Explosions(popped));
        // The web power-up explodes nothing: the cell loses its w and keeps its symbol id, with
        // any trailing p trimmed before comparing.
        Assert.Equal(Id(b, web) + "", Cell(Board(popped), web).TrimEnd('p'));
        Assert.DoesNotContain("mBtnWebFull", s.Run("wait 1.5"));

        Pos rock = Find(b, cell => cell.Contains("r1"));
        popped = s.Run("click OnRock", Aim(rock), "wait 0.1", "press", "release");
        Assert.Equal(1, Explosions(popped));
        Assert.Equal(Number(lines, "mTxtRocks") - 1, Number(popped, "mTxtRocks"));
        lines = s.Run("wait 1.5");
        Assert.DoesNotContain('r', Cell(Board(lines), rock));
        Assert.DoesNotContain("mBtnRockFull", lines);

        // The bolt needs no aim; the click alone pops five symbols.
        Assert.Equal(5, Explosions(s.Run("click OnBolt")));
        Assert.DoesNotContain("mBtnBoltFull", s.Run("wait 1.5"));
    }

    [Fact]
    public void Rules_TierTwoPowerupsReachFurther()
    {
        using PlayerSession s = Start(PlainLevel(), out List<string> lines, owned: new[] { 17, 20 }, pixie: mFull);
        Assert.Equal("2", Text(lines, "mSingleVersion"));
        string[][] b = Board(lines);
        // A cell off the first row and column whose neighbours are all movable, so every pop of
        // the wider single lands on a symbol.
        Pos aim = Cells(b).First(p => p.r > 0 && p.c > 0 && Neighbours(p).All(q => Movable(Cell(b, q))));
        // Five pops yet the same 15 points as the single in Job13, and the bolt below reaches 10
        // instead of 5.
        Assert.Equal(5, Explosions(s.Run("click OnSingle", Aim(aim), "wait 0.1", "press", "release")));
        Assert.Equal(15, Number(s.Run("wait 0.3"), "mTxtScoreValue"));
        Assert.Equal(10, Explosions(s.Run("wait 1.5", "click OnBolt")));
    }

    [Fact]
    public void Rules_PixieDustChargesOnlyOwnedPowerups()
    {
        using PlayerSession s = Start(PlainLevel(), out List<string> lines, owned: new[] { 13, 14 }, pixie: new[] { 0.75f });
        // The swap goes through cells marked p, and the bars are read a second later.
        s.Run(Swap(Seek(s, ref lines, Counting((t, p) => Cell(t, p).Contains('p')))));
        lines = s.Run("wait 1");
        float charge = Fill(lines, "mImgRock") * 4;
        // The rock bar must sit on a whole quarter between 1/4 and 3/4: a fill of 0.5 gives a
        // charge of 2.
        Assert.True(charge >= 1 && charge < 4 && charge == (int)charge, "charge " + charge);
        Assert.Equal(new[] { 1f, 0, 0 }, new[] { "mImgSingle", "mImgWeb", "mImgBolt" }.Select(n => Fill(lines, n)));

        // A bar charged to full offers its power-up; using it empties the bar.
        Assert.Contains("mBtnSingleFull", lines);
        Assert.DoesNotContain("mBtnSingleFull", s.Run("click OnSingle", Aim(Find(Board(lines), Movable)), "wait 0.1", "press", "release", "wait 0.1"));
    }

    [Fact]
    public void Job14_LineOfFourLeavesASpecialThatPopsItsThreeByThree()
    {
        using PlayerSession s = Start(PlainLevel(), out List<string> lines);
        // Double-clicking an ordinary cell before any special exists pops nothing.
        Assert.Equal(0, Explosions(s.Run(DoubleClick((3, 3)))));
        lines = s.Run(Swap(Seek(s, ref lines, (t, found) => found.Any(l => l.Count >= 4) ? 1 : 0, 40)));
        string[][] b = Board(lines);
        Pos special = Find(b, cell => Id(cell) >= 20);
        // The movable cells in the 3 by 3 square centred on the special, itself included, so a
        // special on an edge gives at most 6 and one in a corner at most 4.
        int around = Cells(b).Count(p => Math.Abs(p.c - special.c) <= 1 && Math.Abs(p.r - special.r) <= 1 && Movable(Cell(b, p)));
        Assert.Equal(around, Explosions(s.Run(DoubleClick(special))));
        // The score must rise by at least 10 for each of those pops.
        Assert.True(Number(s.Run("wait 0.5"), "mTxtScoreValue") >= Number(lines, "mTxtScoreValue") + 10 * around);
    }

    [Fact]
    public void Job15_PauseQuitAndRestart()
    {
        using PlayerSession s = Start(3, out List<string> start, timed: true);
        // A swap first changes the board, so the restart below has something to undo.
        Assert.NotEqual(Board(start), Board(s.Run(Swap(FindSwap(Board(start))))));

        // The clock stands still while paused.
        List<string> paused = s.Run("click OnPause");
        Assert.Contains("mPaused", paused);
        Assert.Equal(Text(paused, "mTxtTime"), Text(s.Run("wait 3"), "mTxtTime"));
        // A key press resumes; losing focus pauses again, and once focus returns a key resumes
        // once more.
        Assert.DoesNotContain("mPaused", s.Run("key"));
        Assert.Contains("mPaused", s.Run("focus off"));
        Assert.DoesNotContain("mPaused", s.Run("focus on", "key"));

        Assert.Equal(Term("Quit"), Text(s.Run("click OnExit"), "mTxtTitle"));
        Assert.Contains("menu: MenuHUD", s.Run("click OnCancel"));
        List<string> again = s.Run("click OnRestart", "wait 5");
        // Restart brings back the very first board, not the one left after the swap, along with a
        // score of 0.
        Assert.Equal(Board(start), Board(again));
        Assert.Equal("0", Text(again, "mTxtScoreValue"));

        List<string> main = s.Run("click OnExit", "click OnConfirm", "wait 1.5");
        Assert.Contains("menu: MenuMain", main);
        // Quitting also sends a Level Quit analytics event, which appears among the output lines.
        Assert.Contains(main, l => l.StartsWith("analytics: Level Quit"));
    }

    [Fact]
    public void Rules_RestartWhilePoppingOrFallingGivesTheFirstBoardWhole()
    {
        using PlayerSession s = Start(4, out List<string> start);
        // The swap is weighted by how many of its lines reach row 0.
        int[] swap = FindSwap(Board(start), (t, lines) => lines.Count(l => l.Any(p => p.r == 0)));

        // Restarted as the line pops, then as the columns fall, the first board comes back whole
        // and plays: a swap pops and scores.
        foreach (string wait in new[] { "wait 0.1", "wait 1.2" })
        {
            // The drag is released at once, and each pass restarts after a different delay, then
            // waits 5 seconds before reading the board.
            Assert.Equal(Board(start), Board(s.Run(Drag(swap, "release").Concat(new[] { wait, "click OnRestart", "wait 5" }).ToArray())));
            Assert.True(Explosions(s.Run(Drag(swap))) > 0);
            Assert.True(Number(s.Run("release", "wait 1.5"), "mTxtScoreValue") > 0);
            // Restarting again brings back the first board, so the same swap coordinates still
            // hold in the next pass.
            s.Run("click OnRestart", "wait 5");
        }
    }

    [Fact]
    public void Job17_WinningUpToAnItemsMinLevelUnlocksIt()
    {
        // The item with the lowest positive minlevel; that level is then played and won.
        JsonElement item = Items().Where(i => i.Int("minlevel") > 0).OrderBy(i => i.Int("minlevel")).First();
        int n = item.Int("minlevel");
        using PlayerSession s = Start(n, out _);
        PlayUntil(s, n, "MenuResults");
        List<string> note = s.Run("click OnOk");
        Assert.Contains("menu: MenuItemNotification", note);
        // The notification shows the item's name and its icon followed by 1.
        Assert.Equal(new[] { item.Str("name"), item.Str("icon") + " 1" }, new[] { Text(note, "mTxtName"), Text(note, "mImage") });
        Assert.Contains("menu: MenuMap", s.Run("click OnOk", "wait 1.5"));
        JsonElement saved = Saved(s, "playerData0.dat");
        Assert.Equal(new[] { n, -1 }, new[] { saved.Int("mMaxLevel"), saved.Int("mNewUnlock") });
    }

    [Fact]
    public void Job18_WinningTheLastLevelShowsTheWinner()
    {
        using PlayerSession s = Start(100, out _);
        PlayUntil(s, 100, "MenuResults", 200);
        Assert.Contains("menu: MenuGameWinner", s.Run("click OnOk", "wait 1"));
        Assert.Contains("menu: MenuMap", s.Run("click OnOk", "wait 1.5"));
    }

    [Fact]
    public void Job22_SmallBehavioursRun()
    {
        using PlayerSession s = new PlayerSession();
        Save(s.SaveFolder, 2, pixie: mFull);
        // Only the first of ToMain's commands runs, and the screen it reaches is read as the
        // title.
        List<string> title = s.Run(ToMain[0]);
        Assert.NotEqual("system", Text(title, "cursor"));
        // A different mTopLayer text after 0.3 seconds shows that something updates it over time.
        Assert.NotEqual(Text(title, "mTopLayer"), Text(s.Run("wait 0.3"), "mTopLayer"));

        s.Run("click OnStart", "wait 1.5", "click OnPlay", "wait 1.5", "click OnLoadLevel 3", "wait 5");
        List<string> hud = s.Run("mouse 300 300");
        Assert.Equal("at -212 -84", Text(hud, "Cursor"));
        // The same holds for the full single button within 0.1 seconds.
        Assert.NotEqual(Text(hud, "mBtnSingleFull"), Text(s.Run("wait 0.1"), "mBtnSingleFull"));

        string[][] b = Board(hud);
        // PopSymbols pops every movable cell at once, and half a second later nothing more
        // explodes.
        Assert.Equal(Cells(b).Count(p => Movable(Cell(b, p))), Explosions(s.Run("click PopSymbols")));
        Assert.Equal(0, Explosions(s.Run("wait 0.5")));
    }
}
