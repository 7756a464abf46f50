/*
 * Drives the plane-upgrade screen through scripted taps and checks its printed lines. Each test
 * passes a semicolon-separated tap script to Game.Run. It then picks single screens from the
 * output with Game.Screen, where index 0 is the start screen and index n follows the n-th command,
 * or with Game.Last. Gold1200 is put in front of most scripts so upgrades can be afforded. The
 * Attributes order is used both for tapping the controls and for reading the saved level string.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

public class RoleTests
{
    /// <summary>From the start screen: a diamond pack and a gold pack, back to start with 1200 gold and 95 diamonds.</summary>
    const string Gold1200 = "tap UIStart/start/mall;tap UIMall/tag/diamondTag;tap UIMall/mask/Item/1;"
        + "tap UIMall/tag/goldTag;tap UIMall/mask/Item/1;tap UIMall/returnBtn;";

    /// <summary>
    /// The order matches the saved level string, where these six levels follow the plane id, as in
    /// "1,0,0,1,0,0,0" after one turn upgrade.
    /// </summary>
    static readonly string[] Attributes = { "life", "speed", "turn", "bulletAttack", "missileAttack", "missileSpeed" };

    /// <summary>The upgrade screen's lines, without the prompt and sounds.</summary>
    static string[] Controls(string[] screen)
    {
        // Prompt and sound lines change from tap to tap, so they are dropped before whole screens
        // are compared for equality.
        return screen.Where(l => l.StartsWith("CUIRole")).ToArray();
    }

    [Fact]
    public void OpenShowsThePlaneItsLevelsAndTheLifeDetails()
    {
        // At level 0 the life row shows 200 rising to 210, and the first upgrade costs 100 out of
        // the 1200 gold held.
        string[] screen = Game.Last(Game.Run(Gold1200 + "tap UIStart/start/LvUp"));
        Assert.Contains("CUIRole/plane [feiji1]", screen);
        foreach (string attribute in Attributes)
            Assert.Contains("CUIRole/" + attribute + "/lv: 0", screen);
        Assert.Contains("CUIRole/gold: 1200", screen);
        Assert.Contains("CUIRole/diamond: 95", screen);
        Assert.Contains("CUIRole/describe/upDescribe: CurHpIs200 UnderLevelIs210", screen);
        Assert.Contains("CUIRole/describe/needGold: 100", screen);
        Assert.Contains("CUIRole/describe/haveGold: 1200", screen);
    }

    [Fact]
    public void EachUpgradeTakesItsPriceAndRaisesItsLevel()
    {
        // Joining with ";tap CUIRole/" turns the six names into six separate taps, one per
        // attribute, in Attributes order.
        string output = Game.Run(Gold1200 + "tap UIStart/start/LvUp;tap CUIRole/" + string.Join(";tap CUIRole/", Attributes));
        string[] details = { "CurHpIs210 UnderLevelIs220", "CurPlaneSpeedIs21 UnderLevelIs22", "CurPlaneTurnIs16 UnderLevelIs17",
            "CurBulletDamageIs12 UnderLevelIs14", "CurMissleDamageIs62 UnderLevelIs64", "CurMissleSpeedIs62 UnderLevelIs64" };
        for (int i = 0; i < Attributes.Length; i++)
        {
            // Gold1200 holds six commands and LvUp is the seventh, so attribute i is tapped as
            // command 8 + i.
            string[] screen = Game.Screen(output, 8 + i);
            // Each upgrade costs 100, so after tap i the balance is 1100 - 100i, for example 700
            // after the fifth tap (i = 4).
            string gold = (1100 - 100 * i).ToString();
            Assert.Contains("CUIRole/" + Attributes[i] + "/lv: 1", screen);
            Assert.Contains("CUIRole/describe/upDescribe: " + details[i], screen);
            // The details follow the attribute just upgraded, and its next level now costs 200
            // where level 0 cost 100.
            Assert.Contains("CUIRole/describe/needGold: 200", screen);
            Assert.Contains("CUIRole/describe/haveGold: " + gold, screen);
            Assert.Contains("CUIRole/gold: " + gold, screen);
            Assert.Contains("prompt: UpgradeSuccessful", screen);
            Assert.Contains("sounds: BuySuccessful", screen);
        }
    }

    [Fact]
    public void WithoutGoldOrASecondPlaneNothingChanges()
    {
        // There is no Gold1200 here, so the six attribute taps find no gold, and up and down find
        // only one plane.
        string output = Game.Run("tap UIStart/start/LvUp;tap CUIRole/" + string.Join(";tap CUIRole/", Attributes) + ";tap CUIRole/up;tap CUIRole/down");
        string[] opened = Controls(Game.Screen(output, 1));
        // Screen 1 is the opened screen, screens 2 to 7 follow the six attribute taps, and screens
        // 8 and 9 follow up and down.
        for (int i = 2; i <= 9; i++)
        {
            string[] screen = Game.Screen(output, i);
            Assert.Equal(opened, Controls(screen));
            Assert.Contains("sounds: BuyFailure", screen);
            // Only the attribute taps show the failure prompt; up and down only play the failure
            // sound.
            if (i <= 7)
                Assert.Contains("prompt: UpgradeFailure", screen);
        }
    }

    [Fact]
    public void AtLevelTwentyNothingChanges()
    {
        // The saved level string starts with plane 1 and sets all six levels to 20, and the
        // profile holds 100000 gold, so cost is not what stops the upgrades.
        string output = Game.Run("tap UIStart/start/LvUp;tap CUIRole/" + string.Join(";tap CUIRole/", Attributes), Game.Profile("123456,Pilot,1,100000,0", "1,20,20,20,20,20,20"));
        string[] opened = Controls(Game.Screen(output, 1));
        Assert.Contains("CUIRole/gold: 100000", opened);
        Assert.Contains("CUIRole/missileSpeed/lv: 20", opened);
        for (int i = 2; i <= 7; i++)
        {
            string[] screen = Game.Screen(output, i);
            Assert.Equal(opened, Controls(screen));
            // At the cap no purchase is tried at all, so neither a failure prompt nor a sound is
            // shown.
            Assert.DoesNotContain(screen, l => l.StartsWith("prompt:") || l.StartsWith("sounds:"));
        }
    }

    [Fact]
    public void UpAndDownSwitchBetweenTwoPlanesAndTheStartScreenFollows()
    {
        // The script buys diamonds, then gold, then the second plane. It returns to start,
        // upgrades life on plane 1 and moves up once and down twice.
        string output = Game.Run("tap UIStart/start/mall;tap UIMall/tag/diamondTag;tap UIMall/mask/Item/1;tap UIMall/tag/goldTag;"
            + "tap UIMall/mask/Item/1;tap UIMall/tag/planeTag;tap UIMall/mask/Item/2;tap UIMall/returnBtn;"
            + "tap UIStart/start/LvUp;tap CUIRole/life;tap CUIRole/up;tap CUIRole/down;tap CUIRole/down;tap CUIRole/returnBtn");
        // Screen 11 follows the up tap. The second plane has its own levels, so the life upgrade
        // of plane 1 does not show there.
        string[] up = Game.Screen(output, 11);
        Assert.Contains("CUIRole/plane [feiji2]", up);
        Assert.Contains("CUIRole/life/lv: 0", up);
        string[] down = Game.Screen(output, 12);
        Assert.Contains("CUIRole/plane [feiji1]", down);
        Assert.Contains("CUIRole/life/lv: 1", down);
        // With two planes, the second down wraps from plane 1 back to plane 2.
        Assert.Contains("CUIRole/plane [feiji2]", Game.Screen(output, 13));
        // Leaving the upgrade screen carries the last chosen plane back to the start screen.
        Assert.Contains("UIStart/start/plane [feiji2]", Game.Screen(output, 14));
    }

    [Fact]
    public void ReturnKeepsTheUpgradesAndQuitSavesThem()
    {
        string dir = Game.NewDir();
        // Commands 1 to 6 are Gold1200, 7 opens the screen, 8 upgrades turn, 9 returns and 10
        // opens the screen again.
        string output = Game.Run(Gold1200 + "tap UIStart/start/LvUp;tap CUIRole/turn;tap CUIRole/returnBtn;tap UIStart/start/LvUp", dir);
        string[] start = Game.Screen(output, 9);
        Assert.Contains("UIStart/start/LvUp (button)", start);
        Assert.Contains("UIStart/start/gold: 1100", start);
        Assert.DoesNotContain(start, l => l.StartsWith("CUIRole"));
        // The level survives the return and shows again on reopening.
        Assert.Contains("CUIRole/turn/lv: 1", Game.Screen(output, 10));
        string prefs = File.ReadAllText(Path.Combine(dir, "PlayerPrefs.txt"));
        // The commas in the saved string are stored escaped, and turn is the third level after the
        // plane id 1.
        Assert.Contains("planeLvData=" + Uri.EscapeDataString("1,0,0,1,0,0,0"), prefs);
    }

    [Fact]
    public void ReopeningShowsTheLifeDetailsAndTheGoldHeld()
    {
        // The screen is first opened with no gold and only later with 1200, so the shown balance
        // must be read again on each opening.
        string[] screen = Game.Last(Game.Run("tap UIStart/start/LvUp;tap CUIRole/returnBtn;" + Gold1200 + "tap UIStart/start/LvUp"));
        Assert.Contains("CUIRole/describe/upDescribe: CurHpIs200 UnderLevelIs210", screen);
        Assert.Contains("CUIRole/describe/haveGold: 1200", screen);
    }
}
