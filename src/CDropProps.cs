/*
 * Runs one pickup item. Init places a field item at a random spot, and DropInit spawns a
 * death-drop item that first glides out from the death position. Each frame Update calls
 * GetCurDistance, which binds the item to the first nearby player whose pickup radius reaches it,
 * then pulls the item toward that player and destroys it within one unit. The trigger callbacks
 * fill playerList only while the item has no owner. Eat parks the item off-screen, and a field
 * item comes back after 20 seconds; death drops are cleared by AutomatedClear, scheduled at 20
 * seconds, or when the game stops.
 */
using System.Collections.Generic;
using UnityEngine;


public class CDropProps : MonoBehaviour {

    public DropProps m_type;                                //类型
    /// <summary>
    /// Owner the item is flying toward; while it is set, the trigger callbacks ignore players and
    /// GetCurDistance only moves the item.
    /// </summary>
    CPlayer attribution;                                   //所属人
    bool isDropMove;                                        //是否运动中
    Vector3 dropMovePos = Vector3.zero;                     //掉落运动的位置
    float dropTime = 0;                                     //掉落时间
    /// <summary>
    /// True for items dropped on death; Timing never respawns these, and Update destroys them once
    /// Main.isGame goes false.
    /// </summary>
    public bool isDestruction = false;                      //是否拥有者死亡，所有道具消失
    int expNum = 0;                                         //获取经验值

    /// <summary>
    /// Players currently inside the trigger, as ownership candidates; the list is cleared when the
    /// owner dies or the item is eaten.
    /// </summary>
    List<CPlayer> playerList = new List<CPlayer>();

    float maxTime;                                          //最大时间
    float curTime;                                          //当前时间
    bool isTiming;                                          //是否计时

    //初始化
    public void Init(DropProps type,float time,int exp = 0)
    {
        m_type = type;
        switch (type)
        {
            // Only EXP items take the exp grade; other types keep expNum at 0.
            case DropProps.EXP: { SetExp(exp); }; break;
        }

        transform.position = Main.scenarioManage.GetRandomPos();
        // maxTime holds the respawn duration, and Timing later restores curTime from it.
        maxTime = time;
        curTime = time;
    }

    //死亡掉落物品
    public void DropInit(CPlayer targetData, Vector3 bornPos)
    {
        if (targetData != null)
        {
            attribution = targetData;
        }
        transform.position = bornPos;
        // The target is a random offset from the death position; DropMove eases toward it for 0.5
        // s, and GetCurDistance returns early during that time.
        dropMovePos = GetPos(bornPos);
        isDropMove = true;
        dropTime = 0.5f;
        isDestruction = true;
        // Schedules AutomatedClear 20 seconds after the drop.
        InvokeRepeating("AutomatedClear", 20, 0);
    }

    //设置经验值
    void SetExp(int exp)
    {
        // Grade 1 gives 20 exp, 2 gives 15 and 3 gives 5; any other value leaves expNum unchanged.
        if (exp.Equals(1))
        {
            expNum = 20;
        }
        if (exp.Equals(2))
        {
            expNum = 15;
        }
        if (exp.Equals(3))
        {
            expNum = 5;
        }
    }
    

    

    //获得掉落位置
    Vector3 GetPos(Vector3 bornPos)
    {
        Vector3 pos = bornPos;
        // This is the int overload of Random.Range, so each offset is a whole number from -6 to 5.
        float fX = Random.Range(-6, 6);
        float fY = Random.Range(-6, 6);
        pos = new Vector3(bornPos.x + fX, bornPos.y + fY, 0);
        return pos;
    }



    //掉落物移动
    void DropMove()
    {
        if (isDropMove)
        {
            // Covers 9% of the remaining distance each frame, so the motion slows near the target
            // and depends on frame rate.
            transform.position = Vector3.Lerp(transform.position,  dropMovePos,0.09f);
            dropTime -= Time.deltaTime;
            if (dropTime < 0)
            {
                isDropMove = false;
            }
        }
    }

    //进入检测
    void OnTriggerStay2D(Collider2D collision)
    {
        if (attribution != null)
        {
            return;
        }

        if (collision.tag.Equals("player"))
        {
            CPlayer data = collision.GetComponent<CPlayer>();
            if (!playerList.Contains(data))
            {
                playerList.Add(data);
            }
        }
    }

    //离开检测
    void OnTriggerExit2D(Collider2D collision)
    {
        if (attribution != null)
        {
            return;
        }

        if (collision.tag.Equals("player"))
        {
            CPlayer data = collision.GetComponent<CPlayer>();
            if (playerList.Contains(data))
            {
                playerList.Remove(data);
            }
        }
    }


    //获取附近的PlayerData
    public void GetCurDistance()
    {

        if (isDropMove)
        {
            return;
        }
        if (!Main.isGame)
        {
            return;
        }

        //没有主人的道具
        if (attribution == null)
        {
            // The first listed player within range claims the item, so list order decides ties.
            for (int i = 0; i < playerList.Count; i++)
            {
                CPlayer data = playerList[i];
                float num = data.m_distance;
                // For package and weapon-type items a radius above 11 is cut to 10, while EXP and
                // HP items keep the player's full radius. Example: m_distance 15 gives 10 for a
                // Shield but 15 for EXP.
                if(num > 11)
                {
                    switch (m_type)
                    {
                        case DropProps.EXPPackage:
                        case DropProps.Missle:
                        case DropProps.ScatteringMissile:
                        case DropProps.RayBall:
                        case DropProps.Shield:
                        case DropProps.Magnet:
                            num = 10;
                            break;
                    }
                    
                }

                //判断位置
                Vector3 pos0 = transform.position;
                Vector3 pos1 = data.transform.position;
                float fdis = (pos0 - pos1).magnitude;
                if (fdis < 0)
                {
                    fdis = -fdis;
                }
                if (fdis <= num)
                {
                    attribution = data;
                    return;
                }                
            }
        }
        //有主人的道具
        else
        {
            //判断 归属目标是不是死了  如果是就  没有主人了
            if (attribution.IsDeath())
            {
                // Clearing the owner and the candidate list lets later trigger stay events rebuild
                // the candidates from scratch.
                attribution = null;
                playerList.Clear();
            }
            //正常的 飞向归属
            else
            {
                // Steps one unit per frame toward the owner, not scaled by deltaTime.
                transform.position = Vector3.MoveTowards(transform.position, attribution.transform.position, 1f);

                //判断位置 
                Vector3 pos0 = transform.position;
                Vector3 pos1 = attribution.transform.position;
                float fdis = (pos0 - pos1).magnitude;
                if (fdis < 0)
                {
                    fdis = -fdis;
                }

                // Within one unit of the owner the item object is destroyed.
                if (fdis <= 1)
                {
                    Clear();
                }
            }
        }
    }

    //获取经验值
    public int GetExpNum()
    {
        return expNum;
    }

    //获取血包回血值
    int GetHpPackage(int oid)
    {
        var data = Main.scenarioManage.GetPlayerData(oid);
        int m_maxHp = data.statAttribute.GetAttribute(EAttribute.EMaxLife);
        // Integer math takes 30% of max life in whole tenths. Max 250 gives 25 * 3 = 75; max 9
        // gives 0.
        int hp = m_maxHp / 10;
        int getHp = hp * 3;
        return getHp;
    }

    //增加导弹
    int GetMissle()
    {
        //几率增加1-4枚导弹
        int m_missle = Random.Range(1, 5);
        return m_missle; 
    }

    //被吃
    public int Eat(int oid)
    {
        // Parks the item far off-screen instead of deactivating it, and starts the 20-second
        // respawn timer.
        transform.position = new Vector3(1000, 0, 0);
        isTiming = true;
        
        attribution = null;
        playerList.Clear();
        Invoke("Timing", 20);

        // The return value is what the eater receives, and its meaning depends on type: exp, hp, a
        // missile count of 1 to 4, or 3 for Shield and 5 for Magnet. Unknown types give 0.
        switch (m_type)
        {
            case DropProps.EXP: { return GetExpNum(); }; 
            case DropProps.HPPackage:{ return GetHpPackage(oid);};
            case DropProps.EXPPackage: { return 100; };
            case DropProps.Missle: { return GetMissle(); };
            case DropProps.ScatteringMissile:{ return GetMissle();};
            case DropProps.RayBall: { return GetMissle(); };
            case DropProps.Shield: { return 3 ; };
            case DropProps.Magnet:{ return 5 ; };
        }
        return 0;
    }

    //计时
    void Timing()
    {
        if (isTiming)
        {
            // Death drops stay parked; only field items return at a new random position with a
            // fresh timer.
            if (!isDestruction)
            {
                Vector3 pos = Main.scenarioManage.GetRandomPos();
                transform.position = pos;
                gameObject.SetActive(true);
                curTime = maxTime;
                isTiming = false;
            }            
        }
    }



    void Update()
    {
        GetCurDistance();
        DropMove();

        // Keeps death drops from outliving the round.
        if (isDestruction && !Main.isGame)
        {
            Clear();
        }
    }

    void AutomatedClear()
    {
        // Only an item still marked as a death drop is destroyed here.
        if (isDestruction)
        {
            isDestruction = false;
            Clear();
        }
    }

    //清除
    public void Clear()
    {
        Destroy(gameObject);
    }
}
