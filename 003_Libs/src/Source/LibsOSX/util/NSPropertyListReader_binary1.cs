/*
 * Parses a binary property list held in NSData into NSNumber, string, NSMutableArray and
 * NSMutableDictionary objects. initWithData checks the size and the "bplist00" header and copies
 * the bytes; read then decodes the trailer and walks the object graph from the top object. Every
 * container element is an object reference, which _readInlineObjectAtOffset resolves through the
 * offset table while guarding against cycles. Dates, data blobs and UID objects throw
 * NotSupportedException.
 */
using System;
using System.Text;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
///	This is an implementation of NSPropertyListReader according to the Binary Format spec.
///	https://opensource.apple.com/source/CF/CF-744.19/ForFoundationOnly.h
///	https://opensource.apple.com/source/CF/CF-744.19/CFBinaryPList.c.auto.html
/// </summary>
public class NSPropertyListReader_binary1 : NSObject
{
	public const string MAGIC = "bplist";
	public const string FORMAT = "00";
	
	/// <summary>
	/// Covers the fields that _readHeader takes from the end of the file: 1 + 1 + 8 + 8 + 8 bytes.
	/// </summary>
	public const int TRAILER_SIZE = 26;
	
	private NSData _data;
	private uint _length;
	private byte[] _bytes;
	
	private byte _trailerOffsetIntSize;
	private byte _trailerOffsetRefSize;
	private ulong _trailerNumObjects;
	private ulong _trailerTopObject;
	private ulong _trailerOffsetTableOffset;
	
	/// <summary>
	/// Start offsets of the objects being decoded along the current recursion path, used to detect
	/// cycles.
	/// </summary>
	private HashSet<uint> _objectsInProgress = new HashSet<uint> ();
	
	static char[] asciiStringBuffer = new char[256];
	
	public static object propertyListFromData (NSData data)
	{
		NSPropertyListReader_binary1 pl = new NSPropertyListReader_binary1().initWithData (data);
		if (pl == null)
			return null;
		object retval = pl.read();
		return retval;	
	}
	
	public NSPropertyListReader_binary1 initWithData (NSData data)
	{
		int magicLength = (MAGIC+FORMAT).Length;
		bool ok = true;
		// Needs at least the 8 header bytes plus the 26 trailer bytes, i.e. 34 bytes.
		if (ok && data.length() < magicLength + TRAILER_SIZE)
			ok = false;
		string magic = ok ? StringFromAscii (data.bytes(), 0, (uint)magicLength) : null;
		
		if (ok && magic != MAGIC+FORMAT)
			ok = false;
		
		// On failure the instance is released and null is returned, which propertyListFromData
		// passes on as null.
		if (! ok) {
			ObjectExtensions.release<NSPropertyListReader_binary1> (this);
			return null;
		}

		_data =  ObjectExtensions.copy<NSData>(data);
		_length = (uint)_data.length ();
		_bytes =  _data.bytes ();
		
		return this;
	}
	
	public override void dealloc ()
	{
		ObjectExtensions.release<NSData> (_data);
		base.dealloc ();
	}
	
	private static ulong _readIntOfSize (NSPropertyListReader_binary1 _this, uint size, ref uint offsetPtr)
	{
		ulong ret = 0;
		uint offset = offsetPtr;
		// Reads size bytes big-endian, e.g. 0x01 0x02 with size 2 gives 258, and advances the
		// caller's offset by size.
		for(uint i = 0; i < size; i++)
		{
			ret <<= 8;
			ret |=  _this._bytes[offset];
			offset++;
		}
		offsetPtr += size;
		return ret;
	}
	
	private static float floatFromULongBits (ulong val)
	{
		// GetBytes and ToSingle both use machine byte order, so on a little-endian machine the
		// float comes from the value's low 32 bits.
		byte[] data = BitConverter.GetBytes (val);
		return BitConverter.ToSingle (data, 0);
	}
	
	private static double doubleFromULongBits (ulong val)
	{
		byte[] data = BitConverter.GetBytes (val);
		return BitConverter.ToDouble (data, 0);
	}
		
	public static string StringFromAscii(byte[] data, uint offset, uint length)
    {
        if (asciiStringBuffer.Length < length)
            asciiStringBuffer = new char[length];
		for(uint i = 0 ; i < length; i++)
		{
			byte b = data [offset + i];
			char c = (char)b;
			asciiStringBuffer[i] = c;
		}
		return new string (asciiStringBuffer, 0, (int)length);
	}
	
	public static byte[] StringToAscii (string s)
    {
		byte[] result = new byte[s.Length];
		for(int i = 0; i < s.Length; i++)
		{
			char c = s[i];
			if (c <= 127)
				result[i] = (byte)c;
			else
				result[i] = 0x3F; // '?'
		}
		return result;
	}
	
	private static double _readFloatOfSize(NSPropertyListReader_binary1 _this, uint size, ref uint offsetPtr)
    {
        ulong bits = _readIntOfSize(_this, size, ref offsetPtr);
		if (size == 4)
		{
			uint fbits = (uint)bits;
			return floatFromULongBits (fbits);
		}
		else if (size == 8)
			return doubleFromULongBits (bits);
		else
			throw new Exception("Invalid size" + "Don't know how to read float of size %u" + size);
	}
	
	public void _readHeader()
	{
		uint offset = _length - TRAILER_SIZE;
		_trailerOffsetIntSize = (byte)_readIntOfSize (this, 1, ref offset);
		_trailerOffsetRefSize = (byte)_readIntOfSize (this, 1, ref offset);
		_trailerNumObjects = _readIntOfSize (this, 8, ref offset);
		_trailerTopObject = _readIntOfSize (this, 8, ref offset);
		_trailerOffsetTableOffset = _readIntOfSize (this, 8, ref offset);
	}

	private static ulong ReadSizedInt(NSPropertyListReader_binary1 bplist, ulong offset, byte size)
	{
		uint fileStart = 0;
		uint fileLen = bplist._length;
		ulong result = 0;
		uint at = (uint)(fileStart + offset);
		do
		{
			result = (ulong)((result << 8) | bplist._bytes[at++]);
		} while (--size != 0);
		return result;
	}

	private static bool ReadSelfSizedInt(NSPropertyListReader_binary1 bplist, ulong offset, ref ulong outValue, ref uint outSize)
	{
		uint fileStart = 0;
		uint fileLen = bplist._length;
		// The low nibble of the marker gives the size as a power of two, e.g. marker 0x12 means 4
		// bytes; outSize adds the marker byte, giving 5.
		uint size = (uint)(1 << (int)(bplist._bytes[fileStart + offset] & 0xF));
		if (size > 8)
			return false;
		if (offset + 1 + size > fileLen)
			return false;
		ulong val = ReadSizedInt(bplist, offset + 1, (byte)size);
		outValue = val;
		outSize = size + 1;
		return true;
	}
	
	private static void _checkLength (NSPropertyListReader_binary1 _this, uint offset, ulong length, ulong elementSize)
	{
		if (length == 0)
			return;
		ulong remaining = offset < _this._length ? (ulong)(_this._length - offset) : 0;
		// Dividing instead of multiplying avoids overflow: with 10 bytes left and 2-byte elements,
		// a length of 6 exceeds 5 and throws. A zero element size throws for any nonzero length.
		if (elementSize == 0 || length > remaining / elementSize)
			throw new Exception ("Invalid length in plist");
	}
	
	private static object ExtractUID (NSPropertyListReader_binary1 bplist, ulong offset)
	{
		throw new NotSupportedException ("UID objects are not supported");
	}
	
	private static object _readObjectAtOffset (NSPropertyListReader_binary1 _this, ref uint offset)
	{
		uint base_offset = 0;
		byte marker = _this._bytes [base_offset + offset];
		offset++;
		// Single-byte markers: 0x00 becomes DBNull, and 0x08 and 0x09 become false and true.
		if (marker == 0x00)
			return System.Convert.DBNull;
		if (marker == 0x08)
			return NSNumber.numberWithBool (false);
		if (marker == 0x09)
			return NSNumber.numberWithBool (true);
		
		byte high = (byte)(marker >> 4);
		byte low = (byte)(marker & 0xF);
		if (high == 1)
		{
			// An integer of 2^low bytes, e.g. marker 0x11 reads 2 bytes. It is always returned as
			// a long NSNumber, and the cast reinterprets an 8-byte value as signed.
			uint fieldSize = ((uint)(1 << (int)low));
			ulong val = _readIntOfSize(_this, fieldSize, ref offset);
			return NSNumber.numberWithLong ((long)val);
		}
		else if (high == 2)
		{
			uint fieldSize = ((uint)(1 << (int)low));
			ulong bits = _readIntOfSize (_this, fieldSize, ref offset);
			// A 4-byte real keeps float precision and an 8-byte real is narrowed to float; other
			// sizes return a plain boxed double 0 rather than an NSNumber.
			if (fieldSize == 4)
			{
				uint fbits = (uint)bits;
				return NSNumber.numberWithFloat (floatFromULongBits(fbits));
			}
			else if (fieldSize == 8)
				return NSNumber.numberWithFloat ((float)doubleFromULongBits (bits));
			else
				return (double)0;
		}
		else if (high == 3)
		{
			throw new NotSupportedException ("Date objects are not supported");
		}
		else if (high == 4 || high == 5 || high == 6 || high == 8 || high == 10 || high == 13)
		{
			ulong length = 0;
			// Lengths below 15 sit in the low nibble; 0xF means an integer object follows, e.g.
			// 0x10 0x14 gives length 20.
			if (low != 0xF) {
				length = (ulong)low;
			} else {
				object number = _readObjectAtOffset (_this, ref offset);
				length = ObjectExtensions.ulongValue (number);
			}
			if (high == 4)
			{
				throw new NotSupportedException ("Data objects are not supported");
			}
			else if (high == 5)
			{
				_checkLength (_this, offset, length, 1);
				return Encoding.ASCII.GetString (_this._bytes, (int)offset, (int)length);
			}
			else if (high == 6)
			{
				_checkLength (_this, offset, length, 2);
				// The length counts UTF-16 code units, so the byte count is twice the length.
				return Encoding.BigEndianUnicode.GetString (_this._bytes, (int)offset, (int)length * 2);
			}
			else if (high == 8)
			{
				return ExtractUID (_this, offset - 1);
			}
			else if (high == 10)
			{
				_checkLength (_this, offset, length, _this._trailerOffsetRefSize);
				object[] subs = new object[length];
				// Each element is a reference of _trailerOffsetRefSize bytes, resolved to its
				// object through the offset table.
				for (ulong i = 0; i < length; i++)
				{
					subs[i] = _readInlineObjectAtOffset (_this, ref offset);
				}
				object array = ((NSArray)new NSMutableArray()).initWithObjects (subs, (int)length);
				return array;
			}
			else if (high == 13)
			{
				// Dictionary
				_checkLength (_this, offset, length, (ulong)_this._trailerOffsetRefSize * 2);
				// All key references come first, then all value references; each key is turned
				// into a string with ToString.
				string[] keys = new string[length];
				ulong i  = 0;
				for(; i < length; i++)
				{
					keys[i] = _readInlineObjectAtOffset (_this, ref offset).ToString ();
				}
				object[] values = new object[length];
				i  = 0;
				for(; i < length; i++)
				{
					values[i] = _readInlineObjectAtOffset (_this, ref offset);
				}
				
				object dict = new NSMutableDictionary().initWithObjects (values, keys, (int)length);
				return dict;
			}			
		}
		
		throw new Exception ("Unknown marker in plist" + "Unable to read marker 0x%uX" + marker);
	}
	
	private static object _readInlineObjectAtOffset (NSPropertyListReader_binary1 _this, ref uint offset)
	{
		uint objectRefOffset = (uint)_readIntOfSize (_this, _this._trailerOffsetRefSize, ref offset);
		// The reference is an index into the offset table: with 2-byte offsets, a table at 100 and
		// reference 3, the object's offset is read from bytes 106 and 107.
		objectRefOffset = (uint)_this._trailerOffsetTableOffset + objectRefOffset * _this._trailerOffsetIntSize;
		objectRefOffset = (uint)_readIntOfSize (_this, _this._trailerOffsetIntSize, ref objectRefOffset);
		uint objectStart = objectRefOffset;
		// A start offset already in the set means the object contains itself along the current
		// path; removing it in finally lets the same object appear again at sibling positions.
		if (!_this._objectsInProgress.Add (objectStart))
			throw new Exception ("Circular object reference in plist");
		object obj;
		try
		{
			obj = _readObjectAtOffset (_this, ref objectRefOffset);
		}
		finally
		{
			_this._objectsInProgress.Remove (objectStart);
		}
		return obj;
	}
	
	public object read ()
	{
		object result = null;
		try
		{
			_readHeader ();
			// Decoding starts 8 bytes in plus the trailer's top-object value, so a value of 0
			// starts just after the header.
			uint offset = (uint)(MAGIC+FORMAT).Length + (uint)_trailerTopObject;
			result = _readObjectAtOffset(this, ref offset);
		}
		catch (Exception ex)
		{
			// rethrow
			throw ex;			
		}
		return ObjectExtensions.autorelease<object> (result);
	}
}
