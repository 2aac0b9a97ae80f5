/*
 * Turns one stored entity index into the entity itself once loading is done, and hands it to the
 * target's setter selector.
 */
using CoreGraphics;
using Foundation;
using CrossUIKit;

public class PropertyRefObject : Property
{
	protected SEL setter_;
	protected int index_;
	
	//+(id)objectWithObject:(id)object value:(id)value selector:(SEL)setter;
	public static object @object(object @object, object value, SEL setter)
	{
		return new PropertyRefObject().initObject(@object, value, setter);
	}

	//-(id)initWithObject:(id)object value:(id)value selector:(SEL)setter
	public virtual object initObject(object @object, object value, SEL setter)
	{
		if(base.init() != null)
		{
			target_ = @object;
			index_ = ((NSNumber)(value)).intValue();
			setter_ = setter;
		}
	
		return this;
	}

	//-(void)solveReferences
	public override void solveReferences()
	{
		NSMutableArray entities = @global.MANAGER.entityManager().getEntities();

		// An index of -1 means no reference, so the setter is never invoked; otherwise loadOffset
		// is added, so index 4 with offset 20 picks entity 24.
		if(index_ != -1)
		{
			object obj = entities.objectAtIndex(index_+@global.MANAGER.entityManager().loadOffset());
			NSInvocation invocation = GameUtils.createInvocationForSelector(setter_, target_);
			invocation.setArgument<object>(ref obj, 2);
			invocation.invoke();
		}
	}
}
