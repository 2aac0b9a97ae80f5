/*
 * Bridges a Unity MonoBehaviour to the game. The constructor stores the score API in a static
 * field, which each new instance overwrites, and requests embed variables. Start sizes the camera,
 * sets a 320 by 568 internal screen, and creates and initializes the game. Each OnPostRender then
 * runs one update, so Start must come first.
 */
using UnityEngine;
using System.Collections.Generic;

public class UnityGame 
{	
	private MonoBehaviour parentBehaviour;

	public static INorronorAPIWrapper norronorAPI;
	
	private Cocos2DGame game;

	public UnityGame(MonoBehaviour parent, INorronorAPIWrapper norronorAPI)
	{
		parentBehaviour = parent;
		UnityGame.norronorAPI = norronorAPI;
		UnityGame.norronorAPI.getEmbedVariables(OnEmbedVariables);
	}

	public void Start()
	{
		parentBehaviour.camera.orthographicSize = 688;
		XNAGlue.ScreenSizeInternal = new CGSize(320, 568);
		
		game = new BikeRivals.BikeRivalsGame();

		game.Initialize();
	}
	
	public void OnPostRender()
	{
		game.Update();
	}
	
	public void OnGUI()
	{
		XNAGlue.OnGUI();
	}

	/// <summary>
	/// Replaces a store URL only when its key holds a non-empty string; a null dictionary or any
	/// other value keeps the existing URL.
	/// </summary>
	private void OnEmbedVariables(Dictionary<string, object> dictionary)
	{
		if (dictionary == null)
			return;

		if (dictionary.ContainsKey("ios_url") && dictionary["ios_url"] is string && !string.IsNullOrEmpty((string)dictionary["ios_url"]))
			global.APPSTORE_URL = (string)dictionary["ios_url"];

		if (dictionary.ContainsKey("google_url") && dictionary["google_url"] is string && !string.IsNullOrEmpty((string)dictionary["google_url"]))
			global.GOOGLEPLAY_URL = (string)dictionary["google_url"];
	}
}
