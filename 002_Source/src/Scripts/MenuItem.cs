/*
 * Menu item that grows with an elastic animation when pressed and shrinks back when released,
 * telling an optional delegate of both events. dstScale_ keeps the animation's target scale
 * between the two calls, so selected() and unselected() must pair up. disableUnselect() can hold
 * it in the pressed state.
 */
using System;

public class MenuItem : CCMenuItem
{
	protected ButtonDelegate delegate_;
	
	protected bool validClick_;
	
	/// <summary>
	/// Target scale of the running animation; 0 means no press has happened yet, so selected()
	/// starts from the node's current scale.
	/// </summary>
	protected float dstScale_;
	
	protected bool unselectDisabled_;
	
	protected float clickScale_;
	
	public float ClickScale
	{
		get
		{
			return clickScale();
		}
		set
		{
			setClickScale(value);
		}
	}
	
	public float clickScale()
	{
		return clickScale_;
	}
	
	public void setClickScale(float clickScale)
	{
		clickScale_ = clickScale;
	}

	public bool ValidClick
	{
		get
		{
			return validClick();
		}
	}
	
	public bool validClick()
	{
		return validClick_;
	}
	
	public ButtonDelegate Delegate
	{
		get
		{
			return @delegate();
		}
		set
		{
			setDelegate(value);
		}
	}
	
	public ButtonDelegate @delegate()
	{
		return delegate_;
	}
	
	public void setDelegate(ButtonDelegate @delegate)
	{
		delegate_ = @delegate;
	}

	public override object init()
	{
		if ((base.init()) != null)
		{
			ClickScale = 1.1F;
			
			validClick_ = false;
			
			unselectDisabled_ = false;
			
			dstScale_ = 0;
		}
		
		return this;
	}
	
	public static object itemWithTarget(object r, SEL s)
	{
		return new MenuItem().initWithTarget(r, s);
	}

  /// <summary>
  /// Items built through itemWithTarget() come here and get a 1.08 click scale, unlike the 1.1 set
  /// in init().
  /// </summary>
  public override object initWithTarget(object target, SEL selector)
  {
    unselectDisabled_ = false;

    dstScale_ = 0;

    ClickScale = 1.08f;

    return base.initWithTarget(target, selector);
  }

  public override void selected()
  {
    validClick_ = true;

    if (Delegate != null)
    {
      Delegate.buttonSelected(this);
    }

    // For example, scale 1 and ClickScale 1.08 give a target of 1.08. Release in unselected()
    // divides back to 1.0, so a balanced press and release returns to the original size.
    float newScale = (dstScale_ == 0) ? scale() : dstScale_;

    dstScale_ = newScale * ClickScale;

    object scaleAction = CCScaleTo.actionWithDuration(0.4F, dstScale_);

    stopAllActions();

    runAction(CCEaseElastic.actionWithAction((CCActionInterval)scaleAction, 0.3F));
    
    base.selected();
  }

  public override void unselected()
  {
    // While unselect is disabled, neither the shrink nor the base unselect runs, so the item stays
    // in its pressed state.
    if (!unselectDisabled_)
    {
      if (validClick_)
      {

        stopAllActions();

        dstScale_ /= ClickScale;

        object scaleAction = CCScaleTo.actionWithDuration(0.4F, dstScale_);

        runAction(CCEaseElastic.actionWithAction((CCActionInterval)scaleAction, 0.3F));

        if (Delegate != null)
        {
          Delegate.buttonUnselected(this);
        }
      }
      
      base.unselected();
    }
  }
	
	public void disableUnselect()
	{
		unselectDisabled_ = true;
	}
	
	public void enableUnselect()
	{
		unselectDisabled_ = false;
	}
	
	/// <summary>
	/// Clears validClick_ after unselecting, so a later unselected() without a new press does not
	/// shrink the item again.
	/// </summary>
	public void deselect()
	{
		unselected();
		
		validClick_ = false;
	}
}
