using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

/// <summary>
///	Writes a property list in the Binary Format that NSPropertyListReader_binary1 reads (top object first,
///	4-byte references and offsets) of what GhostRecorder saves: NSNumber (int / float), ASCII string, NSArray, NSDictionary.
/// </summary>
public class NSPropertyListWriter_binary1 : NSObject
{
	private List<byte[]> _objects = new List<byte[]> ();

	public static NSData dataFromPropertyList (object plist)
	{
		NSPropertyListWriter_binary1 pl = new NSPropertyListWriter_binary1 ();
		pl._addObject (plist);
		MemoryStream o = new MemoryStream ();
		o.Write (Encoding.ASCII.GetBytes (NSPropertyListReader_binary1.MAGIC + NSPropertyListReader_binary1.FORMAT));
		List<int> offsets = new List<int> ();
		foreach (byte[] b in pl._objects) {
			offsets.Add ((int)o.Length);
			o.Write (b);
		}
		long table = o.Length;
		foreach (int offset in offsets)
			o.Write (_bigEndian ((ulong)offset, 4));
		o.Write (new byte[] { 0, 0, 0, 0, 0, 0, 4, 4 });
		o.Write (_bigEndian ((ulong)offsets.Count, 8));
		o.Write (_bigEndian (0, 8));
		o.Write (_bigEndian ((ulong)table, 8));
		byte[] bytes = o.ToArray ();
		return (NSData)new NSData ().initWithBytesNoCopy (bytes, bytes.Length);
	}

	private static byte[] _bigEndian (ulong val, int size)
	{
		byte[] r = new byte[size];
		for (int i = size - 1; i >= 0; i--, val >>= 8)
			r[i] = (byte)val;
		return r;
	}

	// a marker with its count: in the low nibble, or 0xF and an int
	private static void _addMarker (List<byte> b, int high, int count)
	{
		b.Add ((byte)(high << 4 | Math.Min (count, 0xF)));
		if (count >= 0xF) {
			b.Add (0x12);
			b.AddRange (_bigEndian ((ulong)count, 4));
		}
	}

	// appends the object (after it, the objects it holds); returns its index
	private int _addObject (object value)
	{
		int index = _objects.Count;
		_objects.Add (null);
		if (value is NSNumber)
			value = ((NSNumber)value)._rawNumber;
		List<byte> b = new List<byte> ();
		if (value is float) {
			b.Add (0x22);
			b.AddRange (_bigEndian (BitConverter.SingleToUInt32Bits ((float)value), 4));
		} else if (value is string) {
			_addMarker (b, 5, ((string)value).Length);
			b.AddRange (Encoding.ASCII.GetBytes ((string)value));
		} else if (value is NSDictionary) {
			NSDictionary d = (NSDictionary)value;
			_addMarker (b, 13, d.count ());
			List<int> refs = new List<int> ();
			foreach (string key in d.Keys)
				refs.Add (_addObject (key));
			foreach (object item in d.Values)
				refs.Add (_addObject (item));
			foreach (int r in refs)
				b.AddRange (_bigEndian ((ulong)r, 4));
		} else if (value is NSArray<object>) {
			List<int> refs = new List<int> ();
			foreach (object item in (NSArray<object>)value)
				refs.Add (_addObject (item));
			_addMarker (b, 10, refs.Count);
			foreach (int r in refs)
				b.AddRange (_bigEndian ((ulong)r, 4));
		} else {
			b.Add (0x13);
			b.AddRange (_bigEndian ((ulong)Convert.ToInt64 (value), 8));
		}
		_objects[index] = b.ToArray ();
		return index;
	}
}
