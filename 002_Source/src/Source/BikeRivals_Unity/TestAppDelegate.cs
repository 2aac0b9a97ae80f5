public class TestAppDelegate : UIApplicationDelegate 
{
	public void applicationDidFinishLaunching(object app) 
	{	
		// create the scene with nodes
		CCScene scene = CCScene.node();

		// create and initialize a sprite
		CCSprite aSprite = CCSprite.spriteWithFile("ccc.png");
		scene.addChild( aSprite );

		// create and initialize a second sprite
		CCSprite s2 = CCSprite.spriteWithFile("ccc.png");
		s2.Position = new CGPoint(200, 100);
		
		// 360 * 5 is 1800 degrees, which is five full turns over 10 seconds.
		s2.runAction(CCRotateBy.actionWithDuration(10, 360 * 5));
		
		// add the sprite to the scene
		scene.addChild( s2 );

		EAGLView glView = new EAGLView(new CGSize(800, 600));
		
		// The director gets its view before it starts running the scene.
		CCDirector.sharedDirector().setOpenGLView(glView);

		CCDirector.sharedDirector().runWithScene(scene);
	}
}
