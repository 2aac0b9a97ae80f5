/*
 * Enumerates an IList from last element to first without copying it, reading Count once at the
 * start of each pass; the non-generic class fixes the element type to object.
 */
using System.Collections;
using System.Collections.Generic;

public class ReverseEnum<T> : IEnumerable<T> {
    protected IList<T> list;
    public ReverseEnum(IList<T> list) {
        this.list = list;
    }
    public IEnumerator<T> GetEnumerator() {
        for(int i = list.Count - 1; i >= 0; i--) {
            yield return list[i];
        }
    }
    IEnumerator IEnumerable.GetEnumerator() {
        for(int i = list.Count - 1; i >= 0; i--) {
            yield return list[i];
        }
    }
    
}

public class ReverseEnum : ReverseEnum<object> {
    public ReverseEnum(IList<object> list) : base(list) {
    }
}
