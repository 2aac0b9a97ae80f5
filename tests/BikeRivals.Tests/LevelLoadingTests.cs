using System.Linq;
using Xunit;

// A level plist from the Resources folder (level 1, "1/1_1.plist") loads through the game's own path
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

	/// <summary>
	/// The index counts from 0 within the trials pack, so 0 is level 1. The listener receives the
	/// loadGame callbacks.
	/// </summary>
	static Listener LoadLevel(int index)
	{
		GameData data = GameData.sharedGameData();
		data.setCurrentPackByID(PackID.PACK_TRIALS);
		data.setCurrentLevel((LevelInfo)data.currentPack().levels().objectAtIndex(index));
		var listener = new Listener();
		GameManager.sharedGameManager().loadGame(listener);
		return listener;
	}

	/// <summary>
	/// Both unloads are needed so that the next test in the shared game starts with none of this
	/// level's entities or config.
	/// </summary>
	static void Unload()
	{
		GameManager.sharedGameManager().unloadGame();
		GameManager.sharedGameManager().unloadGameConfig();
	}

	// Level 2's ground has a notch (a reflex vertex): it becomes convex fixtures that cover it exactly, and its fill
	// mesh the n - 2 triangles of the polygon.
	[Fact]
	public void AConcaveGroundBecomesConvexFixturesAndFillTriangles()
	{
		var game = InProcess.Game;
		// Index 1 is level 2, the one with the notch.
		LoadLevel(1);
		try {
			game.Update();
			PhysicsObject ground = null;
			foreach (object e in Manager.sharedManager().entityManager().getEntities())
				if (e is PhysicsObject && ((PhysicsObject)e).name() == "ground")
					ground = (PhysicsObject)e;
			float area = 0;
			int pieces = 0;
			// pieces++ is in the loop header, so every fixture is counted.
			for (b2Fixture f = ground.body().GetFixtureList(); f != null; f = f.GetNext(), pieces++) {
				var shape = (b2PolygonShape)f.GetShape();
				for (int i = 0; i < shape.m_vertexCount; i++) {
					// Three consecutive vertices, wrapping at the end of the array.
					b2Vec2 a = shape.m_vertices[i], b = shape.m_vertices[(i + 1) % shape.m_vertexCount], c = shape.m_vertices[(i + 2) % shape.m_vertexCount];
					// A cross product of edges ab and bc that is not negative is a left turn or a
					// straight line. It holds at every vertex only for a convex piece wound
					// counter-clockwise.
					Assert.True((b.X - a.X) * (c.Y - b.Y) - (b.Y - a.Y) * (c.X - b.X) >= 0, "each piece is convex and counter-clockwise");
					// This is the shoelace sum. The pieces add up to the polygon's area only if
					// they neither overlap nor leave gaps.
					area += (a.X * b.Y - b.X * a.Y) / 2;
				}
			}
			Assert.True(pieces >= 2);
			// 660 * 5 - 40 * 3 / 2 = 3300 - 60 = 3240, checked to one decimal place.
			Assert.Equal(660 * 5 - 40 * 3 / 2, area, 1);
			// A polygon with 7 vertices gives 5 triangles, and at 3 entries each that is 15.
			Assert.Equal(3 * (7 - 2), ground.TriangleList.size());
		} finally {
			Unload();
		}
	}

	[Fact]
	public void APolygonAndTriggersLoadIntoTheWorldAndTheFinishFiresWhenABodyEntersIt()
	{
		var game = InProcess.Game;
		var listener = LoadLevel(0);
		NSNotificationCenter.defaultCenter().addObserver(listener, new SEL("levelWon"), "levelwin", null);
		try {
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
			// The finish's top is its centre plus half of its height of 10.
			float finishTop = finish.body().GetPosition().Y + 5;	// the box is 10 high
			// The wheel's bottom is its centre minus its radius of 2, which starts more than 20
			// above the finish.
			Assert.True(wheel.body().GetPosition().Y - 2 > finishTop + 20);

			Manager.sharedManager().setPhysicsRunning(true);	// what the first tap or key does
			for (int i = 0; i < 30; i++)
				game.Update();
			Assert.Null(listener.winner_);	// still falling after half a second
			// The loop stops on the event, and 90 more frames cap the fall at 2 s in all.
			for (int i = 0; i < 90 && listener.winner_ == null; i++)
				game.Update();
			Assert.Same(finish, listener.winner_);
			Assert.True(wheel.body().GetPosition().Y - 2 < finishTop);
		} finally {
			// In a finally block, so a failed assertion does not leave the listener registered in
			// the shared game.
			NSNotificationCenter.defaultCenter().removeObserver(listener);
			Unload();
		}
	}
}
