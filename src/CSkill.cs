/*
 * Moves one projectile. Init or InitAI places it at a source transform, sets its heading and
 * range, and parents it under CUIManage.Instance.skillPrant. Each frame it advances along its own
 * up axis and destroys itself once it is farther than distance from its start point. On hitting
 * another player it is destroyed, with an explosion effect for missile types and a hit counted
 * when the main player fired it; rays pass through players. Hitting a whirlpool explodes and
 * destroys every type.
 */
using UnityEngine;

public class CSkill : MonoBehaviour {

    #region 变量

    // 目标和自身位置
    Transform tagObj;
    /// <summary>
    /// Start point, from which Disappear measures the distance travelled.
    /// </summary>
    Vector3 pos;

    // 数据
    public int nOid;
    float m_speed;
    public AttackType type;

    // 距离
    float distance = 30;

    #endregion

    //初始化
    public void Init(Transform tra, int oid, float speed, float fDistace, AttackType eType,int i = 0)
    {
        tagObj = tra;
        pos = tra.position;
        transform.position = pos;
        // Takes the source's rotation, so the projectile flies the way the source faces.
        transform.rotation = tagObj.transform.rotation;

        //如果i = 1 为向左偏转,如果i = 2 为向右偏转  0 直行

        if (i.Equals(1))
        {
            // Turns of 5 degrees around z give the spread shots; any i other than 1 or 2 flies
            // straight.
            Vector3 tempTransform = new Vector3(0.0f, 0.0f, transform.eulerAngles.z - 5f);
            transform.eulerAngles = tempTransform;
        }
        if (i.Equals(2))
        {
            Vector3 tempTransform = new Vector3(0.0f, 0.0f, transform.eulerAngles.z + 5f);
            transform.eulerAngles = tempTransform;
        }     

        transform.parent = CUIManage.Instance.skillPrant;
        nOid = oid;
        m_speed = speed;
        distance = fDistace;
        type = eType;
    }

    //初始化
    public void InitAI(Transform tra, Vector3 AngleNum, int oid, float speed, float fDistace, AttackType eType, int i = 0)
    {
        
        pos = tra.position;
        transform.position = pos;
        // Unlike Init, the heading comes from the given angles, and tagObj is left unset.
        transform.localEulerAngles = AngleNum;

        //如果i = 1 为向左偏转,如果i = 2 为向右偏转  0 直行

        if (i.Equals(1))
        {
            Vector3 tempTransform = new Vector3(0.0f, 0.0f, transform.eulerAngles.z - 5f);
            transform.eulerAngles = tempTransform;
        }
        if (i.Equals(2))
        {
            Vector3 tempTransform = new Vector3(0.0f, 0.0f, transform.eulerAngles.z + 5f);
            transform.eulerAngles = tempTransform;
        }

        transform.parent = CUIManage.Instance.skillPrant;
        nOid = oid;
        m_speed = speed;
        distance = fDistace;
        type = eType;
    }

    //更新
    void Update()
    {
        Move();
        Disappear();
    }

    //移动
    void Move()
    {
        // Translate works in local space, so up is the rotated heading; speed is in units per
        // second.
        transform.Translate(Vector3.up * Time.deltaTime * m_speed);
    }

    //消失
    void Disappear()
    {
        //用初始位置计算 弹道距离
        Vector3 initial = pos;       //获取最初位置
        Vector3 current = gameObject.transform.position;     //获取当前位置
        // Example: a start of (0,0) and a current position of (18,24) give 30, so with distance 30
        // the projectile survives until it passes 30.
        float calculation = (initial - current).magnitude;      //计算结果
        //判断是否销毁
        if (calculation > distance)
        {
            Destroy(gameObject);
        }
    }

    //碰撞
    void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.tag.Equals("player"))
        {
            //发射自己不攻击
            CPlayer col = collision.gameObject.GetComponent<CPlayer>();
            if (null == col)
            {
                return;
            }
            // Skips the shooter itself, matched by oid.
            if (col.m_oid == nOid)
            {
                return;
            }

            //光线不做处理
            if (type.Equals(AttackType.ERay))
            {
                // Players do not destroy rays.
                return;
            }

            //导弹和散弹导弹爆炸
            if (type.Equals(AttackType.EMissile) || type.Equals(AttackType.ScatteringMissile))
            {
                GameObject obj = CUIManage.Instance.GetPreset("effect/Baozha");
                obj.transform.position = new Vector3(transform.position.x, transform.position.y, -5f);
                obj.transform.localScale = Vector3.one;
            }

            // Only the main player's projectiles count toward hitCount.
            if (nOid == Main.mainPlayer.m_oid)
            {
                Main.mainPlayer.hitCount++;
            }

            //销毁自己
            Destroy(gameObject);
        }

        //漩涡碰撞检测
        if (collision.gameObject.tag.Equals("whirlpool"))
        {
            // Whirlpools stop every projectile type, rays included.
            GameObject obj = CUIManage.Instance.GetPreset("effect/Baozha");
            obj.transform.position = new Vector3(transform.position.x, transform.position.y, -5f);
            obj.transform.localScale = Vector3.one;
            //销毁自己
            Destroy(gameObject);
        }
    }




}
