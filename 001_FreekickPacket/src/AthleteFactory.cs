/*
 * Pools instances per prefab in two multimaps, one cached (inactive) and one in use. Grab reuses
 * the first cached instance or instantiates a new one, and reports which through created. Remove
 * and ReleaseAll move instances back to the cache. Clear destroys them all.
 */
using UnityEngine;
using System.Collections.Generic;


public class AthleteFactory : MonoBehaviour
{
	static	public	AthleteFactory		_instance = null;

	protected	MultiDictionary<GameObject, GameObject>	_caches = new MultiDictionary<GameObject, GameObject>();
	protected	MultiDictionary<GameObject, GameObject>	_useds = new MultiDictionary<GameObject, GameObject>();

	public	GameObject		Grab( GameObject prefab, out bool created )
	{
		GameObject	instance;

		List<GameObject>	instanceList = _caches[prefab];

		if( 0 < instanceList.Count )
		{
			instance = instanceList[0];
			instance.SetActiveRecursively( true );
			_useds.Add( prefab, instance );
			_caches.Remove( prefab, instance );

			created = false;
			return instance;
		}

		instance = ( GameObject ) Instantiate( prefab );
		_useds.Add( prefab, instance );

		created = true;

		return instance;
	}

	/// <summary>
	/// Searches every prefab's in-use list. An object that is not found is left untouched.
	/// </summary>
	public	void		Remove( GameObject go )
	{
		foreach( GameObject prefab in _useds.Keys )
		{
			if( true == _useds[prefab].Remove( go ) )
			{
				// Moves the object far away before deactivating it, so a reused instance does not
				// appear at its old spot.
				go.transform.position = new Vector3( 100000.0f, 100000.0f, 100000.0f );
				go.SetActiveRecursively( false );
				_caches.Add( prefab, go );
				return;
			}
		}
	}

	/// <summary>
	/// Unlike Remove, this leaves positions as they are.
	/// </summary>
	public	void		ReleaseAll()
	{
		foreach( GameObject prefab in _useds.Keys )
		{
			foreach( GameObject instance in _useds[prefab] )
			{
				instance.SetActiveRecursively( false );
				_caches.Add( prefab, instance );
			}
		}

		_useds.Clear();
	}

	public	void		Clear()
	{
		ReleaseAll();

		foreach( GameObject prefab in _caches.Keys )
		{
			foreach( GameObject instance in _caches[prefab] )
			{
				Destroy( instance );
			}
		}
		_caches.Clear();
	}

	void	Awake()
	{
		_instance = this;
	}
}
