//----------------------------------------------------------------------
// PropertyList
//----------------------------------------------------------------------

public class PropertyList : Property
{
    protected SEL setter_;
    protected NSArray refArray_;

    public static object @object(object @object, object value, SEL setter)
    {
        return new PropertyList().initObject(@object, value, setter);
    }

    public virtual object initObject(object @object, object value, SEL setter)
    {
        if(base.init() != null){
            this.target_ = @object;
            // The value must be an NSArray of NSNumber entity indices, because the cast throws
            // otherwise.
            this.refArray_ = (NSArray)value;
            this.setter_ = setter;
        }
        return this;
    }
	
    public override void solveReferences()
    {
        NSMutableArray entities = @global.MANAGER.entityManager().getEntities();
        NSMutableDictionary dict = new NSMutableDictionary().init();
        
        if(refArray_ != null){
            foreach(NSNumber num in refArray_){
                // The load offset shifts every index, so with offset 10 an entry of 3 picks entity
                // 13. Entries of -1 are skipped before any lookup.
                int index = num.intValue () + @global.MANAGER.entityManager().loadOffset();
                if(num.intValue () != -1){
                    Entity entity = (Entity)entities.objectAtIndex(index);
                    
                    // Keys are entity names, so a later entity with the same name replaces an
                    // earlier one.
                    dict.setObject(entity, entity.name());
                }
            }
        }
        
        NSInvocation invocation = GameUtils.createInvocationForSelector(setter_, target_);
        // Argument 2 is the first real parameter, after the receiver and selector. A null array
        // still calls the setter, with an empty dictionary.
        invocation.setArgument(ref dict, 2);
        invocation.invoke();
    }
	
}
