/*
 * Lets enumerators be read one item at a time, returning null once exhausted, so a null element
 * cannot be told apart from the end.
 */
using System.Collections.Generic;
using System.Collections;

public static class IEnumeratorExtensions {
	public static object nextObject(this IEnumerator e) {
		if(e.MoveNext())
			return e.Current;
		else
			return null;
	}

	public static T nextObject<T>(this IEnumerator<T> e) where T : class {
		if(e.MoveNext())
			return e.Current;
		else
			return null;
	}

	/// <summary>
	/// Takes the struct key enumerator by ref, so MoveNext advances the caller's variable and not a
	/// copy.
	/// </summary>
	public static K nextObject<K, T>(ref Dictionary<K, T>.KeyCollection.Enumerator e) where K : class {
		if(e.MoveNext())
			return e.Current;
		else
			return null;
	}
}

public class _NSDictionaryKeyEnumerator<K, T> where K : class {
	/// <summary>
	/// Kept in a non-readonly field, so MoveNext advances the stored struct itself.
	/// </summary>
	private Dictionary<K, T>.KeyCollection.Enumerator enumerator;
	public _NSDictionaryKeyEnumerator(Dictionary<K, T>.KeyCollection.Enumerator e) {
		enumerator = e;
	}
	public K nextObject() {
		if(enumerator.MoveNext())
			return enumerator.Current;
		else
			return null;
	}
}
