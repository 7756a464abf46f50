/*
 * Builds and tears down a play session's scene content: one player plane, eleven enemy planes, a
 * field of experience pickups, power-up drops and whirlpool effects, all spawned from CUIManage
 * presets. Planes are kept in mapPlayer under an oid from GetNewOID, and pickups spawned at load
 * time are kept in mapDroprops under the running dropCount. ClearAll empties both maps and resets
 * the counters, so the next LoadAll numbers from 1 again. When a plane dies, LoadDropExp splits
 * its experience into two halves and spends each half on randomly sized pickups: one half is given
 * a target player and the other none.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class ScenarioManage : MonoBehaviour
{
    /// <summary>
    /// Remaining experience budgets set by LoadDropExp and spent by PrivateExpCount and
    /// PublicExpCount. They are fields so that the helpers can zero them, which ends the loops in
    /// LoadDropExp.
    /// </summary>
    private int privateExpCount = 0;
    private int publicExpCount = 0;

    //角色加载唯一性
    private int count = 1;
    //角色字典
    public Dictionary<int, CPlayer> mapPlayer = new Dictionary<int, CPlayer>();
    //掉落物品唯一性
    private int dropCount = 1;
    //掉落物品字典
    public Dictionary<int, CDropProps> mapDroprops = new Dictionary<int, CDropProps>();
    /// <summary>
    /// Whirlpool objects keyed 1 to 5. ClearAll does not touch this map, so LoadWhirlpool fills it
    /// only once for each component.
    /// </summary>
    private Dictionary<int, GameObject> dicWhirlpool = new Dictionary<int, GameObject>();
    /// <summary>
    /// 通过id获得角色数组
    /// </summary>
    /// <param name="oid"></param>
    /// <returns></returns>
    public CPlayer GetPlayerData(int oid)
    {
        CPlayer playerData = null;
        // On a miss, TryGetValue leaves playerData null, so both returns give null for an unknown
        // oid.
        if(mapPlayer.TryGetValue(oid,out playerData))
        {
            return playerData;
        }
        return playerData;
    }

    /// <summary>
    /// 通过id获得掉落物品
    /// </summary>
    /// <param name="oid"></param>
    /// <returns></returns>
    public CDropProps GetDroprops(int oid)
    {
        CDropProps playerProps = null;
        // As in GetPlayerData, a missing key returns null.
        if (mapDroprops.TryGetValue(oid, out playerProps))
        {
            return playerProps;
        }
        return playerProps;
    }

    // Use this for initialization
    void Start()
    {
        // Hands this instance to Main.SetData when the component starts.
        Main.SetData(this);
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// 清除飞机数据
    /// </summary>
    public void ClearAll()
    {
        foreach(KeyValuePair<int,CPlayer> value in mapPlayer)
        {
            // Each player is told to Clear before the map itself is emptied.
            value.Value.Clear();
        }
        mapPlayer.Clear();

        foreach (KeyValuePair<int, CDropProps> value in mapDroprops)
        {
            // CDropProps is a Unity component, so this comparison also skips components that have
            // already been destroyed.
            if (null != value.Value)
            {
                value.Value.Clear();
            }
        }

  
        KillManage.Instance.ClerData();
        mapDroprops.Clear();
        // Resetting both counters makes the next LoadAll reuse oids and drop keys starting from 1.
        count = 1;
        dropCount = 1;
    }

    /// <summary>
    /// 加载遍历
    /// </summary>
    public void LoadAll()
    {
        ReadData.Instance.ClerUseNameAdditionMainName(Hero.Instance.name);
        // The hero plane is loaded before the enemies. After a fresh start or a ClearAll, count is
        // 1, so the hero gets oid planeId*1000+1.
        LoadPlane(Hero.Instance.curPlandCurLv.data.planeId, (int)EPlayer.ESelf);

        for (int i = 0; i < 11; i++)   //加载11条随机敌机
        {
            // The integer Random.Range excludes its upper bound, so ids run from 1 to 5.
            int planeId = UnityEngine.Random.Range(1, 6);  //随机出现敌机id 1-5
            LoadPlane(planeId, (int)EPlayer.EOther);
        }
        
        LoadAllExp();
        LoadMissle();
        LoadScatteringMissle();
        LoadRay();
        LoadExpPackage();   
        LoadHpPackage();   
        LoadShield();
        LoadMagnet();
        LoadWhirlpool();
        
    }

    /// <summary>
    /// 加载飞机
    /// </summary>
    /// <param name="id"></param>
    /// <param name="type"></param>
    private void LoadPlane(int id, int type)
    {
        PlaneData data = ReadData.Instance.GetPosPlaneData(id);
        // A missing entry is only logged. Loading still goes on with the null data.
        if (data == null)
        {
            Debug.LogError("加载飞机 id错误：" + id);
        }
        GameObject goPlayer = CUIManage.Instance.GetPreset("game/Plane");
        CPlayer player = goPlayer.AddComponent<CPlayer>();
        // The oid is taken before branching, so the hero branch can store it in Hero.Instance.oid.
        int oid = GetNewOID(id);

        PlandCurLv plandData = new PlandCurLv();
        plandData.data = ReadData.Instance.GetPosPlaneData(id);
        string name = string.Empty;
        if (type.Equals((int)EPlayer.ESelf))
        {
            
            Hero.Instance.oid = oid;
            Main.cameraMove.obj = goPlayer;
            Main.mainPlayer = player;
            // For the hero, the level record built above is replaced by the Hero's current level
            // record, and that is what Init receives.
            plandData = Hero.Instance.curPlandCurLv;

            // These scene objects are looked up by path. The instructions object is placed 8 units
            // above its parent and used as the player's rotation object.
            GameObject goInstructions = GameObject.Find("pran/instructions");
            Main.cameraMove.parentRocker = GameObject.Find("pran").transform;
            goInstructions.transform.localPosition = new Vector3(0, 8, 0);
            goInstructions.transform.localRotation = Quaternion.identity;
            player.roateObj = goInstructions.transform;
            name = Hero.Instance.name;
            GameObject goPosTag = GameObject.Find("tagPos");
            
            player.tagPos = goPosTag.transform;
            
        }
        else
        {
            name = CUIManage.Instance.GetNewName();
        }

        // The guard means a repeated oid keeps the first player in the map. Even so, the kill
        // registration and Init below still run for the new one.
        if (!mapPlayer.ContainsKey(oid))
        {
            mapPlayer.Add(oid, player);
        }

        KillManage.Instance.AddDicKill(oid);

        player.Init(oid, data, type, plandData, name);
    }

    /// <summary>
    /// 加载生成经验条杯
    /// </summary>
    private void LoadAllExp()
    {
        for (int i = 0; i < 200; i++)
        {
            // The value is 1 to 3 and picks one of the prefabs from jingyan1 to jingyan3.
            int type = UnityEngine.Random.Range(1, 4);
            LoadExp(type);
        }
        
    }

    /// <summary>
    /// 加载掉落经验
    /// </summary>
    private void LoadExp(int type)
    {
        GameObject go = CUIManage.Instance.GetPreset("exp/jingyan" + type);
        CDropProps droupProps = go.GetComponent<CDropProps>();
        droupProps.Init(DropProps.EXP, 10, type);
        // Load-time pickups are registered under dropCount. Death drops from LoadDropExpData are
        // not registered.
        mapDroprops.Add(dropCount, droupProps);
        dropCount++;
        go.transform.parent = CUIManage.Instance.drop;

    }
    /// <summary>
    /// 飞机死掉以后，掉落积攒的经验
    /// </summary>
    /// <param name="exp"></param>
    public void LoadDropExp(int targetOid, int exp,Vector3 V3Pos, CPlayer target)
    {
        // Integer division drops an odd remainder. For example, exp 101 gives 50 to each half.
        privateExpCount = exp / 2;
        publicExpCount = exp / 2;
        // Each helper call either zeros the budget or subtracts at least 10, so both loops end.
        while (privateExpCount > 0)
        {
            PrivateExpCount(V3Pos,target);
        }

        while (publicExpCount > 0)
        {
            PublicExpCount(V3Pos);
        }

    }

    private void PrivateExpCount(Vector3 posTrant, CPlayer target)
    {
        int type = UnityEngine.Random.Range(1, 4);

        int expValue = 0;
        // Type 1 is worth 20, type 2 is worth 15 and type 3 is worth 10.
        switch(type)
        {
            case 1:
                expValue = 20;
                break;
            case 2:
                expValue = 15;
                break;
            case 3:
                expValue = 10;
                break;
        }
        // Exact leftovers are checked before any random pick is used. At 20, two type-3 pickups
        // are spawned. At 15, one type-2 pickup is spawned. At 5, nothing is spawned. A budget of
        // 50 might go 50→30 (type 1), then 30→20 (type 3), then two type-3 pickups, ending at 0.
        if (privateExpCount == 20)
        {
            this.LoadDropExpData(3, target, posTrant);
            this.LoadDropExpData(3, target, posTrant);
            privateExpCount = 0;
            return;
        }
        if (privateExpCount == 15)
        {
            this.LoadDropExpData(2, target, posTrant);
            privateExpCount = 0;
            return;
        }
        if (privateExpCount == 5)
        {
            privateExpCount = 0;
            return;
        }
        // Any other value subtracts the random value even if the result goes below zero. For
        // example, 10 minus 15 gives -5, which ends the loop.
        privateExpCount -= expValue;
        this.LoadDropExpData(type, target, posTrant);
    }

    private void PublicExpCount(Vector3 posTrant)
    {
        int type = UnityEngine.Random.Range(1, 4);

        int expValue = 0;
        switch (type)
        {
            case 1:
                expValue = 20;
                break;

            case 2:
                expValue = 15;
                break;

            case 3:
                expValue = 10;
                break;
        }
        if (publicExpCount == 20)
        {
            // The public half passes a null target to DropInit. Otherwise it follows the same
            // rules as PrivateExpCount.
            this.LoadDropExpData(3, null, posTrant);
            this.LoadDropExpData(3, null, posTrant);
            publicExpCount = 0;
            return;
        }
        if (publicExpCount == 15)
        {
            publicExpCount = 0;
            this.LoadDropExpData(2, null, posTrant);
            return;
        }
        if (publicExpCount == 5)
        {
            publicExpCount = 0;
            return;
        }
        publicExpCount -= expValue;
        this.LoadDropExpData(type, null, posTrant);
    }

    /// <summary>
    /// 具体加载经验条杯
    /// </summary>
    /// <param name="type"></param>
    /// <param name="targetData"></param>
    /// <param name="pos"></param>
    private void LoadDropExpData(int type, CPlayer targetData, Vector3 pos)
    {
        // The object is parented under the drop container but kept in no map, so ClearAll does not
        // reach it through mapDroprops.
        GameObject go = CUIManage.Instance.GetPreset("exp/jingyan" + type);
        CDropProps droupProps = go.GetComponent<CDropProps>();
        droupProps.Init(DropProps.EXP, 10, type);
        go.transform.parent = CUIManage.Instance.drop;
        droupProps.DropInit(targetData, pos);
    }

    /// <summary>
    /// 加载生成导弹
    /// </summary>
    private void LoadMissle()
    {
        for (int i = 0; i < 5; i++)
        {
            GameObject go = CUIManage.Instance.GetPreset("drop/missle");
            CDropProps droupProps = go.GetComponent<CDropProps>();
            droupProps.Init(DropProps.Missle, 15, 0);

            // The pickup is registered and parented only when dropCount's key is free. dropCount
            // only grows until ClearAll resets it, so the key is normally unused.
            CDropProps dropTemp = GetDroprops(dropCount);
            if (null == dropTemp)
            {
                mapDroprops.Add(dropCount, droupProps);
                dropCount++;
                go.transform.parent = CUIManage.Instance.drop;
            }
            
        }
    }

    /// <summary>
    /// 加载生成散射导弹
    /// </summary>
    private void LoadScatteringMissle()
    {
        for (int i = 0; i < 5; i++)
        {
            GameObject go = CUIManage.Instance.GetPreset("drop/scatteringMissile");
            CDropProps droupProps = go.GetComponent<CDropProps>();
            droupProps.Init(DropProps.ScatteringMissile, 15, 0);

            CDropProps dropTemp = GetDroprops(dropCount);
            if (null == dropTemp)
            {
                mapDroprops.Add(dropCount, droupProps);
                dropCount++;
                go.transform.parent = CUIManage.Instance.drop;
            }
        }
    }

    /// <summary>
    /// 加载射线
    /// </summary>
    private void LoadRay()
    {
        for (int i = 0; i < 5; i++)
        {
            GameObject go = CUIManage.Instance.GetPreset("drop/ray");
            CDropProps droupProps = go.GetComponent<CDropProps>();
            droupProps.Init(DropProps.RayBall, 15, 0);
            CDropProps dropTemp = GetDroprops(dropCount);

            if (null == dropTemp)
            {
                mapDroprops.Add(dropCount, droupProps);
                dropCount++;
                go.transform.parent = CUIManage.Instance.drop;
            }
        }
    }

    /// <summary>
    /// 加载生成经验包
    /// </summary>
    private void LoadExpPackage()
    {
        for (int i = 0; i < 10; i++)
        {
            GameObject go = CUIManage.Instance.GetPreset("drop/expPackage");
            CDropProps droupProps = go.GetComponent<CDropProps>();
            droupProps.Init(DropProps.EXPPackage, 15, 0);

            CDropProps dropTemp = GetDroprops(dropCount);
            if (null == dropTemp)
            {
                mapDroprops.Add(dropCount, droupProps);
                dropCount++;
                go.transform.parent = CUIManage.Instance.drop;
            }
        }
    }

    /// <summary>
    /// 加载生成生命包
    /// </summary> 
    private void LoadHpPackage()
    {
        for (int i = 0; i < 13; i++)
        {
            GameObject go = CUIManage.Instance.GetPreset("drop/hpPackage");
            CDropProps droupProps = go.GetComponent<CDropProps>();
            droupProps.Init(DropProps.HPPackage, 15, 0);

            CDropProps dropTemp = GetDroprops(dropCount);
            if (null == dropTemp)
            {
                mapDroprops.Add(dropCount, droupProps);
                dropCount++;
                go.transform.parent = CUIManage.Instance.drop;
            }
        }
    }

    /// <summary>
    /// 加载生成护盾
    /// </summary>
    private void LoadShield()
    {
        for (int i = 0; i < 5; i++)
        {
            GameObject go = CUIManage.Instance.GetPreset("drop/shield");
            CDropProps droupProps = go.GetComponent<CDropProps>();
            droupProps.Init(DropProps.Shield, 15, 0);

            CDropProps dropTemp = GetDroprops(dropCount);
            if (null == dropTemp)
            {
                mapDroprops.Add(dropCount, droupProps);
                dropCount++;
                go.transform.parent = CUIManage.Instance.drop;
            }
        }
    }

    /// <summary>
    /// 加载生成磁铁
    /// </summary>
    private void LoadMagnet()
    {
        for (int i = 0; i < 6; i++)
        {
            GameObject go = CUIManage.Instance.GetPreset("drop/magnet");
            CDropProps droupProps = go.GetComponent<CDropProps>();
            droupProps.Init(DropProps.Magnet , 15, 0);

            CDropProps dropTemp = GetDroprops(dropCount);
            if (null == dropTemp)
            {
                mapDroprops.Add(dropCount, droupProps);
                dropCount++;
                go.transform.parent = CUIManage.Instance.drop;
            }
        }
    }
    private void LoadWhirlpool()
    {
        // This only runs while the map is empty, which keeps repeated LoadAll calls from adding
        // more whirlpools.
        if (dicWhirlpool.Count.Equals(0))
        {
            for (int i = 0; i < 5; i++)
            {
                GameObject go = CUIManage.Instance.GetPreset("effect/Xuanwo");
                CWhirlpool cWhirlpool = go.GetComponent<CWhirlpool>();
                dicWhirlpool.Add(i + 1, go);
                cWhirlpool.Init();
            }
        }
    }
    /// <summary>
    /// 获取一个新的OID 表示角色的唯一性
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    private int GetNewOID(int id)
    {
        // The plane id sits in the thousands and the global counter in the remainder. For example,
        // id 3 with count 7 gives 3007. Oids stay distinct while count is below 1000.
        int oid = id * 1000 + count;
        count++;
        return oid;
    }

    /// <summary>
    /// 获取随机位置
    /// </summary>
    /// <param name="z"></param>
    /// <returns></returns>
    public Vector3 GetRandomPos(float z = 0)
    {
        Vector3 V3Pos;
        // Each axis keeps a 40-unit margin inside ±x1 and ±y1. With x1 = 500, for example, X falls
        // between -460 and 460. The Y bounds are passed high-first.
        float posX = UnityEngine.Random.Range(-CUIManage.Instance.x1+40f, CUIManage.Instance.x1-40f);
        float posY = UnityEngine.Random.Range(CUIManage.Instance.y1-40f,-CUIManage.Instance.y1+40f);
        V3Pos = new Vector3(posX, posY, z);
        return V3Pos;
    }

    /// <summary>
    /// 获取旋转角度，求算向量夹角
    /// </summary>
    /// <param name="tran"></param>
    /// <param name="targerTran"></param>
    /// <returns></returns>
    public Vector3 GetRotationAngle(Transform tran,Transform targerTran)
    {
        // Atan of dy/dx gives degrees between -90 and 90. The x-sign branch then shifts the result
        // by ±90 to pick the half-plane. For example, tran at (0,0) with the target at (10,0)
        // gives dx -10, atan 0, and a result of -90. When both x positions are equal, the float
        // division gives infinity, so atan gives ±90 and the else branch adds 90. When both
        // positions coincide, the result is NaN.
        float angle = Mathf.Rad2Deg * Mathf.Atan((tran.position.y - targerTran.position.y) / (tran.position.x - targerTran.position.x));
        if(tran.position.x - targerTran.position.x<0)
        {
            angle = angle - 90;
        }
        else
        {
            angle = angle + 90;
        }
        // Only the z component is set, giving a rotation in the XY plane.
        Vector3 V3New = new Vector3(0, 0, angle);
        return V3New;
    }

}
