using UnityEngine;

/// <summary>
/// 飞机数据表的一行，由 ReadData 读入
/// </summary>
public class PlaneData
{
    public int planeId;
    public string name;
    public string pic;
    public int life;                    //生命值
    public int speed;                   //速度
    public int turn;                    //转向值
    public int bulletAttack;            //子弹攻击力
    public int missileAttack;           //导弹攻击力
    public int missileSpeed;            //导弹速度
    public int gold1;                   //升级基础价格
    public int gold2;                   //每级加价
    public int pos;                     //显示位置
    public int value;                   //售价
    /// <summary>
    /// Every field starts at zero or null; nothing is set here.
    /// </summary>
    public PlaneData()
    {
    }
}
