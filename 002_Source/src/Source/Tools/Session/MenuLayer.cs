/*
 * Base layer for a menu screen. It keeps a list of registered menu items so all can be enabled or
 * disabled together, holds the main-layer delegate, and offers empty enter, leave and per-frame
 * hooks for subclasses to override.
 */
#define TRACE
using System;

using UnityEngine;

public class MenuLayer : CCLayer
{
    /// <summary>
    /// Screen size captured once in init.
    /// </summary>
    protected CGSize s_;

    protected bool isEnabled_;
    
    protected NSMutableArray menuButtons_;
    protected MenuType menu_;
    protected MainLayerDelegate delegate_;

    public MainLayerDelegate Delegate
    {
        get { return @delegate(); }
        set { setDelegate(value); }
    }

    public MainLayerDelegate @delegate()
    {
        return delegate_;
    }

    public void setDelegate(MainLayerDelegate @delegate)
    {
        delegate_ = @delegate;
    }
    
    public override object init()
    {
        if (base.init() != null)
        {
            s_ = Device.getScreenSize();
            menuButtons_ = (new NSMutableArray()).init();
        }

        return this;
    }

    public void addButton(CCMenuItem btn)
    {
        menuButtons_.addObject(btn);
    }

    public void removeButton(CCMenuItem btn)
    {
        menuButtons_.removeObject(btn);
    }

    /// <summary>
    /// The null check covers calls made before init created the list; isEnabled_ is updated either
    /// way.
    /// </summary>
    public virtual void disableAllButtons()
    {
        if (menuButtons_ != null)
            foreach (CCMenuItem menuButton in menuButtons_)
                menuButton.setIsEnabled(false);
                
        isEnabled_ = false;
    }

    public virtual void enableAllButtons()
    {
        if (menuButtons_ != null)
            foreach (CCMenuItem menuButton in menuButtons_)
                menuButton.setIsEnabled(true);
                
        isEnabled_ = true;
    }

    public virtual void willLeaveMenu()
    {
    }

    public virtual void didLeaveMenu()
    {
    }

    public virtual void willEnterMenu()
    {
    }

    public virtual void didEnterMenu()
    {
    }

    /// <summary>
    /// Coming back from the background enables every registered button again.
    /// </summary>
    public void resumeFromBackground()
    {
        enableAllButtons();
    }
    
    public virtual void update(float dt)
    {
    }
    
    public static MenuLayer node()
    {
        return (MenuLayer)(new MenuLayer()).init();
    }
}
