/*
 * A menu image item that grows by 5% while pressed and shrinks back on release. The extra nodes
 * added with addImage are scaled with it. An optional ButtonDelegate hears about each press and
 * release, and a click sound plays on activation. validClick_ pairs selected with unselected, so
 * unselected shrinks and notifies only after a matching selected.
 */
using System;

public class BasicButton : CCMenuItemImage
{
	public const float BUTTON_MAX_SCALE = 1.05f;

	protected ButtonDelegate delegate_;
	public ButtonDelegate Delegate {
		get { return @delegate(); }
		set { setDelegate(value); }
	}
	public ButtonDelegate @delegate() { return delegate_; }
	public void setDelegate(ButtonDelegate @delegate) { delegate_ = @delegate; }

	/// <summary>
	/// A public field, so callers can silence the click sound per button.
	/// </summary>
	public bool PlayClickSound = true;

	/// <summary>
	/// Nodes scaled in step with the button; addImage adds to them.
	/// </summary>
	protected NSMutableArray images_;	// (CCLayerRGBA *)

	protected bool validClick_;
	public bool ValidClick {
		get { return validClick();  }
	}
	public bool validClick()
	{
		return validClick_;
	}

	
	public override object init()
	{
		if (base.init() != null)
		{
			images_ = (NSMutableArray)new NSMutableArray().init();
			validClick_ = false;
		}

		return this;
	}

	public override void selected()
	{
		validClick_ = true;

		// affect sprite //
		setScaleX(scaleX() * BUTTON_MAX_SCALE);
		setScaleY(scaleY() * BUTTON_MAX_SCALE);

		// affect additional images //
		if (images_ != null)
		{
			foreach (CCNode node in images_)
			{
				node.setScale(node.scale() * BUTTON_MAX_SCALE);
			}
		}

		if (Delegate != null)
		{
			Delegate.buttonSelected(this);
		}

		base.selected();
	}
	
	public override void unselected()
	{
		if (validClick_)
		{
			// Multiplying by 1/1.05 undoes selected(), e.g. scale 1.0 becomes 1.05 and returns to
			// 1.0.
			setScaleX(scaleX() * (1 / BUTTON_MAX_SCALE));
			setScaleY(scaleY() * (1 / BUTTON_MAX_SCALE));

			if (images_ != null )
			{
				foreach (CCNode node in images_)
				{
					node.setScale(node.scale() * (1 / BUTTON_MAX_SCALE));
				}
			}
			
			if (Delegate != null)
			{
				Delegate.buttonUnselected(this);
			}
		}

		base.unselected();
	}
	
	public void addImage(CCNode layer)
	{
		images_.addObject(layer);
	}

	public void deselect()
	{
		// Clearing the flag means a later unselected() neither shrinks the button nor notifies the
		// delegate; this method restores no scale itself.
		base.unselected();
		validClick_ = false;
	}
	
	public override void activate()
	{
		// The sound plays before base.activate() runs the item's own activation.
		if (isEnabled_ && PlayClickSound)
		{
			global.MANAGER.soundManager().playSound("/Menu/Click", 1f);
		}

		base.activate();
	}

	public static BasicButton node()
	{
		return (BasicButton)new BasicButton().init();
	}
}
