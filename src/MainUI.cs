/*
 * Base class for screens managed by CUIManage. The input, open and close hooks are empty virtual
 * methods for screens to override, and OpenUI records the opened screen's type in Main.UItype.
 * PosCalculate and PosCalculate1 move a cursor index through positions 0 to maxNum, wrapping at
 * both ends.
 */
using UnityEngine;

public class MainUI : MonoBehaviour
{
    public virtual void MovePointer(int type)
    {

    }
    /// <summary>
    /// 确定
    /// </summary>
    public virtual void Determine()
    {

    }
    /// <summary>
    /// 返回
    /// </summary>
    public virtual void Return()
    {

    }

    /// <summary>
    /// 打开界面 动画
    /// </summary>
    public virtual void OpenPerform()
    {

    }

    /// <summary>
    /// 下降UI
    /// </summary>
    /// <param name="type"></param>
    public virtual void DownUI(EUIType type) { }

    /// <summary>
    /// 打开ui
    /// </summary>
    /// <param name="type"></param>
    public virtual void OpenUI(EUIType type)
    {
        Main.UItype = type;
    }
    /// <summary>
    /// 刷新货币
    /// </summary>
    public virtual void RefreshCurrency()
    {

    }


    /// <summary>
    /// 有几个数的位置计算，重载请加数字后缀
    /// </summary>
    /// <param name="maxNum">一圈的数量</param>
    /// <param name="type">0默认 1上/左 2下/右 3右 4左   </param>
    /// <param name="defaultNum">默认数</param>
    /// <param name="curNnm">目前位置</param> 
    /// <returns></returns>
    public int PosCalculate(int maxNum, int type, int defaultNum, int curNnm)
    {
        // Positions run from 0 to maxNum inclusive. Type 1 steps back and wraps from 0 to maxNum,
        // and type 2 steps forward and wraps from maxNum to 0. With maxNum 3, type 1 from 0 gives
        // 3 and type 2 from 3 gives 0. Type 0 returns defaultNum, and any other type returns 0.
        int curPos = 0;
        switch (type)
        {
            case 0:
                curPos = defaultNum;
                break;
            case 1:
                if (0 >= curNnm)
                    curPos = maxNum;
                else
                {
                    --curNnm;
                    curPos = curNnm;
                }
                break;
            // A curNnm already above maxNum also wraps to 0 here.
            case 2:
                if (maxNum <= curNnm)
                    curPos = 0;
                else
                {
                    ++curNnm;
                    curPos = curNnm;
                }
                break;
        }
        return curPos;
    }

    /// <summary>
    /// Works like PosCalculate but also accepts types 3 and 4. Any type outside 0 to 4 still yields
    /// 0.
    /// </summary>
    public int PosCalculate1(int maxNum, int type, int defaultNum, int curNnm)
    {
        int curPos = 0;
        switch (type)
        {
            case 0:
                curPos = defaultNum;
                break;
            case 1:
                if (0 >= curNnm)
                    curPos = maxNum;
                else
                {
                    --curNnm;
                    curPos = curNnm;
                }
                break;
            case 2:
                if (maxNum <= curNnm)
                    curPos = 0;
                else
                {
                    ++curNnm;
                    curPos = curNnm;
                }
                break;
            // Type 3 steps forward like type 2, and type 4 steps back like type 1.
            case 3:
                if (maxNum <= curNnm)
                    curPos = 0;
                else
                {
                    ++curNnm;
                    curPos = curNnm;
                }
                break;
            case 4:
                if (0 >= curNnm)
                    curPos = maxNum;
                else
                {
                    --curNnm;
                    curPos = curNnm;
                }
                break;
        }
        return curPos;
    }
}
