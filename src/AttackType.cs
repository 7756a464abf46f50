using UnityEngine;

/// <summary>
/// 攻击类型 1 子弹 2 飞弹 3 光线 4 散弹
/// </summary>
public enum AttackType
{
    /// <summary>
    /// SkillMange keeps no stock for EBullet, so it can never be fired there.
    /// </summary>
    EBullet = 1,                    //子弹
    EMissile = 2,                   //导弹
    ERay = 3,                       //光线
    ScatteringMissile = 4,          //散弹导弹
}
