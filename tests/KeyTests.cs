using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;

/// <summary>
/// Keys, the Back key, going to the background and the ads, through the example process. Main
/// sets isPhone, so the pointer is hidden: each key move is judged by what Space (Determine) then
/// does. The example runs the opening slide before the first command, so keys reach the screens.
/// </summary>
public class KeyTests
{
    const string SpeedBar = "UIGame/speed/speedArticle";

    [Fact]
    public void StartScreenKeysMoveThePointerAndPressTheButtonUnderIt()
    {
        string output = Game.Run("Escape;Escape;RightArrow;UpArrow;DownArrow;Space;Escape;DownArrow;10;LeftArrow;LeftArrow;JoystickButton0");
        // Escape opens the quit panel, and Escape there cancels.
        Assert.Contains("UIStart/exit/cancel (button)", Game.Screen(output, 1));
        Assert.DoesNotContain("UIStart/start/start (button)", Game.Screen(output, 1));
        Assert.Contains("UIStart/start/start (button)", Game.Screen(output, 2));
        // Right goes from start to quit; Up goes to the name button and Down comes back to quit.
        Assert.Contains("UIStart/exit/cancel (button)", Game.Screen(output, 6));
        // Down goes to the name button; key code 10 presses it.
        Assert.Contains("UIStart/start/name: Mo Maek", Game.Screen(output, 9));
        // Left leaves the name button for LvUp, and Left again wraps round to mall.
        Assert.Contains("UIMall/returnBtn (button)", Game.Screen(output, 12));
    }

    [Fact]
    public void MallAndUpgradeKeysBuyAndUpgradeTheSelection()
    {
        string dir = Game.Profile("111111,Tester,1,1000,0");
        string output = Game.Run("RightArrow;RightArrow;Space;RightArrow;Space;Escape;"
            + "LeftArrow;Space;RightArrow;DownArrow;LeftArrow;UpArrow;Space;LeftArrow;Space;Escape", dir);
        // On phones the mall's arrows move nothing: Space buys item 2, the default, not item 3.
        string[] bought = Game.Screen(output, 5);
        Assert.Contains("UIMall/mask/Item/2/have: Owned", bought);
        Assert.Contains("UIMall/mask/Item/3/get: Get", bought);
        Assert.Contains("UIMall/gold: 899", bought);
        Assert.Contains("prompt: BuySuccessful", bought);
        Assert.Contains("UIStart/start/gold: 899", Game.Screen(output, 6));
        // The upgrade screen opens on life; Right, Down, Left and Up walk the 3 by 2 attributes.
        Assert.Contains("CUIRole/describe/upDescribe: CurHpIs200 UnderLevelIs210", Game.Screen(output, 8));
        Assert.Contains("CUIRole/describe/upDescribe: CurPlaneSpeedIs20 UnderLevelIs21", Game.Screen(output, 9));
        Assert.Contains("CUIRole/describe/upDescribe: CurMissleDamageIs60 UnderLevelIs62", Game.Screen(output, 10));
        Assert.Contains("CUIRole/describe/upDescribe: CurBulletDamageIs10 UnderLevelIs12", Game.Screen(output, 11));
        Assert.Contains("CUIRole/describe/upDescribe: CurHpIs200 UnderLevelIs210", Game.Screen(output, 12));
        string[] upgraded = Game.Screen(output, 13);
        Assert.Contains("CUIRole/life/lv: 1", upgraded);
        Assert.Contains("CUIRole/gold: 799", upgraded);
        Assert.Contains("prompt: UpgradeSuccessful", upgraded);
        // Left from the first column goes to the plane buttons; Space on "up" picks the other plane.
        Assert.Contains("CUIRole/plane [feiji2]", Game.Screen(output, 15));
        Assert.Contains("UIStart/start/plane [feiji2]", Game.Screen(output, 16));
    }

    [Fact]
    public void MatchKeysFireSpeedUpAndPause()
    {
        string output = Game.Run("Space;Space;hold UpArrow;wait 1;release UpArrow;wait 0.5;Escape;wait 1;Escape;Escape;RightArrow;Space");
        Assert.Contains("UIGame/count: 5", Game.Screen(output, 1));
        // Space fires the current skill, a missile.
        Assert.Contains("UIGame/count: 4", Game.Screen(output, 2));
        // Held Up: 50 units a second instead of 20, and the bar drains; released, it refills.
        Assert.InRange(Game.Camera(Game.Screen(output, 4)).y - Game.Camera(Game.Screen(output, 3)).y, 45f, 55f);
        Assert.InRange(Game.Camera(Game.Screen(output, 6)).y - Game.Camera(Game.Screen(output, 5)).y, 8f, 12f);
        Assert.True(Game.Fill(Game.Screen(output, 4), SpeedBar) < Game.Fill(Game.Screen(output, 3), SpeedBar));
        Assert.True(Game.Fill(Game.Screen(output, 6), SpeedBar) > Game.Fill(Game.Screen(output, 5), SpeedBar));
        // Escape pauses: the panel shows and the plane stays put; Escape again resumes.
        Assert.Contains("UIGame/suspended/continueBtn (button)", Game.Screen(output, 7));
        Assert.Equal(Game.Camera(Game.Screen(output, 7)).y, Game.Camera(Game.Screen(output, 8)).y);
        Assert.DoesNotContain("UIGame/suspended/continueBtn (button)", Game.Screen(output, 9));
        Assert.True(Game.Camera(Game.Screen(output, 9)).y > Game.Camera(Game.Screen(output, 8)).y);
        // On the pause panel Right chooses return, and Space presses it.
        string[] back = Game.Screen(output, 12);
        Assert.Contains("UIStart/start/start (button)", back);
        Assert.Contains("music: Eback1 volume 1", back);
    }

    [Fact]
    public void ResultsPanelKeysChooseAndPressAButton()
    {
        // Button1 clears the pickups, which only makes the frames faster. With seed 1 the plane
        // flies straight into the zone beyond the top edge three times and the results panel
        // opens after about 33 seconds.
        string output = Game.Run("Space;tap UIGame/Button1;wait 34;RightArrow;Space");
        Assert.Contains("UIGame/settlementParent/reopenBtn (button)", Game.Screen(output, 3));
        string[] again = Game.Screen(output, 5);
        Assert.DoesNotContain("UIGame/settlementParent/reopenBtn (button)", again);
        Assert.Contains("UIGame/hang/hang/life/life3 []", again);
        Assert.Contains("music: Eback2 volume 0.4", again);
    }

    [Fact]
    public void GoingToTheBackgroundSavesWhatTheNextStartRestores()
    {
        string dir = Game.Profile("111111,Tester,1,1000,0");
        string saved = PrefsAfter(dir, "LeftArrow;Space;Space;pause");
        Assert.Contains("basisData=111111%2CTester%2C1%2C900%2C0", saved);
        Assert.Contains("planeLvData=1%2C1%2C0%2C0%2C0%2C0%2C0", saved);
        // Start again from what the pause saved, not from what quitting saved afterwards.
        string next = Game.NewDir();
        File.WriteAllText(Path.Combine(next, "PlayerPrefs.txt"), saved);
        string output = Game.Run("LeftArrow;Space", next, "--seed 2");
        Assert.Contains("UIStart/start/gold: 900", Game.Screen(output, 0));
        Assert.Contains("CUIRole/life/lv: 1", Game.Screen(output, 2));
    }

    [Fact]
    public void DesktopPlayerOnlyLogsTheBanner()
    {
        string error;
        string output = Game.Run("", null, "--seed 1 --desktop", out error);
        Assert.DoesNotContain(Game.Screen(output, 0), l => l.StartsWith("activity:"));
        Assert.Contains("不知道什么Banner！！！", error);
    }

    /// <summary>Branches the jobs rest on: the quit panel's default, the speed bar running out, and too little gold.</summary>
    public class Branches
    {
        [Fact]
        public void EscapeThenSpaceQuitsAndSaves()
        {
            string dir = Game.NewDir();
            string output = Game.Run("Escape;Space;Escape", dir);
            // The program ended on Space: the last Escape was never read.
            Assert.Equal(3, output.Split("\n> ").Length);
            Assert.Contains("basisData=", File.ReadAllText(Path.Combine(dir, "PlayerPrefs.txt")));
        }

        [Fact]
        public void HoldingUpPastTheBarStopsTheSpeedUp()
        {
            string output = Game.Run("Space;hold UpArrow;wait 3.5;wait 1");
            Assert.Contains("UIGame/promptParent/upgrade: <color=red>UnableToAccelerate</color>", Game.Screen(output, 3));
            // Still held, but back to 20 units a second.
            Assert.InRange(Game.Camera(Game.Screen(output, 4)).y - Game.Camera(Game.Screen(output, 3)).y, 18f, 22f);
        }

        [Fact]
        public void WithoutGoldSpaceBuysAndUpgradesNothing()
        {
            string output = Game.Run("RightArrow;RightArrow;Space;Space;Escape;LeftArrow;Space;Space;LeftArrow;Space");
            string[] mall = Game.Screen(output, 4);
            Assert.Contains("prompt: BuyFailure", mall);
            Assert.Contains("UIMall/mask/Item/2/get: Get", mall);
            string[] role = Game.Screen(output, 8);
            Assert.Contains("prompt: UpgradeFailure", role);
            Assert.Contains("CUIRole/life/lv: 0", role);
            // With one plane, the plane buttons only play the failure sound.
            string[] plane = Game.Screen(output, 10);
            Assert.Contains("sounds: BuyFailure", plane);
            Assert.Contains("CUIRole/plane [feiji1]", plane);
        }
    }

    /// <summary>
    /// The profile file as it is after the script's last command, read while the example still
    /// runs (before the end of input quits it, which saves too).
    /// </summary>
    static string PrefsAfter(string dir, string script)
    {
        using (Process p = Game.Start(dir, "--seed 1"))
        {
            // "wait 0" runs one frame; once its echo comes, the script's commands are all done.
            p.StandardInput.Write(script.Replace(";", "\n") + "\nwait 0\n");
            p.StandardInput.Flush();
            string line;
            while ((line = p.StandardOutput.ReadLine()) != null && line != "> wait 0")
            {
            }
            string prefs = File.ReadAllText(Path.Combine(dir, "PlayerPrefs.txt"));
            p.StandardInput.Close();
            p.StandardOutput.ReadToEnd();
            p.WaitForExit();
            return prefs;
        }
    }
}
