using UnityEngine;

/// <summary>
/// 界面类型  1 UIRole 角色显示界面  2 剑士属性显示面板   
/// </summary>
public enum ERole
{
    /// <summary>
    /// default(ERole) is 0, which names neither screen.
    /// </summary>
    ESelect = 1,                //角色选择
    EAttribute = 2,             //角色属性界面
}
