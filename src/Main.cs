/*
 * Acts as the scene's entry point and a static registry for shared game objects. Start initializes
 * the data singletons, finds scene objects by name, hides or shows the pointer and opens the start
 * UI. UI screens, input, audio and scenario managers are held in static fields filled through the
 * SetData overloads, which are chosen by argument type. Each field stays null until something
 * calls its overload. OnGame depends on the audio control having been registered. Quitting or
 * pausing the app saves both local data sets.
 */
using UnityEngine;
using UnityEngine.UI;

public class Main : MonoBehaviour
{
    //是否手机
    public static bool isPhone;
    //是否开启
    public static bool isGame;
    //是否暂停
    public static bool isSuspended;

    public static EUIType UItype;
    public static MainUI curOpenUI;

    public static bool isMovePointer;

    public static bool isPlayVoice = true;

    public static CameraMove cameraMove;
    public static Camera camera;

    public static CPlayer mainPlayer;

    private static ScenarioManage m_ScenarioManage;

    public static MyAPI myApi;

    private static InputManage m_inputManage;

    private static CUIStart uishart;
    private static CUIMall m_uiMall;
    private static CUIRole m_uiRole;
    private static CUIGame m_uiGame;

    private static CSmallMap m_SmallMap;

    private static AudioControl m_audioControl;

    private static Animator m_prompt;
    private static Image m_promptPic;
    /// <summary>
    /// Saves plane levels and basic data through LocalDataManage when the app quits.
    /// </summary>
    void OnApplicationQuit()
    {
        LocalDataManage.Instance.AddOrSetData(LocalDataManage.Instance.m_planeLvData);
        LocalDataManage.Instance.AddOrSetData(LocalDataManage.Instance.m_basisData);
    }

    /// <summary>
    /// Saves the same data on pause as well.
    /// </summary>
    void OnApplicationPause()
    {
        LocalDataManage.Instance.AddOrSetData(LocalDataManage.Instance.m_planeLvData);
        LocalDataManage.Instance.AddOrSetData(LocalDataManage.Instance.m_basisData);
    }

    // Use this for initialization
    void Start () {
        // Fixed to true here, so the pointer below is always hidden.
        isPhone = true;

        isMovePointer = false;

        // ReadData must initialize before Hero.Init, which reads plane data through ReadData when
        // it adds plane 1.
        ReadData.Instance.Init();
        LocalDataManage.Instance.Init();
        Hero.Instance.Init();

        this.gameObject.AddComponent<ScenarioManage>();//全局效果控制

        cameraMove = GameObject.Find("Camera").GetComponent<CameraMove>();
        camera = GameObject.Find("Camera").GetComponent<Camera>();
        m_prompt = GameObject.Find("prompt").GetComponent<Animator>();
        m_promptPic = GameObject.Find("prompt").GetComponent<Image>();
        myApi = GameObject.Find("MyAPI").GetComponent<MyAPI>();
        CUIManage.Instance.pointer = this.transform.Find("Pointer");

        if (isPhone)
            CUIManage.Instance.pointer.gameObject.SetActive(false);
        else
            CUIManage.Instance.pointer.gameObject.SetActive(true);

        // The banner shows only if a MyAPI component was found.
        if (myApi != null)  //是否开启广告插件
        {
            myApi.ShowBanner();
        }

        CUIManage.Instance.skillPrant = GameObject.Find("skill").transform;
        CUIManage.Instance.skillEffect = GameObject.Find("effect").transform;

        CUIManage.Instance.drop = GameObject.Find("drop").transform;

        CUIManage.Instance.LoadOrOpenUI(EUIType.UIStart);

    }


    // Update is called once per frame
    void Update () {
        
    }

    /// <summary>
    /// Switches to the game UI and moves the pointer far out of view. It unpauses and loops
    /// background music at volume 0.4. The audio control must already be registered through
    /// SetData.
    /// </summary>
    public static void OnGame()
    {
        CUIManage.Instance.SwitchUI(EUIType.UIGame);
        CUIManage.Instance.pointer.transform.position = new Vector3(100000,0,0);
        isGame = true;
        isSuspended = false;
        audioControl.PlaySound(AudioType.EBack, Sound.Eback2, true, 0.4f);
    }

    public static ScenarioManage scenarioManage { get { return m_ScenarioManage; } }
    public static void SetData(ScenarioManage data)
    {
        m_ScenarioManage = data;
    }

    public static InputManage inputManage { get { return m_inputManage; } }
    public static void SetData(InputManage data) { m_inputManage = data;}

    public static CUIStart uiShart { get {return uishart; } }
    public static void SetData(CUIStart data) { uishart = data;}

    public static CUIMall uiMall { get { return m_uiMall; } }
    public static void SetData(CUIMall data)
    {
        m_uiMall = data;
    }

    public static CUIRole uiRole { get { return m_uiRole; } }
    public static void SetData(CUIRole data)
    {
        m_uiRole = data;
    }

    public static CUIGame uiGame { get { return m_uiGame; } }
    public static void SetData(CUIGame data)
    {
        m_uiGame = data;
    }

    public static CSmallMap uiSmallMap { get { return m_SmallMap; } }
    public static void SetData(CSmallMap data)
    {
        m_SmallMap = data;
    }

    public static AudioControl audioControl { get {return m_audioControl; } }
    public static void SetData(AudioControl data) { m_audioControl = data;}

    /// <summary>
    /// Plays the prompt animation and loads its sprite from "primpt/" plus the enum name, so a
    /// value named X loads "primpt/X".
    /// </summary>
    public static void PlayPrompt(PrimptType type)
    {
        m_prompt.Play("MoveAnimation");
        m_promptPic.sprite = CUIManage.Instance.GetPic("primpt/" + type.ToString());
    }
}
