using UnityEngine;

/// <summary>
/// Small helpers shared by the game code: creating and destroying objects, random values,
/// turning toward a point, layers and vibration.
/// </summary>
public static class CommonAction
{
	public static GameObject CreateGameObject(GameObject prefab)
	{
		return (GameObject)Object.Instantiate(prefab);
	}

	/// <summary>
	/// Creates the object at pos and puts it and all its children on the given layer.
	/// </summary>
	public static GameObject CreateGameObject(GameObject prefab, Vector3 pos, int layer)
	{
		GameObject go = CreateGameObject(prefab);
		go.transform.position = pos;
		SetGameObjectLayerRecursively(go.transform, layer);
		return go;
	}

	/// <summary>
	/// Creates the object under parent, keeping the prefab's own local position, rotation and
	/// scale relative to it.
	/// </summary>
	public static GameObject CreateGameObjectAndAttach(GameObject prefab, GameObject parent)
	{
		GameObject go = CreateGameObject(prefab);
		Transform tm = go.transform;
		Transform prefabTM = prefab.transform;
		tm.parent = parent.transform;
		tm.localPosition = prefabTM.localPosition;
		tm.localRotation = prefabTM.localRotation;
		tm.localScale = prefabTM.localScale;
		return go;
	}

	public static void SafeDestroy(GameObject go)
	{
		if (go != null)
		{
			Object.Destroy(go);
		}
	}

	/// <summary>
	/// A random int from min to max, both ends included; max below min gives min.
	/// </summary>
	public static int RandomValue(int min, int max)
	{
		return Random.Range(min, max + 1);
	}

	/// <summary>
	/// pos moved on each axis by a random amount within plus or minus that axis of variation.
	/// </summary>
	public static Vector3 GetVariedPos(Vector3 pos, Vector3 variation)
	{
		pos.x += Random.Range(-variation.x, variation.x);
		pos.y += Random.Range(-variation.y, variation.y);
		pos.z += Random.Range(-variation.z, variation.z);
		return pos;
	}

	/// <summary>
	/// Turns tm about the vertical axis only, so its forward points from fromPos toward toPos.
	/// </summary>
	public static void SetRotationByPos(Vector3 fromPos, Vector3 toPos, Transform tm)
	{
		Vector3 dir = toPos - fromPos;
		dir.y = 0.0f;
		if (dir.sqrMagnitude > 0.0f)
		{
			tm.rotation = Quaternion.LookRotation(dir.normalized);
		}
	}

	public static void SetGameObjectLayerRecursively(Transform tm, int layer)
	{
		tm.gameObject.layer = layer;
		foreach (Transform child in tm)
		{
			SetGameObjectLayerRecursively(child, layer);
		}
	}

	/// <summary>
	/// Callers check Option.instance.vibrationON themselves before calling this.
	/// </summary>
	public static void Vibrate()
	{
		Handheld.Vibrate();
	}
}
