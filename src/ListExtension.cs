using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public static class ListExtension {
	/// <summary>
	/// Returns a new list of each item's Clone result in the same order; a null item throws.
	/// </summary>
	public static List<T> CloneMe<T>(this List<T> list ) where T : System.ICloneable{
		List<T> clones = new List<T> ();
		foreach( T item  in list ) {
			clones.Add( (T)item.Clone() );
		}
		return clones;
	}

	public static string ToText<T>( this List<T> original )
	{
		// Example: a List<int> of 5, 7 gives "List:System.Int32,Count :2\n0:5\n1:7\n".
		string s = "List:" + typeof( T ) + ",Count :" + original.Count;
		for( int i = 0 ; i < original.Count ; i++ )
			s += "\n" + i + ":" + original[i];
		s += "\n";
		return s;
	}

	// adds same items to list
	public static List<T> AddElement<T>(this List<T> list , T item )
	{
		// These helpers return the same list, not a copy, so calls can be chained.
		list.Add( item );
		return list;
	}

	/// <summary>
	/// if condition true then add item else not
	/// </summary>
	public static List<T> AddElementIf<T>( this List<T> list , bool condition ,  T item )
	{
		if ( condition )
			list.Add( item );
		return list;
	}

	/// <summary>
	/// adds same kind of items in range to list
	/// </summary>
	public static List<T> AddElementRange<T>( this List<T> list , IEnumerable<T> items )
	{
		list.AddRange( items );
		return list;
	}

	/// <summary>
	/// if condition true then add all items else not
	/// </summary>
	public static List<T> AddElementRangeIf<T>( this List<T> list , bool condition , IEnumerable<T> items )
	{
		if ( condition )
			list.AddRange( items );
		return list;
	}

}
