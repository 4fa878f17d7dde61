/*
 * Runs a chain of animations on its own transform and material. It starts at
 * _anims[_startAnimIndex]. When an animation ends, it switches to the entry named by that entry's
 * _relayAnimIndex, and stops when the index is out of range, such as -1. After _gameObjDestroyTime
 * seconds from Start or Reset, the object is hidden or destroyed. Color animations write to
 * _animMaterial under the _colorName property.
 */
using UnityEngine;

[System.Serializable]
public class AnimParam1 : AnimParam
{
	public int _relayAnimIndex = -1;
}

// indices into GameObjAnimator1._anims that the code names
public static class GameObjAnimatorParam
{
	public enum Anim { Ani_00 = 0 }
}

public class GameObjAnimator1 : MonoBehaviour, AnimTarget 
{
	public int _startAnimIndex = 0;
	public float _gameObjDestroyTime = 0.0f;
	public bool _notDestroyButHide = false;
	public string _colorName = "_Color";
	
	public AnimParam1[] _anims;
	public Material _animMaterial;
	
	// Transform이 이동할 Animation 곡선의 기준 값들
	protected Vector3 _basePos;
	protected Vector3 _baseRot;
	protected Vector3 _baseScale;
	
	protected Transform _TM = null;		// transform을 저장
	protected GameObject _gameObj = null;
	protected float _startTime;
	protected Animator _animator = null;
	protected AnimParam1 _curAnim = null;
	
	// Awake is called when the script instance is being loaded.
	private void Awake()
	{
		_TM = transform;
		_gameObj = this.gameObject;
		
		// Animation 기준 값을 미리 저장해 놓는다.
		_basePos = _TM.localPosition;
		_baseRot = _TM.localRotation.eulerAngles;
		_baseScale = _TM.localScale;
	}
	
	void Start()
	{
		_startTime = Time.time;
		SetCurAnimator(_startAnimIndex);
		
		// One Update here applies the first frame's value right away.
		if(null != _animator)
			_animator.Update();
	}
	
	/// <summary>
	/// Restarts from index 0 rather than _startAnimIndex, and also restarts the destroy timer.
	/// </summary>
	public void Reset()
	{
		_startTime = Time.time;
		SetCurAnimator(0);
	}
	
	public void SetCurAnimator(int index)
	{
		// Any out-of-range index clears the current animation, which ends the chain. Two entries
		// that relay 1 and 0 loop forever.
		if(0 <= index && index < _anims.Length)
		{
			if(null != _animator)
			{
				_animator.OnDestroy();
				_animator = null;
			}
			
			_curAnim = _anims[index];
			_animator = _curAnim.CreateAnimator(this);
		}
		else
		{
			_animator = null;
			_curAnim = null;
		}
	}
	
	void Update()
	{
		if(null != _animator)
		{
			_animator.Update();
			if(!_animator.IsActive)
			{
				// The relay index is read before the animator is cleared, since SetCurAnimator
				// replaces _curAnim.
				int relayIndex = _curAnim._relayAnimIndex;
				_animator.OnDestroy();
				_animator = null;
				SetCurAnimator(relayIndex);
			}
		}
		
		float elapseTime = Time.time - _startTime;
		// Once past the threshold, hiding or destroying is attempted every frame.
		if(elapseTime >= _gameObjDestroyTime)
		{
			if(_notDestroyButHide)
				_gameObj.SetActiveRecursively(false);
			else
				CommonAction.SafeDestroy(_gameObj);
		}
	}
	
	public void SetAnimPos(Vector3 pos) { _TM.localPosition = pos; }
	public void SetAnimRot(Vector3 rot) { _TM.localRotation = Quaternion.Euler(rot); }
	public void SetAnimScale(Vector3 scale) { _TM.localScale = scale; }
	public void SetAnimColor(Color col)
	{
		// Without a material, color animations are skipped.
		if(_animMaterial != null)
			_animMaterial.SetColor(_colorName, col);
	}
	
	public Vector3 GetBasePos() { return _basePos; }
	public Vector3 GetBaseRot() { return _baseRot; }
	public Vector3 GetBaseScale() { return _baseScale; }
	public Color GetBaseColor()
	{
		if(_animMaterial != null)
			return _animMaterial.GetColor(_colorName);
		return Color.white;
	}
}
