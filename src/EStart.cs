using UnityEngine;

/// <summary>
///  开始界面操作类型 
/// </summary>
public enum EStart
{
    /// <summary>
    /// Zero, the default value, matches neither start action.
    /// </summary>
    EStartUI = 1,            //开始
    EQuit = 2,               //退出
}
