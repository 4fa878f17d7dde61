using System.Collections;

using UnityEngine;

/// <summary>
/// 帧调度器（注意：一个对象永远只会存在于一种调度器中，否则会造成不可预料的问题）
/// </summary>
public class Scheduler : MonoBehaviour
{
	/// <summary>
	/// 调度的内容
	/// </summary>
	public class IOperation
	{
		protected int _opID;		// 此次操作的ID，可用来把某类操作一次性移除
		protected float _endTime;	// 操作的结束时间
		
		public int ID
		{
			get { return _opID; }
			set { _opID = value; }
		}

		/// <summary>
		/// 操作的结束时间
		/// </summary>
		public float endTime
		{
			get { return _endTime; }
			set { _endTime = value; }
		}

		/// <summary>
		/// 每帧更新
		/// </summary>
		/// <returns></returns>
		public virtual bool Update()
		{
			if (Time.time >= _endTime)
			{
				// 执行操作
				Do();
				return false;
			}
			return true;
		}

		/// <summary>
		/// 执行操作
		/// </summary>
		public virtual void Do() { }

		/// <summary>
		/// 操作结束后的处理
		/// </summary>
		public virtual void OnEnd() { }
	}

	/// <summary>
	/// 调度的内容（作用于一段时间内的操作）
	/// </summary>
	public class IPeriodOperation : IOperation
	{
		protected float _startTime;		// 开始时间
		protected float _t;				// 结束时间减去开始时间

		public float startTime
		{
			get { return _startTime; }
			set { _startTime = value; }
		}

		/// <summary>
		/// 每帧更新
		/// </summary>
		/// <returns></returns>
		public override bool Update()
		{
			if (Time.time >= _startTime)
			{
				// _t is the fraction of the period that has passed, capped at 1. For example,
				// start 2, end 4 and time 3 give 0.5.
				_t = (Time.time - _startTime) / (_endTime - _startTime);
				if (_t > 1.0f)
				{
					_t = 1.0f;
				}
				Do();
			}

			// Do still runs on the last frame with _t = 1 before the operation is removed.
			if (Time.time < _endTime)
			{
				return true;
			}
			return false;
		}

		public override void OnEnd()
		{
		}
	}

	public static Scheduler instance;

	protected ArrayList _operations = new ArrayList();
	protected ArrayList _removeList = new ArrayList();

	/// <summary>
	/// 增加一个操作
	/// </summary>
	/// <param name="op"></param>
	/// <param name="delayTime"></param>
	/// <returns></returns>
	public IOperation AddOperation(IOperation op, float delayTime)
	{
		op.endTime = Time.time + delayTime;
		_operations.Add(op);
		return op;
	}

	/// <summary>
	/// 增加一个作用于一段时间内的操作
	/// </summary>
	/// <param name="op"></param>
	/// <param name="delayTime"></param>
	/// <param name="duration"></param>
	/// <returns></returns>
	public IOperation AddPeriodOperation(IPeriodOperation op, float delayTime, float duration)
	{
		op.startTime = Time.time + delayTime;
		op.endTime = op.startTime + duration;
		_operations.Add(op);
		// Do runs once right away, before the delay has passed. _t then still holds its earlier
		// value, 0 for a new object.
		op.Do();
		return op;
	}

	public void RemoveOperation(IOperation op)
	{
		_operations.Remove(op);
	}

	public void RemoveAllOperationOfID(int ID)
	{
		// Matches are collected first, because removing from an ArrayList during its own foreach
		// throws.
		foreach (IOperation op in _operations)
		{
			if (op.ID == ID)
			{
				_removeList.Add(op);
			}
		}
		foreach (IOperation op in _removeList)
		{
			_operations.Remove(op);
		}
		_removeList.Clear();
	}

	/// <summary>
	/// 清所有
	/// </summary>
	public void Clear()
	{
		// Every pending operation gets OnEnd before the list is dropped.
		foreach (IOperation op in _operations)
		{
			op.OnEnd();
		}
		_operations.Clear();
		_removeList.Clear();
	}

	void Awake()
	{
		instance = this;
	}

	// Update is called once per frame
	void Update () {
		if (_operations.Count != 0)
		{
			// A snapshot is walked: an operation's Do may add operations (a result panel brought in).
			foreach (IOperation op in _operations.ToArray())
			{
				if (!op.Update())
				{
					// Removal waits until the loop ends, for the same foreach reason as above.
					_removeList.Add(op);
					op.OnEnd();
				}
			}
			if (_removeList.Count > 0)
			{
				foreach (IOperation op in _removeList)
				{
					_operations.Remove(op);
				}
				_removeList.Clear();
			}
		}
	}

}
