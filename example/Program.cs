// The Unity player's part: builds the scene as Unity would load it, starts it, turns each typed
// line into input, and prints what the screen shows after each command.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

static class Program
{
    /// <summary>
    /// Root of the UI tree; UI, Stick and Print look objects up under it by path, so BuildScene
    /// must run before any of them.
    /// </summary>
    static GameObject canvas;
    static AudioControl audio;
    /// <summary>
    /// The prompt Animator's play count at the last Print; the prompt line is printed only when the
    /// count has moved since then.
    /// </summary>
    static int promptPlays;

    static int Main(string[] args)
    {
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
        // DefaultThreadCurrentCulture covers new threads and CurrentCulture this one, so "0.0"
        // formats in Print use a dot on any machine.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        // The game is built for phones, so the player runs as Android unless told otherwise.
        UnityEngine.Application.platform = RuntimePlatform.Android;
        // "--seed N" consumes the next argument through ++i to seed Random; "--desktop" switches
        // the platform to Windows.
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--seed")
                UnityEngine.Random.InitState(int.Parse(args[++i]));
            if (args[i] == "--desktop")
                UnityEngine.Application.platform = RuntimePlatform.WindowsPlayer;
        }
        BuildScene();
        // The opening slide takes about a second; no key reaches a screen before it ends.
        Frames(1f);
        Print();
        string line;
        // Stops once EngineHost.quitting is set or standard input ends.
        while (!EngineHost.quitting && (line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            // Blank lines and lines starting with # are skipped with no echo and no Print, so a
            // script may carry comment lines.
            if (line.Length == 0 || line.StartsWith("#"))
                continue;
            Console.WriteLine("> " + line);
            try
            {
                Run(line);
            }
            catch (Exception e) when (e is FormatException || e is ArgumentException)
            {
                Console.WriteLine("not understood: " + line);
            }
            // The screen is printed after every command, including one that was not understood.
            Print();
        }
        if (!EngineHost.quitting)
        {
            // End of input quits, as closing the app does.
            UnityEngine.Application.Quit();
            // Frames(Time.deltaTime) is exactly one frame, enough for the quit request to be acted
            // on.
            Frames(Time.deltaTime);
        }
        return 0;
    }

    /// <summary>
    /// Without a parent the object is a root.
    /// </summary>
    static GameObject Make(string name, Transform parent = null)
    {
        GameObject go = new GameObject(name);
        if (parent != null)
            go.transform.SetParent(parent);
        return go;
    }

    /// <summary>The scene, in the order that the scripts' Starts need.</summary>
    static void BuildScene()
    {
        GameObject api = Make("MyAPI");
        AndroidAdmobAPI admob = api.AddComponent<AndroidAdmobAPI>();
        api.AddComponent<MyAPI>().androidAdmobApi = admob;

        GameObject camera = Make("Camera");
        camera.AddComponent<Camera>();
        camera.AddComponent<CameraMove>().myTransform = camera.transform;

        canvas = Make("Canvas");
        canvas.AddComponent<RectTransform>();
        canvas.AddComponent<Canvas>();
        GameObject pointer = Make("Pointer", canvas.transform);
        pointer.AddComponent<RectTransform>();
        pointer.AddComponent<Image>();
        GameObject prompt = Make("prompt", canvas.transform);
        prompt.AddComponent<Animator>();
        prompt.AddComponent<Image>();
        // Main is added after its Pointer and prompt children already exist.
        canvas.AddComponent<Main>();

        Make("skill");
        Make("effect");
        Make("drop");
        // The steering rocker and the point it turns about ride with the camera, which follows the plane.
        Make("instructions", Make("pran", camera.transform).transform);
        Make("tagPos", camera.transform);

        audio = Make("AudioControl").AddComponent<AudioControl>();
        // One AudioSource per AudioType member, in enum order; indexing by (int)AudioType.EBack
        // takes that member's value as its list position.
        foreach (AudioType type in Enum.GetValues(typeof(AudioType)))
            audio.listSource.Add(audio.gameObject.AddComponent<AudioSource>());
        audio.listSource[(int)AudioType.EBack].loop = true;
        // Each clip is named after a Sound member, so sound and music names in Print are those
        // member names.
        foreach (string sound in Enum.GetNames(typeof(Sound)))
            audio.sound.Add(new AudioClip { name = sound });

        Make("InputManage").AddComponent<InputManage>();
        Sliding opening = Make("opening").AddComponent<Sliding>();
        opening.lIsSliding = true;
        opening.targetPos = new Vector3(-1800, 0, 0);

        // The map's edges: a band on each edge, and beyond it a zone that kills.
        float x1 = CUIManage.Instance.x1, y1 = CUIManage.Instance.y1;
        Border("shang", "border", 0, y1, 2 * x1 + 80, 40);
        Border("xia", "border", 0, -y1, 2 * x1 + 80, 40);
        Border("zuo", "border", -x1, 0, 40, 2 * y1 + 80);
        Border("you", "border", x1, 0, 40, 2 * y1 + 80);
        Border("border1", "border1", 0, y1 + 85, 2 * x1 + 400, 100);
        Border("border1", "border1", 0, -y1 - 85, 2 * x1 + 400, 100);
        Border("border1", "border1", -x1 - 85, 0, 100, 2 * y1 + 400);
        Border("border1", "border1", x1 + 85, 0, 100, 2 * y1 + 400);
    }

    /// <summary>
    /// The bands and the kill zones differ only in tag, position and size.
    /// </summary>
    static void Border(string name, string tag, float x, float y, float width, float height)
    {
        GameObject go = Make(name);
        go.tag = tag;
        go.transform.position = new Vector3(x, y, 0);
        go.AddComponent<BoxCollider2D>().size = new Vector2(width, height);
    }

    static void Frames(float seconds)
    {
        // Seconds are rounded to whole frames, with at least one: 0.1 s at 0.02 gives 5 frames;
        // 0.01 s gives 0.5, which Math.Round takes to 0, then Max raises to 1.
        int n = Math.Max(1, (int)Math.Round(seconds / Time.deltaTime));
        // Stops early once quitting is set.
        for (int i = 0; i < n && !EngineHost.quitting; i++)
            EngineHost.Frame();
    }

    static GameObject UI(string path)
    {
        // Path is relative to the Canvas with "/" between names; a missing object gives null,
        // which is passed on to EngineHost as it stands.
        Transform t = canvas.transform.Find(path);
        return t == null ? null : t.gameObject;
    }

    static KeyCode Key(string name)
    {
        int code;
        // A number is cast directly, even if no KeyCode member has that value; otherwise the name
        // must match a member exactly, or Enum.Parse throws ArgumentException.
        return int.TryParse(name, out code) ? (KeyCode)code : (KeyCode)Enum.Parse(typeof(KeyCode), name);
    }

    static void Run(string line)
    {
        // Only the first word is split off; the rest, trimmed, is the argument, so a UI path
        // containing spaces stays whole.
        string[] w = line.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
        string arg = w.Length > 1 ? w[1].Trim() : string.Empty;
        // Only the pointer commands can set this to false, from what EngineHost reports.
        bool done = true;
        switch (w[0])
        {
            // Returns before the 0.1 s tail below, so "wait 1" advances exactly 1 s.
            case "wait": Frames(float.Parse(arg, CultureInfo.InvariantCulture)); return;
            case "hold": EngineHost.HoldKey(Key(arg)); break;
            case "release":
                // A KeyCode name or number releases a key; any other argument is taken as a UI
                // path, so an object named like a KeyCode member cannot be released by path.
                if (Enum.TryParse(arg, out KeyCode _) || int.TryParse(arg, out int _))
                    EngineHost.ReleaseKey(Key(arg));
                else
                    done = EngineHost.PointerUp(UI(arg));
                break;
            case "tap": done = EngineHost.Click(UI(arg)); break;
            case "press": done = EngineHost.PointerDown(UI(arg)); break;
            case "stick": Stick(arg); break;
            case "pause": EngineHost.SendToAll("OnApplicationPause", true); break;
            case "quit": UnityEngine.Application.Quit(); break;
            // Any other first word is a key to press; an unknown name ends up as "not understood".
            default: EngineHost.PressKey(Key(w[0])); break;
        }
        if (!done)
            Console.WriteLine("no active UI object " + arg);
        // Every command except wait is followed by 0.1 s, 5 frames at the default deltaTime.
        Frames(0.1f);
    }

    static void Stick(string arg)
    {
        Transform t = canvas.transform.Find("UIGame/m_JoystickIsMove/PlayerMoveJoystick");
        if (t == null || !t.gameObject.activeInHierarchy)
        {
            Console.WriteLine("no joystick on screen");
            return;
        }
        EasyJoystick stick = t.GetComponent<EasyJoystick>();
        if (arg == "end")
            stick.ReleaseStick();
        else
        {
            // Degrees clockwise from straight up: 0 gives (0, 1), 90 gives (1, 0), 180 gives (0,
            // -1).
            double a = double.Parse(arg, CultureInfo.InvariantCulture) * Math.PI / 180;
            stick.MoveStick(new Vector2((float)Math.Sin(a), (float)Math.Cos(a)));
        }
    }

    /// <summary>The text of each active Text and ArtWordManager under the Canvas, each sprite set on an active Image, and the rest.</summary>
    static void Print()
    {
        // The prompt is left out of the tree walk and reported below only when it was played.
        foreach (Transform child in Children(canvas.transform))
            if (child.name != "prompt")
                PrintTree(child, child.name);
        Animator prompt = canvas.transform.Find("prompt").GetComponent<Animator>();
        if (prompt.plays != promptPlays)
            Console.WriteLine("prompt: " + canvas.transform.Find("prompt").GetComponent<Image>().sprite.name);
        promptPlays = prompt.plays;
        // Sounds started since the last Print, then cleared so each is reported once.
        if (EngineHost.soundsStarted.Count > 0)
            Console.WriteLine("sounds: " + string.Join(", ", EngineHost.soundsStarted));
        EngineHost.soundsStarted.Clear();
        AudioSource music = audio.listSource[(int)AudioType.EBack];
        if (music.isPlaying)
            Console.WriteLine("music: " + music.clip.name + " volume " + music.volume);
        // Game state is printed only while a game is running and the player's plane exists.
        if (global::Main.isGame && global::Main.mainPlayer != null)
        {
            Vector3 c = global::Main.camera.transform.position;
            Console.WriteLine("camera: " + c.x.ToString("0.0") + ", " + c.y.ToString("0.0"));
            // The % 360 is needed because rounding can reach 360: a heading of 359.6 rounds to 360
            // and prints as 0.
            Console.WriteLine("heading: " + Math.Round(global::Main.mainPlayer.transform.eulerAngles.z) % 360);
            int planes = 0, pickups = 0;
            List<string> whirlpools = new List<string>();
            foreach (GameObject go in EngineHost.roots)
            {
                if (go.GetComponent<CWhirlpool>() != null)
                    whirlpools.Add(go.transform.position.x.ToString("0") + "," + go.transform.position.y.ToString("0") + " turned " + Math.Round(go.transform.Find("Xuanwo").eulerAngles.z));
                CPlayer plane = go.GetComponent<CPlayer>();
                if (plane == null)
                    continue;
                planes++;
                // The player's plane is counted but not listed; its position shows through the
                // camera line.
                if (plane != global::Main.mainPlayer)
                    Console.WriteLine("plane " + plane.m_name + ": " + go.transform.position.x.ToString("0.0") + ", " + go.transform.position.y.ToString("0.0") + " heading " + Math.Round(go.transform.eulerAngles.z) % 360);
            }
            foreach (CDropProps drop in global::Main.scenarioManage.mapDroprops.Values)
                if (drop != null && Math.Abs(drop.transform.position.x) < 1000)
                    pickups++;
            // Shots are the direct children of the "skill" object.
            Console.WriteLine("planes: " + planes + ", pickups: " + pickups + ", shots: " + GameObject.Find("skill").transform.childCount);
            Console.WriteLine("whirlpools: " + string.Join("; ", whirlpools));
        }
        Console.Out.Flush();
    }

    static List<Transform> Children(Transform t)
    {
        List<Transform> list = new List<Transform>();
        for (int i = 0; i < t.childCount; i++)
            list.Add(t.GetChild(i));
        return list;
    }

    static void PrintTree(Transform t, string path)
    {
        // An inactive object ends the walk for its whole subtree.
        if (!t.gameObject.activeSelf)
            return;
        Text text = t.GetComponent<Text>();
        if (text != null && text.text.Length > 0)
            Console.WriteLine(path + ": " + text.text.Replace("\n", "\\n"));
        ArtWordManager art = t.GetComponent<ArtWordManager>();
        if (art != null)
        {
            Console.WriteLine(path + ": " + art.text);
            // An ArtWordManager's children are not walked.
            return;
        }
        if (t.GetComponent<Button>() != null)
            Console.WriteLine(path + " (button)");
        Image image = t.GetComponent<Image>();
        // An image prints if it has a sprite or belongs to no button, so a button without a sprite
        // shows only "(button)"; fill shows only below 1, e.g. " fill 0.25".
        if (image != null && (image.sprite != null || t.GetComponent<Button>() == null))
            Console.WriteLine(path + " [" + (image.sprite == null ? "" : image.sprite.name) + "]" + (image.fillAmount < 1 ? " fill " + image.fillAmount.ToString("0.00") : string.Empty));
        foreach (Transform child in Children(t))
            PrintTree(child, path + "/" + child.name);
    }
}
