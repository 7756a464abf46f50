using UnityEngine;

/// <summary>
/// 提示界面类型 1 购买成功 2 购买失败 3 升级成功 4 升级失败
/// </summary>
public enum PrimptType
{
    /// <summary>
    /// Values 1 to 4 follow the summary's order. 0 names no prompt.
    /// </summary>
    BuySuccessful = 1,          //购买成功
    BuyFailure = 2,             //购买失败
    UpgradeSuccessful = 3,      //升级成功
    UpgradeFailure = 4,         //升级失败
}
