using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// The match's contacts, deaths, kills and results (issue 6), through the example process: each
/// test plays a fixed script on a fixed seed and reads what the screen shows after each command.
/// The long runs are shared between the tests that read them (each is played once).
/// </summary>
public class ContactTests
{
    const string Player = "Curtain";

    // ---------------------------------------------------------------- scripts

    const string Start = "tap UIStart/start/start";

    /// <summary>After the start, flies squares (right, down, left, up, each side `side` seconds),
    /// printing every `step` seconds. A square of 60 units stays inside the map from any spawn.</summary>
    static string Square(int loops, double side = 3, double step = 0.5)
    {
        StringBuilder sb = new StringBuilder(Start + "\n");
        for (int l = 0; l < loops; l++)
            foreach (int angle in new[] { 90, 180, 270, 0 })
            {
                sb.Append("stick " + angle + "\n");
                sb.Append(Waits(side, step));
            }
        return sb.ToString();
    }

    static string Waits(double seconds, double step)
    {
        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < (int)Math.Round(seconds / step); i++)
            sb.Append("wait " + step.ToString(CultureInfo.InvariantCulture) + "\n");
        return sb.ToString();
    }

    // ---------------------------------------------------------------- shared runs

    /// <summary>Seed 95, squares for 84 s: a ram, pickups, the player's three deaths, kills, then
    /// the results panel (at about 81.3 s) and its return button.</summary>
    static readonly Lazy<Played> Seed95Squares = new Lazy<Played>(() =>
        Played.Play(Square(7) + "tap UIGame/settlementParent/returnBtn\n", 95));

    /// <summary>Seed 4, squares for 48 s: a ray, bullets and a missile hit the player; an hp pack.</summary>
    static readonly Lazy<Played> Seed4Squares = new Lazy<Played>(() => Played.Play(Square(4), 4));

    /// <summary>Seed 28, squares for 120 s: the player kills three in a row (at about 8.4, 38.9
    /// and 85.4 s) and dies at the edge at about 104.5 s.</summary>
    static readonly Lazy<Played> Seed28Squares = new Lazy<Played>(() => Played.Play(Square(10), 28));

    /// <summary>Seed 12, the player flies straight on and dies at the top edge three times (at
    /// about 11, 23 and 29 s), so the results show from 30 s; then reopenBtn.</summary>
    static readonly Lazy<Played> Seed12Reopened = new Lazy<Played>(() => Played.Play(
        Start + "\n" + Waits(35, 5) + "tap UIGame/settlementParent/reopenBtn\nwait 1\n", 12));

    // ---------------------------------------------------------------- job 1: pickups

    [Fact]
    public void PickupsGiveTheirShareAndComeBackAfterTwentySeconds()
    {
        Played a = Seed95Squares.Value, b = Seed4Squares.Value;
        Played c = Played.Play(Square(1), 12), e = Played.Play(Square(1), 5);

        // Exp cups: a step with one pickup sound and no prompt raises the score by 20, 15 or 5
        // (or, as the sound does not restart within 0.05 s, by a few cups eaten together);
        // at level 1 (before any death) the exp bar is the score out of 100.
        HashSet<int> cups = new HashSet<int>();
        foreach (Played m in new[] { a, b, c, e })
            foreach ((Screen s0, Screen s1) in m.Steps())
                if (s1.Heard("EExp") == 1 && s1.NewPrompt(s0) == null && s1.Level == s0.Level && s1.Score > s0.Score
                    && !s1.Sounds.Contains("EExplosionDeath"))
                    cups.Add(s1.Score.Value - s0.Score.Value);
        Assert.Superset(new HashSet<int> { 5, 15, 20 }, cups);
        Assert.All(cups, x => Assert.True(x % 5 == 0 && x < 100, "score rose by " + x));
        foreach (Screen s in a.InMatch().TakeWhile(s => s.Level == 1))
            Assert.Equal(s.Score.Value / 100.0, s.ExpFill.Value, 2);

        // A computer plane gets twice a cup's exp: in the first tenth of a second each computer
        // plane in the top five holds 0 or one cup's worth doubled.
        foreach (Played m in new[] { a, b, c })
            foreach ((string name, int score) in m.Screens[1].TopFive.Where(t => t.name != Player))
                Assert.Contains(score, new[] { 0, 10, 30, 40 });

        // Reaching the level's maximum: "LvUp", its sound, level 2, and a maximum hp 50 higher
        // (the hp bar, at its next refresh a second later, shows the same hp out of 250).
        Screen lvUp = c.InMatch().First(s => s.Level == 2);
        Screen beforeLvUp = c.Screens[lvUp.Index - 1], afterLvUp = c.Screens.First(s => s.T >= lvUp.T + 1);
        Assert.Equal("<color=green>LvUp</color>", lvUp.Prompt);
        Assert.Contains("EUpLv", lvUp.Sounds);
        Assert.InRange(afterLvUp.PlayerPlate.Fill * 250 - beforeLvUp.PlayerPlate.Fill * 200, 0, 6);

        // An hp pack heals 30% of the maximum.
        (Screen h0, Screen h1) = b.Steps().First(p => p.Item2.NewPrompt(p.Item1) == Got("MedicalPackage") && p.Item1.PlayerPlate.Fill < 0.7);
        Assert.Contains("EHp", h1.Sounds);
        Assert.InRange(h1.PlayerPlate.Fill - h0.PlayerPlate.Fill, 0.29, 0.311);

        // An exp pack gives 100.
        (Screen e0, Screen e1) = e.Steps().First(p => p.Item2.NewPrompt(p.Item1) == Got("ExpPackage"));
        Assert.Equal(e0.Score + 100, e1.Score);

        // Missiles add 1 to 4 to the missiles (the props button stays); scatter and ray add 1 to 4
        // and switch the skill button to props1 with their sprite.
        (Screen m0, Screen m1) = e.Steps().First(p => p.Item2.NewPrompt(p.Item1) == Got("Missle"));
        int missilesBefore = e.Screens.Take(m0.Index + 1).Last(s => s.PropsButton).Count.Value;
        Assert.True(m1.PropsButton);
        Assert.Null(m1.Props1);
        Assert.InRange(m1.Count.Value, missilesBefore + 1, missilesBefore + 4);
        Screen scatter = e.InMatch().First(s => s.Prompt == Got("ScatteringMissle"));
        Assert.Equal("sandan", scatter.Props1);
        Assert.False(scatter.PropsButton);
        Assert.InRange(scatter.Count.Value, 1, 4);
        Screen ray = c.InMatch().First(s => s.Prompt == Got("RayBall"));
        Assert.Equal("leiqiu", ray.Props1);
        Assert.InRange(ray.Count.Value, 1, 4);

        // Shield and magnet show their prompt too.
        Assert.Contains(c.InMatch(), s => s.Prompt == Got("ProtectShield"));
        Assert.Contains(b.InMatch(), s => s.Prompt == Got("Magnet"));

        // Taken pickups come back 20 s later: the count on the map only falls during the first
        // 20 s, then rises again, and never passes the 249 laid out.
        Screen[] play = a.InMatch().ToArray();
        for (int i = 1; i < play.Length && play[i].T <= 20.0; i++)
            Assert.True(play[i].Pickups <= play[i - 1].Pickups, "a pickup came back before 20 s at " + play[i].T);
        Assert.Contains(play.Zip(play.Skip(1)), p => p.Second.T > 20 && p.Second.T < 25 && p.Second.Pickups > p.First.Pickups);
        Assert.All(play, s => Assert.InRange(s.Pickups.Value, 0, 249));
    }

    static string Got(string what)
    {
        return "<color=white>Get</color><color=yellow>" + what + "</color><color=white>Props</color>";
    }

    // ---------------------------------------------------------------- job 2: hits

    [Fact]
    public void HitsTakeTheShootersAttackAndTheAlarmSoundsAtAThird()
    {
        Played b = Seed4Squares.Value, g = Played.Play(Square(2), 24);
        Func<Played, List<(Screen before, Screen after, double hp)>> Hits = m => m.Steps()
            .Where(p => p.Item1.PlayerPlate.Fill > 0 && p.Item2.PlayerPlate.Fill < p.Item1.PlayerPlate.Fill - 0.02 && p.Item1.Level == p.Item2.Level)
            .Select(p => (p.Item1, p.Item2, (p.Item1.PlayerPlate.Fill - p.Item2.PlayerPlate.Fill) * PlayerMaxHp(p.Item1.Level.Value)))
            .ToList();
        List<(Screen before, Screen after, double hp)> hits = Hits(b);

        // The player's own bullets (one a second, sounding EBullet1, EBullet2 or ESendMissle) pass
        // through it: its hp bar only falls at the level-up (200 of 250) until the first hit from
        // another plane, 14 s in.
        Screen firstHit = hits[0].after;
        Assert.True(firstHit.T > 14);
        foreach ((Screen s0, Screen s1) in b.Steps().TakeWhile(p => p.Item2 != firstHit))
            Assert.True(s1.PlayerPlate.Fill >= s0.PlayerPlate.Fill || s1.Level > s0.Level, "hp fell at " + s1.T);
        Assert.True(b.InMatch().TakeWhile(s => s != firstHit).Sum(s => s.Sounds.Count(x => x.StartsWith("EBullet"))) >= 6);

        // A ray takes 100 and halves the speed for 3 s.
        var rayHit = hits.First(h => Math.Abs(h.hp - 100) <= 4);
        Assert.DoesNotContain("EMissleExplosion", rayHit.after.Sounds);
        foreach (Screen s in b.InMatch().Where(s => s.T > rayHit.after.T + 0.4 && s.T < rayHit.after.T + 2.5 && s.Command.StartsWith("wait")))
            Assert.InRange(b.Speed(s), 9, 11);
        foreach (Screen s in b.InMatch().Where(s => s.T > rayHit.after.T + 3.6 && s.T < rayHit.after.T + 8 && s.Command.StartsWith("wait")))
            Assert.InRange(b.Speed(s), 19, 21);

        // A bullet takes the shooter's bullet attack (10 to 25, plus 2 a level).
        Assert.Contains(hits, h => h.hp >= 8 && h.hp <= 36 && !h.after.Sounds.Contains("EMissleExplosion"));

        // A missile (seed 24, at about 22.4 s) takes the shooter's missile attack (60, plus 5 a
        // level), explodes, and pushes the plane back (it stops flying forward for 0.3 s).
        var missileHit = Hits(g).First(h => h.after.Sounds.Contains("EMissleExplosion"));
        Assert.InRange(missileHit.hp, 56, 86);
        Assert.True(g.Speed(missileHit.after) < 15);

        // No alarm above a third of the maximum; at a third or below, the alarm.
        Assert.DoesNotContain(b.Screens, s => s.Sounds.Contains("EAlarm"));
        Played a = Seed95Squares.Value;
        List<Screen> alarms = a.InMatch().Where(s => s.Sounds.Contains("EAlarm")).ToList();
        Assert.NotEmpty(alarms);
        Assert.All(alarms, s => Assert.True(s.PlayerPlate.Fill <= 0.34, "alarm at " + s.PlayerPlate.Fill));
        Screen low = a.InMatch().First(s => s.PlayerPlate.Fill > 0 && s.PlayerPlate.Fill <= 0.33);
        Assert.Contains("EAlarm", low.Sounds);
    }

    /// <summary>The player's plane (feiji1, 200 hp, no life upgrade) gains 50 hp a level.</summary>
    static double PlayerMaxHp(int level)
    {
        return 200 + 50 * (level - 1);
    }

    // ---------------------------------------------------------------- job 3: ramming

    [Fact]
    public void RammingCostsBothPlanesTheWeakerOnesHp()
    {
        Played f = Played.Play(Square(1), 16), a = Seed95Squares.Value;

        // Equal hp (200 each, at about 2.7 s): both planes are left at exactly 0 and each is
        // credited the other.
        (Screen e0, Screen e1) = f.Steps().First(p => p.Item2.PlayerPlate.Fill == 0 && p.Item1.PlayerPlate.Fill == 1);
        Assert.Equal(1.0, e0.Plate("Cecil").Fill);
        Assert.Equal(0.0, e1.Plate("Cecil").Fill);
        Assert.Equal(2, e1.Heard("EExplosionDeath"));
        Assert.Contains(Kill("Cecil", Player), e1.Announcements);
        Assert.Contains(f.Screens, s => s.Announcements.Contains(Kill(Player, "Cecil")));

        // Unequal (at about 2.7 s): Castor, at its full 180, is left at exactly 0, and the player
        // loses as much hp as Castor had.
        (Screen r0, Screen r1) = a.Steps().First(p => p.Item2.Announcements.Contains(Kill(Player, "Castor")) && !p.Item1.Announcements.Contains(Kill(Player, "Castor")));
        double castor = r0.Plate("Castor").Fill;
        Assert.Equal(0.0, r1.Plate("Castor").Fill);
        Assert.True(r1.PlayerPlate.Fill > 0);
        double lost = (r0.PlayerPlate.Fill - r1.PlayerPlate.Fill) * PlayerMaxHp(r0.Level.Value);
        Assert.Contains(new[] { 180, 200, 220 }.SelectMany(b => Enumerable.Range(0, 4).Select(k => b + 50 * k)),
            max => Math.Abs(castor * max - lost) <= 3);
        Assert.Contains("EExplosionDeath", r1.Sounds);
    }

    static string Kill(string killer, string victim)
    {
        return "<color=blue>" + killer + "</color><color=white>Kill</color> <color=red>" + victim + "</color>";
    }

    // ---------------------------------------------------------------- job 4: deaths

    [Fact]
    public void DeathCostsTheLevelsExpAndALifeAndThePlaneComesBack()
    {
        Played a = Seed95Squares.Value, f = Played.Play(Start + "\nhold LeftArrow\n" + Waits(17, 0.1), 2);

        // Shot down at level 2: the explosion, and the 140 exp of level 2 are lost. About 135 of
        // level 2's 400 were held, so the plane is back at level 1 and the rest is taken from its 100.
        (Screen d0, Screen d1) = a.Steps().Last(p => p.Item1.PlayerPlate.Fill > 0 && p.Item2.PlayerPlate.Fill <= 0);
        Assert.Equal(2, d0.Level);
        Assert.Contains("EExplosionDeath", d1.Sounds);
        Assert.Equal(d0.Score - 140, d1.Score);
        Assert.Equal(1, d1.Level);
        Assert.InRange(d1.ExpFill.Value, (d0.ExpFill.Value * 400 - 40) / 100 - 0.02, (d0.ExpFill.Value * 400 - 40) / 100 + 0.02);

        // The player comes back 1 s after: until then the camera stays where it died; then at a
        // new spot, with full hp, one life icon fewer and 5 missiles.
        var deaths = a.Steps().Where(p => p.Item1.PlayerPlate.Fill > 0 && p.Item2.PlayerPlate.Fill <= 0 && p.Item2.Lives > 1).ToList();
        Assert.Equal(2, deaths.Count);
        foreach ((Screen k0, Screen k1) in deaths)
        {
            Screen dead = a.Screens.First(s => s.Index > k1.Index && s.T >= k1.T + 0.5);
            Screen back = a.Screens.First(s => s.Index > k1.Index && s.T >= k1.T + 1.0);
            Assert.Equal(k1.Camera, dead.Camera);
            Assert.Equal(k1.Lives, dead.Lives);
            Assert.True(Distance(k1.Camera.Value, back.Camera.Value) > 20);
            Assert.Equal(1.0, back.PlayerPlate.Fill);
            Assert.Equal(k1.Lives - 1, back.Lives);
            Assert.Equal(5, back.Count);
            Assert.True(back.PropsButton);
        }

        // A computer plane (Cecil, down at about 12.9 s) comes back after 3 s, with full hp.
        (Screen c0, Screen c1) = f.Steps().First(p => p.Item1.Plate("Cecil").Fill > 0 && p.Item2.Plate("Cecil").Fill <= 0);
        Screen last = f.Screens.Last(s => s.Index > c1.Index && s.Plate("Cecil").Fill <= 0);
        Screen revived = f.Screens[last.Index + 1];
        Assert.Equal(1.0, revived.Plate("Cecil").Fill);
        Assert.InRange(revived.T - c0.T, 3.0, 3.6);
        Assert.InRange(last.T - c1.T, 2.4, 3.0);

        // Flying past the map's edge (y 143) kills at once: 1000 hp off a full 250.
        Played edge = Played.Play(Start + "\n" + Waits(12.5, 0.5), 12);
        (Screen g0, Screen g1) = edge.Steps().First(p => p.Item2.Sounds.Contains("EAccidentalDeath"));
        Assert.Equal(1.0, g0.PlayerPlate.Fill);
        Assert.Equal(-3.0, g1.PlayerPlate.Fill);
        Assert.True(g1.Camera.Value.y > 143, "died at " + g1.Camera);
        Assert.Empty(g1.Announcements);
        Assert.Equal(2, edge.Screens.Last().Lives);

        // A whirlpool kills at once: 1000 hp off a full 200, touching a whirlpool (once the
        // shield picked up at the start has ended, 3 s later).
        Played pool = Played.Play(Start + "\nstick 90\n" + Waits(1.5, 0.1) + "stick 220\n" + Waits(2.5, 0.1), 12);
        (Screen w0, Screen w1) = pool.Steps().First(p => p.Item2.Sounds.Contains("EAccidentalDeath"));
        Assert.Equal(1.0, w0.PlayerPlate.Fill);
        Assert.Equal(-4.0, w1.PlayerPlate.Fill);
        Assert.Contains(w1.Whirlpools, w => Distance(w, w1.Camera.Value) < 4.5);
    }

    static double Distance((double x, double y) p, (double x, double y) q)
    {
        return Math.Sqrt((p.x - q.x) * (p.x - q.x) + (p.y - q.y) * (p.y - q.y));
    }

    // ---------------------------------------------------------------- job 5: kills

    [Fact]
    public void KillsWithThePlayerAreAnnouncedAndTheRankingFollows()
    {
        Played f = Seed28Squares.Value, a = Seed95Squares.Value;

        // Announcements of kills the player takes part in, one at a time; the combo counts the
        // player's kills since its last death.
        string[] seen = a.Screens.SelectMany(s => s.Announcements).Distinct().ToArray();
        Assert.Equal(new[] { Kill(Player, "Castor"), Kill("Mo Maek", Player), Kill(Player, "Mo Maek"), Kill("Ashley", Player), Kill("Baslilon", Player) }, seen);
        Assert.Equal(1, f.Screens.First(s => s.Announcements.Contains(Kill(Player, "Baslilon"))).Combo);
        Assert.Equal(2, f.Screens.Last(s => s.Announcements.Contains(Kill(Player, "Baslilon"))).Combo);
        Assert.Equal(0, a.InMatch().Last().Combo);

        // The third in a row (Alana, at about 85.4 s) is announced as a streak, with its sound, and
        // so is the streak's end when the player dies at the edge (about 104.5 s).
        Screen third = f.Screens.First(s => s.Announcements.Contains(Kill(Player, "Alana")));
        Assert.Contains("E3K", third.Sounds);
        Assert.Equal(3, third.Combo);
        Screen streak = f.Screens.First(s => s.Announcements.Contains("<color=blue>" + Player + "</color><color=white>BigKillUnusualKill</color>"));
        Assert.True(streak.Index > third.Index);
        Screen playerDown = f.Screens.First(s => s.Index > third.Index && s.PlayerPlate.Fill <= 0);
        Screen end = f.Screens.First(s => s.Announcements.Contains(" <color=blue>Alana</color>End<color=red>" + Player + "</color>"));
        Assert.True(end.Index > streak.Index && end.Index >= playerDown.Index);
        Assert.DoesNotContain(f.Screens, s => s.Sounds.Contains("E4K"));
        // Button2 after the streak, then straight on to the top edge: the last victim is gone, so
        // the end says the streak was ended by accident.
        Played cleared = Played.Play(Square(7) + "tap UIGame/Button2\nstick 0\n" + Waits(15, 0.5), 28);
        Assert.Contains(cleared.Screens, s => s.Announcements.Contains("<color=blue>" + Player + "</color>意外被终结"));

        // The top five are the five best scores, and the player's rank follows its score.
        foreach (Played m in new[] { a, f })
            foreach (Screen s in m.InMatch().Where(s => s.TopFive.Count > 0))
            {
                int[] top = s.TopFive.Select(t => t.score).ToArray();
                Assert.Equal(5, top.Length);
                Assert.Equal(top.OrderByDescending(x => x), top);
                int above = top.Count(x => x > s.Score);
                if (above < 5)
                {
                    Assert.Equal(above + 1, s.Rank);
                    Assert.Contains(s.TopFive, t => t.score == s.Score);
                }
                else
                    Assert.True(s.Rank > 5);
            }
    }

    // ---------------------------------------------------------------- job 6: results

    [Fact]
    public void ResultsShowTheGoldEarnedAndLeadBackOrIntoANewMatch()
    {
        Played a = Seed95Squares.Value;

        // The third death: the results, with the victory sound and no life icon left.
        Screen opened = a.Screens.First(s => s.Settlement.Count > 0);
        Screen before = a.Screens[opened.Index - 1];
        Assert.Contains("EVictory", opened.Sounds);
        Assert.Equal(0, opened.Lives);
        Assert.Null(opened.Camera);
        int score = int.Parse(opened.Settlement["score"]), kills = int.Parse(opened.Settlement["combo"]);
        int hit = int.Parse(opened.Settlement["hit"]), streak = int.Parse(opened.Settlement["ranking"]);
        int gold = int.Parse(opened.Settlement["gold"]);
        Assert.Equal(before.Score, score);
        Assert.True(kills > 0);
        Assert.InRange(streak, 1, kills);
        Assert.InRange(hit, 0, 100);
        Assert.Equal(score / 100 + 4 * kills + 4 * streak, gold);
        Assert.Contains("UIGame/settlementParent/returnBtn (button)", opened.Lines);
        Assert.Contains("UIGame/settlementParent/reopenBtn (button)", opened.Lines);

        // Back on the start screen, the gold earned is the player's.
        Screen start = a.Screens.Last();
        Assert.Contains("UIStart/start/gold: " + gold, start.Lines);
        Assert.DoesNotContain(start.Lines, l => l.StartsWith("UIGame/"));

        // reopenBtn: a new match, three lives, nothing scored yet, the plane flying.
        Played d = Seed12Reopened.Value;
        Screen results = d.Screens[d.Screens.Length - 3];
        Assert.NotEmpty(results.Settlement);
        Screen again = d.Screens[d.Screens.Length - 2], later = d.Screens.Last();
        Assert.Empty(again.Settlement);
        Assert.Equal(3, again.Lives);
        Assert.Equal(0, again.Score);
        Assert.Equal(1, again.Level);
        Assert.Equal(0, again.Combo);
        Assert.Equal(5, again.Count);
        Assert.Equal(12, again.Planes);
        // The match clock starts again from 5:00.
        Assert.Contains("UIGame/time: 4:59", again.Lines);
        Assert.InRange(Distance(again.Camera.Value, later.Camera.Value), 19, 21);
    }

    // ---------------------------------------------------------------- job 7: computer planes

    [Fact]
    public void ComputerPlanesTurnBackAtTheEdgesAndSpeedOffWhenWeak()
    {
        Screen[] s = Played.Play(Start + "\nhold LeftArrow\n" + Waits(120, 0.5), 4).InMatch().ToArray();
        Func<(double x, double y), (double x, double y), double> step = (p, q) => Math.Sqrt((p.x - q.x) * (p.x - q.x) + (p.y - q.y) * (p.y - q.y));
        Func<(double x, double y), bool> inBand = p => Math.Abs(p.y) > 128 || Math.Abs(p.x) > 240;
        Func<(double x, double y), bool> inside = p => Math.Abs(p.y) < 118 && Math.Abs(p.x) < 230;
        bool turnedBack = false, spedOff = false, rammed = false;
        for (int i = 1; i + 10 < s.Length; i++)
            foreach (string name in s[i].Others.Keys)
            {
                if (!s[i - 1].Others.ContainsKey(name) || !s[i + 2].Others.ContainsKey(name))
                    continue;
                // In the edge band, then back inside within 5 s, flying on all the while (no respawn).
                if (inBand(s[i].Others[name]))
                    for (int j = i + 1; j <= i + 10 && step(s[j - 1].Others[name], s[j].Others[name]) < 15; j++)
                        turnedBack |= inside(s[j].Others[name]);
                // Hit below a third of its maximum, then 2.5 times its speed (about 50 units a second).
                Plate before = s[i - 1].Plates.FirstOrDefault(p => p.Name == name), after = s[i].Plates.FirstOrDefault(p => p.Name == name);
                if (before != null && after != null && after.Fill < before.Fill && after.Fill > 0 && after.Fill < 0.33)
                    spedOff |= step(s[i].Others[name], s[i + 1].Others[name]) > 20 && step(s[i + 1].Others[name], s[i + 2].Others[name]) > 20;
                // At half its maximum or more, 2.5 times its speed: a ramming run at a weak target.
                if (after != null && after.Fill >= 0.5)
                    rammed |= new[] { step(s[i].Others[name], s[i + 1].Others[name]), step(s[i + 1].Others[name], s[i + 2].Others[name]) }.All(d => d > 20 && d < 30);
            }
        Assert.True(turnedBack);
        Assert.True(spedOff);
        Assert.True(rammed);
    }

    // ---------------------------------------------------------------- reading the screens

    /// <summary>A plate over a plane: its name, its hp bar (1 when not shown) and its life icons.</summary>
    public class Plate
    {
        public string Name;
        public double Fill = 1;
        public int Lives;
    }

    /// <summary>What the example printed after one command.</summary>
    public class Screen
    {
        public int Index;
        public string Command = "";
        /// <summary>Seconds since the start screen: each wait its time, any other command 0.1 s.</summary>
        public double T;
        public string[] Lines;
        public List<Plate> Plates = new List<Plate>();
        public List<string> Sounds = new List<string>();
        public int? Score, Rank, Combo, Level, Count, Planes, Pickups;
        public double? ExpFill;
        public string Prompt, Props1;
        public bool PropsButton;
        public List<string> Announcements = new List<string>();
        public List<(string name, int score)> TopFive = new List<(string, int)>();
        public (double x, double y)? Camera;
        public List<(double x, double y)> Whirlpools = new List<(double, double)>();
        public Dictionary<string, (double x, double y)> Others = new Dictionary<string, (double, double)>();
        public Dictionary<string, string> Settlement = new Dictionary<string, string>();

        public Plate PlayerPlate { get { return Plates[0]; } }
        public int? Lives { get { return Plates.Count > 0 ? Plates[0].Lives : (int?)null; } }

        public Plate Plate(string name)
        {
            return Plates.First(p => p.Name == name);
        }

        public int Heard(string sound)
        {
            return Sounds.Count(s => s == sound);
        }

        /// <summary>The pickup or level prompt if it changed since the screen before.</summary>
        public string NewPrompt(Screen before)
        {
            return Prompt != before.Prompt ? Prompt : null;
        }

        static readonly Regex Fill = new Regex(@" fill (-?[0-9.]+)$");
        static readonly Regex Other = new Regex(@"^plane (.+): (-?[0-9.]+), (-?[0-9.]+) heading");

        public static Screen Parse(int index, string block, double t)
        {
            string[] lines = block.Split('\n').Select(l => l.TrimEnd('\r')).ToArray();
            Screen s = new Screen { Index = index, T = t };
            if (index > 0)
            {
                s.Command = lines[0];
                lines = lines.Skip(1).ToArray();
            }
            s.Lines = lines;
            string[] names = new string[5];
            int?[] scores = new int?[5];
            for (int i = 0; i < lines.Length; i++)
            {
                string l = lines[i];
                System.Text.RegularExpressions.Match other = Other.Match(l);
                if (other.Success)
                    s.Others[other.Groups[1].Value] = (double.Parse(other.Groups[2].Value, CultureInfo.InvariantCulture), double.Parse(other.Groups[3].Value, CultureInfo.InvariantCulture));
                if (l.StartsWith("UIGame/hang/hang/name: "))
                {
                    Plate p = new Plate { Name = l.Substring("UIGame/hang/hang/name: ".Length) };
                    int k = i + 1;
                    if (k < lines.Length && lines[k].StartsWith("UIGame/hang/hang/hangPif"))
                    {
                        System.Text.RegularExpressions.Match m = Fill.Match(lines[k]);
                        p.Fill = m.Success ? double.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture) : 1;
                        k++;
                    }
                    while (k < lines.Length && lines[k].StartsWith("UIGame/hang/hang/life/life"))
                    {
                        p.Lives++;
                        k++;
                    }
                    s.Plates.Add(p);
                }
                else if (l.StartsWith("sounds: "))
                    s.Sounds = l.Substring(8).Split(", ").ToList();
                else if (l.StartsWith("UIGame/ranking/myName/exp: "))
                    s.Score = int.Parse(l.Substring("UIGame/ranking/myName/exp: ".Length));
                else if (l.StartsWith("UIGame/ranking/myName/ranking: "))
                    s.Rank = int.Parse(l.Substring("UIGame/ranking/myName/ranking: ".Length));
                else if (Regex.IsMatch(l, @"^UIGame/ranking/name\d: "))
                    names[l[19] - '0'] = l.Substring(22);
                else if (Regex.IsMatch(l, @"^UIGame/ranking/name\d/exp: "))
                    scores[l[19] - '0'] = int.Parse(l.Substring(26));
                else if (l.StartsWith("UIGame/combo: "))
                    s.Combo = int.Parse(l.Substring(14));
                else if (l.StartsWith("UIGame/lv: "))
                    s.Level = int.Parse(l.Substring(11));
                else if (l.StartsWith("UIGame/count: "))
                    s.Count = int.Parse(l.Substring(14));
                else if (l.StartsWith("UIGame/exp []"))
                {
                    System.Text.RegularExpressions.Match m = Fill.Match(l);
                    s.ExpFill = m.Success ? double.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture) : 1;
                }
                else if (l.StartsWith("UIGame/promptParent/upgrade: "))
                    s.Prompt = l.Substring("UIGame/promptParent/upgrade: ".Length);
                else if (l.StartsWith("UIGame/announcement: ") || l.StartsWith("UIGame/announcement1: "))
                    s.Announcements.Add(l.Substring(l.IndexOf(": ") + 2));
                else if (l.StartsWith("UIGame/props1 ["))
                    s.Props1 = l.Substring(15, l.IndexOf(']') - 15);
                else if (l == "UIGame/props (button)")
                    s.PropsButton = true;
                else if (l.StartsWith("camera: "))
                {
                    string[] xy = l.Substring(8).Split(", ");
                    s.Camera = (double.Parse(xy[0], CultureInfo.InvariantCulture), double.Parse(xy[1], CultureInfo.InvariantCulture));
                }
                else if (l.StartsWith("planes: "))
                {
                    System.Text.RegularExpressions.Match m = Regex.Match(l, @"^planes: (\d+), pickups: (\d+)");
                    s.Planes = int.Parse(m.Groups[1].Value);
                    s.Pickups = int.Parse(m.Groups[2].Value);
                }
                else if (l.StartsWith("whirlpools: "))
                    foreach (string w in l.Substring(12).Split("; "))
                    {
                        string[] xy = w.Split(' ')[0].Split(',');
                        s.Whirlpools.Add((double.Parse(xy[0], CultureInfo.InvariantCulture), double.Parse(xy[1], CultureInfo.InvariantCulture)));
                    }
                else if (l.StartsWith("UIGame/settlementParent/") && l.Contains(": "))
                    s.Settlement[l.Substring(24, l.IndexOf(": ") - 24)] = l.Substring(l.IndexOf(": ") + 2);
            }
            for (int i = 0; i < 5; i++)
                if (names[i] != null && scores[i] != null)
                    s.TopFive.Add((names[i], scores[i].Value));
            return s;
        }
    }

    /// <summary>One run of the example: the screen after each command.</summary>
    public class Played
    {
        public Screen[] Screens;

        public static Played Play(string script, int seed)
        {
            string output = Game.Run(script, null, "--seed " + seed);
            string[] blocks = output.Split("\n> ");
            List<Screen> screens = new List<Screen>();
            double t = 0;
            for (int i = 0; i < blocks.Length; i++)
            {
                if (i > 0)
                {
                    string command = blocks[i].Split('\n')[0].Trim();
                    t += command.StartsWith("wait ") ? double.Parse(command.Substring(5), CultureInfo.InvariantCulture) : 0.1;
                    t = Math.Round(t, 2);
                }
                screens.Add(Screen.Parse(i, blocks[i], t));
            }
            return new Played { Screens = screens.ToArray() };
        }

        /// <summary>The screens of the match in play (with the camera and the player's plate).</summary>
        public IEnumerable<Screen> InMatch()
        {
            return Screens.Where(s => s.Camera != null && s.Plates.Count > 0);
        }

        /// <summary>Each screen of the match in play with the one before it.</summary>
        public IEnumerable<(Screen, Screen)> Steps()
        {
            for (int i = 1; i < Screens.Length; i++)
                if (Screens[i - 1].Plates.Count > 0 && Screens[i].Plates.Count > 0 && Screens[i - 1].Score != null && Screens[i].Score != null)
                    yield return (Screens[i - 1], Screens[i]);
        }

        /// <summary>How fast the camera (the player) moved into this screen, units a second.</summary>
        public double Speed(Screen s)
        {
            Screen before = Screens[s.Index - 1];
            (double x, double y) p = before.Camera.Value, q = s.Camera.Value;
            return Math.Sqrt((p.x - q.x) * (p.x - q.x) + (p.y - q.y) * (p.y - q.y)) / (s.T - before.T);
        }
    }
}
