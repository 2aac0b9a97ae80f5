/*
 * A friend-list row holding a friend's id, display name and installed flag. load builds a
 * background panel, the name label, an optional framed photo and a button labelled "Challenge" or
 * "Invite", then adds the cell to the given parent. The parent's parent becomes the delegate, and
 * pressing the button forwards friendPicked with this cell to it. unload removes everything that
 * load built so the row can be built again later.
 */
using System;

using cocos2d;
using UnityEngine;

/*
USE: Each cell is part of a table group list see MultiplayerFriendsMenu
*/
public class FriendCell : CCNode, MultiplayerBarProtocol
{
    public int Index
    {
        get { return this.index(); }
        set { this.setIndex(value); }
    }

    public string FacebookID
    {
        get { return this.facebookID(); }
        set { this.setFacebookID(value); }
    }

    public bool Installed
    {
        get { return this.installed(); }
        set { this.setInstalled(value); }
    }

    public string Name
    {
        get { return this.name(); }
        set { this.setName(value); }
    }

    public ButtonDelegate Delegate
    {
        get { return this.@delegate(); }
        set { this.setDelegate(value); }
    }

    public bool Loaded
    {
        get { return this.loaded(); }
        set { this.setLoaded(value); }
    }

    public MenuItem MenuItem
    {
        get { return this.menuItem(); }
    }

    protected string facebookID_;
    protected int index_;

    protected CCLayerColor layerColor_;
    protected CCLabelTTF fbNameTTF_;
    protected FriendPhoto friendPhoto_;

    protected string name_;
    protected bool isInstalled_;
    protected bool loaded_;
    protected CCLayer adjustLayer_;
    protected ButtonDelegate delegate_;

    protected MenuItem menuItem_;

    public int index()
    {
        return index_;
    }

    public void setIndex(int index)
    {
        index_ = index;
    }

    public string facebookID()
    {
        return facebookID_;
    }

    public void setFacebookID(string facebookID)
    {
        facebookID_ = facebookID;
    }

    public bool installed()
    {
        return isInstalled_;
    }

    public void setInstalled(bool installed)
    {
        isInstalled_ = installed;
    }

    public string name()
    {
        return name_;
    }

    public void setName(string name)
    {
        name_ = name;
    }

    public ButtonDelegate @delegate()
    {
        return delegate_;
    }

    public void setDelegate(ButtonDelegate @delegate)
    {
        delegate_ = @delegate;
    }

    public bool loaded()
    {
        return loaded_;
    }

    public void setLoaded(bool loaded)
    {
        loaded_ = loaded;
    }

    public MenuItem menuItem()
    {
        return menuItem_;
    }


    public static object FriendWithID(string fbID, string name)
    {
        // The third argument is passed as null; initWithID does not use it.
        return new FriendCell().initWithID(fbID, name, null);
    }

    public virtual object initWithID(string fbID, string name, String googlePlusURL)
    {
        if (base.init() != null)
        {
            FacebookID = fbID;
            name_ = name;
            // The stored name is the canonical form produced by GameUtils.CanonicalName, not the
            // raw name.
            name_ = GameUtils.CanonicalName(name_);
            isInstalled_ = false;
            loaded_ = false;
        }
        return this;
    }

    public bool load(CCNode parent)
    {
        // Returns false without doing anything when already loaded.
        if (loaded_)
            return false;

        // The parent must sit inside a node that implements ButtonDelegate, or this cast fails.
        delegate_ = (ButtonDelegate)parent.parent();

        CGSize winSize = CCDirector.sharedDirector().winSize();

        float nameHeight = 70;
        float nameMargin = 10;
        float nameFontSize = 20;
        float totalHeight = nameHeight + nameMargin;

        // Mimic grouped style tableview row 284 @100% Zoom
        float width = winSize.width * 0.75f;

        // Sizes double when retina is not enabled: height 70 becomes 140, margin 10 becomes 20,
        // font 20 becomes 40 and total 80 becomes 160. The width stays at 75% of the window.
        if (!Device.isRetinaEnabled())
        {
            nameHeight *= 2;
            nameMargin *= 2;
            nameFontSize *= 2;
            totalHeight *= 2;
        }

        Panel backgroundPanel = (Panel)((NSObject)new Panel()).init();

        backgroundPanel.setFrameSize(new CGSize(width, nameHeight));
        // The panel is centred at (width/2, -height/2), so the row hangs downward from the cell's
        // origin.
        backgroundPanel.setPosition(new CGPoint(width / 2, -nameHeight / 2));

        adjustLayer_ = CCLayer.node();
        adjustLayer_.addChild(backgroundPanel);

        addChild(adjustLayer_);

        CGPoint panelSize = backgroundPanel.frameSize();

        fbNameTTF_ = CCLabelTTF.labelWithString(name_, "edo sz.ttf", nameFontSize, new CGSize(width, totalHeight), UITextAlignment.UITextAlignmentLeft);
        fbNameTTF_.setAnchorPoint(new CGPoint(0, 0.5f));
        fbNameTTF_.setVerticalAlignment(CCVerticalTextAlignment.kCCVerticalTextAlignmentBottom);
        // frameSize comes back as a CGPoint whose y is the panel height, so the label starts just
        // past a square area left for the photo. Example: height 70 puts the label at x 75, y -35.
        fbNameTTF_.Position = new CGPoint(panelSize.y + 5.0f, -panelSize.y * 0.5f);
        adjustLayer_.addChild(fbNameTTF_);

        CCSprite photoFrame = CCSprite.spriteWithSpriteFrameName("mp_picFrame.png");

        // With no id, the frame is added without a photo.
        if (FacebookID != null)
        {
            friendPhoto_ = (FriendPhoto)FriendPhoto.PhotoForID(FacebookID);

            friendPhoto_.AnchorPoint = new CGPoint(0.5f, 0.5f);
            friendPhoto_.Position = new CGPoint(photoFrame.TextureRect.size.width / 2, photoFrame.TextureRect.size.height / 2);

            photoFrame.Position = new CGPoint(panelSize.y / 2, -panelSize.y / 2);
            // For a non-negative rand() result, the frame tilts by -2 or -3.
            photoFrame.Rotation = -(StdC.rand() % 2 + 2f);
            photoFrame.addChild(friendPhoto_, -1);

            float friendPhotoSize = 52;
            // The photo scales to 52/100 = 0.52, doubled to 1.04 when retina is enabled.
            if (Device.isRetinaEnabled())
                friendPhoto_.Scale = friendPhotoSize / 100 * 2;
            else
                friendPhoto_.Scale = friendPhotoSize / 100;
        }
        adjustLayer_.addChild(photoFrame);

        XMenu menu = (XMenu)((NSObject)new XMenu()).init();
        menu.Delegate = delegate_;
        // Pressing the button calls this cell's friendPicked, which forwards the press to the
        // delegate.
        menuItem_ = (MenuItem)MenuItem.itemWithTarget(this, new SEL("friendPicked"));
        menuItem_.Delegate = delegate_;
        menu.addChild(menuItem_);

        CCSprite boxSprite = CCSprite.spriteWithSpriteFrameName("ButtonBigOrange.png");
        boxSprite.setScaleY(0.7f);
        boxSprite.setScaleY(0.8f);
        // The item takes the sprite's content size, and the sprite is centred inside it.
        menuItem_.ContentSize = boxSprite.contentSize();
        boxSprite.Position = new CGPoint(menuItem_.ContentSize.width / 2, menuItem_.ContentSize.height / 2);
        menuItem_.Rotation = -3;
        menuItem_.addChild(boxSprite);
        // The button sits at 80% of the panel width, centred vertically in the row.
        menu.setPosition(new CGPoint(panelSize.x * 0.8f, -panelSize.y / 2));
        adjustLayer_.addChild(menu);

        string label = "Challenge";
        if (!isInstalled_)
            label = "Invite";

        CCLabelBMFont text = (CCLabelBMFont)CCLabelBMFont.labelWithString(label, "edo.fnt");
        text.Scale = 0.85f;
        CocosExtensions.setAlignment(text, UITextAlignment.UITextAlignmentCenter);
        text.Position = new CGPoint(menuItem_.ContentSize.width * 0.52f, menuItem_.ContentSize.height / 2);
        menuItem_.addChild(text);

        // The cell joins the parent only after everything is built, and loaded_ is set last.
        parent.addChild(this);

        loaded_ = true;

        return true;
    }

    public void friendPicked(object target)
    {
        if (delegate_ != null)
        {
            // The cell is passed as the argument so the delegate can read its index, id or name.
            ObjectRTTID.performSelector((object)delegate_, new SEL("friendPicked"), new object[] { this });
        }
    }

    public bool unload()
    {
        if (!loaded_)
            return false;

        // Removing adjustLayer_ drops the panel, label, photo and button together. Nulling
        // menuItem_ turns disable and enable into no-ops until the next load.
        adjustLayer_.removeFromParentAndCleanup(true);

        this.removeFromParentAndCleanup(true);
        menuItem_ = null;

        loaded_ = false;
        return true;
    }

    public void setY(float y)
    {
        // Only the y coordinate changes; x is kept.
        Position = new CGPoint(Position.x, y);
    }

    public void disable()
    {
        if (menuItem_ != null)
            menuItem_.setIsEnabled(false);
    }

    public void enable()
    {
        if (menuItem_ != null)
            menuItem_.setIsEnabled(true);
    }

    public static FriendCell node()
    {
        // Uses the plain init, so the id and name stay unset.
        return (FriendCell)(new FriendCell().init());
    }
}
