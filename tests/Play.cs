using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.RegularExpressions;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// What the tests read and do as a user would: the level data, save files written before a start,
/// the board and texts of a show, and a search for a swap that makes the lines wanted.
/// </summary>
public static class Play
{
    public static readonly string[] ToMain = { "wait 6", "click OnStart", "wait 1.5" };

    public static JsonElement Json(string resource)
    {
        return JsonDocument.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", resource + ".json"))).RootElement;
    }

    public static JsonElement Level(int n) { return Json("Levels/Level" + n); }

    public static JsonElement[] Items() { return Json("Databases/Powerups").EnumerateArray().ToArray(); }

    /// <summary>A term of the terms file in language 0 (English) or 1 (Spanish).</summary>
    public static string Term(string term, int language = 0)
    {
        return File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Resources/Localization/Terms.txt")).Select(l => l.Split('\t')).First(w => w[0] == term)[language + 1];
    }

    /// <summary>A layout of level n ("Tiles", "Symbols", "GoldTiles", "RockTiles"), [row][col].</summary>
    public static string[][] Layout(int n, string field)
    {
        return Level(n).GetProperty(field).GetString().Replace("\r", "").Replace(" ", "").Split('\n').Select(r => r.Split(',')).ToArray();
    }

    public static int Count(int n, string field, string value) { return Layout(n, field).Sum(r => r.Count(v => v == value)); }

    /// <summary>The level's objectives: qty, sym, gold tiles, rocks, gold skulls.</summary>
    public static int[] Objectives(int n) { return Level(n).GetProperty("Objectives").GetString().Split(',').Select(int.Parse).ToArray(); }

    public static int FindLevel(Func<int, bool> fits) { return Enumerable.Range(1, 100).First(fits); }

    public static void Save(string folder, int maxLevel, bool timed = false, int gold = 0, int[] owned = null, float[] pixie = null, int slot = 0, string name = "Bob", int language = 0)
    {
        File.WriteAllText(Path.Combine(folder, "playerData" + slot + ".dat"), JsonSerializer.Serialize(new
        {
            mProfName = name, mMaxLevel = maxLevel, mInUse = true, mScore = 0, mGold = gold, mTimeMode = timed,
            mOwnedUuids = owned ?? new[] { 1, 13 }, mPixieDustValue = pixie ?? new float[10], mNewUnlock = -1, mHighScores = new int[200]
        }));
        File.WriteAllText(Path.Combine(folder, "settings.dat"), JsonSerializer.Serialize(new
        {
            mMusic = 0.8f, mSounds = 0.8f, mFullscreen = true, mCustomCursor = true, mCurProfileId = slot, mLanguageId = language
        }));
    }

    public static JsonElement Saved(PlayerSession s, string file)
    {
        return JsonDocument.Parse(File.ReadAllText(Path.Combine(s.SaveFolder, file))).RootElement;
    }

    /// <summary>A session with a profile at level n - 1 (so n is the current dot), playing level n after Ready/Start.</summary>
    public static PlayerSession Start(int n, out List<string> shown, bool timed = false, int[] owned = null, float[] pixie = null, int gold = 0, int maxLevel = -1)
    {
        PlayerSession s = new PlayerSession();
        Save(s.SaveFolder, maxLevel < 0 ? n - 1 : maxLevel, timed, gold, owned, pixie);
        string[] tutorial = n == 1 ? new[] { "click OnTutorialPage1", "click OnTutorialPage3" }
            : n == 2 ? new[] { "click OnTutorialPage2", "click OnTutorialPage4", "click OnTutorialPage5" } : new string[0];
        shown = s.Run(ToMain.Concat(new[] { "click OnPlay", "wait 1.5", "click OnLoadLevel " + n, "wait 1.5" }).Concat(tutorial).Append("wait 3.5").ToArray());
        return s;
    }

    /// <summary>The value of the first "name: value" (a text comes before its place), or null.</summary>
    public static string Text(List<string> lines, string name)
    {
        return lines.FirstOrDefault(l => l.StartsWith(name + ": "))?.Substring(name.Length + 2);
    }

    public static int Number(List<string> lines, string name) { return int.Parse(Text(lines, name).Replace(",", "")); }

    /// <summary>An image's fill, from "name: sprite fill".</summary>
    public static float Fill(List<string> lines, string name) { return float.Parse(Text(lines, name).Split(' ').Last()); }

    public static int Explosions(List<string> lines) { return Text(lines, "explosions") == null ? 0 : int.Parse(Text(lines, "explosions")); }

    static readonly Regex mRow = new Regex(@"^( +(\d+|\.|-)(g|r1|r2|w|p)*)+$");
    static readonly Regex mCell = new Regex(@"(\d+|\.|-)(g|r1|r2|w|p)*");

    /// <summary>The board of a show, [row][col]: each cell as shown, such as "3", "12gp", "4r2", "." or "-".</summary>
    public static string[][] Board(List<string> lines)
    {
        return lines.Where(l => mRow.IsMatch(l)).Select(l => mCell.Matches(l).Select(m => m.Value).ToArray()).ToArray();
    }

    public static string Cell(string[][] b, int c, int r)
    {
        return r >= 0 && r < b.Length && c >= 0 && c < b[r].Length ? b[r][c] : ".";
    }

    /// <summary>The symbol id of a cell, -1 for a gap, an empty tile or outside.</summary>
    public static int Id(string cell) { return char.IsDigit(cell[0]) ? int.Parse(Regex.Match(cell, @"^\d+").Value) : -1; }

    public static int Id(string[][] b, int c, int r) { return Id(Cell(b, c, r)); }

    /// <summary>A symbol that the pointer can drag: no rock, no web.</summary>
    public static bool Movable(string cell) { return Id(cell) >= 0 && !cell.Contains('r') && !cell.Contains('w'); }

    public static IEnumerable<(int c, int r)> Cells(string[][] b)
    {
        return b.SelectMany((row, r) => row.Select((cell, c) => (c, r)));
    }

    public static (int c, int r)[] Neighbours(int c, int r) { return new[] { (c, r - 1), (c, r + 1), (c - 1, r), (c + 1, r) }; }

    /// <summary>The id that can make a line at this cell (a symbol below 19 on a tile without rock), or -1.</summary>
    static int MatchId(string[][] b, int c, int r)
    {
        string cell = Cell(b, c, r);
        return Id(cell) < 19 && !cell.Contains('r') ? Id(cell) : -1;
    }

    /// <summary>The runs of 3 or more through (c, r).</summary>
    public static List<List<(int c, int r)>> Lines(string[][] b, int c, int r)
    {
        List<List<(int c, int r)>> lines = new List<List<(int c, int r)>>();
        int id = MatchId(b, c, r);
        foreach ((int dc, int dr) in new[] { (1, 0), (0, 1) })
        {
            int from = 0, to = 0;
            while (id >= 0 && MatchId(b, c - dc * (from + 1), r - dr * (from + 1)) == id) from++;
            while (id >= 0 && MatchId(b, c + dc * (to + 1), r + dr * (to + 1)) == id) to++;
            if (id >= 0 && from + to >= 2)
                lines.Add(Enumerable.Range(-from, from + to + 1).Select(k => (c + dc * k, r + dr * k)).ToList());
        }
        return lines;
    }

    /// <summary>
    /// The swap (c, r, c2, r2) of two movable neighbours, whose lines after it weigh most; weight
    /// 0 (or no line, by default) rules a swap out. Null when none is left.
    /// </summary>
    public static int[] FindSwap(string[][] b, Func<List<List<(int c, int r)>>, int> weight = null)
    {
        weight = weight ?? (lines => lines.Count);
        int[] best = null;
        int most = 0;
        foreach ((int c, int r) in Cells(b))
        {
            foreach ((int c2, int r2) in new[] { (c + 1, r), (c, r + 1) })
            {
                string a = Cell(b, c, r), z = Cell(b, c2, r2);
                if (!Movable(a) || !Movable(z) || Id(a) == Id(z))
                    continue;
                string[][] t = b.Select(row => (string[])row.Clone()).ToArray();
                t[r][c] = z;
                t[r2][c2] = a;
                int w = weight(Lines(t, c, r).Concat(Lines(t, c2, r2)).ToList());
                if (w > most)
                {
                    most = w;
                    best = new[] { c, r, c2, r2 };
                }
            }
        }
        return best;
    }

    /// <summary>The drag of one symbol onto its neighbour, until the board is at rest again.</summary>
    public static string[] Swap(int[] s, string rest = "wait 1.5")
    {
        return new[] { "cell " + s[0] + " " + s[1], "press", "cell " + s[2] + " " + s[3], "wait 0.2", "release", rest };
    }

    /// <summary>Both clicks of a double-click on a cell.</summary>
    public static string[] DoubleClick(int c, int r) { return new[] { "cell " + c + " " + r, "press", "release", "press", "release" }; }

    /// <summary>
    /// Swaps (the heaviest first; specials double-clicked when no swap is left) until the menu
    /// comes up. The weight by default favours the level's objectives.
    /// </summary>
    public static List<string> PlayUntil(PlayerSession s, int level, string menu, int tries = 150)
    {
        int[] goal = Objectives(level);
        List<string> lines = s.Run(), all = new List<string>(lines);
        for (int i = 0; i < tries && !all.Contains("menu: " + menu); i++)
        {
            string[][] b = Board(lines);
            int[] swap = FindSwap(b, found => found.Sum(line => line.Sum(p => 1
                + (goal[0] > 0 && Id(b, p.c, p.r) == goal[1] ? 4 : 0) + (Cell(b, p.c, p.r).Contains('g') ? 4 : 0)
                + 4 * Neighbours(p.c, p.r).Count(n => Cell(b, n.c, n.r).Contains('r')))));
            (int c, int r) special = Cells(b).Where(p => Id(b, p.c, p.r) >= 20).DefaultIfEmpty((-1, -1)).Last();
            lines = s.Run(swap != null ? Swap(swap) : special.c >= 0 ? DoubleClick(special.c, special.r).Append("wait 1.5").ToArray() : new[] { "wait 1" });
            all.AddRange(lines);
        }
        Assert.Contains("menu: " + menu, all);
        return all;
    }
}
