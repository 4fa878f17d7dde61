/*
 * Holds the game's resource groups, set up in the inspector, and hands out loaded objects by group
 * index and position within a group. Awake publishes the instance and loads every start-up group,
 * ManualLoad loads the groups of one manual type, and the getters load lazily only for first-use
 * groups. Any other group that has not been loaded yet yields null.
 */
using UnityEngine;

/// <summary>
/// 游戏需要用的资源清单
/// </summary>
public class ResourceManager : MonoBehaviour
{
	/// <summary>
	/// Each group's position in this array is the ID the getters take, so reordering it changes
	/// what every caller receives.
	/// </summary>
	public ResourceInfo[] _resources;

	/// <summary>
	/// Set in Awake, so it stays null until this component's Awake has run; a second manager would
	/// replace it.
	/// </summary>
	public static ResourceManager instance;

	/// <summary>
	/// Group IDs the code names (the others it passes as numbers: 0, 1, 2, 4, 8 to 12).
	/// </summary>
	public enum ResourceId { GUI_Level = 5, GUI_NewLegend = 6 }

	private void Awake()
	{
		instance = this;

		foreach (ResourceInfo resInfo in _resources)
		{
			if (resInfo._loadType == ResourceInfo.LoadType.ON_START)
			{
				resInfo.LoadAll();
			}
		}
	}

	private void Start()
	{
		
	}

	/// <summary>
	/// 手动加载资源
	/// </summary>
	/// <param name="loadType"></param>
	public void ManualLoad(ResourceInfo.LoadType loadType)
	{
		// Start-up and first-use groups are handled by Awake and the getters, so only the manual
		// types do anything here. Every group of the matching type is loaded in full, and calling
		// again reloads it.
		if (loadType == ResourceInfo.LoadType.ON_START || loadType == ResourceInfo.LoadType.ON_FIRST_USE)
		{
			return;
		}

		foreach (ResourceInfo resInfo in _resources)
		{
			if (resInfo._loadType == loadType)
			{
				resInfo.LoadAll();
			}
		}
	}

	/// <summary>
	/// 获取资源
	/// </summary>
	/// <param name="index">资源大类ID</param>
	/// <returns></returns>
	public Object GetResource(uint index)
	{
		if (index >= _resources.Length)
		{
			return null;
		}

		ResourceInfo resInfo = _resources[index];
		// A null array means neither Load nor LoadAll has run on this group yet; only a first-use
		// group is loaded here.
		if (resInfo.resources == null)
		{
			if (resInfo._loadType == ResourceInfo.LoadType.ON_FIRST_USE)
			{
				resInfo.Load(0);
				return resInfo.resources[0];
			}
			return null;
		}
		else
		{
			Object res = resInfo.resources[0];
			// The array exists but this slot can still be empty, for example after only another
			// element was loaded, so a first-use group fills it now.
			if (null == res && resInfo._loadType == ResourceInfo.LoadType.ON_FIRST_USE)
			{
				resInfo.Load(0);
				res = resInfo.resources[0];
			}
			return res;
		}
	}

	/// <summary>
	/// 获取一个该资源类型的随机个体
	/// </summary>
	/// <param name="index">资源大类ID</param>
	/// <returns></returns>
	public Object GetRandomResource(uint index)
	{
		if (index >= _resources.Length)
		{
			return null;
		}

		ResourceInfo resInfo = _resources[index];
		// Random.Range with int arguments excludes the upper end, so with three filenames subIndex
		// is 0, 1 or 2.
		uint subIndex = (uint)Random.Range(0, resInfo._filenames.Length);

		if (resInfo.resources == null)
		{
			if (resInfo._loadType == ResourceInfo.LoadType.ON_FIRST_USE)
			{
				resInfo.Load(subIndex);
				return resInfo.resources[subIndex];
			}
			return null;
		}
		else
		{
			Object res = resInfo.resources[subIndex];
			if (null == res && resInfo._loadType == ResourceInfo.LoadType.ON_FIRST_USE)
			{
				resInfo.Load(subIndex);
				res = resInfo.resources[subIndex];
			}
			return res;
		}
	}

	/// <summary>
	/// 获取资源
	/// </summary>
	/// <param name="index">资源大类ID</param>
	/// <param name="subIndex">大类中的小类ID</param>
	/// <returns></returns>
	public Object GetResource(uint index, uint subIndex)
	{
		if (index >= _resources.Length)
		{
			return null;
		}

		ResourceInfo resInfo = _resources[index];
		// Unlike GetRandomResource, the position is checked here, so an out-of-range subIndex
		// gives null rather than an index exception.
		if (subIndex >= resInfo._filenames.Length)
		{
			return null;
		}

		if (resInfo.resources == null)
		{
			if (resInfo._loadType == ResourceInfo.LoadType.ON_FIRST_USE)
			{
				resInfo.Load(subIndex);
				return resInfo.resources[subIndex];
			}
			return null;
		}
		else
		{
			Object res = resInfo.resources[subIndex];
			if (null == res && resInfo._loadType == ResourceInfo.LoadType.ON_FIRST_USE)
			{
				resInfo.Load(subIndex);
				res = resInfo.resources[subIndex];
			}
			return res;
		}
	}
}
