/*
 * Plays clips by index through per-id child AudioSources, created on the first Play and reused
 * after. The paused list records sources paused while they were playing. Setting SoundOff to true
 * pauses them, and setting it to false resumes exactly those. Play, Stop and Remove drop a source
 * from that list so that a later resume does not restart it. Ids in autoPlayList start looping at
 * Start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// One IceSoundManager channel: clips by id (the index in clips), one AudioSource child per played id.
public class IceAudio : MonoBehaviour
{
	public List<AudioClip> clips = new List<AudioClip>();
	// Ids played, looping, when the channel starts.
	public int[] autoPlayList = new int[0];
	public bool _SoundOff = false;

	private readonly Dictionary<int, AudioSource> sources = new Dictionary<int, AudioSource>();
	private readonly List<AudioSource> paused = new List<AudioSource>();

	public bool SoundOff
	{
		get { return _SoundOff; }
		set
		{
			_SoundOff = value;
			if (value) {
				PauseAll();
			} else {
				Resume();
			}
		}
	}

	void Start()
	{
		foreach (int id in autoPlayList) {
			Play(id, true, 1f, 1f, AudioRolloffMode.Linear, 0);
		}
	}

	public AudioSource GetAudioSource(int id, bool create)
	{
		AudioSource source;
		sources.TryGetValue(id, out source);
		// TryGetValue leaves source null for an unknown id, and a destroyed source also compares
		// equal to null. Either way the source is rebuilt here when create is set.
		if (source == null && create) {
			GameObject go = new GameObject(id.ToString());
			go.transform.parent = transform;
			go.transform.localPosition = Vector3.zero;
			source = go.AddComponent<AudioSource>();
			source.playOnAwake = false;
			// An id outside clips throws here, before the source is stored in sources.
			source.clip = clips[id];
			sources[id] = source;
		}
		return source;
	}

	// While the channel is sound-off the source is set up but not played.
	public AudioSource Play(int id, bool loop, float volume, float pitch, AudioRolloffMode mode, float delay)
	{
		AudioSource source = GetAudioSource(id, true);
		paused.Remove(source);
		source.loop = loop;
		source.volume = volume;
		source.pitch = pitch;
		source.rolloffMode = mode;
		// While sound is off nothing starts, and the source is not in paused, so turning sound on
		// later does not play it.
		if (!_SoundOff) {
			if (delay > 0) {
				StartCoroutine(PlayLater(source, delay));
			} else {
				source.Play();
			}
		}
		return source;
	}

	IEnumerator PlayLater(AudioSource source, float delay)
	{
		yield return new WaitForSeconds(delay);
		// This is checked again after the wait, since Remove or ClearAll may have destroyed the
		// source, or sound may have been switched off meanwhile.
		if (source != null && !_SoundOff) {
			source.Play();
		}
	}

	public void PlaySoundAtPoint(int id, Vector3 position, float volume)
	{
		AudioSource source = Play(id, false, volume, 1f, AudioRolloffMode.Linear, 0);
		// This moves the shared per-id source, so overlapping calls for one id relocate and
		// restart the same source.
		source.transform.position = position;
	}

	public void Stop(int id)
	{
		AudioSource source = GetAudioSource(id, false);
		if (source != null) {
			paused.Remove(source);
			source.Stop();
		}
	}

	public void Pause(int id)
	{
		AudioSource source = GetAudioSource(id, false);
		if (source != null) {
			Pause(source);
		}
	}

	private void Pause(AudioSource source)
	{
		// Only playing sources are recorded, so Resume never starts a stopped one, and a second
		// pause adds no duplicate.
		if (source.isPlaying) {
			source.Pause();
			paused.Add(source);
		}
	}

	public void Remove(int id)
	{
		AudioSource source = GetAudioSource(id, false);
		if (source != null) {
			paused.Remove(source);
			Destroy(source.gameObject);
		}
		// The id is removed from the dictionary even when no source exists.
		sources.Remove(id);
	}

	public void Mute(int id, bool value)
	{
		AudioSource source = GetAudioSource(id, false);
		if (source != null) {
			source.mute = value;
		}
	}

	public void StopAll()
	{
		paused.Clear();
		foreach (AudioSource source in sources.Values) {
			source.Stop();
		}
	}

	public void PauseAll()
	{
		foreach (AudioSource source in sources.Values) {
			Pause(source);
		}
	}

	public void MuteAll(bool value)
	{
		foreach (AudioSource source in sources.Values) {
			source.mute = value;
		}
	}

	// Sets every source's volume and plays again those that were paused.
	public void ResumeAll(float volume)
	{
		SetVolumeAll(volume);
		Resume();
	}

	private void Resume()
	{
		foreach (AudioSource source in paused) {
			source.Play();
		}
		paused.Clear();
	}

	public void ClearAll()
	{
		foreach (AudioSource source in sources.Values) {
			Destroy(source.gameObject);
		}
		sources.Clear();
		paused.Clear();
	}

	public void SetVolume(int id, float volume)
	{
		AudioSource source = GetAudioSource(id, false);
		if (source != null) {
			source.volume = volume;
		}
	}

	public float GetVolume(int id)
	{
		AudioSource source = GetAudioSource(id, false);
		// An id with no source reports a volume of 1.
		return source != null ? source.volume : 1f;
	}

	public void SetVolumeAll(float volume)
	{
		foreach (AudioSource source in sources.Values) {
			source.volume = volume;
		}
	}
}
