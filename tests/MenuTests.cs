using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using Xunit;

/// <summary>
/// Jobs 1 to 8, 16 and 19 to 22 of JOBS.md, each through the start as a user drives it.
/// </summary>
public class MenuTests
{
    [Fact]
    public void Job01_SplashShowsTheGameLogosThenTheTitle()
    {
        using PlayerSession s = new PlayerSession();
        Assert.Equal("Logo1 1", Play.Text(s.Run("wait 1"), "mLogo"));
        Assert.Equal("Logo2 1", Play.Text(s.Run("wait 2"), "mLogo"));
        Assert.Contains("menu: MenuTitle", s.Run("wait 2.5"));
    }

    [Fact]
    public void Job02_TitleGoesToProfilesWithoutAProfileElseToMain()
    {
        using PlayerSession s = new PlayerSession();
        Assert.Equal("MenuProfiles", s.Run("wait 6", "click OnStart").Last(l => l.StartsWith("Menu")));
        List<string> main = s.Run("click OnCreate", "set mTxtName Bob", "click OnOk", "click OnBack", "wait 1", "click OnStart", "wait 1.5");
        Assert.Contains("menu: MenuMain", main);
        Assert.Equal("Bob", Play.Text(main, "mName"));
    }

    [Fact]
    public void Job03_CreateAProfileRefusesABlankName()
    {
        using PlayerSession s = new PlayerSession();
        string file = Path.Combine(s.SaveFolder, "playerData0.dat");
        s.Run("wait 6", "click OnStart", "click OnCreate");
        List<string> blank = s.Run("set mTxtName  ", "click OnOk");
        Assert.Equal("MenuEnterName", blank.Last(l => l.StartsWith("Menu")));
        Assert.Contains("mErrBlank", blank);
        Assert.Equal("[Empty]", Play.Text(s.Run("click OnCancel"), "mTxtName"));
        Assert.False(File.Exists(file));

        List<string> made = s.Run("click OnCreate", "set mTxtName Bob", "click OnOk");
        Assert.Contains("mTxtName: Bob (Level 1)", made);
        Assert.Contains("mBtnDelete", made);
        JsonElement saved = Play.Saved(s, "playerData0.dat");
        Assert.Equal("Bob", saved.GetProperty("mProfName").GetString());
        Assert.True(saved.GetProperty("mInUse").GetBoolean());
    }

    [Fact]
    public void Job04_SelectedProfileIsKeptForTheNextStart()
    {
        string folder;
        using (PlayerSession s = new PlayerSession())
        {
            folder = s.SaveFolder;
            Play.Save(folder, 3, slot: 1, name: "Ann");
            Play.Save(folder, 0);
            s.Run(Play.ToMain.Append("click OnOnProfiles").ToArray());
            List<string> empty = s.Run("click OnProfileSelected 2");
            Assert.Contains("mBtnCreate", empty);
            Assert.DoesNotContain("mBtnDelete", empty);
            List<string> ann = s.Run("click OnProfileSelected 1");
            Assert.Contains("Slot1: on", ann);
            Assert.Contains("Slot0: off", ann);
            Assert.Contains("mBtnDelete", ann);
            s.Run("click OnBack", "wait 1");
            Assert.Equal(1, Play.Saved(s, "settings.dat").GetProperty("mCurProfileId").GetInt32());
        }
        using (PlayerSession s = new PlayerSession(folder))
        {
            List<string> main = s.Run(Play.ToMain);
            Assert.Equal("Ann", Play.Text(main, "mName"));
            Assert.Equal("Level 4", Play.Text(main, "mLevel"));
        }
    }

    [Fact]
    public void Job05_DeleteAProfileOnlyWhenConfirmed()
    {
        using PlayerSession s = new PlayerSession();
        Play.Save(s.SaveFolder, 0);
        s.Run(Play.ToMain.Append("click OnOnProfiles").ToArray());
        Assert.Contains("menu: MenuConfirmDelete", s.Run("click OnDelete"));
        Assert.Equal("Bob (Level 1)", Play.Text(s.Run("click OnCancel"), "mTxtName"));
        List<string> deleted = s.Run("click OnDelete", "click OnOk");
        Assert.Equal("[Empty]", Play.Text(deleted, "mTxtName"));
        Assert.Contains("mBtnCreate", deleted);
        s.Run("click OnBack", "wait 1");
        Assert.False(Play.Saved(s, "playerData0.dat").GetProperty("mInUse").GetBoolean());
    }

    [Fact]
    public void Job06_MainMenuShowsTheProfileAndLeadsOn()
    {
        using PlayerSession s = new PlayerSession();
        Play.Save(s.SaveFolder, 4, gold: 1234);
        string file = Path.Combine(s.SaveFolder, "playerData0.dat");
        File.WriteAllText(file, File.ReadAllText(file).Replace("\"mHighScores\":[0,0", "\"mHighScores\":[1000,250"));
        List<string> main = s.Run(Play.ToMain);
        Assert.Equal(new[] { "Bob", "1,250", "1,234", "Level 5" }, new[] { "mName", "mScore", "mGold", "mLevel" }.Select(n => Play.Text(main, n)));
        Assert.Contains("menu: MenuOptions", s.Run("click OnOptions"));
        Assert.Contains("menu: MenuMain", s.Run("click OnBack", "wait 1"));
        Assert.Contains("menu: MenuProfiles", s.Run("click OnOnProfiles"));
        Assert.Contains("menu: MenuMain", s.Run("click OnBack", "wait 1"));
        Assert.Contains("menu: MenuMap", s.Run("click OnPlay", "wait 1.5"));
        s.Run("click OnBack", "wait 1.5");
        Assert.True(s.RunToExit("click OnExit"));
    }

    [Fact]
    public void Job07_OptionsApplyAtOnceAndAreReadAtTheNextStart()
    {
        string folder;
        using (PlayerSession s = new PlayerSession())
        {
            folder = s.SaveFolder;
            Play.Save(folder, 0);
            s.Run(Play.ToMain.Append("click OnOptions").ToArray());
            Assert.Contains("cursor: system", s.Run("set mCustomCursor off"));
            s.Run("set mSliderMusic 0.3", "set mSliderSounds 0.5", "set mFullscreen off", "set mLanguageDropDown Spanish", "click OnBack", "wait 1");
            JsonElement saved = Play.Saved(s, "settings.dat");
            Assert.Equal(0.3f, saved.GetProperty("mMusic").GetSingle());
            Assert.Equal(0.5f, saved.GetProperty("mSounds").GetSingle());
            Assert.False(saved.GetProperty("mFullscreen").GetBoolean());
            Assert.False(saved.GetProperty("mCustomCursor").GetBoolean());
            Assert.Equal(1, saved.GetProperty("mLanguageId").GetInt32());
        }
        using (PlayerSession s = new PlayerSession(folder))
        {
            List<string> options = s.Run(Play.ToMain.Append("click OnOptions").ToArray());
            Assert.Equal(new[] { "0.3", "0.5", "off", "off", "Spanish", "system" },
                new[] { "mSliderMusic", "mSliderSounds", "mFullscreen", "mCustomCursor", "mLanguageDropDown", "cursor" }.Select(n => Play.Text(options, n)));
            Assert.Contains(Play.Term("Term2", 1).Replace("{[NUM PLAYERS]}", "5"), options);
        }
    }

    [Fact]
    public void Job08_MapOpensDotsUpToTheMaxLevel()
    {
        using PlayerSession s = new PlayerSession();
        Play.Save(s.SaveFolder, 2);
        List<string> map = s.Run(Play.ToMain.Append("click OnPlay").Append("wait 1.5").ToArray());
        Assert.Equal(new[] { "mOpen 1", "mOpen 1", "mOpen 1", "mClosed 1" }, new[] { "Dot1", "Dot2", "Dot3", "Dot4" }.Select(n => Play.Text(map, n)));
        Assert.Equal(Play.Term("Level") + " 4", Play.Text(s.Run("hover Dot4"), "Header"));
        Assert.Null(Play.Text(s.Run("leave Dot4"), "Header"));
        List<string> locked = s.Run("click OnLoadLevel 4");
        Assert.Contains("sound: mError", locked);
        Assert.Equal("MenuMap", locked.Last(l => l.StartsWith("Menu")));
        Assert.Equal(Play.Term("Timed"), Play.Text(s.Run("click OnMode"), "mTxtMode"));
        Assert.Equal(Play.Term("Relaxed"), Play.Text(s.Run("click OnMode"), "mTxtMode"));

        // It scrolls in, then follows the mouse at the top edge.
        float y = MapY(s.Run("wait 7"));
        Assert.True(y > 300, "map at " + y);
        Assert.True(MapY(s.Run("mouse 500 740", "wait 1")) < y - 50);

        Assert.Contains("menu: MenuStore", s.Run("click OnStore", "wait 1.5"));
        Assert.Contains("menu: MenuMap", s.Run("click OnMap", "wait 1.5"));
        Assert.Contains("menu: MenuMain", s.Run("click OnBack", "wait 1.5"));
        List<string> hud = s.Run("click OnPlay", "wait 1.5", "click OnLoadLevel 3", "wait 1.5");
        Assert.Contains("menu: MenuHUD", hud);
        Assert.Equal(Play.Term("Level") + " 3", Play.Text(hud, "mTxtLevel"));
    }

    static float MapY(List<string> lines) { return float.Parse(Play.Text(lines, "Map").Split(' ').Last()); }

    [Fact]
    public void Job16_StoreSellsUnlockedItemsForGold()
    {
        JsonElement[] items = Play.Items();
        using (PlayerSession s = new PlayerSession())
        {
            Play.Save(s.SaveFolder, 99, owned: items.Select(i => i.GetProperty("uuid").GetInt32()).ToArray());
            List<string> none = s.Run(Play.ToMain.Concat(new[] { "click OnPlay", "wait 1.5", "click OnStore", "wait 1.5" }).ToArray());
            Assert.Contains("mNoItems", none);
            Assert.DoesNotContain("mBtnBuyItems", none);
        }
        using (PlayerSession s = new PlayerSession())
        {
            // The lowest max level that unlocks two items, and gold for the first one only.
            int max = items.Select(i => i.GetProperty("minlevel").GetInt32()).Where(m => m > 0).OrderBy(m => m).ElementAt(1);
            JsonElement[] open = items.Where(i => i.GetProperty("minlevel").GetInt32() <= max && !new[] { 1, 13 }.Contains(i.GetProperty("uuid").GetInt32())).ToArray();
            int price = open[0].GetProperty("price").GetInt32(), gold = price + open[1].GetProperty("price").GetInt32() - 1;
            string coins = " " + Play.Term("Gold");
            Play.Save(s.SaveFolder, max, gold: gold);
            s.Run(Play.ToMain.Concat(new[] { "click OnPlay", "wait 1.5", "click OnStore", "wait 1.5" }).ToArray());
            List<string> dialog = s.Run("click OnBuyItems");
            Assert.Equal(new[] { open[0].GetProperty("name").GetString(), price + coins, gold + coins },
                new[] { "mTitle", "mCost", "mAvailGold" }.Select(n => Play.Text(dialog, n)));
            List<string> bought = s.Run("click OnPurchase");
            Assert.Contains("mPurchased", bought);
            Assert.Contains("achievement: first item purchased", bought);
            Assert.Equal(gold - price + coins, Play.Text(bought, "mAvailGold"));
            JsonElement saved = Play.Saved(s, "playerData0.dat");
            Assert.Equal(gold - price, saved.GetProperty("mGold").GetInt32());
            Assert.Contains(open[0].GetProperty("uuid").GetInt32(), saved.GetProperty("mOwnedUuids").EnumerateArray().Select(e => e.GetInt32()));

            Assert.Equal(open[1].GetProperty("name").GetString(), Play.Text(s.Run("click NextPage"), "mTitle"));
            Assert.Contains("menu: MenuDialog", s.Run("click OnPurchase"));
            Assert.Contains("menu: MenuBuyDialog", s.Run("click OnConfirm"));
            List<string> store = s.Run("click OnCancel", "wait 1.5");
            Assert.Contains("menu: MenuStore", store);
            Assert.Contains("mBtnBuyItems", store);
            Assert.Contains("menu: MenuMap", s.Run("click OnMap", "wait 1.5"));
        }
    }

    [Fact]
    public void Job19_TextsFollowTheLanguageAndTooltipsShowAfterAPause()
    {
        using PlayerSession s = new PlayerSession();
        Play.Save(s.SaveFolder, 2, language: 1);
        s.Run(Play.ToMain.Append("click OnPlay").Append("wait 1.5").ToArray());
        Assert.Equal(Play.Term("Level", 1) + " 1", Play.Text(s.Run("hover Dot1"), "Header"));
        List<string> hud = s.Run("click OnLoadLevel 3", "wait 5", "mouse 300 300", "hover mBtnSingle", "wait 0.3");
        Assert.Equal(Play.Term("Level", 1) + " 3", Play.Text(hud, "mTxtLevel"));
        Assert.Null(Play.Text(hud, "Tooltip"));
        Assert.Equal(Play.Term("Tooltip/Single", 1), Play.Text(s.Run("wait 0.5"), "Tooltip"));
        Assert.Null(Play.Text(s.Run("mouse 400 300", "wait 0.1"), "Tooltip"));
    }

    [Fact]
    public void Job20_I2ExamplesFillTheirParameters()
    {
        using PlayerSession s = new PlayerSession();
        List<string> title = s.Run("wait 6");
        string term1 = Play.Term("Term1").Replace("{[WINNER]}", "Robin");
        Assert.Contains(term1, title);
        Assert.Contains(Play.Term("Term2").Replace("{[NUM PLAYERS]}", "5"), title);
        Assert.Equal(term1.Replace("{PLAYER_COLOR}", Play.Term("Color/Red")), Play.Text(title, "Term1"));
    }

    [Fact]
    public void Job21_SavedDataIsReadAndWrittenAsJson()
    {
        using PlayerSession s = new PlayerSession();
        for (int slot = 0; slot < 5; slot++)
            Play.Save(s.SaveFolder, slot, slot: slot, name: "P" + slot);
        Play.Save(s.SaveFolder, 0, slot: 3, name: "P3", gold: 7);
        List<string> profiles = s.Run(Play.ToMain.Append("click OnOnProfiles").ToArray());
        Assert.Equal(Enumerable.Range(0, 5).Select(i => "mTxtName: P" + i + " (Level " + (i == 3 ? 1 : i + 1) + ")"), profiles.Where(l => l.StartsWith("mTxtName")));
        Assert.Contains("Slot3: on", profiles);

        s.Run("click OnCreate", "set mTxtName Zed", "click OnOk", "click OnBack", "wait 1");
        JsonElement saved = Play.Saved(s, "playerData3.dat");
        Assert.Equal("Zed", saved.GetProperty("mProfName").GetString());
        Assert.Equal(0, saved.GetProperty("mGold").GetInt32());
        Assert.Equal(200, saved.GetProperty("mHighScores").GetArrayLength());
        Assert.Equal(3, Play.Saved(s, "settings.dat").GetProperty("mCurProfileId").GetInt32());
    }
}
