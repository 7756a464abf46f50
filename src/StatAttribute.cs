/*
 * Holds one player's level, experience, score, life and combat stats. Init sets the base values at
 * level 1. AddExp and ReductionExp move experience and call AddLv or ReductionLv, which update the
 * level buffs, model scale and chance values together. GetAttribute is the read path and adds the
 * level buffs to base life and attacks. UI refreshes go through Main.uiGame when it exists, with
 * the level and exp panels updated only for the local player.
 */
using UnityEngine;

public class StatAttribute
{
    /// <summary>
    /// Compared with EPlayer.ESelf to decide whether the player's own UI panels refresh.
    /// </summary>
    int playerType;                 //玩家类型
    Transform sizeMode;             //模型对象

    int lv;                         // 等级
    int curExp;                     // 当前经验
    int maxExp;                     // 最大经验
    int integral;                   // 积分

    int curLife;                    // 当前生命值
    int maxLife;                    // 总生命值
    int speed;                      // 速度
    int turn;                       // 转弯系数
    int bulletAttack;               // 子弹攻击
    int missileAttack;              // 导弹攻击
    int missileSpeed;               // 导弹发射速度

    /// <summary>
    /// These buffs grow by 50 life, 2 bullet attack and 5 missile attack per level gained, and
    /// shrink by the same amounts per level lost.
    /// </summary>
    int lifeBuff;                   // 生命值Buff
    int bulletAttackBuff;           // 子弹攻击Buff
    int missileAttackBuff;          // 导弹攻击Buff



    #region 逃避概率
    //逃避概率
    public int escapeChance;                //可以躲避追踪导弹概率
    public int propsProbabilityChance;      //道具概率生成概率
    public int collisionChance;             //碰撞概率加成
    #endregion

    //初始化
    public void Init(int nlife, int nspeed, int nturn, int nbulletAttack, int nmissileAttack, int nmissileSpeed, int type, Transform size)
    {
        // lifeBuff is 0 on a fresh object, so current life starts at base life.
        curLife = nlife + lifeBuff;
        maxLife = nlife;
        speed = nspeed;
        turn = nturn;
        bulletAttack = nbulletAttack;
        missileAttack = nmissileAttack;
        missileSpeed = nmissileSpeed;
        playerType = type;
        sizeMode = size;

        lv = 1;
        integral = 0;
        curExp = 0;
        ExpData data = ReadData.Instance.GetExpData(lv);
        maxExp = data.maxExp;
        // AddExp(0) adds nothing but triggers the UI refresh.
        AddExp(0);

        RefreshModelsSize();
        SetChance();
    }

    //刷新模型
    public void RefreshModelsSize()
    {
        // Scale is 1 plus 0.1 per level above 1, up to 1.9 at level 10; any higher level keeps the
        // last scale set.
        switch (lv)
        {
            case 1: sizeMode.localScale = Vector3.one; break;
            case 2: sizeMode.localScale = new Vector3(1.1f, 1.1f, 1.1f); break;
            case 3: sizeMode.localScale = new Vector3(1.2f, 1.2f, 1.2f); break;
            case 4: sizeMode.localScale = new Vector3(1.3f, 1.3f, 1.3f); break;
            case 5: sizeMode.localScale = new Vector3(1.4f, 1.4f, 1.4f); break;
            case 6: sizeMode.localScale = new Vector3(1.5f, 1.5f, 1.5f); break;
            case 7: sizeMode.localScale = new Vector3(1.6f, 1.6f, 1.6f); break;
            case 8: sizeMode.localScale = new Vector3(1.7f, 1.7f, 1.7f); break;
            case 9: sizeMode.localScale = new Vector3(1.8f, 1.8f, 1.8f); break;
            case 10: sizeMode.localScale = new Vector3(1.9f, 1.9f, 1.9f); break;
        }
    }

    //重新计算等级数值   +
    void UpLvCalculateAttribute()
    {
        lifeBuff += 50;
        bulletAttackBuff += 2;
        missileAttackBuff += 5;
    }

    //重新计算等级数值   -
    void DownLvCalculateAttribute()
    {
        lifeBuff -= 50;
        bulletAttackBuff -= 2;
        missileAttackBuff -= 5;
    }

    //获取属性
    public int GetAttribute(EAttribute type)
    {
        switch (type)
        {
            case EAttribute.ELife:
                return curLife;
            case EAttribute.ESpeed:
                return speed;
            case EAttribute.ETurn:
                return turn;
            case EAttribute.EBulletAttack:
                return bulletAttack + bulletAttackBuff;
            case EAttribute.EMissileAttack:
                return missileAttack + missileAttackBuff;
            case EAttribute.EMissileSpeed:
                return missileSpeed;
            case EAttribute.EMaxLife:
                // Example: a base of 200 at level 3 carries two buffs of 50, giving 300.
                return maxLife + lifeBuff;
            default:
                return 0;
        }
    }

    //设置概率
    void SetChance()
    {
        // Each chance grows by 30 per level and stops growing at level 5: level 2 gives 60, and
        // level 5 and above give 150.
        int chanceNum = lv;
        if (chanceNum > 5)
        {
            chanceNum = 5;
        }

        escapeChance = chanceNum * 30;
        propsProbabilityChance = chanceNum * 30;
        collisionChance = chanceNum * 30;

    }

    //增加经验
    public void AddExp(int exp)
    {
        // Example: with maxExp 100 and curExp 80, gaining 50 gives 130, so AddLv(30) sets level 2
        // with 30 exp. Each call gains at most one level, even if the remainder exceeds the next
        // maxExp.
        int num = curExp + exp;
        if(num < maxExp)
        {
            curExp = num;
        }
        if(num >= maxExp)
        {
            num -= maxExp;
            AddLv(num);
        }
        // Score grows by the full gain, whether or not a level was reached.
        integral += exp;
        if (Main.uiGame != null)
        {
            if (playerType.Equals((int)EPlayer.ESelf))
            {
                Main.uiGame.RefreshExp();
            }
            // Rankings refresh for every player, not only the local one.
            Main.uiGame.RefreshMyRanking();
            Main.uiGame.RefreshRanking();
        }
    }

    //减少经验
    public void ReductionExp(int nExp)
    {
        integral -= nExp;
        if(integral < 0)
        {
            integral = 0;
        }
        int num = curExp - nExp;
        // A loss larger than current exp costs one level, and the shortfall comes out of the lower
        // level's full bar.
        if (num < 0)
        {
            ReductionLv(-num); 
        }
        else
        {
            curExp = num;
        }
        if (Main.uiGame != null && playerType.Equals((int)EPlayer.ESelf))
        {
            Main.uiGame.RefreshLv();
            Main.uiGame.RefreshExp();
        }
    }

    //升级
    void AddLv(int exp)
    {
        // Current life is not raised here; only max life grows, through lifeBuff.
        curExp = exp;
        lv += 1;
        ExpData data = ReadData.Instance.GetExpData(lv);
        maxExp = data.maxExp;

        UpLvCalculateAttribute();
        RefreshModelsSize();
        SetChance();

        if(Main.uiGame != null && playerType.Equals((int)EPlayer.ESelf))
        {
            Main.uiGame.RefreshLv();
            Main.uiGame.LvPrompt();
            Main.uiGame.RefreshExp();
        }
    }

    //降级
    void ReductionLv(int exp)
    {
        
            // At level 1 the player cannot drop further, so experience only falls to 0.
            if (lv == 1)
            {
                //当等级为1级的时候再减级就会变成0经验
                curExp = 0;
                return;
            }
            else
            {
                lv -= 1;
                DownLvCalculateAttribute();
            }

            ExpData data = ReadData.Instance.GetExpData(lv);
            maxExp = data.maxExp;
            // Example: losing 30 with curExp 10 leaves a shortfall of 20; from level 3 this moves
            // to level 2 with that level's maxExp minus 20.
            curExp = maxExp - exp;

        SetChance();
        RefreshModelsSize();
    }

    //获取等级
    public int GetLv()
    {
        return lv;
    }

    //或者最高经验值
    public int GetMaxExp()
    {
        return maxExp;
    }

    //获取当前经验值
    public int GetCurExp()
    {
        return curExp;
    }

    //获取积分
    public int GetIntegral()
    {
        return integral;
    }

    //自动恢复血量
    public void AutomaticHp()
    {
        int maxHp = GetAttribute(EAttribute.EMaxLife);
        if(maxHp <= curLife)
        {
            return;
        }

        // Regeneration is 1% of max life in integer steps, up to the max. A max of 250 gives 2 per
        // call, and a max below 100 gives 0.
        int addHp = maxHp / 100;
        AddHp(addHp);
    }

    //减血
    public void ReductionHp(int count)
    {
        if(curLife > 0)
        {
            // Only life before the hit is checked, so life can go below zero: 10 minus 30 gives
            // -20.
            curLife -= count;
        }
    }

    //加血
    public void AddHp(int count)
    {
        int num = curLife + count;
        curLife = num;
        if(num > GetAttribute(EAttribute.EMaxLife))
        {
            // Caps at max life, level buffs included.
            curLife = GetAttribute(EAttribute.EMaxLife);
        }
    }

    //加满血
    public void FullHp()
    {
        curLife = GetAttribute(EAttribute.EMaxLife);
    }

    //判断是否需要报警
    public bool IsAlarm()
    {
        // Uses an integer third of max life: a max of 300 raises the alarm at 100 or less.
        int hp = GetAttribute(EAttribute.EMaxLife) / 3;
        if (GetAttribute(EAttribute.ELife) <= hp)
        {
            return true;
        }
        return false;
    }
}
