using System.Collections;

using UnityEngine;

/// <summary>
/// 一组动画序列
/// </summary>
public class SeqBundle : MonoBehaviour
{
	public SeqUnit _startSeqUnit;

	protected SeqUnit _curSeqUnit;
	protected float _curSeqUnitBeginTime;
	protected GameObject _gameObj;
	protected Sequence _sequence;
	protected GameObject _target;
	protected bool _destroyTargetOnEnd;

	protected ArrayList _seqUnits = new ArrayList();

	public Sequence sequence
	{
		get { return _sequence; }
		set { _sequence = value; }
	}

	public GameObject target
	{
		get { return _target; }
	}

	protected virtual void Awake()
	{
		_gameObj = gameObject;
	}

	protected virtual void Start()
	{
		
	}
	
	// Update is called once per frame
	protected virtual void Update ()
	{
		if (_curSeqUnit != null)
		{
			// Uses real time, so a unit's length is not changed by Time.timeScale. A duration of 0
			// moves on at the next frame.
			if (Time.realtimeSinceStartup - _curSeqUnitBeginTime > _curSeqUnit._duration)
			{
				_curSeqUnit.EndSeq();

				_curSeqUnit = _curSeqUnit.nextSeqUnit;
				if (_curSeqUnit != null)
				{
					_curSeqUnit.BeginSeq();
					_curSeqUnitBeginTime = Time.realtimeSinceStartup;
				}
			}
		}
	}

	public virtual void Init()
	{
		// Only SeqUnit components on this same GameObject join the bundle. This must run before
		// Begin, since it picks the start unit. A hidden bundle gets here without its Awake.
		Component[] seqUnits = GetComponents(typeof(SeqUnit));
		foreach (SeqUnit seqUnit in seqUnits)
		{
			_seqUnits.Add(seqUnit);
			seqUnit.seqBundle = this;
			seqUnit.Init();
		}

		_curSeqUnit = _startSeqUnit;
	}

	public virtual void Begin()
	{
		if (_curSeqUnit != null)
		{
			_curSeqUnit.BeginSeq();
			_curSeqUnitBeginTime = Time.realtimeSinceStartup;
		}
	}

	public virtual void End()
	{
		if (_curSeqUnit != null)
		{
			_curSeqUnit.EndSeq();
			// Update moves on no further; Reset and ResetSequence pick the start unit again.
			_curSeqUnit = null;
		}

		// The target is destroyed only if the bundle owns it and it carries no Ball component.
		if (_destroyTargetOnEnd)
		{
			// 如果目标对象上有挂Ball脚本，那么就说明这个对象是复用对象，不能Destroy
			if (_target != null && null == _target.GetComponent<Ball>())
			{
				CommonAction.SafeDestroy(_target);
			}
			_target = null;
			_destroyTargetOnEnd = false;
		}
	}

	public virtual void Reset()
	{
		// The current unit is ended before the bundle restarts from the start unit.
		End();
		_curSeqUnit = _startSeqUnit;
		Begin();
	}

	public void SelectStartSeqUnit()
	{
		_curSeqUnit = _startSeqUnit;
	}

	public void SetTarget(GameObject target) { SetTarget(target, false); }

	/// <summary>
	/// 设置序列的目标对象
	/// </summary>
	/// <param name="target"></param>
	/// <param name="destroyOnEnd"></param>
	public void SetTarget(GameObject target, bool destroyOnEnd)
	{
		// A previous target that the bundle owned is destroyed before it is replaced.
		if (_destroyTargetOnEnd && _target != null)
		{
			// 如果目标对象上有挂Ball脚本，那么就说明这个对象是复用对象，不能Destroy
			if (null == _target.GetComponent<Ball>())
			{
				CommonAction.SafeDestroy(_target);
			}
		}
		_target = target;
		_destroyTargetOnEnd = destroyOnEnd;
	}
}
