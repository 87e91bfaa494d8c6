global using static Play;
global using Pos = (int c, int r);
global using Line = System.Collections.Generic.List<(int c, int r)>;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.RegularExpressions;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// What the tests read and do: the data beside the program, save files written before a start,
/// the texts and board of a show, and a search for a swap that makes the lines wanted.
/// </summary>
public static class Play
{
    public static readonly string[] ToMain = { "wait 6", "click OnStart", "wait 1.5" };
    public static readonly string[] ToMap = ToMain.Concat(new[] { "click OnPlay", "wait 1.5" }).ToArray();

    public static JsonElement Json(string resource)
    {
        return JsonDocument.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", resource + ".json"))).RootElement;
    }

    public static int Int(this JsonElement e, string name) { return e.GetProperty(name).GetInt32(); }

    public static string Str(this JsonElement e, string name) { return e.GetProperty(name).GetString(); }

    public static JsonElement[] Items() { return Json("Databases/Powerups").EnumerateArray().ToArray(); }

    /// <summary>A term of the terms file, in English (0) or Spanish (1).</summary>
    public static string Term(string term, int language = 0)
    {
        return File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Resources/Localization/Terms.txt")).Select(l => l.Split('\t')).First(w => w[0] == term)[language + 1];
    }

    /// <summary>A layout of level n ("Tiles", "Symbols", "GoldTiles", "RockTiles"), [row][col].</summary>
    public static string[][] Layout(int n, string field)
    {
        return Json("Levels/Level" + n).Str(field).Replace("\r", "").Replace(" ", "").Split('\n').Select(r => r.Split(',')).ToArray();
    }

    public static int Count(int n, string field, string value) { return Layout(n, field).Sum(r => r.Count(v => v == value)); }

    public static int[] Numbers(int n, string field) { return Json("Levels/Level" + n).Str(field).Split(',').Select(int.Parse).ToArray(); }

    /// <summary>The level's objectives: qty, sym, gold tiles, rocks, gold skulls.</summary>
    public static int[] Objectives(int n) { return Numbers(n, "Objectives"); }

    public static int FindLevel(Func<int, bool> fits) { return Enumerable.Range(1, 100).First(fits); }

    /// <summary>The first level after the tutorials with no gap, web, rock or fixed symbol.</summary>
    public static int PlainLevel()
    {
        return FindLevel(n => n > 2 && new[] { ("Tiles", "1"), ("RockTiles", "0"), ("Symbols", "0") }.All(f => Count(n, f.Item1, f.Item2) == Layout(n, "Tiles").Sum(r => r.Length)));
    }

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

    /// <summary>A session playing level n (the profile's max level by default) after Ready/Start.</summary>
    public static PlayerSession Start(int n, out List<string> shown, bool timed = false, int[] owned = null, float[] pixie = null, int gold = 0, int maxLevel = -1)
    {
        PlayerSession s = new PlayerSession();
        Save(s.SaveFolder, maxLevel < 0 ? n - 1 : maxLevel, timed, gold, owned, pixie);
        string[] tutorial = n == 1 ? new[] { "click OnTutorialPage1", "click OnTutorialPage3" }
            : n == 2 ? new[] { "click OnTutorialPage2", "click OnTutorialPage4", "click OnTutorialPage5" } : new string[0];
        shown = s.Run(ToMap.Concat(new[] { "click OnLoadLevel " + n, "wait 1.5" }).Concat(tutorial).Append("wait 3.5").ToArray());
        return s;
    }

    /// <summary>The first "name: value" (a text comes before its place), or null.</summary>
    public static string Text(List<string> lines, string name)
    {
        return lines.FirstOrDefault(l => l.StartsWith(name + ": "))?.Substring(name.Length + 2);
    }

    public static int Number(List<string> lines, string name) { return int.Parse(Text(lines, name).Replace(",", "")); }

    /// <summary>An image's fill, from "name: sprite fill".</summary>
    public static float Fill(List<string> lines, string name) { return float.Parse(Text(lines, name).Split(' ').Last()); }

    public static int Explosions(List<string> lines) { return int.Parse(Text(lines, "explosions") ?? "0"); }

    static readonly Regex mRow = new Regex(@"^( +(\d+|\.|-)(g|r1|r2|w|p)*)+$");
    static readonly Regex mCell = new Regex(@"(\d+|\.|-)(g|r1|r2|w|p)*");

    /// <summary>The board of a show, [row][col], each cell as shown: "3", "12gp", "4r2", "." or "-".</summary>
    public static string[][] Board(List<string> lines)
    {
        return lines.Where(l => mRow.IsMatch(l)).Select(l => mCell.Matches(l).Select(m => m.Value).ToArray()).ToArray();
    }

    public static string Cell(string[][] b, Pos p) { return p.r >= 0 && p.r < b.Length && p.c >= 0 && p.c < b[p.r].Length ? b[p.r][p.c] : "."; }

    /// <summary>The symbol id of a cell, -1 for a gap, an empty tile or outside.</summary>
    public static int Id(string cell) { return char.IsDigit(cell[0]) ? int.Parse(Regex.Match(cell, @"^\d+").Value) : -1; }

    public static int Id(string[][] b, Pos p) { return Id(Cell(b, p)); }

    public static int[] Ids(string[][] b, IEnumerable<Pos> cells) { return cells.Select(p => Id(b, p)).ToArray(); }

    /// <summary>A symbol that the pointer can drag: no rock, no web.</summary>
    public static bool Movable(string cell) { return Id(cell) >= 0 && !cell.Contains('r') && !cell.Contains('w'); }

    public static IEnumerable<Pos> Cells(string[][] b) { return b.SelectMany((row, r) => row.Select((cell, c) => (c, r))); }

    public static Pos Find(string[][] b, Func<string, bool> fits) { return Cells(b).First(p => fits(Cell(b, p))); }

    public static int Marks(string[][] b, string mark) { return Cells(b).Count(p => Cell(b, p).Contains(mark)); }

    public static Pos[] Neighbours(Pos p) { return new[] { (p.c, p.r - 1), (p.c, p.r + 1), (p.c - 1, p.r), (p.c + 1, p.r) }; }

    /// <summary>The cells of a column above a row.</summary>
    public static IEnumerable<Pos> Above(Pos p, int from = 0) { return Enumerable.Range(from, p.r).Select(r => (p.c, r)); }

    /// <summary>The id that can make a line here (below 19, no rock), or -1.</summary>
    static int MatchId(string[][] b, Pos p) { return Id(b, p) < 19 && !Cell(b, p).Contains('r') ? Id(b, p) : -1; }

    /// <summary>The runs of 3 or more through p.</summary>
    public static IEnumerable<Line> Lines(string[][] b, Pos p)
    {
        int id = MatchId(b, p);
        foreach ((int dc, int dr) in new[] { (1, 0), (0, 1) })
        {
            int from = 0, to = 0;
            while (id >= 0 && MatchId(b, (p.c - dc * (from + 1), p.r - dr * (from + 1))) == id) from++;
            while (id >= 0 && MatchId(b, (p.c + dc * (to + 1), p.r + dr * (to + 1))) == id) to++;
            if (id >= 0 && from + to >= 2)
                yield return Enumerable.Range(-from, from + to + 1).Select(k => (p.c + dc * k, p.r + dr * k)).ToList();
        }
    }

    /// <summary>The board after the swap (c, r, c2, r2); gold stays with the tile.</summary>
    public static string[][] Swapped(string[][] b, int[] s)
    {
        string[][] t = b.Select(row => (string[])row.Clone()).ToArray();
        string a = b[s[1]][s[0]], z = b[s[3]][s[2]];
        t[s[1]][s[0]] = Id(z) + (a.Contains('g') ? "g" : "") + (z.Contains('p') ? "p" : "");
        t[s[3]][s[2]] = Id(a) + (z.Contains('g') ? "g" : "") + (a.Contains('p') ? "p" : "");
        return t;
    }

    /// <summary>The board after p pops and the column above falls by one (its new top unknown).</summary>
    public static string[][] Popped(string[][] b, Pos p)
    {
        string[][] t = b.Select(row => (string[])row.Clone()).ToArray();
        for (int r = p.r; r >= 0; r--)
            t[r][p.c] = r > 0 ? Id(b, (p.c, r - 1)) + "" : "-";
        return t;
    }

    /// <summary>The lines that the swap makes.</summary>
    public static List<Line> Lines(string[][] b, int[] s)
    {
        string[][] t = Swapped(b, s);
        return Lines(t, (s[0], s[1])).Concat(Lines(t, (s[2], s[3]))).ToList();
    }

    /// <summary>A swap's weight from the board after it and its lines; 0 rules it out.</summary>
    public delegate int Weight(string[][] swapped, List<Line> lines);

    /// <summary>The swap of movable neighbours that weighs most (by default: most lines), or null.</summary>
    public static int[] FindSwap(string[][] b, Weight weight = null)
    {
        int[] best = null;
        int most = 0;
        foreach ((int c, int r) in Cells(b))
        {
            foreach (int[] s in new[] { new[] { c, r, c + 1, r }, new[] { c, r, c, r + 1 } })
            {
                string a = Cell(b, (c, r)), z = Cell(b, (s[2], s[3]));
                int w = !Movable(a) || !Movable(z) || Id(a) == Id(z) ? 0 : weight == null ? Lines(b, s).Count : weight(Swapped(b, s), Lines(b, s));
                if (w > most)
                    (most, best) = (w, s);
            }
        }
        return best;
    }

    /// <summary>The weight of the line cells that fit.</summary>
    public static Weight Counting(Func<string[][], Pos, bool> fits) { return (t, lines) => lines.Sum(l => l.Count(p => fits(t, p))); }

    /// <summary>Makes other swaps until the board offers one that weighs; lines keep the last show.</summary>
    public static int[] Seek(PlayerSession s, ref List<string> lines, Weight weight, int tries = 20)
    {
        for (int i = 0; i < tries; i++)
        {
            int[] found = FindSwap(Board(lines), weight);
            if (found != null)
                return found;
            lines = s.Run(Swap(FindSwap(Board(lines), (t, l) => l.Count > 0 && weight(t, l) == 0 ? 1 : 0)));
        }
        throw new Exception("no such swap in " + tries + " tries");
    }

    public static string Aim(Pos p) { return "cell " + p.c + " " + p.r; }

    /// <summary>The press on a cell and the drag onto the other, held.</summary>
    public static string[] Drag(int[] s, string hold = "wait 0.2") { return new[] { Aim((s[0], s[1])), "press", Aim((s[2], s[3])), hold }; }

    /// <summary>The whole drag, until the board is at rest again.</summary>
    public static string[] Swap(int[] s) { return Drag(s).Concat(new[] { "release", "wait 1.5" }).ToArray(); }

    public static string[] DoubleClick(Pos p) { return new[] { Aim(p), "press", "release", "press", "release" }; }

    /// <summary>
    /// Swaps for the level's objectives (or double-clicks a special) until the menu comes up;
    /// returns the last command's lines.
    /// </summary>
    public static List<string> PlayUntil(PlayerSession s, int level, string menu, int tries = 150)
    {
        int[] goal = Objectives(level);
        List<string> lines = s.Run();
        for (int i = 0; i < tries && !lines.Contains("menu: " + menu); i++)
        {
            // The level goes on only while an objective is left.
            Assert.Contains(new[] { "mTxtSymbols", "mTxtGoldTiles", "mTxtRocks", "mTxtGoldSkulls" }, n => Text(lines, n) != null && int.Parse(Text(lines, n)) > 0);
            string[][] b = Board(lines);
            int[] swap = FindSwap(b, (t, found) => found.Sum(l => l.Sum(p => 1 + (goal[0] > 0 && Id(t, p) == goal[1] || Cell(t, p).Contains('g') ? 4 : 0)
                + 4 * Neighbours(p).Count(n => Cell(t, n).Contains('r')))));
            Pos special = Cells(b).Where(p => Id(b, p) >= 20).DefaultIfEmpty((-1, -1)).Last();
            lines = s.Run(swap != null ? Swap(swap) : special.c >= 0 ? DoubleClick(special).Append("wait 1.5").ToArray() : new[] { "wait 1" });
        }
        Assert.Contains("menu: " + menu, lines);
        return lines;
    }
}
