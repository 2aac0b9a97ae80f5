using System;
using Foundation;
using CoreGraphics;
using CrossUIKit;

/* The entity object is the base node for all the game's tangible objects,
 * it provides the basic callbacks for initialization, update, drawing and
 * destruction.  It takes care of adding itself to the engine and then calling
 * the required methods.
 */
public class Entity : CCLayer
{
	// Name of the object
	protected string name_;
	// Array of sub entities
	protected NSMutableArray subEntities_;
	// Whether the object has been loaded, i.e. has been added to the world
	protected bool loaded_;
	
	// Z order
	protected int z_;
	
	// Objec Tag, used to identify entities in the engine
	protected int objtag_;
	// Object Sub Tag, used to idenity things such as sensors in the group
	protected int objsubtag_;
	
	// The group entity that holds the entity
	protected PhysicsEntity groupEntity_;
	
	// Boundary of the entity, used to position other things like water
	protected CGSquare boundary_;
	
	//-(int)z
	public int Z
	{
		get
		{
			return z();
		}

		set
		{
			setZ(value);
		}
	}

	public int z()
	{
		return z_;
	}

	//-(int)tag
	public int Tag
	{
		get
		{
			return tag();
		}

		set
		{
			setTag(value);
		}
	}

	public int tag()
	{
		return objtag_;
	}
	
	//- (void)setTag:(int)tag
	public void setTag(int tag)
	{
		objtag_ = tag;
	}

	//-(int)subtag
	public int Subtag
	{
		get
		{
			return subtag();
		}

		set
		{
			setSubtag(value);
		}
	}

	public int subtag()
	{
		return objsubtag_;
	}

	//-(void)setSubtag:(int)subtag
	public void setSubtag(int subtag)
	{
		objsubtag_ = subtag;
	}

	//-(NSString *)name
	public string Name
	{
		get
		{
			return name();
		}

		set
		{
			setName(value);
		}
	}

	public string name()
	{
		return name_;
	}

	//-(PhysicsEntity *)groupEntity
	public PhysicsEntity GroupEntity
	{
		get
		{
			return groupEntity();
		}

		set
		{
			setGroupEntity(value);
		}
	}

	public PhysicsEntity groupEntity()
	{
		return groupEntity_;
	}

	//-(void)setGroupEntity:(PhysicsEntity *)groupEntity
	public void setGroupEntity(PhysicsEntity groupEntity)
	{
		groupEntity_ = groupEntity;
	}

	//-(CGSquare)boundary
	public CGSquare Boundary
	{
		get
		{
			return boundary();
		}

		set
		{
			setBoundary(value);
		}
	}

	//-(CGSquare)boundary
	public virtual CGSquare boundary()
	{
		return boundary_;
	}
	
	//-(void)setBoundary:(CGSquare)boundary
	public virtual void setBoundary(CGSquare boundary)
	{
		boundary_ = boundary;
	}

	//-(BOOL)loaded
	public bool Loaded
	{
		get
		{
			return loaded();
		}

		set
		{
			setLoaded(value);
		}
	}

	public bool loaded()
	{
		return loaded_;
	}

	public void setLoaded(bool loaded)
	{
		loaded_ = loaded;
	}

	//-(id)init
	public override object init()
	{
		// A null from the base init skips every step below. The entity is then neither registered
		// nor reset, but is still returned.
		if(base.init() != null)
		{
			// Registers before the fields are set. Reference properties find entities by their
			// position in the manager's list plus loadOffset, so creation order decides those
			// indexes.
			@global.MANAGER.entityManager().addEntity(this);
		
			subEntities_ = null;
			name_ = "Unnamed Object"; // default value
			groupEntity_ = null;
			loaded_ = false;
		
			z_ = 0;
		
			objtag_ = 0;
			objsubtag_ = 0;
		}
	
		return this;
	}
	
	//-(id)initAndDontAdd
	public virtual object initAndDontAdd()
	{
		// Like init, but never calls addEntity and leaves loaded_, z_ and the tags at their field
		// defaults (false and 0).
		if(base.init() != null)
		{
			subEntities_ = null;
			name_ = "Unnamed Object"; // default value
			groupEntity_ = null;
		}
 
		return this;
	}
	
	//+(id)node
	public static Entity node()
	{
		// Goes through init, so every entity made here is registered with the entity manager.
		return (Entity)new Entity().init();
	}
	
	//+(b2Vec2)ccpTob2Vector:(CGPoint)v
	public static b2Vec2 ccpTob2Vector(CGPoint v)
	{
		// Copies the components one to one. No scaling between points and physics units is applied
		// in either direction.
		return new b2Vec2(v.x, v.y);
	}

	//+(CGPoint)b2VectorToccp:(b2Vec2)v
	public static CGPoint b2VectorToccp(b2Vec2 v)
	{
		return new CGPoint(v.X, v.Y);
	}

	//-(void)draw
	public override void draw()
	{
	 
	}

	//- (void)update:(float)dt
	public virtual void update(float dt)
	{
	 
	}
	
	//-(void)reset
	public virtual void reset()
	{
		
	}
	
	//-(void)rewind:(int)steps
	public virtual void rewind(int steps)
	{
		
	}
	
	//-(void)forward:(int)steps
	public virtual void forward(int steps)
	{
		
	}
	
	//-(void)unloadEntity
	public virtual void unloadEntity()
	{
		loaded_ = false;
	}
	
	//-(BOOL)loadEntity
	public virtual bool loadEntity()
	{
		// The base version always succeeds and marks the entity loaded.
		loaded_ = true;
		return true;
	}

	//-(void)refreshEntity
	public virtual void refreshEntity()
	{
		
	}
	
	// Box2d only -------------------
	//-(void)PreSolve:(b2Contact *)contact fixtureA:(b2Fixture *)fixtureA fixtureB:(b2Fixture *)fixtureB oldManifold:(b2Manifold *)oldManifold
	public virtual void PreSolve(b2Contact contact, b2Fixture fixtureA, b2Fixture fixtureB, b2Manifold oldManifold)
	{
	 
	}

	//- (void)addContact:(b2Contact*)contact fixtureA:(b2Fixture*)fixtureA fixtureB:(b2Fixture*)fixtureB
	public virtual void addContact(b2Contact contact, b2Fixture fixtureA, b2Fixture fixtureB)
	{
	 
	}

	//- (void)removeContact:(b2Contact*)contact fixtureA:(b2Fixture*)fixtureA fixtureB:(b2Fixture*)fixtureB
	public virtual void removeContact(b2Contact contact, b2Fixture fixtureA, b2Fixture fixtureB)
	{
	 
	}

	//-(void)PostSolve:(b2Contact *)contact impulse:(b2ContactImpulse *)impulse
	public virtual void PostSolve(b2Contact contact, b2ContactImpulse impulse)
	{
	 
	}
	/////////////// Box2d End
	
	//-(BOOL)deleteFromWorld:(BOOL)forced
	public virtual bool deleteFromWorld(bool forced)
	{
		// Removal is handed to the group entity through removeObject:. The forced flag is ignored
		// here and the result is always true.
		if(groupEntity_ != null)
		{
			object gent = groupEntity_;
			ObjectRTTID.performSelector(gent, NSObject.NSSelectorFromString("removeObject:"), this);
		}
		
		return true;
	}

	//-(void)prepareFlip
	public virtual void prepareFlip()
	{
		
	}

	//-(void)flip:(CGPoint)center axis:(CGPoint)axis
	public virtual void flip(CGPoint center, CGPoint axis)
	{
		
	}

	//-(void)setName:(NSString *)name
	public virtual void setName(string name)
	{
		name_ = name;
	}

	//-(void)setZ:(int)z
	public virtual void setZ(int z)
	{ 
		z_ = z;
		// Needs a parent, because the new z only takes effect when the parent reorders this child.
		parent().reorderChild(this, z_);
	}
}
