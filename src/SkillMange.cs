/*
 * Tracks a player's special-weapon ammo: the selected type, how many missiles, rays and scatter
 * missiles remain, the firing cooldown and the slow regrowth of missiles. Callers check
 * IsSendMissle, fire, then call ReduceProps and SendSkillOnCD. The owner must call Update each
 * frame to run the cooldown and the regrowth. Setting or adding missiles clears the other types,
 * and running out of rays or scatter missiles falls back to missiles.
 */
using UnityEngine;

public class SkillMange
{
    public AttackType curUse = AttackType.EMissile;    //默认是导弹

    //默认值
    int missileCount = 5;
    public int rayCount = 0;
    public int ScatteringMissileCount = 0;

    float cd = 0.2f;                              //CD时间

    bool isGrowthMissile;
    public float MaxGrowthTime = 20;           //导弹最大生长时间
    public float m_curGrowthTime = 0;

    bool isCd;



    #region 道具***

    //减少
    public void ReduceProps(AttackType type)
    {
        switch (type)
        {
            // Missiles stay selected even at zero, since they regrow over time.
            case AttackType.EMissile: { missileCount--; };break;
            case AttackType.ERay: 
                {
                    rayCount--;
                    // Running out of a bonus type switches back to missiles.
                    if (rayCount < 1)
                    {
                        curUse = AttackType.EMissile;
                    }
                };break;
            case AttackType.ScatteringMissile:
                {
                    ScatteringMissileCount--;
                    if (ScatteringMissileCount < 1)
                    {
                        curUse = AttackType.EMissile;
                    }
                };break;

        }
    }

    //设置道具数量
    public void SetProps(AttackType type, int count)
    {
        switch (type)
        {
            case AttackType.EMissile: {
                    // Choosing missiles discards any ray and scatter ammo.
                    missileCount = count;
                    rayCount = 0;
                    ScatteringMissileCount = 0;
                    curUse = type; }; break;
            case AttackType.ERay:
                {
                    rayCount = count;
                    curUse = type;
                }; break;
            case AttackType.ScatteringMissile:
                {
                    ScatteringMissileCount = count;
                    curUse = type;
                }; break;

        }
    }

    //获取当前道具数
    public int GetProps()
    {
        switch (curUse)
        {
            case AttackType.EMissile: return missileCount;
            case AttackType.ERay: return rayCount;
            case AttackType.ScatteringMissile: return ScatteringMissileCount;
            // Types without a counter, such as bullets, give -1.
            default: return -1;
        }
    }

    //增加道具数量
    public void AddProps(AttackType type,int count)
    {
        switch (type)
        {
            case AttackType.EMissile: {
                    missileCount += count;
                    rayCount = 0;
                    ScatteringMissileCount = 0;
                    curUse = type; }; break;
            case AttackType.ERay:
                {
                    rayCount += count;
                    curUse = type;
                }; break;
            case AttackType.ScatteringMissile:
                {
                    ScatteringMissileCount += count;
                    curUse = type;
                }; break;
        }
    }
    #endregion


    //判断是否可以发射
    public bool IsSendMissle(AttackType type)
    {
        // During cooldown nothing can fire, whatever the ammo; bullets and unknown types always
        // give false.
        if (!isCd)
        {
            switch (type)
            {
                case AttackType.EMissile:
                    if (missileCount >= 1)
                    {
                        return true;
                    }
                    break;
                case AttackType.ERay:
                    if (rayCount >= 1)
                    {
                        return true;
                    }
                    break;
                case AttackType.ScatteringMissile:
                    if (ScatteringMissileCount >= 1)
                    {
                        return true;
                    }
                    break;
            }
        }
        return false;
    }

    //判断是否是在cd中
    public bool IsCD()
    {
        return isCd;
    }

    //判断导弹是否可以生长
    public bool IsGrowthMissile()
    {
        // Regrowth stops at 5 missiles, the starting count.
        if(missileCount < 5)
        {
            return true;
        }
        return false;
    }

    //导弹数量是否达到上限
    public bool IsGrowthMissileShow()
    {
        // Unlike IsGrowthMissile, this also requires missiles to be the selected type.
        if (curUse == AttackType.EMissile)
        {
            if (missileCount < 5)
            {
                return true;
            }
        }
        return false;
    }

    //当导弹发射时  开启CD
    public void SendSkillOnCD()
    {
        isCd = true;
        // Sets 0.3 s between shots, counted down by Cd.
        cd = 0.3f;
    }

    //CD中
    public void Cd()
    {
        if (isCd)
        {
            cd -= Time.deltaTime;
            if (cd <= 0)
            {
                isCd = false;
            }
        }
    }

    //导弹生长
    void GrowthMissile()
    {
        // Regrowth runs even while rays or scatter missiles are selected, and m_curGrowthTime
        // keeps its value while at the cap.
        if (!IsGrowthMissile())
        {
            return;
        }
        m_curGrowthTime += Time.deltaTime;
        if (m_curGrowthTime >= MaxGrowthTime)
        {
            // Adds one missile per 20 s of accumulated time; from 3 missiles it takes 40 s to
            // reach 5.
            m_curGrowthTime = 0;
            missileCount += 1;
            Main.uiGame.RefreshMissleCount();
        }
    }

    //更新道具数据
    public void Update()
    {
        Cd();
        GrowthMissile();
    }

}
