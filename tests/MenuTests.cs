/*
 * Drives the program through PlayerSession with the commands a user would give, then checks the
 * lines each show prints: "name: value" texts read by Text, "menu: X" lines, and the save files
 * read back as JSON. Most tests write a profile and settings with Save before the first Run, so
 * the program reads them when it starts. Restart then checks that what the program wrote is read
 * again. ToMain and ToMap carry the timed path from the splash to the main menu or the map. Each
 * Run ends with a show, so later commands act on the state earlier ones left in the same session.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using Xunit;

/// <summary>
/// Jobs 1 to 8, 16 and 19 to 21 of JOBS.md, each through the start as a user drives it.
/// </summary>
public class MenuTests
{
    /// <summary>
    /// Returns the last printed line that starts with "Menu", so when several menus are listed the
    /// last one wins. Last throws when no such line exists.
    /// </summary>
    static string Top(List<string> lines) { return lines.Last(l => l.StartsWith("Menu")); }

    [Fact]
    public void Job01_SplashShowsTheGameLogosThenTheTitle()
    {
        using PlayerSession s = new PlayerSession();
        // The first show, with no commands, already has the first logo. "wait 3" reaches the
        // second, and 2.5 seconds more reach the title, 5.5 seconds in all.
        Assert.Equal("Logo1 1", Text(s.Run(), "mLogo"));
        Assert.Equal("Logo2 1", Text(s.Run("wait 3"), "mLogo"));
        Assert.Contains("menu: MenuTitle", s.Run("wait 2.5"));
    }

    [Fact]
    public void Job02_TitleGoesToProfilesWithoutAProfileElseToMain()
    {
        using PlayerSession s = new PlayerSession();
        // A fresh save folder holds no profile, so Start leads to the profiles menu.
        Assert.Equal("MenuProfiles", Top(s.Run("wait 6", "click OnStart")));
        // Creating Bob and backing out to the title gives the second Start a profile, so it now
        // reaches the main menu.
        List<string> main = s.Run("click OnCreate", "set mTxtName Bob", "click OnOk", "click OnBack", "wait 1", "click OnStart", "wait 1.5");
        Assert.Equal("MenuMain", Top(main));
        Assert.Equal("Bob", Text(main, "mName"));
    }

    [Fact]
    public void Job03_CreateAProfileRefusesABlankName()
    {
        using PlayerSession s = new PlayerSession();
        s.Run("wait 6", "click OnStart", "click OnCreate");
        // The name set here is only blank space and must count as blank: the dialog stays on top
        // with its blank error.
        List<string> blank = s.Run("set mTxtName  ", "click OnOk");
        Assert.Equal("MenuEnterName", Top(blank));
        Assert.Contains("mErrBlank", blank);
        // Cancelling puts the slot back to [Empty] and writes no profile file.
        Assert.Equal("[Empty]", Text(s.Run("click OnCancel"), "mTxtName"));
        Assert.False(File.Exists(Path.Combine(s.SaveFolder, "playerData0.dat")));

        List<string> made = s.Run("click OnCreate", "set mTxtName Bob", "click OnOk");
        // A slot reads "name (Level n)" with n one above the saved max level, so a new profile at
        // max level 0 shows Level 1.
        Assert.Equal("Bob (Level 1)", Text(made, "mTxtName"));
        JsonElement saved = Saved(s, "playerData0.dat");
        Assert.Equal("Bob", saved.Str("mProfName"));
        Assert.True(saved.GetProperty("mInUse").GetBoolean());
    }

    [Fact]
    public void Job04_SelectedProfileIsKeptForTheNextStart()
    {
        using PlayerSession s = new PlayerSession();
        // Save rewrites settings.dat on every call, so saving Bob last leaves slot 0 current while
        // Ann sits in slot 1 with max level 3.
        Save(s.SaveFolder, 3, slot: 1, name: "Ann");
        Save(s.SaveFolder, 0);
        s.Run(ToMain.Append("click OnOnProfiles").ToArray());
        // Slot 2 has no file, so it offers Create and no Delete.
        List<string> empty = s.Run("click OnProfileSelected 2");
        Assert.Contains("mBtnCreate", empty);
        Assert.DoesNotContain("mBtnDelete", empty);
        List<string> ann = s.Run("click OnProfileSelected 1");
        // && binds tighter than ||, so only the mBtn lines have mBtnOk taken out. Selecting Ann
        // must turn the markers over and leave Delete as the only other button.
        Assert.Equal(new[] { "Slot0: off", "Slot1: on", "mBtnDelete" }, ann.Where(l => l.StartsWith("Slot0") || l.StartsWith("Slot1") || l.StartsWith("mBtn") && l != "mBtnOk"));
        s.Run("click OnBack", "wait 1");
        // Backing out with a wait saves slot 1 as the current profile.
        Assert.Equal(1, Saved(s, "settings.dat").Int("mCurProfileId"));

        s.Restart();
        List<string> main = s.Run(ToMain);
        // After the restart, Ann's max level 3 shows as Level 4.
        Assert.Equal(new[] { "Ann", "Level 4" }, new[] { "mName", "mLevel" }.Select(n => Text(main, n)));
    }

    [Fact]
    public void Job05_DeleteAProfileOnlyWhenConfirmed()
    {
        using PlayerSession s = new PlayerSession();
        // Bob is saved last, so his slot 0 is current when the profiles menu opens, and Delete
        // acts on it.
        Save(s.SaveFolder, 0, slot: 1, name: "Ann");
        Save(s.SaveFolder, 0);
        s.Run(ToMain.Append("click OnOnProfiles").ToArray());
        // Delete only opens a confirm menu, and Cancel leaves Bob in place.
        Assert.Contains("menu: MenuConfirmDelete", s.Run("click OnDelete"));
        Assert.Equal("Bob (Level 1)", Text(s.Run("click OnCancel"), "mTxtName"));
        List<string> deleted = s.Run("click OnDelete", "click OnOk");
        Assert.Equal("[Empty]", Text(deleted, "mTxtName"));

        // Left for another slot, it stays deleted; the main menu shows with an empty slot chosen.
        s.Run("click OnProfileSelected 1", "click OnBack", "wait 1");
        // The file stays, marked as not in use.
        Assert.False(Saved(s, "playerData0.dat").GetProperty("mInUse").GetBoolean());
        // Choosing the empty slot 3 and backing out must still print no error, because Run fails
        // on any printed error or exception.
        s.Run("click OnOnProfiles", "click OnProfileSelected 3", "click OnBack", "wait 1");
    }

    [Fact]
    public void Job06_MainMenuShowsTheProfileAndLeadsOn()
    {
        using PlayerSession s = new PlayerSession();
        // Bob at max level 4 with 1234 gold.
        Save(s.SaveFolder, 4, gold: 1234);
        string file = Path.Combine(s.SaveFolder, "playerData0.dat");
        // Edits the JSON text so the first two high scores become 1000 and 250. This depends on
        // the serializer writing the array with no spaces.
        File.WriteAllText(file, File.ReadAllText(file).Replace("\"mHighScores\":[0,0", "\"mHighScores\":[1000,250"));
        List<string> main = s.Run(ToMain);
        // The score is the high scores summed, 1000 + 250 = 1,250, grouped like the gold. The
        // level is max level plus one, 5.
        Assert.Equal(new[] { "Bob", "1,250", "1,234", "Level 5" }, new[] { "mName", "mScore", "mGold", "mLevel" }.Select(n => Text(main, n)));
        // Each entry is "button menu": after the click and a 1.5 second wait, the named menu must
        // be the last one listed.
        foreach (string go in new[] { "OnOptions MenuOptions", "OnBack MenuMain", "OnOnProfiles MenuProfiles", "OnBack MenuMain", "OnPlay MenuMap", "OnBack MenuMain" })
            Assert.Equal(go.Split(' ')[1], Top(s.Run("click " + go.Split(' ')[0], "wait 1.5")));
        // Exit must end the process within the 20 seconds RunToExit waits.
        Assert.True(s.RunToExit("click OnExit"));
    }

    [Fact]
    public void Job07_OptionsApplyAtOnceAndAreReadAtTheNextStart()
    {
        using PlayerSession s = new PlayerSession();
        Save(s.SaveFolder, 0);
        s.Run(ToMain.Append("click OnOptions").ToArray());
        // Turning the custom cursor off takes effect at once: the same show reports the system
        // cursor.
        Assert.Equal("system", Text(s.Run("set mCustomCursor off"), "cursor"));
        s.Run("set mSliderMusic 0.3", "set mSliderSounds 0.5", "set mFullscreen off", "set mLanguageDropDown Spanish", "click OnBack", "wait 1");
        JsonElement saved = Saved(s, "settings.dat");
        // The raw JSON texts are compared, so the volumes must be written exactly as 0.3 and 0.5,
        // and Spanish is stored as id 1.
        Assert.Equal("0.3 0.5 false false 1", string.Join(" ", new[] { "mMusic", "mSounds", "mFullscreen", "mCustomCursor", "mLanguageId" }.Select(f => saved.GetProperty(f).GetRawText())));

        s.Restart();
        List<string> options = s.Run(ToMain.Append("click OnOptions").ToArray());
        Assert.Equal(new[] { "0.3", "0.5", "off", "off", "Spanish", "system" },
            new[] { "mSliderMusic", "mSliderSounds", "mFullscreen", "mCustomCursor", "mLanguageDropDown", "cursor" }.Select(n => Text(options, n)));
        // After the restart, the Spanish Term2 shows with its parameter filled with 5, so the
        // saved language is read at start.
        Assert.Contains(Term("Term2", 1).Replace("{[NUM PLAYERS]}", "5"), options);
    }

    [Fact]
    public void Options_LiveChangesApplyOnlyThemselvesAndControlsHoldTheirRange()
    {
        using PlayerSession s = new PlayerSession();
        Save(s.SaveFolder, 2);
        s.Run(ToMain.Append("click OnOptions").ToArray());
        Assert.Equal("system", Text(s.Run("set mCustomCursor off", "set mSliderSounds 0.5", "set mLanguageDropDown Spanish"), "cursor"));
        // Lines is used here instead of Run, because an error line is expected and Run would fail
        // on it.
        List<string> wrong = s.Lines("set mLanguageDropDown French", "set mSliderMusic 1.7");
        // An unknown language is refused and the dropdown stays on Spanish, while a music value of
        // 1.7 is held to 1.
        Assert.Contains("error: set mLanguageDropDown French: no option French on mLanguageDropDown", wrong);
        Assert.Equal(new[] { "Spanish", "1" }, new[] { "mLanguageDropDown", "mSliderMusic" }.Select(n => Text(wrong, n)));

        // The music setting holds through the cross-fades into a level and back.
        float Music(List<string> lines) { return lines.Where(l => l.StartsWith("music: ")).Sum(l => float.Parse(l.Split(' ').Last())); }
        // Music adds the last word of every music line, so however many tracks are mid-fade, their
        // volumes must total the 0.3 set.
        Assert.Equal(0.3f, Music(s.Run("set mSliderMusic 0.3", "click OnBack", "wait 1", "click OnPlay", "wait 1.5", "click OnLoadLevel 3", "wait 2")));
        // Quitting the level through its confirm dialog brings the menus back with the same total.
        Assert.Equal(0.3f, Music(s.Run("click OnExit", "click OnConfirm", "wait 2.5")));
        s.Restart();
        // The settings this session saved must still allow a start that reaches the title.
        Assert.Contains("menu: MenuTitle", s.Run("wait 6"));
    }

    [Fact]
    public void Job08_MapOpensDotsUpToTheMaxLevel()
    {
        using PlayerSession s = new PlayerSession();
        Save(s.SaveFolder, 2);
        List<string> map = s.Run(ToMap);
        // Max level 2 opens dots 1 to 3, one past the max level, and keeps dot 4 closed.
        Assert.Equal(new[] { "mOpen 1", "mOpen 1", "mOpen 1", "mClosed 1" }, new[] { "Dot1", "Dot2", "Dot3", "Dot4" }.Select(n => Text(map, n)));
        // Hovering shows the level header. Leaving clears it, and Text then finds no line and
        // gives null.
        Assert.Equal(Term("Level") + " 4", Text(s.Run("hover Dot4"), "Header"));
        Assert.Null(Text(s.Run("leave Dot4"), "Header"));
        // A closed level plays the error sound and the map stays on top.
        List<string> locked = s.Run("click OnLoadLevel 4");
        Assert.Contains("sound: mError", locked);
        Assert.Equal("MenuMap", Top(locked));
        // Each OnMode click toggles between Timed and Relaxed.
        Assert.Equal(Term("Timed"), Text(s.Run("click OnMode"), "mTxtMode"));
        Assert.Equal(Term("Relaxed"), Text(s.Run("click OnMode"), "mTxtMode"));

        // It scrolls in, then follows the mouse at the top edge.
        float MapY(List<string> lines) { return float.Parse(Text(lines, "Map").Split(' ').Last()); }
        // MapY reads the last word of the Map line. After seven seconds the map has scrolled past
        // 300, and a mouse at y 740 moves it more than 50 lower.
        float y = MapY(s.Run("wait 7"));
        Assert.True(y > 300, "map at " + y);
        Assert.True(MapY(s.Run("mouse 500 740", "wait 1")) < y - 50);

        Assert.Contains("menu: MenuStore", s.Run("click OnStore", "wait 1.5"));
        Assert.Contains("menu: MenuMap", s.Run("click OnMap", "wait 1.5"));
        Assert.Contains("menu: MenuMain", s.Run("click OnBack", "wait 1.5"));
        // Loading level 3 opens the HUD with that level number.
        List<string> hud = s.Run("click OnPlay", "wait 1.5", "click OnLoadLevel 3", "wait 1.5");
        Assert.Equal("MenuHUD", Top(hud));
        Assert.Equal(Term("Level") + " 3", Text(hud, "mTxtLevel"));
    }

    [Fact]
    public void Job16_StoreSellsUnlockedItemsForGold()
    {
        JsonElement[] items = Items();
        using PlayerSession s = new PlayerSession();
        string[] toStore = ToMap.Concat(new[] { "click OnStore", "wait 1.5" }).ToArray();
        // With max level 99 and every item owned, nothing is for sale: the no-items text shows and
        // there is no buy button.
        Save(s.SaveFolder, 99, owned: items.Select(i => i.Int("uuid")).ToArray());
        List<string> none = s.Run(toStore);
        Assert.Contains("mNoItems", none);
        Assert.DoesNotContain("mBtnBuyItems", none);

        // The lowest max level that unlocks two items, and gold for the first one only.
        int max = items.Select(i => i.Int("minlevel")).Where(m => m > 0).OrderBy(m => m).ElementAt(1);
        // Uuids 1 and 13 are taken out because Save marks them owned by default.
        JsonElement[] open = items.Where(i => i.Int("minlevel") <= max && !new[] { 1, 13 }.Contains(i.Int("uuid"))).ToArray();
        // Gold is one short of both prices. For example, prices 100 and 150 give 249: the first
        // buy leaves 149, too little for the second.
        int price = open[0].Int("price"), gold = price + open[1].Int("price") - 1;
        string coins = " " + Term("Gold");
        Save(s.SaveFolder, max, gold: gold);
        s.Restart();
        s.Run(toStore);
        // The dialog opens on the first open item, with its price and the gold suffixed by the
        // Gold term.
        List<string> dialog = s.Run("click OnBuyItems");
        Assert.Equal(new[] { open[0].Str("name"), price + coins, gold + coins }, new[] { "mTitle", "mCost", "mAvailGold" }.Select(n => Text(dialog, n)));
        List<string> bought = s.Run("click OnPurchase");
        Assert.Contains("mPurchased", bought);
        // The first purchase also reports its achievement.
        Assert.Contains("achievement: first item purchased", bought);
        Assert.Equal(gold - price + coins, Text(bought, "mAvailGold"));
        JsonElement saved = Saved(s, "playerData0.dat");
        Assert.Equal(gold - price, saved.Int("mGold"));
        Assert.Contains(open[0].Int("uuid"), saved.GetProperty("mOwnedUuids").EnumerateArray().Select(e => e.GetInt32()));

        // NextPage moves to the second item. Buying it without enough gold opens a dialog, and
        // Confirm returns to the buy dialog.
        Assert.Equal(open[1].Str("name"), Text(s.Run("click NextPage"), "mTitle"));
        Assert.Contains("menu: MenuDialog", s.Run("click OnPurchase"));
        List<string> again = s.Run("click OnConfirm");
        Assert.Contains("menu: MenuBuyDialog", again);

        // Back from the dialog: one card, the item still for sale, unmarked, on every page.
        Assert.Equal(open[1].Str("name"), Text(again, "mTitle"));
        Assert.DoesNotContain("mPurchased", again);
        // Paging on and buying again must still open the refusal dialog.
        Assert.Contains("menu: MenuDialog", s.Run("click NextPage", "click OnPurchase"));
        s.Run("click OnConfirm");
        // Cancelling returns to the store, which still offers buying because an unowned item
        // remains.
        List<string> store = s.Run("click OnCancel", "wait 1.5");
        Assert.Equal("MenuStore", Top(store));
        Assert.Contains("mBtnBuyItems", store);
        Assert.Contains("menu: MenuMap", s.Run("click OnMap", "wait 1.5"));
    }

    [Fact]
    public void Job19_TextsFollowTheLanguageAndTooltipsShowAfterAPause()
    {
        using PlayerSession s = new PlayerSession();
        // Language 1 in settings makes the texts Spanish from the start.
        Save(s.SaveFolder, 2, language: 1);
        s.Run(ToMap);
        Assert.Equal(Term("Level", 1) + " 1", Text(s.Run("hover Dot1"), "Header"));
        // After 0.3 seconds of hovering, no tooltip shows yet.
        List<string> hud = s.Run("click OnLoadLevel 3", "wait 5", "mouse 300 300", "hover mBtnSingle", "wait 0.3");
        Assert.Equal(Term("Level", 1) + " 3", Text(hud, "mTxtLevel"));
        Assert.Null(Text(hud, "Tooltip"));
        // By 0.8 seconds the tooltip shows, and moving the mouse hides it within 0.1 seconds.
        Assert.Equal(Term("Tooltip/Single", 1), Text(s.Run("wait 0.5"), "Tooltip"));
        Assert.Null(Text(s.Run("mouse 400 300", "wait 0.1"), "Tooltip"));
    }

    [Fact]
    public void Job20_I2ExamplesFillTheirParameters()
    {
        using PlayerSession s = new PlayerSession();
        // List Contains needs an equal line, so one line is Term1 with only the winner filled.
        List<string> title = s.Run("wait 6");
        string term1 = Term("Term1").Replace("{[WINNER]}", "Robin");
        Assert.Contains(term1, title);
        Assert.Contains(Term("Term2").Replace("{[NUM PLAYERS]}", "5"), title);
        // The Term1 text also has its colour filled with the red colour term.
        Assert.Equal(term1.Replace("{PLAYER_COLOR}", Term("Color/Red")), Text(title, "Term1"));
    }

    [Fact]
    public void Job21_SavedDataIsReadAndWrittenAsJson()
    {
        using PlayerSession s = new PlayerSession();
        // Slot i gets max level i and 7 gold. The last Save leaves slot 4 current.
        for (int slot = 0; slot < 5; slot++)
            Save(s.SaveFolder, slot, slot: slot, name: "P" + slot, gold: 7);
        List<string> profiles = s.Run(ToMain.Append("click OnOnProfiles").ToArray());
        // The slots list in order with levels 1 to 5.
        Assert.Equal(Enumerable.Range(0, 5).Select(i => "mTxtName: P" + i + " (Level " + (i + 1) + ")"), profiles.Where(l => l.StartsWith("mTxtName")));
        Assert.Contains("Slot4: on", profiles);

        // Slot 3 is deleted and remade as Zed.
        s.Run("click OnProfileSelected 3", "click OnDelete", "click OnOk", "click OnCreate", "set mTxtName Zed", "click OnOk", "click OnBack", "wait 1");
        JsonElement saved = Saved(s, "playerData3.dat");
        // A new profile starts with no gold, max level 0 and 200 high score places.
        Assert.Equal(new object[] { "Zed", 0, 0, 200 }, new object[] { saved.Str("mProfName"), saved.Int("mGold"), saved.Int("mMaxLevel"), saved.GetProperty("mHighScores").GetArrayLength() });
        Assert.Equal(3, Saved(s, "settings.dat").Int("mCurProfileId"));
        // The other slots keep their data.
        Assert.Equal(7, Saved(s, "playerData2.dat").Int("mGold"));
    }
}
