using System.Collections.Generic;

/// <summary>
/// A MultiDictionary whose Keys come in ascending order; values under one key keep the order they
/// were added in.
/// </summary>
public class MultiSortedDictionary<K, V> : MultiDictionary<K, V>
{
	public MultiSortedDictionary() : base( new SortedDictionary<K, List<V>>() )
	{
	}
}
