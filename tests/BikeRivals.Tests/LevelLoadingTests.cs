using System.Linq;
using Xunit;

// Issue 4: a level plist from the Resources folder (level 1, "1/1_1.plist") loads through the game's own path
// (GameManager.loadGame -> GameConfig_T1.plist -> FileOperationsIOS.loadWorldFrom) into the Box2D world: its ground
// PhysicsObject polygon and its Triggers get bodies; stepped, the bike's dynamic bodies fall into the finish Trigger,
// which posts its event ("levelwin").
[Collection("InProcess")]
public class LevelLoadingTests
{
	class Listener : NSObject
	{
		public object winner_;
		public void levelWon(NSNotification notification) { winner_ = notification.Object; }
		public void didFinishLoading() { }
	}

	[Fact]
	public void APolygonAndTriggersLoadIntoTheWorldAndTheFinishFiresWhenABodyEntersIt()
	{
		var game = InProcess.Game;
		GameData data = GameData.sharedGameData();
		data.setCurrentPackByID(PackID.PACK_TRIALS);
		data.setCurrentLevel((LevelInfo)data.currentPack().levels().objectAtIndex(0));
		var listener = new Listener();
		NSNotificationCenter.defaultCenter().addObserver(listener, new SEL("levelWon"), "levelwin", null);
		try {
			GameManager.sharedGameManager().loadGame(listener);
			for (int i = 0; i < 3; i++)
				game.Update();
			var entities = new System.Collections.Generic.List<object>();
			foreach (object e in Manager.sharedManager().entityManager().getEntities())
				entities.Add(e);
			var ground = entities.OfType<PhysicsObject>().Single(e => e.name() == "ground");
			Assert.True(ground.@static());
			Assert.Equal(4, ((b2PolygonShape)ground.body().GetFixtureList().GetShape()).m_vertexCount);
			var finish = entities.OfType<Trigger>().Single(t => t.sendEvent() == "levelwin");
			Assert.Same(finish, finish.body().GetFixtureList().GetUserData());
			var wheel = entities.OfType<PhysicsObject>().Single(e => e.name() == "backWheel");	// radius 2
			float finishTop = finish.body().GetPosition().Y + 5;	// the box is 10 high
			Assert.True(wheel.body().GetPosition().Y - 2 > finishTop + 20);

			Manager.sharedManager().setPhysicsRunning(true);	// what the first tap or key does
			for (int i = 0; i < 30; i++)
				game.Update();
			Assert.Null(listener.winner_);	// still falling after half a second
			for (int i = 0; i < 90 && listener.winner_ == null; i++)
				game.Update();
			Assert.Same(finish, listener.winner_);
			Assert.True(wheel.body().GetPosition().Y - 2 < finishTop);
		} finally {
			NSNotificationCenter.defaultCenter().removeObserver(listener);
			GameManager.sharedGameManager().unloadGame();
			GameManager.sharedGameManager().unloadGameConfig();
		}
	}
}
