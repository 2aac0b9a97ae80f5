/*
 * Gives C# arrays and lists C++-style size, clear, push_back and pop_back. It also defines
 * std.vector and std.map structs that wrap a lazily created List or Dictionary. Because both are
 * structs, a default value has a null backing collection. empty, size, clear, pop_back and
 * contains treat that as empty; push_back, the map setter and begin create the collection; the
 * vector indexer and insert need it to exist already. Copies of a struct share the backing
 * collection once it exists. global.reverse swaps vector elements in place over a half-open range.
 */
using System.Collections.Generic;

// some C++ std extensions

public static class StdExtensions
{
	public static int size<T> (this T [] list)
	{
		return list.Length;
	}
	
	public static int size<T> (this List<T> list)
	{
		return list.Count;
	}
	
	public static void clear<T> (this List<T> list)
	{
		list.Clear ();
	}
 
    public static void pop_back<T>(this List<T> list)
    {
        // An empty list is left unchanged instead of raising the error RemoveAt would give.
        if (list.Count == 0)
            return;
        list.RemoveAt (list.Count - 1);
    }
 
    public static void push_back<T>(this List<T> list, T value)
    {
        list.Add (value);
    }
}

namespace std
{
	public struct vector<T>
	{
	    List<T> data;
	    /// <summary>
	    /// Copies other[begin] to other[end-1] into a fresh list, e.g. begin 2 and end 5 copy
	    /// indexes 2, 3 and 4; end &lt;= begin gives an empty vector.
	    /// </summary>
	    public vector (vector<T> other, int begin, int end)
	    {
	        data = new List<T>();
	        for(int i = 0; i < end - begin; i++)
	            data.Add(other[begin+i]);
	    }
	    
	    public void _cpp_destructor_ ()
	    {
	        // Empties the shared list but keeps it, so copies of this vector also see it empty.
	        clear ();
	    }
	    
		public void insert (int location, vector<T> other, int begin, int end)
		{
		    // location is incremented each step, so the source order is kept; e.g. inserting [a,b]
		    // at 1 into [x,y] gives [x,a,b,y].
		    for (int i = begin; i < end; i++)
		        data.Insert (location++, other[i]);
		}
		
		public bool empty ()
		{
		    return data == null || data.Count == 0;
		}

		public int size ()
		{
		    if (data == null)
		        return 0;
		    return data.Count;
		}
		
		public void push_back (T t)
		{
		    if (data == null)
		        data = new List<T> ();
		    data.Add (t);
		}
		
		public void pop_back ()
		{
		    if (data != null && data.Count > 0)
		    {
		        data.RemoveAt (data.Count - 1);
		    }
		}
		
		public void clear()
		{
		    if (data != null)
		    {
		        data.Clear ();
		    }
		}

		public T this [int i]
		{
		    get { return data [i]; }
		    set { data [i] = value; }
		}
		
		public List<T>.Enumerator begin ()
		{
		    // Creates the list so an enumerator exists even for a default vector.
		    if (data == null)
		        data = new List<T>();
		    return data.GetEnumerator();
		}
		
		void end ()
		{
		}
	}
	
	public struct map<K,T>
	{
	    Dictionary<K, T> data;
	    
        public bool empty ()
		{
		    return data == null || data.Count == 0;
		}

		public int size ()
		{
		    if (data == null)
		        return 0;
		    return data.Count;
		}

		public void clear()
		{
		    if (data != null)
		    {
		        data.Clear ();
		    }
		}
		
		public bool contains (K key)
		{
		    if (data == null)
		        return false;
		    return data.ContainsKey (key);
		}


		public T this [K i]
		{
		    get {
		        // A default map reads as default(T), but a missing key in an existing map throws
		        // KeyNotFoundException.
		        if (data == null)
		            return default(T);
		        return data [i];
		    }
		    
		    set {
		        if (data == null)
		            data = new Dictionary<K, T>();
		        data [i] = value; 
		    }
		}
	}
	        
    public class global
    {
	    /// <summary>
	    /// Reverses the half-open range [begin, end): begin 0, end 4 swaps 0 with 3, then 1 with 2.
	    /// vec is passed by value, but its indexer writes through the shared list, so the caller
	    /// sees the change.
	    /// </summary>
	    public static void reverse<T> (vector<T> vec, int begin, int end)
		{
			for (int i = begin, j = end - 1; i < j; i++, j--)
			{
				var tmp = vec [i];
				vec [i] = vec [j];
				vec [j] = tmp;
			}
		}
	}
}
