/*
 * Drives a floating label over one player. Init stores the UI elements and looks up the player by
 * oid. Update then keeps the label at the player's screen position through
 * CUIManage.Instance.WorldToUIPoint. Outside callers use RefreshHpShow and RefreshLifeShow to
 * update the health fill and the three life icons.
 */
using UnityEngine;
using UnityEngine.UI;

public class HangData : MonoBehaviour {

    private int oid;        
    public Transform tran;        
    public RectTransform rect;

    public Text name;
    public Image hp;

    public GameObject[] lifeList = new GameObject[3];        //生命值

    private CPlayer data;


    void Start()
    {

    }

    void Update()
    {
       // Does nothing until Init has set data.
       RefreshPos();
    }

    //初始化
    public void Init(Transform tran1,Text name1,Image hp1, int oid1,GameObject obj1, GameObject obj2,GameObject obj3)
    {
        rect = tran1.GetComponent<RectTransform>();
        oid = oid1;
        tran = tran1;
        name = name1;
        hp = hp1;
        data = Main.scenarioManage.GetPlayerData(oid);
        lifeList[0] = obj1;
        lifeList[1] = obj2;
        lifeList[2] = obj3;

        // Only the local player starts with all three life icons shown.
        if (data.playerType.Equals((int)EPlayer.ESelf))
        {
            lifeList[0].SetActive(true);
            lifeList[1].SetActive(true);
            lifeList[2].SetActive(true);
        }

    }

    //刷新位置
    public void RefreshPos()
    {
        if(data != null)
        {
            Vector3 pos = CUIManage.Instance.WorldToUIPoint(data.obj.transform);
            transform.position = pos;
        }
    }

    //刷新血量条
    public void RefreshHpShow()
    {
        // Looks the player up again by oid instead of using the stored data.
        CPlayer pd = Main.scenarioManage.GetPlayerData(oid);

        float maxhp = pd.statAttribute.GetAttribute(EAttribute.EMaxLife);
        float hp1 = pd.statAttribute.GetAttribute(EAttribute.ELife);

        // Float division gives the fill fraction; for example, 75 of 250 gives 0.3.
        hp.fillAmount = hp1 / maxhp;
    }

    //刷新生命条
    public void RefreshLifeShow(int life)
    {
        // A life of 0 to 3 shows that many icons from the first; any other value leaves the icons
        // as they are.
        switch (life)
        {
            case 0:
                for (int i = 0; i < 3; i++)
                {
                    lifeList[i].gameObject.SetActive(false);
                }
                break;
            case 1:
                {
                    lifeList[0].gameObject.SetActive(true);
                    lifeList[1].gameObject.SetActive(false);
                    lifeList[2].gameObject.SetActive(false);
                };break;
            case 2:
                {
                    lifeList[0].gameObject.SetActive(true);
                    lifeList[1].gameObject.SetActive(true);
                    lifeList[2].gameObject.SetActive(false);
                }; break;
            case 3:
                {
                    lifeList[0].gameObject.SetActive(true);
                    lifeList[1].gameObject.SetActive(true);
                    lifeList[2].gameObject.SetActive(true);
                }; break;
        }
    }
}
