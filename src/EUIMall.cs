using UnityEngine;

/// <summary>
/// 商城界面类型 1 商城界面 2 购买界面
/// </summary>
public enum EUIMall
{
    /// <summary>
    /// Numbered from 1, so an unset value of 0 is neither screen.
    /// </summary>
    EMallUI = 1,                //商城界面
    EBuy = 2,                   //购买界面
}
