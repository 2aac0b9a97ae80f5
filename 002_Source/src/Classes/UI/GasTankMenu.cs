/*
 * Menu layer that shows the gas tank as a row of full and empty bars, with a plus button after the
 * row and a countdown to the next bar. didLoadFromCCB runs a one-time setup after the CCB file
 * loads. It records start positions, builds the bars, starts a one-second update that refreshes
 * the countdown, and subscribes to the "updateTank" notification to rebuild the bars. Touches on
 * the plus button are handled here through a targeted touch delegate instead of by the CCMenu.
 */
using System;
using CocosSharp;
using CocosDenshion;
using Microsoft.Xna.Framework;
using MiviTor.Menus;


public class GasTankMenu : MenuLayer, CCTouchOneByOneDelegate
{
    protected CCMenu plusMenu_;
    protected MenuItem menuItemPlus_;
    protected bool _loaded;
    
    protected float startBarPosX_;
    protected float startTimePosX_;
    
    protected CCLabelTTF timeLeft_;
    
    protected GameData gameData_;
    protected CCNode barsNode_;


    public override void onEnter()
    {
        base.onEnter();
        // Priority -1001 with swallowing lets this layer see touches before delegates with higher
        // priority values and keeps the touches it claims from reaching them.
        CCDirector.sharedDirector().touchDispatcher().addTargetedDelegate(this, -1001, true);
    }
    public override void onExit()
    {
        base.onExit();
        CCDirector.sharedDirector().touchDispatcher().removeDelegate(this);
    }
    
    public void didLoadFromCCB()
    {
        // The flag makes the setup run once even if the callback fires again, so no second
        // observer or schedule is added.
        if(_loaded)
            return;
        _loaded = true;

        
        this.barsNode_ = null;
        // Start positions are saved before updateTankBars moves the plus menu and label, so every
        // rebuild lays out from the same origin.
        this.startTimePosX_ = timeLeft_.Position.x;
        this.startBarPosX_ = plusMenu_.Position.x;
        // updateTankBars must run before updateTimeCounter because it sets gameData_, which the
        // counter reads.
        this.updateTankBars();
        
        this.addButton(this.menuItemPlus_);
        this.updateTimeCounter();
        
        base.schedule(new SEL("update"), 1.0f);
        
        
        var db = NSNotificationCenter.defaultCenter();
        // Posting "updateTank" rebuilds the bars; dealloc removes this observer.
        db.addObserver(this, new SEL("updateTankBars"), "updateTank", null);
        
        CCBAnimationManager manager = (CCBAnimationManager)this.UserObject;
        manager.runAnimationsForSequenceNamed("animateIn");
    }
    
    /// <summary>
    /// Rebuilds every bar in a fresh container node. Example: 5 total with 3 left gives 3 full and
    /// 2 empty sprites, each placed at the previous x plus its width plus 2; the plus menu then
    /// moves 25 × positionMultiplier past the end of the row.
    /// </summary>
    public void updateTankBars()
    {
        var offset_x = startBarPosX_;
        
        gameData_ = GameData.sharedGameData();
        int bars_max = gameData_.gasBarsTotal(); 
        int bars_left = gameData_.gasBarsLeft();
        
        // The old container is removed with cleanup so repeated calls do not stack bars.
        if(barsNode_ != null)
            barsNode_.removeFromParentAndCleanup(true);
        barsNode_ = CCNode.node();
        this.addChild(barsNode_);
        
        for(int i = 0; i < bars_max; i++)
        {
            CCSprite bar;
            
            if(i < bars_left)
            {
                bar = CCSprite.spriteWithSpriteFrameName ("GasTankMeterFull.png");
            }
            else
            {
                bar = CCSprite.spriteWithSpriteFrameName ("GasTankMeterEmpty.png");
            }
            
            // Each bar starts fully transparent and fades in over 0.1 s after a 0.1 s delay.
            bar.setOpacity (0);
            bar.runAction (CCSequence.actions (CCDelayTime.actionWithDuration (0.1f), CCFadeIn.actionWithDuration (0.1f), null));
            
            barsNode_.addChild(bar);

            
            bar.Position = (new CGPoint(offset_x, plusMenu_.Position.y));
            offset_x += bar.TextureRect.size.width + 2;
        }
        
        offset_x += 25 * Device.positionMultiplier();
        
        plusMenu_.Position = (new CGPoint(offset_x, plusMenu_.Position.y));
        
        // Long rows push the countdown label right: exactly 14 bars shift it 25 from its start,
        // any other count of 10 or more shifts it 10, and fewer than 10 do not move it.
        if(bars_max == 14)
        {
            timeLeft_.Position = new CGPoint(startTimePosX_ + @global.dccpx(25), timeLeft_.Position.y);
        }
        else if(bars_max >= 10)
        {
            timeLeft_.Position = new CGPoint(startTimePosX_ + @global.dccpx( 10 ), timeLeft_.Position.y);
        }
    }
    public void animateIn()
    {
        CCBAnimationManager manager = (CCBAnimationManager)this.UserObject;
        manager.runAnimationsForSequenceNamed("animateIn");
        
        this.updateTankBars();
    }
    
    /// <summary>
    /// Hides the countdown when the tank is full; otherwise it shows the time left until the next
    /// bar.
    /// </summary>
    public void updateTimeCounter()
    {
        if(gameData_.isTankFull())
        {
            timeLeft_.Visible = false;
        }
        else
        {
            timeLeft_.Visible = true;
            timeLeft_.String = gameData_.timeLeftForNextBar(true);
        }
    }
    
    public override void update(float delta)
    {
        this.updateTimeCounter();
    }
    
    
    public void gasTankPlus(object target)
    {
    }

    
    public override void dealloc()
    {
        var db = NSNotificationCenter.defaultCenter();
        
        db.removeObserver(this);
    }
    
    
    
    /// <summary>
    /// Converts the touch into the plus item's node space and tests it against a rectangle whose
    /// origin is overwritten with zero. Only the item's content size therefore decides the hit.
    /// </summary>
    public bool containsTouch(UITouch touch)
    {
        var touchLocation = touch.locationInView(touch.view());
        touchLocation = CCDirector.sharedDirector().convertToGL(touchLocation); 
        var localPos = menuItemPlus_.convertToNodeSpace(touchLocation);         
        
        return NSObject.CGRectContainsPoint(new CGRect(menuItemPlus_.Position.x - menuItemPlus_.ContentSize.width * menuItemPlus_.AnchorPoint.x,
                                            menuItemPlus_.Position.y - menuItemPlus_.ContentSize.height * menuItemPlus_.AnchorPoint.y,
                                            menuItemPlus_.ContentSize.width,
                                            menuItemPlus_.ContentSize.height) { origin = CGPoint.Zero },
                                                   localPos);
    }
    /// <summary>
    /// A touch is claimed only while the layer and plus menu are visible and the touch lands on the
    /// plus item, which is then shown as selected. Returning false lets other delegates have it.
    /// </summary>
    public override bool ccTouchBegan(UITouch touch, UIEvent @event)
    {
        if(!this.Visible || !plusMenu_.Visible)
            return false;
        
        if(!this.containsTouch(touch))
            return false;
        
        menuItemPlus_.selected();
        
        return true;
    }
    /// <summary>
    /// The item is activated only when the touch also ends inside it, and it is unselected either
    /// way, so dragging off cancels the press.
    /// </summary>
    public override void ccTouchEnded(UITouch touch, UIEvent @event)
    {
        if(!this.Visible)
            return;
        
        bool containsTouch = this.containsTouch(touch);
        if(containsTouch)
        {
            menuItemPlus_.activate();
        }
        menuItemPlus_.unselected();
    }

    
    /// <summary>
    /// Hiding the plus menu also makes ccTouchBegan reject every touch.
    /// </summary>
    public void disableMenu()
    {
        plusMenu_.setVisible(false);
    }
    public void enableMenu()
    {
        plusMenu_.setVisible(true);
    }
    
    public static GasTankMenu node()
    {
        return (GasTankMenu)(new GasTankMenu()).init();
    }
    public GasTankMenu()
    {
    }
}
