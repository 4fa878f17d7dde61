using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WWW2 : IDisposable
{
	#region --------------- Member Variables

	/// <summary>
	/// Weak references let unreferenced requests be collected; WWW2Manager drops the dead entries.
	/// </summary>
	protected static List<WeakReference> _instances = new List<WeakReference>();

	protected WWW _www;
	protected string _url;
	protected WWWForm _form;
	protected byte[] _postData;
	protected Hashtable _headers;

	#endregion
	#region --------------- Constructors

	public WWW2(string url)
	{
		_url = url;
		// Each constructor adds itself to the queue; the request does not start until WWW2Manager
		// calls Begin.
		_instances.Add(new WeakReference(this));
	}

	public WWW2(string url, byte[] postData)
	{
		_url = url;
		_postData = postData;
		_instances.Add(new WeakReference(this));
	}

	public WWW2(string url, WWWForm form)
	{
		_url = url;
		_form = form;
		_instances.Add(new WeakReference(this));
	}

	public WWW2(string url, byte[] postData, Hashtable headers)
	{
		_url = url;
		_postData = postData;
		_headers = headers;
		_instances.Add(new WeakReference(this));
	}

	#endregion

	#region --------------- Properties

	public static List<WeakReference> instances
	{
		get
		{
			return _instances;
		}
	}

	public WWW www
	{
		get
		{
			return _www;
		}
	}

	#region --------------- Properties - WWW

	/// <summary>
	/// Holds the results of this download. Is NULL until the download is complete, equivalent to isDone == true. When this returns NULL, error == NULL. Accessing this property before the operation is complete will block. Block instead by yielding the WWW object itself. It's also possible to call Unload in case you decide not to finish the download at all.
	/// </summary>
	public AssetBundle assetBundle
	{
		get
		{
			if (_www == null)
			{
				return null;
			}
			// _www is null until Begin, so every getter here returns a default before the request
			// starts.
			return _www.assetBundle;
		}
	}

	/// <summary>
	/// Returns the contents of the downloaded file as a binary blob (read only).
	/// </summary>
	public byte[] bytes
	{
		get
		{
			if (_www == null)
			{
				return null;
			}
			return _www.bytes;
		}
	}

	/// <summary>
	/// Returns the error message if there was one or otherwise an empty string (read only).
	/// </summary>
	public string error
	{
		get
		{
			if (_www == null)
			{
				return null;
			}
			return _www.error;
		}
	}

	/// <summary>
	/// Has the download finished? Returns true or false (read only).
	/// </summary>
	public bool isDone
	{
		get
		{
			if (_www == null)
			{
				return false;
			}
			return _www.isDone;
		}
	}

	/// <summary>
	/// Returns how far the download was (0=nothing loaded yet, 1=finished) (read only).
	/// </summary>
	public float progress
	{
		get
		{
			if (_www == null)
			{
				return 0f;
			}
			return _www.progress;
		}
	}

	/// <summary>
	/// Returns response headers received from the http server or NULL if this www instance has not finished downloading yet (read only).
	/// </summary>
	public Dictionary<string, string> responseHeaders
	{
		get
		{
			if (_www == null)
			{
				return null;
			}
			return _www.responseHeaders;
		}
	}

	/// <summary>
	/// Returns the number of bytes downloaded for this WWW query (read only).
	/// </summary>
	public int size
	{
		get
		{
			if (_www == null)
			{
				return 0;
			}
			return _www.size;
		}
	}

	/// <summary>
	/// Retrieves downloaded data as a string (read only).
	/// </summary>
	public string text
	{
		get
		{
			if (_www == null)
			{
				return null;
			}
			return _www.text;
		}
	}

	/// <summary>
	/// A Texture2D to download. Only if the resource at the url points to a compatible image type (jpg,png...) (read only).
	/// </summary>
	public Texture2D texture
	{
		get
		{
			if (_www == null)
			{
				return null;
			}
			return _www.texture;
		}
	}

	/// <summary>
	/// Returns how far the form submit upload was (0..1) (read only).
	/// </summary>
	public float uploadProgress
	{
		get
		{
			if (_www == null)
			{
				return 0f;
			}
			return _www.uploadProgress;
		}
	}

	/// <summary>
	/// Returns a copy of url that was passed into the WWW constructor (read only).
	/// </summary>
	public string url
	{
		get
		{
			return _url;
		}
	}

	#endregion

	#endregion

	#region --------------- Public Functions

	public void Dispose()
	{
		// Dispose also removes the entry from the queue, so WWW2Manager will not start it later.
		if (_www != null)
		{
			_www.Dispose();
		}
		
		foreach (var item in _instances)
		{
			if (item.Target == this)
			{
				// The loop breaks right after removing, so the enumerator is never advanced past a
				// change.
				_instances.Remove(item);
				break;
			}
		}
	}

	public void Begin()
	{
		// Order sets priority: post data with headers, then post data, then form, then a plain
		// GET.
		if (_postData != null && _headers != null)
		{
			_www = new WWW(_url, _postData, _headers);
		}
		else if (_postData != null)
		{
			_www = new WWW(_url, _postData);
		}
		else if (_form != null)
		{
			_www = new WWW(_url, _form);
		}
		else
		{
			_www = new WWW(_url);
		}
	}

	#endregion
}
