using UnityEngine;

/// <summary>
/// 人物属性
/// </summary>
public enum EAttribute
{
    /// <summary>
    /// Level buffs are added to EBulletAttack, EMissileAttack and EMaxLife only. Unlisted values
    /// give 0.
    /// </summary>
    ELife = 0,                                  //生命值
    ESpeed = 1,                                 //速度
    ETurn = 2,                                  //转向值
    EBulletAttack = 3,                          //子弹攻击力
    EMissileAttack = 4,                         //导弹攻击力
    EMissileSpeed = 5,                          //导弹速度
    EMaxLife = 6,                               //最大生命值
}
