/*
 * Plays audio through static state: names maps byte keys to resource names, and sounds load from
 * Resources under path. Create builds a single audio object with one looping music source, one
 * looping effect source and audioTrack one-shot sources. Start keeps that object across scene
 * loads. Effect clips are cached in audioClips until Free, while music and looper clips load on
 * each change of name.
 */
using UnityEngine;
using System.Collections.Generic;

public class Sound : MonoBehaviour
{
	public const byte BUTTON = 0;
	public const byte OPEN = 1;
	public const byte TRAIL = 2;
	public const byte LASER = 3;
	public const byte SHOT = 4;
	public const byte BOMB = 5;
	public const byte SWISHIN = 6;
	public const byte SWISHOUT = 7;
	public const byte MONEY = 8;
	public const byte WARING = 9;
	public static Dictionary<byte,string> names = new Dictionary<byte, string>();
	public static byte audioTrack = 5;
	public static Dictionary<string , AudioClip> audioClips = new Dictionary<string, AudioClip>();	//音频片段
	private static string path;
	private static AudioClip tempAudioClip = null;
	public static GameObject audioObj;
	public static AudioSource soundPlayer; //背景音播放控件
	public static AudioSource soundLooper;
	public static AudioSource[] audioPlayers; //音频播放控件
	private static string bgName; //背景音名称
	private static string loopName;
	public static bool isFast = false;
	public static bool openMusic = true;
	public static bool openSound = true;
	public static float volumeMusic = 100f;
	public static float volumeSound = 100f;
	void Awake()
	{
		// With isFast set, only scene, money and bomb are mapped, so the other keys do nothing
		// when played.
		if(names.Count == 0)
		{
			if(!isFast)
			{
				names.Add(TRAIL,"trail");
				names.Add(LASER,"laser");
				names.Add(SHOT,"shot");
				names.Add(WARING,"waring");
				
				names.Add(SWISHIN,"swishin");
				names.Add(SWISHOUT,"swishout");
				names.Add(BUTTON,"button");
			}
			names.Add(OPEN,"scene");
			names.Add(MONEY,"money");
			names.Add(BOMB,"bomb");
		}
	}
	public static void LoadRankSound()
	{
		if(!openSound) return;
		byte[] tmp = {BOMB,TRAIL,LASER,MONEY}; 
		foreach(byte key in tmp) LoadSound(key);
	}
	void Start()
	{
		DontDestroyOnLoad(audioObj);
	}		
	//初始化 //参数是音频相对路径
	public static void Create()
	{
		Create(FilePath.sound);
	}
	/// <summary>
	/// The audioObj check makes repeat calls do nothing, so path is fixed by the first call.
	/// </summary>
	public static void Create(string path)
	{
		if(!audioObj)
		{
			Sound.path = path;
			Init();
		}
	}
	/// <summary>
	/// With audioTrack 5, up to five one-shot effects can sound at once.
	/// </summary>
	public static void Init()
	{	
		GameObject resource = Resources.Load(path+"Audio") as GameObject;
		audioObj = Instantiate(resource) as GameObject;
		//Create AudioSource for looping background music
		soundPlayer = audioObj.AddComponent<AudioSource>();//Create AudioSource
		soundPlayer.loop = true;//Make background music loop
		//Create AudioSource for looping sound effects
		soundLooper = audioObj.AddComponent<AudioSource>();//Create AudioSource
		soundLooper.loop = true;//Make looping sound effect loop
		
		//Create AudioSource for each sound effect to prevent clipping
		audioPlayers = new AudioSource[audioTrack];//New AudioSource
		for(int i=0; i<audioTrack; i++)//AudioSource
		audioPlayers[i] = audioObj.AddComponent<AudioSource>();
	}
	//背景音
	public static void PlayMusic(byte key)
	{
		string name;
		if(names.TryGetValue(key, out name)) PlayMusic(name);		
	}
	/// <summary>
	/// The same name resumes only if stopped; a new name loads its clip first, so turning music on
	/// later can play it.
	/// </summary>
	public static void PlayMusic(string name)
	{
		string path;
		if(bgName == name)
		{
			if(soundPlayer.isPlaying) return;
		}
		else
		{
			path = Sound.path+name;
			soundPlayer.clip = Resources.Load(path) as AudioClip;
			bgName = name;
		}
		if(!openMusic) return;
		soundPlayer.Play();
	}
	public static void Continue()
	{  		
		if(openMusic)
			if(soundPlayer.clip)
				soundPlayer.Play();
	}
	public static void Pause()
	{
		if(soundPlayer.isPlaying)
            soundPlayer.Pause();
	}
	//循环音效
	public static void PlayLooper(byte key)
	{
		string name;
		if(names.TryGetValue(key, out name)) PlayLooper(name);
	}
	/// <summary>
	/// The clip is swapped even while openSound is false, so a later call with the same name can
	/// start it.
	/// </summary>
	public static void PlayLooper(string name)
	{
		string path;
		if(loopName == name)
		{
			if(soundLooper.isPlaying)
                return;
			if(!openSound) return;
            soundLooper.Play();
		}
		else
		{ 
			path = Sound.path+name;
			soundLooper.clip = Resources.Load(path) as AudioClip;
			loopName = name;
			if(!openSound) return;
			soundLooper.Play();
		}
	}
	public static void PauseLooper()
	{
		if(soundLooper.isPlaying)
            soundLooper.Pause();
	}
	//音频加载
	private static AudioClip LoadSound(string name)
	{
		if(!audioClips.TryGetValue(name, out tempAudioClip))
		{
			string path = Sound.path+name;
			tempAudioClip = Resources.Load(path) as AudioClip;
			audioClips.Add(name, tempAudioClip);
		}
		return tempAudioClip;
	}
	private static AudioClip LoadSound(byte key)
	{
		string name;
		if(names.TryGetValue(key, out name))
		{
			return LoadSound(name);
		}
		return null;
	}
	//音频获取空闲控件
	private static AudioSource GetAudioSource()
	{
		foreach(AudioSource source in audioPlayers)
		{
			if(!source.isPlaying)
			{
				return source;
			}
		}
		return null;
	}
	//音频播放控制
	public static void PlaySound(string name)
	{
		PlaySound(name,1);
	}
	public static void PlaySound(string name,float volumeScale)
	{	
		if(!openSound) return;
		LoadSound(name);
		AudioSource source = GetAudioSource();
		if(!source) return;
		source.clip = tempAudioClip;
		source.volume = volumeScale;
		source.Play();
	}
	public static void PlaySound(byte key)
	{
		string name;
		if(names.TryGetValue(key, out name)) PlaySound(name);
	}
	public static void PlaySound(byte key,float vomuleScale)
	{
		string name;
		if(names.TryGetValue(key, out name)) PlaySound(name,vomuleScale);
	}
	public static void SetMusic(bool open)
	{
		openMusic = open;
		if(open) Continue();
		else Pause();
	}
	/// <summary>
	/// Only gates later plays; sources already playing keep going.
	/// </summary>
	public static void SetSound(bool open)
	{
		openSound = open;
	}
	public static void Free()
	{
		audioClips.Clear();
	}
}
