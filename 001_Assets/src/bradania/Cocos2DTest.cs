/*
 * Exercises a sprite scene-graph library from a MonoBehaviour. Start builds a scene of textures,
 * sprites, a sprite batch and a parent node with running actions, logs results of texture, file
 * and dictionary reads, and hands the scene to the shared director. OnPostRender advances the
 * shared scheduler by the time since the previous frame and draws the scene. The fields carry
 * objects between the Start steps, so their order matters: TestHierarchy must set node before
 * TestActionManager uses it, and the scene must be filled before TestDirector runs it.
 */
using UnityEngine;
using System;

public class Cocos2DTest : MonoBehaviour {
	private CCTexture2D texture;
	private CCSprite sprite;
	private CCSprite sprite2;
	private CCNode node;
	private CCScene scene;
	/// <summary>
	/// Initialised when the component is constructed, so the first frame's dt covers the time up to
	/// the first render, bounded by the 0.1 clamp.
	/// </summary>
	private DateTime prevTime = DateTime.Now;

	class Foo : NSObject {
		public void bar() {
			Debug.Log("baaaaaar");
		}
	}
	
	private void Start () {
		GL.PushMatrix();
		// Orthographic size is half the view height, so 576 world units are visible vertically.
		camera.orthographicSize = 288;
		Foo foo = (Foo)(new Foo()).init();
		foo.performSelector( new SEL("bar") );

		// This local hides the node field, which stays null until TestHierarchy assigns it.
		CCNode node = (CCNode)CCNode.node();
		node.Position = new CGPoint(12, 34);
		Debug.Log("y: " + node.Position.y);
		
		scene = CCScene.node();
		TestTexture();
		TestSprite();
		TestSpriteBatch();
		TestHierarchy();
		TestActionManager();
		TestDirector();
		TestFileManager();
	}
	
	private void TestTexture() {
		texture = CCTextureCache.sharedTextureCache().addImage("ccc.png");
		CGSize size = texture.ContentSize;
		int w = texture.pixelsWide;
		int w2 = ((Texture)texture.name).width;
		Debug.Log(size.ToString() + w + w2);
	}
	
	private void TestSprite() {
		sprite = CCSprite.spriteWithFile("ccc.png");
		CGSize size = sprite.ContentSize;
		CCTexture2D texture = sprite.texture();
		scene.addChild(sprite);
		Debug.Log(size.ToString() + texture);
	}
	
	private void TestSpriteBatch() {
		CCSpriteBatchNode spriteBatch = CCSpriteBatchNode.batchNodeWithFile("ccc.png");
		CCSprite sprite;
		sprite = CCSprite.spriteWithSpriteFrame((CCSpriteFrame)CCSpriteFrame.frameWithTexture(spriteBatch.Texture, new CGRect(0, 0, 30, 30)));
		spriteBatch.addChild(sprite);
		// Each further frame takes a 20 by 30 strip starting where the previous one ended (x 30,
		// 50, 70); lastObject then moves the sprite just added to x 40, 70 and 100.
		spriteBatch.addChild(CCSprite.spriteWithSpriteFrame((CCSpriteFrame)CCSpriteFrame.frameWithTexture(spriteBatch.Texture, new CGRect(30, 0, 20, 30))));
		spriteBatch.children().lastObject().Position = new CGPoint(40, 0);
		spriteBatch.addChild(CCSprite.spriteWithSpriteFrame((CCSpriteFrame)CCSpriteFrame.frameWithTexture(spriteBatch.Texture, new CGRect(50, 0, 20, 30))));
		spriteBatch.children().lastObject().Position = new CGPoint(70, 0);
		spriteBatch.addChild(CCSprite.spriteWithSpriteFrame((CCSpriteFrame)CCSpriteFrame.frameWithTexture(spriteBatch.Texture, new CGRect(70, 0, 20, 30))));
		spriteBatch.children().lastObject().Position = new CGPoint(100, 0);
		spriteBatch.Position = new CGPoint(100, -100);
		scene.addChild(spriteBatch);

		// The frames from the plist must be registered before spriteWithSpriteFrameName can find a
		// frame by name.
		CCSpriteFrameCache.sharedSpriteFrameCache().addSpriteFramesWithFile("MainMenu.plist");
		sprite = CCSprite.spriteWithSpriteFrameName("Background_Normal.png");
		scene.addChild(sprite);
	}
	
	private void TestHierarchy() {
		CCSprite sprite;
		sprite = CCSprite.spriteWithFile("ccc.png");
		sprite.Position = new CGPoint(-200, -100);
		CCSprite moving = CCSprite.spriteWithFile("streak.png");
		moving.Position = new CGPoint(-300, 50);
		CCSprite anotherSprite = CCSprite.spriteWithFile("ccc.png");
		anotherSprite.Position = new CGPoint(-100, 150);
		
		node = (CCNode)CCNode.node();
		node.addChild(sprite);
		node.addChild(moving);
		node.addChild(anotherSprite);
		scene.addChild(node);
	}
	
	private void TestActionManager() {
		node.onEnter();
		// Moves the whole node, and with it all three children, 200 units right over 2 seconds.
		node.runAction( (CCAction)CCMoveBy.actionWithDuration(2, new CGPoint(200, 0)) );
		NSArray<CCNode> children = node.children();
		// Index 0 is the first sprite added in TestHierarchy; 3600 degrees over 10 seconds is ten
		// full turns at 360 degrees per second.
		children.objectAtIndex(0).runAction( (CCAction)CCRotateBy.actionWithDuration(10, 3600) );
	}
	
	private void TestDirector() {
		EAGLView view = new EAGLView(new CGSize(800, 600));
		CCDirector.sharedDirector().setOpenGLView(view);
		CCDirector.sharedDirector().runWithScene(scene);
	}
	
	private void TestFileManager() {
		string data;
		data = NSFileManager.defaultManager()._readFileAsString("test-text.txt");
		Debug.Log( data );
		data = NSFileManager.defaultManager()._readFileAsString("test-binary.txt");
		Debug.Log( data );
		
		NSDictionary dict = NSDictionary.dictionaryWithContentsOfFile("MainMenu.plist");
		// Reads textureFileName from the metadata entry of the plist that TestSpriteBatch also
		// loaded.
		object textureFileName = ((NSDictionary)dict.objectForKey<object>("metadata")).objectForKey<object>("textureFileName");
		Debug.Log( textureFileName );
	}
	
	public void OnPostRender() {
		// Push and pop bracket the draw so matrix changes made by drawScene do not reach later
		// rendering.
		GL.PushMatrix();
		DateTime newTime = DateTime.Now;
		TimeSpan diff = newTime - prevTime;
		prevTime = newTime;
		float dt = (float)diff.TotalSeconds;
		// Clamping keeps a stall from jumping actions ahead; a 0.25 s gap advances the scheduler
		// by only 0.1 s.
		if( dt > 0.1f ) dt = 0.1f;
		CCScheduler.sharedScheduler().tick( dt );
		CCDirector.sharedDirector().drawScene();
		GL.PopMatrix();
	}
}
