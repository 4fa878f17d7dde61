/*
 * Plays two configured tweens on its own transform. The start animation is created in Start. The
 * end animation is created once _endAnimStartTime seconds have passed since Awake and no animation
 * is running. The object is destroyed once _gameObjDestroyTime has passed. AnimParam turns
 * inspector settings into an Animator: for transform types it reads the target's base value
 * captured in Awake and builds a start and a delta; for color it goes from color1 to color2.
 */
using UnityEngine;

[System.Serializable]
public class AnimParam
{
	public enum AnimType { POSITION, ROTATION, SCALE, MATERIAL_COLOR }
	public enum AnimType1 { ANIM_FROM_DELTAVALUE1, ANIM_TO_DELTAVALUE1, ANIM_COLOR1_TO_COLOR2 }
	
	public int _tweenType = 0;
	public float _startDelay = 0.0f;
	public float _duration = 0.0f;
	
	public AnimType _animType = AnimType.POSITION;
	public AnimType1 _animType1 = AnimType1.ANIM_TO_DELTAVALUE1;
	public Vector3 _deltaValue1 = Vector3.zero;
	public Color _color1;
	public Color _color2;
	
	/// <summary>
	/// Example: base position (0,0,0) and _deltaValue1 (0,2,0). ANIM_TO_DELTAVALUE1 gives start
	/// (0,0,0) and delta (0,2,0). Any other choice gives start (0,2,0) and delta (0,-2,0), ending
	/// back at the base.
	/// </summary>
	public Animator CreateAnimator(AnimTarget animTarget)
	{
		Animator animator = null;
		if(_animType == AnimType.POSITION)
		{
			Vector3 v = animTarget.GetBasePos();
			Vector3 v1 = v + _deltaValue1;
			Vector3 v2 = v;
			if(_animType1 == AnimType1.ANIM_TO_DELTAVALUE1)
			{
				v1 = v; v2 = v + _deltaValue1;
			}
			animator = new PositionAnimator(animTarget, _tweenType, _duration, v1, v2 - v1);
		}
		else if(_animType == AnimType.ROTATION)
		{
			Vector3 v = animTarget.GetBaseRot();
			Vector3 v1 = v + _deltaValue1;
			Vector3 v2 = v;
			if(_animType1 == AnimType1.ANIM_TO_DELTAVALUE1)
			{
				v1 = v; v2 = v + _deltaValue1;
			}
			animator = new RotationAnimator(animTarget, _tweenType, _duration, v1, v2 - v1);
		}
		else if(_animType == AnimType.SCALE)
		{
			Vector3 v = animTarget.GetBaseScale();
			Vector3 v1 = v + _deltaValue1;
			Vector3 v2 = v;
			if(_animType1 == AnimType1.ANIM_TO_DELTAVALUE1)
			{
				v1 = v; v2 = v + _deltaValue1;
			}
			animator = new ScaleAnimator(animTarget, _tweenType, _duration, v1, v2 - v1);
		}
		else if(_animType == AnimType.MATERIAL_COLOR)
		{
			Color c1 = _color1;
			Color c2 = _color2;
			// The color path ignores the base value and _deltaValue1.
			animator = new ColorAnimator(animTarget, _tweenType, _duration, c1, c2 - c1);
		}
		// GameObjAnimator.Start then replaces this with _startAnimDelay for the start animation.
		animator.Delay = _startDelay;
		return animator;
	}
}

public class GameObjAnimator : MonoBehaviour, AnimTarget 
{
	public AnimParam _startAnim;
	public float _startAnimDelay = 0.0f;
	public AnimParam _endAnim;
	public float _endAnimStartTime = 0.0f;
	public float _gameObjDestroyTime = 0.0f;
	
	// Transform이 이동할 Animation 곡선의 기준 값들
	protected Vector3 _basePos;
	protected Vector3 _baseRot;
	protected Vector3 _baseScale;
	
	protected Transform _TM = null;		// transform을 저장
	protected GameObject _gameObj = null;
	protected float _startTime;
	protected Animator _animator = null;
	protected bool _endAnimStarted = false;
	
	// Awake is called when the script instance is being loaded.
	private void Awake()
	{
		_TM = transform;
		_gameObj = this.gameObject;
		
		// Animation 기준 값을 미리 저장해 놓는다.
		_basePos = _TM.localPosition;
		_baseRot = _TM.localRotation.eulerAngles;
		_baseScale = _TM.localScale;

		// _startTime uses scaled game time, the clock for the end and destroy thresholds.
		_startTime = Time.time;
	}
	
	void Start()
	{
		_animator = _startAnim.CreateAnimator(this);
		_animator.Delay = _startAnimDelay;
	}
	
	void Update()
	{
		if(null != _animator)
		{
			_animator.Update();
			if(!_animator.IsActive)
			{
				_animator.OnDestroy();
				_animator = null;
			}
		}
		
		float elapseTime = Time.time - _startTime;
		// The end animation needs both the time threshold and the start animation to have ended.
		if(_endAnimStartTime <= elapseTime)
		{
			// The end animation plays once.
			if(null == _animator && !_endAnimStarted)
			{
				_animator = _endAnim.CreateAnimator(this);
				_endAnimStarted = true;
			}
		}
		// This check runs every frame, whether or not an animation is still playing.
		if(elapseTime >= _gameObjDestroyTime)
		{
			CommonAction.SafeDestroy(_gameObj);
		}
	}
	
	public void SetAnimPos(Vector3 pos) { _TM.localPosition = pos; }
	public void SetAnimRot(Vector3 rot) { _TM.localRotation = Quaternion.Euler(rot); }
	public void SetAnimScale(Vector3 scale) { _TM.localScale = scale; }
	/// <summary>
	/// Color animations have no visible effect on this component.
	/// </summary>
	public void SetAnimColor(Color col)
	{
	}
	
	public Vector3 GetBasePos() { return _basePos; }
	public Vector3 GetBaseRot() { return _baseRot; }
	public Vector3 GetBaseScale() { return _baseScale; }
	public Color GetBaseColor() { return Color.white; }
}
