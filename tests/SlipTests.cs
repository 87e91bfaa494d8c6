using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

/// <summary>
/// One test per slip of issue 9, each failing before its mend; and the Build issue's test.
/// </summary>
public class SlipTests
{
    [Fact]
    public void TileManager_NewBoardUsesTheLastOfTheLevelsSymbols()
    {
        int n = Play.FindLevel(l => Play.Count(l, "Symbols", "0") == Play.Layout(l, "Symbols").Sum(r => r.Length));
        using PlayerSession s = Play.Start(n, out List<string> shown);
        string[][] b = Play.Board(shown);
        int[] used = Play.Level(n).GetProperty("SymbolsUsed").GetString().Split(',').Select(int.Parse).ToArray();
        Assert.Equal(used.OrderBy(i => i), Play.Cells(b).Select(p => Play.Id(b, p.c, p.r)).Where(i => i >= 0).Distinct().OrderBy(i => i));
    }

    [Fact]
    public void MenuLogo_ShowsTheBrandingLogosThenTheStudioLogo()
    {
        using PlayerSession s = new PlayerSession();
        Directory.CreateDirectory(Path.Combine(s.SaveFolder, "Branding"));
        for (int i = 1; i <= 2; i++)
            File.WriteAllBytes(Path.Combine(s.SaveFolder, "Branding", "Splash" + i + ".jpg"), new byte[] { 1 });

        // The logos read from disk carry no name.
        Assert.Equal(" 1", Play.Text(s.Run("wait 1"), "mLogo"));
        Assert.Equal(" 1", Play.Text(s.Run("wait 2"), "mLogo"));
        string studio = Play.Text(s.Run("wait 2.5"), "mLogo");
        Assert.DoesNotContain(studio, new[] { " 1", "Logo1 1", "Logo2 1" });
        Assert.Contains("menu: MenuTitle", s.Run("wait 2.5"));
    }

    [Fact]
    public void MenuResults_ShowsTheGoldTilesPaidAndTheGoldTheProfileGets()
    {
        int n = Play.FindLevel(l => Play.Objectives(l).SequenceEqual(new[] { 0, Play.Objectives(l)[1], 1, 0, 0 }));
        using PlayerSession s = Play.Start(n, out _, maxLevel: 99, gold: 5);
        List<string> results = Play.PlayUntil(s, n, "MenuResults");
        Assert.Equal(Play.Count(n, "GoldTiles", "1"), Play.Number(results, "mTxtGoldTiles"));
        int total = Play.Number(results, "mTxtTotalGold");
        Assert.Equal(Play.Number(results, "mTxtGoldTiles") + Play.Number(results, "mTxtGoldCoins") + Play.Number(results, "mTxtGoldBonus"), total);
        s.Run("click OnOk", "wait 1.5");
        Assert.Equal(5 + total, Play.Saved(s, "playerData0.dat").GetProperty("mGold").GetInt32());
    }

    [Fact]
    public void MenuHud_CancellingTheQuitDialogGivesInputBack()
    {
        using PlayerSession s = Play.Start(3, out List<string> shown);
        s.Run("click OnExit", "click OnCancel");
        string[][] b = Play.Board(shown);
        int[] swap = Play.FindSwap(b);
        Assert.True(Play.Explosions(s.Run(Play.Swap(swap).Take(4).ToArray())) > 0);
    }

    [Fact]
    public void Build_BonusItemInfoListReadsTheStoreItems()
    {
        BonusItemInfoList list = BonusItemInfoList.CreateFromResource("Databases/Powerups");
        System.Text.Json.JsonElement[] items = Play.Items();
        Assert.Equal(items.Length, list.GetNumItems());
        for (int i = 0; i < items.Length; i++)
        {
            BonusItemInfo info = list.GetItem(i);
            Assert.Equal(new object[] { items[i].GetProperty("uuid").GetInt32(), items[i].GetProperty("name").GetString(), items[i].GetProperty("minlevel").GetInt32(), items[i].GetProperty("price").GetInt32(), items[i].GetProperty("type").GetString() },
                new object[] { info.mUuid, info.mName, info.mMinLevel, info.mPrice, info.mType });
        }
    }
}
