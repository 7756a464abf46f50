using UnityEngine;

/// <summary>
/// 音效类型
/// </summary>
public enum AudioType
{
    /// <summary>
    /// Numbered from 0, unlike most enums here, which start at 1.
    /// </summary>
    EBack = 0,                      //背景音效
    EbtnSound = 1,                  //按钮音效
    EUpSound = 2,                   //升级音效
    EBulletSound = 3,               //加子弹音效
    EPropsSound = 4,                //加道具音效
    EDeathSound = 5,                //死亡
    EAlarm = 6,                     //警报

}
