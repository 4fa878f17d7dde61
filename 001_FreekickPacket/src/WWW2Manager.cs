/*
 * Works through WWW2 requests one at a time in creation order. Each frame it starts the first
 * request not yet begun, or stops at the first unfinished one. References whose WWW2 has been
 * collected are removed after the loop.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class WWW2Manager : MonoBehaviour
{
	#region --------------- Member Variables

	public static WWW2Manager _instance;

	#endregion

	#region --------------- Public / Private Methods

	// Use this for initialization
	private void Awake()
	{
		_instance = this;
	}

	private void OnDestroy()
	{
		_instance = null;
	}
	
	// Update is called once per frame
	private void Update()
	{
		// Removal is deferred because changing the list during foreach would throw; only entries
		// before the break point are collected.
		List<WeakReference> dels = new List<WeakReference>();
		
		foreach (var item in WWW2.instances)
		{
			if (!item.IsAlive)
			{
				dels.Add(item);
				continue;
			}
			WWW2 www2 = item.Target as WWW2;
			if (www2.www == null)
			{
				www2.Begin();
				// Breaking here lets only one request run at once; the next begins in a later
				// frame after this one is done.
				break;
			}
			if (!www2.www.isDone)
			{
				break;
			}
		}
		foreach (var item in dels)
		{
			WWW2.instances.Remove(item);
		}
	}

	#endregion
}
