/*
 * Drives the in-game HUD: it binds its child widgets once in Start, then each unpaused frame
 * Update runs the round timer, arrow-key turning, the boost gauge, the growing-missile bar and the
 * announcement queue. The gameType field switches the screen between play, pause and settlement,
 * and MovePointer, Determine and Return read it to send pointer navigation and confirm/back input
 * to the matching button list. Per-player rows in dicHang (keyed by player oid) and the five
 * leaderboard rows in dicRanking are filled from Main.scenarioManage.mapPlayer. OpenPerform resets
 * the timer and rebuilds the rows when the screen reopens, while ReturnBtn and ReopenBtn tear the
 * rows down through DataClear.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// 游戏中界面
/// </summary>
public class CUIGame : MainUI
{
    /// <summary>
    /// 小地图的父级
    /// </summary>
    public Transform smallPlaneTra;
    /// <summary>
    /// Remaining round time in seconds, counted down by RefreshTime; OpenPerform sets it back to
    /// 300, which displays as "5:0".
    /// </summary>
    private float startTime = 300f;
    private CJoystickManage joystickManage;
    // 公告信息
    private Animator[] announcementAnList = new Animator[2]; 
    /// <summary>
    /// Two label slots used in turn, so consecutive announcements play on alternating slots; index
    /// i here pairs with announcementAnList[i].
    /// </summary>
    private Text[] announcementList = new Text[2];
    /// <summary>
    /// FIFO queue of pending messages; SendAnnouncement shows the head item and removes it only
    /// after its display time ends.
    /// </summary>
    private List<string> informationList = new List<string>();
    /// <summary>
    /// True means the next SendAnnouncement call starts showing the queue head; false means one is
    /// on screen and counting down.
    /// </summary>
    private bool announcementShow = true;
    /// <summary>
    /// Slot index that flips between 0 and 1 after each message.
    /// </summary>
    private int announcementNum;
    private float announcementTime;
    // 升级提示
    private Animator upgrade;
    private Text upgradeText;
    private Animator life;
    private Animator bullet;
    private Animator missle;
    // 游戏下方
    private Dictionary<int, HangData> dicHang = new Dictionary<int, HangData>();
    /// <summary>
    /// 道具按钮
    /// </summary>
    private GameObject props;
    private Image missleBar;
    private ArtWordManager missleCount;
    Image props1;
    /// <summary>
    /// Gates RefreshTime; it turns false once startTime reaches zero and stays false until
    /// OpenPerform sets it again.
    /// </summary>
    private bool isTime = false;
    private Image exp;
    private ArtWordManager lv;
    private Text time;
    private Transform hang;
    public Image speedArticle;
    /// <summary>
    /// Boost budget in seconds, drained and refilled by SpeedUp; the gauge fill is speedTime / 3,
    /// so 3 is a full bar.
    /// </summary>
    public float speedTime = 3;
    private bool isSpeedUp = false;
    private ArtWordManager combo;
    // 角落排名
    private Text myName;
    private Text myIntegral;
    private Text myRanking;

    /// <summary>
    /// Selects which button list MovePointer, Determine and Return act on; EGame makes navigation
    /// and confirm do nothing.
    /// </summary>
    public EGameType gameType = EGameType.EGame;
    /// <summary>
    /// intList and strList are parallel arrays of integrals and names; Sort must move both together
    /// so each name stays with its score.
    /// </summary>
    private int[] intList;
    private string[] strList;
    private Dictionary<int, RankingData> dicRanking = new Dictionary<int, RankingData>();
    // 结算
    private GameObject SettlementParent;
    private List<GameObject> settlementList = new List<GameObject>();
    public GameObject m_JoystickIsMove;
    private ArtWordManager score;
    private ArtWordManager destroyNum;
    private ArtWordManager hit;
    private ArtWordManager ranking;
    private ArtWordManager gole;
    public Transform stopParent;
    private List<GameObject> suspendedBtnList = new List<GameObject>();
    /// <summary>
    /// 结算中指针的当前位置
    /// </summary>
    private int settlementNum;
    /// <summary>
    /// 暂停界面中指针的当前位置
    /// </summary>
    private int stopNum;
    /// <summary>
    /// Order matters: the Find methods assign the widget fields that the Refresh calls write to,
    /// and LoadRanking assigns myName before RefreshMyRanking uses it.
    /// </summary>
    private void Start()
    {
        Main.SetData(this);
        FindObj();
        FindSettement();
        FindStopObj();
        isTime = true;
        LoadRanking();
        LoadHang();
        RefreshLv();
        RefreshExp();
        RefreshMissleCount();
        RefreshCombo();
        RefreshMyRanking();
        FindBtn1();
        // On non-phone platforms the on-screen joystick is hidden, and movement comes from
        // Onkeyboard.
        if (!Main.isPhone)
        {
            m_JoystickIsMove.SetActive(false);
        }
    }

    private void FindBtn1()
    {
        // Button1 calls ClerDrop and Button2 calls ClerPlayer; the GameObject passed in is not
        // used by either handler.
        Button btn1 = transform.Find("Button1").GetComponent<Button>();
        btn1.onClick.AddListener(() =>
        {
            ClerDrop(btn1.gameObject);
        });
        Button btn2 = transform.Find("Button2").GetComponent<Button>();
        btn2.onClick.AddListener(() =>
        {
            ClerPlayer(btn2.gameObject);
        });
    }

    /// <summary>
    /// Destroys every tag object with its entry in dicHang, and clears and removes all players
    /// except the main one.
    /// </summary>
    private void ClerPlayer(GameObject obj)
    {
        // Every row is destroyed, including the main player's, although the main player stays in
        // mapPlayer.
        foreach (KeyValuePair<int, HangData> kv in this.dicHang)
        {
            Destroy(kv.Value.tran.gameObject);
        }
        dicHang.Clear();
        Main.uiSmallMap.Clear();
        // Iterates over a copy because removing from a Dictionary while enumerating it throws
        // InvalidOperationException.
        foreach (KeyValuePair<int, CPlayer> kv in new List<KeyValuePair<int, CPlayer>>(Main.scenarioManage.mapPlayer))
        {
            if (kv.Value != Main.mainPlayer)
            {
                kv.Value.Clear();
                Main.scenarioManage.mapPlayer.Remove(kv.Key);
            }
        }
    }

    private void ClerDrop(GameObject obj)
    {
        // Calls Clear on each dropped prop but leaves the entries in mapDroprops.
        foreach (KeyValuePair<int, CDropProps> kv in Main.scenarioManage.mapDroprops)
        {
            kv.Value.Clear();
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Pause and settlement both set Main.isSuspended, so the timer, boost gauge and
        // announcements freeze while either screen is open.
        if (Main.isSuspended)
        {
            return;
        }
        RefreshTime();
        Onkeyboard();
        SpeedUp();
        GrowthMissileShow();
        SendAnnouncement();
    }

    private void FindObj()
    {
        // Every lookup depends on the prefab's child names; if a path is missing, Find returns
        // null and the chained GetComponent throws a NullReferenceException.
        exp = transform.Find("exp").GetComponent<Image>();
        lv = transform.Find("lv").GetComponent<ArtWordManager>();
        combo = transform.Find("combo").GetComponent<ArtWordManager>();
        Text announcement = transform.Find("announcement").GetComponent<Text>();
        announcementList[0] = announcement;
        Animator anNotification = announcement.gameObject.GetComponent<Animator>();
        announcementAnList[0] = anNotification;
        Text announcement1 = transform.Find("announcement1").GetComponent<Text>();
        announcementList[1] = announcement1;
        Animator anNotification1 = announcement1.gameObject.GetComponent<Animator>();
        announcementAnList[1] = anNotification1;
        time = transform.Find("time").GetComponent<Text>();
        props = transform.Find("props").gameObject;
        Button button = props.GetComponent<Button>();
        // Both prop buttons call SendProps, which fires skillManage.curUse, so which button is
        // visible does not change what is fired.
        button.onClick.AddListener(() => {
            SendProps(button.gameObject);
        });
        missleCount = transform.Find("count").GetComponent<ArtWordManager>();
        props1 = transform.Find("props1").GetComponent<Image>();
        Button props1Btn = props1.GetComponent<Button>();
        props1Btn.onClick.AddListener(() =>
        {
            SendProps(props1Btn.gameObject);
        });
        speedArticle = transform.Find("speed/speedArticle").GetComponent<Image>();
        GameObject speedBtn = transform.Find("speed").gameObject;
        // Hold-to-boost: pressing starts the boost through OnSpeedUp, and releasing cancels it
        // through DownSpeedUp.
        EventTriggerListener.Get(speedBtn).onDown += DownSpeed;
        EventTriggerListener.Get(speedBtn).onUp += UpSpeed;
        hang = transform.Find("hang");
        missleBar = transform.Find("props/missleBar").GetComponent<Image>();
        smallPlaneTra = transform.Find("smallMap");
        upgrade = transform.Find("promptParent/upgrade").GetComponent<Animator>();
        upgradeText = upgrade.GetComponent<Text>();
        life = transform.Find("promptParent/life").GetComponent<Animator>();
        bullet = transform.Find("promptParent/bullet").GetComponent<Animator>();
        missle = transform.Find("promptParent/missle").GetComponent<Animator>();
        m_JoystickIsMove = transform.Find("m_JoystickIsMove").gameObject;
        joystickManage = transform.Find("m_JoystickIsMove/PlayerMoveJoystick").GetComponent<CJoystickManage>();
    }

    private void DownSpeed(GameObject obj)
    {
        OnSpeedUp();
    }

    private void UpSpeed(GameObject obj)
    {
        DownSpeedUp();
    }

    private void Onkeyboard()
    {
        // Left passes 1 and right passes -1; holding both sends both calls in the same frame.
        if (Input.GetKey(KeyCode.LeftArrow))
        {
            Main.mainPlayer.MoveDirection(1);
        }
        if (Input.GetKey(KeyCode.RightArrow))
        {
            Main.mainPlayer.MoveDirection(-1);
        }
        // Releasing either arrow clears mainIsTurn, even if the other arrow is still held.
        if (Input.GetKeyUp(KeyCode.RightArrow) || Input.GetKeyUp(KeyCode.LeftArrow))
        {
            Main.mainPlayer.mainIsTurn = false;
        }
    }

    private void DownSpeedBtn(GameObject obj)
    {
        DownSpeedUp();
    }

    /// <summary>
    /// 计算时间显示
    /// </summary>
    private void ComputationTimeShow(out int minutes, out int seconds)
    {
        // The cast binds before the division, so a startTime of 125.7 becomes 125, giving minutes
        // 2 and seconds 5.
        minutes = (int)startTime / 60;
        seconds = (int)startTime - minutes * 60;
    }

    public void AddAnnouncement(string str)
    {
        informationList.Add(str);
    }
    public void AddAnnouncement(string str1, string str2)
    {
        // Joins the parts in order, with no separator between them.
        string str = str1 + str2;
        informationList.Add(str);
    }

    public void AddAnnouncement(string str1, string str2, string str3)
    {
        // The third part goes in the middle: ("A", "B", "C") produces "ACB".
        string str = str1 + str3 + str2;
        informationList.Add(str);
    }

    /// <summary>
    /// A two-state machine called once per unpaused frame. Entering the show state writes the head
    /// message into the current slot, plays its animation and sets a 2.5 s timer. Later frames
    /// count the timer down. When it goes below zero, the slot is cleared, the message is removed
    /// and the other slot is chosen, so the next message starts on the following frame.
    /// </summary>
    public void SendAnnouncement()
    {
        if (informationList.Count.Equals(0))
        {
            return;
        }
        if (announcementShow)
        {
            announcementList[announcementNum].text = informationList[0];
            announcementAnList[announcementNum].Play("announcement");
            announcementTime = 2.5f;
            announcementShow = false;
        }
        else
        {
            announcementTime -= Time.deltaTime;
            if (announcementTime < 0)
            {
                announcementList[announcementNum].text = string.Empty;
                informationList.RemoveAt(0);
                announcementShow = true;
                if(announcementNum.Equals(0))
                {
                    announcementNum = 1;
                }
                else
                {
                    announcementNum = 0;
                }
            }
        }

    }

    /// <summary>
    /// Shows the level-up label for 1 s, then staggers the life, bullet and missile prompts at 0.2,
    /// 0.4 and 0.6 s, each hidden 1 s after it appears.
    /// </summary>
    public void LvPrompt()
    {
        upgradeText.gameObject.SetActive(true);
        // Invoke finds methods by string name, so renaming DownupgradeText or the PlayAn* methods
        // breaks these calls without a compile error.
        Invoke("DownupgradeText", 1f);
        Main.audioControl.PlaySound(AudioType.EUpSound, Sound.EUpLv);
        upgradeText.text = "<color=green>LvUp</color>";
        // Layer 0 with normalized time 0 restarts the clip from the beginning, even if it is
        // already playing.
        upgrade.Play("MoveAnimation", 0, 0f);
        Invoke("PlayAnLife", 0.2f);
        Invoke("PlayAnBullet", 0.4f);
        Invoke("PlayAnMissle", 0.6f);
    }

    public void GetDropShow(string str)
    {
        // GetDropShow, MissleInsufficient and SpeedUpInsufficient all reuse the one upgrade label
        // and its 1 s hide timer, differing only in the rich-text message.
        upgradeText.gameObject.SetActive(true);
        Invoke("DownupgradeText", 1f);
        string s = "<color=white>Get</color><color=yellow>" + str + "</color><color=white>Props</color>";
        upgradeText.text = s;
        upgrade.Play("MoveAnimation");
    }

    public void MissleInsufficient()
    {
        upgradeText.gameObject.SetActive(true);
        Invoke("DownupgradeText", 1f);
        string str = "<color=red>MissleInsufficient</color>";
        upgradeText.text = str;
        upgrade.Play("MoveAnimation");
    }

    public void SpeedUpInsufficient()
    {
        upgradeText.gameObject.SetActive(true);
        Invoke("DownupgradeText", 1f);
        string str = "<color=red>UnableToAccelerate</color>";
        upgradeText.text = str;
        upgrade.Play("MoveAnimation");
    }

    private void PlayAnLife()
    {
        life.gameObject.SetActive(true);
        Invoke("DownAnLife", 1f);
        life.Play("MoveAnimation", 0, 0f);
    }

    private void PlayAnBullet()
    {
        bullet.gameObject.SetActive(true);
        Invoke("DownBullet",1f);
        bullet.Play("MoveAnimation", 0, 0f);
    }

    private void PlayAnMissle()
    {
        missle.gameObject.SetActive(true);
        Invoke("DownMiss",1f);
        missle.Play("MoveAnimation", 0, 0f);
    }

    private void DownBullet()
    {
        bullet.gameObject.SetActive(false);
    }

    private void DownMiss()
    {
        missle.gameObject.SetActive(false);
    }

    private void DownAnLife()
    {
        life.gameObject.SetActive(false);
    }

    private void DownupgradeText()
    {
        upgradeText.gameObject.SetActive(false);
    }

    private void GrowthMissileShow()
    {
        // Only updates the bar while a missile is growing; otherwise RefreshMissleCount keeps it
        // full.
        if (!Main.mainPlayer.skillManage.IsGrowthMissileShow())
        {
            return;
        }
        var skill = Main.mainPlayer.skillManage;
        // Fill is current over maximum growth time, so 1.5 of 3 seconds gives a half-filled bar.
        missleBar.fillAmount = skill.m_curGrowthTime / skill.MaxGrowthTime;

    }

    public void RefreshMissleCount()
    {
        // Both null checks let this run before a main player or its skill manager exists.
        if(Main.mainPlayer == null)
        {
            return;
        }
        if(Main.mainPlayer.skillManage == null)
        {
            return;
        }
        var count = Main.mainPlayer.skillManage.GetProps();
        // Counts of 10 or more move the label 15 units left (x 908 instead of 923).
        if(count >= 10)
        {
            missleCount.transform.localPosition = new Vector3(908, -487, 0);
        }
        else
        {
            missleCount.transform.localPosition = new Vector3(923, -487, 0);
        }
        missleCount.SetZi(count.ToString());
        if (!Main.mainPlayer.skillManage.IsGrowthMissileShow())
        {
            missleBar.fillAmount = 1;
        }
    }

    private void SendProps(GameObject obj)
    {
        Main.mainPlayer.SendSkill(Main.mainPlayer.skillManage.curUse);
    }

    /// <summary>
    /// EMissile shows the props button, which holds the count and growth bar, and hides props1.
    /// ERay and ScatteringMissile hide props and show props1 with the sprite loaded from the path.
    /// </summary>
    public void RefreshPropsPicShow()
    {
        RefreshMissleCount();
        var skill = Main.mainPlayer.skillManage;
        AttackType type = skill.curUse;
        string path = string.Empty;
        switch (type)
        {
            case AttackType.EMissile:
                props.SetActive(true);
                props1.gameObject.SetActive(false);
                return;
            case AttackType.ERay:
                path = "UI/leiqiu";
                break;
            case AttackType.ScatteringMissile:
                path = "UI/sandan";
                break;
            // Other attack types keep an empty path, yet still fall through to show props1 with
            // GetPic(string.Empty).
            default:
                break;
        }
        props.SetActive(false);
        props1.gameObject.SetActive(true);
        props1.sprite = CUIManage.Instance.GetPic(path);
    }

    private void RefreshTime()
    {
        // When time runs out, the label keeps its last value and isTime turns false; nothing here
        // opens the settlement screen.
        if (startTime > 0 && isTime)
        {
            startTime -= Time.deltaTime;
            int minutes, seconds;
            ComputationTimeShow(out minutes, out seconds);
            // Seconds are not zero-padded, so 65 s displays as "1:5".
            time.text = minutes + ":" + seconds;
        }
        else
        {
            isTime = false;
        }
    }
    // 刷新经验
    public void RefreshExp()
    {
        if (Main.mainPlayer != null)
        {
            int max = Main.mainPlayer.statAttribute.GetMaxExp();
            int cur = Main.mainPlayer.statAttribute.GetCurExp();
            // The cast makes this float division, so 30 of 120 gives 0.25 rather than integer 0.
            float result = (float)cur / max;
            exp.fillAmount = result;
        }
    }
    // 刷新等级
    public void RefreshLv()
    {
        if (Main.mainPlayer != null)
        {
            int lv = Main.mainPlayer.statAttribute.GetLv();
            this.lv.SetZi(lv.ToString());
        }
    }
    /// <summary>
    /// 加载挂载信息
    /// </summary>
    private void LoadHang()
    {
        // Adds one row per player keyed by m_oid. Dictionary.Add throws ArgumentException on a key
        // that is already present, so dicHang must be emptied (DataClear, ClerPlayer) before this
        // runs again.
        foreach (var item in Main.scenarioManage.mapPlayer)
        {
            CPlayer player = item.Value;
            HangData data = AddHang(player.m_oid);
            data.name.text = player.m_name;
            this.dicHang.Add(player.m_oid, data);
        }
    }
    /// <summary>
    /// 添加挂在
    /// </summary>
    private HangData AddHang(int oid)
    {
        GameObject obj = CUIManage.Instance.GetPreset("UI/hang");
        // Assigning parent keeps the world transform, so local scale and position are reset
        // afterwards to place the row cleanly under hang.
        obj.transform.parent = this.hang.transform;
        obj.transform.localScale = Vector3.one;
        obj.transform.localPosition = Vector3.zero;
        HangData data = obj.GetComponent<HangData>();
        Text name = obj.transform.Find("name").GetComponent<Text>();
        Image hpShow = obj.transform.Find("hangPif").GetComponent<Image>();
        GameObject life1 = obj.transform.Find("life/life1").gameObject;
        GameObject life2 = obj.transform.Find("life/life2").gameObject;
        GameObject life3 = obj.transform.Find("life/life3").gameObject;
        data.Init(obj.transform, name, hpShow, oid, life1, life2, life3);
        return data;
    }
    /// <summary>
    /// 显示或隐藏挂载信息
    /// </summary>
    public void DowOrOpenHand(int oid, bool b)
    {
        HangData data;
        // An oid with no row is ignored here, as it is in SetHpBarShow and RefreshLife.
        if (this.dicHang.TryGetValue(oid, out data))
        {
            data.rect.gameObject.SetActive(b);
        }
    }

    /// <summary>
    /// 设置血条显示状态
    /// </summary>
    public void SetHpBarShow(int oid)
    {
        HangData hangData;
        if (dicHang.TryGetValue(oid, out hangData))
        {
            hangData.RefreshHpShow();
        }
    }
    /// <summary>
    /// 刷新生命数显示
    /// </summary>
    public void RefreshLife(int oid, int lifeNum)
    {
        HangData hangData;
        if (dicHang.TryGetValue(oid, out hangData))
        {
            hangData.RefreshLifeShow(lifeNum);
        }

    }

    /// <summary>
    /// 按下加速按钮
    /// </summary>
    public void OnSpeedUp()
    {
        if (Main.mainPlayer == null)
        {
            return;
        }
        // Sets the flag that SpeedUp drains each frame; without a main player nothing starts.
        isSpeedUp = true;
        Main.mainPlayer.SpeedUp();
    }
    /// <summary>
    /// 取消加速
    /// </summary>
    public void DownSpeedUp()
    {
        // Clears the flag before the null check, so the gauge starts refilling even with no main
        // player.
        isSpeedUp = false;
        if (Main.mainPlayer != null)
        {
            Main.mainPlayer.CancelSpeedUp();
        }
    }
    /// <summary>
    /// 加速动画
    /// </summary>
    private void SpeedUp()
    {
        // While the boost is held, the budget drains at 1 per second. At zero the boost is
        // cancelled and "UnableToAccelerate" is shown. Otherwise it refills at 1 per second up to
        // 3. Example: holding for 1.2 s from full leaves 1.8 with a fill of 0.6. The check runs
        // before adding, so a refill can end one frame's deltaTime above 3.
        if (isSpeedUp)
        {
            if (speedTime > 0)
            {
                speedTime -= Time.deltaTime;
                speedArticle.fillAmount = speedTime / 3;
            }
            else
            {
                DownSpeedUp();
                SpeedUpInsufficient();
            }
        }
        else if (speedTime < 3)
        {
            speedTime += Time.deltaTime;
            speedArticle.fillAmount = speedTime / 3;
        }
    }

    public void RefreshCombo()
    {
        // With no kill data for the main player, the combo label keeps its previous value.
        var data = KillManage.Instance.GetKillData(Main.mainPlayer.m_oid);
        if (data == null)
        {
            return;
        }
        combo.SetZi(data.GetComboNum().ToString());
    }

    public void LoadRanking()
    {
        // Builds five rows from ranking/name0 to name4, each with a child "exp" label that holds
        // that row's integral.
        for (int i = 0; i < 5; i++)
        {
            RankingData data = new RankingData();
            data.name = transform.Find("ranking/name" + i).GetComponent<Text>();
            data.integral = data.name.transform.Find("exp").GetComponent<Text>();
            dicRanking.Add(i, data);
        }
        myName = transform.Find("ranking/myName").GetComponent<Text>();
        myIntegral = myName.transform.Find("exp").GetComponent<Text>();
        myRanking = myName.transform.Find("ranking").GetComponent<Text>();
    }

    /// <summary>
    /// Ranking arrays are sized again whenever the player count changes; rows past the last player
    /// are shown empty.
    /// </summary>
    public void RefreshRanking()
    {
        int i = 0;
        // The arrays are replaced only when the player count changes, so the same arrays are
        // reused between refreshes.
        if (intList == null || intList.Length != Main.scenarioManage.mapPlayer.Count)
        {
            intList = new int[Main.scenarioManage.mapPlayer.Count];
            strList = new string[Main.scenarioManage.mapPlayer.Count];
        }

        foreach (var item in Main.scenarioManage.mapPlayer)
        {
            strList[i] = item.Value.m_name;
            intList[i] = item.Value.statAttribute.GetIntegral();
            i++;
        }
        Sort();
        i = 0;
        // Only the five rows in dicRanking are filled, so with more players just the top five
        // appear.
        foreach (var item in dicRanking)
        {
            if (i < strList.Length)
                item.Value.RefreshShow(strList[i], intList[i].ToString());
            else
                item.Value.RefreshShow(string.Empty, string.Empty);
            i++;
        }
    }

    public void RefreshMyRanking()
    {
        myName.text = Main.mainPlayer.m_name;
        myIntegral.text = Main.mainPlayer.statAttribute.GetIntegral().ToString();
        myRanking.text = GetMyRanking().ToString();
    }

    /// <summary>
    /// Rank is 1 plus the number of other players with a strictly higher integral, so ties share a
    /// rank. Example: with the main player at 300 and the others at 500, 300 and 100, the result is
    /// 2.
    /// </summary>
    public int GetMyRanking()
    {
        int integral = Main.mainPlayer.statAttribute.GetIntegral();
        int ranking = 1;
        foreach (var item in Main.scenarioManage.mapPlayer)
        {
            if (item.Value == Main.mainPlayer)
            {
                continue;
            }
            if (item.Value.statAttribute.GetIntegral() > integral)
            {
                ranking++;
            }
        }
        return ranking;
    }

    /// <summary>
    /// Insertion sort in descending order that shifts names with their scores. The strict &lt;
    /// keeps equal scores in their original order. Example: [100, 300, 200] becomes [300, 200,
    /// 100].
    /// </summary>
    public void Sort()
    {
        for (int i = 1; i < intList.Length; i++)
        {
            int temp = intList[i];
            string str = strList[i];
            int j = i;
            while ((j > 0) && (intList[j - 1] < temp))
            {
                intList[j] = intList[j - 1];
                strList[j] = strList[j - 1];
                j--;
            }
            intList[j] = temp;
            strList[j] = str;
        }
    }

    private void FindSettement()
    {
        SettlementParent = transform.Find("settlementParent").gameObject;
        score = SettlementParent.transform.Find("score").GetComponent<ArtWordManager>();
        destroyNum = SettlementParent.transform.Find("combo").GetComponent<ArtWordManager>();
        hit = SettlementParent.transform.Find("hit").GetComponent<ArtWordManager>();
        ranking = SettlementParent.transform.Find("ranking").GetComponent<ArtWordManager>();
        gole = SettlementParent.transform.Find("gold").GetComponent<ArtWordManager>();
        Button returnBtn = SettlementParent.transform.Find("returnBtn").GetComponent<Button>();
        returnBtn.onClick.AddListener(() =>
        {
           ReturnBtn(returnBtn.gameObject);
        });
        // List order sets the pointer indices: 0 is return and 1 is reopen, which Determine relies
        // on.
        settlementList.Add(returnBtn.gameObject);
        Button reopenBtn = SettlementParent.transform.Find("reopenBtn").GetComponent<Button>();
        reopenBtn.onClick.AddListener(() =>
        {
            ReopenBtn(reopenBtn.gameObject);
        });
        settlementList.Add(reopenBtn.gameObject);
    }

    /// <summary>
    /// Sets gameType back to EGame before hiding the panel and clearing data, then switches to the
    /// start UI and puts its pointer on entry 0. It is also called with null from StopReturnBtn,
    /// Determine and Return.
    /// </summary>
    private void ReturnBtn(GameObject obj)
    {
        gameType = EGameType.EGame;
        DownSettlement();
        DataClear();
        CUIManage.Instance.SwitchUI(EUIType.UIStart);
        MainUI mainUI = CUIManage.Instance.GetCurActivation();
        mainUI.MovePointer(0);
        Main.audioControl.PlaySound(AudioType.EBack, Sound.Eback1, true, 1f);
    }

    private void ReopenBtn(GameObject obj)
    {
        gameType = EGameType.EGame;
        DownSettlement();
        DataClear();
        Main.OnGame();
    }

    /// <summary>
    /// Clears the minimap and the scene through scenarioManage, then destroys each player row so
    /// LoadHang can add them again later.
    /// </summary>
    private void DataClear()
    {
        Main.uiSmallMap.Clear();
        Main.scenarioManage.ClearAll();
        foreach (KeyValuePair<int, HangData> kv in this.dicHang)
        {
            Destroy(kv.Value.tran.gameObject);
        }
        dicHang.Clear();
    }

    public void OpenSettlement()
    {
        // gameType is set before MovePointer(0) so the pointer lands on the settlement list.
        // isSuspended then stops Update.
        gameType = EGameType.ESettlement;
        MovePointer(0);
        SettlementParent.SetActive(true);
        RefreshSettlement();
        Main.isGame = false;
        Main.isSuspended = true;
        Main.audioControl.PlaySound(AudioType.EBack, Sound.EVictory, false, 1f);
        // Zeroing the alpha of the joystick colors makes the joystick invisible; OpenPerform
        // restores it.
        joystickManage.data.areaColor.a = 0;
        joystickManage.data.touchColor.a = 0;
    }

    private void DownSettlement()
    {
        SettlementParent.SetActive(false);
        // Parks the shared pointer far off screen instead of hiding it.
        CUIManage.Instance.pointer.position = new Vector3(10000, 0, 0);
    }

    private void RefreshSettlement()
    {
        score.SetZi(Main.mainPlayer.statAttribute.GetIntegral().ToString());
        var data = KillManage.Instance.GetKillData(Main.mainPlayer.m_oid);
        if (data == null)
        {
            Debug.LogError("没有找到主玩家击杀数据");
            return;
        }
        destroyNum.SetZi(data.totalKillNum.ToString());
        hit.SetZi(Main.mainPlayer.GetHitChance().ToString(), "%");
        // The label named ranking shows the maximum combo, not a leaderboard position.
        ranking.SetZi(data.maxComboNum.ToString());
        RefreshReward();
    }
    /// <summary>
    /// Runs only after RefreshSettlement has confirmed kill data exists. Gold is integral / 100
    /// (truncated, clamped to at least 0), plus 4 per kill, plus 4 per point of max combo. Example:
    /// 2550, 3 kills and a max combo of 5 give 25 + 12 + 20 = 57, which is displayed and added to
    /// the hero's gold.
    /// </summary>
    private void RefreshReward()
    {
        int allGold = 0;
        allGold += Main.mainPlayer.statAttribute.GetIntegral() / 100;
        if (allGold < 0)
        {
            allGold = 0;
        }
        var data = KillManage.Instance.GetKillData(Main.mainPlayer.m_oid);
        allGold += data.totalKillNum * 4;
        allGold += data.maxComboNum * 4;
        gole.SetZi(allGold.ToString());
        Hero.Instance.currency.AddCurrency(ECurrency.EGold, allGold);
    }

    public void FindStopObj()
    {
        stopParent = transform.Find("suspended");
        Button continueBtn = stopParent.Find("continueBtn").GetComponent<Button>();
        continueBtn.onClick.AddListener(() =>
        {
            ContinueBtn(continueBtn.gameObject);
        });
        Button returnBtn = stopParent.Find("returnBtn").GetComponent<Button>();
        returnBtn.onClick.AddListener(() =>
        {
            StopReturnBtn(returnBtn.gameObject);
        });
        // backBtn sits outside the suspended panel, so it stays usable during play to open the
        // pause screen.
        Button backBtn = transform.Find("backBtn").GetComponent<Button>();
        backBtn.onClick.AddListener(() =>
        {
            OpenStopBtn(backBtn.gameObject);
        });
        // Order sets the pointer indices: 0 is continue and 1 is return, which Determine relies
        // on.
        suspendedBtnList.Add(continueBtn.gameObject);
        suspendedBtnList.Add(returnBtn.gameObject);
    }

    private void OpenStopBtn(GameObject obj)
    {
        // The joystick is hidden only on phones, where OpenPerform and ContinueBtn also show it.
        if (Main.isPhone)
        {
            m_JoystickIsMove.SetActive(false);
        }
        Main.isSuspended = true;
        gameType = EGameType.ESuspended;
        stopParent.gameObject.SetActive(true);
        MovePointer(0);
    }

    private void DownStop()
    {
        stopParent.gameObject.SetActive(false);
        // Parks the pointer off screen and sets gameType back to EGame, so navigation does nothing
        // during play.
        CUIManage.Instance.pointer.position = new Vector3(100000, 0, 0);
        gameType = EGameType.EGame;
    }

    private void ContinueBtn(GameObject obj)
    {
        if (Main.isPhone)
        {
            m_JoystickIsMove.SetActive(true);
        }
        Main.isSuspended = false;
        DownStop();
    }

    private void StopReturnBtn(GameObject obj)
    {
        // DownStop runs first to hide the pause panel; ReturnBtn then clears the round and
        // switches to the start UI.
        DownStop();
        ReturnBtn(null);
        Main.isGame = false;
        Main.audioControl.StopSound(AudioType.EAlarm);
    }

    public override void MovePointer(int type)
    {
        // PosCalculate receives the current index and the move type; its result indexes the
        // two-button list for the active screen. In EGame the pointer is left where it was.
        switch (gameType)
        {
            case EGameType.EGame:
                break;
            case EGameType.ESuspended:
                stopNum = PosCalculate(1, type, 0, stopNum);
                CUIManage.Instance.pointer.position = suspendedBtnList[stopNum].transform.position;
                break;
            case EGameType.ESettlement:
                settlementNum = PosCalculate(1, type, 0, settlementNum);
                CUIManage.Instance.pointer.position = settlementList[settlementNum].transform.position;
                break;
            default:
                break;
        }
    }

    public override void Determine()
    {
        // Confirm presses the button under the pointer, using the list indices set in
        // FindSettement and FindStopObj.
        switch (gameType)
        {
            case EGameType.EGame:
                break;
            case EGameType.ESuspended:
                if (stopNum.Equals(0))
                {
                    ContinueBtn(null);
                }
                if (stopNum.Equals(1))
                {
                    StopReturnBtn(null);
                }
                break;
            case EGameType.ESettlement:
                if (settlementNum.Equals(0))
                {
                    ReturnBtn(null);
                }
                if (settlementNum.Equals(1))
                {
                    ReopenBtn(null);
                }
                break;
            default:
                break;
        }
    }

    public override void Return()
    {
        // Back opens the pause screen during play, resumes from pause, and leaves the settlement
        // screen for the start UI.
        switch (gameType)
        {
            case EGameType.EGame:
                OpenStopBtn(null);
                break;
            case EGameType.ESuspended:
                ContinueBtn(null);
                break;
            case EGameType.ESettlement:
                ReturnBtn(null);
                break;
            default:
                break;
        }
    }

    public override void DownUI(EUIType type)
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Calls the base OpenUI, then loads the scene through scenarioManage.
    /// </summary>
    public override void OpenUI(EUIType type)
    {
        // Setting Main.curOpenUI before LoadAll makes this screen the current UI while the scene
        // loads.
        base.OpenUI(type);
        gameObject.SetActive(true);
        Main.curOpenUI = this;
        Main.scenarioManage.LoadAll();
    }

    public override void RefreshCurrency()
    {
        
    }

    /// <summary>
    /// Repeats the per-round setup from Start without searching for widgets again: the timer goes
    /// back to 300 s, player rows are rebuilt, the labels refreshed, the minimap planes loaded, and
    /// the joystick shown again.
    /// </summary>
    public override void OpenPerform()
    {
        startTime = 300f;
        isTime = true;
        LoadHang();
        RefreshLv();
        RefreshExp();
        RefreshMissleCount();
        RefreshCombo();
        RefreshMyRanking();
        Main.uiSmallMap.LoadAllPlane();
        if (Main.isPhone)
        {
            m_JoystickIsMove.SetActive(true);
        }
        joystickManage.data.areaColor.a = 255;
        joystickManage.data.touchColor.a = 255;
    }
}

/// <summary>
/// Holds one leaderboard row's name and integral labels; LoadRanking creates five of them, and
/// RefreshRanking writes to them through RefreshShow.
/// </summary>
public class RankingData
{
    /// <summary>
    /// 名字文本
    /// </summary>
    public Text name;
    /// <summary>
    /// 积分文本
    /// </summary>
    public Text integral;

    public RankingData()
    {

    }

    public void RefreshShow(string strName, string strIntegral)
    {
        name.text = strName;
        integral.text = strIntegral;
    }
}
