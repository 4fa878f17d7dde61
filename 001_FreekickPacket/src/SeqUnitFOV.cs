/*
 * Tweens the main camera's field of view from its value at BeginSeq to _destFOV over
 * _interpolationTime seconds. Each frame's value is pushed to GameCamera under this unit, and
 * EndSeq pops it.
 */
using UnityEngine;

public class SeqUnitFOV : SeqUnit
{
	public float _destFOV;
	public float _interpolationTime;
	public int _tweenType;
	public bool _useRealTime = true;

	protected float _startFOV = -1f;	// when enabled
	protected float _beginTime;

	public override void BeginSeq()
	{
		if (_useRealTime)
		{
			_beginTime = Time.realtimeSinceStartup;
		}
		else
		{
			_beginTime = Time.time;
		}
		_startFOV = Camera.main.fieldOfView;

		// A zero time becomes tiny, so the first Update gets a huge t, clamps it to 1 and jumps
		// straight to _destFOV.
		if (_interpolationTime == 0.0f)
		{
			_interpolationTime = 1e-10f;
		}

		enabled = true;
	}

	public override void EndSeq()
	{
		enabled = false;
		GameCamera.instance.PopFov(this);
	}

	void Update ()
	{
		if (_startFOV != -1.0f)
		{
			float startFOV = _startFOV;
			float curTime = Time.time;
			if (_useRealTime)
			{
				curTime = Time.realtimeSinceStartup;
			}
			float t = curTime - _beginTime;
			t /= _interpolationTime;
			if (t > 1.0f)
			{
				t = 1.0f;
				// Setting -1 stops later frames after this last push. For example, tweening from
				// 60 to 30 over 2 s gives t = 0.5 after 1 s.
				_startFOV = -1.0f;
			}
			GameCamera.instance.PushFov(this, MotionTweener.TweenMotion(_tweenType, t, startFOV, (_destFOV - startFOV), _interpolationTime));
		}
	}
}
