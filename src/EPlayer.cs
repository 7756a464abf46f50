using UnityEngine;

/// <summary>
/// 玩家类型 1 自己 2 其他(电脑飞机)
/// </summary>
public enum EPlayer
{
    ESelf = 1,                  //自己的飞机
    EOther = 2,                 //电脑飞机
}
