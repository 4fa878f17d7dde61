/*
 * Animator measures time from its construction on either the real-time clock or the scaled game
 * clock. It subtracts the delay, divides by the duration and clamps the result to 0..1, then
 * passes that progress t to Animate. Each subclass keeps a start value and a delta, and for every
 * component it passes t, start, delta and duration to MotionTweener.TweenMotion, then writes the
 * result to its AnimTarget. Callers construct an animator, may set Delay, call Update each frame
 * while IsActive holds, and then call OnDestroy.
 */
using UnityEngine;

public class Animator
{
	protected AnimTarget _animTarget;
	protected int _tweenType = 0;
	
	protected float _duration = 0.0f;
	protected float _delay = 0.0f;
	
	protected float _startTime = 0.0f;
	/// <summary>
	/// Field initializers run before the constructor, so the constructor always reads
	/// realtimeSinceStartup; the useRealTime setter shifts the start time afterwards.
	/// </summary>
	protected bool _useRealTime = true;
	
	public Animator(AnimTarget target, int tweenType, float duration)
	{
		_animTarget = target;
		_tweenType = tweenType;
		_duration = duration;
		
		// Animation을 적용할 time
		if(_useRealTime)
			_startTime = Time.realtimeSinceStartup;
		else
			_startTime = Time.time;
	}
	
	public AnimTarget AnimTarget { get { return _animTarget; } }
	
	public float Delay
	{
		get { return _delay; }
		set { _delay = value; }
	}

	/// <summary>
	/// Stays true until duration plus delay have elapsed. With a duration of 2 and a delay of 0.5,
	/// it is active for the first 2.5 seconds.
	/// </summary>
	public bool IsActive
	{
		get
		{
			if(_useRealTime)
				return (Time.realtimeSinceStartup - _startTime) < _duration + _delay;
			else
				return (Time.time - _startTime) < _duration + _delay;
		}
	}
	
	public bool useRealTime
	{
		get { return _useRealTime; }
		set
		{
			// The start time moves to the other clock, so the time already run is kept.
			if(_useRealTime != value)
				_startTime += value ? Time.realtimeSinceStartup - Time.time : Time.time - Time.realtimeSinceStartup;
			_useRealTime = value;
		}
	}
	
	public virtual void Update()
	{
		float curtime = Time.realtimeSinceStartup;
		if(!_useRealTime)
			curtime = Time.time;
			
		// Example: delay 0.5, duration 2, 1.5 seconds since start gives t = (1.5 - 0.5) / 2 = 0.5.
		// During the delay t is negative and clamps to 0, so the start value is held. With a
		// duration of 0, any positive time divides to infinity and clamps to 1.
		float t = curtime - _startTime - _delay;
		t /= _duration;
		if(t < 0.0f)		t = 0.0f;
		else if(t > 1.0f)	t = 1.0f;
		
		Animate(t);
	}
	
	public virtual void Animate(float t)
	{
	}
	
	public virtual void OnDestroy()
	{
	}
}

public class PositionAnimator : Animator
{
	protected Vector3 _startPos;
	protected Vector3 _deltaPos;
	/// <summary>
	/// The result field is reused every frame. Vector3 is a struct, so SetAnimPos receives a copy.
	/// </summary>
	protected Vector3 _posResult = Vector3.zero;
	
	public PositionAnimator(AnimTarget target, int tweenType, float duration, Vector3 startPos, Vector3 deltaPos)
	: base(target, tweenType, duration)
	{
		_startPos = startPos;
		_deltaPos = deltaPos;
	}
	
	public override void Animate(float t)
	{
		// Each axis is tweened on its own with the same tween type and the same normalized t.
		_posResult.x = MotionTweener.TweenMotion(_tweenType, t, _startPos.x, _deltaPos.x, _duration);
		_posResult.y = MotionTweener.TweenMotion(_tweenType, t, _startPos.y, _deltaPos.y, _duration);
		_posResult.z = MotionTweener.TweenMotion(_tweenType, t, _startPos.z, _deltaPos.z, _duration);
		_animTarget.SetAnimPos(_posResult);
	}
	
	public override void OnDestroy()
	{
	}
}

public class RotationAnimator : Animator
{
	protected Vector3 _startRot;
	protected Vector3 _deltaRot;
	protected Vector3 _rotResult = Vector3.zero;
	
	public RotationAnimator(AnimTarget target, int tweenType, float duration, Vector3 startRot, Vector3 deltaRot)
	: base(target, tweenType, duration)
	{
		_startRot = startRot;
		_deltaRot = deltaRot;
	}
		
	public override void Animate(float t)
	{
		// Rotation is tweened as Euler angles per axis, not as a quaternion.
		_rotResult.x = MotionTweener.TweenMotion(_tweenType, t, _startRot.x, _deltaRot.x, _duration);
		_rotResult.y = MotionTweener.TweenMotion(_tweenType, t, _startRot.y, _deltaRot.y, _duration);
		_rotResult.z = MotionTweener.TweenMotion(_tweenType, t, _startRot.z, _deltaRot.z, _duration);
		_animTarget.SetAnimRot(_rotResult);
	}
	
	public override void OnDestroy()
	{
	}
}

public class ScaleAnimator : Animator
{
	protected Vector3 _startScale;
	protected Vector3 _deltaScale;
	protected Vector3 _scaleResult = Vector3.zero;
	
	public ScaleAnimator(AnimTarget target, int tweenType, float duration, Vector3 startScale, Vector3 deltaScale)
	: base(target, tweenType, duration)
	{
		_startScale = startScale;
		_deltaScale = deltaScale;
	}
		
	public override void Animate(float t)
	{
		_scaleResult.x = MotionTweener.TweenMotion(_tweenType, t, _startScale.x, _deltaScale.x, _duration);
		_scaleResult.y = MotionTweener.TweenMotion(_tweenType, t, _startScale.y, _deltaScale.y, _duration);
		_scaleResult.z = MotionTweener.TweenMotion(_tweenType, t, _startScale.z, _deltaScale.z, _duration);
		_animTarget.SetAnimScale(_scaleResult);
	}
	
	public override void OnDestroy()
	{
	}
}

public class ColorAnimator : Animator
{
	protected Color _startColor;
	protected Color _deltaColor;
	protected Color _colorResult = new Color();
	
	public ColorAnimator(AnimTarget target, int tweenType, float duration, Color startColor, Color deltaColor)
	: base(target, tweenType, duration)
	{
		_startColor = startColor;
		// The delta may have negative channels, because AnimParam builds it as color2 minus
		// color1.
		_deltaColor = deltaColor;
	}
		
	public override void Animate(float t)
	{
		_colorResult.r = MotionTweener.TweenMotion(_tweenType, t, _startColor.r, _deltaColor.r, _duration);
		_colorResult.g = MotionTweener.TweenMotion(_tweenType, t, _startColor.g, _deltaColor.g, _duration);
		_colorResult.b = MotionTweener.TweenMotion(_tweenType, t, _startColor.b, _deltaColor.b, _duration);
		// Alpha is tweened like the other channels, so fades come from the same delta.
		_colorResult.a = MotionTweener.TweenMotion(_tweenType, t, _startColor.a, _deltaColor.a, _duration);
		_animTarget.SetAnimColor(_colorResult);
	}
	
	public override void OnDestroy()
	{
	}
}
