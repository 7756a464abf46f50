using UnityEngine;

/// <summary>
/// UI面板的代表数据 1 UIStart 开始界面 2 UIMall 商城界面 3 UIRole角色界面 4 UIGame 游戏界面
/// </summary>
public enum EUIType
{
    /// <summary>
    /// Numbered 1 to 4 in the summary's order. 0 names no panel.
    /// </summary>
    UIStart = 1,                    //启动UI
    UIMall = 2,                     //商城UI
    CUIRole = 3,                    //角色选择UI
    UIGame = 4,                     //游戏界面UI
}
