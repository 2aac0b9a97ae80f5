/*
 * Loads a dictionary from user defaults, keyed by the path itself, when the path ends in
 * data.plist or data.dat, and otherwise from the file at that path. Saving always goes to user
 * defaults under the given key, then synchronizes.
 */
using System;
using UnityEngine;

public class Encryption
{
	public static NSMutableDictionary DictionaryWithContentsOfFile(string a)
	{
		if (a.EndsWith("data.plist") || a.EndsWith("data.dat"))
		{
			return NSUserDefaults.standardUserDefaults().dictionaryForKey(a);					
		}
		
		else
		{	
			return NSMutableDictionary.dictionaryWithContentsOfFile(a);

		}
	}

	public static void WriteDictionary(NSMutableDictionary a, string b)
	{
		PlayerPrefs.Save();
		
		NSUserDefaults.standardUserDefaults().setObject(a, b);
		NSUserDefaults.standardUserDefaults().synchronize();
	}

	public static void PerformObf()
	{

	}
}
