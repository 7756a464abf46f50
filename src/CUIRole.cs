/*
 * Drives the plane-upgrade screen: it shows the current plane's picture, each attribute's level,
 * the upgrade text and the gold figures, and spends gold to raise attributes. Input comes from
 * button clicks or from MovePointer and Determine, which move a shared pointer and confirm
 * whatever it rests on. The enumeration field chooses between two pointer groups: the up/down
 * plane buttons, tracked by selectNum, and the six attribute buttons, tracked by attributeNum. All
 * data is read from and written to Hero.Instance.curPlandCurLv and Hero.Instance.currency, so
 * switching planes changes what every refresh shows.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CUIRole : MainUI {

    /// <summary>
    /// Filled by RefreshDetails with the chosen attribute's current value and its next-level value.
    /// </summary>
    private Text upDescribe;//升级信息文本
    private Text needGold;//需要的金钱
    /// <summary>
    /// Written both by RefreshDetails and by RefreshCurrency, so it always shows the latest gold
    /// total after either refresh.
    /// </summary>
    private Text haveGold;//已有金钱
    /// <summary>
    /// Holds the up button at index 0 and the down button at index 1; selectNum indexes it and
    /// SelectDetermine uses the same 0/1 mapping.
    /// </summary>
    List<Transform> listBtn=new List<Transform>();//按钮列表
    /// <summary>
    /// Holds the six attribute buttons in the order life, speed, turn, bullet attack, missile
    /// attack, missile speed; attributeNum indexes it, and the index is cast to EAttribute
    /// elsewhere, so this order must match that enum.
    /// </summary>
    List<Transform> listBtn1=new List<Transform>();//按钮列表
    /// <summary>
    /// Parallel to listBtn1: entry i is the "lv" label inside attribute button i, and it is updated
    /// through index (int)EAttribute.
    /// </summary>
    List<Text> listLv=new List<Text>();//等级列表

    private Text diamond;//钻石
    private Text gold;//钞票

    private Image plane;//飞机

    /// <summary>
    /// Set to true in Start; the pointer-moving branches in SelectMove and AttributeMove only run
    /// while it is true.
    /// </summary>
    private bool isFirst=false;
    /// <summary>
    /// Starts in attribute mode, so the first MovePointer(0) in Start puts the pointer on the life
    /// button.
    /// </summary>
    private ERole enumeration=ERole.EAttribute;
    private int selectNum=0;
    private int attributeNum=0;

	// Use this for initialization
	void Start ()
    {
        // Must be set before MovePointer(0) below, otherwise AttributeMove would skip placing the
        // pointer and filling the details.
        isFirst = true;
        // FindObj and FindBtn must run before any refresh, because the refreshes write to the text
        // fields and to listLv that these two fill in.
        FindObj();//找到按钮
        FindBtn();//绑定按钮
        Main.SetData(this);
        // In attribute mode this resets attributeNum to 0, moves the pointer to the life button
        // and fills in the life upgrade details.
        MovePointer(0);
        RefreshCurrency();
        // Makes the hero's current plane entry current again by its position and shows its
        // picture; a position with no data leaves everything as it was.
        SelectPlane(Hero.Instance.curPlandCurLv.pos);
        RefreshLv();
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
        upDescribe=transform.Find("describe/upDescribe").GetComponent<Text>();
        needGold = transform.Find("describe/needGold").GetComponent<Text>();
        haveGold = transform.Find("describe/haveGold").GetComponent<Text>();
        diamond = transform.Find("diamond").GetComponent<Text>();
        gold = transform.Find("gold").GetComponent<Text>();
        plane = transform.Find("plane").GetComponent<Image>();
    }
    private void FindBtn()
    {
        // Each attribute button's click handler receives its own GameObject; Determine calls the
        // same handlers with null, and none of them uses the argument.
        Button life=transform.Find("life").GetComponent<Button>();
        life.onClick.AddListener(() => { LifeBtn(life.gameObject); });
        listBtn1.Add(life.transform);
        Button speed = transform.Find("speed").GetComponent<Button>();
        speed.onClick.AddListener(() => { SeppdBtn(speed.gameObject); });
        listBtn1.Add(speed.transform);
        Button turn = transform.Find("turn").GetComponent<Button>();
        turn.onClick.AddListener(() => { Turn(turn.gameObject); });
        listBtn1.Add(turn.transform);
        Button bulletAttack = transform.Find("bulletAttack").GetComponent<Button>();
        bulletAttack.onClick.AddListener(() => { BulletAttack(bulletAttack.gameObject); });
        listBtn1.Add(bulletAttack.transform);
        Button missileAttack = transform.Find("missileAttack").GetComponent<Button>();
        missileAttack.onClick.AddListener(() => { MissileAttack(missileAttack.gameObject); });
        listBtn1.Add(missileAttack.transform);
        Button missileSpeed = transform.Find("missileSpeed").GetComponent<Button>();
        missileSpeed.onClick.AddListener(() => { MissileSpeed(missileSpeed.gameObject); });
        listBtn1.Add(missileSpeed.transform);

        Button up = transform.Find("up").GetComponent<Button>();
        up.onClick.AddListener(() => { UpBtn(up.gameObject);  });
        listBtn.Add(up.transform);
        Button down = transform.Find("down").GetComponent<Button>();
        down.onClick.AddListener(() => { DownBtn(up.gameObject); });
        listBtn.Add(down.transform);

        Button returnBtn = transform.Find("returnBtn").GetComponent<Button>();
        returnBtn.onClick.AddListener(() => { ReturnUI(returnBtn.gameObject); });

        // Runs after all six buttons are added, so listLv ends up with one label per entry of
        // listBtn1, in the same order.
        foreach (Transform item in listBtn1)
        {
            Text text = item.transform.Find("lv").GetComponent<Text>();
            listLv.Add(text);
        }
    }
    private void RefreshDetails(EAttribute type)
    {
        // Reads the attribute's current value and its value at the next level for the upgrade
        // text.
        int nowAttribute = Hero.Instance.curPlandCurLv.GetAttribute(type);
        int needAttribute = Hero.Instance.curPlandCurLv.GetNextAttribute(type);
        string str1, str2;
        GetStr(type, out str1, out str2);
        // Example with current value 100 and next value 120 for life: the text becomes "CurHpIs100
        // UnderLevelIs120".
        upDescribe.text = str1 + nowAttribute + " " + str2 + needAttribute;
        // The gold cost of the next upgrade, which the upgrade handlers also check against the
        // hero's gold.
        int needG = Hero.Instance.curPlandCurLv.GetUpAttributeLv(type);
        int haveG = Hero.Instance.currency.GetGold();
        needGold.text = needG.ToString();
        haveGold.text = haveG.ToString();
        // Updates only the label of the attribute that changed; RefreshLv handles all of them.
        listLv[(int)type].text = Hero.Instance.curPlandCurLv.GetAttributeLv(type).ToString();
    }
    private void RefreshLv()
    {
        // Casts each index to EAttribute, so labels 0 to 5 get the levels of life through missile
        // speed.
        for (int i = 0; i < listLv.Count ; i++)
        {
            listLv[i].text = Hero.Instance.curPlandCurLv.GetAttributeLv((EAttribute)i).ToString();
        }
    }
    /// <summary>
    /// 返回信息
    /// </summary>
    /// <param name="type"></param>
    /// <param name="atk"></param>
    /// <param name="add"></param>
    private void GetStr(EAttribute type,out string atk,out string add)
    {
        // Each check below is independent; for a type none of them matches, atk stays empty while
        // add is still set.
        atk = string.Empty;
        add = string.Empty;
        if (type.Equals(EAttribute.ELife))
        {
            atk = "CurHpIs";
        }
        if (type.Equals(EAttribute.ESpeed))
        {
            atk = "CurPlaneSpeedIs";
        }
        if (type.Equals(EAttribute.ETurn))
        {
            atk = "CurPlaneTurnIs";
        }
        if (type.Equals(EAttribute.EBulletAttack))
        {
            atk = "CurBulletDamageIs";
        }
        if (type.Equals(EAttribute.EMissileAttack))
        {
            atk = "CurMissleDamageIs";
        }
        if (type.Equals(EAttribute.EMissileSpeed))
        {
            atk = "CurMissleSpeedIs";
        }
        add = "UnderLevelIs";
    }
    /// <summary>
    /// 选择飞机
    /// </summary>
    /// <param name="obj"></param>
    private void UpBtn(GameObject obj)
    {
        // With only one plane owned there is nothing to switch to, so only the failure sound
        // plays.
        if (Hero.Instance.HavePlaneCount.Equals(1))
        {
            Main.audioControl.PlaySound(AudioType.EbtnSound,Sound.BuyFailure);
            return;
        }
        Main.audioControl.PlaySound(AudioType.EbtnSound, Sound.Ebtn);
        // GetPlane(1) here and GetPlane(2) in DownBtn return a plane position that SelectPlane
        // then loads.
        int num = Hero.Instance.GetPlane(1);
        SelectPlane(num);
        RefreshLv();
        // Keeps the start screen's plane picture in step with the plane just chosen here.
        Main.uiShart.RefreshPlaneShow();
    }
    /// <summary>
    /// 选择飞机
    /// </summary>
    /// <param name="obj"></param>
    private void DownBtn(GameObject obj)
    {
        if (Hero.Instance.HavePlaneCount.Equals(1))
        {
            Main.audioControl.PlaySound(AudioType.EbtnSound, Sound.BuyFailure);
            return;
        }
        Main.audioControl.PlaySound(AudioType.EbtnSound, Sound.Ebtn);
        int num = Hero.Instance.GetPlane(2);
        SelectPlane(num);
        RefreshLv();
        Main.uiShart.RefreshPlaneShow();
    }
    /// <summary>
    /// 设置飞机
    /// </summary>
    /// <param name="num"></param>
    private void SelectPlane(int pos)
    {
        // Replaces Hero.Instance.curPlandCurLv only when data exists for the position; a null
        // result keeps the previous plane and picture.
        PlandCurLv p = Hero.Instance.GetPosPlandCurLvData(pos);
        if (p == null)
        {
            return;
        }
        Hero.Instance.curPlandCurLv = p;
        plane.sprite = CUIManage.Instance.GetPic(p.data.pic);//设置飞机图片
    }
    /// <summary>
    /// 生命升级
    /// </summary>
    /// <param name="obj"></param>
    private void LifeBtn(GameObject obj)
    {
        EAttribute type = EAttribute.ELife;
        // At the level cap the click is ignored without any sound or prompt.
        if (Hero.Instance.curPlandCurLv.IsBeyondLimit(type))//是否超过上限
            return;
        int money = Hero.Instance.curPlandCurLv.GetUpAttributeLv(type);//升级需要金币
        // Gold is deducted only after the check passes, then the attribute rises and the details
        // and that button's level label are redrawn.
        if (Hero.Instance.currency.isHaveCurrency(ECurrency.EGold, money))//金币是否足够
        {
            Hero.Instance.currency.reduceCurrency(ECurrency.EGold, money);
            Hero.Instance.curPlandCurLv.AddAttribute(type);
            RefreshDetails(type);
            Main.audioControl.PlaySound(AudioType.EbtnSound, Sound.BuySuccessful);
            Main.PlayPrompt(PrimptType.UpgradeSuccessful);
        }
        else
        {
            Main.audioControl.PlaySound(AudioType.EbtnSound, Sound.BuyFailure);
            Main.PlayPrompt(PrimptType.UpgradeFailure);
        }
    }
    /// <summary>
    /// 速度升级
    /// </summary>
    /// <param name="obj"></param>
    private void SeppdBtn(GameObject obj)
    {
        EAttribute type = EAttribute.ESpeed;
        // Same flow as LifeBtn except that the success sound and prompt play before the gold is
        // deducted.
        if (Hero.Instance.curPlandCurLv.IsBeyondLimit(type))//是否超过上限
            return;
        int money = Hero.Instance.curPlandCurLv.GetUpAttributeLv(type);//升级需要金币
        if (Hero.Instance.currency.isHaveCurrency(ECurrency.EGold, money))//金币是否足够
        {
            Main.audioControl.PlaySound(AudioType.EbtnSound, Sound.BuySuccessful);
            Main.PlayPrompt(PrimptType.UpgradeSuccessful);
            Hero.Instance.currency.reduceCurrency(ECurrency.EGold, money);
            Hero.Instance.curPlandCurLv.AddAttribute(type);
            RefreshDetails(type);
        }
        else
        {
            Main.audioControl.PlaySound(AudioType.EbtnSound, Sound.BuyFailure);
            Main.PlayPrompt(PrimptType.UpgradeFailure);
        }
    }
    /// <summary>
    /// 转弯升级
    /// </summary>
    /// <param name="obj"></param>
    private void Turn(GameObject obj)
    {
        EAttribute type = EAttribute.ETurn;
        if (Hero.Instance.curPlandCurLv.IsBeyondLimit(type))//是否超过上限
            return;
        int money = Hero.Instance.curPlandCurLv.GetUpAttributeLv(type);//升级需要金币
        if (Hero.Instance.currency.isHaveCurrency(ECurrency.EGold, money))//金币是否足够
        {
            Main.audioControl.PlaySound(AudioType.EbtnSound, Sound.BuySuccessful);
            Main.PlayPrompt(PrimptType.UpgradeSuccessful);
            Hero.Instance.currency.reduceCurrency(ECurrency.EGold, money);
            Hero.Instance.curPlandCurLv.AddAttribute(type);
            RefreshDetails(type);
        }
        else
        {
            Main.audioControl.PlaySound(AudioType.EbtnSound, Sound.BuyFailure);
            Main.PlayPrompt(PrimptType.UpgradeFailure);
        }
    }
    /// <summary>
    /// 子弹攻击力
    /// </summary>
    /// <param name="obj"></param>
    private void BulletAttack(GameObject obj)
    {
        EAttribute type = EAttribute.EBulletAttack;
        if (Hero.Instance.curPlandCurLv.IsBeyondLimit(type))//是否超过上限
            return;
        int money = Hero.Instance.curPlandCurLv.GetUpAttributeLv(type);//升级需要金币
        if (Hero.Instance.currency.isHaveCurrency(ECurrency.EGold, money))//金币是否足够
        {
            Main.audioControl.PlaySound(AudioType.EbtnSound, Sound.BuySuccessful);
            Main.PlayPrompt(PrimptType.UpgradeSuccessful);
            Hero.Instance.currency.reduceCurrency(ECurrency.EGold, money);
            Hero.Instance.curPlandCurLv.AddAttribute(type);
            RefreshDetails(type);
        }
        else
        {
            Main.audioControl.PlaySound(AudioType.EbtnSound, Sound.BuyFailure);
            Main.PlayPrompt(PrimptType.UpgradeFailure);
        }
    }
    /// <summary>
    /// 导弹攻击力
    /// </summary>
    /// <param name="obj"></param>
    private void MissileAttack(GameObject obj)
    {
        EAttribute type = EAttribute.EMissileAttack;
        if (Hero.Instance.curPlandCurLv.IsBeyondLimit(type))//是否超过上限
            return;
        int money = Hero.Instance.curPlandCurLv.GetUpAttributeLv(type);//升级需要金币
        if (Hero.Instance.currency.isHaveCurrency(ECurrency.EGold, money))//金币是否足够
        {
            Main.audioControl.PlaySound(AudioType.EbtnSound, Sound.BuySuccessful);
            Main.PlayPrompt(PrimptType.UpgradeSuccessful);
            Hero.Instance.currency.reduceCurrency(ECurrency.EGold, money);
            Hero.Instance.curPlandCurLv.AddAttribute(type);
            RefreshDetails(type);
        }
        else
        {
            Main.audioControl.PlaySound(AudioType.EbtnSound, Sound.BuyFailure);
            Main.PlayPrompt(PrimptType.UpgradeFailure);
        }
    }
    /// <summary>
    /// 导弹速度
    /// </summary>
    /// <param name="obj"></param>
    private void MissileSpeed(GameObject obj)
    {
        EAttribute type = EAttribute.EMissileSpeed;
        if (Hero.Instance.curPlandCurLv.IsBeyondLimit(type))//是否超过上限
            return;
        int money = Hero.Instance.curPlandCurLv.GetUpAttributeLv(type);//升级需要金币
        if (Hero.Instance.currency.isHaveCurrency(ECurrency.EGold, money))//金币是否足够
        {
            Main.audioControl.PlaySound(AudioType.EbtnSound, Sound.BuySuccessful);
            Main.PlayPrompt(PrimptType.UpgradeSuccessful);
            Hero.Instance.currency.reduceCurrency(ECurrency.EGold, money);
            Hero.Instance.curPlandCurLv.AddAttribute(type);
            RefreshDetails(type);
        }
        else
        {
            Main.audioControl.PlaySound(AudioType.EbtnSound, Sound.BuyFailure);
            Main.PlayPrompt(PrimptType.UpgradeFailure);
        }
    }
    /// <summary>
    /// 退回
    /// </summary>
    /// <param name="obj"></param>
    private void ReturnUI(GameObject obj)
    {
        // Puts the pointer pivot back to the centre, since SelectMove changes it to the top-left
        // corner.
        CUIManage.Instance.pointer.GetComponent<RectTransform>().pivot = new Vector2(0.5f, 0.5f);
        Main.audioControl.PlaySound(AudioType.EbtnSound, Sound.Ebtn);
        // Clearing both indices and setting select mode means the next MovePointer(0) on this
        // screen goes through SelectMove and lands on the up button.
        selectNum = 0;
        attributeNum = 0;
        enumeration = ERole.ESelect;
        // After switching, MovePointer(0) goes to whichever UI CUIManage reports as active, which
        // resets its pointer.
        CUIManage.Instance.SwitchUI(EUIType.UIStart);
        MainUI curMianUi = CUIManage.Instance.GetCurActivation();
        curMianUi.MovePointer(0);
    }
    /// <summary>
    /// 移动选择器
    /// </summary>
    /// <param name="type"></param>
    public override void MovePointer(int type)
    {
        // The type value is a move code: 0 resets the pointer in the current group, and 1 to 4 are
        // handled separately by each group below.
        switch (enumeration)
        {
            case ERole.ESelect:
                SelectMove(type);
                break;
            case ERole.EAttribute:
                AttributeMove(type);
                break;
        }
    }
    /// <summary>
    /// 角色选择移动
    /// </summary>
    /// <param name="type"></param>
    private void SelectMove(int type)
    {
        // The up/down buttons use a top-left pivot, while the attribute group restores the centre
        // pivot.
        CUIManage.Instance.pointer.GetComponent<RectTransform>().pivot = new Vector2(0, 1);
        switch (type)
        {
            case 0:
                selectNum = 0;
                // Type 0 resets the selection to the up button; the pointer is only moved there
                // once Start has run.
                if (isFirst)
                {
                    CUIManage.Instance.pointer.position = listBtn[selectNum].position;
                }
                break;
            // Type 2 leaves plane selection and puts the pointer on the first attribute button.
            case 2:
                attributeNum = 0;
                enumeration = ERole.EAttribute;
                CUIManage.Instance.pointer.GetComponent<RectTransform>().pivot = new Vector2(0.5f, 0.5f);
                CUIManage.Instance.pointer.position = listBtn1[attributeNum].position;
                break;
            case 3:
                // The result indexes listBtn, which holds two entries, so it has to stay 0 or 1.
                selectNum = PosCalculate1(1, type, 0, selectNum);
                CUIManage.Instance.pointer.position = listBtn[selectNum].position;
                break;
            case 4:
                selectNum = PosCalculate1(1, type, 0, selectNum);
                CUIManage.Instance.pointer.position = listBtn[selectNum].position;
                break;

        }
    }
    /// <summary>
    /// 属性移动
    /// </summary>
    /// <param name="type"></param>
    private void AttributeMove(int type)
    {
        CUIManage.Instance.pointer.GetComponent<RectTransform>().pivot = new Vector2(0.5f, 0.5f);
        switch (type)
        {
            case 0:
                attributeNum = 0;
                break;
            case 1:
                // Type 1 from index 0 or 3 hands the pointer back to the up/down buttons instead
                // of moving inside the attribute group.
                if (attributeNum == 0 || attributeNum == 3)
                {
                    enumeration = ERole.ESelect;
                    MovePointer(0);
                    return;
                }
                attributeNum = PosCalculate1(5, type, 0, attributeNum);
                CUIManage.Instance.pointer.position = listBtn1[attributeNum].position;
                break;
            case 2:
                attributeNum = PosCalculate1(5, type, 0, attributeNum);
                break;
            case 3:
                // Indices 0–2 and 3–5 act as two groups of three: type 3 maps 3, 4, 5 to 0, 1, 2
                // and leaves 0–2 unchanged.
                switch (attributeNum)
                {
                    case 0:
                    case 1:
                    case 2:
                        break;
                    case 3:
                        attributeNum = 0;
                        break;
                    case 4:
                        attributeNum = 1;
                        break;
                    case 5:
                        attributeNum = 2;
                        break;
                }
                break;
            case 4:
                // Type 4 maps 0, 1, 2 to 3, 4, 5 and leaves 3–5 unchanged; for example
                // attributeNum 1 becomes 4 (missile attack).
                switch (attributeNum)
                {
                    case 0:
                        attributeNum = 3;
                        break;
                    case 1:
                        attributeNum = 4;
                        break;
                    case 2:
                        attributeNum = 5;
                        break;
                }
                break;
        }
        // After any move, the pointer and the details text follow the new index, cast to
        // EAttribute in the same order as listBtn1.
        if (isFirst)
        {
            CUIManage.Instance.pointer.position = listBtn1[attributeNum].position;
            RefreshDetails((EAttribute)attributeNum);
        }
    }

    /// <summary>
    /// 确定
    /// </summary>
    public override void Determine()//确定
    {
        switch (enumeration)
        {
            case ERole.ESelect:
                SelectDetermine();
                break;
            case ERole.EAttribute:
                AttributeDetermine();
                break;
        }
    }
    /// <summary>
    /// 确定选择
    /// </summary>
    private void SelectDetermine()
    {
        // Confirming in select mode acts like clicking up (0) or down (1).
        switch (selectNum)
        {
            case 0:
                UpBtn(null);
                break;
            case 1:
                DownBtn(null);
                break;
        }
    }
    /// <summary>
    /// 确定属性
    /// </summary>
    private void AttributeDetermine()
    {
        // Indices map to the same handlers the six buttons use, in the order FindBtn added them.
        switch (attributeNum)
        {
            case 0:
                LifeBtn(null);
                break;
            case 1:
                SeppdBtn(null);
                break;
            case 2:
                Turn(null);
                break;
            case 3:
                BulletAttack(null);
                break;
            case 4:
                MissileAttack(null);
                break;
            case 5:
                MissileSpeed(null);
                break;
        }
    }
    public override void Return()
    {
        // Leaves for the start screen exactly as the return button does.
        ReturnUI(null);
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
        // Also updates the "have" gold text in the details panel so it matches the header.
        haveGold.text = gol.ToString();
    }
}
