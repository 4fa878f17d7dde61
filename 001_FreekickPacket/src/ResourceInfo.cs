using UnityEngine;

/// <summary>
/// 资源信息
/// </summary>
[System.Serializable]
public class ResourceInfo
{
	/// <summary>
	/// 同一类里的多个资源会同时加载的
	/// </summary>
	public enum LoadType
	{
		ON_START,		// 游戏开始时就加载
		ON_FIRST_USE,	// 为所有其他资源清产，使用之前才会加载
		ON_MANUAL_0,	// 手动加载 0
		ON_MANUAL_1,	// 手动加载 1
		ON_MANUAL_2,	// 手动加载 2
		ON_MANUAL_3,	// 手动加载 3
		ON_MANUAL_4,	// 手动加载 4
	}
	public LoadType _loadType;
	public string _comment;

	/// <summary>
	/// 资源文件名(一组)
	/// </summary>
	public string[] _filenames;
	protected Object[] _resources;

	public Object[] resources
	{
		get
		{
			return _resources;
		}
	}

	/// <summary>
	/// 初始化
	/// </summary>
	protected void Init()
	{
		// The array is allocated once, with the same length as _filenames. Entries stay null until
		// loaded.
		if (_resources == null)
		{
			_resources = new Object[_filenames.Length];
			for (int i = 0; i < _resources.Length; ++i)
			{
				_resources[i] = null;
			}
		}
	}

	/// <summary>
	/// 把这一组资源全部加载
	/// </summary>
	public void LoadAll()
	{
		Init();
		for (int i = 0; i < _filenames.Length; ++i)
		{
			// An empty name leaves its slot null.
			if (_filenames[i] != string.Empty)
			{
				// Resources.Load takes a path relative to a Resources folder, without the file
				// extension.
				_resources[i] = Resources.Load(_filenames[i]);
			}
		}
	}

	/// <summary>
	/// 加载其中的一个资源
	/// </summary>
	/// <param name="index"></param>
	public void Load(uint index)
	{
		Init();

		// An index past the end is ignored and loads nothing.
		if (index < _filenames.Length
			&& _filenames[index] != string.Empty)
		{
			_resources[index] = Resources.Load(_filenames[index]);
		}
	}
}
