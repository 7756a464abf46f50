using UnityEngine;

/// <summary>
/// 货币类型
/// </summary>
public enum ECurrency
{
    /// <summary>
    /// Numbered from 1, so default(ECurrency), which is 0, matches no member.
    /// </summary>
    EGold = 1,                              //硬币
    EDiamond = 2,                           //钻石
}
