/*
 * CameraMovePlaer snaps myTransform to obj's position, but only while Main.isGame is true and obj
 * is set; Start and Update do nothing.
 */
using UnityEngine;

public class CameraMove : MonoBehaviour {

    public GameObject obj;              //放大跟随对象
    public Transform parentRocker;      //父类对象 中心点对象
    public Transform myTransform;       //自己对象

    void Start()
    {        
    }

    void Update()
    {
    }

    //摄像机 跟随移动
    void CameraMovePlaer()
    {
        if (!Main.isGame)
        {
            return;
        }

        if(null == obj)
        {
            return;
        }

        myTransform.position = obj.transform.position;
    }
    

}
