//----------------------------------------------------------------------
// Property
//----------------------------------------------------------------------

public class Property : NSObject
{
    /// <summary>
    /// The object whose setter a subclass later invokes.
    /// </summary>
    protected object target_;
    
    public object Target {
        get {
            return target();
        }
        set {
            setTarget(value);
        }
    }
    
    public object target()
    {
        return target_;        
    }
    
    public void setTarget(object target)
    {
        target_ = target;        
    }
    
    /// <summary>
    /// Does nothing here; PropertyList overrides it to pass resolved entities to its target.
    /// </summary>
    public virtual void solveReferences()
    {
        
    }
}
