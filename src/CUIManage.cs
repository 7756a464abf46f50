using System.Collections.Generic;
using UnityEngine;

public class CUIManage
{

    private CUIManage()
    {
    }

    /// <summary>
    /// 文件管理类静态引用
    /// </summary>
    public static readonly CUIManage Instance = new CUIManage();

    /// <summary>
    /// 管理的场景队列
    /// </summary>
    public Dictionary<int, MainUI> m_UILib = new Dictionary<int, MainUI>();

    /// <summary>
    /// 指针物体
    /// </summary>
    public Transform pointer;

    /// <summary>
    /// 复制的技能
    /// </summary>
    public Transform skillPrant;

    /// <summary>
    /// 复制的技能特效
    /// </summary>
    public Transform skillEffect;

    /// <summary>
    /// 掉落物
    /// </summary>
    public Transform drop;

    /// <summary>
    /// 画布GO
    /// </summary>
    private GameObject m_Canvas;
    /// <summary>
    /// 画布组件GO
    /// </summary>
    private Canvas m_CavasData;

    /// <summary>
    /// 引用创建的画布
    /// </summary>
    private GameObject m_pCanvasRes;

    /// <summary>
    /// 空间大小，根据自己的实际情况判断是否需要修改此值
    /// </summary>
    public float y1 = 143; // 896 768/ 480=1.336 上下缝隙
    public float x1 = 255; // 1536 1024 1536/768=2   左右缝隙

    /// <summary>
    /// Caches sprites by resource path so each path is loaded and copied only once.
    /// </summary>
    private Dictionary<string, Sprite> dicPic = new Dictionary<string, Sprite>();
    /// <summary>
    /// 添加界面
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="key"></param>
    void AddUI(MainUI obj, int key)
    {
        // The first screen registered under a key stays; a later one with the same key is only
        // logged and is never tracked.
        if (!m_UILib.ContainsKey(key))
            m_UILib.Add(key, obj);
        else
            Debug.LogError("重复添加界面" + key);
    }

    /// <summary>
    /// 加载或打开界面
    /// </summary>
    /// <param name="key"></param>
    public GameObject LoadOrOpenUI(EUIType key)
    {
        // A screen that is already loaded is reopened rather than created again, and only this
        // path plays OpenPerform; a newly loaded screen gets OpenUI alone.
        if (m_UILib.ContainsKey((int)key))
        {
            m_UILib[(int)key].OpenUI(key);
            m_UILib[(int)key].OpenPerform();
            return m_UILib[(int)key].gameObject;
        }
        // The prefab path is "UI/" plus the enum name, so renaming an EUIType member means
        // renaming its prefab too.
        GameObject pPtef = Resources.Load("UI/" + key.ToString(), typeof(GameObject)) as GameObject;
        if (pPtef == null)
        {
            Debug.LogError("没有找到当前资源路径UI预制体UI/fish" + key.ToString());
            return null;
        }
        GameObject obj = (GameObject)GameObject.Instantiate(pPtef, Vector3.zero, Quaternion.identity);
        obj.name = pPtef.name;
        m_Canvas = GetCanvas();
        if (m_Canvas == null)
            return null;
        
        // Parenting comes before the position, scale and size are reset, so those values apply in
        // canvas space. A sizeDelta of zero makes the rect match its anchors.
        obj.transform.SetParent(m_Canvas.gameObject.transform);
        obj.transform.localPosition = Vector3.zero;
        obj.transform.localScale = new Vector3(1, 1, 1); ;
        RectTransform rect = obj.GetComponent<RectTransform>();
        rect.localPosition = new Vector3(0, 0, 0);
        rect.sizeDelta = new Vector2(0, 0);
        // The screen survives scene loads with its canvas and stays in m_UILib, so later calls
        // find it again instead of making another one.
        GameObject.DontDestroyOnLoad(obj);
        MainUI data = obj.GetComponent<MainUI>();
        data.OpenUI(key);
        AddUI(data, (int)key);
        return obj;
    }
    /// <summary>
    /// 获取画布
    /// </summary>
    /// <returns></returns>
    GameObject GetCanvas()
    {
        // Looks in the scene for an object named "Canvas" first, and only creates one from the
        // "UI/Canvas" prefab when none is found. Either one is kept through scene loads.
        if (m_Canvas == null)
        {
            m_pCanvasRes = GameObject.Find("Canvas");
            m_Canvas = m_pCanvasRes;
        }
        if (m_pCanvasRes == null)
        {
            m_pCanvasRes = Resources.Load("UI/Canvas", typeof(GameObject)) as GameObject;
            if (m_pCanvasRes == null)
            {
                Debug.LogError("没有找到当前资源路径UI预制体UI/Canvas");
                return null;
            }
            m_Canvas = (GameObject)GameObject.Instantiate(m_pCanvasRes, Vector3.zero, Quaternion.identity);
            m_Canvas.name = m_pCanvasRes.name;
        }
        GameObject.DontDestroyOnLoad(m_Canvas);
        m_CavasData = m_Canvas.GetComponent<Canvas>();
        return m_Canvas;
    }

    /// <summary>
    /// 隐藏UI
    /// </summary>
    /// <param name="key"></param>
    void HiddenUI(EUIType key)
    {
        if (m_UILib.ContainsKey((int)key))
        {
            // DownUI is only sent to screens that are registered; an unknown key does nothing.
            MainUI data = m_UILib[(int)key].GetComponent<MainUI>();
            data.DownUI(key);
        }
    }

    /// <summary>
    /// 得到当前激活的UI
    /// </summary>
    /// <returns></returns>
    public MainUI GetCurActivation()
    {
        // The first active screen in the dictionary's enumeration order is returned, so only one
        // screen should be active at a time. Returns null when none are active.
        foreach (KeyValuePair<int, MainUI> e in m_UILib)
        {
            if (e.Value.gameObject.activeSelf)
            {
                return e.Value;
            }
        }
        return null;
    }

    /// <summary>
    /// 界面全部隐藏
    /// </summary>
    public void AllHiddenUI()
    {
        foreach (KeyValuePair<int, MainUI> e in m_UILib)
        {
            e.Value.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 切换可见ui
    /// </summary>
    /// <param name="key"></param>
    public void SwitchUI(EUIType key)
    {
        // Every screen is hidden before the target one is opened, which leaves exactly one active
        // screen for GetCurActivation.
        AllHiddenUI();
        LoadOrOpenUI(key);
    }

    /// <summary>
    /// 世界坐标转为UI坐标
    /// </summary>
    /// <param name="worldGo"></param>
    public Vector3 WorldToUIPoint(Transform worldGo)
    {
        Vector3 ve = Main.camera.WorldToScreenPoint(worldGo.position);
        // Z is set to zero, which drops the camera depth and leaves a flat screen-space point.
        ve = new Vector3(ve.x, ve.y, 0);
        return ve;
    }

    /// <summary>
    /// 获得一个未使用名字
    /// </summary>
    /// <returns></returns>
    public string GetNewName()
    {
        string name = string.Empty;
        name = ReadData.Instance.GetNotUseName();
        return name;
    }

    /// <summary>
    /// 获取图片
    /// </summary>
    /// <param name="path"></param>
    /// <returns></returns>
    public Sprite GetPic(string path)
    {
        Sprite sprite = GetDicPic(path);
        if (null == sprite)
        {
            Sprite pSprite = Resources.Load(path, typeof(Sprite)) as Sprite;
            if (pSprite == null)
            {
                Debug.LogError("没有找到当前资源路径UI预制体" + path);
                return null;
            }
            // The sprite is a copy of the loaded asset, and the copy is what gets cached.
            sprite = (Sprite)Sprite.Instantiate(pSprite, Vector3.zero, Quaternion.identity);
            sprite.name = pSprite.name;
            GameObject.DontDestroyOnLoad(sprite);
            dicPic.Add(path, sprite);
        }
        return sprite;
    }

    Sprite GetDicPic(string path)
    {
        Sprite sprite;
        dicPic.TryGetValue(path, out sprite);
        return sprite;
    }

    /// <summary>
    /// 获取预设
    /// </summary>
    /// <param name="path"></param>
    /// <returns></returns>
    public GameObject GetPreset(string path)
    {
        GameObject go;
        GameObject pPrefab = Resources.Load(path, typeof(GameObject)) as GameObject;
        if (pPrefab == null)
        {
            Debug.LogError("没有找到当前资源路径UI预制体" + path);
            return null;
        }
        // Unlike GetPic, every call makes a new instance with no caching, so the caller owns the
        // returned object.
        go = GameObject.Instantiate(pPrefab);
        go.name = pPrefab.name;
        GameObject.DontDestroyOnLoad(go);
        return go;
    }
}
