/*
 * Tweens Time.timeScale from its value at BeginSeq to _destTimeScale over _interpolationTime
 * seconds, sending each frame's value through TimeScaleManager.
 */
using UnityEngine;

public class SeqUnitTimeScale : SeqUnit
{
	public float _destTimeScale;
	public float _interpolationTime;
	public int _tweenType;

	protected float _startTimeScale = -1f; // when enabled
	protected float _beginTime;

	public override void BeginSeq()
	{
		// Real time is used because Time.time itself slows as the scale drops, which would stretch
		// the tween.
		_beginTime = Time.realtimeSinceStartup;
		_startTimeScale = Time.timeScale;

		if (_interpolationTime == 0.0f)
		{
			_interpolationTime = 1e-10f;
		}
		
		enabled = true;
	}

	public override void EndSeq()
	{
		enabled = false;
	}

	void Update ()
	{
		if (_startTimeScale != -1.0f)
		{
			float startScale = _startTimeScale;
			float t = Time.realtimeSinceStartup - _beginTime;
			t /= _interpolationTime;
			// The clamp to 1 sends the exact end value once, then -1 stops further updates.
			if (t > 1.0f)
			{
				t = 1.0f;
				_startTimeScale = -1.0f;
			}
			TimeScaleManager.instance.SetTimeScale(MotionTweener.TweenMotion(_tweenType, t, startScale, (_destTimeScale - startScale), _interpolationTime));
		}
	}
}
