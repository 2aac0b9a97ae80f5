// Stand-in for the Norronor highscore SDK (NorronorAPI component): keeps scores per level and prints them.
// The plain stand-in: no game server is rebuilt. Scores are kept in memory for the run, per level; ShowHighscores
// prints a level's scores to standard output (the game posts times in milliseconds: shown as seconds, best first).
// GetEmbedVariables raises EmbedVariablesReceived with no variables.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class NorronorAPI : MonoBehaviour
{
	public event EventHandler<com.norronor.EmbedVariablesEventArgs> EmbedVariablesReceived;

	// level -> scores posted; level names as last given
	Dictionary<uint, List<int>> scores = new Dictionary<uint, List<int>>();
	Dictionary<uint, string> levelNames = new Dictionary<uint, string>();

	public void SaveHighscore(int score) { SaveHighscore(score, 0); }

	public void SaveHighscore(int score, uint level) { SaveHighscore(score, level, null); }

	public void SaveHighscore(int score, uint level, string name)
	{
		if (!scores.ContainsKey(level))
			scores[level] = new List<int>();
		scores[level].Add(score);
		if (name != null)
			levelNames[level] = name;
		Console.WriteLine("Norronor: highscore " + Format(score) + " saved for level " + level + (name != null ? " (" + name + ")" : ""));
	}

	public void ShowHighscores()
	{
		if (scores.Count == 0)
			Console.WriteLine("Highscores: none");
		foreach (uint level in scores.Keys.OrderBy(l => l))
			ShowHighscores(level);
	}

	public void ShowHighscores(uint level)
	{
		string name;
		ShowHighscores(level, levelNames.TryGetValue(level, out name) ? name : null);
	}

	public void ShowHighscores(uint level, string name)
	{
		List<int> list;
		scores.TryGetValue(level, out list);
		string shown = list == null || list.Count == 0 ? "none" : string.Join(" ", list.OrderBy(s => s).Select(Format));
		Console.WriteLine("Highscores for level " + level + (name != null ? " (" + name + ")" : "") + ": " + shown);
	}

	static string Format(int score)
	{
		return (score / 1000.0).ToString("0.000", System.Globalization.CultureInfo.InvariantCulture);
	}

	public void GetEmbedVariables()
	{
		if (EmbedVariablesReceived != null)
			EmbedVariablesReceived(this, new com.norronor.EmbedVariablesEventArgs(new com.norronor.EmbedVariables(new Dictionary<string, object>())));
	}
}

namespace com.norronor
{
	public class EmbedVariables
	{
		public Dictionary<string, object> Dictionary;

		public EmbedVariables(Dictionary<string, object> dictionary) { Dictionary = dictionary; }
	}

	public class EmbedVariablesEventArgs : System.EventArgs
	{
		public EmbedVariables EmbedVariables;

		public EmbedVariablesEventArgs(EmbedVariables embedVariables) { EmbedVariables = embedVariables; }
	}
}
