/*
 * Each named behaviour runs briefly, passing when no exception or unknown-behaviour message
 * appears.
 */
using Xunit;

public class UnityScriptsTests
{
	[Theory]
	[InlineData("GLTest")]
	[InlineData("MeshTest")]
	[InlineData("ShaderTest")]
	public void TestScriptRunsItsFramesAndEnds(string script)
	{
		string output = Play.Run(script, "wait 30\nquit\n");
		Assert.DoesNotContain("Exception", output);
		Assert.DoesNotContain("No behaviour named", output);
	}
}
