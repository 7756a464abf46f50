/*
 * Holds the player's profile as one shared Hero instance: the ID, the currency and the planes
 * owned, each with its upgrade levels. Planes are stored in a dictionary keyed by plane id. Each
 * plane also gets a display position from 1 upward, in the order it was added. Init must run after
 * ReadData is ready, because adding a plane reads its base data from ReadData. Currency changes
 * tell every MainUI in CUIManage to redraw. PlandCurLv works out stats and upgrade cost from the
 * base PlaneData plus its per-attribute levels.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The constructor is private, so Instance is the only Hero.
/// </summary>
public class Hero {
    private Hero() { }
    public static readonly Hero Instance = new Hero();

    public int ID;
    public int HavePlaneCount;//拥有的飞机总数
    public string name = "1";//头像
    public int oid;


    public Currency currency = new Currency();

    public bool isRocker;

    public Dictionary<int, PlandCurLv> havePlane = new Dictionary<int, PlandCurLv>();//拥有的飞机
    public PlandCurLv curPlandCurLv;//当前飞机

    /// <summary>
    /// Loads plane 1 as the current plane only when nothing has set curPlandCurLv yet.
    /// </summary>
    public void Init()
    {
        if(curPlandCurLv == null)
            LoadPlandCurLv();
    }

    //加载飞机
    public void LoadPlandCurLv()
    {
        PlandCurLv plandCurLv = AddPlandCurLv(1);
        curPlandCurLv = plandCurLv;
    }

    //增加飞机
    public PlandCurLv AddPlandCurLv(int id)
    {
        PlandCurLv plandCurLv = GetPlandCurLvData(id);

        if (plandCurLv != null)
            return plandCurLv;

        plandCurLv = new PlandCurLv();

        plandCurLv.data = ReadData.Instance.GetPosPlaneData(id);
        HavePlaneCount++;
        plandCurLv.pos = HavePlaneCount;

        havePlane.Add(id, plandCurLv);
        return plandCurLv;
    }

    /// <summary>
    /// TryGetValue leaves the out value null on a miss, so an id that is not owned returns null.
    /// </summary>
    public PlandCurLv GetPlandCurLvData(int id)
    {
        PlandCurLv plandCurLv;

        if(havePlane.TryGetValue(id, out plandCurLv))
        {
            return plandCurLv;
        }

        return plandCurLv;
    }

    /// <summary>
    /// Scans all owned planes in a line and returns the first whose pos matches, or null if none
    /// does.
    /// </summary>
    public PlandCurLv GetPosPlandCurLvData(int pos)
    {
        PlandCurLv plandCurLv = null;

        foreach(KeyValuePair<int, PlandCurLv> data in havePlane)
        {
            if(data.Value.pos == pos)
            {
                plandCurLv = data.Value;
                return plandCurLv;
            }
               
        }
        return plandCurLv;
    }


    public bool IsHavePlane(int id)
    {
        return havePlane.ContainsKey(id);
    }

    /// <summary>
    /// Returns a display position, not a plane id. Type 1 steps down and type 2 steps up from the
    /// current plane's pos, wrapping at the ends. Example with 3 planes: pos 1 with type 1 gives 3,
    /// and pos 3 with type 2 gives 1. Any other type, or owning a single plane, gives 1.
    /// curPlandCurLv must be set first.
    /// </summary>
    public int GetPlane(int type)
    {
        int newID = 1;
        int curpos = curPlandCurLv.pos;

        if (HavePlaneCount.Equals(1))
            return newID;

        if (type.Equals(1))
        {
            if (curpos.Equals(1))
                newID = HavePlaneCount;
            if (curpos > 1)
                newID = curpos - 1;
        }

        if (type.Equals(2))
        {
            if (curpos.Equals(HavePlaneCount))
                newID = 1;

            if (curpos < HavePlaneCount)
                newID = curpos + 1;
        }
        return newID;
    }
}

public class Currency
{
    private int m_Gold;//金币
    private int m_Diamond;//钻石
    public Currency() { }

    public int GetGold() { return m_Gold; }
    public int GetDiamond() { return m_Diamond; }
    /// <summary>
    /// A type other than gold or diamond changes nothing, but the UI still refreshes.
    /// </summary>
    public void AddCurrency(ECurrency type, int count)
    {
        if (type.Equals(ECurrency.EGold))
            m_Gold += count;
        if (type.Equals(ECurrency.EDiamond))
            m_Diamond += count;

        RefreshCurrency();
    }
    /// <summary>
    /// Subtracts without checking the balance. isHaveCurrency is what reports whether the balance
    /// covers count.
    /// </summary>
    public void reduceCurrency(ECurrency type, int count)
    { 
        if (type.Equals(ECurrency.EGold))
            m_Gold -= count;
        if (type.Equals(ECurrency.EDiamond))
            m_Diamond -= count;

        RefreshCurrency();
    }

    public bool isHaveCurrency(ECurrency type, int count)
    {
        if (type.Equals(ECurrency.EGold) && m_Gold >= count)
            return true;
        if (type.Equals(ECurrency.EDiamond) && m_Diamond >= count)
            return true;

        return false;
    }

    /// <summary>
    /// Calls RefreshCurrency on every MainUI held in CUIManage.Instance.m_UILib.
    /// </summary>
    void RefreshCurrency()
    {
        foreach (KeyValuePair<int, MainUI> data in CUIManage.Instance.m_UILib)
        {
            data.Value.RefreshCurrency();
        }
    }
}

/// <summary>
/// Upgrade levels start at 0. The stat and cost methods read data, so data must be set before they
/// are called.
/// </summary>
public class PlandCurLv
{
    public PlaneData data;//当前数据
    public int pos;// 显示的位置
    public int planeid;
    public int lifeLv;//生命
    public int speedLv;//速度
    public int turnLv;//转弯速
    public int bulletAttackLv;//子弹攻击力
    public int missileAttackLv;//导弹攻击力
    public int missileSpeedLv;//导弹速度

    public PlandCurLv()
    {
    }

    /// <summary>
    /// An attribute not listed in the switch reads as level 0, and SetAttribute and AddAttribute
    /// ignore it.
    /// </summary>
    public int GetAttributeLv(EAttribute type)
    {
        switch (type)
        {
            case EAttribute.ELife:
                return lifeLv;
            case EAttribute.ESpeed:
                return speedLv;
            case EAttribute.ETurn:
                return turnLv;
            case EAttribute.EBulletAttack:
                return bulletAttackLv;
            case EAttribute.EMissileAttack:
                return missileAttackLv;
            case EAttribute.EMissileSpeed:
                return missileSpeedLv;
        }

        return 0;
    }

    public void SetAttribute(EAttribute type, int lv)
    {
        switch (type)
        {
            case EAttribute.ELife:
                lifeLv = lv;
                break;
            case EAttribute.ESpeed:
                speedLv = lv;
                break;
            case EAttribute.ETurn:
                turnLv = lv;
                break;
            case EAttribute.EBulletAttack:
                bulletAttackLv = lv;
                break;
            case EAttribute.EMissileAttack:
                missileAttackLv = lv;
                break;
            case EAttribute.EMissileSpeed:
                missileSpeedLv = lv;
                break;
        }
    }

    /// <summary>
    /// Serializes as planeId,life,speed,turn,bullet,missileAttack,missileSpeed and ends with a
    /// semicolon, for example "1,0,0,0,0,0,0;". It uses data.planeId, not the planeid field.
    /// </summary>
    public string GetStrAttributeLv()
    {
        string strData = string.Empty;
        strData += data.planeId + ",";
        strData += lifeLv + ",";
        strData += speedLv + ",";
        strData += turnLv + ",";
        strData += bulletAttackLv + ",";
        strData += missileAttackLv + ",";
        strData += missileSpeedLv + ";";

        return strData; 
    }

    public void AddAttribute(EAttribute type)
    {
        switch (type)
        {
            case EAttribute.ELife:
                lifeLv += 1;
                break;
            case EAttribute.ESpeed:
                speedLv += 1;
                break;
            case EAttribute.ETurn:
                turnLv += 1;
                break;
            case EAttribute.EBulletAttack:
                bulletAttackLv += 1;
                break;
            case EAttribute.EMissileAttack:
                missileAttackLv += 1;
                break;
            case EAttribute.EMissileSpeed:
                missileSpeedLv += 1;
                break;
        }
    }

    /// <summary>
    /// 获得当前属性
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public int GetAttribute(EAttribute type)
    {
        int count = 0;
        switch (type)
        {
            case EAttribute.ELife:
                count = data.life + 10 * lifeLv;
                return count;
            case EAttribute.ESpeed:
                count = data.speed + 1 * speedLv;
                return count;
            case EAttribute.ETurn:
                count = data.turn + 1 * turnLv;
                return count;
            case EAttribute.EBulletAttack:
                count = data.bulletAttack + 2 * bulletAttackLv;
                return count;
            case EAttribute.EMissileAttack:
                count = data.missileAttack + 2 * missileAttackLv;
                return count;
            case EAttribute.EMissileSpeed:
                count = data.missileSpeed + 2 * missileSpeedLv;
                return count;
        }

        return count;
    }

    /// <summary>
    /// Same formula one level ahead. Base life 100 at lifeLv 3 gives 140, which shows the gain from
    /// the next upgrade.
    /// </summary>
    public int GetNextAttribute(EAttribute type)
    {
        int count = 0;
        switch (type)
        {
            case EAttribute.ELife:
                count = data.life + 10 * (lifeLv + 1);
                return count;
            case EAttribute.ESpeed:
                count = data.speed + 1 * (speedLv + 1);
                return count;
            case EAttribute.ETurn:
                count = data.turn + 1 * (turnLv + 1);
                return count;
            case EAttribute.EBulletAttack:
                count = data.bulletAttack + 2 * (bulletAttackLv + 1);
                return count;
            case EAttribute.EMissileAttack:
                count = data.missileAttack + 2 * (missileAttackLv + 1);
                return count;
            case EAttribute.EMissileSpeed:
                count = data.missileSpeed + 2 * (missileSpeedLv + 1);
                return count;
        }

        return count;
    }

    /// <summary>
    /// The cost of the next upgrade is the same for every attribute: gold1 + level * gold2.
    /// Example: gold1 50, gold2 20 at level 2 costs 90.
    /// </summary>
    public int GetUpAttributeLv(EAttribute type)
    {
        int count = 0;
        switch (type)
        {
            case EAttribute.ELife:
                count = data.gold1 + GetAttributeLv(type) * data.gold2;
                return count;
            case EAttribute.ESpeed:
                count = data.gold1 + GetAttributeLv(type) * data.gold2;
                return count;
            case EAttribute.ETurn:
                count = data.gold1 + GetAttributeLv(type) * data.gold2;
                return count;
            case EAttribute.EBulletAttack:
                count = data.gold1 + GetAttributeLv(type) * data.gold2;
                return count;
            case EAttribute.EMissileAttack:
                count = data.gold1 + GetAttributeLv(type) * data.gold2;
                return count;
            case EAttribute.EMissileSpeed:
                count = data.gold1 + GetAttributeLv(type) * data.gold2;
                return count;
        }

        return count;
    }

    /// <summary>
    /// Reports the cap as reached once the level is 20 or more.
    /// </summary>
    public bool IsBeyondLimit(EAttribute type)
    {
        int lv = GetAttributeLv(type);
        if (lv < 20)
            return false;

        return true;
    }
}
