/*
 * Runs the Cocos2DTest scene through Play.Run with a script of waits and two screen dumps, checks
 * the dumps for expected labels, textures, frames and a batch node, then compares the moving
 * node's x and its child's rotation across the dumps to show that actions advance.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class Cocos2DTestTests
{
	[Fact]
	public void Cocos2DTestBuildsItsSceneAndMovesAndRotatesNodes()
	{
		string output = Play.Run("Cocos2DTest", "wait 60\nscreen\nwait 60\nscreen\nquit\n");
		Assert.Contains("baaaaaar", output);
		Assert.Contains("y: 34", output);
		Assert.Contains("Hello from test-text.txt", output);
		Assert.Contains("MainMenu.png", output);
		Assert.Contains("frame=Background_Normal.png", output);
		Assert.Contains("CCSpriteBatchNode", output);

		// the moving node (CCMoveBy 200 in 2 s) and its rotating child (CCRotateBy 3600 in 10 s)
		var moving = Regex.Matches(output, @"^  CCNode pos=\(([-\d.]+),", RegexOptions.Multiline).Select(m => float.Parse(m.Groups[1].Value, System.Globalization.CultureInfo.InvariantCulture)).ToList();
		var angles = Regex.Matches(output, @"rot=([-\d.]+)").Select(m => float.Parse(m.Groups[1].Value, System.Globalization.CultureInfo.InvariantCulture)).ToList();
		Assert.Equal(2, moving.Count);
		// The dumps are 60 frames (1 s of game time) apart, so a move of 200 points in 2 s gives
		// about 100 points; 50 leaves margin.
		Assert.True(moving[1] > moving[0] + 50, "the node moved between the two screens");
		Assert.Equal(2, angles.Count);
		Assert.True(angles[1] > angles[0] + 100, "the sprite rotated between the two screens");
	}
}
