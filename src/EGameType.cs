using UnityEngine;

/// <summary>
/// 游戏过程中 状态类型
/// </summary>
public enum EGameType
{
    /// <summary>
    /// ESettlement hides the joystick graphics in CJoystickManage.
    /// </summary>
    EGame = 1,              //游戏中
    ESuspended = 2,         //暂停
    ESettlement = 3,        //结算
}
