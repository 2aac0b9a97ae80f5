/*
 * Hosts a UnityGame, forwarding Unity's post-render and GUI callbacks to it and logging any
 * exception instead of letting it escape. The game receives a wrapper around the NorronorAPI
 * component taken from the scene object named "NorronorAPI". The nested wrapper maps the game's
 * highscore and embed-variable calls onto that component.
 */
using UnityEngine;
using System.Collections.Generic;

public class BikeRivalsTest : MonoBehaviour
{
	private UnityGame game;
	private NorronorAPI _norronorAPI;
	private NorronorAPIWrapper norronorWrapper;
	
	private void Start() {
		var go = GameObject.Find( "NorronorAPI" ).gameObject;
		_norronorAPI = go.GetComponent<NorronorAPI>();

		GL.PushMatrix();
		norronorWrapper = new NorronorAPIWrapper(_norronorAPI);
		game = new UnityGame(this, norronorWrapper);
		game.Start();
	}
	
	public void OnPostRender() {
		GL.PushMatrix();
		// The x range is -284 to 284 and the y range is -160 to 160, with depth clipped to
		// -100..100, so the game draws in a 568 by 320 unit space centred on the origin.
		GL.LoadProjectionMatrix(Matrix4x4.Ortho(-284, 284, -160, 160, -100, 100));
		GL.PushMatrix();
		try {
			game.OnPostRender();
		} catch (System.Exception e) {
			Debug.LogError("Exception in game.OnPostRender()!!!!! Details follow:");
			Debug.LogException(e);
		} finally {
			// Both pops run in finally, matching the two pushes even when the game throws.
			GL.PopMatrix();
			GL.PopMatrix();
		}
	}
	
	public void OnGUI() {
		try {
			game.OnGUI();
		} catch (System.Exception e) {
			Debug.LogError("Exception in game.OnGUI()!!!!! Details follow:");
			Debug.LogException(e);
		}
	}
	
	public class NorronorAPIWrapper : INorronorAPIWrapper {
		private NorronorAPI norronorAPI;
		private System.Action<Dictionary<string, object>> embedVariablesCallback;
		
		public NorronorAPIWrapper(NorronorAPI norronorAPI) {
			this.norronorAPI = norronorAPI;
		}
		
		public void postHighscore(int score) {
			norronorAPI.SaveHighscore(score);
		}
		
		public void postHighscore(int score, int level) {
			// The int level is cast unchecked, so a negative level wraps; -1 becomes 4294967295.
			norronorAPI.SaveHighscore(score, (uint)level);
		}
		
		public void postHighscore(int score, int level, string name) {
			norronorAPI.SaveHighscore(score, (uint)level, name);
		}
		
		public void launchHighscores() {
			norronorAPI.ShowHighscores();
		}
		
		public void launchHighscores(int level) {
			norronorAPI.ShowHighscores((uint)level);
		}
		
		public void launchHighscores(int level, string name) {
			norronorAPI.ShowHighscores((uint)level, name);
		}
		
		public void getEmbedVariables(System.Action<Dictionary<string, object>> callback) {
			embedVariablesCallback = callback;
			// The callback is stored and invoked later from the event handler rather than returned
			// directly.
			norronorAPI.EmbedVariablesReceived += OnEmbedVariables;
			norronorAPI.GetEmbedVariables();
		}
		
		private void OnEmbedVariables(System.Object sender, com.norronor.EmbedVariablesEventArgs args)
		{
			Debug.LogWarning("Got embed vars!");
			if (embedVariablesCallback != null) {
				embedVariablesCallback(args.EmbedVariables.Dictionary);
			}
		}
	}
}
