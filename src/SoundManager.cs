using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Plays the game's sounds. Effects play on pooled AudioSources, music on one looping source.
/// Clips load from Resources "Sound/<name>". The starting volumes follow the on/off settings the
/// setting page saves.
/// </summary>
public class SoundManager : Singleton<SoundManager>
{
	private const float kBgmFadeOutTime = 0.5f;

	private AudioSource _bgmSource;
	private List<AudioSource> _effectSources = new List<AudioSource>();
	private Dictionary<string, AudioClip> _clips = new Dictionary<string, AudioClip>();
	private string _bgmName = string.Empty;
	private Coroutine _fadeOut;

	private float _soundVolume = 1f;
	private float _bgmVolume = 1f;

	public float soundVolume
	{
		get { return _soundVolume; }
		set
		{
			_soundVolume = value;
			foreach (AudioSource source in _effectSources)
			{
				source.volume = _soundVolume;
			}
		}
	}

	public float bgmVolume
	{
		get { return _bgmVolume; }
		set
		{
			_bgmVolume = value;
			if (_fadeOut == null)
			{
				BgmSource.volume = _bgmVolume;
			}
		}
	}

	void Awake()
	{
		_soundVolume = PlayerPrefs.GetInt("setting_sound_effect_on", 1) == 0 ? 0f : 1f;
		_bgmVolume = PlayerPrefs.GetInt("setting_bgm_on", 1) == 0 ? 0f : 1f;
	}

	/// <summary>
	/// Plays the named effect once and returns the source playing it, which the caller may loop
	/// and stop.
	/// </summary>
	public AudioSource PlaySoundEffect(string name)
	{
		AudioSource source = null;
		foreach (AudioSource effectSource in _effectSources)
		{
			if (!effectSource.isPlaying)
			{
				source = effectSource;
				break;
			}
		}
		if (source == null)
		{
			source = gameObject.AddComponent<AudioSource>();
			_effectSources.Add(source);
		}

		source.clip = GetClip(name);
		source.loop = false;
		source.volume = _soundVolume;
		source.Play();
		return source;
	}

	/// <summary>
	/// Plays the named music. Music that is already playing goes on without restarting.
	/// </summary>
	public void PlayBGM(string name, bool loop = true)
	{
		if (_fadeOut != null)
		{
			StopCoroutine(_fadeOut);
			_fadeOut = null;
		}

		AudioSource source = BgmSource;
		source.loop = loop;
		source.volume = _bgmVolume;
		if (_bgmName == name && source.isPlaying)
		{
			return;
		}

		_bgmName = name;
		source.clip = GetClip(name);
		source.Play();
	}

	/// <summary>
	/// Stops the music, fading it out first unless fadeOut is false.
	/// </summary>
	public void StopBGM(bool fadeOut = true)
	{
		if (_fadeOut != null)
		{
			StopCoroutine(_fadeOut);
			_fadeOut = null;
		}

		if (fadeOut && BgmSource.isPlaying && gameObject.activeInHierarchy)
		{
			_fadeOut = StartCoroutine(FadeOutBGM());
		}
		else
		{
			StopBgmSource();
		}
	}

	private IEnumerator FadeOutBGM()
	{
		float startVolume = BgmSource.volume;
		float time = 0f;
		while (time < kBgmFadeOutTime)
		{
			time += Time.unscaledDeltaTime;
			BgmSource.volume = Mathf.Lerp(startVolume, 0f, time / kBgmFadeOutTime);
			yield return null;
		}
		_fadeOut = null;
		StopBgmSource();
	}

	private void StopBgmSource()
	{
		BgmSource.Stop();
		BgmSource.volume = _bgmVolume;
		_bgmName = string.Empty;
	}

	private AudioSource BgmSource
	{
		get
		{
			if (_bgmSource == null)
			{
				_bgmSource = gameObject.AddComponent<AudioSource>();
			}
			return _bgmSource;
		}
	}

	private AudioClip GetClip(string name)
	{
		AudioClip clip;
		if (!_clips.TryGetValue(name, out clip) || clip == null)
		{
			clip = Resources.Load<AudioClip>("Sound/" + name);
			_clips[name] = clip;
		}
		return clip;
	}
}
