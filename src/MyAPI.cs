/*
 * Forwards banner and interstitial ad requests to the assigned AndroidAdmobAPI component.
 */
using UnityEngine;

public class MyAPI : MonoBehaviour {

	public AndroidAdmobAPI androidAdmobApi;
	public void ShowBanner(){
		androidAdmobApi.BannerToBottom ();
	}
	public void ShowInterstitial(){
		androidAdmobApi.InterstitialToPlay ();
	}
}
