/*
 * A scene-graph node that collects textured vertices and triangle indices in growable arrays and
 * draws them as one indexed triangle list with a single texture. Callers add or reserve vertices,
 * receiving the short index of the first one, then pass those indices to pushTriangle; draw
 * submits only the used prefix of each array. clear rewinds both counters without freeing storage,
 * so a mesh can be rebuilt each frame. Both arrays grow through the ensureCapacity methods, which
 * replace the array, so any array reference handed out earlier goes stale after growth.
 */
using System;
using MonoTouch.OpenGLES;
using MonoTouch.ObjCRuntime;
using MonoTouch.CoreGraphics;
using MonoTouch.Foundation;
using OpenTK.Graphics;
using Microsoft.Xna.Framework.Graphics;
using cocos2d;


public class Mesh : CCNode {

	/// <summary>
	/// Only read by draw, which skips drawing at zero or below; it does not tint vertices.
	/// </summary>
	private float _opacity = 1.0f;
	protected CCTexture2D _texture;
	protected Microsoft.Xna.Framework.Graphics.VertexPositionColorTexture[] _glVertexes;
	protected short[] _glIndexes;
	/// <summary>
	/// The total counters are allocated capacity; the used counters mark how many leading entries
	/// are filled.
	/// </summary>
	protected uint _totalVertexes;
	protected uint _totalIndexes;
	protected uint _usedVertexes;
	protected uint _usedIndexes;
	protected string _debugName;

	public CCTexture2D Texture {
		get { return this.texture(); }
	}
	
	public CCTexture2D texture() {
		return this._texture;
	}
	
	public string DebugName {
		get { return this.debugName(); }
		set { this.setDebugName(value); }
	}

	public string debugName() {
		return this._debugName;
	}
	
	public void setDebugName( string debugName ) {
		this._debugName = debugName;
	}

	public CGSize texSize {
		get { return this._texture.ContentSize; }
	}


	public static object triangleBufferWithTextureName( string textureName, int vertexCount, int indexCount ) {
		return new Mesh().initWithTextureName( textureName, vertexCount, indexCount ).autorelease< object >();
	}

	public static object triangleBufferWithTextureName( string textureName ) {
		return new Mesh().initWithTextureName( textureName ).autorelease< object >();
	}
	
	public static object triangleBufferWithTexture( CCTexture2D texture, int vertexCount, int indexCount ) {
		return new Mesh().initWithTexture( texture, vertexCount, indexCount ).autorelease< object >();
	}
	
	public static object triangleBufferWithTexture( CCTexture2D texture ) {
		return new Mesh().initWithTexture( texture ).autorelease< object >();
	}


	public virtual object initWithTextureName( string textureName, int vertexCount, int indexCount ) {
		CCTexture2D texture = CCTextureCache.sharedTextureCache().addImage( textureName );
		return this.initWithTexture( texture, vertexCount, indexCount );
	}
	
	public virtual object initWithTextureName( string textureName ) {
		CCTexture2D texture = CCTextureCache.sharedTextureCache().addImage( textureName );
		return this.initWithTexture( texture );
	}

	/// <summary>
	/// Retains the texture, released again in dealloc, zeroes all counters and then sizes both
	/// arrays to exactly the requested counts because capacity starts at zero.
	/// </summary>
	public virtual object initWithTexture( CCTexture2D texture, int vertexCount, int indexCount ) {
		this.init();
			
		this._texture = texture.retain< CCTexture2D >();
		this._totalVertexes = 0;
		this._totalIndexes = 0;
		this._usedVertexes = 0;
		this._usedIndexes = 0;
		this.DebugName = "";

		this.ensureCapacityForExtraVertexes( vertexCount );
		this.ensureCapacityForExtraIndexes( indexCount );
		
		return this;
	}
	
	/// <summary>
	/// Default capacity is 20 vertices and 20 indices.
	/// </summary>
	public virtual object initWithTexture( CCTexture2D texture ) {
		return this.initWithTexture( texture, 20, 20 );
	}

	public override void dealloc() {
		@global.SAFE_RELEASE_VAR< CCTexture2D >( ref this._texture );
		base.dealloc();
	}

	public short addVertex( Microsoft.Xna.Framework.Graphics.VertexPositionColorTexture[] vertex ) {
		return this.addVertexes( vertex, 1 );
	}

	/// <summary>
	/// Reserves one slot and returns the backing array and slot index so the caller can fill the
	/// vertex in place; the returned short is the same index.
	/// </summary>
	public short addVertexPointer( ref Microsoft.Xna.Framework.Graphics.VertexPositionColorTexture[] oVertex_array, ref int oVertex_index ) {
		this.ensureCapacityForExtraVertexes( 1 );

		oVertex_array = this._glVertexes;
		oVertex_index = ( int ) this._usedVertexes;

		int usedVertexes = ( int ) this._usedVertexes;
		this._usedVertexes ++;

		return ( short ) usedVertexes;
	}

	/// <summary>
	/// Returns the index of the first reserved slot; the slots keep whatever they held before,
	/// which after clear may be old vertices.
	/// </summary>
	public short reserveVertexes( int count ) {
		this.ensureCapacityForExtraVertexes( count );
		
		int usedVertexes = ( int ) this._usedVertexes;
		this._usedVertexes += ( uint ) count;
		
		return ( short ) usedVertexes;
	}

	/// <summary>
	/// Copies the first count entries of vertexes to the end of the used region; with 5 used and
	/// count 3, slots 5 to 7 are filled and 5 is returned.
	/// </summary>
	public short addVertexes( Microsoft.Xna.Framework.Graphics.VertexPositionColorTexture[] vertexes, int count ) {
		this.ensureCapacityForExtraVertexes( count );
	
		for ( uint i = ( uint ) this._usedVertexes; i < this._usedVertexes + ( uint ) count; ++ i ) {
			this._glVertexes[ i ] = vertexes[ i - this._usedVertexes ];
		}
		
		int usedVertexes = ( int ) this._usedVertexes;
		this._usedVertexes += ( uint ) count;
	
		return ( short ) usedVertexes;
	}

	/// <summary>
	/// The index is always written back; the array is null when the index is not among the used
	/// vertices.
	/// </summary>
	public void getVertexPointer( ref Microsoft.Xna.Framework.Graphics.VertexPositionColorTexture[] oVertexArray, ref int oVertexIndex, short index ) {
		oVertexIndex = index;
		
		if ( index >= this._usedVertexes ) {
			oVertexArray = null;	
			return;
		}

		oVertexArray = this._glVertexes;	
	}

	/// <summary>
	/// An out-of-range index yields a default vertex instead of failing.
	/// </summary>
	public void getVertex( out Microsoft.Xna.Framework.Graphics.VertexPositionColorTexture oVertex, short index ) {
		if ( index >= this._usedVertexes ) {
			oVertex = new Microsoft.Xna.Framework.Graphics.VertexPositionColorTexture();
			return;
		}

		oVertex = this._glVertexes[ index ];
	}

	/// <summary>
	/// Writes outside the used range are silently ignored.
	/// </summary>
	public void setVertex( Microsoft.Xna.Framework.Graphics.VertexPositionColorTexture oVertex, short index ) {
		if ( index >= this._usedVertexes ) {
			return;
		}

		this._glVertexes[ index ] = oVertex;
	}

	/// <summary>
	/// The indices are not checked against the used vertex count.
	/// </summary>
	public void pushTriangle( short v1, short v2, short v3 ) {
		this.ensureCapacityForExtraIndexes( 3 );

		this._glIndexes[ this._usedIndexes + 0 ] = ( short ) v1;
		this._glIndexes[ this._usedIndexes + 1 ] = ( short ) v2;
		this._glIndexes[ this._usedIndexes + 2 ] = ( short ) v3;

		this._usedIndexes += 3;
	}
	
	public void clear() {
		this._usedIndexes = 0;
		this._usedVertexes = 0;
	}

	/// <summary>
	/// Nothing is drawn with no triangles, no texture or opacity at or below zero.
	/// </summary>
	public override void draw() {
		if ( this._usedIndexes > 0 ) {
			if ( this._texture == null ) {
				return;
			}

			if ( this._opacity <= 0 ) {
				return;
			}
			
			NSObject.glBindTexture( 11, this._texture.Name );
			// GL_ONE, GL_ONE_MINUS_SRC_ALPHA
			NSObject.glBlendFunc( 1, 771 );
			
			gl.DrawIndexedTriangleList( this._glVertexes, ( int ) this._usedVertexes, this._glIndexes, ( int ) this._usedIndexes );
		}
	}

	/// <summary>
	/// Grows when used plus extra reaches capacity: an empty array takes exactly extra, a request
	/// above half the capacity adds extra, else capacity grows by half. With capacity 20, 19 used
	/// and 1 extra, 20 &gt;= 20 triggers growth to 30 and the 20 old entries are copied over.
	/// </summary>
	public void ensureCapacityForExtraVertexes( int extra ) {
		if ( this._usedVertexes + extra >= this._totalVertexes ) {
			int oldTotalVertexes = ( int ) this._totalVertexes;
			Microsoft.Xna.Framework.Graphics.VertexPositionColorTexture[] oldVertexes = this._glVertexes;

			if ( this._totalVertexes == 0 )
			{
				this._totalVertexes = ( uint ) extra;
			}
			else if ( extra > ( int ) ( this._totalVertexes / 2 ) ) {
				this._totalVertexes += ( uint ) extra;
			}
			else
			{
				this._totalVertexes += ( this._totalVertexes / 2 );
			}

			// Vertex resize...
			this._glVertexes = new Microsoft.Xna.Framework.Graphics.VertexPositionColorTexture[ ( uint ) this._totalVertexes ];

			if ( this._glVertexes == null ) {
				this._glVertexes = oldVertexes;
				this._totalVertexes = ( uint ) oldTotalVertexes;
			}
			else if ( oldVertexes != null )
			{
				System.Array.Copy( oldVertexes, this._glVertexes, oldTotalVertexes );
			}
		}
	}
	
	/// <summary>
	/// Same growth rule as for vertices; with capacity 20 and 18 used, pushTriangle's 3 extra grows
	/// it to 30.
	/// </summary>
	public void ensureCapacityForExtraIndexes( int extra ) {
		if ( this._usedIndexes + extra >= this._totalIndexes ) {
			int oldTotalIndexes = ( int ) this._totalIndexes;
			short[] oldIndexes = this._glIndexes;

			if ( this._totalIndexes == 0 ) {
				this._totalIndexes = ( uint ) extra;
			}
			else if ( extra > ( int ) ( this._totalIndexes / 2 ) ) {
				this._totalIndexes += ( uint ) extra;
			}
			else {
				this._totalIndexes += ( this._totalIndexes / 2 );
			}

			// Index resize...
			this._glIndexes = new short[ ( uint ) this._totalIndexes ];

			if ( this._glIndexes == null ) {
				this._glIndexes = oldIndexes;
				this._totalIndexes = ( uint ) oldTotalIndexes;
			}
			else if ( oldIndexes != null )
			{
				System.Array.Copy( oldIndexes, this._glIndexes, oldTotalIndexes );
			}
		}
	}
	
	public void setBlendingEnabled( bool b ) {
		id.LogOnce( "_NYI: Mesh.setBlendingEnabled" );
	}
	
	public void setColor( ccColor4F c ) {
		id.LogOnce( "_NYI: Mesh.setColor" );
	}
	
	public void setOpacity( float o ) {
		this._opacity = o;
	}
	
	public float opacity() {
		return this._opacity;
	}

	/// <summary>
	/// Uses plain init, so no texture or arrays are set up; only the initWithTexture methods do
	/// that.
	/// </summary>
	public static Mesh node() {
		return (Mesh)new Mesh().init();
	}

	static public ccColor4F ccc4f( float a, float b, float c, float d ) {
		return @global.ccc4f( a, b, c, d );
	}
}
