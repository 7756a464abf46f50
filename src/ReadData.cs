/*
 * Holds built-in lookup tables for planes, gold packs, diamond packs, experience levels and names.
 * Each table is kept as records separated by ';' with fields separated by ',', and Init parses
 * every table into its own dictionary. Init must run once before any getter is used; a second call
 * would Add duplicate keys, and Dictionary.Add throws on those. Getters return null, or an empty
 * string for names, when an id is not found. Names get keys starting at 1 in list order, and
 * GetNotUseName hands them out in a repeating cycle.
 */
using UnityEngine;
using System.Collections.Generic;


public class ReadData
{

	private ReadData(){

	}
	
	public static readonly ReadData Instance = new ReadData ();


	/// <summary>
	/// Number of names loaded, which is also the highest key in dicName because keys run from 1 to
	/// nameNum.
	/// </summary>
	public int nameNum;
	/// <summary>
	/// Key of the last name returned by GetNotUseName; it is 0 before the first call.
	/// </summary>
	public int curNamenum;

	/// <summary>
	/// Plane records hold these fields: id, name, life, speed, turn, bullet attack, missile attack,
	/// missile speed, gold1, gold2, picture path, pos and value, matching the indices that AddData
	/// reads.
	/// </summary>
	private string str = "1,飞狼战机,200,20,15,10,60,60,100,100,feiji/feiji1,1,100;2,飞虎战机,180,19,15,20,60,60,100,100,feiji/feiji2,2,101;3,飞鹰战机,220,21,15,10,60,60,100,100,feiji/feiji3,3,102;4,枭雄战机,220,21,15,20,60,60,100,150,feiji/feiji4,4,103;5,泰坦战机,200,19,15,25,60,60,100,150,feiji/feiji5,5,104;6,凤凰战机,240,21,15,10,60,60,100,150,feiji/feiji6,6,105;7,飞碟战机,240,21,15,20,60,60,200,200,feiji/feiji7,7,106;8,宇宙战机,220,20,15,30,60,60,200,200,feiji/feiji8,8,107;9,未来战机,260,24,15,40,60,60,200,200,feiji/feiji9,9,108";
	private Dictionary<int,PlaneData> dicPlane = new Dictionary<int, PlaneData> ();
	/// <summary>
	/// Gold pack records hold id, value, price, giving and picture path, in the order AddGoldData
	/// reads them.
	/// </summary>
	private string strGold = "1,1200,10,200,currency/jinbi1;2,2800,20,800,currency/jinbi2;3,7000,50,2000,currency/jinbi3;4,14000,100,4000,currency/jinbi4";
	private Dictionary<int,GlodData> dicGold = new Dictionary<int, GlodData> ();
	/// <summary>
	/// Diamond pack records use the same five-field layout as the gold packs.
	/// </summary>
	private string strDiamond = "1,105,5,5,currency/zuanshi1;2,210,9,10,currency/zuanshi2;3,420,15,20,currency/zuanshi3;4,1050,30,50,currency/zuanshi4";
	private Dictionary<int,DiamondData> dicDiamond = new Dictionary<int, DiamondData> ();
	/// <summary>
	/// Experience records hold level, maxExp and dropExp; for example "2,400,140" gives level 2
	/// with maxExp 400 and dropExp 140.
	/// </summary>
	private string strExp = "1,100,120;2,400,140;3,1100,160;4,2400,180;5,4500,200;6,7600,220;7,11900,240;8,17600,260;9,24900,280";
	private Dictionary<int,ExpData> dicExp = new Dictionary<int, ExpData> ();
	/// <summary>
	/// Names are split only on ';', so a space inside a name, as in "Mo Maek", is kept.
	/// </summary>
	private string strName = "Curtain;Mo Maek;Tenderness;Flowers;Alan;Alana;Ashley;Baslilon;Beverley;Brian;Castor;Cecil;Chritian;Clive;Dale;Daniel;Darcy;Dominic;Angels;Sherry;Clover;Domon;King;Queen;Minmosa;Sakura";
	private Dictionary<int,NameData> dicName = new Dictionary<int, NameData> ();



	public void Init(){
		ReadPlaneData ();
		ReadGoldData ();
		ReadDiamondData ();
		ReadExpData ();
		ReadNameData ();
	}
	

	#region 飞机数据表
	private void ReadPlaneData(){
		string[] strs = str.Split (';');
		for (int i = 0; i < strs.Length; i++) {
			AddData (strs [i]);
		}
	}

	private void AddData(string szData){
		string[] strs = szData.Split (',');
		PlaneData planeData = new PlaneData ();
		planeData.planeId = int.Parse (strs [0]);
		planeData.name = strs [1];
		
		// Fields are not read in index order: index 10 is the picture path, 11 and 12 are pos and
		// value, and 2 through 9 are the numeric stats.
		planeData.pic = strs [10];
		planeData.life = int.Parse (strs [2]);
		planeData.speed = int.Parse (strs [3]);
		planeData.turn = int.Parse (strs [4]);
		planeData.bulletAttack = int.Parse (strs [5]);
		planeData.missileAttack = int.Parse (strs [6]);
		planeData.missileSpeed = int.Parse (strs [7]);
		planeData.gold1 = int.Parse (strs [8]);
		planeData.gold2 = int.Parse (strs [9]);
		planeData.pos = int.Parse (strs [11]);
		planeData.value = int.Parse (strs [12]);
		dicPlane.Add (planeData.planeId, planeData);
	}

	/// <summary>
	/// Searches by pos instead of by key and returns the first match in enumeration order, or null
	/// if no plane has that pos.
	/// </summary>
	public PlaneData GetPosPlaneData(int pos){
		foreach (KeyValuePair<int,PlaneData> plane in dicPlane) {
			if (plane.Value.pos == pos) {
				return plane.Value;
			}
		}
		return null;
	}
	public PlaneData GetIdPlaneData(int id){
		PlaneData planeData = null;
		dicPlane.TryGetValue (id, out planeData);
		return planeData;
	}
	#endregion

	#region 金币数据
	private void ReadGoldData(){
		string[] strs = strGold.Split (';');
		for (int i = 0; i < strs.Length; i++) {
			AddGoldData (strs [i]);
		}
	}
	private void AddGoldData(string szData){
		string[] strs = szData.Split (',');
		GlodData  gold =  new GlodData ();
		gold.id = int.Parse (strs [0]);
		gold.value = int.Parse (strs [1]);
		gold.price = int.Parse (strs [2]);
		gold.giving = int.Parse (strs [3]);
		gold.pic = strs [4];
		dicGold.Add (gold.id, gold);
	}
	/// <summary>
	/// Scans the values for a matching id; because id is also the dictionary key, the result is the
	/// same as a keyed lookup.
	/// </summary>
	public GlodData GetGoldData(int id){
		foreach (KeyValuePair<int,GlodData> gold in dicGold) {
			if (gold.Value.id == id) {
				return gold.Value;
			}
		}
		return null;
	}

	#endregion

	#region 钻石数据
	private void ReadDiamondData(){
		string[] strs = strDiamond.Split (';');
		for (int i = 0; i < strs.Length; i++) {
			AddDiamondData (strs [i]);
		}
	}
	private void AddDiamondData(string szData){
		string[] strs = szData.Split (',');
		DiamondData diamond = new DiamondData ();
		diamond.id = int.Parse (strs [0]);
		diamond.value = int.Parse (strs [1]);
		diamond.price = int.Parse (strs [2]);
		diamond.giving = int.Parse (strs [3]);
		diamond.pic = strs [4];
		dicDiamond.Add (diamond.id, diamond);
	}
	public DiamondData GetDiamondData(int id){
		foreach (KeyValuePair<int,DiamondData> diamond in dicDiamond) {
			if (diamond.Value.id == id) {
				return diamond.Value;
			}
		}
		return null;
	}
	#endregion

	#region 经验表
	private void ReadExpData(){
		string[] strs = strExp.Split (';');
		for (int i = 0; i < strs.Length; i++) {
			AddExpData (strs [i]);
		}
	}
	private void AddExpData(string szData){
		string[] strs = szData.Split (',');
		ExpData exp =  new ExpData ();
		exp.lv = int.Parse (strs [0]);
		exp.maxExp = int.Parse (strs [1]);
		exp.dropExp = int.Parse (strs [2]);
		dicExp.Add (exp.lv, exp);
	}
	public ExpData GetExpData(int lv){
		// The level is also the dicExp key, so at most one entry can match.
		foreach (KeyValuePair<int,ExpData> exp in dicExp) {
			if (exp.Value.lv == lv) {
				return exp.Value;
			}
		}
		return null;
	}
	#endregion

	#region 名字表
	private void ReadNameData(){
		string[] strs = strName.Split (';');
		for (int i = 0; i < strs.Length; i++) {
			AddNameData (strs [i]);
		}
	}
	private void AddNameData(string szData){
		NameData name = new NameData ();
		name.name = szData;
		name.isUse = false;
		// Incremented before Add, so the first name gets key 1; with the 26 names listed,
		// "Curtain" is key 1 and "Sakura" is key 26.
		nameNum++;
		dicName.Add (nameNum, name);
	}


	public string GetName(int id){
		NameData name = null;
		if (dicName.TryGetValue (id,out name)) {
			return name.name;
		}
		return string.Empty;
	}
	/// <summary>
	/// Marks the name with this key as used; an unknown key changes nothing.
	/// </summary>
	private void SetUseOid(int nameID){
		NameData name = null;
		if (dicName.TryGetValue (nameID, out name)) {
			name.isUse = true;
		}
	}



	
	public string GetNotUseName(){
		// Advances to the next key and wraps back to 1 after nameNum, so with 26 names the call
		// after key 26 returns key 1; the choice depends only on position and does not check
		// isUse.
		if (curNamenum < nameNum) {
			curNamenum++;
		} else {
			// If no names were loaded, this sets the key to 1, and GetName then returns an empty
			// string.
			curNamenum = 1;
		}
		string name = string.Empty;
		name = GetName (curNamenum);
		return name;
	}
	/// <summary>
	/// Clears every isUse flag, then sets it again only on entries whose name exactly equals
	/// mainName, using a case-sensitive comparison.
	/// </summary>
	public void ClerUseNameAdditionMainName(string mainName){

		foreach (KeyValuePair<int,NameData> name in dicName) {
			name.Value.isUse = false;
			if(mainName ==name.Value.name){
				name.Value.isUse = true;
			}
			
		}
	}
	#endregion
}

/// <summary>
/// One row of strGold, created by AddGoldData and stored under its id.
/// </summary>
public class GlodData
{
	public int id;
	public int price;
	public int value;
	public int giving;
	public string pic;
	public GlodData(){
	}
}

public class DiamondData
{
	public int id;
	public int price;
	public int value;
	public int giving;
	public string pic;
	public DiamondData(){
	}
}

public class ExpData
{
	public int lv;
	public int maxExp;
	public int dropExp;
	public ExpData(){
	}
}

/// <summary>
/// One entry of strName; isUse starts false and is changed only by SetUseOid and
/// ClerUseNameAdditionMainName.
/// </summary>
public class NameData
{
	public string name;
	public bool isUse;
	public NameData(){
	}
}
