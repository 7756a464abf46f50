/*
 * Each test runs the example with no saved profile, so the player starts with 0 gold, 0 diamonds
 * and only plane 1. It then taps mall paths and checks the printed screen lines: prices,
 * ownership, money, prompts and sounds. Game.Screen(output, i) is the screen after the i-th
 * command, and Game.Last is the screen after the final one.
 */
using System.Linq;
using Xunit;

public class MallTests
{
    [Fact]
    public void MallOpensOnPlanesOneToThreeWithPricesAndMoney()
    {
        string[] screen = Game.Last(Game.Run("tap UIStart/start/mall"));
        for (int plane = 1; plane <= 3; plane++)
        {
            Assert.Contains("UIMall/mask/Item/" + plane + "/planePic [feiji" + plane + "]", screen);
            // The plane price is 99 plus the item number, so plane 1 costs 100, plane 2 costs 101
            // and plane 3 costs 102.
            Assert.Contains("UIMall/mask/Item/" + plane + "/buy/gold: " + (99 + plane), screen);
        }
        Assert.Contains("UIMall/mask/Item/1/have: Owned", screen);
        Assert.DoesNotContain("UIMall/mask/Item/1/get: Get", screen);
        Assert.Contains("UIMall/mask/Item/2/get: Get", screen);
        Assert.DoesNotContain("UIMall/mask/Item/2/have: Owned", screen);
        // Both counts are 0 because the run's fresh directory holds no profile file.
        Assert.Contains("UIMall/gold: 0", screen);
        Assert.Contains("UIMall/diamond: 0", screen);
    }

    [Fact]
    public void PagesAndTabsShowPlanesAndPacks()
    {
        string output = Game.Run("tap UIStart/start/mall;tap UIMall/page2;tap UIMall/page3;"
            + "tap UIMall/tag/goldTag;tap UIMall/page2;tap UIMall/page3;"
            + "tap UIMall/tag/diamondTag;tap UIMall/page2;tap UIMall/page3");
        // Block 2 follows the page2 tap and holds planes 4 to 6; block 3 follows the page3 tap and
        // holds planes 7 to 9.
        for (int plane = 4; plane <= 9; plane++)
            Assert.Contains("UIMall/mask/Item/" + plane + "/planePic [feiji" + plane + "]", Game.Screen(output, plane <= 6 ? 2 : 3));

        string[] gold = Game.Screen(output, 4);
        Assert.Contains("UIMall/mask/Item/1/planePic [jinbi1]", gold);
        Assert.Contains("UIMall/mask/Item/1/buy/gold: 10", gold);
        Assert.Contains("UIMall/mask/Item/1/buy/currency [zuanshi]", gold);
        Assert.Contains("UIMall/mask/Item/1/get: Get", gold);
        // The C# literal "\\n" is a backslash followed by n, so the example prints those two
        // characters rather than breaking the line.
        Assert.Contains("UIMall/mask/Item/1/explain: Get1000\\n+200", gold);
        Assert.Contains("UIMall/mask/Item/3/explain: Get5000\\n+2000", gold);
        string[] gold4 = Game.Screen(output, 5);
        Assert.Contains("UIMall/mask/Item/4/explain: Get10000\\n+4000", gold4);
        Assert.DoesNotContain(gold4, l => l.StartsWith("UIMall/mask/Item/5") || l.StartsWith("UIMall/mask/Item/2"));
        // Only the first gold4.Length lines are compared, so tapping page3 on a tab with four
        // packs must at least start with the same lines as page 2.
        Assert.Equal(gold4, Game.Screen(output, 6).Take(gold4.Length));

        string[] diamond = Game.Screen(output, 7);
        Assert.Contains("UIMall/mask/Item/1/planePic [zuanshi1]", diamond);
        Assert.Contains("UIMall/mask/Item/1/buy/gold: 5", diamond);
        Assert.Contains("UIMall/mask/Item/1/buy/currency [qian]", diamond);
        Assert.Contains("UIMall/mask/Item/3/explain: Get400\\n+20", diamond);
        string[] diamond4 = Game.Screen(output, 8);
        Assert.Contains("UIMall/mask/Item/4/explain: Get1000\\n+50", diamond4);
        Assert.DoesNotContain(diamond4, l => l.StartsWith("UIMall/mask/Item/5") || l.StartsWith("UIMall/mask/Item/2"));
        Assert.Equal(diamond4, Game.Screen(output, 9).Take(diamond4.Length));
    }

    [Fact]
    public void BuyingPacksAndAPlanePaysAndDelivers()
    {
        // Money is traced through the purchases: the diamond pack takes diamonds from 0 to 105.
        // The gold pack costs 10 of them, leaving 95, and adds 1200 gold. Plane 2 then costs 101,
        // leaving 1099 gold.
        string output = Game.Run("tap UIStart/start/mall;tap UIMall/tag/diamondTag;tap UIMall/mask/Item/1;"
            + "tap UIMall/tag/goldTag;tap UIMall/mask/Item/1;tap UIMall/tag/planeTag;tap UIMall/mask/Item/2");
        string[] diamondPack = Game.Screen(output, 3);
        Assert.Contains("UIMall/diamond: 105", diamondPack);
        string[] goldPack = Game.Screen(output, 5);
        Assert.Contains("UIMall/diamond: 95", goldPack);
        Assert.Contains("UIMall/gold: 1200", goldPack);
        string[] plane = Game.Screen(output, 7);
        Assert.Contains("UIMall/gold: 1099", plane);
        Assert.Contains("UIMall/mask/Item/2/have: Owned", plane);
        Assert.DoesNotContain("UIMall/mask/Item/2/get: Get", plane);
        foreach (string[] screen in new[] { diamondPack, goldPack, plane })
        {
            Assert.Contains("prompt: BuySuccessful", screen);
            Assert.Contains("sounds: BuySuccessful", screen);
        }
    }

    [Fact]
    public void BuyingWithTooLittleChangesNothingAndFails()
    {
        // A plane with no gold; then, with 5 diamonds left after packs, a gold pack for 10.
        string output = Game.Run("tap UIStart/start/mall;tap UIMall/mask/Item/2;"
            + "tap UIMall/tag/diamondTag;tap UIMall/mask/Item/1;tap UIMall/tag/goldTag;tap UIMall/page2;tap UIMall/mask/Item/4;"
            + "tap UIMall/page1;tap UIMall/mask/Item/1");
        // With 0 gold the 101 for plane 2 cannot be paid, so the gold stays at 0 and the Get
        // button stays.
        string[] plane = Game.Screen(output, 2);
        Assert.Contains("UIMall/gold: 0", plane);
        Assert.Contains("UIMall/mask/Item/2/get: Get", plane);
        // Block 7 follows buying gold pack 4: 105 diamonds minus its cost leaves 5, and gold
        // becomes 14000 (10000 plus 4000).
        Assert.Contains("UIMall/diamond: 5", Game.Screen(output, 7));
        string[] goldPack = Game.Screen(output, 9);
        Assert.Contains("UIMall/diamond: 5", goldPack);
        // Gold pack 1 costs 10 diamonds but only 5 remain, so the gold stays at 14000.
        Assert.Contains("UIMall/gold: 14000", goldPack);
        foreach (string[] screen in new[] { plane, goldPack })
        {
            Assert.Contains("prompt: BuyFailure", screen);
            Assert.Contains("sounds: BuyFailure", screen);
        }
    }

    [Fact]
    public void ReturnShowsTheStartScreenWithTheNewMoney()
    {
        string[] screen = Game.Last(Game.Run("tap UIStart/start/mall;tap UIMall/tag/diamondTag;tap UIMall/mask/Item/1;"
            + "tap UIMall/tag/goldTag;tap UIMall/mask/Item/1;tap UIMall/returnBtn"));
        Assert.Contains("UIStart/start/mall (button)", screen);
        Assert.DoesNotContain(screen, l => l.StartsWith("UIMall"));
        // These are the totals from the diamond pack and the gold pack (105 − 10 = 95 diamonds,
        // 1200 gold), carried back to the start screen.
        Assert.Contains("UIStart/start/gold: 1200", screen);
        Assert.Contains("UIStart/start/diamond: 95", screen);
    }
}
