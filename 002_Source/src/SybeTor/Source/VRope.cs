/*
 * Simulates a rope between two endpoints with Verlet points joined by sticks and builds a vertex
 * array for drawing it. createRope spaces segmentDetail_ points evenly from A to B and links
 * neighbours with VSticks; each updatePosA pins both ends, moves interior points under gravity,
 * relaxes the sticks four times and rebuilds ropeMesh_ with two vertices per point, offset
 * sideways by the rope width. Coordinates are doubled on entry when retina is on and divided by
 * contentScale_ when written to the mesh. init must run before createRope, since it sets the point
 * count, retina flag and scale.
 */
using cocos2d;
using OpenTK.Graphics.ES11;
using MonoTouch.ObjCRuntime;
using OpenTK.Graphics;

public class VRope : NSObject {
	// VPoints and VSticks
	protected int numPoints_;
	protected NSMutableArray< VPoint > vPoints_;
	protected NSMutableArray< VStick > vSticks_;
	
	/// <summary>
	/// Set from Device.isRetinaEnabled in init; doubles endpoints and width.
	/// </summary>
	protected bool isRetina_;
	
	// Stuff for handling changes on the fly
	protected CGPoint lastPointA_;
	protected CGPoint lastPointB_;
	
	// Drawing
	protected float[] ropeMesh_;
	/// <summary>
	/// Per point, u is 0 on one side and 1 on the other, and v equals the point index.
	/// </summary>
	protected float[] ropeTexCoords_;
	protected CCTexture2D ropeTexture_;
	protected float ropeWidth_;
	protected float segmentDetail_;
	protected ccColor3B color_;
	protected CCGLProgram shaderProgram_;
	protected int colorLocation_;
	protected float contentScale_;

	public float Width {
		get { return this.width(); }
		set { this.setWidth( value ); }
	}
	
	public float width() {
		return this.ropeWidth_;
	}

	public float Detail {
		get { return this.detail(); }
		set { this.setDetail( value ); }
	}
	
	public float detail() {
		return this.segmentDetail_;
	}
	public ccColor3B Color {
		get { return this.color(); }
		set { this.setColor( value ); }
	}
	
	public ccColor3B color() {
		return this.color_;
	}

	public void setColor( ccColor3B color ) {
		this.color_ = color;
	}

	public override object init() {
		if ( base.init() != null ) {
			this.segmentDetail_ = 6.0f;
			this.ropeTexture_ = null;
			this.color_ = ccColor3B.ccWHITE;
			this.shaderProgram_ = CCShaderCache.sharedShaderCache().programForKey( this.kCCShader_PositionTexture_uColor );
			this.colorLocation_ = ( int ) NSObject.glGetUniformLocation( this.shaderProgram_.Program, "u_color" );
			this.isRetina_ = Device.isRetinaEnabled();
			contentScale_ = CCDirector.sharedDirector().contentScaleFactor();
		}
		
		return this;
	}

	private int kCCShader_PositionTexture_uColor;
	
	public void updatePosA( CGPoint pointA, CGPoint pointB, float dt ) {
		if ( this.isRetina_ ) {
			pointA = NSObject.ccpMult( pointA, 2.0f );
			pointB = NSObject.ccpMult( pointB, 2.0f );
		}
		
		this.updateWithPoints( pointA, pointB, dt );
		
		CGPoint currentPosition;
		currentPosition = new CGPoint();
		
		CGPoint lastPosition;
		lastPosition = new CGPoint();
		
		CGPoint nextPosition;
		nextPosition = new CGPoint();
		
		VPoint pCurrentPoint, pNextPoint;
		
		CGPoint finalPosition;
		
		// Stick i joins point i and i + 1, so this visits every point but the last.
		for ( int iSegment = 0; iSegment < this.numPoints_ - 1; ++ iSegment ) {
			pCurrentPoint = ( (NSArray< VStick >) this.vSticks_ ).objectAtIndex( iSegment ).getPointA();
			pNextPoint = ( (NSArray< VStick >) this.vSticks_ ).objectAtIndex( iSegment ).getPointB();
		
			currentPosition = new CGPoint( pCurrentPoint.X / this.contentScale_, pCurrentPoint.Y / this.contentScale_ );
			nextPosition = new CGPoint( pNextPoint.X / this.contentScale_, pNextPoint.Y / this.contentScale_ );
		
			// For an interior point the sideways offset is perpendicular to the sum of the unit
			// vectors toward the next point from the previous and from the current point, which
			// smooths the joint between the two segments.
			if ( iSegment != 0 ) {
				CGPoint a = NSObject.ccpSub( nextPosition, lastPosition );
				CGPoint b = NSObject.ccpSub( nextPosition, currentPosition );
			
				a = NSObject.ccpNormalize( a );
				b = NSObject.ccpNormalize( b );

				CGPoint segmentDirection = NSObject.ccpAdd( a, b );
				segmentDirection = new CGPoint( -segmentDirection.y, segmentDirection.x );
				segmentDirection = NSObject.ccpNormalize( segmentDirection );
				
				finalPosition = NSObject.ccpMult( segmentDirection, this.ropeWidth_ / this.contentScale_ );

				this.ropeMesh_[ iSegment * 4 ] = currentPosition.x - finalPosition.x;
				this.ropeMesh_[ iSegment * 4 + 1 ] = currentPosition.y - finalPosition.y;
				this.ropeMesh_[ iSegment * 4 + 2 ] = currentPosition.x + finalPosition.x;
				this.ropeMesh_[ iSegment * 4 + 3 ] = currentPosition.y + finalPosition.y;
			}
			else {
				// The first point uses the perpendicular of its own segment: current (0,0), next
				// (10,0), width 4 and scale 1 give direction (0,1) and vertices (0,-4) then (0,4).
				CGPoint a = NSObject.ccpSub( currentPosition, nextPosition );
				a = new CGPoint( a.y, -a.x );
				a = NSObject.ccpNormalize( a );
			
				finalPosition = NSObject.ccpMult( a, this.ropeWidth_ / this.contentScale_ );
			
				this.ropeMesh_[ iSegment * 4 ] = currentPosition.x - finalPosition.x;
				this.ropeMesh_[ iSegment * 4 + 1 ] = currentPosition.y - finalPosition.y;
				this.ropeMesh_[ iSegment * 4 + 2 ] = currentPosition.x + finalPosition.x;
				this.ropeMesh_[ iSegment * 4 + 3 ] = currentPosition.y + finalPosition.y;
			}
		
			lastPosition = currentPosition;
		}
		
		// The last point reuses the direction of the final segment from the loop and places its
		// vertex pair around nextPosition; this needs at least two points so the loop has run.
		float lastSegment = this.numPoints_ - 1;
		CGPoint c = NSObject.ccpSub( currentPosition, nextPosition );
		c = new CGPoint( c.y, -c.x );
		c = NSObject.ccpNormalize( c );
		
		finalPosition = NSObject.ccpMult( c, this.ropeWidth_ / this.contentScale_ );
		
		this.ropeMesh_[ ( int ) ( lastSegment * 4 ) ] = nextPosition.x - finalPosition.x;
		this.ropeMesh_[ ( int ) ( lastSegment * 4 + 1 ) ] = nextPosition.y - finalPosition.y;
		this.ropeMesh_[ ( int ) ( lastSegment * 4 + 2 ) ] = nextPosition.x + finalPosition.x;
		this.ropeMesh_[ ( int ) ( lastSegment * 4 + 3 ) ] = nextPosition.y + finalPosition.y;
	}

	/// <summary>
	/// Builds the points and sticks from scratch, then the mesh. Spacing is distance / (points -
	/// 1): A (0,0), B (100,0) and 6 points give spacing 20 and points at x = 0, 20, ..., 100.
	/// </summary>
	public void createRope( CGPoint pointA, CGPoint pointB ) {
		this.vPoints_ = new NSMutableArray<VPoint>().init();
		this.vSticks_ = new NSMutableArray<VStick>().init();
		
		CGPoint scaledA = pointA;
		CGPoint scaledB = pointB;

		if ( this.isRetina_ ) {
			scaledA = NSObject.ccpMult( pointA, 2.0f );
			scaledB = NSObject.ccpMult( pointB, 2.0f );
		}
		
		this.lastPointA_ = pointA;
		this.lastPointB_ = pointB;

		float dist = NSObject.ccpDistance( scaledA, scaledB );
		this.numPoints_ = ( int ) this.segmentDetail_;

		CGPoint normVec = NSObject.ccpSub( scaledB, scaledA );

		float pointsDistance = dist / ( this.numPoints_ - 1 );

		this.ropeMesh_ = b2.b2Alloc< float >( this.numPoints_ * 4 );
		this.ropeTexCoords_ = b2.b2Alloc< float >( this.numPoints_ * 4 );

		for ( int i = 0; i < this.numPoints_; ++ i ) {
			CGPoint particlePos = NSObject.ccpAdd( scaledA, NSObject.ccpMult( NSObject.ccpNormalize( normVec ), pointsDistance * i ) );
			VPoint particle = (VPoint)new VPoint().init();
			particle.setPos( particlePos.x, particlePos.y );
			this.vPoints_.addObject( particle );
		}

		for ( int i = 0; i < this.numPoints_ - 1; ++ i ) {
			VStick newStick = (VStick)new VStick().initWith(
				( (NSArray< VPoint >) this.vPoints_ ).objectAtIndex( i ),
				( (NSArray< VPoint >) this.vPoints_ ).objectAtIndex( i + 1 )
			);
			
			this.vSticks_.addObject( newStick );
		}

		for ( int i = 0; i < this.numPoints_; ++ i ) {
			this.ropeTexCoords_[ i * 4 + 0 ] = 0.0f;
			this.ropeTexCoords_[ i * 4 + 1 ] = i;
			this.ropeTexCoords_[ i * 4 + 2 ] = 1.0f;
			this.ropeTexCoords_[ i * 4 + 3 ] = i;
		}
		
		// dt is zero, so gravity adds nothing and the freshly placed points have no velocity; the
		// call serves to build the first mesh.
		this.updatePosA( pointA, pointB, 0.0f );
	}


	/// <summary>
	/// Lays the points back on the straight line from A to B with zero velocity, using the
	/// coordinates as given without retina doubling.
	/// </summary>
	public void resetWithPoints( CGPoint pointA, CGPoint pointB ) {
		float dist = NSObject.ccpDistance( pointA, pointB );
		CGPoint normVec = NSObject.ccpSub( pointB, pointA );
		float pointsDistance = dist / ( this.numPoints_ - 1 );

		for ( int i = 0; i < this.numPoints_; ++ i ) {
			CGPoint particlePos = NSObject.ccpAdd( pointA, NSObject.ccpMult( NSObject.ccpNormalize( normVec ), pointsDistance * i ) );

			VPoint particle = (VPoint) ( (NSArray< VPoint >) this.vPoints_ ).objectAtIndex( i );
			particle.setPos( particlePos.x, particlePos.y );
		}
	}


	/// <summary>
	/// Ends are pinned with setPos, which also clears their velocity; each interior point gets
	/// gravity before its Verlet step, then four passes contract every stick in order.
	/// </summary>
	public void updateWithPoints( CGPoint pointA, CGPoint pointB, float dt ) {
		( (NSArray< VPoint >) this.vPoints_ ).objectAtIndex( 0 ).setPos( pointA.x, pointA.y );
		( (NSArray< VPoint >) this.vPoints_ ).objectAtIndex( this.numPoints_ - 1 ).setPos( pointB.x, pointB.y );

		for ( int i = 1; i < this.numPoints_ - 1; ++ i ) {
			( (NSArray< VPoint >) this.vPoints_ ).objectAtIndex( i ).applyGravity( dt );
			( (NSArray< VPoint >) this.vPoints_ ).objectAtIndex( i ).update();
		}

		for ( int i = 0, l = 4; i < l; ++ i ) {
			for ( int j = 0; j < this.numPoints_ - 1; ++ j ) {
				( (NSArray< VStick >) this.vSticks_ ).objectAtIndex( j ).contract();
			}
		}
	}

	/// <summary>
	/// Computes one vertex pair around pointB from the previous point pointA and the next point
	/// pointC, the same way updatePosA does for interior points, and writes it at slot segment.
	/// </summary>
	public void buildRopeMeshForSegmentPointA( CGPoint pointA, CGPoint pointB, CGPoint pointC, int segment ) {
		CGPoint prevDir = NSObject.ccpSub( pointC, pointA );
		CGPoint nextDir = NSObject.ccpSub( pointC, pointB );

		prevDir = NSObject.ccpNormalize( prevDir );
		nextDir = NSObject.ccpNormalize( nextDir );

		CGPoint segementDirection = NSObject.ccpAdd( prevDir, nextDir );

		segementDirection = new CGPoint( -segementDirection.y, segementDirection.x );
		segementDirection = NSObject.ccpNormalize( segementDirection );

		segementDirection = NSObject.ccpMult( segementDirection, this.ropeWidth_ / this.contentScale_);
		
		this.ropeMesh_[ segment * 4 ] = pointB.x - segementDirection.x;
		this.ropeMesh_[ segment * 4 + 1 ] = pointB.y - segementDirection.y;
		this.ropeMesh_[ segment * 4 + 2 ] = pointB.x + segementDirection.x;
		this.ropeMesh_[ segment * 4 + 3 ] = pointB.y + segementDirection.y;
	}


	public void draw() {
	}
	
	
	public void debugDraw() {
	}


	/// <summary>
	/// Frees the mesh arrays and empties both lists; dealloc and setDetail call it.
	/// </summary>
	public void destroyRope() {
		global.free( ref this.ropeMesh_ );
		global.free( ref this.ropeTexCoords_ );

		if ( this.vPoints_ != null ) {
			this.vPoints_.removeAllObjects();
		}

		if ( this.vSticks_ != null ) {
			this.vSticks_.removeAllObjects();
		}
	}


	public override void dealloc() {
		this.destroyRope();
	}


	/// <summary>
	/// Rebuilding from the last endpoints puts the rope back on a straight line, so its current
	/// motion is lost.
	/// </summary>
	public void setDetail( float detail ) {
		this.segmentDetail_ = detail;
		this.destroyRope();
		this.createRope( this.lastPointA_, this.lastPointB_ );
	}


	public void setTexturePath( string texturePath ) {
		string fullPath = Device.getFullFilePath( texturePath );
		this.ropeTexture_ = CCTextureCache.sharedTextureCache().addImage( fullPath );
	}


	/// <summary>
	/// Width is doubled on retina to match the doubled coordinates; the mesh is rebuilt only once a
	/// texture is set, and that rebuild also runs one simulation step with dt zero.
	/// </summary>
	public void setWidth( float width ) {
		if ( this.isRetina_ ) {
			this.ropeWidth_ = width * 2.0f;
		} else {
			this.ropeWidth_ = width;
		}

		if ( this.ropeTexture_ != null ) {
			this.updatePosA( this.lastPointA_, this.lastPointB_, 0.0f );
		}
	}
}
