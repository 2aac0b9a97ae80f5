using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Resolves resource names against the "Content\" directory through the filelist.txt index rather
/// than the file system.
/// </summary>
public class NSBundle : NSObject
{
	const string contentDirectory = "Content\\";		
	public static NSBundle bundle = new NSBundle ();
	NSMutableDictionary info;
	Dictionary<string, bool> fileList;

	public static NSBundle mainBundle ()
	{
		return bundle;
	}

	public string resourcePath ()
	{   
		return "Content";
	} 

	public string pathForResource (string name, string type, string inDirectory = null)
	{	
		// With no type given, the extension is split off the name. Names not already under
		// Content\ get that prefix.
		string nameWithoutExtension = name;
		if (string.IsNullOrEmpty (type)) 
		{
			type = NSString.pathExtension (nameWithoutExtension);
			nameWithoutExtension = NSString.stringByDeletingPathExtension(nameWithoutExtension);
		}
		string resultPath = nameWithoutExtension;
		
		if (inDirectory != null)			
			nameWithoutExtension = NSString.stringByAppendingPathComponent (inDirectory, nameWithoutExtension);
		
		// Only a backslash prefix counts as already being under Content.
		if (!nameWithoutExtension.StartsWith (contentDirectory))
		{
			// For png requests the first hit among .png, .jpg, .jpeg and .xnb wins, each with
			// localized variants tried first. If none match, the method returns null without
			// trying the other branches.
			if (type == "png")
			{
				//existing extensions take precedence
				string p = contentDirectory+nameWithoutExtension;
				if (LocalizedFileExists (p, ".png", out resultPath))
					return resultPath;
				
				if (LocalizedFileExists (p, ".jpg", out resultPath))
					return resultPath;
				if (LocalizedFileExists (p, ".jpeg", out resultPath))
					return resultPath;
				if (LocalizedFileExists (p, ".xnb", out resultPath))
					return resultPath;
				
				return null;
			}
			else if (string.IsNullOrEmpty(type))
			{
				// probably looking up parts of a plist file
				nameWithoutExtension = contentDirectory + name;
				if (LocalizedFileExists (nameWithoutExtension, out resultPath))
					return resultPath;
			}
			else
			{
				if (LocalizedFileExists (contentDirectory+nameWithoutExtension, "."+type, out resultPath))
					return resultPath;
			}
				
		}
		else if (LocalizedFileExists(nameWithoutExtension, (type != null) ? ("."+type) : "", out resultPath))
			return resultPath;
		
		return null;
	}

	public NSDictionary infoDictionary ()
	{
		// NSBundle-Info.plist is tried before Info.plist. If neither loads, a dictionary holding
		// only CFBundleVersion "0.0.0" is cached and returned.
		if (info == null){
			info = NSMutableDictionary.dictionaryWithContentsOfFile ("Content\\NSBundle-Info.plist");	
			
			if (info == null)
				info = NSMutableDictionary.dictionaryWithContentsOfFile ("Content\\Info.plist");
		}
		
		if (info == null)
		{
			info = NSMutableDictionary.dictionary();
			info.setObject("0.0.0", "CFBundleVersion");
			StdC._NYI("NSBundle.infoDictionary using dummy value for CFBundleVersion");
		}
		return info;
	}
	
	void ReadFileList ()
	{
		// The index is loaded once. A missing file leaves an empty index, so every later
		// FileExists returns false instead of retrying.
		if (fileList != null)
			return;

		string list = NSFileManager.defaultManager ()._readFileAsString ("Content\\filelist.txt");
		if (list == null) {
			id.NSLog ("WARNING: filelist.txt not found, pathsForResourcesOfType will return empty set.");
			fileList = new Dictionary<string, bool> ();
			return;
		}
		// Both line-ending styles are split and blank lines dropped. Entries are relative to
		// Content\ and matched exactly, case included.
		string[] lines = list.Split (new []{"\r\n", "\n"}, StringSplitOptions.RemoveEmptyEntries);
		fileList = new Dictionary<string, bool> (lines.Length);
		foreach (var l in lines)
			fileList[l] = true;
	}
	
	public bool FileExists (string path)
	{
		// Forward slashes become backslashes before matching. Paths outside Content\ are always
		// reported missing.
		path = path.Replace("/", "\\");
		if (!path.StartsWith (contentDirectory))
			return false;
		ReadFileList ();
		path = path.Substring (contentDirectory.Length);
		return fileList.ContainsKey (path);
	}
      /// <summary>
      /// 	Gets the localized path to another file. For example, if path = "Content/path/to/file.jpg", returns "Content/path/to/file.en_US.jpg"
      /// </summary>
      /// <returns>The path1.</returns>
      /// <param name="pathWithoutExtension">Path without extension.</param>
      /// <param name="extensionIncludingDot">Extension including dot.</param>
      internal static string LocalizedPath1(string pathWithoutExtension, string extensionIncludingDot)
      {
          return pathWithoutExtension + "." + NSObject.CurrentCultureName + extensionIncludingDot;
      }     
      
      /// <summary>
      /// 	Gets the localized path to another file. For example, if path = "Content/path/to/file.jpg", returns "Content/path/to/file.en_US.jpg"
      /// </summary>
      /// <returns>The path1.</returns>
      /// <param name="path">Path.</param>
      internal static string LocalizedPath1(string path)
      {
          string extension = System.IO.Path.GetExtension(path);
          return LocalizedPath1(path.Substring(0,path.Length - extension.Length), extension);
      }
      
      /// <summary>
      /// 	Gets the localized path to another file. For example, if path = "Content/path/to/file.jpg", returns "Content/path/to/file.en.jpg"
      /// </summary>
      /// <returns>The path2.</returns>
      /// <param name="pathWithoutExtension">Path without extension.</param>
      /// <param name="extensionIncludingDot">Extension including dot.</param>
      internal static string LocalizedPath2(string pathWithoutExtension, string extensionIncludingDot)
      {
          return pathWithoutExtension + "." + NSObject.CurrentLanguage + extensionIncludingDot;
      }
      
      /// <summary>
      /// 	 Gets the localized path to another file. For example, if path = "Content/path/to/file.jpg", returns "Content/path/to/file.en.jpg"
      /// </summary>
      /// <returns>The path2.</returns>
      /// <param name="path">Path.</param>
      internal static string LocalizedPath2(string path)
      {
          string extension = System.IO.Path.GetExtension(path);
          return LocalizedPath2(path.Substring(0,path.Length - extension.Length), extension);
      }
      
      /// <summary>
      /// 	Find the localized asset which most closely matches the current locale and return its path, else the generic.
      /// </summary>
      /// <returns><c>true</c>, if exists localized was filed, <c>false</c> otherwise.</returns>
      /// <param name="pathWithoutExtension">The path without extension.</param>
      /// <param name="extensionIncludingDot">The extension including dot.</param>
      /// <param name="localizedPath">Localized path.</param>
	internal bool LocalizedFileExists(string pathWithoutExtension, string extensionIncludingDot, out string localizedPath)
	{
		// Tries the full culture name, then the language, then the unlocalized path. Example: stem
		// "Content\a", extension ".png" and culture en_US check "Content\a.en_US.png",
		// "Content\a.en.png", then "Content\a.png". On failure the out value is the unlocalized
		// path.
		string testPath = LocalizedPath1(pathWithoutExtension, extensionIncludingDot);
		if (testPath != null && FileExists(testPath))
		{
			localizedPath = testPath;
			return true;
		}
		testPath = LocalizedPath2(pathWithoutExtension, extensionIncludingDot);
		if (FileExists(testPath))
		{
			localizedPath = testPath;
			return true;
		}
		localizedPath = pathWithoutExtension + extensionIncludingDot;
		return FileExists(localizedPath);
	}
      
	internal bool LocalizedFileExists(string path, out string localizedPath)
	{
		// Splits at the last extension. With none, the whole path is the stem and the extension is
		// empty.
		string extension = System.IO.Path.GetExtension(path);
		return LocalizedFileExists(path.Substring(0,path.Length - extension.Length), extension, out localizedPath);
    }

	public NSArray pathsForResourcesOfType (string type, string directory)
	{		
		ReadFileList();		
		NSMutableArray files = NSMutableArray.arrayWithCapacity (100);		
		// Matching is by suffix and prefix on index entries, which lack the Content\ prefix, so
		// returned paths are relative. A null directory matches all entries.
		foreach (string file in fileList.Keys) {
			if (file.EndsWith (type) && (directory == null || file.StartsWith(directory)))	{
				files.addObject (file);
			}
		}
		return files;
	}
}
