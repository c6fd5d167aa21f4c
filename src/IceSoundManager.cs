/*
 * Routes audio calls by channel name to IceAudio players on child objects named
 * "[AudioPlayer:<channel>]". Players are looked up first in a cache and then among the children by
 * that name. Channel volumes live in a dictionary clamped to 0–1. OnEnable destroys players whose
 * channel is no longer listed and ensures one player exists for each listed channel. Update then
 * runs a single pass that pauses or resumes every player by its _SoundOff flag, drops destroyed
 * ones, and disables the component. Most other methods look a player up without creating it, and
 * they do nothing when the channel is null, empty or has no player.
 */
using UnityEngine;
using System.Collections.Generic;


[RequireComponent(typeof(AudioListener))]
[AddComponentMenu("NorvaDex/Audio/IceSoundManager")]
[ExecuteInEditMode]
public class IceSoundManager : MonoBehaviour {
        
        /// <summary>
        /// ClearUnusePlayers recognises players by this prefix and takes everything after it,
        /// except the final character, as the channel.
        /// </summary>
        private const string PATTERN_START="[AudioPlayer:";
        private const string PATTERN_NAME="[AudioPlayer:{0}]";
        /// <summary>
        /// 频道音量字典
        /// </summary>
	private readonly Dictionary<string,float> volumes=new Dictionary<string,float>();
        
	/// <summary>
	/// 当前所有频道
	/// </summary>
	private readonly Dictionary<string,IceAudio> audioPlayers=new Dictionary<string,IceAudio>(); 
	/// <summary>
	/// 指定的频道
	/// </summary>
	public List<string> channels = new List<string>();
	
	void OnEnable(){
		InitAudioPlayers();
	}
	
	void Update(){
		// Dead keys are gathered and removed after the loop because a dictionary cannot be changed
		// while it is being enumerated.
		var notExistingPlayer = new List<string>();
		IceAudio player=null;
		foreach(var o in audioPlayers){
			player=o.Value;
			if(player==null){
				notExistingPlayer.Add(o.Key);
			}else{
			    if(player._SoundOff){
				    player.PauseAll();
			    }else{
				    player.ResumeAll(GetChannelVolume(o.Key));
			    }
			}
		}
		if(notExistingPlayer.Count>0){
			foreach(string key in notExistingPlayer){
				audioPlayers.Remove(key);
			}
		}
        
		// Disabling limits this to one pass per enable, and enabling again runs OnEnable and a new
		// pass.
		enabled=false;
	}
	/// <summary>
	/// 根据当前指定channels，初始化频道
	/// </summary>
	public void InitAudioPlayers(){
            IceAudio player=null;
            // Stale children are removed before new players are created.
            this.ClearUnusePlayers();
            foreach(string o in channels){
                    if(string.IsNullOrEmpty(o)){continue;}
		    // On a miss, GetAudioPlayer with autoCreate reuses an existing child of that name or
		    // builds a new one.
		    audioPlayers.TryGetValue(o, out player);
		    if(player == null){
			    audioPlayers[o] = GetAudioPlayer(o,true);
		    }
            }
	}
        /// <summary>
        /// 清理掉无用频道
        /// </summary>
        public void ClearUnusePlayers(){
            string name=null;
            string channel=null;
            int nameLength=0;
            foreach(IceAudio audioPlayer in transform.GetComponentsInChildren<IceAudio>()){
                name=audioPlayer.name;
                if(name.StartsWith(PATTERN_START)){
                    nameLength=name.Length;
                    // For "[AudioPlayer:bgm]", the prefix is 13 characters and the name is 17, so
                    // Substring(13, 3) gives "bgm".
                    channel=name.Substring(PATTERN_START.Length,nameLength-PATTERN_START.Length-1);
                    if(!channels.Contains(channel)){
                        if(audioPlayers.ContainsKey(channel)){
                            audioPlayers.Remove(channel);
                        }
                        GameObject.Destroy(audioPlayer.gameObject);
                    }
                }
            }
        }
        /// <summary>
	/// 删除指定的音频记录
	/// </summary>
	/// <param name="name">音频Id</param>
	public virtual void Remove(string channel,int name){
		// Like the methods that follow, this never creates a player, so a call on a channel with
		// no player does nothing.
		IceAudio player=GetAudioPlayer(channel);
		if(player!=null){
			player.Remove(name);
		}
	}
	/// <summary>
	/// 停止播放制定的音频
	/// </summary>
	/// <param name="name">音频Id</param>
	public virtual void Stop(string channel, int name){
		IceAudio player=GetAudioPlayer(channel);
		if(player!=null){
			player.Stop(name);
		}
	}
	/// <summary>
	/// 暂停指定音频
	/// </summary>
	/// <param name="name">音频Id</param>
	public virtual void Pause(string channel,int name){
		IceAudio player=GetAudioPlayer(channel);
		if(player!=null){
			player.Pause(name);
		}
	}
	/// <summary>
	/// 静音指定音频
	/// </summary>
	/// <param name="name">音频Id</param>
	public virtual void Mute(string channel,int name, bool value){
		IceAudio player=GetAudioPlayer(channel);
		if(player!=null){
			player.Mute(name,value);
		}
	}

	/// <summary>
	/// 停止播放所有音频
	/// </summary>
	public virtual void StopAll(string channel){
		IceAudio player=GetAudioPlayer(channel);
		if(player!=null){
			player.StopAll();
		}
	}
	/// <summary>
	/// 暂停所有音频
	/// </summary>
	public virtual void PauseAll(string channel){
		IceAudio player=GetAudioPlayer(channel);
		if(player!=null){
			player.PauseAll();
		}
	}
	/// <summary>
	/// 静音所有音频
	/// </summary>
	public virtual void MuteAll(string channel,bool value=true){
		IceAudio player=GetAudioPlayer(channel);
		if(player!=null){
			player.MuteAll(value);
		}
	}
	/// <summary>
	/// 恢复播放所有音频
	/// </summary>
	public virtual void ResumeAll(string channel, float volume=-1f){
		IceAudio player=GetAudioPlayer(channel);
		if(player!=null){
			// A negative volume means the stored channel volume, or 1 when none is stored.
			player.ResumeAll(volume <0 ? GetChannelVolume(channel):volume);
		}
	}
	/// <summary>
	/// 清除所有音频记录
	/// </summary>
	public virtual void ClearAll(string channel){
		IceAudio player=GetAudioPlayer(channel);
		if(player!=null){
			player.ClearAll();
		}
	}
	/// <summary>
	/// 播放音频
	/// </summary>
	/// <param name="name">音频名称</param>
	/// <param name="loop">是否循环</param>
	/// <param name="delayTime">延时播放时间</param>
	/// <returns>成功 AudioSource,失败:null</returns>
	public virtual AudioSource Play(string channel,int name,bool loop=false,float volume=-1f,float pitch=1f,AudioRolloffMode mode=AudioRolloffMode.Linear,float delayTime=0){
		IceAudio player=GetAudioPlayer(channel);
		if(player!=null){
			// With volume -1 and a channel volume of 0.5, playback starts at 0.5. Without a player
			// the result is null.
			return player.Play(name,loop,volume <0 ? GetChannelVolume(channel):volume,pitch,mode,delayTime);	
		}else{
			return null;
		}
	}
	/// <summary>
	/// 在指定位置播放3D音频
	/// </summary>
	/// <param name="name">音频Id</param>
	/// <param name="position">3D坐标</param>
	/// <param name="volume">最大音量</param>
	public virtual void PlaySoundAtPoint(string channel,int name, Vector3 position, float volume){
		IceAudio player=GetAudioPlayer(channel);
		if(player!=null){
			player.PlaySoundAtPoint(name,position,volume);	
		}
	}
	/// <summary>
	/// 设置指定音频的音量
	/// </summary>
	/// <param name="name">音频Id</param>
	/// <param name="volume">音量大小</param>
	public void SetVolume(string channel,int name, float volume){
		IceAudio player = GetAudioPlayer(channel);
		if(player != null){
			// Negative values become 0, and nothing above 1 is clamped here.
			player.SetVolume(name, volume<0?0:volume);
		}
	}
    /// <summary>
    /// 获取声音音量
    /// </summary>
    public float GetVolume(int name, string channel = null, float defaultVolume = 1.0f)
    {
        // The channel defaults to null, which finds no player, so omitting it always returns
        // defaultVolume.
        IceAudio player = GetAudioPlayer(channel);
        if (player != null)
        {
            return player.GetVolume(name);
        }
        return defaultVolume;
    }
	/// <summary>
	/// 设置指定频道的音量
	/// </summary>
	/// <param name="channel">频道</param>
	/// <param name="volume">音量大小</param>
	public void SetChannelVolume(string channel,float volume){
		// For example, 1.5 is stored as 1 and -0.2 as 0. The value is kept even when the channel
		// has no player yet, so later Play and ResumeAll calls use it.
		volumes[channel]= volume <0 ? 0:(volume >1 ? 1:volume);
		IceAudio player = GetAudioPlayer(channel);
		if(player != null){
			player.SetVolumeAll(volumes[channel]);
		}
	}
	/// <summary>
	/// 获取指定频道的音量
	/// </summary>
	/// <param name="channel">频道</param>
	/// <param name="defaultVolume">默认音量</param>
	/// <returns>音量大小</returns>
	public float GetChannelVolume(string channel,float defaultVolume=1){
		if(volumes.ContainsKey(channel)){
			return volumes[channel];
		}
		return defaultVolume;
	}
        /// <summary>
	/// 获取指定频道静音开关
	/// </summary>
	/// <param name="channel">频道</param>
	/// <param name="defaultValue">静音开关</param>
	public bool GetChannelSoundOff(string channel, bool defaultValue=false){
		IceAudio player = GetAudioPlayer(channel);
		if(player != null){
			return player._SoundOff;
		}
		return defaultValue;
	}
        /// <summary>
	/// 设置指定频道静音开关
	/// </summary>
	/// <param name="channel">频道</param>
	/// <param name="value">静音开关</param>
	public void SetChannelSoundOff(string channel,bool value,bool autoPlay=true){
		IceAudio player = GetAudioPlayer(channel);
		if(player != null){
			if(autoPlay){
                            player.SoundOff=value;
                        }else{// 无痕修改
                            // Writes the field directly and skips what the SoundOff property does; only
                            // turning sound back on resumes, at the channel volume.
                            player._SoundOff=value;
                            if(!value){
                                player.ResumeAll(GetChannelVolume(channel));
                            }
                        }
		}
	}
        /// <summary>
	/// 获取指定频道，指定音频的AudioSource
	/// 一般用于监听指定音频结束，以驱动一些业务
	/// (为提效此方法没有调用IceAudio中的方法，自定名称编辑器中显示可能会出错)
	/// </summary>
	/// <param name="name">音频Id</param>
	/// <param name="channel">指定频道</param>
	/// <returns>AudioSource</returns>
	public AudioSource GetAudioSource(int name,string channel){
            // GetAudioPlayer returns null for a null or empty channel, so this branch yields null.
            if(string.IsNullOrEmpty(channel)){
            	IceAudio player=GetAudioPlayer(channel);
            	return player!=null ? player.GetAudioSource(name,false) : null;
            }else{
		    // The path looks like "[AudioPlayer:bgm]/12". Transform.Find returns null for a
		    // missing child, and the GetComponent call on that result then throws.
		    return this.transform.Find(string.Format(PATTERN_NAME+"/{1}",channel,name)).GetComponent<AudioSource>();
		}
	}
	/// <summary>
	/// 查看指定频道的自动播放列表
	/// </summary>
	public int[] GetChannelAutoPlayList(string channel){
		IceAudio player = GetAudioPlayer(channel);
		if(player != null){
			return player.autoPlayList;
		}
		return null;
	}
	/// <summary>
	/// 根据指定频道获取音频播放器
	/// </summary>
	/// <returns>音频播放器</returns>
	public IceAudio GetAudioPlayer(string channel, bool autoCreate=false){
		if(string.IsNullOrEmpty(channel)){
			return null;
		}
		IceAudio player;
        string name=string.Format(PATTERN_NAME,channel);
		audioPlayers.TryGetValue(channel, out player);
		// A cache miss, or a destroyed cached player, leads to a search for the child by name.
		if(player == null){
			Transform playerTrans = transform.Find(name);
			if(playerTrans == null){
				if(autoCreate){
					GameObject newPlayer=new GameObject(name);
					newPlayer.SetActiveRecursively(true);
					// Parenting under this object lets later Find calls and ClearUnusePlayers see
					// the new player.
					newPlayer.transform.parent=this.transform;
					player = newPlayer.AddComponent<IceAudio>();
				}
			}else{
				player = playerTrans.GetComponent<IceAudio>();
			}
			// A null result is cached too, and the null check above makes the next call search
			// again.
			audioPlayers[channel] = player;
		}
		return player;
	}
}
