/*
 * Shows a tilted, animated text splash at the screen centre, then hides it by shrinking it to zero
 * and calls an optional delegate selector. display runs the "animate" sequence, plays a sound and
 * schedules a hide 3 s later. In continuous mode, repeat calls only restart that timer. In
 * non-continuous mode, the end of the animation also triggers the hide.
 */
using System;

public class SplashMessage : CCLayer , CCBAnimationManagerDelegate
{
	protected CGPoint displayPosition_;
	protected float displayRotation_;
	protected string string_;
	protected CCLabelTTF labelFront_;
	protected CCLabelTTF label1_;
	protected CCLabelTTF label2_;
	protected CCLabelTTF label3_;
	protected CCNode messageAnchor_;
	
	protected float currentTime_;
	protected float effectDuration_;
	protected bool continuous_;
	protected bool isDisplayed_;
	
	protected Object delegate_;
	protected SEL sel_;
	
	public bool Continuous { get{ return this.continuous(); } set{ this.setContinuous(value); } }
	
	public bool continuous()
	{
		return this.continuous_;
	}
	
	public void setContinuous(bool continuous)
	{
		this.continuous_ = continuous;
	}
	
	public override object init()
	{
		if((base.init() != null))
		{
			this.delegate_ = null;
			this.continuous_ = false;
		}
		return this;
	}
	
	public void didLoadFromCCB()
	{
		// On non-retina devices the three labels get an 80-point font in a 600x300 box.
		if(!Device.isRetinaEnabled())
		{
			// INCREASE FONT SIZE
			label1_.setFontSize(80);
			label2_.setFontSize(80);
			label3_.setFontSize(80);
			
			CGSize size = new CGSize(600,300);
			
			label1_.setDimensions(size);
			label2_.setDimensions(size);
			label3_.setDimensions(size);
		}
	}
	
	public void setDisplayPosition(CGPoint position)
	{
		displayPosition_ = position;
	}
	
	public void setString(string @string)
	{
		// Only label1_ renders the text, and label2_ and label3_ reuse its texture; setting the
		// same string again is skipped.
		if(NSString.isEqualToString(string_,@string))
		{
			return;
		}	
		
		this.string_ = @string;
		label1_.setString(@string);
		label2_.setTexture(label1_.texture());
		label3_.setTexture(label1_.texture());
	}
	
	public void setDelegate(Object @delegate, SEL sel)
	{
		this.delegate_ = @delegate;
		this.sel_ = sel;
	}
	
	public void notifyDelegate()
	{
		if(delegate_ != null)
		{
			ObjectRTTID.performSelector(delegate_, sel_);
		}
	}
	
	public void hide()
	{
		messageAnchor_.runAction(CCSequence.actions(CCScaleTo.actionWithDuration(0.15f,0),
		                                            CCCallFunc.actionWithTarget(this,new SEL("notifyDelegate")), null));
		// isDisplayed_ clears at once, while the delegate is notified only after the 0.15 s shrink
		// ends.
		isDisplayed_ = false;
	}
	
	public void scheduledHide()
	{
		this.hide();
		// It unschedules itself, so the timer fires only once.
		this.unschedule(new SEL("scheduledHide"));
	}
	
	public void display()
	{
		// if not continous effect
		if(!continuous_ ||
		   (continuous_ && !isDisplayed_))
		{
			CCBAnimationManager animationManager = (CCBAnimationManager)this.UserObject;
			
			animationManager.runAnimationsForSequenceNamed("animate");
			
			animationManager.setDelegate(this);
			
			
			messageAnchor_.setScale(1);
			messageAnchor_.setPosition(@global.MANAGER.getScreenCenter());
			
			// Random tilt of 5.0 to 14.9 degrees: rand() % 100 gives 0..99, which is then divided
			// by 10.
			this.setRotation(5 + StdC.rand() % 100 / 10f);
			
			isDisplayed_ = true;
			this.schedule(new SEL("scheduledHide"),3);
		
			// play sound (ONCE)
			@global.MANAGER.soundManager().playSound(@"/StuntFeedback", 1.0f);
		}
		
		if(continuous_ && isDisplayed_)
		{
			this.unschedule(new SEL("scheduledHide"));
			this.schedule(new SEL("scheduledHide"), 3);
		}
	}
	
	public void completedAnimationSequenceNamed(string name)
	{
		if(NSString.isEqualToString(name,"animate"))
		{
			@global.CCLOG("Animate finished!");
			if(!continuous_)
			{
				this.hide();
			}	
		}
	}
	
	public override void dealloc()
	{
		@global.CCLOG("Splash deallocated!");
	}
	
	public static SplashMessage node()
	{
		return (SplashMessage)((SplashMessage)new SplashMessage()).init();
	}
}
