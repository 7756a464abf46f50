/*
 * Saves and restores the hero's progress in PlayerPrefs under two keys as delimited strings. Init
 * reads both keys and parses them into Hero.Instance, and AddOrSetData builds the string for one
 * key from Hero.Instance and writes it. The basis record holds ID, name, current plane id, gold
 * and diamond separated by commas. The plane-level record is a list of entries split on ';', and
 * each entry is split on ',' into a plane id followed by six attribute levels.
 */
using UnityEngine;
using System.Collections.Generic;

internal class LocalDataManage{


	private LocalDataManage(){

	}
	public static readonly LocalDataManage Instance = new LocalDataManage ();

	public string m_basisData = "basisData"; 
	public string m_planeLvData = "planeLvData";

	public void Init(){
		GetLocalData (m_basisData);
		GetLocalData (m_planeLvData);
	}
	public void AddOrSetData(string key){
		string data = string.Empty;
		if (key ==m_basisData) {
			data = JoiningTogetherBasisStr ();
		}
		if (key == m_planeLvData) {
			data = JoiningTogerherPlaneLvStr ();
		}
		// An unknown key or a hero that yields no data leaves the stored value unchanged.
		if (data.Equals (string.Empty)) {
			return;
		}
		PlayerPrefs.SetString (key, data);
	}


	public string JoiningTogetherBasisStr(){
		string str = string.Empty;
		// A hero named "1" produces an empty string, so AddOrSetData writes nothing for the basis
		// key.
		if (Hero.Instance.name.Equals("1")) {
			return str;
		}
		str = str + Hero.Instance.ID + ",";
		str = str + Hero.Instance.name+ ",";
		str = str + Hero.Instance.curPlandCurLv.data.planeId + ",";
		str = str + Hero.Instance.currency.GetGold() + ",";
		str = str + Hero.Instance.currency.GetDiamond();
		return str;
	}
	public string JoiningTogerherPlaneLvStr(){

		string str = string.Empty;
		foreach (KeyValuePair<int,PlandCurLv> plandLv in  Hero.Instance.havePlane) {
			str = str +plandLv.Value.GetStrAttributeLv ();
		}
		// Removes the final character of the joined entries before the string is stored and later
		// split on ';' by BreakPlaneLvStr.
		if (str.Length > 0) {
			str = str.Substring(0,str.Length-1);
		}
		return str;
	}

	private void GetLocalData(string key){
		string data = string.Empty;
		if (key.Equals (m_basisData)) {
			data = PlayerPrefs.GetString (key);
			if (data.Equals (string.Empty)) {
				return;
			}
			BreakBasisStr (data);
		}
		if (key.Equals (m_planeLvData)) {
			data = PlayerPrefs.GetString (key);
			if (data.Equals (string.Empty)) {
				return;
			}
			BreakPlaneLvStr (data);
		}

	}
	public void BreakBasisStr(string str){
		string[] strs = str.Split (',');
		// A string containing no comma is ignored; otherwise at least five fields are required, or
		// indexing throws.
		if (strs.Length.Equals (1)) {
			return;
		}
		Hero.Instance.ID = int.Parse(strs [0]);
		Hero.Instance.name = strs [1];

		// The current plane is registered through AddPlandCurLv, and the entry it returns becomes
		// the current one.
		PlandCurLv plandLv = Hero.Instance.AddPlandCurLv (int.Parse(strs [2]));
		Hero.Instance.curPlandCurLv = plandLv;

		// Saved gold and diamond are passed to AddCurrency rather than assigned directly.
		Hero.Instance.currency.AddCurrency (ECurrency.EGold, int.Parse (strs [3]));
		Hero.Instance.currency.AddCurrency (ECurrency.EDiamond, int.Parse (strs [4]));

	}
	public void BreakPlaneLvStr(string str){
		string[] strs = str.Split (';');
		for (int i = 0; i < strs.Length; i++) {
			AddPlaneLvData (strs[i]);
		}
	}
	private void AddPlaneLvData(string str){
		string[] strs = str.Split (',');
		// Each entry needs seven fields: plane id, then the life, speed, turn, bullet attack,
		// missile attack and missile speed levels in that order.
		PlandCurLv plandLv = Hero.Instance.AddPlandCurLv (int.Parse(strs [0]));
		plandLv.SetAttribute (EAttribute.ELife,int.Parse(strs[1]));
		plandLv.SetAttribute (EAttribute.ESpeed,int.Parse(strs[2]));
		plandLv.SetAttribute (EAttribute.ETurn,int.Parse(strs[3]));
		plandLv.SetAttribute (EAttribute.EBulletAttack,int.Parse(strs[4]));
		plandLv.SetAttribute (EAttribute.EMissileAttack,int.Parse(strs[5]));
		plandLv.SetAttribute (EAttribute.EMissileSpeed,int.Parse(strs[6]));
	}
}
