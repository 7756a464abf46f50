using UnityEngine;

/// <summary>
/// 掉落道具类型 1 经验 2 血包 3 经验包 
/// </summary>
public enum DropProps
{
    /// <summary>
    /// CDropProps.Eat returns an amount per type, and 0 for unlisted values.
    /// </summary>
    EXP = 1,                //经验
    HPPackage = 2,          //血包
    EXPPackage = 3,         //经验包
    Missle = 4,             //导弹
    ScatteringMissile = 5,  //散弹攻击
    RayBall = 6,            //光线
    Shield = 7,             //护盾（3秒无敌）
    Magnet = 8,             //磁铁（10MX10M）吸附物品
}
