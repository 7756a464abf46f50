using UnityEngine;

/// <summary>
/// 商品类型 1 飞机 2 硬币 3 钻石
/// </summary>
public enum EMall
{
    /// <summary>
    /// Starts at 1, so an unset value of 0 names no goods type.
    /// </summary>
    EPlane = 1,                 //飞机
    EGold = 2,                  //硬币
    EDiamond = 3,               //钻石
}
