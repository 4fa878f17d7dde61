using UnityEngine;

[AddComponentMenu("Scripts/SoundManager")]
public class SoundManager : MonoBehaviour
{
	public static SoundManager instance;

	public AudioSource _bgmAudioObj;
	public AudioSource[] _audioObjs;
	public AudioClip[] _bgmArray;
	public AudioClip[] _specialBGMArray;
	public AudioClip[] _soundArray;
	
	protected float _bgmChangeTime;
	protected bool _isBGMStopped = true;
	
	#region --------------- Public Functions

	public void StopBGM()
	{
		_bgmAudioObj.Stop();
		_isBGMStopped = true;
	}
	
	public void PlayNextBGM()
{
		if (!Option.instance.soundON)
		{
			return;
		}

		if (_bgmArray.Length == 0)
		{
			return;
		}
		
		// The index is a random 0..99 taken modulo the count, so tracks are not quite evenly
		// weighted when 100 is not a multiple of the count.
		int k = (int)(UnityEngine.Random.value * 100.0f);
		int bgmIndex = k % _bgmArray.Length;
		_bgmAudioObj.clip = _bgmArray[bgmIndex];
		_bgmAudioObj.Play();
		_isBGMStopped = false;
		// Update starts another random track once this clip's length has passed in real time.
		_bgmChangeTime = Time.realtimeSinceStartup + _bgmAudioObj.clip.length;
	}

	public void PlaySpecialBGM(int index)
	{
		if (!Option.instance.soundON)
		{
			return;
		}
		// An index past the end is ignored; negative indices are not checked.
		if (index < _specialBGMArray.Length)
		{
			_bgmAudioObj.clip = _specialBGMArray[index];
			_bgmAudioObj.Play();
			_isBGMStopped = false;
			_bgmChangeTime = Time.realtimeSinceStartup + _bgmAudioObj.clip.length;
		}
	}

	public void PlaySound(int audioIndex, int soundIndex)
	{
		PlaySound1(audioIndex, soundIndex, false);
	}

	public void PlaySound1(int audioIndex, int soundIndex, bool bLoop)
	{
		if (!Option.instance.soundON)
		{
			return;
		}

		// Indices past the end are ignored; negative indices are not checked.
		if (audioIndex < _audioObjs.Length && soundIndex < _soundArray.Length)
		{
			AudioSource audioObj = _audioObjs[audioIndex];
			audioObj.clip = _soundArray[soundIndex];
			audioObj.loop = bLoop;
			audioObj.Play();
		}
	}

	public void StopSound(int audioIndex)
	{
		if (audioIndex < _audioObjs.Length)
		{
			AudioSource audioObj = _audioObjs[audioIndex];
			audioObj.Stop();
		}
	}

	public void SetAudioVolume(int audioIndex, float vol)
	{
		if (audioIndex < _audioObjs.Length)
		{
			AudioSource audioObj = _audioObjs[audioIndex];
			audioObj.volume = vol;
		}
	}

	#endregion

	#region ---------- Mono Functions

	void Awake()
	{
		instance = this;
	}
	
	// Use this for initialization
	void Start ()
	{
		PlayNextBGM();
	}

	void Update()
	{
		// After StopBGM no new track starts until PlayNextBGM is called again.
		if (!_isBGMStopped && Time.realtimeSinceStartup > _bgmChangeTime)
		{
			PlayNextBGM();
		}
	}
	#endregion
}
