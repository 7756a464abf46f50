/*
 * Runs a shop screen that sells planes for gold, gold for diamonds, and diamond packs, showing
 * three item slots per page. Start registers the screen with Main, binds the three slots to
 * MallUIData entries, wires the slot, page, return and category controls, then opens the screen
 * and draws it. The fields CurPage and mallType decide which catalogue entries fill the slots:
 * GetCurPage turns a page and a 1-based slot into an item position. Purchases come either from
 * clicking a slot, whose object name holds the item id, or from Determine, which uses the 0-based
 * highlight index num. MovePointer handles directional input: it turns pages with TurnPage and
 * switches category with SetTag.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CUIMall : MainUI
{
    //平面与货币显示表
    private List<MallUIData> itemList = new List<MallUIData>();
    //当前页数
    private int CurPage = 1;
    //商店购买类型
    private EMall mallType = EMall.EPlane;
    //当前页码对象
    private GameObject select1, select2, select3;
    //列表图片
    private List<Transform> listBtn = new List<Transform>();
    //钻石值
    private Text diamond, gold;
    //ui对象打开与关闭标记
    private bool isFirst = false;
    //商店分类
    private Toggle planeTag, goldcTag,diamondTag;
    //显示位置
    private int num = 1;
    //显示种类
    EUIMall enumeration = EUIMall.EMallUI;
    
    // Use this for initialization
    void Start()
    {
        // Registration with Main comes first. FindObj must run before FindBtn and the refresh
        // calls, because it fills itemList and the select, diamond and gold references they read.
        Main.SetData(this);
        FindObj();
        FindBtn();
        // MovePointer returns at once while isFirst is false, so this flag has to be set before
        // the MovePointer(0) call below.
        isFirst = true;
        OpenUI(EUIType.UIStart);
        // Type 0 refreshes the slots and moves no page. It still passes through LiShiMove, which
        // recomputes num and shows the highlight.
        MovePointer(0);
        RefreshUIShow();
        RefreshCurrency();
    }

    //查找组件
    private void FindObj()
    {
        //商城物品
        Transform plane1 = transform.Find("mask/Item/1");
        // Slots are added in order 1, 2, 3. A slot's index in itemList is the 0-based index
        // LiShiMove compares with num, and its position plus one is the pos the refresh methods
        // pass to GetCurPage.
        listBtn.Add(plane1);
        SetMallUIData(plane1.gameObject);
        Transform plane2 = transform.Find("mask/Item/2");
        listBtn.Add(plane2);
        SetMallUIData(plane2.gameObject);
        Transform plane3 = transform.Find("mask/Item/3");
        listBtn.Add(plane3);
        SetMallUIData(plane3.gameObject);
        //页码对象
        select1 = transform.Find("page1/select").gameObject;
        select2 = transform.Find("page2/select").gameObject;
        select3 = transform.Find("page3/select").gameObject;

        diamond = transform.Find("diamond").GetComponent<Text>();
        gold = transform.Find("gold").GetComponent<Text>();

        // Each slot click passes the slot object to SelectItem. SelectItem reads the item id from
        // the object's name, which the refresh methods overwrite.
        Button boxbu1 = plane1.GetComponent<Button>();
        boxbu1.onClick.AddListener(() =>
        {
            SelectItem(boxbu1.gameObject);
        });

        Button boxbu2 = plane2.GetComponent<Button>();
        boxbu2.onClick.AddListener(() =>
        {
            SelectItem(boxbu2.gameObject);
        });

        Button boxbu3 = plane3.GetComponent<Button>();
        boxbu3.onClick.AddListener(() =>
        {
            SelectItem(boxbu3.gameObject);
        });
    }

    //查找按钮事件
    private void FindBtn()
    {
        // The page buttons only switch to a page other than the current one. Each handler returns
        // early when that page is already shown.
        Button page1 = transform.Find("page1").GetComponent<Button>();
        page1.onClick.AddListener(() =>
        {
            OnPage1(page1.gameObject);
        });

        Button page2 = transform.Find("page2").GetComponent<Button>();
        page2.onClick.AddListener(() =>
        {
            OnPage2(page2.gameObject);
        });

        Button page3 = transform.Find("page3").GetComponent<Button>();
        page3.onClick.AddListener(() =>
        {
            OnPage3(page3.gameObject);
        });

        Button btn = transform.Find("returnBtn").GetComponent<Button>();
        btn.onClick.AddListener(() =>
        {
            ReturnBtn(btn.gameObject);
        });

        planeTag = transform.Find("tag/planeTag").GetComponent<Toggle>();
        // The bool argument is ignored, so the category handler runs on every value change of its
        // toggle, whether it turns on or off.
        planeTag.onValueChanged.AddListener((bool isOn) =>
        {
            PlaneTag(true, planeTag.gameObject);
        });
        goldcTag = transform.Find("tag/goldTag").GetComponent<Toggle>();
        goldcTag.onValueChanged.AddListener((bool isOn) =>
        {
            GoldTag(true, goldcTag.gameObject);
        });
        diamondTag = transform.Find("tag/diamondTag").GetComponent<Toggle>();
        diamondTag.onValueChanged.AddListener((bool isOn) =>
        {
            DiamondTag(true, diamondTag.gameObject);
        });
    }
    //显示物品
    private void SetMallUIData(GameObject obj)
    {
        // Caches the child objects of one slot so later refreshes don't repeat the transform
        // lookups. Every listed child must exist under the slot, or the Find or GetComponent
        // result is null here.
        MallUIData data = new MallUIData();
        data.box = obj;
        data.planePic = obj.transform.Find("planePic").GetComponent<Image>();
        data.gold = obj.transform.Find("buy/gold").GetComponent<ArtWordManager>();
        data.have = obj.transform.Find("have").gameObject;
        data.show = obj.transform.Find("show").gameObject;
        data.buy = obj.transform.Find("buy").gameObject;
        data.get = obj.transform.Find("get").gameObject;
        data.currencyPic = obj.transform.Find("buy/currency").GetComponent<Image>();
        data.explain = obj.transform.Find("explain").GetComponent<Text>();
        itemList.Add(data);
    }
    //购买物品
    private void BuyItem(int num)
    {
        // How a purchase works depends on the category shown. num is the id taken from a slot name
        // or from Determine. The early returns below skip the RefreshUIShow call at the end.
        switch (mallType)
        {
            case EMall.EPlane:
                // A plane the hero already owns is neither charged nor refreshed.
                if (Hero.Instance.IsHavePlane(num))
                {
                    return;
                }
                PlaneData planeData = ReadData.Instance.GetPosPlaneData(num);
                if (planeData == null)
                {
                    Debug.LogError("没有找到当前物品的属性 ID:" + num);
                    return;
                }
                // The plane price in planeData.value is checked in gold, then deducted, before the
                // plane is added. When gold is short, only the failure sound and prompt play.
                if (Hero.Instance.currency.isHaveCurrency(ECurrency.EGold, planeData.value))
                {
                    Hero.Instance.currency.reduceCurrency(ECurrency.EGold, planeData.value);
                    Hero.Instance.AddPlandCurLv(planeData.planeId);
                    Main.audioControl.PlaySound(AudioType.EbtnSound, Sound.BuySuccessful);
                    Main.PlayPrompt(PrimptType.BuySuccessful);
                }
                else
                {
                    Main.audioControl.PlaySound(AudioType.EbtnSound, Sound.BuyFailure);
                    Main.PlayPrompt(PrimptType.BuyFailure);
                }
                break;
            case EMall.EGold:
                GlodData glodData = ReadData.Instance.GetGoldData(num);
                if (glodData == null)
                {
                    Debug.LogError("没有找到当前物品的属性 ID:" + num);
                    return;
                }
                // A gold pack costs glodData.price diamonds and grants glodData.value gold. That
                // value includes the bonus amount shown separately by RefreshGold.
                if (Hero.Instance.currency.isHaveCurrency(ECurrency.EDiamond, glodData.price))
                {
                    Hero.Instance.currency.reduceCurrency(ECurrency.EDiamond, glodData.price);
                    Hero.Instance.currency.AddCurrency(ECurrency.EGold, glodData.value);
                    Main.audioControl.PlaySound(AudioType.EbtnSound, Sound.BuySuccessful);
                    Main.PlayPrompt(PrimptType.BuySuccessful);
                }
                else
                {
                    Main.audioControl.PlaySound(AudioType.EbtnSound, Sound.BuyFailure);
                    Main.PlayPrompt(PrimptType.BuyFailure);
                }
                break;
            case EMall.EDiamond:
                DiamondData diamondData = ReadData.Instance.GetDiamondData(num);
                if (diamondData == null)
                {
                    Debug.LogError("没有找到当前物品的属性 ID:" + num);
                    return;
                }
                // This branch adds diamondData.value diamonds with no balance check or deduction
                // in this method.
                Hero.Instance.currency.AddCurrency(ECurrency.EDiamond, diamondData.value);
                Main.audioControl.PlaySound(AudioType.EbtnSound, Sound.BuySuccessful);
                Main.PlayPrompt(PrimptType.BuySuccessful);
                break;
            default:
                break;
        }
        // Redrawing updates the owned/get markers and labels after a purchase. The diamond and
        // gold totals at the top are only redrawn by RefreshCurrency.
        RefreshUIShow();
    }

    private void PlaneTag(bool isOn, GameObject obj)
    {
        Main.audioControl.PlaySound(AudioType.EbtnSound, Sound.Ebtn);
        // Switching category always goes back to page 1. MovePointer(0) then redraws the slots for
        // the new mallType.
        CurPage = 1;
        mallType = EMall.EPlane;
        RefreshPageShow();
        MovePointer(0);
    }

    private void GoldTag(bool isOn, GameObject obj)
    {
        Main.audioControl.PlaySound(AudioType.EbtnSound, Sound.Ebtn);
        CurPage = 1;
        mallType = EMall.EGold;
        RefreshPageShow();
        MovePointer(0);
    }

    private void DiamondTag(bool isOn, GameObject obj)
    {
        Main.audioControl.PlaySound(AudioType.EbtnSound, Sound.Ebtn);
        CurPage = 1;
        mallType = EMall.EDiamond;
        RefreshPageShow();
        MovePointer(0);
    }

    //返回按钮
    private void ReturnBtn(GameObject obj)
    {
        Main.audioControl.PlaySound(AudioType.EbtnSound, Sound.Ebtn);
        // Resets paging and highlight state so the mall reopens on page 1. Then it hands control
        // to the start screen and calls MovePointer(0) on that screen. obj is not used, which is
        // why Return can pass null.
        num = 1;
        CurPage = 1;
        enumeration = EUIMall.EMallUI;
        CUIManage.Instance.SwitchUI(EUIType.UIStart);
        MainUI result = CUIManage.Instance.GetCurActivation();
        result.MovePointer(0);
    }

    //选择物品
    private void SelectItem(GameObject obj)
    {
        int num;
        // The local num hides the field of the same name. A slot whose name isn't an integer only
        // logs an error and buys nothing.
        if (int.TryParse(obj.name,out num))
        {
            BuyItem(num);
        }
        else
        {
            Debug.LogError(obj.name+"没有转换成int");
        }

    }

    //第一页
    private void OnPage1(GameObject obj)
    {
        Main.audioControl.PlaySound(AudioType.EbtnSound, Sound.Ebtn);
        // Clicking the page already shown still plays the click sound but skips the redraw.
        // Choosing a page resets the highlight field num to 1.
        if (CurPage == 1)
        {
            return;
        }
        CurPage = 1;
        num = 1;
        RefreshPageShow();
        RefreshUIShow();
    }
    //第二页
    private void OnPage2(GameObject obj)
    {
        Main.audioControl.PlaySound(AudioType.EbtnSound, Sound.Ebtn);
        if (CurPage == 2)
        {
            return;
        }
        CurPage = 2;
        num = 1;
        RefreshPageShow();
        RefreshUIShow();
    }
    //第三页
    private void OnPage3(GameObject obj)
    {
        Main.audioControl.PlaySound(AudioType.EbtnSound, Sound.Ebtn);
        // Only the plane category has a third page. In the gold and diamond categories the page 3
        // button plays its sound and does nothing.
        if (mallType.Equals(EMall.EDiamond) || mallType.Equals(EMall.EGold))
        {
            return;
        }
        if (CurPage == 3)
        {
            return;
        }
        CurPage = 3;
        num = 1;
        RefreshPageShow();
        RefreshUIShow();
    }
    //显示物品信息
    private void RefreshUIShow()
    {
        // Picks the refresh for the current category. All three fill the same three slots from
        // positions GetCurPage(1) to GetCurPage(3).
        switch (mallType)
        {
            case EMall.EPlane:
                RefreshPlane();
                break;
            case EMall.EGold:
                RefreshGold();
                break;
            case EMall.EDiamond:
                RefreshDiamond();
                break;
        }
    }
    //刷新平面信息
    private void RefreshPlane()
    {
        // Every slot is shown and filled. planeData is used without a null check, unlike the gold
        // and diamond refreshes. The slot is renamed to the plane id so that a click buys that
        // plane.
        int pos = 1;
        foreach (MallUIData data in itemList)
        {
            int num = GetCurPage(pos);
            data.box.SetActive(true);
            PlaneData planeData = ReadData.Instance.GetPosPlaneData(num);
            data.planePic.sprite = CUIManage.Instance.GetPic(planeData.pic);
            data.box.name = planeData.planeId.ToString();
            data.gold.SetZi(planeData.value.ToString());
            data.get.SetActive(true);
            data.have.SetActive(false);
            data.explain.gameObject.SetActive(false);
            data.currencyPic.sprite = CUIManage.Instance.GetPic("currency/jinbi");
            // Owned planes show the "have" marker in place of "get".
            if (Hero.Instance.IsHavePlane(planeData.planeId))
            {
                data.have.SetActive(true);
                data.get.SetActive(false);
            }
            pos++;
        }
    }
    //刷新金币信息
    private void RefreshGold()
    {
        int pos = 1;
        foreach (MallUIData data in itemList)
        {
            int num = GetCurPage(pos);
            data.box.SetActive(true);
            GlodData glodData = ReadData.Instance.GetGoldData(num);
            // A position with no gold pack, such as past the last entry, hides the slot. The slot
            // is re-shown on the next refresh if data exists.
            if (glodData == null)
            {
                data.box.SetActive(false);
            }
            else
            {
                data.explain.gameObject.SetActive(true);
                data.currencyPic.sprite = CUIManage.Instance.GetPic("currency/zuanshi");
                // The text splits the total into base and bonus. With value 120 and giving 20 it
                // reads "Get100", then a new line and "+20".
                data.explain.text = "Get" + (glodData.value - glodData.giving) + "\n+" + glodData.giving;
                data.have.SetActive(false);
                data.get.SetActive(true);
                data.planePic.sprite = CUIManage.Instance.GetPic(glodData.pic);
                data.box.name = glodData.id.ToString();
                data.gold.SetZi(glodData.price.ToString());
                // The price label's x position is set from the length of its text after SetZi: 3
                // characters at -46, 2 at -20, 1 at 3. Any other length keeps the previous
                // position.
                if (data.gold.text.Length.Equals(3))
                {
                    data.gold.transform.localPosition = new Vector3(-46f, 14f, 0f);
                }
                if (data.gold.text.Length.Equals(2))
                {
                    data.gold.transform.localPosition = new Vector3(-20f, 14f, 0f);
                }
                if (data.gold.text.Length.Equals(1))
                {
                    data.gold.transform.localPosition = new Vector3(3f, 14f, 0f);
                }
            }
            pos++;
        }
    }

    //刷新钻石信息
    private void RefreshDiamond()
    {
        int pos = 1;
        foreach (MallUIData data in itemList)
        {
            // Same layout as RefreshGold, but for diamond packs, with their own currency icon.
            int num = GetCurPage(pos);
            data.box.SetActive(true);
            DiamondData diamondData = ReadData.Instance.GetDiamondData(num);
            if (diamondData == null)
            {
                data.box.SetActive(false);
            }
            else
            {
                data.explain.gameObject.SetActive(true);
                data.currencyPic.sprite = CUIManage.Instance.GetPic("currency/qian");
                data.explain.text = "Get" + (diamondData.value - diamondData.giving) + "\n+" + diamondData.giving;
                data.have.SetActive(false);
                data.get.SetActive(true);
                data.planePic.sprite = CUIManage.Instance.GetPic(diamondData.pic);
                data.box.name = diamondData.id.ToString();
                data.gold.SetZi(diamondData.price.ToString());
                if (data.gold.text.Length.Equals(3))
                {
                    data.gold.transform.localPosition = new Vector3(-46f, 14f, 0f);
                }
                if (data.gold.text.Length.Equals(2))
                {
                    data.gold.transform.localPosition = new Vector3(-20f, 14f, 0f);
                }
                if (data.gold.text.Length.Equals(1))
                {
                    data.gold.transform.localPosition = new Vector3(3f, 14f, 0f);
                }
            }
            pos++;
        }
    }

    //翻页
    public void TurnPage(int type)
    {
        // Turns the page only at a slot edge, reached by the move LiShiMove just made. Moving left
        // (1) with num at 2 goes back a page; moving right (2) with num at 0 goes forward.
        if (type == 1 && num == 2)
        {
            LSetPage();
        }
        if (type == 2 && num == 0)
        {
            RSetPage();
        }
    }

    //获取当前显示页
    private int GetCurPage(int pos)
    {
        int num = 0;
        // With CurPage 2 and pos 3 this gives (2-1)*3+3 = 6. With a 0-based num as pos, as in
        // NotMove, page 1 slot 0 gives 0.
        num = (CurPage - 1) * 3 + pos;
        return num;
    }

    private void RefreshPageShow()
    {
        // Only pages 1 to 3 have a marker. Any other CurPage leaves the markers as they were.
        switch (CurPage)
        {
            case 1:
                Page1();
                break;
            case 2:
                Page2();
                break;
            case 3:
                Page3();
                break;
            default:
                break;
        }
    }

    //第一页
    private void Page1()
    {
        // Exactly one select marker is active, matching CurPage.
        select1.SetActive(true);
        select2.SetActive(false);
        select3.SetActive(false);
    }
    //第二页
    private void Page2()
    {
        select1.SetActive(false);
        select2.SetActive(true);
        select3.SetActive(false);
    }
    //第三页
    private void Page3()
    {
        select1.SetActive(false);
        select2.SetActive(false);
        select3.SetActive(true);
    }
    //左翻页
    private void LSetPage()
    {
        if (CurPage < 0)
        {
            return;
        }
        Main.audioControl.PlaySound(AudioType.EbtnSound, Sound.Ebtn);
        // The guard only stops CurPage below 0, so a CurPage of 1 still steps down to 0.
        CurPage--;
        RefreshPageShow();
        RefreshUIShow();
    }
    //右翻页
    private void RSetPage()
    {
        // CurPage never goes past 3 through this path. When it is already 3 the click sound is
        // skipped too.
        if (CurPage > 2)
        {
            return;
        }
        Main.audioControl.PlaySound(AudioType.EbtnSound, Sound.Ebtn);
        CurPage++;
        RefreshPageShow();
        RefreshUIShow();
    }

    //设置当前类型
    private void SetTag(int type)
    {
        // Type 3 moves mallType to the enum value one below and type 4 to the one above, using
        // their underlying ints. The change stops at EPlane and at EDiamond.
        if (type == 3)
        {
            if (mallType == EMall.EPlane)
            {
                return;
            }
            int mallTypeNum = (int)mallType;
            mallTypeNum--;
            mallType = (EMall)mallTypeNum;
        }

        if (type == 4)
        {
            if (mallType == EMall.EDiamond)
            {
                return;
            }
            int mallTypeNum = (int)mallType;
            mallTypeNum++;
            mallType = (EMall)mallTypeNum;
        }
        // Setting isOn fires the toggle's onValueChanged when the value changes. That runs the
        // matching category handler, which resets the page and redraws.
        switch (mallType)
        {
            case EMall.EPlane:
                planeTag.isOn = true;
                break;
            case EMall.EGold:
                goldcTag.isOn = true;
                break;
            case EMall.EDiamond:
                diamondTag.isOn = true;
                break;
            default:
                break;
        }
    }

    public override void MovePointer(int type)
    {
        // Directional input is ignored until Start has set isFirst.
        if (!isFirst)
        {
            return;
        }
        if (type == 0)
        {
            RefreshUIShow();
        }
        // NotMove blocks leftward input at the first slot of page 1 and rightward input at the
        // last slot of page 3.
        if (!NotMove(type))
        {
            return;
        }
        // For gold and diamonds, rightward input stops when the slot after the highlight is
        // position 4. Example: CurPage 2 and num 0 give GetCurPage(1) = 3+1 = 4.
        if (mallType == EMall.EGold || mallType == EMall.EDiamond)
        {
            if (type == 2)
            {
                int curpos = GetCurPage(num + 1);
                if (curpos == 4)
                {
                    return;
                }
            }
        }
        // LiShiMove runs first, so TurnPage tests the num value after this move.
        LiShiMove(type);
        TurnPage(type);
    }

    //历史移动
    private void LiShiMove(int type)
    {
        // On phone no highlight moves and num is unchanged, so TurnPage tests the old num. Types 3
        // and 4 are also skipped there, so the category can't be switched by this input.
        if (Main.isPhone)
        {
            return;
        }
        if (type < 3)
        {
            // Types 0 to 2 recompute the highlight index. Only the slot whose itemList index
            // equals num shows its "show" object.
            num = PosCalculate(2, type, 0, num);
            for (int i = 0; i < itemList.Count; i++)
            {
                itemList[i].show.SetActive(false);
                if (i == num)
                {
                    itemList[i].show.gameObject.SetActive(true);
                }
            }
        }
        else
        {
            SetTag(type);
        }
    }

    //当处于某些位置时无法移动
    private bool NotMove(int type)
    {
        // curpos mixes the page with the 0-based num. Position 0 is page 1, slot 0, and position 8
        // is page 3, slot 2 ((3-1)*3+2 = 8).
        int curpos = GetCurPage(num);
        if (type == 1 && curpos == 0)
        {
            return false;
        }
        if (type == 2 && curpos == 8)
        {
            return false;
        }
        return true;
    }
    //确定
    public override void Determine()
    {
        // num is 0-based, so num+1 is the slot's 1-based pos. Example: CurPage 1 and num 2 give
        // position 3. The looked-up data is not null-checked before its id is passed to BuyItem.
        int curpos = GetCurPage(num + 1);
        switch (mallType)
        {
            case EMall.EPlane:
                PlaneData planeData = ReadData.Instance.GetPosPlaneData(curpos);
                if (!Hero.Instance.IsHavePlane(planeData.planeId))
                {
                    BuyItem(planeData.planeId);
                }
                break;
            case EMall.EGold:
                GlodData glodData = ReadData.Instance.GetGoldData(curpos);
                BuyItem(glodData.id);
                break;
            case EMall.EDiamond:
                DiamondData diamondData = ReadData.Instance.GetDiamondData(curpos);
                BuyItem(diamondData.id);
                break;
        }
    }

    public override void Return()
    {
        // Keyboard or controller return acts like the return button.
        ReturnBtn(null);
    }

    public override void DownUI(EUIType type)
    {
        base.DownUI(type);
        // Hides the whole mall after the base class handles closing.
        this.gameObject.SetActive(false);
    }

    public override void OpenUI(EUIType type)
    {
        base.OpenUI(type);
        this.gameObject.SetActive(true);
        Main.curOpenUI = this;
        // Marks this screen as the current one in Main and sets the shared pointer to x = 10000.
        CUIManage.Instance.pointer.position = new Vector3(10000f, 0f, 0f);
    }

    public override void RefreshCurrency()
    {
        // Writes the hero's current diamond and gold totals into the two header labels.
        int diamonds = Hero.Instance.currency.GetDiamond();
        int golds = Hero.Instance.currency.GetGold();
        diamond.text = diamonds.ToString();
        gold.text = golds.ToString();
    }
}

/// <summary>
/// Holds references to one shop slot's children, filled by SetMallUIData. "gold" is the price
/// label, "show" the highlight, and "have" and "get" the ownership and buy markers the refresh
/// methods switch.
/// </summary>
public class MallUIData
{
    public Image planePic;
    public Image currencyPic;
    public ArtWordManager gold;

    public GameObject box;
    public GameObject have;
    public GameObject show;
    public GameObject buy;
    public GameObject get;
    public Text explain;
}
