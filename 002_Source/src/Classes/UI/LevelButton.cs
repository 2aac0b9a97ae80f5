/*
 * Menu item for one level in a level grid. The locked sprite is the item's own image, a separate
 * background sprite sits behind it, and a number label, three stars and a locker icon are added as
 * children. Pressing enlarges the background by 1.1 and reports to a ButtonDelegate. click reaches
 * buttonClicked only after a press that deselect has not cancelled. setLevelNumber must run before
 * setLocked, because setLocked uses the label and the label centre it creates.
 */
using Microsoft.Xna.Framework;
using System;
using CocosSharp;
using CocosDenshion;
using MiviTor.Menus;

public class LevelButton : CCMenuItemSprite
{
    /// <summary>
    /// Each access creates a new sprite, so the three stars in updateStars are separate nodes even
    /// when they share a frame.
    /// </summary>
    private static CCSprite LEVEL_STAR { get { return CCSprite.spriteWithSpriteFrameName("menutinystar.png"); } }
    private static CCSprite LEVEL_STAR_FADED { get { return CCSprite.spriteWithSpriteFrameName("menutinystar_faded.png"); } }
    protected CCSprite buttonSprite_;
    
    protected CCSprite star1_;
    protected CCSprite star2_;
    protected CCSprite star3_;
    
    protected ButtonDelegate delegate_;
    protected bool validClick_;
    
    public ButtonDelegate Delegate { get{ return @delegate(); } set{ setDelegate(value); } } 
    public ButtonDelegate @delegate()
    {
        return delegate_;
    }
    public void setDelegate(ButtonDelegate @delegate)
    {
        delegate_ = @delegate;
    }
    
    protected int levelNumber_;
    public int LevelNumber { get{ return levelNumber(); } set{ setLevelNumber(value); } } 
    public int levelNumber()
    {
        return levelNumber_;
    }
    
    public static LevelButton button()
    {
        return (LevelButton)(new LevelButton()).init();
    }
    
    public override object init()
    {
        buttonSprite_ = CCSprite.spriteWithSpriteFrameName("bg_level.png");
        var lockedSprite = CCSprite.spriteWithSpriteFrameName("bg_level_locked.png");
        
       
       
        // The locked sprite is passed as both the normal and the disabled image, and click is the
        // selector invoked on activation.
        if((LevelButton)base.initWithNormalSprite(lockedSprite, null, lockedSprite, this, new SEL("click")) != null)
        {
            var size = buttonSprite_.textureRect().size;
    
            // With the sprite's default centre anchor, this puts its bottom-left corner at the
            // item's origin.
            buttonSprite_.setPosition(new CGPoint(size.width / 2, size.height / 2));
            
            base.addChild(buttonSprite_, -1);
            
            this.star1_ = this.star2_ = this.star3_ = null;
            delegate_ = null;
            
            validClick_ = false;
            
            // btnSize_ is kept for centring the number label in setLevelNumber.
            btnSize_ = new CGSize(this.buttonSprite_.textureRect().size.width,this.buttonSprite_.textureRect().size.height);
        }
        
        return this;
    }
    
    /// <summary>
    /// Replaces the three star sprites: 0 gives three faded stars, 1 and 2 give that many bright
    /// stars followed by faded ones, and any other value, including 3, a negative number or more
    /// than 3, gives three bright stars.
    /// </summary>
    public void updateStars(int stars)
    {
        var spriteRect = buttonSprite_.textureRect().size;
        
        // Only star1_ is tested because all three stars are always assigned together.
        if(star1_ != null)
        {
            star1_.removeFromParentAndCleanup(true);
            star2_.removeFromParentAndCleanup(true);
            star3_.removeFromParentAndCleanup(true);
        }
        
        switch(stars)
        {
            case 0:
                star1_ = LEVEL_STAR_FADED;
                star2_ = LEVEL_STAR_FADED;
                star3_ = LEVEL_STAR_FADED;
                break;
            case 1:
                star1_ = LEVEL_STAR;
                star2_ = LEVEL_STAR_FADED;
                star3_ = LEVEL_STAR_FADED;
                break;
            case 2:
                star1_ = LEVEL_STAR;
                star2_ = LEVEL_STAR;
                star3_ = LEVEL_STAR_FADED;
                break;
            default:
                star1_ = LEVEL_STAR;
                star2_ = LEVEL_STAR;
                star3_ = LEVEL_STAR;
                break;
        }
        
        // Anchored at top centre and placed at y 0, the stars hang below the button at 15%, 50%
        // and 85% of its width; for a sprite 100 wide that is x 15, 50 and 85.
        star1_.setAnchorPoint(new CGPoint(0.5f, 1));
        star2_.setAnchorPoint(new CGPoint(0.5f, 1));
        star3_.setAnchorPoint(new CGPoint(0.5f, 1));
        star1_.setPosition(new CGPoint(spriteRect.width * 0.15f, 0));
        star2_.setPosition(new CGPoint(spriteRect.width * 0.5f, 0));
        star3_.setPosition(new CGPoint(spriteRect.width * 0.85f, 0));
        
        this.addChild(star1_);
        this.addChild(star2_);
        this.addChild(star3_);
    }
    
    protected CCLabelTTF numberLabel_;
    protected CGSize btnSize_;
    public void setLevelNumber(int number)
    {
        levelNumber_ = number;
        
        if(numberLabel_ != null)
        {
            numberLabel_.removeFromParentAndCleanup(true);
        }
        
        // The label sits in a fixed 100×100 box at font size 65 and is drawn at half scale on
        // retina devices.
        numberLabel_ = CCLabelTTF.labelWithString(NSString.stringWithFormat("%d", number),"edo sz.ttf", 65, new CGSize(100,100), UITextAlignment.Center);
        
        if(Device.isRetinaEnabled())
            numberLabel_.Scale = 0.5f;
        
        numberLabel_.setVerticalAlignment(CCVerticalTextAlignment.Bottom);
        
        // Adjust position, so we have a pivot point for scaling, etc
        centerAdjustLabel_ = new CGPoint(btnSize_.width / 2, btnSize_.height * 0.45f);
        numberLabel_.setPosition(centerAdjustLabel_);
        this.addChild(numberLabel_);
    }
    
    protected CGPoint centerAdjustLabel_;
    protected CCSprite lockerSprite_;
    /// <summary>
    /// Locking disables the item, hides the background and label, and adds a locker sprite at the
    /// label centre. Any earlier locker is removed first so toggling does not stack them.
    /// </summary>
    public void setLocked(bool locked)
    {
        this.setIsEnabled(!locked);
        buttonSprite_.setVisible(!locked);

        if(lockerSprite_ != null)
        {
            lockerSprite_.removeFromParentAndCleanup(true);
        }

        if(locked)
        {
            lockerSprite_ = CCSprite.spriteWithSpriteFrameName("bg_level_locker.png");
            lockerSprite_.setAnchorPoint(new CGPoint(0.5f,0.45f));
            this.addChild(lockerSprite_);
            lockerSprite_.setPosition(centerAdjustLabel_);
        }

        numberLabel_.setVisible(!locked);
    }
    
    
    /// <summary>
    /// validClick_ is set by selected and cleared by deselect, so a press cancelled through
    /// deselect never reaches buttonClicked.
    /// </summary>
    public void click()
    {
        if(delegate_ != null && validClick_)
        {
            delegate_.buttonClicked(this);
        }
    }
    
    public override void selected()
    {
        validClick_ = true;
        
        // Scaling is relative to the current scale, and unselected divides by the same factor, for
        // example 1.0 → 1.1 → 1.0.
        buttonSprite_.setScale(1.1f * buttonSprite_.scale());
        
        if(delegate_ != null)
        {
            delegate_.buttonSelected(this);
        }

        
        base.selected();
    }
    
    public override void unselected()
    {
        // Undoes the enlargement only after a valid press, so a call after deselect does not
        // shrink the background a second time.
        if(validClick_)
        {
            buttonSprite_.setScale((1.0f / 1.1f) * buttonSprite_.scale());
            
            if(delegate_ != null)
            {
                delegate_.buttonUnselected(this);
            }
        }

        base.unselected();
    }
    
    /// <summary>
    /// Unselects while validClick_ is still true, which restores the scale and fires
    /// buttonUnselected, then clears the flag so a later click is ignored.
    /// </summary>
    public void deselect()
    {
        ((CCMenuItem)this).unselected();
        validClick_ = false;
    }
}
