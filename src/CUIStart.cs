/*
 * Drives the start screen and its exit confirmation panel: it shows currency, the current plane,
 * the player name and ID, and sends the player to the upgrade screen, the mall, the game or the
 * exit panel. Clicks and the pointer calls (MovePointer, Determine, Return) lead to the same
 * handlers. The enumeration field chooses between the start buttons and the exit-panel buttons,
 * and the single index num is shared by both. On first run Start generates a name and an ID when
 * the hero has none, and on non-phone builds the first confirm on the start button shows a hint
 * picture before the game can begin.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class CUIStart : MainUI
{
    /// <summary>
    /// Order is LvUp 0, start 1, quit 2, mall 3; Determine's switch relies on these indices.
    /// </summary>
    private List<Transform> listBtn=new List<Transform>();//开始界面的按钮
    /// <summary>
    /// Order is quit 0, cancel 1, matching the EQuit branch of Determine.
    /// </summary>
    private List<Transform> listBtn1 = new List<Transform>();//退出界面的按钮

    private GameObject m_start;
    private GameObject m_exit;

    private Text diamond;
    private Text gold;
    private Image plane;
    public MyAPI myApi;

    /// <summary>
    /// This Text field hides the inherited Component.name, so this.name in this class refers to the
    /// label and not to the GameObject name.
    /// </summary>
    private Text name;
    private Text id;

    /// <summary>
    /// Remembers the menu index the pointer left when it jumped to the random-name button, so it
    /// can return there.
    /// </summary>
    private int upNum;
    /// <summary>
    /// True while the pointer rests on the random-name button; Determine then generates a name
    /// instead of pressing a menu button.
    /// </summary>
    private bool isSetName=false;

    private Image voicePic;
    private Button randomNameBtn;

    /// <summary>
    /// Starts at 1, so the pointer first rests on the start button.
    /// </summary>
    private int num=1;
    private EStart enumeration=EStart.EStartUI;

    /// <summary>
    /// The hint picture; while it is active, pointer movement on the start buttons is ignored and
    /// the pointer is kept off-screen.
    /// </summary>
    GameObject pic;
    /// <summary>
    /// Counts how many times the hint has been shown on a non-phone build; after one showing,
    /// confirming start launches the game.
    /// </summary>
    int count;

    // Use this for initialization
    void Start ()
    {
        Main.SetData(this);
        FindObj();
        // Opening here activates the object and registers this screen as Main.curOpenUI before the
        // pointer is placed.
        OpenUI(EUIType.UIStart);
        CUIManage.Instance.pointer.position = listBtn[num].position;//starUI的位置
        RefreshCurrency();
        RefreshPlaneShow();
        RefreshName();
        SetID();
        // The voice toggle button is shown only on phone builds.
        if(Main.isPhone)
        {
            transform.Find("start/voice").gameObject.SetActive(true);
        }
        else
        {
            transform.Find("start/voice").gameObject.SetActive(false);
        }
    }
    // Update is called once per frame
    void Update ()
    {
        
    }
    /// <summary>
    /// 找到物体
    /// </summary>
    private void FindObj()
    {
        Button LvUp = transform.Find("start/LvUp").GetComponent<Button>();
        LvUp.onClick.AddListener(()=> { LvUpBtn(LvUp.gameObject); });
        listBtn.Add(LvUp.transform);
        Button start = transform.Find("start/start").GetComponent<Button>();
        start.onClick.AddListener(() => { StartBtn(start.gameObject); });
        listBtn.Add(start.transform);
        Button quit = transform.Find("start/quit").GetComponent<Button>();
        quit.onClick.AddListener(() => { QuitBtn(quit.gameObject); });
        listBtn.Add(quit.transform);
        Button mall = transform.Find("start/mall").GetComponent<Button>();
        mall.onClick.AddListener(() => { MallBtn(mall.gameObject); });
        listBtn.Add(mall.transform);
        Button voice = transform.Find("start/voice").GetComponent<Button>();
        // The sprite on this image is swapped by ControlVoice to show the sound state.
        voicePic = transform.Find("start/voice").GetComponent<Image>();
        voice.onClick.AddListener(() => { ControlVoice(voice.gameObject); });

        m_start = transform.Find("start").gameObject;
        m_exit = transform.Find("exit").gameObject;
        Button quit1= transform.Find("exit/quit").GetComponent<Button>();
        quit1.onClick.AddListener(() => { Quit1(quit1.gameObject); });
        listBtn1.Add(quit1.transform);
        Button cancel = transform.Find("exit/cancel").GetComponent<Button>();
        cancel.onClick.AddListener(() => { Cancel(cancel.gameObject); });
        listBtn1.Add(cancel.transform);

        diamond = transform.Find("start/diamond").GetComponent<Text>();
        gold = transform.Find("start/gold").GetComponent<Text>();
        plane = transform.Find("start/plane").GetComponent<Image>();
        name = transform.Find("start/name").GetComponent<Text>();
        id = transform.Find("start/id").GetComponent<Text>();
        randomNameBtn = transform.Find("start/randomNameBtn").GetComponent<Button>();
        randomNameBtn.onClick.AddListener(() => { RandomName(randomNameBtn.gameObject); });
        pic = transform.Find("start/pic").gameObject;
    }

    /// <summary>
    /// 刷新
    /// </summary>
    public void RefreshPlaneShow()
    {
        // Reloads the current plane entry by its own position so the picture reflects a plane
        // changed on the upgrade screen; when no data exists for it the old picture stays.
        PlandCurLv p = Hero.Instance.GetPosPlandCurLvData(Hero.Instance.curPlandCurLv.pos);
        if (p == null)
        {
            return;
        }
        Hero.Instance.curPlandCurLv = p;
        plane.sprite = CUIManage.Instance.GetPic(p.data.pic);//设置飞机图片
    }
    /// <summary>
    /// 随机名字
    /// </summary>
    /// <param name="obj"></param>
    private void RandomName(GameObject obj)
    {
        // The local name shadows the Text field, so the label is reached through this.name.
        string name=CUIManage.Instance.GetNewName();
        this.name.text = name;
        Hero.Instance.name = name;
        ReadData.Instance.ClerUseNameAdditionMainName(Hero.Instance.name);
        Main.audioControl.PlaySound(AudioType.EbtnSound, Sound.Ebtn);
    }
    /// <summary>
    /// 刷新名字
    /// </summary>
    private void RefreshName()
    {
        // A stored name equal to "1" causes a new name to be generated and saved on the hero;
        // otherwise the saved name is shown.
        if (Hero.Instance.name == "1")
        {
            string name = CUIManage.Instance.GetNewName();
            this.name.text = name;
            Hero.Instance.name = name;
        }
        else
        {
            this.name.text = Hero.Instance.name;
        }
        ReadData.Instance.ClerUseNameAdditionMainName(Hero.Instance.name);
    }
    /// <summary>
    /// 设置ID
    /// </summary>
    public void SetID()
    {
        // An ID of 0 causes a new one to be built from six random digits, each from 1 to 9 because
        // Random.Range excludes its upper int bound.
        if (Hero.Instance.ID.Equals(0))
        {
            string idStr = string.Empty;
            for (int i = 0; i < 6; i++)
            {
                int num = Random.Range(1, 10);
                idStr += num;
            }
            // Since no digit is 0, the result lies between 111111 and 999999, for example "473921"
            // becomes 473921, which fits in an int.
            int ID = int.Parse(idStr);
            Hero.Instance.ID = ID;
            id.text = idStr;
        }
        else
            id.text = Hero.Instance.ID.ToString();
    }
    /// <summary>
    /// 升级界面
    /// </summary>
    /// <param name="obj"></param>
    private void LvUpBtn(GameObject obj)
    {
        Main.audioControl.PlaySound(AudioType.EbtnSound, Sound.Ebtn);
        CUIManage.Instance.SwitchUI(EUIType.CUIRole);
        MainUI curMianUi=CUIManage.Instance.GetCurActivation();
        // Resets the pointer on the upgrade screen, which picks its group by its own mode.
        curMianUi.MovePointer(0);
    }
    /// <summary>
    /// 开始游戏
    /// </summary>
    /// <param name="obj"></param>
    private void StartBtn(GameObject obj)
    {
        Main.audioControl.PlaySound(AudioType.EbtnSound, Sound.Ebtn);
        Main.OnGame();
    }
    /// <summary>
    /// 退出界面
    /// </summary>
    /// <param name="obj"></param>
    private void QuitBtn(GameObject obj)
    {
        Main.audioControl.PlaySound(AudioType.EbtnSound, Sound.Ebtn);
        // Swaps panels and switches mode first, so MovePointer(0) moves within the exit buttons.
        m_start.SetActive(false);
        m_exit.SetActive(true);
        enumeration = EStart.EQuit;
        MovePointer(0);
    }
    /// <summary>
    /// 商城界面
    /// </summary>
    /// <param name="obj"></param>
    private void MallBtn(GameObject obj)
    {
        Main.audioControl.PlaySound(AudioType.EbtnSound, Sound.Ebtn);
        CUIManage.Instance.SwitchUI(EUIType.UIMall);
        MainUI curMianUi = CUIManage.Instance.GetCurActivation();
        curMianUi.MovePointer(0);
    }
    /// <summary>
    /// 控制声音
    /// </summary>
    /// <param name="obj"></param>
    private void ControlVoice(GameObject obj)
    {
        // The flag is flipped and MuteSound for the background channel gets the new flag value
        // each time.
        if (Main.isPlayVoice)//如果正在播放声音
        {
            voicePic.sprite = CUIManage.Instance.GetPic("UI/false");
            Main.isPlayVoice = false;
            Main.audioControl.MuteSound(AudioType.EBack,false);
        }
        else
        {
            voicePic.sprite = CUIManage.Instance.GetPic("UI/true");
            Main.isPlayVoice = true;
            Main.audioControl.MuteSound(AudioType.EBack, true);
        }
    }
    /// <summary>
    /// 退出游戏
    /// </summary>
    /// <param name="obj"></param>
    private void Quit1(GameObject obj)
    {
        Main.audioControl.PlaySound(AudioType.EbtnSound, Sound.Ebtn);
        Application.Quit();
    }
    /// <summary>
    /// 取消退出
    /// </summary>
    /// <param name="obj"></param>
    private void Cancel(GameObject obj)
    {
        Main.audioControl.PlaySound(AudioType.EbtnSound, Sound.Ebtn);
        m_start.SetActive(true);
        m_exit.SetActive(false);
        enumeration = EStart.EStartUI;
        MovePointer(0);
        // While the hint picture is showing, the pointer is moved off-screen again at x = 10000.
        if (pic.activeSelf)
        {
            CUIManage.Instance.pointer.position = new Vector3(10000, 0, 0);
        }
    }
    /// <summary>
    /// 移动按钮
    /// </summary>
    /// <param name="type"></param>
    public override void MovePointer(int type)
    {
        switch (enumeration)
        {
            case EStart.EStartUI:
                // The hint blocks menu navigation until start is confirmed.
                if (pic.activeSelf)//如果有新手提示
                    return;
                MoveEStartUI(type);
                break;
            case EStart.EQuit:
                MoveEQuit(type);
                break;
        }
    }
    /// <summary>
    /// 开始界面移动
    /// </summary>
    /// <param name="type"></param>
    private void MoveEStartUI(int type)
    {
        // Types 3 and 4 toggle between the random-name button and the menu button stored in upNum.
        if (type.Equals(3) || type.Equals(4))
        {
            if (CUIManage.Instance.pointer.position == randomNameBtn.transform.position)
            {
                CUIManage.Instance.pointer.position = listBtn[upNum].position;
                isSetName = false;
            }
            else
            {
                CUIManage.Instance.pointer.position = randomNameBtn.transform.position;
                upNum = num;
                isSetName = true;
            }
        }
        else
        {
            isSetName = false;
            // Any other type moves within the four menu buttons and clears name mode.
            num = PosCalculate(3, type, 1, num);
            CUIManage.Instance.pointer.position = listBtn[num].position;
        }
    }
    /// <summary>
    /// 退出界面移动
    /// </summary>
    /// <param name="type"></param>
    private void MoveEQuit(int type)
    {
        // Uses the same num as the start menu, so its value on arrival comes from the start screen
        // or from Return.
        num = PosCalculate(1, type, 0, num);
        CUIManage.Instance.pointer.position = listBtn1[num].position;
    }
    /// <summary>
    /// 确定
    /// </summary>
    public override void Determine()
    {
        switch (enumeration)
        {
            case EStart.EStartUI:
                if (isSetName)
                {
                    // Confirming on the random-name button generates a new name and does nothing
                    // else.
                    RandomName(null);
                    return;
                }
                switch (num)
                {
                    case 0:
                        LvUpBtn(null);
                        break;
                    case 1:
                        // Phone builds start the game at once; other builds show the hint once,
                        // and the next confirm starts the game and hides the hint.
                        if (Main.isPhone)
                        {
                            StartBtn(null);
                        }
                        else if(pic.activeSelf||count>0)
                        {
                            StartBtn(null);
                            pic.SetActive(false);
                        }
                        else if(count < 1)
                        {
                            count++;
                            pic.SetActive(true);
                            // Moves the pointer off-screen while the hint is shown.
                            CUIManage.Instance.pointer.position = new Vector3(10000, 0, 0);
                        }

                        break;
                    case 2:
                        QuitBtn(null);
                        break;
                    case 3:
                        MallBtn(null);
                        break;
                }
                break;
            case EStart.EQuit:
                switch (num)
                {
                    case 0:
                        Quit1(null);//退出游戏
                        break;
                    case 1:
                        Cancel(null);//取消退出
                        break;
                }
                break;
        }
    }
    /// <summary>
    /// 返回
    /// </summary>
    public override void Return()
    {
        switch (enumeration)
        {
            case EStart.EStartUI:
                // Return from the start menu opens the exit panel with index 0 (exit/quit)
                // selected.
                num = 0;
                QuitBtn(null);
                break;
            case EStart.EQuit:
                // Return from the exit panel cancels with num set to 1 before going back to the
                // start buttons.
                num = 1;
                Cancel(null);
                break;
        }
    }
    /// <summary>
    /// 外界调用关闭
    /// </summary>
    public override void DownUI(EUIType type)
    {
        base.DownUI(type);
        this.gameObject.SetActive(false);
    }
    /// <summary>
    /// 外界调用打开
    /// </summary>
    public override void OpenUI(EUIType type)
    {
        base.OpenUI(type);
        this.gameObject.SetActive(true);
        // Records this screen as the one that currently gets input through Main.
        Main.curOpenUI = this;
    }
    /// <summary>
    /// 刷新货币
    /// </summary>
    public override void RefreshCurrency()
    {
        int dia = Hero.Instance.currency.GetDiamond();
        int gol = Hero.Instance.currency.GetGold();
        diamond.text = dia.ToString();
        gold.text = gol.ToString();
    }
}
