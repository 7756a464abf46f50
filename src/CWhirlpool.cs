/*
 * Runs a whirlpool hazard. Init places it at a random position and finds its collider and spinning
 * child, which must happen before Update runs. Every 20 seconds ChangePosition moves it and
 * switches off its collider and spin. Protect turns both back on once the 2-second countdown
 * passes.
 */
using UnityEngine;

public class CWhirlpool : MonoBehaviour {

    ParticleSystem effect;                      //粒子特效
    CircleCollider2D pengzhuang;                    //碰撞盒子
    Transform whirlpool;                            //旋涡
    bool isRotating = true;

    bool isProtect = false;                         //传送后保护旋涡
    float protect = 0;



    //创建
    public void Init()
    {
        Vector3 pos = Main.scenarioManage.GetRandomPos(-1);
        transform.position = pos;
        pengzhuang = transform.Find("pengzhuang").GetComponent<CircleCollider2D>();
        whirlpool = transform.Find("Xuanwo");
    }

    void Start()
    {
        InvokeRepeating("ChangePosition", 20, 20);
    }

    void Update()
    {
        Protect();
        Rotating();
    }

    //保护时间
    void Protect()
    {
        if (isProtect)
        {
            protect -= Time.deltaTime;
            if (protect < 0)
            {
                pengzhuang.enabled = true;
                isRotating = true;
            }
        }
    }

    //单纯的旋转效果
    void Rotating()
    {
        if (isRotating)
        {
            // Spins one degree per frame, so the speed depends on frame rate.
            whirlpool.Rotate(0, 0, 1);
        }
    }

    //改变位置
    void ChangePosition()
    {

        Vector3 pos = Main.scenarioManage.GetRandomPos(-1);
        transform.position = pos;

        isProtect = true;
        protect = 2f;
        pengzhuang.enabled = false;
        isRotating = false;
    }
}
