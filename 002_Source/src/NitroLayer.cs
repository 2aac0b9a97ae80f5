/*
 * Draws the nitro HUD: a bar that fills with a smoothed nitro level, glow sprites and particle
 * effects at the bar's moving tip, and a pulsing button that turns the bike's nitro on while it is
 * held. The owner creates it with node(), places it with updatePosition and feeds updateLevel with
 * the current level. updateLevel eases that level into pulsePower_, shows or hides the elements
 * when pulsePower_ crosses 0.05, and resizes the bar. lastHasNitro_ gates both inputs: the touch
 * button callbacks, and a keyboard poll in update that runs when touch input is off.
 */
using System;
using UnityEngine;

public class NitroLayer : CCLayer , ButtonDelegate
{
	protected CGSize s_;
	/// <summary>
	/// Full bar size in points: 305x30 divided by the content scale, so 152.5x15 when the scale is
	/// 2.
	/// </summary>
	protected CGSize barSizeLevel_;
	protected CCLayerColor layerColorLevel_;
	
	protected float level_;
	protected float barPosX_;
	protected CCSprite barSprite_;
	protected CCLayer barNode_;
	protected CCMenu menu_;
	protected MenuItem menuItem_;
	/// <summary>
	/// Whether the smoothed level was above 0.05 at the last visibility change; nitro can only be
	/// switched on while this is true.
	/// </summary>
	protected bool lastHasNitro_;
	/// <summary>
	/// True between showElements and a hide; updateLevel stops after smoothing while this is false.
	/// </summary>
	protected bool showingElements_;
	/// <summary>
	/// Level eased toward the latest updateLevel value; it sets the bar width, the glow opacity and
	/// the pulse rate.
	/// </summary>
	protected float pulsePower_;
	/// <summary>
	/// Seconds left until the next pulse; updateLevel counts it down by dt.
	/// </summary>
	protected float pulseDelay_;
	protected CCSprite buttonSprite_;
	protected CCSprite buttonOverlaySprite_;
	protected CCSprite buttonGlow_;
	
	protected CCSprite bgDirt1_;
	protected CCSprite bgDirt2_;
	protected CCSprite layerSpriteBG_;
	protected CCSprite layerFrameBG_;
	
	protected CCSprite nitroTank_;
	protected CCSprite progressGlow_;
	protected CCSprite barGlow_;
	protected CCSprite progressGlowDot_;
	protected CCSprite endGlowDot_;
	
	/// <summary>
	/// Copy of the bar's texture rect; updateLevel shrinks its width to crop the bar to the current
	/// level.
	/// </summary>
	protected CGRect barRect_;
	
	protected CCSprite helpImg_;
	
	protected float contentScale_;
	
	protected CCParticleSystemQuad particleSystemFlames_;
	protected CCParticleSystemQuad particleSystemCharge_;
	
	/// <summary>
	/// True while the smoothed level is above the target, meaning the level is falling; it starts
	/// the flame particles.
	/// </summary>
	protected bool burning_;
	
	public override object init()
	{
		if((base.init() != null))
		{
			@global.CCLOG("Initializing Nitro Bar!");
			level_ = 1;
			pulsePower_ = 0;
			lastHasNitro_ = false;
			showingElements_ = false;
			burning_ = false;
			s_ = @global.MANAGER.getScreenSize();
			barPosX_ = 20;
			contentScale_ = 1;
			// When the device simulates retina, the scale is forced to 2, so the sizes divided by
			// it below shrink to match.
			contentScale_ = CCDirector.sharedDirector().contentScaleFactor();
			if(Device.simulatingRetina())
			{
				contentScale_ = 2;
			}
			layerSpriteBG_ = CCSprite.spriteWithSpriteFrameName("Shop_StoreStatsFrame.png");
			layerFrameBG_ = CCSprite.spriteWithSpriteFrameName("Hud_nitroBarFrame.png");
			barSprite_ = CCSprite.spriteWithSpriteFrameName("Hud_NitroBarColor.png");
			
			bgDirt1_ = CCSprite.spriteWithSpriteFrameName("dirt1.png");
			bgDirt2_ = CCSprite.spriteWithSpriteFrameName("dirt1.png");
			
			nitroTank_ = CCSprite.spriteWithSpriteFrameName("NitroTankBar.png");
		
			barGlow_ = CCSprite.spriteWithFile("Hud_NitroBarGlow.png");
			barGlow_.Visible = false;
			barGlow_.ScaleY = 0.5f;
			barGlow_.setBlendFunc(new ccBlendFunc(1, 1));
		
			progressGlowDot_ = CCSprite.spriteWithSpriteFrameName("NitroBarProgressLight.png");
			progressGlowDot_.Visible = false;
			progressGlowDot_.BlendFunc = new ccBlendFunc(1, 1);
			progressGlowDot_.Scale = 0.5f;
		
			endGlowDot_ = CCSprite.spriteWithSpriteFrameName("NitroBarProgressLight.png");
			endGlowDot_.Visible = false;
			endGlowDot_.BlendFunc = new ccBlendFunc(1, 1);
		
		
			barSizeLevel_ = new CGSize(305 / contentScale_, 30 / contentScale_);

			layerSpriteBG_.AnchorPoint = new CGPoint(0.47f,0.5f);
			// The left-middle anchor makes the bar grow rightward from its left end as updateLevel
			// changes the rect width; barGlow_ uses the same anchor and position.
			barSprite_.AnchorPoint = new CGPoint(0, 0.5f);
			barSprite_.Position = new CGPoint(-barSizeLevel_.width / 2 + barPosX_, 0);
		
		
			barGlow_.AnchorPoint = new CGPoint(0, 0.5f);
			barGlow_.Position = new CGPoint(-barSizeLevel_.width / 2 + barPosX_, 0);
		
			layerSpriteBG_.Scale = 1.1f;
		
			barRect_ = barSprite_.textureRect();
		
			bgDirt1_.Color = ccColor3B.ccBLACK;
			bgDirt1_.ScaleX = 0.7f;
			bgDirt1_.ScaleY = 0.4f;
			bgDirt1_.Position = new CGPoint(layerFrameBG_.textureRect().size.width * 0.4f, 0);
		
			bgDirt2_.Color = ccColor3B.ccBLACK;
			bgDirt2_.ScaleX = 0.8f;
			bgDirt2_.ScaleY = 0.5f;
			bgDirt2_.FlipY = true;
			bgDirt2_.Position = new CGPoint(-layerFrameBG_.textureRect().size.width * 0.3f, 0);;
		
			nitroTank_.Position = new CGPoint(-layerFrameBG_.textureRect().size.width * 0.55f, 0);
		
			layerFrameBG_.Position = new CGPoint(barPosX_, 0);
			layerSpriteBG_.Position = new CGPoint(barPosX_, 0);
		
			// Children are added back to front, so the frame draws over the backgrounds, and the
			// glows and dots draw over the bar.
			barNode_ = CCLayer.node();
			barNode_.addChild(bgDirt1_);
			barNode_.addChild(bgDirt2_);
			barNode_.addChild(layerSpriteBG_);
			barNode_.addChild(layerFrameBG_);
			barNode_.addChild(barSprite_);
			barNode_.addChild(nitroTank_);
			barNode_.addChild(barGlow_);
			barNode_.addChild(progressGlowDot_);
			barNode_.addChild(endGlowDot_);
		
			this.addChild(barNode_);
		
			//Instantiate a menu
			menu_ = CCMenu.node();
		
			// The item has no target; presses reach buttonSelected and buttonUnselected through
			// the delegate. The three button sprites sit at (50,50), the centre of its 100x100
			// content.
			menuItem_ = (MenuItem)MenuItem.itemWithTarget(null, null);
			menuItem_.Delegate = this;
			menuItem_.setContentSize(new CGSize(100, 100));
		
			buttonSprite_ = CCSprite.spriteWithSpriteFrameName("NitroButton.png");
			buttonSprite_.Position = new CGPoint(50, 50);
			buttonOverlaySprite_ = CCSprite.spriteWithSpriteFrameName("NitroButton_Full.png");
			buttonOverlaySprite_.setBlendFunc(new ccBlendFunc(1, 1));
			buttonOverlaySprite_.Position = new CGPoint(50, 50);
		
			buttonGlow_ = CCSprite.spriteWithSpriteFrameName("NitroButton_Light.png");
			buttonGlow_.Scale = 2;
			buttonGlow_.Position = new CGPoint(50, 50);
			buttonGlow_.setBlendFunc(new ccBlendFunc(1, 1));
		
		
			menuItem_.addChild(buttonSprite_);
			menuItem_.addChild(buttonGlow_);
			menuItem_.addChild(buttonOverlaySprite_);
			menuItem_.setPosition(new CGPoint(0, 0));
			menu_.addChild(menuItem_);
		

		
			this.addChild(menu_);
		
			// Touches on the menu are not swallowed, so they still reach layers below it.
			menu_.setTouchSwallow(false);

			helpImg_ = CCSprite.spriteWithFile("spacebar.png");
			// The help image hangs at the frame's lower-left corner; the 1.5 vertical anchor
			// pushes it further down.
			helpImg_.Position = new CGPoint(layerFrameBG_.Position.x - layerFrameBG_.ContentSize.width / 2, -layerFrameBG_.ContentSize.height / 2);
		
			helpImg_.AnchorPoint = new CGPoint(0.5f, 1.5f);
			helpImg_.Scale = 1.2f;
			
			barNode_.addChild(helpImg_);
		
			// Keyboard polling runs only without touch input; showElements hides the touch button
			// in the same case.
			if(!Device.isUsingTouchInput())
			{
				this.schedule(new SEL("update"));
			}
		
			// Nitro ON FIRE
			string effectParticlePath = "FlamesEffect.plist";
			
			// Both particle systems start stopped and are scaled by 1/contentScale; updateLevel
			// moves them to the bar tip and starts or stops them.
			if(particleSystemFlames_ == null)
			{
				particleSystemFlames_ = (CCParticleSystemQuad)CCParticleSystemQuad.particleWithFile(effectParticlePath);
				barNode_.addChild(particleSystemFlames_);
				particleSystemFlames_.Position = new CGPoint(0, 0);
				particleSystemFlames_.stopSystem();
				particleSystemFlames_.setScale(1 / contentScale_);
			}
			
			// For Charging
			string nitroChargefPath = "NitroCharge.plist";
			
			if(particleSystemCharge_ == null)
			{
				string particlePath = nitroChargefPath;
				particleSystemCharge_ = (CCParticleSystemQuad)CCParticleSystemQuad.particleWithFile(particlePath);
				barNode_.addChild(particleSystemCharge_);
				particleSystemCharge_.Position = new CGPoint(0, 0);
				particleSystemCharge_.stopSystem();
				particleSystemCharge_.setScale(1 / contentScale_);
			}

			// The layer starts fully hidden at zero opacity, so the first showElements fades in
			// from nothing.
			fastHideElements();
		}
		
		return this;
	}
	
	/// <summary>
	/// A press turns nitro on only while lastHasNitro_ holds; a release always turns it off in
	/// buttonUnselected.
	/// </summary>
	public void buttonSelected(CCMenuItem button)
	{
		if(lastHasNitro_){
			MotoXGame game = (MotoXGame)@global.MANAGER.gameClass();
			Bike moto = game.Moto;
			
			moto.setUsingNitro(true);
		}
	}
	
	public void buttonClicked(CCMenuItem button)
	{
	}
	
	public void buttonUnselected(CCMenuItem button)
	{
		MotoXGame game = (MotoXGame)@global.MANAGER.gameClass();
		Bike moto = game.Moto;
		
		moto.setUsingNitro(false);
	}
	
	/// <summary>
	/// On keyboard devices this sets nitro on every frame. Nitro therefore stays on only while
	/// Space is held and nitro is available, and any other frame turns it off. A null game is
	/// tolerated here.
	/// </summary>
	public void update (float dt)
	{
		var ks = Microsoft.Xna.Framework.Input.Keyboard.GetState();
		MotoXGame game = (MotoXGame)@global.MANAGER.gameClass();
		Bike moto = game == null ? null : game.Moto;
		
		if(lastHasNitro_ && ks.IsKeyDown(Microsoft.Xna.Framework.Input.Keys.Space))
		{
			if(moto != null)
			{
				moto.setUsingNitro(true);
			}
		}else
		{
			if(moto != null)
			{
				moto.setUsingNitro(false);
			}
		}
	}
	
	/// <summary>
	/// Hides at once: each sprite is made invisible and set to zero opacity, so a later CCFadeIn
	/// starts from 0. The button is disabled and both particle systems stop.
	/// </summary>
	public void fastHideElements(){
		showingElements_ = false;
		menuItem_.setIsEnabled(false);
		
		nitroTank_.setVisible(false);
		nitroTank_.setOpacity(0);
		buttonSprite_.setVisible(false);
		buttonSprite_.setOpacity(0);
		buttonGlow_.setVisible(false);
		buttonGlow_.setOpacity(0);
		buttonOverlaySprite_.setVisible(false);
		buttonOverlaySprite_.setOpacity(0);
		bgDirt1_.setVisible(false);
		bgDirt1_.setOpacity(0);
		bgDirt2_.setVisible(false);
		bgDirt2_.setOpacity(0);
		layerSpriteBG_.setVisible(false);
		layerSpriteBG_.setOpacity(0);
		layerFrameBG_.setVisible(false);
		layerFrameBG_.setOpacity(0);
		progressGlowDot_.setVisible(false);
		progressGlowDot_.setOpacity(0);
		barGlow_.setVisible(false);
		barGlow_.setOpacity(0);
		barSprite_.setVisible(false);
		barSprite_.setOpacity(0);
		endGlowDot_.setVisible(false);
		endGlowDot_.setOpacity(0);
		
		if(helpImg_!=null)
			helpImg_.setVisible(false);
		
		if(helpImg_!=null)
			helpImg_.setOpacity(0);
		
		if(particleSystemFlames_.active())
			particleSystemFlames_.stopSystem();
		
		if(particleSystemCharge_.active())
			particleSystemCharge_.stopSystem();
	}
	
	/// <summary>
	/// Animated hide: most sprites fade out over 0.2 s, while the overlay, bar glow and both dots
	/// vanish at once. endGlowDot_ gets no fade.
	/// </summary>
	public void hideElements(){
		showingElements_ = false;
		menuItem_.setIsEnabled(false);
		
		nitroTank_.runAction(CCFadeOut.actionWithDuration(0.2f));
		buttonSprite_.runAction(CCFadeOut.actionWithDuration(0.2f));
		buttonGlow_.runAction(CCFadeOut.actionWithDuration(0.2f));
		buttonOverlaySprite_.runAction(CCFadeOut.actionWithDuration(0.2f));
		bgDirt1_.runAction(CCFadeOut.actionWithDuration(0.2f));
		bgDirt2_.runAction(CCFadeOut.actionWithDuration(0.2f));
		layerSpriteBG_.runAction(CCFadeOut.actionWithDuration(0.2f));
		layerFrameBG_.runAction(CCFadeOut.actionWithDuration(0.2f));
		progressGlowDot_.runAction(CCFadeOut.actionWithDuration(0.2f));
		barGlow_.runAction(CCFadeOut.actionWithDuration(0.2f));
		barSprite_.runAction(CCFadeOut.actionWithDuration(0.2f));
		
		if(helpImg_!= null)
			helpImg_.runAction(CCFadeOut.actionWithDuration(0.2f));
		
		buttonOverlaySprite_.Visible = false;
		barGlow_.Visible = false;
		progressGlowDot_.Visible = false;
		endGlowDot_.Visible = false;
		
		if(particleSystemFlames_.active())
			particleSystemFlames_.stopSystem();
		
		if(particleSystemCharge_.active())
			particleSystemCharge_.stopSystem();
	}
	
	/// <summary>
	/// Only the base sprites fade in; the overlay, bar glow, dots and button glow get their opacity
	/// from the pulse actions in updateLevel. Without touch input the button stays disabled and
	/// invisible, because Space drives nitro instead.
	/// </summary>
	public void showElements(){
		showingElements_ = true;
		menuItem_.setIsEnabled(true);
		
		if(!Device.isUsingTouchInput())
		{
			menuItem_.setIsEnabled(false);
			menuItem_.setVisible(false);
		}
		
		nitroTank_.setVisible(true);
		buttonSprite_.setVisible(true);
		buttonGlow_.setVisible(true);
		buttonOverlaySprite_.setVisible(true);
		bgDirt1_.setVisible(true);
		bgDirt2_.setVisible(true);
		layerSpriteBG_.setVisible(true);
		layerFrameBG_.setVisible(true);
		progressGlowDot_.setVisible(true);
		barGlow_.setVisible(true);
		barSprite_.setVisible(true);

		if(helpImg_!= null)
			helpImg_.setVisible(true);
		
		buttonSprite_.runAction(CCFadeIn.actionWithDuration(0.2f));
		bgDirt1_.runAction(CCFadeIn.actionWithDuration(0.2f));
		bgDirt2_.runAction(CCFadeIn.actionWithDuration(0.2f));
		layerSpriteBG_.runAction(CCFadeIn.actionWithDuration(0.2f));
		layerFrameBG_.runAction(CCFadeIn.actionWithDuration(0.2f));
		nitroTank_.runAction(CCFadeIn.actionWithDuration(0.2f));
		barSprite_.runAction(CCFadeIn.actionWithDuration(0.2f));
		
		if(helpImg_!= null)
			helpImg_.runAction(CCFadeIn.actionWithDuration(0.2f));
	}
	
	/// <summary>
	/// The bar shows pulsePower_, which moves a tenth of the remaining gap toward level on each
	/// call; from 0.8 toward 0.7 it becomes 0.79.
	/// </summary>
	public void updateLevel(float level, float dt){
		level_ = level;
		
		// An empty level zeroes the smoothed value at once, so the bar and nitro drop immediately
		// instead of easing out.
		if(level_ == 0)
			pulsePower_ = 0;
		
		// Visibility is decided on the smoothed value from before this call's smoothing step.
		bool hasNitro = pulsePower_ > 0.05f;
		if(hasNitro != lastHasNitro_)
		{
			lastHasNitro_ = hasNitro;
			
			if(hasNitro)
			{
				showElements();
			}else
			{
				// When nitro is lost, the smoothed value snaps to the target, so the smoothing
				// step below leaves it unchanged.
				pulsePower_ = level_;
				
				hideElements();
			}
		}
		
		// This is negative when the smoothed value is above the target, meaning the level is
		// falling. From 0.8 toward 0.7 it is -0.005, and burning_ turns on.
		float progress = (level - pulsePower_) / 20;
		
		pulsePower_ += (level - pulsePower_) / 10;
		
		// Smoothing goes on while the elements are hidden, so the threshold check above can still
		// bring them back.
		if(!showingElements_)
			return;
		
		if(progress < -0.0001f && pulsePower_ > 0.05f)
		{
			burning_ = true;
		}else
		{
			burning_ = false;
		}
		
		// Crops the bar to the smoothed fraction: at scale 1 and pulsePower_ 0.5 the width is
		// 152.5 of 305 points. The glow's X scale is set to that width in points.
		barRect_.size.width = barSizeLevel_.width * pulsePower_;
		barSprite_.setTextureRect(barRect_);
		
		barGlow_.setScaleX(barRect_.size.width);
		
		// The dots and both particle systems sit at the bar's right end, which is its left edge
		// plus the current width.
		progressGlowDot_.Position = new CGPoint(-barSizeLevel_.width / 2 + barPosX_ + barRect_.size.width, 0);
		endGlowDot_.Position = progressGlowDot_.Position;
		particleSystemFlames_.Position = endGlowDot_.Position;
		particleSystemCharge_.Position = endGlowDot_.Position;

		if(burning_ && showingElements_)
		{
			if(!particleSystemFlames_.active()){
				particleSystemFlames_.resetSystem();
			}
		}else{
			if(particleSystemFlames_.active())
				particleSystemFlames_.stopSystem();
		}
		
		// Is Charging
		if(pulsePower_ > 0.5f && !burning_)
		{
			if(!particleSystemCharge_.active()){
				particleSystemCharge_.resetSystem();
			}
			
			particleSystemCharge_.Life = 0.3f + (1 - pulsePower_);
		}else{
			if(particleSystemCharge_.active())
				particleSystemCharge_.stopSystem();
		}
		
		if(pulsePower_ > 0)
		{
			
			buttonOverlaySprite_.Visible = true;
			barGlow_.Visible = true;
			progressGlowDot_.Visible = true;
			endGlowDot_.Visible = true;
			
			// Glow opacity is the smoothed level scaled to 0..255, and the button glow gets 40% of
			// it; 0.6 gives 153 and 61.
			float opacityDecimal = (pulsePower_ - 0) / (1 - 0);
			float opacity = opacityDecimal * 255;
			float darkenedOpacity = opacity * 0.4f;
			buttonGlow_.Opacity = (byte)darkenedOpacity;
			
			pulseDelay_ -= dt;
			
			if(pulseDelay_ < 0)
			{
				// Pulses speed up with power: the next one comes 0.5 - p/5 seconds later, which is
				// 0.3 s at 1. Each pulse briefly enlarges the button to 1.05 + p/5 and flashes the
				// overlay, bar glow and dots before fading them back.
				pulseDelay_ = 0.5f - pulsePower_ / 5;
				
				(menuItem_).runAction(CCSequence.actions(CCScaleTo.actionWithDuration(0.1f, 1.05f + pulsePower_ / 5), CCScaleTo.actionWithDuration(0.3f, 1), null));
				
				buttonOverlaySprite_.runAction(CCSequence.actions(CCFadeTo.actionWithDuration(0.1f, (byte)darkenedOpacity), CCFadeTo.actionWithDuration(0.3f, 0), null));
				
				barGlow_.runAction(CCSequence.actions(CCFadeTo.actionWithDuration(0.1f, (byte)opacity), CCFadeTo.actionWithDuration(0.3f, 0), null));
				
				progressGlowDot_.runAction(CCSequence.actions(CCFadeTo.actionWithDuration(0.1f, 255), CCFadeTo.actionWithDuration(0.3f,220), null));
				
				endGlowDot_.runAction(CCSpawn.actions(CCSequence.actions(CCFadeTo.actionWithDuration(0.1f, (byte)opacity), CCFadeTo.actionWithDuration(0.3f, (byte)(opacity - 30)), null),
																		 CCSequence.actions(CCScaleTo.actionWithDuration(0.1f, 1.2f), CCScaleTo.actionWithDuration(0.3f, 1), null), null));
			}
		}else{
			// cleanup stops the running pulse actions, so the glows stay hidden.
			endGlowDot_.cleanup();
			barGlow_.cleanup();
			progressGlowDot_.cleanup();
			
			buttonOverlaySprite_.Visible = false;
			barGlow_.Visible = false;
			progressGlowDot_.Visible = false;
			endGlowDot_.Visible = false;
		}
	}
	
	
	/// <summary>
	/// Places the bar at half the width and a tenth of the height, and the button at barPosX_ plus
	/// 15% of the width and 55% of the height. On 1024x768 the bar is at (512, 76.8) and the menu
	/// at (173.6, 422.4).
	/// </summary>
	public void updatePosition(CGSize s){
		barNode_.Position = new CGPoint(s.width * 0.5f,s.height * 0.1f);
		menu_.Position = new CGPoint(barPosX_ + s.width * 0.15f, s.height * 0.55f);
	}
	
	public void removeFromParentAndCleanup(bool cleanup)
	{
		// The menu is removed first, then removal passes to the base class; dealloc goes through
		// this same path.
		this.menu_.removeFromParentAndCleanup(true);
		
		base.__removeFromParentAndCleanup(cleanup);
	}
	
	public void reset(){ 
		
	}
	
	public override void dealloc()
	{
		this.removeFromParentAndCleanup(true);
	}
	
	public static NitroLayer node()
	{
		return (NitroLayer)((NitroLayer)new NitroLayer()).init();
	}
}
