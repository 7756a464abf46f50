/*
 * Grabs the current Android activity once in Start and forwards banner and interstitial requests
 * to it as Java method calls by name; on other platforms each request only logs.
 */
using UnityEngine;

public class AndroidAdmobAPI : MonoBehaviour {

	public static AndroidJavaObject activity;

	// Use this for initialization
	void Start () {
		//获取当前显示的活动活动
		if (Application.platform == RuntimePlatform.Android) {
			AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			activity = jc.GetStatic<AndroidJavaObject>("currentActivity");

		}
	}
	public void BannerToBottom(){
		Debug.Log ("不知道什么Banner！！！");
		if (Application.platform == RuntimePlatform.Android){
			// Depends on Start having already run on Android, because activity is assigned only
			// there.
			activity.Call("showBannerToBottom");
		}
	}
	public void InterstitialToPlay(){
		Debug.Log ("谁知道什么插屏！！！");
		if (Application.platform == RuntimePlatform.Android){
			activity.Call("showInterstitialToPlay");
		}
	
	}
}
