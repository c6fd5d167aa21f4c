/*
 * Builds one AudioSource child per configured sound and music clip under "Sound" and "Music"
 * holder objects, then plays, pauses, stops, mutes and scales them by index or by clip name.
 * Indexes into sounds/musics, soundSrcs/musicSrcs and soundNames/musicNames line up, so a name
 * found by IndexOf is the id the int overloads use, and the -1 of a missed lookup fails every
 * range check. Awake sets the static instance and runs init, which with ExecuteInEditMode also
 * rebuilds the children in the editor. On/off flags gate playback, the last five played sound ids
 * are kept so turning sound off can stop them, and sources from createSoundSource are kept with
 * their base volumes for later volume and mute changes.
 */
using System.Collections.Generic;
using UnityEngine;
using AudioSet = AudioPlayer.AudioSet;
[System.Serializable, ExecuteInEditMode]
public class AudioPlayer : MonoBehaviour
{
    /// <summary>
    /// Cap on lastPlayedSounds; adding a sixth id drops the oldest.
    /// </summary>
    private const int MaxLastSoundCount = 5;
    /// <summary>
    /// Static and rebuilt by each init, so with more than one AudioPlayer the last one initialised
    /// fills these lists.
    /// </summary>
    public static List<string> soundNames;
    public static List<string> musicNames;
    
    public List<AudioSet> sounds;
    public List<AudioSet> musics;
    private AudioSource[] soundSrcs;
    private AudioSource[] musicSrcs;

    /// <summary>
    /// -1 means no current track; the id is also recorded while music is off, so turning music back
    /// on starts it.
    /// </summary>
    private int curMusicId = -1;
    
    private bool soundOn = true;
    private bool musicOn = true;

    private List<int> lastPlayedSounds = new List<int>(); 
    /// <summary>
    /// Parallel to createdVolumes: createdVolumes[i] is the base volume of createdSounds[i];
    /// entries are never removed, so a destroyed source reads as null.
    /// </summary>
    private List<AudioSource> createdSounds = new List<AudioSource>();
    private List<float> createdVolumes = new List<float>();

    public static AudioPlayer instance = null;

    void Awake()
    {
		enabled = false;

        instance = this;

        soundOn = true;
        musicOn = true;

        init();

        if (null != sounds && null == soundSrcs)
        {
            soundSrcs = new AudioSource[sounds.Count];
			Transform srcs = transform.Find("Sound");
			if(null != srcs)
			{
				for (int i = sounds.Count - 1; i >= 0; --i)
				{
					if (null != sounds[i].clip)
					{
						soundSrcs[i] = srcs.Find(sounds[i].clip.name).GetComponent<AudioSource>();
					}
				}
			}
        }
        if (null != musics && null == musicSrcs)
        {
            musicSrcs = new AudioSource[musics.Count];
			Transform srcs = transform.Find("Music");
			if(null != srcs)
			{
				for (int i = musics.Count - 1; i >= 0; --i)
				{
					if (null != musics[i].clip)
					{
						musicSrcs[i] = srcs.Find(musics[i].clip.name).GetComponent<AudioSource>();
					}
				}
			}
        }
    }

    /// <summary>
    /// Removes old holders, then creates fresh "Sound" and "Music" holders with one child source
    /// per clip.
    /// </summary>
    void init()
    {
		Transform t = transform;
		string tName = null;
		for (int i = t.childCount - 1; i >= 0; --i)
		{
			tName = t.GetChild(i).name;
			// Any child whose name merely starts with Sound or Music is removed, so other children
			// named that way go too.
			if (tName.StartsWith("Sound") || tName.StartsWith("Music"))
			{
				// Destroy is deferred until the end of the frame, so the old children stay briefly
				// alongside the new ones; in edit mode only DestroyImmediate may remove them.
				if (Application.isPlaying)
				{
					GameObject.Destroy(t.GetChild(i).gameObject);
				}
				else
				{
					GameObject.DestroyImmediate(t.GetChild(i).gameObject);
				}
			}
		}

        Transform tran = new GameObject("Sound").transform;
        tran.parent = t;
        tran.localEulerAngles = Vector3.zero;
        tran.localPosition = Vector3.zero;
        tran.localScale = Vector3.one;
		Transform newTran = null;
        AudioSource src = null;
        AudioSet s = null;
        if (null != sounds)
        {
            soundSrcs = new AudioSource[sounds.Count];
            // The loop runs backwards but writes slot i, so ids keep list order; an entry without
            // a clip leaves a null slot.
            for (int i = sounds.Count - 1; i >= 0; --i)
            {
                s = sounds[i];
                if (null != s.clip)
                {
                    // The child takes its clip's name, which the name-based lookup in Awake relies
                    // on.
                    newTran = new GameObject(s.clip.name).transform;
                    newTran.parent = tran;
                    newTran.localEulerAngles = Vector3.zero;
                    newTran.localPosition = Vector3.zero;
                    newTran.localScale = Vector3.zero;
                    src = newTran.gameObject.AddComponent<AudioSource>();
                    src.clip = s.clip;
                    // This AudioSet volume is the base that setSoundVolume and setMusicVolume
                    // later multiply by a global factor.
                    src.volume = (s.volume);
                    src.pitch = (s.pitch);
                    src.playOnAwake = false;
                    src.loop = s.loop;
                    src.rolloffMode = s.mode;
                    soundSrcs[i] = src;
                }
            }
        }

        tran = new GameObject("Music").transform;
        tran.parent = t;
        tran.localEulerAngles = Vector3.zero;
        tran.localPosition = Vector3.zero;
        tran.localScale = Vector3.one;
        if (null != musics)
        {
            musicSrcs = new AudioSource[musics.Count];
            for (int i = musics.Count - 1; i >= 0; --i)
            {
                s = musics[i];
                if (null != s.clip)
                {
                    newTran = new GameObject(s.clip.name).transform;
                    newTran.parent = tran;
                    newTran.localEulerAngles = Vector3.zero;
                    newTran.localPosition = Vector3.zero;
                    newTran.localScale = Vector3.zero;
                    src = newTran.gameObject.AddComponent<AudioSource>();
                    src.clip = s.clip;
                    src.volume = (s.volume);
                    src.pitch = (s.pitch);
                    src.playOnAwake = false;
                    src.loop = s.loop;
                    src.rolloffMode = s.mode;
                    musicSrcs[i] = src;
                }
            }
        }

        // An entry with no clip keeps its place with a null name, so a name's index is its source id.
        soundNames = new List<string>();
        musicNames = new List<string>();
        // If either list is null, both name lists stay empty, so every name lookup returns -1 and
        // the string overloads do nothing.
        if (null == sounds || null == musics)
        {
            return;
        }
        int count = sounds.Count;
        for (int i = 0; i < count; ++i)
        {
            soundNames.Add(null != sounds[i].clip ? sounds[i].clip.name : null);
        }
        count = musics.Count;
        for (int i = 0; i < count; ++i)
        {
            musicNames.Add(null != musics[i].clip ? musics[i].clip.name : null);
        }
    }

    public void playSound(int soundId)
    {
        if (!soundOn)
        {
            return;
        }
		AudioSource s = null;
        if (soundId >= 0 && soundId < soundSrcs.Length)
        {
            if (null != (s = soundSrcs[soundId]))
            {
                // With ids [1,2,3,4,5] recorded, playing 6 leaves [2,3,4,5,6]; the same id can
                // appear more than once.
                if (lastPlayedSounds.Count + 1 > MaxLastSoundCount)
                {
                    lastPlayedSounds.RemoveAt(0);
                }
                lastPlayedSounds.Add(soundId);
                // A one-shot sound already playing restarts from the beginning; a looping one is
                // left running.
                if (s.isPlaying)
                {
                    if (!s.loop)
                    {
                        s.Stop();
                        s.Play();
                    } 
                }
                else
                {
                    s.Play();
                }
            }
        }
    }

    public void playSound(string soundName)
    {
        if (!soundOn)
        {
            return;
        }
        playSound(soundNames.IndexOf(soundName));
    }

    public void playMusic(int musicId)
    {
        // While music is off only the id is recorded, so updateMusicState(true) or resumeMusic can
        // start it later.
        if (!musicOn)
        {
            if (musicId >= 0)
            {
                curMusicId = musicId;
            }
            return;
        }
		AudioSource s = null;
        if (musicId >= 0 && musicId < musicSrcs.Length)
        {
            // The previous track is stopped before switching; asking for the current id just
            // resumes it if paused or stopped, without restarting it.
            if (curMusicId >= 0 && curMusicId < musicSrcs.Length)
            {
                if (null != (s = musicSrcs[curMusicId]))
                {
                    if (curMusicId == musicId)
                    {
                        if (!s.isPlaying)
                        {
                            s.Play();
                        }
                        return;
                    }
                    s.Stop();
                }
            }
            if (null != (s = musicSrcs[musicId]))
            {
                s.Play();
            }
            // The id is recorded even when the new slot has no source.
            curMusicId = musicId;
        }
    }

    public void playMusic(string musicName)
    {
        if (!musicOn)
        {
            int i = -1;
            if (0 <= (i = musicNames.IndexOf(musicName)))
            {
                curMusicId = i;
            }
            return;
        }
        playMusic(musicNames.IndexOf(musicName));
    }

    public void pauseMusic(int musicId)
    {
        AudioSource s = null;
        if (musicId >= 0 && musicId < musicSrcs.Length)
        {
            if (null != (s = musicSrcs[musicId]))
            {
                // Pause keeps the playback position, so a later Play continues from it.
                s.Pause();
            }
        }
    }

    public void pauseMusic(string musicName)
    {
        pauseMusic(musicNames.IndexOf(musicName));
    }

    public void pauseMusic()
    {
        if (curMusicId >= 0)
        {
            pauseMusic(curMusicId);
        }
    }

    /// <summary>
    /// Goes through playMusic, so with music off it only re-records the id, and with music on the
    /// same id makes Play continue a paused source.
    /// </summary>
    public void resumeMusic()
    {
        if (curMusicId >= 0)
        {
            playMusic(curMusicId);
        }
    }

    public void stopMusic(int musicId)
    {
        AudioSource s = null;
        if (musicId >= 0 && musicId < musicSrcs.Length)
        {
            if (null != (s = musicSrcs[musicId]))
            {
                s.Stop();
            }
        }
    }

    public void stopMusic(string musicName)
    {
        stopMusic(musicNames.IndexOf(musicName));
    }

    public void stopSound(int soundId)
    {
        AudioSource s = null;
        if (soundId >= 0 && soundId < soundSrcs.Length)
        {
            if (null != (s = soundSrcs[soundId]))
            {
                s.Stop();
            }
        }
    }

    public void stopSound(string soundName)
    {
        stopSound(soundNames.IndexOf(soundName));
    }

    public void destroyMusic(int musicId)
    {
        AudioSource s = null;
        if (musicId >= 0 && musicId < musicSrcs.Length)
        {
            if (null != (s = musicSrcs[musicId]))
            {
                if (s.isPlaying)
                {
                    s.Stop();
                    // The current id is cleared only when the track was playing; a paused current
                    // track keeps its id, now pointing at a null slot.
                    curMusicId = -1;
                }
                musicSrcs[musicId] = null;
                // Clearing the clip makes the next init skip this entry, so it stays gone after a
                // rebuild; the names list keeps its name until then.
                musics[musicId].clip = null;
				GameObject.Destroy(s.gameObject);
            }
        }
    }

    public void destroyMusic(string musicName)
    {
        destroyMusic(musicNames.IndexOf(musicName));
    }

    public void destroySound(int soundId)
    {
        AudioSource s = null;
        if (soundId >= 0 && soundId < soundSrcs.Length)
        {
            if (null != (s = soundSrcs[soundId]))
            {
                if (s.isPlaying)
                {
                    s.Stop();
                }
                soundSrcs[soundId] = null;
                sounds[soundId].clip = null;
				GameObject.Destroy(s.gameObject);
            }
        }
    }

    public void destroySound(string soundName)
    {
        destroySound(soundNames.IndexOf(soundName));
    }

    /// <summary>
    /// Each source gets its base volume times the factor, e.g. base 0.5 with factor 0.4 gives 0.2;
    /// the base is read fresh each call, so repeated calls do not compound.
    /// </summary>
    public void setSoundVolume(float volume)
    {
        AudioSource s = null;
        for (int i = soundSrcs.Length - 1; i >= 0; --i)
        {
            s = soundSrcs[i];
            if (null != s)
            {
                s.volume = sounds[i].volume * volume;
            }
        }
        for (int i = createdSounds.Count - 1; i >= 0; --i)
        {
            s = createdSounds[i];
            if (null != s)
            {
                // The global volume scales each created source's own volume.
                s.volume = createdVolumes[i] * volume;
            }
        }
    }

    public void setMusicVolume(float volume)
    {
        AudioSource s = null;
        for (int i = musicSrcs.Length - 1; i >= 0; --i)
        {
            s = musicSrcs[i];
            if (null != s)
            {
                s.volume = musics[i].volume * volume;
            }
        }
    }

    public void updateAudioState(bool turnOn)
    {
        updateSoundState(turnOn);
        updateMusicState(turnOn);
    }

    /// <summary>
    /// Turning sound off stops the recently played sounds outright, then mutes every source.
    /// </summary>
    public void updateSoundState(bool turnOn)
    {
        soundOn = turnOn;
        if (!turnOn)
        {
            stopLastSounds();
        }
        // Sounds older than the last five, such as a loop, and created sources are muted while
        // sound is off, and heard again when it is back on.
        for (int i = soundSrcs.Length - 1; i >= 0; --i)
        {
            if (null != soundSrcs[i])
            {
                soundSrcs[i].mute = !turnOn;
            }
        }
        for (int i = createdSounds.Count - 1; i >= 0; --i)
        {
            if (null != createdSounds[i])
            {
                createdSounds[i].mute = !turnOn;
            }
        }
    }

    public void updateMusicState(bool turnOn)
    {
        // The flag is set first so the playMusic call passes its own musicOn check; with
        // curMusicId -1 both branches do nothing.
        musicOn = turnOn;
        if (turnOn)
        {
            playMusic(curMusicId);
        }
        else
        {
            pauseMusic(curMusicId);
        }
    }

    public void stopLastSounds()
    {
        for (int i = lastPlayedSounds.Count - 1; i >= 0; --i)
        {
            stopSound(lastPlayedSounds[i]);
        }
        lastPlayedSounds.Clear();
    }

    /// <summary>
    /// A volume of 0 or less means the global volume alone is used: 0.5 with 0.8 gives 0.4, while 0
    /// with 0.8 gives 0.8. The source is not recorded in lastPlayedSounds or createdSounds.
    /// </summary>
    public void playSound(AudioSource sound, float volume, float globalVol)
    {
        if (soundOn)
        {
            if (volume > 0)
            {
                volume *= globalVol;
            }
            else
            {
                volume = globalVol;
            }
            sound.volume = (volume);
            sound.Play();
        }
    }

    /// <summary>
    /// soundClip must not be null, since its name is read first. The source is fully 3D, placed at
    /// the parent's pose, and stored with its unscaled volume so setSoundVolume can rescale it.
    /// </summary>
    public AudioSource createSoundSource(Transform parent, float minDistance, float volume, float globalVol, AudioClip soundClip, bool loop, bool playNow)
    {
        GameObject go = new GameObject(soundClip.name);
        if (null != parent)
        {
            go.transform.position = parent.position;
            go.transform.rotation = parent.rotation;
            go.transform.parent = parent;
        }
        AudioSource s = go.AddComponent<AudioSource>();
        s.minDistance = minDistance;
        s.volume = (globalVol * volume);
        s.clip = soundClip;
        s.loop = loop;
        s.spatialBlend = 1f;
        s.pitch = 1f;
        if (playNow)
        {
            s.Play();
        }

        createdSounds.Add(s);
        createdVolumes.Add(volume);
        return s;
    }

    /// <summary>
    /// Inspector-editable settings for one clip; volume is the base that global volume factors
    /// multiply.
    /// </summary>
    [System.Serializable]
    public sealed class AudioSet
    {
        public AudioClip clip;
        public bool loop = false;
        public float volume = 1.0f;
        public float pitch = 1.0f;
        public AudioRolloffMode mode = AudioRolloffMode.Linear;
    }
}
