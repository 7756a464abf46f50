/*
 * Builds a row of child Image objects under this transform from a digit string, one child per
 * character, using each digit as an index into images. The two-argument SetZi also appends one
 * extra image showing pic after the digits. Both versions first destroy every existing child, so
 * each call rebuilds the display from scratch.
 */
using UnityEngine;
using UnityEngine.UI;

public class ArtWordManager : MonoBehaviour {
	public string text;  //需要显示的数字或文本
	public Sprite[] images;  
	public Sprite pic;
	
	
	//设置文字
	public void SetZi(string numText){
		text = numText;  //需要显示的数字或文本
		destroy_();  //每次先删除原来的再重新创建
		
		int length = numText.Length;  
		
		for ( int i = 0 ;i<length;i++){
			GameObject gobj = new GameObject();  //创建gameObject
			gobj.name = i.ToString ();  //名字
			gobj.transform.SetParent(transform);	//设置父类
			Image img = gobj.AddComponent<Image>();
			string num = numText.Substring (i,1);  //获取到一个字符串
			// Each character must be a single decimal digit with a matching images entry; for
			// example "305" picks images[3], images[0] and images[5], while a non-digit makes
			// int.Parse throw.
			int numbe = int.Parse(num);  //将字符串转换为整形
			img.sprite = images[numbe];  
			img.rectTransform.sizeDelta = new Vector2 (100 ,100);
			
		}
		
	}
	
	//设置文字
	public void SetZi(string numText,string qwe){  //后面的字符串方便区分
		text = numText;  //需要显示的数字或文本
		
		destroy_();  //每次先删除原来的再重新创建
		
		int length = numText.Length;  
		
		for ( int i = 0 ;i<length;i++){
			GameObject gobj = new GameObject();  //创建gameObject
			gobj.name = i.ToString ();  //名字
			gobj.transform.SetParent(transform);	//设置父类
			Image img = gobj.AddComponent<Image>();
			string num = numText.Substring (i,1);  //获取到一个字符串
			int numbe = int.Parse(num);  //将字符串转换为整形
			img.sprite = images[numbe];  
			img.rectTransform.sizeDelta = new Vector2 (100 ,100);
			
		}
		
		// Created after the digit children, so it comes last among the new children.
		GameObject baifenbi = new GameObject();  //创建gameObject
		baifenbi.name = "baifenbi";  //名字
		baifenbi.transform.SetParent(transform);	//设置父类
		Image imgvbfb = baifenbi.AddComponent<Image>();
		imgvbfb.sprite = pic;  
		imgvbfb.rectTransform.sizeDelta = new Vector2 (100 ,100);
		
	}
	
	
	
	
	
	//作用是删除资料
	private void destroy_(){
		// Unity's Destroy takes effect at the end of the frame, so the old children stay in the
		// hierarchy until then, next to the newly created ones.
		for (int i = transform.childCount-1; i >= 0; --i)
		{ 
			Destroy (transform.GetChild (i).gameObject); 
		} 
	} 
}
