/*
 * Runs the SeqBundles found under its GameObject as one timed sequence. Start calls Init, which
 * links each bundle back to this sequence, initialises it and begins them all. Update measures
 * real time against _duration and then either restarts every bundle from its start unit or
 * destroys the GameObject. Ending, whether by reset or destruction, ends each bundle and can
 * restore the time scale saved at the start.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Sequence : MonoBehaviour
{
	/// <summary>
	/// Registry of live sequences: Awake adds to it and OnDestroy removes from it.
	/// </summary>
	public static List<Sequence> _instances = new List<Sequence>();

	public float _duration;
	public bool _loop;
	public bool _restoreGlobalValues = true;

	protected float _beginTime;
	protected GameObject _gameObj;
	protected ArrayList _seqBundles = new ArrayList();
	protected float _FOV;
	protected float _timeScale;
	
	#region ---------- Mono Function

	protected virtual void Awake()
	{
		_instances.Add(this);
		_gameObj = gameObject;
	}

	protected virtual void Start()
	{
		Init();
	}

	#endregion

	#region ---------- Function

	public virtual void Init()
	{
		// Passing true also collects bundles on inactive children.
		Component[] comps = _gameObj.GetComponentsInChildren(typeof(SeqBundle), true);
		
		foreach (Component comp in comps)
		{
			SeqBundle bundle = (SeqBundle)comp;
			_seqBundles.Add(bundle);
			bundle.sequence = this;
			bundle.Init();
		}

		BeginSequence();
	}

	protected void BeginSequence()
	{
		// The time scale at the start, before a unit changes it, is kept for EndSequence to restore.
		_timeScale = Time.timeScale;
		foreach (SeqBundle sb in _seqBundles)
		{
			sb.Begin();
		}
		// The clock starts after all bundles have begun, so their setup time is not counted in
		// _duration.
		_beginTime = Time.realtimeSinceStartup;
	}

	protected void EndSequence()
	{
		foreach (SeqBundle sb in _seqBundles)
		{
			sb.End();
		}
		if (_restoreGlobalValues)
		{
			// TimeScaleManager.SetTimeScale also clears any running preset curve, so a curve
			// started by a unit does not outlive the sequence.
			TimeScaleManager.instance.SetTimeScale(_timeScale);
		}
	}

	public void ResetSequence()
	{
		EndSequence();
		foreach (SeqBundle sb in _seqBundles)
		{
			// Each bundle picks its start unit before BeginSequence, so a looping sequence replays
			// from the beginning.
			sb.SelectStartSeqUnit();
		}
		BeginSequence();
	}

	public void OnDestroy()
	{
		EndSequence();
		_instances.Remove(this);
	}

	#endregion

	#region ---------- Mono Function

	protected void Update()
	{
		// Real time is used, so slow motion set by units does not lengthen the sequence.
		if (Time.realtimeSinceStartup - _beginTime > _duration)
		{
			if (_loop)
			{
				ResetSequence();
			}
			else
			{
				CommonAction.SafeDestroy(_gameObj);
			}
		}
	}

	#endregion
}
