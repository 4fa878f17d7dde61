using UnityEngine;
using System;

public class TimeScaleManager : MonoBehaviour
{
	public static TimeScaleManager instance = null;
	public TimeScaleCurve[] _presets;

	public int _testPresetIndex;
	protected float _beginTime;
	protected float _endTime;
	protected AnimationCurve _curCurve;

	void Start()
	{
	}

	/// <summary>
	/// Clears any curve and puts the scale back to 1.
	/// </summary>
	void Reset()
	{
		_curCurve = null;
		_beginTime = 0.0f;
		_endTime = 0.0f;
		Time.timeScale = 1.0f;
	}
	
	void Update()
	{
		if (_curCurve == null)
		{
			return;
		}
		// Once the curve's time has passed, the scale goes back to 1, not to the curve's last
		// value.
		if (Time.time > _endTime)
		{
			Reset();
			return;
		}
		// Time.time runs at the scaled rate, so the curve's time passes at the scale it sets.
		float t = (Time.time - _beginTime) / (_endTime - _beginTime);
		float s = _curCurve.Evaluate(t);
		// Values from the curve at or below zero are logged and skipped, keeping the previous
		// scale: a zero scale would stop Time.time, and the curve with it.
		if (s > 0.0f)
		{
			Time.timeScale = s;
		}
		else
		{
			Debug.Log("time : " + Time.time + "T : " + t);
		}
	}

	void Awake()
	{
		instance = this;
	}

	// immediately set time scale
	public void SetTimeScale(float scale)
	{
		Reset();
		Time.timeScale = scale;
	}
	// set time scale with preset
	public void SetTimeScale(int index, float time)
	{
		// An index out of range resets to normal speed instead of throwing.
		if (index >= _presets.Length)
		{
			Reset();
			return;
		}
		_curCurve = _presets[index]._curve;
		_beginTime = Time.time;
		_endTime = _beginTime + time;
		// Called at once so the first curve value takes effect this frame.
		Update();
	}
}

[System.Serializable]
public class TimeScaleCurve
{
	public AnimationCurve _curve;
}
