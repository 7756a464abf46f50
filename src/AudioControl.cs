/*
 * Plays clips from the sound list through one of several AudioSources, choosing the source by
 * casting an AudioType to an index into listSource. Sound values index the sound list the same
 * way, so both lists must follow their enum orders. Start registers this object with Main and
 * starts a background clip. Every play call returns early while Main.isPlayVoice is false.
 */
using UnityEngine;
using System.Collections.Generic;

public class AudioControl : MonoBehaviour {
	public  List<AudioSource> listSource = new List<AudioSource>();  //资源控制器  
	public  List<AudioClip> sound = new List<AudioClip>();   //保存歌曲的字段
	void Start () {
		Main.SetData (this) ;  //Main 对象空间初始化
		PlaySound(AudioType.EBack,Sound.Eback1);  //播放声音
	}
	

	public void  PlaySound(AudioType type,Sound num){  //记载声音的方法
		if (!Main.isPlayVoice) {  //判断是否为静音
			return;
		}

		
		AudioSource audio = GetAudioSource (type);
		// Skips the request if this source started playing less than 0.05 seconds ago, so rapid
		// repeated triggers don't restart the clip.
		if (audio.isPlaying && audio.time < 0.05f) {  //声音正在播放
			return;
		}
		
		audio.clip = sound [(int)num];  //加载到声音控制器用于播放
		audio.Play ();   //开始播放
	}
	
	public   void PlaySound(AudioType type,Sound num,bool isLoop,float value =1){
		
		
		if (!Main.isPlayVoice) {
			return;
		}
		AudioSource audio = GetAudioSource (type);
		if (audio.isPlaying&& audio.time<0.05f) {
			return;
		}
		
		audio.clip = sound [(int)num];
		audio.Play ();
		// Loop and volume are applied after Play has been called on the source.
		audio.loop = isLoop;
		audio.volume = value;
		
	}
	
	
	public   void StopSound(AudioType type){  //停止播放歌曲
		AudioSource audio = GetAudioSource (type);
		audio.Stop();
	}
	
	public   void MuteSound(AudioType type ,bool b){   //静音
		AudioSource audio = GetAudioSource (type);
		if (b) {
			audio.volume = 1f;
		
		}else{
			
			audio.volume = 0f;
		
		}
		
	}
	
	
	private  AudioSource GetAudioSource(AudioType type){  //获得声音资源
		return listSource [(int)type];
	}
	
	public  AudioClip GetSound(Sound num){   //得到歌曲
		return sound [(int)num];
	}

}
