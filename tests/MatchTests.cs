using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Xunit;

// The match, played through the example: loading, the screen, flying, firing, pause, whirlpools and
// the two buttons. Runs are deterministic for a seed; each test names the seed whose match shows
// its job cleanly (the player not eating a missile pickup, not bounced, not dying, and so on).
// The player's plane flies 20 units a second; a command other than wait runs 0.1 s (5 frames).
public class MatchTests
{
    const string Start = "tap UIStart/start/start";

    static string[] S(string output, int block) => Game.Screen(output, block);

    static string Value(string[] screen, string path)
    {
        return screen.Single(l => l.StartsWith(path + ": ")).Substring(path.Length + 2);
    }

    static float Moved(string[] from, string[] to)
    {
        (float x0, float y0) = Game.Camera(from);
        (float x1, float y1) = Game.Camera(to);
        return (float)Math.Sqrt((x1 - x0) * (x1 - x0) + (y1 - y0) * (y1 - y0));
    }

    static int Heading(string[] screen) => int.Parse(Value(screen, "heading"));

    /// <summary>Degrees from a to b, counterclockwise, in -180..180.</summary>
    static int Turn(int a, int b) => ((b - a) % 360 + 540) % 360 - 180;

    /// <summary>planes, pickups and shots from "planes: N, pickups: N, shots: N".</summary>
    static int Count(string[] screen, string what)
    {
        string line = screen.Single(l => l.StartsWith("planes: "));
        string part = line.Split(", ").Single(p => p.StartsWith(what + ": "));
        return int.Parse(part.Substring(what.Length + 2));
    }

    static List<(float x, float y, int turned)> Whirlpools(string[] screen)
    {
        return Value(screen, "whirlpools").Split("; ").Select(w =>
        {
            string[] p = w.Split(' ');
            string[] xy = p[0].Split(',');
            return (float.Parse(xy[0], CultureInfo.InvariantCulture), float.Parse(xy[1], CultureInfo.InvariantCulture), int.Parse(p[2]));
        }).ToList();
    }

    static string[] Plates(string[] screen) => screen.Where(l => l.StartsWith("UIGame/hang/hang/name: ")).ToArray();
    static string[] Icons(string[] screen) => screen.Where(l => l.StartsWith("UIGame/smallMap/smallPlane ")).ToArray();
    static string Sounds(string[] screen) => screen.FirstOrDefault(l => l.StartsWith("sounds: ")) ?? string.Empty;

    const string NoMissiles = "UIGame/promptParent/upgrade: <color=red>MissleInsufficient</color>";

    [Fact]
    public void StartShowsLevelMissilesNamePlatesMinimapAndBattleMusic()
    {
        string output = Game.Run(Start + ";wait 1", null, "--seed 18");
        string[] screen = S(output, 1);
        Assert.Contains("UIGame/lv: 1", screen);
        Assert.Contains("UIGame/exp [] fill 0.00", screen);
        Assert.Contains("UIGame/count: 5", screen);
        Assert.Contains("UIGame/combo: 0", screen);
        Assert.Contains("UIGame/ranking/myName: Curtain", screen);
        Assert.Contains("UIGame/ranking/myName/exp: 0", screen);
        Assert.Contains("UIGame/ranking/myName/ranking: 1", screen);
        Assert.Contains("UIGame/time: 4:59", screen);
        Assert.Contains("UIGame/time: 4:58", S(output, 2));
        Assert.Contains("music: Eback2 volume 0.4", screen);
        Assert.Equal(12, Count(screen, "planes"));

        // Twelve plates with twelve names, the player's first and the only one with life icons.
        string[] plates = Plates(screen);
        Assert.Equal(12, plates.Distinct().Count());
        Assert.Equal("UIGame/hang/hang/name: Curtain", plates[0]);
        int player = Array.IndexOf(screen, plates[0]);
        Assert.Equal(new[] { "UIGame/hang/hang/life/life1 []", "UIGame/hang/hang/life/life2 []", "UIGame/hang/hang/life/life3 []" },
            screen.Where(l => l.StartsWith("UIGame/hang/hang/life/")).ToArray());
        Assert.Equal("UIGame/hang/hang/life/life1 []", screen[player + 2]);

        string[] icons = Icons(screen);
        Assert.Equal(12, icons.Length);
        Assert.Equal("UIGame/smallMap/smallPlane [Lv]", icons[0]);
        Assert.All(icons.Skip(1), i => Assert.Equal("UIGame/smallMap/smallPlane []", i));
    }

    [Fact]
    public void PlaneFliesAndTurnsWithTheStickAndTheArrowKeys()
    {
        string output = Game.Run(Start + ";wait 1;stick 90;wait 1;wait 1;stick end;"
            + "hold LeftArrow;wait 0.5;release LeftArrow;wait 1.5;wait 1;"
            + "hold RightArrow;wait 0.2;release RightArrow;wait 1.5;wait 1", null, "--seed 18");
        // Straight up (heading 0) at 20 a second, the camera on the plane.
        (float x1, float y1) = Game.Camera(S(output, 1));
        (float x2, float y2) = Game.Camera(S(output, 2));
        Assert.Equal(0, Heading(S(output, 2)));
        Assert.Equal(x1, x2, 1);
        Assert.Equal(20f, y2 - y1, 1);

        // The stick to the right (90 clockwise from up) turns it to heading 270, and it flies right.
        Assert.InRange(Turn(270, Heading(S(output, 5))), -2, 2);
        Assert.Equal(20f, Moved(S(output, 4), S(output, 5)), 0);
        Assert.True(Game.Camera(S(output, 5)).x - Game.Camera(S(output, 4)).x > 19);

        // LeftArrow held for 30 frames turns it 90 counterclockwise, and it stays there once released.
        int before = Heading(S(output, 6));
        Assert.InRange(Turn(before, Heading(S(output, 10))), 86, 92);
        Assert.InRange(Turn(before, Heading(S(output, 11))), 88, 92);
        // RightArrow held for 15 frames turns it 45 clockwise.
        before = Heading(S(output, 11));
        Assert.InRange(Turn(before, Heading(S(output, 15))), -48, -42);
        Assert.InRange(Turn(before, Heading(S(output, 16))), -47, -43);
        Assert.Equal(20f, Moved(S(output, 15), S(output, 16)), 0);
    }

    [Fact]
    public void SpeedButtonFliesTwoAndAHalfTimesFasterUntilTheBarRunsOut()
    {
        string output = Game.Run(Start + ";press UIGame/speed;wait 1;release UIGame/speed;wait 1;"
            + "press UIGame/speed;wait 1;wait 2;wait 1", null, "--seed 29");
        const string bar = "UIGame/speed/speedArticle";
        Assert.Equal(1f, Game.Fill(S(output, 1), bar));
        // Held: 50 a second while the bar drains over 3 s.
        Assert.Equal(50f, Moved(S(output, 2), S(output, 3)), 1);
        Assert.Equal(1.92f / 3, Game.Fill(S(output, 3), bar), 2);
        // Released: 20 a second again, and the bar fills back.
        Assert.Equal(20f, Moved(S(output, 4), S(output, 5)), 1);
        Assert.True(Game.Fill(S(output, 5), bar) > Game.Fill(S(output, 4), bar) + 0.3f);
        // Held until the bar is empty: the prompt, and the speed drops back though it is still held.
        Assert.Equal(50f, Moved(S(output, 6), S(output, 7)), 1);
        Assert.Contains("UIGame/promptParent/upgrade: <color=red>UnableToAccelerate</color>", S(output, 8));
        Assert.True(Game.Fill(S(output, 8), bar) < 0.05f);
        Assert.Equal(20f, Moved(S(output, 8), S(output, 9)), 1);
        Assert.DoesNotContain(S(output, 9), l => l.Contains("UnableToAccelerate"));
    }

    [Fact]
    public void PlanesFireABulletEachSecondAndPropsFiresMissiles()
    {
        string output = Game.Run(Start + ";wait 0.92;wait 0.02;tap UIGame/props;tap UIGame/props;"
            + "wait 0.3;tap UIGame/props;wait 0.3;tap UIGame/props;wait 0.3;tap UIGame/props;wait 0.3;tap UIGame/props;"
            + "wait 0.3;tap UIGame/props;hold LeftArrow;wait 17.6;wait 0.2", null, "--seed 14");
        // The twelve planes fire as the match starts and again, all in one frame, a second later.
        Assert.Equal(12, Count(S(output, 1), "shots"));
        Assert.True(Count(S(output, 2), "shots") <= 12);
        Assert.Equal(12, Count(S(output, 3), "shots") - Count(S(output, 2), "shots"));

        Assert.Contains("UIGame/count: 4", S(output, 4));
        Assert.Contains("ESendMissle", Sounds(S(output, 4)));
        // 0.1 s later, within the cooldown: nothing.
        Assert.Contains("UIGame/count: 4", S(output, 5));
        Assert.DoesNotContain("ESendMissle", Sounds(S(output, 5)));
        Assert.DoesNotContain(NoMissiles, S(output, 5));
        Assert.Contains("UIGame/count: 3", S(output, 7));
        Assert.Contains("UIGame/count: 0", S(output, 13));
        Assert.Contains(NoMissiles, S(output, 15));
        Assert.Contains("UIGame/count: 0", S(output, 15));

        // The bar shows the missile growing back (circling to stay alive: the life icons stay),
        // and 20 s after the first shot there is one.
        Assert.Contains("UIGame/hang/hang/life/life3 []", S(output, 17));
        Assert.Contains("UIGame/count: 0", S(output, 17));
        Assert.Equal(0.99f, Game.Fill(S(output, 17), "UIGame/props/missleBar"), 2);
        Assert.Contains("UIGame/count: 1", S(output, 18));
        Assert.True(Game.Fill(S(output, 18), "UIGame/props/missleBar") < 0.05f);
    }

    [Fact]
    public void ComputerPlanesFireAtTheirTargetsEveryThreeSeconds()
    {
        // Frames: the planes fire bullets at 1.0, 2.0, ... s after the match starts, and look for a
        // target on whole seconds too. Blocks 2/3 are the frames before and at 4 s, 5/6 at 5 s,
        // 8/9 at 6 s, 11/12 at 7 s.
        string output = Game.Run(Start + ";wait 3.92;wait 0.02;wait 0.96;wait 0.02;wait 0.02;wait 0.96;wait 0.02;wait 0.02;"
            + "wait 0.96;wait 0.02;wait 0.02", null, "--seed 15");
        int Fired(int block) => Count(S(output, block), "shots") - Count(S(output, block - 1), "shots");
        // At 4 s and again at 7 s more shots than the twelve bullets: computer planes fire missiles and
        // a scattering missile (the player fires none).
        Assert.True(Fired(3) > 12);
        Assert.Contains("ESendMissle1", Sounds(S(output, 3)));
        Assert.True(Fired(12) > 12);
        Assert.Contains("ESendMissle1", Sounds(S(output, 12)));
        // Not at 5 s and 6 s.
        Assert.True(Fired(6) <= 12);
        Assert.True(Fired(9) <= 12);
        Assert.DoesNotContain("ESendMissle1", Sounds(S(output, 6)) + Sounds(S(output, 9)));
        Assert.Equal(12, Count(S(output, 12), "planes"));
    }

    [Fact]
    public void PauseFreezesTheMatchContinueResumesReturnEndsIt()
    {
        string output = Game.Run(Start + ";wait 1;tap UIGame/backBtn;wait 1;tap UIGame/suspended/continueBtn;wait 1;"
            + "tap UIGame/backBtn;tap UIGame/suspended/returnBtn;" + Start, null, "--seed 18");
        string[] paused = S(output, 3), later = S(output, 4);
        Assert.Contains("UIGame/suspended/continueBtn (button)", paused);
        Assert.Contains("UIGame/suspended/returnBtn (button)", paused);
        Assert.Equal(Value(paused, "UIGame/time"), Value(later, "UIGame/time"));
        Assert.Equal(Game.Camera(paused), Game.Camera(later));
        Assert.Equal(Heading(paused), Heading(later));

        Assert.DoesNotContain("UIGame/suspended/continueBtn (button)", S(output, 5));
        Assert.Equal("4:57", Value(S(output, 6), "UIGame/time"));
        Assert.Equal(20f, Moved(S(output, 5), S(output, 6)), 1);

        // returnBtn: the start screen and the menu music.
        string[] start = S(output, 8);
        Assert.Contains("UIStart/start/start (button)", start);
        Assert.DoesNotContain(start, l => l.StartsWith("UIGame/") || l.StartsWith("camera: "));
        Assert.Contains("music: Eback1 volume 1", start);

        // A later match: twelve new planes with other names, and the pickups laid out again.
        string[] first = S(output, 7), next = S(output, 9);
        Assert.Equal(12, Count(next, "planes"));
        Assert.Equal(12, Plates(next).Length);
        Assert.Equal("UIGame/hang/hang/name: Curtain", Plates(next)[0]);
        Assert.Empty(Plates(next).Skip(1).Intersect(Plates(first).Skip(1)));
        Assert.Equal(12, Icons(next).Length);
        Assert.True(Count(first, "pickups") < 240);
        Assert.True(Count(next, "pickups") >= 245);
        Assert.Contains("music: Eback2 volume 0.4", next);
    }

    [Fact]
    public void FiveWhirlpoolsSpinApartAndMoveEveryTwentySeconds()
    {
        string output = Game.Run(Start + ";wait 1;wait 18.8;wait 0.2", null, "--seed 18");
        var a = Whirlpools(S(output, 1));
        var b = Whirlpools(S(output, 2));
        Assert.Equal(5, a.Count);
        for (int i = 0; i < 5; i++)
            for (int j = i + 1; j < 5; j++)
                Assert.True(Math.Abs(a[i].x - a[j].x) + Math.Abs(a[i].y - a[j].y) > 6, "whirlpools " + i + " and " + j + " overlap");
        // One degree a frame.
        Assert.All(Enumerable.Range(0, 5), i => Assert.Equal((a[i].turned + 50) % 360, b[i].turned));
        // Still in place at 19.9 s, all somewhere else at 20.1 s.
        var c = Whirlpools(S(output, 3));
        var d = Whirlpools(S(output, 4));
        Assert.Equal(a.Select(w => (w.x, w.y)), c.Select(w => (w.x, w.y)));
        Assert.All(Enumerable.Range(0, 5), i => Assert.NotEqual((c[i].x, c[i].y), (d[i].x, d[i].y)));
        Assert.Equal(5, d.Distinct().Count());
    }

    [Fact]
    public void Button1RemovesThePickupsAndButton2TheOtherPlanesPlatesAndIcons()
    {
        string output = Game.Run(Start + ";tap UIGame/Button1;tap UIGame/Button2;wait 1", null, "--seed 18");
        Assert.Equal(249, Count(S(output, 1), "pickups"));
        Assert.Equal(0, Count(S(output, 2), "pickups"));
        Assert.Equal(12, Count(S(output, 2), "planes"));
        Assert.Equal(12, Plates(S(output, 2)).Length);

        string[] alone = S(output, 3);
        Assert.Equal(1, Count(alone, "planes"));
        Assert.Empty(Plates(alone));
        Assert.DoesNotContain(alone, l => l.StartsWith("UIGame/hang/"));
        Assert.Empty(Icons(alone));
        // The player's plane flies on.
        Assert.Equal(20f, Moved(alone, S(output, 4)), 1);

        // Button2 alone, then circling: a bullet ends after its 45 units in any direction, so once
        // the others' shots are gone (1 s) one at most is in flight; the pickups then rank the
        // player alone, with no error.
        string error;
        output = Game.Run(Start + ";tap UIGame/Button2;hold LeftArrow" + string.Concat(Enumerable.Repeat(";wait 0.1", 30))
            + ";release LeftArrow" + string.Concat(Enumerable.Repeat(";wait 0.5", 10)), null, "--seed 18", out error);
        for (int block = 10; block <= 33; block++)
            Assert.True(Count(S(output, block), "shots") <= 1);
        string[] end = Game.Last(output);
        Assert.Equal("Curtain", Value(end, "UIGame/ranking/name0"));
        Assert.Equal(Value(end, "UIGame/ranking/myName/exp"), Value(end, "UIGame/ranking/name0/exp"));
        Assert.DoesNotContain(end, l => l.StartsWith("UIGame/ranking/name1"));
        Assert.DoesNotContain("Exception", error);
    }
}
