using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using Xunit;

/// <summary>
/// Jobs 9 to 15, 17, 18 and 22 of JOBS.md, and the board rules they rest on, played through the
/// start. Levels are picked by their data.
/// </summary>
public class LevelTests
{
    static int PlainLevel()
    {
        return Play.FindLevel(n => n > 2 && Play.Count(n, "Tiles", "1") == Play.Layout(n, "Tiles").Sum(r => r.Length)
            && Play.Count(n, "RockTiles", "0") == Play.Count(n, "Tiles", "1") && Play.Count(n, "Symbols", "0") == Play.Count(n, "Tiles", "1"));
    }

    static int[] Ids(string[][] b, IEnumerable<(int c, int r)> cells) { return cells.Select(p => Play.Id(b, p.c, p.r)).ToArray(); }

    [Fact]
    public void Job09_LevelStartsAfterTheTutorialAndReadyAndScoresASwap()
    {
        using PlayerSession s = new PlayerSession();
        Play.Save(s.SaveFolder, 0);
        List<string> hud = s.Run(Play.ToMain.Concat(new[] { "click OnPlay", "wait 1.5", "click OnLoadLevel 1", "wait 1.5" }).ToArray());
        Assert.Contains("mTutorialPage1", hud);
        Assert.Contains("mTutorialPage3", s.Run("click OnTutorialPage1"));
        List<string> ready = s.Run("click OnTutorialPage3");
        Assert.Contains("mGoReady", ready);
        Assert.DoesNotContain("mGoStart", ready);

        // Input stays off until Start: a drag swaps nothing.
        string[][] b = Play.Board(ready);
        int[] swap = Play.FindSwap(b);
        Assert.Equal(b, Play.Board(s.Run(Play.Swap(swap, "wait 0.5"))));

        List<string> start = s.Run("wait 3.5");
        Assert.Contains("mGoStart", start);
        Assert.Contains("sound: mSndStart", start);
        int[] goal = Play.Objectives(1);
        Assert.Equal(goal[0], Play.Number(start, "mTxtSymbols"));
        Assert.Equal((Symbol.SYM_IDS)goal[1] + " 1", Play.Text(start, "mImgSymbols"));
        Assert.Equal(Play.Layout(1, "Tiles").Select(r => r.Length), b.Select(r => r.Length));

        List<string> after = s.Run(Play.Swap(swap));
        int popped = Play.Lines(b, swap).Sum(l => l.Count);
        Assert.True(Play.Number(after, "mTxtScoreValue") >= 10 * popped);
        Assert.True(Play.Number(after, "mTxtSymbols") <= goal[0]);
    }

    [Fact]
    public void Job10_BoardHoldsTheLevelsFeaturesAndGoldSkullsCount()
    {
        int n = Play.FindLevel(l => Play.Objectives(l)[4] == 1);
        using PlayerSession s = Play.Start(n, out List<string> shown);
        string[][] b = Play.Board(shown);
        string[][] tiles = Play.Layout(n, "Tiles"), gold = Play.Layout(n, "GoldTiles"), rocks = Play.Layout(n, "RockTiles"), fixedIds = Play.Layout(n, "Symbols");
        foreach ((int c, int r) in Play.Cells(b))
        {
            string cell = b[r][c];
            Assert.Equal(tiles[r][c] == "0", cell == ".");
            Assert.Equal(tiles[r][c] == "2", cell.Contains('w'));
            Assert.Equal(gold[r][c] == "1", cell.Contains('g'));
            Assert.Equal(rocks[r][c] == "0" ? "" : "r" + rocks[r][c], cell.Contains('r') ? cell.Substring(cell.IndexOf('r'), 2) : "");
            if (tiles[r][c] != "0" && fixedIds[r][c] != "0")
                Assert.Equal(int.Parse(fixedIds[r][c]), Play.Id(cell));
        }
        int skulls = Play.Cells(b).Count(p => Play.Id(b, p.c, p.r) == (int)Symbol.SYM_IDS.S_GOLDSKULL);
        Assert.True(skulls > 0);
        Assert.Equal(skulls, Play.Number(shown, "mTxtGoldSkulls"));
    }

    [Fact]
    public void Rules_SwapWithALinePopsScoresAndRefills_WithoutOneSwapsBack()
    {
        using PlayerSession s = Play.Start(PlainLevel(), out List<string> shown);
        string[][] b = Play.Board(shown);
        int[] none = Play.FindSwap(b, (t, lines) => lines.Count == 0 ? 1 : 0);
        List<string> moved = s.Run("cell " + none[0] + " " + none[1], "press", "cell " + none[2] + " " + none[3]);
        Assert.Equal(Play.Swapped(b, none), Play.Board(moved));
        List<string> back = s.Run("wait 0.5", "release", "wait 1");
        Assert.Equal(b, Play.Board(back));
        Assert.Null(Play.Text(back, "mTxtScoreValue"));

        // A drag onto a symbol two cells away swaps nothing.
        (int c, int r) far = Play.Cells(b).First(p => Play.Movable(b[p.r][p.c]) && Play.Movable(Play.Cell(b, p.c + 2, p.r)) && b[p.r][p.c] != Play.Cell(b, p.c + 2, p.r));
        Assert.Equal(b, Play.Board(s.Run("cell " + far.c + " " + far.r, "press", "cell " + (far.c + 2) + " " + far.r, "release")));

        int[] swap = Play.FindSwap(b, (t, lines) => lines.Count == 1 && lines[0].Count == 3 && lines[0].All(p => p.r == lines[0][0].r) ? 1 : 0);
        List<(int c, int r)> line = Play.Lines(b, swap)[0];
        List<string> popped = s.Run("cell " + swap[0] + " " + swap[1], "press", "cell " + swap[2] + " " + swap[3], "wait 0.2");
        Assert.Equal(3, Play.Explosions(popped));
        Assert.Equal("+10 +10 +10", Play.Text(popped, "blips"));

        // Each column above the row falls by one and a new symbol comes in at the top.
        List<string> rest = s.Run("release", "wait 1.5");
        string[][] after = Play.Board(rest), t0 = Play.Swapped(b, swap);
        Assert.DoesNotContain(after.SelectMany(r => r), cell => cell == "-");
        foreach ((int c, int r) in line)
            Assert.Equal(Ids(t0, Enumerable.Range(0, r).Select(k => (c, k))), Ids(after, Enumerable.Range(1, r).Select(k => (c, k))));
        Assert.Equal(30, Play.Number(rest, "mTxtScoreValue"));
    }

    [Fact]
    public void Rules_GoldPaysAWebTakesAPopARock2TakesTwoBumps()
    {
        int n = Play.FindLevel(l => Play.Count(l, "Tiles", "2") > 0 && Play.Count(l, "GoldTiles", "1") > 0 && Play.Count(l, "RockTiles", "2") > 0);
        using PlayerSession s = Play.Start(n, out List<string> lines);
        int Marks(List<string> shown, char mark) { return Play.Board(shown).Sum(r => r.Count(cell => cell.Contains(mark))); }

        int[] swap = Play.Seek(s, ref lines, (t, found) => found.Sum(l => l.Count(p => Play.Cell(t, p.c, p.r).Contains('g'))));
        int gold = Marks(lines, 'g'), paid = Play.Lines(Play.Board(lines), swap).Sum(l => l.Count(p => Play.Cell(Play.Board(lines), p.c, p.r).Contains('g')));
        lines = s.Run(Play.Swap(swap));
        Assert.Contains("sound: mCoinWin", lines);
        Assert.True(gold - Marks(lines, 'g') >= paid);
        Assert.Equal(gold - Marks(lines, 'g'), Play.Number(lines, "mTxtGoldValue"));

        swap = Play.Seek(s, ref lines, (t, found) => found.Sum(l => l.Count(p => Play.Cell(t, p.c, p.r).Contains('w'))));
        string[][] b = Play.Board(lines);
        List<(int c, int r)> line = Play.Lines(b, swap).First(l => l.Any(p => Play.Cell(b, p.c, p.r).Contains('w')));
        (int c, int r) web = line.First(p => Play.Cell(b, p.c, p.r).Contains('w'));
        List<string> popped = s.Run(Play.Swap(swap, "wait 0.01").Take(4).ToArray());
        Assert.Equal(line.Count - line.Count(p => Play.Cell(b, p.c, p.r).Contains('w')), Play.Explosions(popped));
        lines = s.Run("release", "wait 1.5");
        Assert.Equal(b.Sum(r => r.Count(cell => cell.Contains('w'))) - 1, Marks(lines, 'w'));
        Assert.DoesNotContain('w', Play.Cell(Play.Board(lines), web.c, web.r));

        b = Play.Board(lines);
        (int c, int r) rock = Play.Cells(b).First(p => b[p.r][p.c].Contains("r2"));
        Play.Weight bumps = (t, found) => found.Sum(l => l.Count(p => Play.Neighbours(p.c, p.r).Contains(rock)));
        lines = s.Run(Play.Swap(Play.Seek(s, ref lines, bumps)));
        Assert.EndsWith("r1", Play.Cell(Play.Board(lines), rock.c, rock.r).TrimEnd('p'));
        Assert.DoesNotContain("sound: mBlockBreak", lines);
        lines = s.Run(Play.Swap(Play.Seek(s, ref lines, bumps)));
        Assert.DoesNotContain('r', Play.Cell(Play.Board(lines), rock.c, rock.r));
        Assert.Contains("sound: mBlockBreak", lines);
    }

    [Fact]
    public void Job11_WinShowsTheResultsAndUpdatesTheProfile()
    {
        using PlayerSession s = Play.Start(1, out _);
        List<string> results = Play.PlayUntil(s, 1, "MenuResults");
        int score = Play.Number(results, "mTxtLevelScore"), total = Play.Number(results, "mTxtTotalGold");
        Assert.Equal(Play.Term("Level") + " 1 " + Play.Term("Completed") + "!", Play.Text(results, "mTxtResultsHeader"));
        Assert.Contains("mTxtHighScore", results);
        Assert.Equal(score / 100, Play.Number(results, "mTxtGoldBonus"));
        Assert.Equal(Play.Term("Relaxed Mode"), Play.Text(results, "mTxtTimeLeft"));

        List<string> map = s.Run("click OnOk", "wait 1.5");
        Assert.Contains("menu: MenuMap", map);
        Assert.Equal("mOpen 1", Play.Text(map, "Dot2"));
        JsonElement saved = Play.Saved(s, "playerData0.dat");
        Assert.Equal(new[] { score, total, score, 1 }, new[] { "mScore", "mGold", "mHighScores", "mMaxLevel" }
            .Select(f => f == "mHighScores" ? saved.GetProperty(f)[0].GetInt32() : saved.GetProperty(f).GetInt32()));
    }

    [Fact]
    public void Job12_TimedModeFailsWhenTheTimeIsUp()
    {
        int n = 3, limit = Play.Level(n).GetProperty("mTime").GetInt32();
        using PlayerSession s = Play.Start(n, out List<string> shown, timed: true);
        TimeSpan left = TimeSpan.ParseExact(Play.Text(shown, "mTxtTime"), "mm\\:ss", null);
        Assert.InRange(left.TotalSeconds, limit - 2, limit - 1);
        Assert.Equal(left.Subtract(TimeSpan.FromSeconds(10)).ToString("mm\\:ss"), Play.Text(s.Run("wait 10"), "mTxtTime"));
        Assert.Contains("menu: MenuFail", s.Run("wait " + (limit - 10)));
        Assert.Contains("menu: MenuMain", s.Run("click OnOk", "wait 1.5"));
    }

    [Fact]
    public void Job13_PowerupsPopWhatTheyAimAtAndEmptyTheirBar()
    {
        int n = Play.FindLevel(l => Play.Count(l, "Tiles", "2") > 0 && Play.Count(l, "RockTiles", "1") > 0);
        using PlayerSession s = Play.Start(n, out List<string> lines, owned: new[] { 1, 13, 14, 15, 16 }, pixie: new float[] { 1, 1, 1, 1, 0, 0, 0, 0, 0, 0 });
        Assert.Equal(new[] { "mBtnSingleFull", "mBtnWebFull", "mBtnRockFull", "mBtnBoltFull" }, lines.Where(l => l.EndsWith("Full")));
        string[][] b = Play.Board(lines);
        (int c, int r) Find(Func<string, bool> fits) { return Play.Cells(b).First(p => fits(b[p.r][p.c])); }

        // The right button disarms.
        (int c, int r) single = Find(cell => Play.Movable(cell) && Play.Id(cell) < 19);
        string aim = "cell " + single.c + " " + single.r;
        lines = s.Run("click OnSingle", aim, "wait 0.1", "press 1", "release 1", "press", "release", "wait 1");
        Assert.Equal(b, Play.Board(lines));
        Assert.Equal(1, Play.Fill(lines, "mImgSingle"));

        List<string> popped = s.Run("click OnSingle", aim, "wait 0.1", "press", "release");
        Assert.Equal(1, Play.Explosions(popped));
        lines = s.Run("wait 1.5");
        Assert.Equal(15, Play.Number(lines, "mTxtScoreValue"));
        Assert.DoesNotContain("mBtnSingleFull", lines);
        Assert.Equal(Ids(b, Enumerable.Range(0, single.r).Select(k => (single.c, k))), Ids(Play.Board(lines), Enumerable.Range(1, single.r).Select(k => (single.c, k))));

        b = Play.Board(lines);
        (int c, int r) web = Find(cell => cell.Contains('w'));
        popped = s.Run("click OnWeb", "cell " + web.c + " " + web.r, "wait 0.1", "press", "release");
        Assert.Equal(0, Play.Explosions(popped));
        Assert.Equal(Play.Id(b, web.c, web.r) + "", Play.Cell(Play.Board(popped), web.c, web.r).TrimEnd('p'));
        Assert.DoesNotContain("mBtnWebFull", s.Run("wait 1.5"));

        (int c, int r) rock = Find(cell => cell.Contains("r1"));
        int rocks = Play.Number(lines, "mTxtRocks");
        popped = s.Run("click OnRock", "cell " + rock.c + " " + rock.r, "wait 0.1", "press", "release");
        Assert.Equal(1, Play.Explosions(popped));
        Assert.Equal(rocks - 1, Play.Number(popped, "mTxtRocks"));
        lines = s.Run("wait 1.5");
        Assert.DoesNotContain('r', Play.Cell(Play.Board(lines), rock.c, rock.r));
        Assert.DoesNotContain("mBtnRockFull", lines);

        popped = s.Run("click OnBolt");
        Assert.Equal(5, Play.Explosions(popped));
        Assert.DoesNotContain("mBtnBoltFull", s.Run("wait 1.5"));
    }

    [Fact]
    public void Rules_TierTwoPowerupsReachFurther()
    {
        using PlayerSession s = Play.Start(PlainLevel(), out List<string> lines, owned: new[] { 17, 20 }, pixie: new float[] { 1, 0, 0, 1, 0, 0, 0, 0, 0, 0 });
        Assert.Equal("2", Play.Text(lines, "mSingleVersion"));
        string[][] b = Play.Board(lines);
        (int c, int r) aim = Play.Cells(b).First(p => p.r > 0 && p.c > 0 && Play.Neighbours(p.c, p.r).All(q => Play.Movable(Play.Cell(b, q.c, q.r))));
        List<string> popped = s.Run("click OnSingle", "cell " + aim.c + " " + aim.r, "wait 0.1", "press", "release");
        Assert.Equal(5, Play.Explosions(popped));
        Assert.Equal(15, Play.Number(s.Run("wait 0.5"), "mTxtScoreValue"));
        Assert.Equal(10, Play.Explosions(s.Run("wait 1.5", "click OnBolt")));
    }

    [Fact]
    public void Rules_PixieDustChargesOnlyOwnedPowerups()
    {
        using PlayerSession s = Play.Start(PlainLevel(), out List<string> lines, owned: new[] { 13, 14 });
        s.Run(Play.Swap(Play.Seek(s, ref lines, (t, found) => found.Sum(l => l.Count(p => Play.Cell(t, p.c, p.r).Contains('p'))))));
        lines = s.Run("wait 1");
        float charge = Play.Fill(lines, "mImgSingle") * 4;
        Assert.True(charge >= 1 && charge < 4 && charge == (int)charge, "charge " + charge);
        Assert.Equal(Play.Fill(lines, "mImgSingle"), Play.Fill(lines, "mImgRock"));
        Assert.Equal(0, Play.Fill(lines, "mImgWeb"));
        Assert.Equal(0, Play.Fill(lines, "mImgBolt"));
    }

    [Fact]
    public void Job14_LineOfFourLeavesASpecialThatPopsItsThreeByThree()
    {
        using PlayerSession s = Play.Start(PlainLevel(), out List<string> lines);
        Assert.Equal(0, Play.Explosions(s.Run(Play.DoubleClick(3, 3))));
        lines = s.Run(Play.Swap(Play.Seek(s, ref lines, (t, found) => found.Any(l => l.Count >= 4) ? 1 : 0, 40)));
        string[][] b = Play.Board(lines);
        (int c, int r) special = Play.Cells(b).First(p => Play.Id(b, p.c, p.r) >= 20);
        int around = Play.Cells(b).Count(p => Math.Abs(p.c - special.c) <= 1 && Math.Abs(p.r - special.r) <= 1 && Play.Movable(b[p.r][p.c]));
        int score = Play.Number(lines, "mTxtScoreValue");
        Assert.Equal(around, Play.Explosions(s.Run(Play.DoubleClick(special.c, special.r))));
        Assert.True(Play.Number(s.Run("wait 0.5"), "mTxtScoreValue") >= score + 10 * around);
    }

    [Fact]
    public void Job15_PauseQuitAndRestart()
    {
        using PlayerSession s = Play.Start(3, out List<string> start, timed: true);
        List<string> swapped = s.Run(Play.Swap(Play.FindSwap(Play.Board(start))));
        Assert.NotEqual(Play.Board(start), Play.Board(swapped));

        // The clock stands still while paused.
        List<string> paused = s.Run("click OnPause");
        Assert.Contains("mPaused", paused);
        Assert.Equal(Play.Text(paused, "mTxtTime"), Play.Text(s.Run("wait 3"), "mTxtTime"));
        Assert.DoesNotContain("mPaused", s.Run("key"));
        Assert.Contains("mPaused", s.Run("focus off"));
        Assert.DoesNotContain("mPaused", s.Run("focus on", "key"));

        List<string> dialog = s.Run("click OnExit");
        Assert.Equal(Play.Term("Quit"), Play.Text(dialog, "mTxtTitle"));
        Assert.Contains("menu: MenuHUD", s.Run("click OnCancel"));

        List<string> again = s.Run("click OnRestart", "wait 5");
        Assert.Equal(Play.Board(start), Play.Board(again));
        Assert.Equal("0", Play.Text(again, "mTxtScoreValue"));

        List<string> main = s.Run("click OnExit", "click OnConfirm", "wait 1.5");
        Assert.Contains("menu: MenuMain", main);
        Assert.Contains(main, l => l.StartsWith("analytics: Level Quit"));
    }

    [Fact]
    public void Job17_WinningUpToAnItemsMinLevelUnlocksIt()
    {
        JsonElement item = Play.Items().Where(i => i.GetProperty("minlevel").GetInt32() > 0).OrderBy(i => i.GetProperty("minlevel").GetInt32()).First();
        int n = item.GetProperty("minlevel").GetInt32();
        using PlayerSession s = Play.Start(n, out _);
        Play.PlayUntil(s, n, "MenuResults");
        List<string> note = s.Run("click OnOk");
        Assert.Contains("menu: MenuItemNotification", note);
        Assert.Equal(item.GetProperty("name").GetString(), Play.Text(note, "mTxtName"));
        Assert.Equal(item.GetProperty("icon").GetString() + " 1", Play.Text(note, "mImage"));
        Assert.Contains("menu: MenuMap", s.Run("click OnOk", "wait 1.5"));
        JsonElement saved = Play.Saved(s, "playerData0.dat");
        Assert.Equal(n, saved.GetProperty("mMaxLevel").GetInt32());
        Assert.Equal(-1, saved.GetProperty("mNewUnlock").GetInt32());
    }

    [Fact]
    public void Job18_WinningTheLastLevelShowsTheWinner()
    {
        using PlayerSession s = Play.Start(100, out _);
        Play.PlayUntil(s, 100, "MenuResults", 200);
        Assert.Contains("menu: MenuGameWinner", s.Run("click OnOk", "wait 1"));
        Assert.Contains("menu: MenuMap", s.Run("click OnOk", "wait 1.5"));
    }

    [Fact]
    public void Job22_SmallBehavioursRun()
    {
        using PlayerSession s = new PlayerSession();
        Play.Save(s.SaveFolder, 2, pixie: new float[] { 1, 0, 0, 0, 0, 0, 0, 0, 0, 0 });
        List<string> title = s.Run(Play.ToMain.Take(1).ToArray());
        Assert.NotEqual("system", Play.Text(title, "cursor"));
        Assert.NotEqual(Play.Text(title, "mTopLayer"), Play.Text(s.Run("wait 0.3"), "mTopLayer"));

        s.Run("click OnStart", "wait 1.5", "click OnPlay", "wait 1.5", "click OnLoadLevel 3", "wait 5");
        List<string> hud = s.Run("mouse 300 300");
        Assert.Equal("at -212 -84", Play.Text(hud, "Cursor"));
        Assert.NotEqual(Play.Text(hud, "mBtnSingleFull"), Play.Text(s.Run("wait 0.1"), "mBtnSingleFull"));

        string[][] b = Play.Board(hud);
        List<string> popped = s.Run("click PopSymbols");
        Assert.Equal(Play.Cells(b).Count(p => Play.Movable(b[p.r][p.c])), Play.Explosions(popped));
        Assert.Equal(0, Play.Explosions(s.Run("wait 0.5")));
    }
}
