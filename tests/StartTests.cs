/*
 * Runs the game from the start screen with tap scripts and checks the profile shown and what it
 * saves. Game.Run returns all printed screens. Game.Screen picks one by command index, and
 * Game.Last picks the final one. Tests that check saving pass a fresh Game.NewDir folder, so the
 * saved PlayerPrefs.txt can be read back or used by a second run.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class StartTests
{
    [Fact]
    public void StartShowsTheProfileAndAsksForTheBanner()
    {
        // An empty script gives only screen 0: a new profile with no currency, the first plane and
        // the first name.
        string output = Game.Run("");
        string[] screen = Game.Screen(output, 0);
        Assert.Contains("activity: showBannerToBottom", screen);
        Assert.Contains("UIStart/start/gold: 0", screen);
        Assert.Contains("UIStart/start/diamond: 0", screen);
        Assert.Contains("UIStart/start/plane [feiji1]", screen);
        Assert.Contains("UIStart/start/name: Curtain", screen);
        // Multiline mode lets ^ and $ match single lines of the joined screen. The id has exactly
        // six digits, none of them 0.
        Assert.Matches(new Regex(@"^UIStart/start/id: [1-9]{6}$", RegexOptions.Multiline), string.Join("\n", screen));
        Assert.Contains("sounds: Eback1", screen);
    }

    [Fact]
    public void RandomNameShowsTheNextNameWithTheButtonSound()
    {
        // The second name in the list replaces the first one.
        string[] screen = Game.Last(Game.Run("tap UIStart/start/randomNameBtn"));
        Assert.Contains("UIStart/start/name: Mo Maek", screen);
        Assert.Contains("sounds: Ebtn", screen);
    }

    [Fact]
    public void VoiceButtonMutesAndRestoresTheMusic()
    {
        // Screen 1 follows the first tap, which mutes, and screen 2 follows the second, which
        // restores volume 1.
        string output = Game.Run("tap UIStart/start/voice;tap UIStart/start/voice");
        Assert.Contains("music: Eback1 volume 0", Game.Screen(output, 1));
        Assert.Contains("UIStart/start/voice [false]", Game.Screen(output, 1));
        Assert.Contains("music: Eback1 volume 1", Game.Screen(output, 2));
        Assert.Contains("UIStart/start/voice [true]", Game.Screen(output, 2));
    }

    [Fact]
    public void QuitPanelCancelsOrEndsAndSavesTheProfile()
    {
        string dir = Game.NewDir();
        // The fifth command comes after the game has ended, so no screen follows it.
        string output = Game.Run("tap UIStart/start/quit;tap UIStart/exit/cancel;tap UIStart/start/quit;tap UIStart/exit/quit;tap UIStart/exit/cancel", dir);
        Assert.Contains("UIStart/exit/cancel (button)", Game.Screen(output, 1));
        Assert.DoesNotContain("UIStart/start/start (button)", Game.Screen(output, 1));
        Assert.Contains("UIStart/start/start (button)", Game.Screen(output, 2));
        Assert.DoesNotContain("UIStart/exit/cancel (button)", Game.Screen(output, 2));
        // The program ended on exit/quit: the last command was never read.
        Assert.Equal(5, output.Split("\n> ").Length);
        string prefs = File.ReadAllText(Path.Combine(dir, "PlayerPrefs.txt"));
        Assert.Contains("basisData=", prefs);
        // The saved string holds plane 1 and six level-0 upgrades, with its commas escaped as %2C.
        Assert.Contains("planeLvData=1%2C0%2C0%2C0%2C0%2C0%2C0", prefs);
    }

    [Fact]
    public void SecondStartRestoresWhatTheFirstSaved()
    {
        string dir = Game.NewDir();
        string[] first = Game.Last(Game.Run("tap UIStart/start/randomNameBtn", dir));
        // The second run uses the same folder but a different seed, so a name or id drawn again
        // would not be expected to match.
        string[] second = Game.Screen(Game.Run("", dir, "--seed 2"), 0);
        Assert.Contains("UIStart/start/name: Mo Maek", second);
        // Only the id, gold and plane lines are compared, since other lines such as sounds may
        // differ between the runs.
        foreach (string line in first.Where(l => l.StartsWith("UIStart/start/id") || l.StartsWith("UIStart/start/gold") || l.StartsWith("UIStart/start/plane")))
            Assert.Contains(line, second);
    }
}
