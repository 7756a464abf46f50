/*
 * Tracks kills and kill streaks per player and raises announcements and sounds when the main
 * player takes part. KillManage is a singleton table of KillData keyed by player oid, and a
 * player's kills count only after AddDicKill has registered that oid. AddKill adds a kill to the
 * attacker's record and ends the victim's streak. KillData turns streak counts into announcement
 * text and sounds through Main.uiGame and Main.audioControl. ClerData empties the table.
 */
using System.Collections.Generic;
using UnityEngine;

public class KillManage
{
    private KillManage()
    {
    }
    /// <summary>
    /// 文件管理类静态引用
    /// </summary>
    public static readonly KillManage Instance = new KillManage();

    Dictionary<int, KillData> dicKill = new Dictionary<int, KillData>();

    /// <summary>
    /// 添加到击杀表
    /// </summary>
    /// <param name="oid"></param>
    public void AddDicKill(int oid)
    {
        // Registers each oid once; calling again for a known oid leaves its counts unchanged.
        KillData data = GetKillData(oid);
        if (data == null)
        {
            data = new KillData();
            dicKill.Add(oid, data);
            data.oid = oid;
        }
    }


    /// <summary>
    /// Returns null for an oid that was never registered.
    /// </summary>
    public KillData GetKillData(int oid)
    {
        KillData data = null;
        if (dicKill.TryGetValue(oid, out data))
        {
            return data;
        }
        return data;
    }
    /// <summary>
    /// 击杀
    /// </summary>
    /// <param name="attackOid"></param>
    /// <param name="targetOid"></param>
    public void AddKill(int attackOid, int targetOid)
    {
        KillData attackData = GetKillData(attackOid);
        KillData targetData = GetKillData(targetOid);
        // An unregistered attacker records nothing, but the victim's streak still ends. An
        // unregistered victim makes the whole kill ignored.
        if (attackData == null)
        {
            if (targetData != null)
                targetData.EndCombo();
            return;
        }
        if (targetData == null)
            return;

        // The attacker's kill is recorded before the victim's streak ends.
        attackData.AddKill(targetOid);
        targetData.EndCombo();
        // The combo display is refreshed only when the main player is the attacker or the victim.
        if (attackOid == Main.mainPlayer.m_oid || targetOid == Main.mainPlayer.m_oid)
            Main.uiGame.RefreshCombo();
    }

    public void ClerData()
    {
        dicKill.Clear();
    }
}

/// <summary>
/// Per-player kill record. comboNum counts kills since the last EndCombo, and curKillOid holds the
/// last victim until then.
/// </summary>
public class KillData
{

    /// <summary>
    /// 这个表的所属人
    /// </summary>
    public int oid;
    /// <summary>
    /// 当前击杀对象
    /// </summary>
    int curKillOid;
    /// <summary>
    /// 连击次数
    /// </summary>
    int comboNum;
    /// <summary>
    /// 最大连击
    /// </summary>
    public int maxComboNum;
    /// <summary>
    /// 击杀总数
    /// </summary>
    public int totalKillNum;

    public KillData()
    {

    }
    /// <summary>
    /// 记录击杀
    /// </summary>
    /// <param name="killTargetOid"></param>
    public void AddKill(int killTargetOid)
    {
        curKillOid = killTargetOid;
        comboNum++;
        totalKillNum++;
        KillPrompt();
    }

    /// <summary>
    /// 连杀结束
    /// </summary>
    public void EndCombo()
    {
        // EndKIll runs first because it reads comboNum and curKillOid before both are reset to 0.
        EndKIll();
        if (comboNum > maxComboNum)
            maxComboNum = comboNum;
        comboNum = 0;
        curKillOid = 0;
    }

    /// <summary>
    /// 得到连杀数
    /// </summary>
    /// <returns></returns>
    public int GetComboNum()
    {
        return comboNum;
    }
    /// <summary>
    /// 得到击杀目标oid
    /// </summary>
    /// <returns></returns>
    public int GetCurKillOidNum()
    {
        return curKillOid;
    }
    /// <summary>
    /// 击杀提示
    /// </summary>
    public void KillPrompt()
    {
        string str = string.Empty;
        CPlayer killData = Main.scenarioManage.GetPlayerData(oid);
        CPlayer curKilldData = Main.scenarioManage.GetPlayerData(curKillOid);
        // Announcements are made only when the main player is the killer or the victim.
        if (killData != Main.mainPlayer && curKilldData != Main.mainPlayer)
            return;
        string killdadaName = "<color=blue>" + killData.m_name + "</color>";
        string curkillname = " <color=red>" + curKilldData.m_name + "</color>";
        Main.uiGame.AddAnnouncement(killdadaName, curkillname, "<color=white>Kill</color>");
        // Streak announcements start at the third kill in a row. For example, comboNum 4 shows
        // DominatingGame and plays E4K. From 8 on, every further kill shows the same message.
        if (comboNum < 3)
            return;
        string killname = "<color=blue>" + killData.m_name + "</color>";
        switch (comboNum)
        {
            case 3:
                str = killname + "<color=white>BigKillUnusualKill</color>";
                Main.audioControl.PlaySound(AudioType.EDeathSound, Sound.E3K);
                break;
            case 4:
                str = killname + "<color=green>DominatingGame</color>";
                Main.audioControl.PlaySound(AudioType.EDeathSound, Sound.E4K);
                break;
            case 5:
                str = killname + "<color=purple>Outbreak</color>";
                Main.audioControl.PlaySound(AudioType.EDeathSound, Sound.E5K);
                break;
            case 6:
                str = killname + "<color=purple>NoOneCanStop</color>";
                Main.audioControl.PlaySound(AudioType.EDeathSound, Sound.E6K);
                break;
            case 7:
                str = killname + "<color=red>ApproachGod</color>";
                Main.audioControl.PlaySound(AudioType.EDeathSound, Sound.E7K);
                break;
        }
        if (comboNum >= 8)
        {
            str = "<color=blue>" + killData.m_name + "</color>" + "<color=golden>GodIsBeyond</color>";
            Main.audioControl.PlaySound(AudioType.EDeathSound, Sound.E7K);
        }
        Main.uiGame.AddAnnouncement(str);
    }
    /// <summary>
    /// 连击终结
    /// </summary>
    public void EndKIll()
    {

        // Streaks under 3 end silently. The names come from this record's owner and its last
        // victim, curKillOid.
        if (comboNum >= 3)
        {
            CPlayer killData = Main.scenarioManage.GetPlayerData(oid);
            CPlayer curKilldData = Main.scenarioManage.GetPlayerData(curKillOid);
            if (killData != Main.mainPlayer && curKilldData != Main.mainPlayer)
                return;
            // When the last victim is not found, only the owner's name is announced, with a fixed
            // text.
            if (null == curKilldData)
            {
                string finakilldadaName = "<color=blue>" + killData.m_name + "</color>";
                string finacurkillname = "意外被终结";
                Main.uiGame.AddAnnouncement(finakilldadaName, finacurkillname);
                return;
            }
            string finakilldInte = "<color=red>" + killData.m_name + "</color>";
            string finacurkillInte = " <color=blue>" + curKilldData.m_name + "</color>";
            string endVs = "End";
            Main.uiGame.AddAnnouncement(finacurkillInte, finakilldInte, endVs);
        }
    }
}
