/*
 * Overlay that teaches the controls. It shows a half-transparent white backdrop, two splash
 * sprites near the left and right edges with touch labels, and two tilted device images with lean
 * labels on white panels. Every element in layers_ starts fully transparent; fadeIn and fadeOut
 * animate them together with the backdrop, and displayed_ stops repeated calls from stacking
 * actions. The tutorial's sprite frames are loaded in init and released in dealloc.
 */
using CoreGraphics;
using Foundation;
using CrossUIKit;
using SharpKit.JavaScript;

public class Tutorial : CCLayer
{
	protected CCSpriteBatchNode batchNode_;
	protected NSMutableArray layers_;
	protected bool displayed_;
	
	protected CCLayerColor whiteLayer_;
	
	//-(id)init
	public override object init()
	{
		base.init();
	
		CGSize ssize = Device.getScreenSize();
		
		// The atlas frames must be in the cache before any spriteWithSpriteFrameName call below.
		CCSpriteFrameCache.sharedSpriteFrameCache().addSpriteFramesWithFile(Device.getFullFilePath("TutorialAtlas.plist"));
			
		// The sprites from the atlas share one batch node for drawing; 10 is its initial capacity.
		batchNode_ = CCSpriteBatchNode.batchNodeWithFile(Device.getFullFilePath("TutorialAtlas.png"), 10);
	
		CCSprite gas = CCSprite.spriteWithSpriteFrameName("Big_Splash.png");
		CCSprite brake = CCSprite.spriteWithSpriteFrameName("Big_Splash.png");
				
		// On a 320 by 568 screen the two splashes land at (48, 284) and (272, 284).
		gas.Position = new CGPoint(ssize.width * 0.15f, ssize.height * 0.5f);
		brake.Position = new CGPoint(ssize.width * 0.85f, ssize.height * 0.5f);
		
		gas.ScaleY = 1.2f;
		brake.ScaleY = 1.2f;
		gas.ScaleX = 1.4f;
		brake.ScaleX = 1.4f;
		
		batchNode_.addChild(gas);
		batchNode_.addChild(brake);
		
		// Z-order is backdrop 0, batch node 1 and labels 2, so text is drawn above the sprites.
		// The panels added later use the default z-order 0, so they sit behind the labels.
		addChild(batchNode_, 1);
		
		whiteLayer_ = CCLayerColor.layerWithColor(new ccColor4B(0xff, 0xff, 0xff, 0xff));
		// The backdrop starts at 178 of 255 opacity. It is not in layers_, so it is not zeroed
		// below; fadeIn later takes it to 100 and fadeOut to 0.
		whiteLayer_.Opacity = 178;
		addChild(whiteLayer_, 0);

		CCLabelTTF gastext = CCLabelTTF.labelWithString("Touch to", "edo sz", 27);
		// A bottom-centre anchor puts "Touch to" just above each splash centre, while the top
		// anchor of the larger labels hangs them just below it.
		gastext.AnchorPoint = new CGPoint(0.5f, 0.0f);
		gastext.Position = gas.position();
		gastext.Rotation = -2.0f;
		addChild(gastext,2);
		CCLabelTTF braketext = CCLabelTTF.labelWithString("Touch to", "edo sz", 27);
		braketext.AnchorPoint = new CGPoint(0.5f, 0.0f);
		braketext.Position = brake.position();
		braketext.Rotation = -2.0f;
		addChild(braketext,2);
				
		CCLabelTTF brakelabel = CCLabelTTF.labelWithString("Brake", "edo sz", 40);
		brakelabel.AnchorPoint = new CGPoint(0.5f,1.0f);
		brakelabel.Position = gas.position();
		addChild(brakelabel,2);

		CCLabelTTF golabel = CCLabelTTF.labelWithString("Go", "edo sz", 40);
		golabel.AnchorPoint = new CGPoint(0.5f,1.0f);
		golabel.Position = brake.position();
		addChild(golabel,2);

		CCSprite device = CCSprite.spriteWithSpriteFrameName("Device.png");
		CCSprite forwards = CCSprite.spriteWithSpriteFrameName("Forwards.png");
		device.Rotation = 10.0f;
		batchNode_.addChild(device);
		batchNode_.addChild(forwards);
		
		device.Position = new CGPoint(ssize.width * 0.5f, ssize.height * 0.78f);
		forwards.Position = device.position();
		
		CCSprite device2 = CCSprite.spriteWithSpriteFrameName("Device.png");
		CCSprite backwards = CCSprite.spriteWithSpriteFrameName("Backwards.png");
		device2.Rotation = -10.0f;
		batchNode_.addChild(device2);
		batchNode_.addChild(backwards);
		
		device2.Position = new CGPoint(ssize.width * 0.5f, ssize.height * 0.31f);
		backwards.Position = device2.position();
	
		CCLabelTTF onLabel = CCLabelTTF.labelWithString("Lean Forwards", "edo sz", 22);
		onLabel.setColor(ccColor3B.ccBLACK);
		onLabel.Rotation = -1.0f;
		onLabel.AnchorPoint = new CGPoint(0.5f, 0.5f);
		onLabel.Position = new CGPoint(ssize.width * 0.52f, ssize.height * 0.58f);
		addChild(onLabel,2);

		CCSprite arrow = CCSprite.spriteWithSpriteFrameName("tut_Arrow.png");
		// In label-local space x = 0 is the label's left edge. An anchor x of 1.3 puts the arrow's
		// right edge a further 0.3 of its own width to the left, which leaves a gap before the
		// text.
		arrow.Position = new CGPoint(0, ((CCNode)onLabel).contentSize().height/2);
		arrow.AnchorPoint = new CGPoint(1.3f,0.5f);
		onLabel.addChild(arrow);
		
		CCLabelTTF backwardsLabel = CCLabelTTF.labelWithString("Lean Backwards", "edo sz", 22);
		backwardsLabel.setColor(ccColor3B.ccBLACK);
		backwardsLabel.Rotation = 1.0f;
		backwardsLabel.AnchorPoint = new CGPoint(0.5f,0.5f);
		backwardsLabel.Position = new CGPoint(ssize.width * 0.52f, ssize.height * 0.11f);
		addChild(backwardsLabel,2);

		CCSprite arrow2 = CCSprite.spriteWithSpriteFrameName("tut_Arrow.png");
		arrow2.Position = new CGPoint(0, ((CCNode)backwardsLabel).contentSize().height/2);
		arrow2.AnchorPoint = new CGPoint(1.3f,0.5f);
		// Mirrors the same arrow frame vertically for the backwards hint.
		arrow2.FlipY = true;
		backwardsLabel.addChild(arrow2);

		Panel panel = (Panel)new Panel().init();
		
		CGSize size = ((CCNode)backwardsLabel).contentSize();

		// A panel is 1.4 times its label's width and 1.5 times its height, so a 100 by 20 label
		// gets a 140 by 30 panel.
		size.height = size.height *1.5f;
		size.width = size.width*1.4f;
	
		panel.setFrameSize(size);
		panel.Position = new CGPoint(ssize.width * 0.5f, ssize.height * 0.58f);
		panel.setColor(ccColor3B.ccWHITE);
		addChild(panel);
 
		Panel panel2 = (Panel)new Panel().init();
		size = ((CCNode)onLabel).contentSize();
	
		size.height = size.height *1.5f;
		size.width = size.width*1.4f;
		panel2.setFrameSize(size);
		panel2.Position = new CGPoint(ssize.width * 0.5f, ssize.height * 0.11f);
		panel2.setColor(ccColor3B.ccWHITE);
		addChild(panel2);

		layers_ = new NSMutableArray().init();
		
		layers_.addObject(gas);
		layers_.addObject(brake);
		layers_.addObject(gastext);
		layers_.addObject(braketext);
		layers_.addObject(brakelabel);
		layers_.addObject(golabel);
		layers_.addObject(device);
		layers_.addObject(device2);
		layers_.addObject(forwards);
		layers_.addObject(backwards);
		layers_.addObject(onLabel);
		layers_.addObject(backwardsLabel);
		layers_.addObject(arrow);
		layers_.addObject(arrow2);
		layers_.addObject(panel);
		layers_.addObject(panel2);
		
		// Only nodes that support opacity are made transparent, and fadeIn and fadeOut act on the
		// same set.
		if( layers_ != null )
		{
			foreach( CCNode node in layers_)
			{
				if(node is CCRGBAProtocol)
				{
					((CCRGBAProtocol)node).setOpacity(0);
				}
			}
		}
	
		displayed_ = false;
	
		return this;
	}
	
	//-(void)fadeIn
	public void fadeIn()
	{
		if(displayed_ == false)
		{
			// Visibility is restored first because fadeOut ends with a hide action.
			setVisible(true);
			if( layers_ != null )
			{
				foreach( CCNode node in layers_)
				{
					if(node is CCRGBAProtocol)
					{
						node.runAction(CCFadeTo.actionWithDuration(0.1f, 255));
					}
				}
			}
			whiteLayer_.runAction(CCFadeTo.actionWithDuration(0.1f, 100));
			displayed_ = true;
		}
	}
	
	//-(void)fadeOut
	public void fadeOut()
	{
		if(displayed_ == true)
		{
			if( layers_ != null )
			{
				foreach( CCNode node in layers_)
				{
					if(node is CCRGBAProtocol)
					{
						node.runAction(CCFadeTo.actionWithDuration(0.4f, 0));
					}
				}
			}
			whiteLayer_.runAction(CCFadeTo.actionWithDuration(0.4f, 0));
			CCDelayTime delay = CCDelayTime.actionWithDuration(0.4f);
			// The layer hides itself only after the 0.4-second fades have run, through a delayed
			// sequence on the layer itself.
			runAction(CCSequence.actions(delay, CCHide.action()));
			displayed_ = false;
		}
	}

	//-(void)dealloc
	public override void dealloc()
	{
		@global.CCLOG("Unload Tutorial Spritesheet");
		// Releases the frames registered from the same atlas file in init.
		CCSpriteFrameCache.sharedSpriteFrameCache().removeSpriteFramesFromFile(Device.getFullFilePath("TutorialAtlas.plist"));
	}
	
	//+(id) node
	public static Tutorial node()
	{
		return (Tutorial)new Tutorial().init();
	}
}
