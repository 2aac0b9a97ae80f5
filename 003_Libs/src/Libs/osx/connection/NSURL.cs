using UnityEngine;
 

public class NSURL : NSObject 
{
	public string url {
		get;
		set;
	} 

	public static NSURL URLWithString (string url)
	{
		NSURL nsurl = new NSURL (){ url = url };
		return nsurl;
	}
	
	public static NSURL fileURLWithPath (string path)
	{
		NSURL nsurl = new NSURL (){ url = "file:///" + path };
		return nsurl;
	}
}
