/*
 * Reads and writes file bytes for two kinds of path. Paths starting with "isostore:" map to files
 * under Unity's persistentDataPath, and other paths go to the bundle or to Unity Resources text
 * assets. The one shared NSFileManager opens streams for the binary and UTF-8 readers, and NSData
 * wraps the resulting arrays.
 */
using System;
using System.Text;
using System.Diagnostics;
using System.IO;

public class NSFileManager : NSObject {
	static NSFileManager instance = new NSFileManager();
	
	[DebuggerStepThrough]
	public static NSFileManager defaultManager() {
		return instance;
	}
	
	public bool fileExistsAtPath(string path) {
		if(path == null) return false;
		if(path.StartsWith("isostore:")) return File.Exists(_isostorePath(path));
		// resource path?
		path = path.Replace("titlecontainer:", "");
		// After the prefix is removed, one leading slash or backslash is dropped:
		// "titlecontainer:/data/a.txt" reaches the bundle as "data/a.txt".
		if(path.StartsWith("\\") || path.StartsWith("/"))
			path = path.Substring(1);
		return
			NSBundle.mainBundle().FileExists(path);
	}

	public void removeItemAtPath(string path, ref NSError error) {
		StdC._TESTTHIS_();
		try {
			if(!path.StartsWith("isostore:")) return;
		} catch (Exception e) { id.Log("EXCEPTION: " + e.Message);}
	}

	public NSData contentsAtPath(string path) {
		var data = _readFileAsBinary(path);
		if(data == null) return null;
		return new NSData().initWithBytesNoCopy(data, data.Length) as NSData;
	}

	public Stream _getFileStreamForReading(string path) {
		try {
			Stream stream = null;
			
			if(path.StartsWith("isostore:"))
				return File.Exists(_isostorePath(path)) ? File.OpenRead(_isostorePath(path)) : null;
			{
				// Only the file name is used for the Resources lookup, so "levels/one.txt" and
				// "other/one.txt" both ask for "one.txt"; the asset's bytes go into a MemoryStream
				// that the caller disposes.
				var bf = UnityEngine.Resources.Load(NSString.lastPathComponent(path), typeof(UnityEngine.TextAsset)) as UnityEngine.TextAsset;
				if(bf == null) return null;
				var data = bf.bytes;
				
				stream = new MemoryStream(data);
				return stream;
			}

		} catch(Exception e) {
			// Any failure returns null; a missing file is not logged, other exceptions are.
			if(!(e is FileNotFoundException))
				id.Log("EXCEPTION: " + e.Message);
			return null;
		}
	}
	
	
	// "isostore:" paths (the Documents folder) are files in the player's folder
	internal static string _isostorePath(string path) {
		// "isostore:save/a.dat" becomes persistentDataPath combined with "save/a.dat".
		return Path.Combine(UnityEngine.Application.persistentDataPath, path.Substring("isostore:".Length));
	}

	public bool createFileAtPath(string path, NSData data, NSDictionary attributes) {
		if(!path.StartsWith("isostore:")) return false;
		// The folder is created first because WriteAllBytes fails when the target directory is
		// missing; paths without "isostore:" are refused with false.
		Directory.CreateDirectory(Path.GetDirectoryName(_isostorePath(path)));
		File.WriteAllBytes(_isostorePath(path), data.bytes());
		return true;
	}
	
	internal byte[] _readFileAsBinary(string path) {
		byte[] r;
		using (Stream stream = _getFileStreamForReading(path)) {
			if(stream == null) return null;
			var br = new BinaryReader(stream);
			r = br.ReadBytes((int) stream.Length);
		}
		return r;
	}
	
	public string _readFileAsString(string path) {
		using (Stream stream = _getFileStreamForReading(path)) {
			if(stream == null) return null;
			var sr = new StreamReader(stream, Encoding.UTF8);
			return sr.ReadToEnd();
		}
	}
}

public class NSData : NSObject, NSCopying {
	internal byte[] _bytes;
	

	//////// Exports ////////

	public int length() { return _bytes.Length; }
	public int Length { get { return _bytes.Length; } }
	
	public byte[] bytes() { return _bytes; }
	public byte[] Bytes { get { return _bytes; } }
	
	//////// Code ////////

	public override object copyWithZone(NSZone unused) {
		return (new NSData()).initWithBytes(_bytes, this.Length);
	}
	
	//////// Init ////////

	public object initWithBytes(byte[] bytes, int length) {
		// Copies the first length bytes, so the source must hold at least that many, and later
		// changes to it do not show in this NSData.
		_bytes = new byte[length];
		Array.Copy(bytes, _bytes, length);
		return this;
	}

	public object initWithBytesNoCopy(byte[] bytes, int length) {
		// Shares the caller's array only when length covers it exactly; a shorter length falls
		// back to a copy of that prefix, so the stored array matches Length.
		if(bytes.Length != length) return initWithBytes(bytes, length);
		this._bytes = bytes;
		return this;
	}

	public object initWithContentsOfFile(string path) {
		var d = NSFileManager.defaultManager().contentsAtPath(path) as NSData;
		if(d == null) return null;
		return
			this.initWithBytesNoCopy(d.Bytes, d.Length);
	}

	public static NSData dataWithContentsOfFile(string path) {
		var r = NSFileManager.defaultManager().contentsAtPath(path);
		return r;
	}

	public static NSData dataWithContentsOfFile(string path, NSDataReadingOptions options, ref NSError error) {
		var r = (NSData)NSFileManager.defaultManager().contentsAtPath(path);
		// error is set only on failure; on success whatever the caller passed in is left as it
		// was.
		if(r == null) error = NSError.errorWithDomain("NSData.dataWithContentsOfFile.FileNotFound", 1, null);
		return r;
	}
}

public enum NSDataReadingOptions {
}
