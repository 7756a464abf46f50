/*
 * Calls the game's rule classes directly, with no tap script, and checks their numbers: experience
 * and levels, life and alarms, skill stock and cooldowns, plane upgrades, plane choice, currency,
 * data tables, pointer positions, kill streaks and ad calls. Tests that touch shared singletons
 * save the fields they change and put them back in a finally block, so that later tests see the
 * same state. The tuple helpers gather several getters so that one assertion checks them together.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using A = EAttribute;
using T = AttackType;

// Rules called directly. Hero, ReadData, KillManage and Main keep static state: one class, never parallel.
public class RuleTests
{
    /// <summary>
    /// Static constructors run once per class. A null row for level 1 is the sign that the tables
    /// are not loaded yet.
    /// </summary>
    static RuleTests()
    {
        // ReadData.Init throws when called twice: once for the whole test assembly.
        if (ReadData.Instance.GetExpData(1) == null)
            ReadData.Instance.Init();
    }

    /// <summary>
    /// The order is level, experience in the current level, experience needed for the level, and
    /// total experience gained.
    /// </summary>
    static (int, int, int, int) Exp(StatAttribute s) => (s.GetLv(), s.GetCurExp(), s.GetMaxExp(), s.GetIntegral());
    static (int, int, int, int) Chances(StatAttribute s) => (s.GetLv(), s.escapeChance, s.propsProbabilityChance, s.collisionChance);
    static (T, int) Use(SkillMange s) => (s.curUse, s.GetProps());
    static (int, int, int, int) Stats(StatAttribute s) => (s.GetAttribute(A.EMaxLife), Life(s), s.GetAttribute(A.EBulletAttack), s.GetAttribute(A.EMissileAttack));
    static int Life(StatAttribute s) => s.GetAttribute(A.ELife);

    /// <summary>
    /// The eight values set base life 200, speed 20, turn 15, bullet 10, missile attack 60 and
    /// missile speed 60, plus a 1 and the transform whose scale tracks the level.
    /// </summary>
    static StatAttribute NewStat(out Transform size)
    {
        size = new GameObject().transform;
        StatAttribute stat = new StatAttribute();
        stat.Init(200, 20, 15, 10, 60, 60, 1, size);
        return stat;
    }

    [Fact]
    public void ExperienceGainsOneLevelWithTheRemainderAndLosesOneWithTheShortfall()
    {
        var stat = NewStat(out Transform size);
        // 60 of the 100 needed at level 1, so the level stays 1.
        stat.AddExp(60);
        Assert.Equal((1, 60, 100, 60), Exp(stat));

        stat.AddExp(70);
        // 60 + 70 = 130 passes 100, leaving 30 at level 2, where 400 is needed. Level 2 adds 50
        // life and 0.1 scale, and turns bullet 10 into 12 and missile 60 into 65, while current
        // life stays 200.
        Assert.Equal((2, 30, 400, 130), Exp(stat));
        Assert.Equal(1.1f, size.localScale.x, 3);
        Assert.Equal((250, 200, 12, 65), Stats(stat));

        // 30 - 50: a shortfall of 20 is taken from a full bar of level 1.
        stat.ReductionExp(50);
        Assert.Equal((1, 80, 100, 80), Exp(stat));
        Assert.Equal(1f, size.localScale.x, 3);
        Assert.Equal((200, 200, 10, 60), Stats(stat));

        // 80 - 30 stays inside level 1, so only the experience and the total drop.
        stat.ReductionExp(30);
        Assert.Equal((1, 50, 100, 50), Exp(stat));
    }

    [Fact]
    public void ExperienceShortfallAtLevelOneEndsAtZero()
    {
        var stat = NewStat(out _);
        stat.AddExp(10);
        stat.ReductionExp(30);
        // 10 - 30 would drop below level 1, but level 1 is the floor, so experience stops at 0
        // instead of going negative.
        Assert.Equal((1, 0, 100, 0), Exp(stat));
    }

    [Fact]
    public void ChancesGrowThirtyALevelUpToLevelFiveWhileTheSizeKeepsGrowing()
    {
        var stat = NewStat(out Transform size);
        stat.AddExp(stat.GetMaxExp());
        stat.AddExp(stat.GetMaxExp());
        // Two full bars give level 3, and each chance is 30 per level: 3 × 30 = 90.
        Assert.Equal((3, 90, 90, 90), Chances(stat));
        for (int i = 0; i < 3; i++)
            stat.AddExp(stat.GetMaxExp());
        // Level 6 still gives 150 = 5 × 30, while the scale keeps adding 0.1 a level: 1 + 5 × 0.1
        // = 1.5.
        Assert.Equal((6, 150, 150, 150), Chances(stat));
        Assert.Equal(1.5f, size.localScale.x, 3);
    }

    [Fact]
    public void LifeIsClampedToTheBuffedMaximumAndAlarmsAtAThird()
    {
        var stat = NewStat(out _);
        stat.AddExp(100); // level 2: maximum 200 + 50
        stat.AddHp(30);
        // 200 + 30 fits under the level-2 maximum of 250.
        Assert.Equal(230, Life(stat));
        stat.AddHp(100);
        Assert.Equal((250, false), (Life(stat), stat.IsAlarm()));
        stat.ReductionHp(166);
        Assert.False(stat.IsAlarm()); // 84 > 250 / 3
        stat.ReductionHp(1);
        Assert.True(stat.IsAlarm()); // 83

        stat.AutomaticHp(); // 1% of 250
        // 1% of 250 is 2.5, and life rises by 2, from 83 to 85.
        Assert.Equal(85, Life(stat));
        stat.FullHp();
        stat.AutomaticHp();
        Assert.Equal(250, Life(stat));

        stat.ReductionHp(300);
        Assert.Equal(-50, Life(stat));
        stat.ReductionHp(10); // dead: no more damage
        Assert.Equal(-50, Life(stat));
    }

    [Fact]
    public void RayAndScatterFallBackToMissilesWhenTheirStockRunsOut()
    {
        SkillMange skill = new SkillMange();
        // A new skill set selects missiles with a stock of 5.
        Assert.Equal((T.EMissile, 5), Use(skill));
        skill.SetProps(T.ERay, 2);
        skill.ReduceProps(T.ERay);
        // Selecting ray with 2 and using one leaves ray selected with 1.
        Assert.Equal((T.ERay, 1), Use(skill));
        skill.ReduceProps(T.ERay);
        Assert.Equal((T.EMissile, 5), Use(skill));

        skill.AddProps(T.ScatteringMissile, 1);
        // A pickup of scattering missiles selects them at once.
        Assert.Equal((T.ScatteringMissile, 1), Use(skill));
        skill.ReduceProps(T.ScatteringMissile);
        Assert.Equal((T.EMissile, 5), Use(skill));

        skill.AddProps(T.ERay, 3);
        skill.AddProps(T.EMissile, 1); // picking missiles drops the ray stock
        Assert.Equal((T.EMissile, 6, 0), (skill.curUse, skill.GetProps(), skill.rayCount));
    }

    [Fact]
    public void FiringWaitsForTheCooldownAndMissilesRegrowOnlyBelowFive()
    {
        // The frame time is set by hand so that each Update advances the timers by 0.2 s; the old
        // value is put back in the finally block.
        float deltaTime = Time.deltaTime;
        try
        {
            Time.deltaTime = 0.2f;
            SkillMange skill = new SkillMange();
            Assert.Equal((true, false), (skill.IsSendMissle(T.EMissile), skill.IsSendMissle(T.ERay))); // no ray stock
            skill.SendSkillOnCD();
            skill.Update(); // 0.1 s left
            // One 0.2 s frame leaves 0.1 s, so the cooldown is 0.3 s and firing stays blocked
            // until the second frame.
            Assert.Equal((true, false), (skill.IsCD(), skill.IsSendMissle(T.EMissile)));
            skill.Update();
            Assert.Equal((false, true), (skill.IsCD(), skill.IsSendMissle(T.EMissile)));
            // With the stock still at 5, no regrowth time builds up.
            Assert.Equal(0f, skill.m_curGrowthTime); // full stock: no regrowth

            // Using one missile leaves 4, under the limit of 5, so regrowth starts even though ray
            // is then selected.
            skill.ReduceProps(T.EMissile);
            skill.SetProps(T.ERay, 1);
            Assert.Equal((true, false), (skill.IsGrowthMissile(), skill.IsGrowthMissileShow())); // shown only under missiles
            skill.Update(); // regrowth counts under ray too
            Assert.Equal(0.2f, skill.m_curGrowthTime, 3);

            skill.AddProps(T.EMissile, 3); // 7 missiles: regrowth pauses
            skill.Update();
            Assert.False(skill.IsGrowthMissile());
            Assert.Equal(0.2f, skill.m_curGrowthTime, 3);
        }
        finally
        {
            Time.deltaTime = deltaTime;
        }
    }

    [Fact]
    public void PlaneUpgradesStepTheStatsCostMoreEachLevelAndStopAtTwenty()
    {
        // Plane 4: life 220, speed 21, bullet 20, missile speed 60, gold1 100, gold2 150.
        PlandCurLv plane = new PlandCurLv { data = ReadData.Instance.GetIdPlaneData(4), lifeLv = 3, speedLv = 2, bulletAttackLv = 1, missileSpeedLv = 19 };
        // Life rises 10 a level (220 + 3 × 10), speed 1 a level (21 + 2) and bullet 2 a level (20
        // + 2).
        Assert.Equal((250, 260), (plane.GetAttribute(A.ELife), plane.GetNextAttribute(A.ELife)));
        Assert.Equal((23, 24), (plane.GetAttribute(A.ESpeed), plane.GetNextAttribute(A.ESpeed)));
        Assert.Equal((22, 24), (plane.GetAttribute(A.EBulletAttack), plane.GetNextAttribute(A.EBulletAttack)));
        // The price is gold1 + gold2 × level: 100 + 150 × 3 = 550 for life, and 100 for turn at
        // level 0.
        Assert.Equal((550, 100), (plane.GetUpAttributeLv(A.ELife), plane.GetUpAttributeLv(A.ETurn)));

        Assert.False(plane.IsBeyondLimit(A.EMissileSpeed));
        plane.AddAttribute(A.EMissileSpeed);
        // Missile speed rises 2 a level, 60 + 20 × 2 = 100, and level 20 is the limit.
        Assert.Equal((true, 100), (plane.IsBeyondLimit(A.EMissileSpeed), plane.GetAttribute(A.EMissileSpeed)));
        // The plane id comes first, then the six levels in the order life, speed, turn, bullet,
        // missile attack, missile speed, ended by a semicolon.
        Assert.Equal("4,3,2,0,1,0,20;", plane.GetStrAttributeLv());
    }

    [Fact]
    public void PlaneChoiceWrapsRoundTheOwnedPlanes()
    {
        // Hero is a singleton, so the owned planes, their count and the current plane are saved
        // here and put back in the finally block.
        Hero hero = Hero.Instance;
        (Dictionary<int, PlandCurLv> owned, int count, PlandCurLv current) = (hero.havePlane, hero.HavePlaneCount, hero.curPlandCurLv);
        try
        {
            (hero.havePlane, hero.HavePlaneCount) = (new Dictionary<int, PlandCurLv>(), 0);
            // With a single plane, both directions lead back to the same plane.
            hero.curPlandCurLv = hero.AddPlandCurLv(1);
            Assert.Equal((1, 1), (hero.GetPlane(1), hero.GetPlane(2)));

            PlandCurLv second = hero.AddPlandCurLv(2), third = hero.AddPlandCurLv(3);
            // Adding a plane that is already owned gives back the same object and does not raise
            // the count.
            Assert.Same(second, hero.AddPlandCurLv(2));
            Assert.Equal((3, 3), (hero.HavePlaneCount, third.pos));
            // From plane 1, direction 1 wraps to the last plane (3) and direction 2 moves to the
            // next one (2).
            Assert.Equal((3, 2), (hero.GetPlane(1), hero.GetPlane(2)));
            hero.curPlandCurLv = second;
            Assert.Equal((1, 3), (hero.GetPlane(1), hero.GetPlane(2)));
            hero.curPlandCurLv = third;
            // From the last plane, direction 2 wraps round to 1.
            Assert.Equal((2, 1), (hero.GetPlane(1), hero.GetPlane(2)));
        }
        finally
        {
            (hero.havePlane, hero.HavePlaneCount, hero.curPlandCurLv) = (owned, count, current);
        }
    }

    [Fact]
    public void CurrencyChecksEachBalanceAndReducesWithoutACheck()
    {
        Currency currency = new Currency();
        // A zero amount passes even with an empty balance, and the check is "at least", so 100
        // passes and 101 fails.
        Assert.Equal((true, false), (currency.isHaveCurrency(ECurrency.EGold, 0), currency.isHaveCurrency(ECurrency.EGold, 1)));
        currency.AddCurrency(ECurrency.EGold, 100);
        Assert.Equal((true, false), (currency.isHaveCurrency(ECurrency.EGold, 100), currency.isHaveCurrency(ECurrency.EGold, 101)));
        Assert.False(currency.isHaveCurrency(ECurrency.EDiamond, 1));

        currency.AddCurrency(ECurrency.EDiamond, 5);
        currency.reduceCurrency(ECurrency.EGold, 150);
        // Reducing checks nothing, so 100 - 150 leaves gold at -50.
        Assert.Equal((-50, 5), (currency.GetGold(), currency.GetDiamond()));
        // A value that is neither gold nor diamond changes no balance and fails every check.
        currency.AddCurrency((ECurrency)0, 10);
        Assert.Equal((-50, 5), (currency.GetGold(), currency.GetDiamond()));
        Assert.False(currency.isHaveCurrency((ECurrency)0, 0));
    }

    [Fact]
    public void TablesHoldTheirRowsAndNamesWrapAfterTheLast()
    {
        ReadData data = ReadData.Instance;
        PlaneData plane = data.GetPosPlaneData(3);
        // Rows are read by position. Position 3 holds plane 3, and position 10 is past the last
        // row.
        Assert.Equal((3, "feiji/feiji3", 220, 21, 15, 10, 60, 60), (plane.planeId, plane.pic, plane.life, plane.speed, plane.turn, plane.bulletAttack, plane.missileAttack, plane.missileSpeed));
        Assert.Equal((100, 100, 102), (plane.gold1, plane.gold2, plane.value));
        Assert.Null(data.GetPosPlaneData(10));
        GlodData gold = data.GetGoldData(2);
        Assert.Equal((2800, 20, 800, "currency/jinbi2"), (gold.value, gold.price, gold.giving, gold.pic));
        DiamondData diamond = data.GetDiamondData(4);
        Assert.Equal((1050, 30, 50, "currency/zuanshi4"), (diamond.value, diamond.price, diamond.giving, diamond.pic));
        ExpData exp = data.GetExpData(3);
        Assert.Equal((1100, 160), (exp.maxExp, exp.dropExp));

        int saved = data.curNamenum;
        try
        {
            // With 26 names, setting the counter to 25 makes the first call return the last name
            // and the next call wrap to the first.
            data.curNamenum = 25;
            Assert.Equal((26, "Sakura", "Curtain"), (data.nameNum, data.GetNotUseName(), data.GetNotUseName()));
        }
        finally
        {
            data.curNamenum = saved;
        }
    }

    [Fact]
    public void PointerPositionsWrapAtBothEnds()
    {
        // A fresh MainUI component is enough, since the position maths takes all its inputs as
        // arguments.
        MainUI ui = new GameObject().AddComponent<MainUI>();
        // Positions 0..3: back from 1 and 0, forward from 2 and 3, reset to 2, unknown type 3.
        Assert.Equal((0, 3, 3, 0), (ui.PosCalculate(3, 1, 2, 1), ui.PosCalculate(3, 1, 2, 0), ui.PosCalculate(3, 2, 2, 2), ui.PosCalculate(3, 2, 2, 3)));
        // The second argument picks the operation: 0 resets to the third argument (2), and the
        // unknown 3 gives 0.
        Assert.Equal((2, 0), (ui.PosCalculate(3, 0, 2, 1), ui.PosCalculate(3, 3, 2, 1)));
        // PosCalculate1: type 3 steps forward like type 2, type 4 back like type 1.
        Assert.Equal((2, 4), (ui.PosCalculate1(5, 3, 0, 1), ui.PosCalculate1(5, 4, 0, 5)));
    }

    [Fact]
    public void KillsCountStreaksAndTheBestStreakIsKeptWhenOneEnds()
    {
        // An empty scene and a main player outside every kill: the announcements return early.
        (ScenarioManage scenario, CPlayer mainPlayer) = (Main.scenarioManage, Main.mainPlayer);
        GameObject go = new GameObject();
        KillManage kills = KillManage.Instance;
        try
        {
            // The announcements read Main's scenario and main player, so both are swapped for
            // fresh components and restored in the finally block.
            Main.SetData(go.AddComponent<ScenarioManage>());
            Main.mainPlayer = go.AddComponent<CPlayer>(); // oid 0: no kill below involves it
            // Only registered ids are counted, so oids 1 and 2 are added before any kill.
            kills.AddDicKill(1); kills.AddDicKill(2);
            KillData a = kills.GetKillData(1), b = kills.GetKillData(2);
            for (int i = 0; i < 4; i++)
                kills.AddKill(1, 2);
            // A streak is copied to the best streak only when it ends, so the best is still 0. The
            // last oid hit, 2, is kept.
            Assert.Equal((4, 4, 0, 2), (a.GetComboNum(), a.totalKillNum, a.maxComboNum, a.GetCurKillOidNum()));

            // Being killed ends the streak of 1: the best becomes 4, and both the streak and the
            // last target go back to 0.
            kills.AddKill(2, 1);
            Assert.Equal((0, 4, 0, 1, 1), (a.GetComboNum(), a.maxComboNum, a.GetCurKillOidNum(), b.GetComboNum(), b.totalKillNum));

            kills.AddKill(1, 2);
            kills.AddKill(3, 1); // untracked attacker: the streak of 1 ends
            // The single kill by 1 ends with a best of only 1, so the best stays 4. Player 2's
            // one-kill streak ended when 1 killed it, which set its best to 1.
            Assert.Equal((0, 4, 5, 1), (a.GetComboNum(), a.maxComboNum, a.totalKillNum, b.maxComboNum));
            kills.AddKill(1, 3); // untracked target: nothing counted
            Assert.Equal((0, 5), (a.GetComboNum(), a.totalKillNum));
            // A kill does not register an unknown oid on its own.
            Assert.Null(kills.GetKillData(3));
        }
        finally
        {
            kills.ClerData();
            Main.SetData(scenario);
            Main.mainPlayer = mainPlayer;
        }
    }

    [Fact]
    public void AdsReachTheActivityOnAndroidAndOnlyLogElsewhere()
    {
        GameObject go = new GameObject();
        MyAPI api = go.AddComponent<MyAPI>();
        api.androidAdmobApi = go.AddComponent<AndroidAdmobAPI>();
        // The ad component reaches the platform through this static activity, so it is set before
        // any call.
        AndroidAdmobAPI.activity = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
        System.IO.TextWriter stdout = System.Console.Out;
        System.IO.StringWriter printed = new System.IO.StringWriter();
        // The activity calls are seen only through console output, so the console is swapped for a
        // StringWriter and restored in the finally block.
        System.Console.SetOut(printed);
        try
        {
            UnityEngine.Application.platform = RuntimePlatform.Android;
            api.ShowInterstitial();
            api.ShowBanner();
            UnityEngine.Application.platform = RuntimePlatform.WindowsPlayer;
            api.ShowInterstitial();
            api.ShowBanner();
        }
        finally
        {
            System.Console.SetOut(stdout);
        }
        // Only the two Android calls print. Carriage returns are removed, so the check does not
        // depend on the platform's line ending.
        Assert.Equal("activity: showInterstitialToPlay\nactivity: showBannerToBottom\n", printed.ToString().Replace("\r", ""));
    }
}
