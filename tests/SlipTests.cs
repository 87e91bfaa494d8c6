/*
 * Each test drives a session from Start or PlayerSession and checks one behaviour through its
 * shows and save files. The last test reads the store items in-process through BonusItemInfoList
 * and compares each one field by field with the same JSON that Items parses.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using Xunit;

/// <summary>
/// One test per slip mended in the game's scripts, each failing before its mend; and the store
/// items read from their data.
/// </summary>
public class SlipTests
{
    [Fact]
    public void TileManager_NewBoardUsesTheLastOfTheLevelsSymbols()
    {
        // This picks the first level whose Symbols layout is all "0", so no cell has a fixed
        // symbol.
        int n = FindLevel(l => Count(l, "Symbols", "0") == Layout(l, "Symbols").Sum(r => r.Length));
        using PlayerSession s = Start(n, out List<string> shown);
        string[][] b = Board(shown);
        // The distinct ids on the board must be exactly the level's SymbolsUsed, gaps (-1) left
        // out.
        Assert.Equal(Numbers(n, "SymbolsUsed").OrderBy(i => i), Cells(b).Select(p => Id(b, p)).Where(i => i >= 0).Distinct().OrderBy(i => i));
    }

    [Fact]
    public void MenuLogo_ShowsTheBrandingLogosThenTheStudioLogo()
    {
        using PlayerSession s = new PlayerSession();
        Directory.CreateDirectory(Path.Combine(s.SaveFolder, "Branding"));
        for (int i = 1; i <= 2; i++)
            File.WriteAllBytes(Path.Combine(s.SaveFolder, "Branding", "Splash" + i + ".jpg"), new byte[] { 1 });

        // The logos read from disk carry no name.
        Assert.Equal(" 1", Text(s.Run("wait 1"), "mLogo"));
        // Both logos read from disk show with an empty name.
        Assert.Equal(" 1", Text(s.Run("wait 2"), "mLogo"));
        // After them comes a named logo, neither blank nor one of the game's own.
        Assert.DoesNotContain(Text(s.Run("wait 2.5"), "mLogo"), new[] { " 1", "Logo1 1", "Logo2 1" });
        Assert.Contains("menu: MenuTitle", s.Run("wait 2.5"));
    }

    [Fact]
    public void MenuResults_ShowsTheGoldTilesPaidAndTheGoldTheProfileGets()
    {
        // This picks a level with no symbol objective whose other objectives are exactly one gold
        // tile goal, with no rocks or skulls.
        int n = FindLevel(l => Objectives(l)[0] == 0 && Objectives(l).Skip(2).SequenceEqual(new[] { 1, 0, 0 }));
        using PlayerSession s = Start(n, out _, maxLevel: 99, gold: 5);
        List<string> results = PlayUntil(s, n, "MenuResults");
        int[] gold = new[] { "mTxtGoldTiles", "mTxtGoldCoins", "mTxtGoldBonus", "mTxtTotalGold" }.Select(t => Number(results, t)).ToArray();
        Assert.Equal(Count(n, "GoldTiles", "1"), gold[0]);
        // The total is the gold tiles plus coins plus bonus.
        Assert.Equal(gold[0] + gold[1] + gold[2], gold[3]);
        s.Run("click OnOk", "wait 1.5");
        // After Ok, the saved gold is the starting 5 plus that total.
        Assert.Equal(5 + gold[3], Saved(s, "playerData0.dat").Int("mGold"));
    }

    [Fact]
    public void MenuHud_CancellingTheQuitDialogGivesInputBack()
    {
        using PlayerSession s = Start(3, out List<string> shown);
        s.Run("click OnExit", "click OnCancel");
        // After the quit dialog is cancelled, a held drag must cause explosions, which shows the
        // board takes input again.
        Assert.True(Explosions(s.Run(Drag(FindSwap(Board(shown))))) > 0);
    }

    [Fact]
    public void BonusItemInfoList_ReadsTheStoreItems()
    {
        BonusItemInfoList list = BonusItemInfoList.CreateFromResource("Databases/Powerups");
        JsonElement[] items = Items();
        // The lists must match in count, and each item by index in uuid, name, min level, price
        // and type.
        Assert.Equal(items.Length, list.GetNumItems());
        for (int i = 0; i < items.Length; i++)
        {
            BonusItemInfo info = list.GetItem(i);
            Assert.Equal(new object[] { items[i].Int("uuid"), items[i].Str("name"), items[i].Int("minlevel"), items[i].Int("price"), items[i].Str("type") },
                new object[] { info.mUuid, info.mName, info.mMinLevel, info.mPrice, info.mType });
        }
    }
}
