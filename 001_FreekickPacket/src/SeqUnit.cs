/*
 * Base step of a SeqBundle sequence: the bundle calls Init, then BeginSeq and EndSeq, and moves on
 * once _duration seconds of real time have passed.
 */
using UnityEngine;

/// <summary>
/// 一个序列单元基类
/// </summary>
public class SeqUnit : MonoBehaviour
{
	public string _comment;
	public float _duration;
	/// <summary>
	/// A null next unit ends the bundle's run.
	/// </summary>
	public SeqUnit _nextSeqUnit;
	protected SeqBundle _seqBundle;

	public SeqBundle seqBundle
	{
		get { return _seqBundle; }
		set { _seqBundle = value; }
	}

	public virtual SeqUnit nextSeqUnit
	{
		get { return _nextSeqUnit; }
	}

	protected virtual void Awake()
	{
		enabled = false;	// 只让慢动作管理器负责调用
	}

	protected virtual void Start()
	{
		
	}
	
	public virtual void Init()
	{

	}

	public virtual void BeginSeq()
	{
		
	}
	
	public virtual void EndSeq()
	{
		
	}
}
