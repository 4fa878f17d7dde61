using System.Collections.Generic;

/// <summary>
/// A dictionary holding a list of values per key. Indexing a key returns its live list, or a new
/// empty list for a key never added.
/// </summary>
public class MultiDictionary<K, V>
{
	protected IDictionary<K, List<V>> _dic;

	public MultiDictionary() : this( new Dictionary<K, List<V>>() )
	{
	}

	protected MultiDictionary( IDictionary<K, List<V>> dic )
	{
		_dic = dic;
	}

	public List<V> this[K key]
	{
		get
		{
			List<V> list;
			return _dic.TryGetValue( key, out list ) ? list : new List<V>();
		}
	}

	public ICollection<K> Keys
	{
		get { return _dic.Keys; }
	}

	public void Add( K key, V value )
	{
		List<V> list;
		if( !_dic.TryGetValue( key, out list ) )
		{
			list = new List<V>();
			_dic.Add( key, list );
		}
		list.Add( value );
	}

	/// <summary>
	/// Removes one occurrence of value under key; the key goes when its list is empty.
	/// </summary>
	public bool Remove( K key, V value )
	{
		List<V> list;
		if( !_dic.TryGetValue( key, out list ) || !list.Remove( value ) )
		{
			return false;
		}
		if( list.Count == 0 )
		{
			_dic.Remove( key );
		}
		return true;
	}

	public void Clear()
	{
		_dic.Clear();
	}
}
