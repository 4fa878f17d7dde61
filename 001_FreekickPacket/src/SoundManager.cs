/*
 * Shared sound player: Awake stores the instance, Start begins a random background track, and
 * Update starts another once the current clip's length has passed, unless StopBGM was called.
 * Special tracks set the same timer, so a random regular track follows them. Effects are played by
 * picking an AudioSource channel and a clip by index. All play calls do nothing while
 * Option.instance.soundON is false.
 */
using UnityEngine;

[AddComponentMenu("Scripts/SoundManager")]
public class SoundManager : MonoBehaviour
{
	public static SoundManager instance;

	// Indices the code names: channels into _audioObjs and clips into _soundArray (channel 2 and
	// clip 8, the score count, are passed as numbers). BEGIN..END ranges are inclusive.
	public enum SET1
	{
		AUDIO = 0, VOICE = 1, AUDIO_ATHLETE_HIT_BODY = 3, AUDIO_KICK_VOICE = 4, AUDIO_BONCE = 5, AUDIO_COLLIDE_OBJECT = 6,
		GOAL_SUCCESS = 0, AUDIO_KICK_BEGIN = 1, AUDIO_KICK_END = 2, GOAL_FAILURE_03 = 5, GROUND_BOUNCE_BEGIN = 6, GROUND_BOUNCE_END = 7,
		COLLIDE_OBJ_BEGIN = 9, COLLIDE_OBJ_END = 10, AUDIO_ATHLETE_HIT_BODY_BEGIN = 11, AUDIO_ATHLETE_HIT_BODY_END = 12,
		KICK_VOICE_BEGIN = 13, KICK_VOICE_END = 14,
	}
	// voice clips into _soundArray, played on SET1.VOICE
	public enum SET4
	{
		VOICE_BONUS_CHANCE = 15, VOICE_GOLLY_MAN_BEGIN = 16, VOICE_GOLLY_MAN_END = 17, VOICE_GOLLY_WOMAN_BEGIN = 18,
		VOICE_GOLLY_WOMAN_END = 19, VOICE_UH_BLOW = 20, VOICE_BUY_TICKET = 21, VOICE_BUY_TICKET_FAIL = 22,
	}

	public AudioSource _bgmAudioObj;
	public AudioSource[] _audioObjs;
	public AudioClip[] _bgmArray;
	public AudioClip[] _specialBGMArray;
	public AudioClip[] _soundArray;
	
	protected float _bgmChangeTime;
	/// <summary>
	/// Starts true so Update does nothing until a track actually plays.
	/// </summary>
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
		
		// Random.value lies in 0..1, so this yields 0..100 taken modulo the count; for example,
		// 0.37 with 3 tracks gives 37 % 3 = 1.
		int bgmIndex = (int)(UnityEngine.Random.value * 100.0f) % _bgmArray.Length;
		_bgmAudioObj.clip = _bgmArray[bgmIndex];
		_bgmAudioObj.Play();
		_isBGMStopped = false;
		// Rollover time: when real time passes it, Update picks the next track. Real time keeps a
		// slowed time scale from delaying it.
		_bgmChangeTime = Time.realtimeSinceStartup + _bgmAudioObj.clip.length;
	}

	public void PlaySpecialBGM(int index)
	{
		if (!Option.instance.soundON)
		{
			return;
		}
		// An index past the array is ignored and the current track keeps playing.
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
		PlaySound(audioIndex, soundIndex, false);
	}

	public void PlaySound(int audioIndex, int soundIndex, bool bLoop)
	{
		if (!Option.instance.soundON)
		{
			return;
		}

		// A channel or clip index past its array makes the call do nothing.
		if (audioIndex < _audioObjs.Length && soundIndex < _soundArray.Length)
		{
			AudioSource audioObj = _audioObjs[audioIndex];
			audioObj.clip = _soundArray[soundIndex];
			// The loop flag is set on every call, so a plain PlaySound on a channel clears a loop
			// set earlier.
			audioObj.loop = bLoop;
			audioObj.Play();
		}
	}

	public void StopSound(int audioIndex)
	{
		// Stopping works even with sound off, so looping effects can still be silenced.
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
		if (!_isBGMStopped && Time.realtimeSinceStartup > _bgmChangeTime)
		{
			PlayNextBGM();
		}
	}
	#endregion
}
