using System;
using System.Diagnostics;
using System.IO;

// Runs the program as a user would: `dotnet BikeRivals.dll [Behaviour]` with commands on standard input.
// Each run gets a fresh prefs file and Documents folder unless given (pass the same ones for a second run).
static class Play
{
	public static string Run(string behaviour, string input, string prefsFile = null, string documents = null)
	{
		string dir = AppContext.BaseDirectory;
		var info = new ProcessStartInfo("dotnet", Path.Combine(dir, "BikeRivals.dll") + (behaviour == null ? "" : " " + behaviour)) {
			RedirectStandardInput = true,
			RedirectStandardOutput = true,
			RedirectStandardError = true,
			UseShellExecute = false,
			WorkingDirectory = dir,
		};
		// A new name for each run, so the game starts with no saved prefs unless a file is given.
		info.Environment["BIKERIVALS_PREFS"] = prefsFile ?? Path.Combine(Path.GetTempPath(), "bikerivals-test-" + Guid.NewGuid() + ".txt");
		info.Environment["BIKERIVALS_DOCUMENTS"] = documents ?? Path.Combine(Path.GetTempPath(), "bikerivals-docs-" + Guid.NewGuid());
		using (var p = Process.Start(info)) {
			// Both streams are read before input is written, so a full pipe cannot block the
			// program while the test waits.
			var output = p.StandardOutput.ReadToEndAsync();
			var error = p.StandardError.ReadToEndAsync();
			p.StandardInput.Write(input);
			// Closing standard input ends the command list.
			p.StandardInput.Close();
			// Two minutes.
			if (!p.WaitForExit(120000)) {
				p.Kill();
				throw new TimeoutException("the program did not end by itself");
			}
			if (p.ExitCode != 0)
				throw new Exception("exit code " + p.ExitCode + "\n" + output.Result + error.Result);
			// Standard error comes after standard output, not interleaved, so searches for
			// "Exception" see both.
			return output.Result + error.Result;
		}
	}
}
