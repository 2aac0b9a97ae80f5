/*
 * Delays setting an entity-array property until every entity exists. The stored value is a list of
 * entity indices, and solveReferences later turns them into entities and passes them to the setter
 * selector on the target.
 */
using CoreGraphics;
using Foundation;
using CrossUIKit;

public class PropertyObjectArray : Property
{
  protected SEL setter_;
	protected NSArray refArray_;
	
	//+(id)objectWithObject:(id)object value:(id)value selector:(SEL)setter;
	public static object @object(object objects, object value, SEL setter)
	{
		return new PropertyObjectArray().initObject(objects, value, setter);
	}

	//-(id)initWithObject:(id)object value:(id)value selector:(SEL)setter
	public virtual object initObject(object @object, object value, SEL setter)
	{
		if(base.init() != null)
		{
			target_ = @object;
			refArray_ = ((NSArray)(value));
			setter_ = setter;
		}
	
		return this;
	}

	//-(void)solveReferences
	public override void solveReferences()
	{
		NSMutableArray entities = @global.MANAGER.entityManager().getEntities();
		NSMutableArray referenceArray = new NSMutableArray().init();
		// When no index list was stored, the setter still runs, with an empty array.
		if( refArray_ != null )
		{
			foreach( NSNumber o in refArray_)
			{	
				int ix = o.intValue();
				if( ix != -1 )
				{
					// Indices are relative to the current load, so loadOffset is added, and -1
					// means no entity and is skipped; for example [3, -1, 5] with offset 10 yields
					// entities 13 and 15.
					Entity e = (Entity)entities.objectAtIndex(ix+@global.MANAGER.entityManager().loadOffset());
					referenceArray.addObject(e);
				}
			}
		}
		
		// Create the invocation.
		NSInvocation invocation = GameUtils.createInvocationForSelector(setter_, target_);
		invocation.setArgument<NSMutableArray>(ref referenceArray,2);
		invocation.invoke();
	}
}
