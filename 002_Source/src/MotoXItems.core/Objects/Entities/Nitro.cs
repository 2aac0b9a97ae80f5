/*
 * Animates a nitro pickup by pulsing its sprite and glow on each update. The first trigger hides
 * both and posts "nitro" with the activating object, and reset shows them again. loadEntity must
 * run first, because update and the trigger methods use the two sprites it looks up.
 */
using System.Security.Cryptography;

public class Nitro : PhysicsEntity
{
	protected Sprite nitroSprite_;
	protected Sprite nitroGlowSprite_;
	protected float fluffyValX_;
	protected float fluffyValY_;
	protected float scaleFactor_;
	protected bool grabbed_;
	protected CGPoint nitroPosition_;
	public override object init ()
	{
		if (base.init () != null) {
			@global.CCLOG ("Initializing Nitro!");
			fluffyValX_ = fluffyValY_ = 0;
			scaleFactor_ = 1f;
			// All scales are multiplied by the display's content scale factor.
			scaleFactor_ = CCDirector.sharedDirector ().contentScaleFactor ();
		}
		return this;
	}
	
	public override void update (float dt)
	{
		if (nitroSprite_ != null) {
			CCSprite sprite = nitroSprite_.sprite ();
			CCSprite glowSprite = nitroGlowSprite_.sprite ();
			// The phase grows by 0.16 per update call, not per second, so one cycle takes about 39
			// calls.
			fluffyValX_ += .16f;
			fluffyValY_ += .16f;
			float cap = 20f;
			// With cap 20, each axis swings between 0.65 and 0.75 times the scale factor. At phase
			// 0, X is 0.70 and Y is 0.75, so the two axes pulse out of step.
			sprite.setScaleX ((.75f + StdC.sinf (fluffyValX_) / cap - 1f / cap) * scaleFactor_);
			sprite.setScaleY ((.75f + StdC.cosf (fluffyValY_) / cap - 1f / cap) * scaleFactor_);
			sprite.setPosition (NSObject.ccpAdd (nitroPosition_, new CGPoint (0, StdC.cosf (fluffyValY_) * 2)));
			glowSprite.setScale ((2.723f + StdC.cosf (fluffyValY_) / cap - 1f / cap) * scaleFactor_);
			
			// Opacity runs from 80 when the sine is -1 to 120 when it is 1.
			glowSprite.setOpacity ((byte)(80f * (1 + (StdC.sinf (fluffyValX_) + 1) / 4)));
	    }
	}

	public override bool loadEntity ()
	{
		nitroSprite_ = (Sprite)getObjectByName ("nitro");
		nitroGlowSprite_ = (Sprite)getObjectByName ("nitroGlow");
		CCSprite glow = nitroGlowSprite_.sprite ();
		glow.setBlendFunc (new ccBlendFunc (CCTextureBlend.GL_ONE, CCTextureBlend.GL_ONE));
		// The sprite position times 10 is kept as the rest point that the bob is offset from.
		nitroPosition_ = NSObject.ccpMult (nitroSprite_.position (), 10f);
		return base.loadEntity ();
	}

	public override void TriggerActivate (object sender)
	{
		// A null sender is ignored, and grabbed_ makes the pickup fire only once until reset.
		if (sender == null) {
			return;
		}
		if (!grabbed_) {
			nitroSprite_.setSpriteVisible (false);
			nitroGlowSprite_.setSpriteVisible (false);
			NSNotificationCenter.defaultCenter ().postNotificationName ("nitro", sender, null);
			grabbed_ = true;
		}
	}
	
	public override void TriggerDeactivate (object sender)
	{
	}
	public override void rewind (int steps)
	{
		base.rewind (steps);
	}
	public override void reset ()
	{
		grabbed_ = false;
		nitroSprite_.setSpriteVisible (true);
		nitroGlowSprite_.setSpriteVisible (true);
	}
}
