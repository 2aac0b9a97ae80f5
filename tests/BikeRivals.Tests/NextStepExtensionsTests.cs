using System.Threading;
using Xunit;

// NSObject.performBlock runs its block once the delay has passed, on the game's frames (NSTimer), not at the call.
[Collection("InProcess")]
public class NextStepExtensionsTests
{
	[Fact]
	public void PerformBlockWaitsForItsDelay()
	{
		var game = InProcess.Game;
		int runs = 0;
		new NSObject().performBlock(() => runs++, 0.2);
		Assert.Equal(0, runs);
		for (int i = 0; i < 100 && runs == 0; i++) {
			Thread.Sleep(10);
			game.Update();
		}
		Assert.Equal(1, runs);
		game.Update();
		Assert.Equal(1, runs);
	}
}
