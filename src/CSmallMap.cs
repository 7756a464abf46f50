/*
 * Mirrors every player in Main.scenarioManage.mapPlayer as a small icon on the game UI's minimap.
 * Start registers the component with Main and builds one icon per player, keyed by the player's
 * m_oid. Each Update then copies each player's world position and rotation onto its icon and hides
 * the icons of dead players. Clear destroys the icons and empties the table, so LoadAllPlane can
 * build them again.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CSmallMap : MonoBehaviour
{
    /// <summary>
    /// Keyed by m_oid. Dictionary.Add throws on a repeated key, so loading the same player twice
    /// without Clear in between fails.
    /// </summary>
    Dictionary<int, SmallMapData> smallMap = new Dictionary<int, SmallMapData>();

    void Start()
    {
        Main.SetData(this);
        LoadAllPlane();
    }

    void Update()
    {
        SmallPlaneMove();
    }

    /// <summary>
    /// 加载所有飞机到小地图
    /// </summary>
    public void LoadAllPlane()
    {
        foreach (KeyValuePair<int,CPlayer> keyValuePair in Main.scenarioManage.mapPlayer)
        {
            LoadPlane(keyValuePair.Value);
        }
    }

    private void LoadPlane(CPlayer playerdata)
    {
        SmallMapData smallMapData = new SmallMapData();
        GameObject obj = CUIManage.Instance.GetPreset("game/smallPlane");
        obj.transform.parent = Main.uiGame.smallPlaneTra;
        obj.transform.localPosition = Vector3.zero;
        obj.transform.localScale = Vector3.one;

        smallMapData.player = playerdata;
        smallMapData.smallPlane = obj.transform;

        Image image = smallMapData.smallPlane.GetComponent<Image>();
        // Only the local player's icon gets the ui/Lv sprite; every other icon keeps the prefab's
        // image.
        if (playerdata.playerType.Equals((int)EPlayer.ESelf))
        {
            image.sprite = CUIManage.Instance.GetPic("ui/Lv");
        }
        smallMap.Add(playerdata.m_oid, smallMapData);
    }
    /// <summary>
    /// 实时更新小飞机的坐标
    /// </summary>
    private void SmallPlaneMove()
    {
        // While the game is suspended, icons stay where they were last placed.
        if (Main.isSuspended)
            return;
        foreach (KeyValuePair<int,SmallMapData> keyValuePair  in smallMap)
        {
            Vector3 position = keyValuePair.Value.player.obj.transform.position;
            float x = position.x;
            // Only x is halved and y is kept, so world (10, 4) becomes local (5, 4, 0).
            x /= 2;
            keyValuePair.Value.smallPlane.transform.localPosition = new Vector3(x, position.y, 0);
            keyValuePair.Value.smallPlane.transform.eulerAngles = keyValuePair.Value.player.obj.transform.eulerAngles;
            if (keyValuePair.Value.player.IsDeath())
                keyValuePair.Value.smallPlane.gameObject.SetActive(false);
            else
                keyValuePair.Value.smallPlane.gameObject.SetActive(true);
        }
    }

    public void Clear()
    {
        foreach (KeyValuePair<int, SmallMapData> keyValuePair in smallMap)
        {
            Destroy(keyValuePair.Value.smallPlane.gameObject);
        }
        smallMap.Clear();
    }
}
public class SmallMapData
{
    public CPlayer player;
    public Transform smallPlane;
}
