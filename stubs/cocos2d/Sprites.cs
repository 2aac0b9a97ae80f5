// Stand-in for cocos2d's textures, sprites, frames, caches, batch nodes and animations; missing art is a blank texture.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

// An image: name is its UnityEngine.Texture; sizes in pixels, and in points (pixels / the file's pixel scale).
public class CCTexture2D : NSObject
{
	public static Microsoft.Xna.Framework.Content.ContentManager contentManager;
	// (file path, default scale) -> pixels per point of that file's image
	public static Func<string, float, float> PixelScaleFactorOverrideFunc;

	internal string file_;
	internal float scale_ = 1;
	UnityEngine.Texture name_;

	internal CCTexture2D initWithTexture(UnityEngine.Texture texture, string file)
	{
		name_ = texture;
		file_ = file;
		scale_ = CCDirector.sharedDirector().contentScaleFactor();
		if (PixelScaleFactorOverrideFunc != null)
			scale_ = PixelScaleFactorOverrideFunc(file, scale_);
		return this;
	}

	public UnityEngine.Texture name { get { return name_; } }
	public UnityEngine.Texture Name { get { return name_; } }
	public int pixelsWide { get { return name_.width; } }
	public int PixelsWide { get { return name_.width; } }
	public int pixelsHigh { get { return name_.height; } }
	public int PixelsHigh { get { return name_.height; } }

	public CGSize ContentSize { get { return new CGSize(name_.width / scale_, name_.height / scale_); } }

	// filtering is a GL texture parameter; the GL stand-in samples nothing, so there is nothing to keep
	public void setAntiAliasTexParameters() { }
}

// Textures by file; a file that the Resources folder does not have gives a blank 64x64 texture.
public class CCTextureCache : NSObject
{
	internal const int kPlaceholderPixels = 64;
	static CCTextureCache shared_;
	Dictionary<string, CCTexture2D> textures_ = new Dictionary<string, CCTexture2D>();

	public static CCTextureCache sharedTextureCache() { return shared_ ?? (shared_ = new CCTextureCache()); }

	public CCTexture2D addImage(string path)
	{
		CCTexture2D texture;
		path = path ?? ""; // no file (the game's Device.getFullFilePath gives nil for art the bundle lacks): a blank texture too
		if (textures_.TryGetValue(path, out texture))
			return texture;
		var image = (UnityEngine.Resources.Load(path) ?? UnityEngine.Resources.Load(System.IO.Path.GetFileName(path))) as UnityEngine.Texture;
		texture = new CCTexture2D().initWithTexture(image ?? new UnityEngine.Texture2D(kPlaceholderPixels, kPlaceholderPixels), path);
		textures_[path] = texture;
		return texture;
	}

	// loads at once, then calls target's selector with the texture
	public void addImageAsync(string path, NSObject target, SEL selector) { target.performSelector(selector, addImage(path)); }

	public void removeTextureForKey(string key) { textures_.Remove(key); }
}

// A rectangle of a texture (points), trimmed: offset of its centre from the original image's, and that image's size.
public class CCSpriteFrame : NSObject
{
	internal CCTexture2D texture_;
	internal CGRect rect_;
	internal bool rotated_;
	internal CGPoint offset_;
	internal CGSize originalSize_;
	internal string name_, plist_;

	public static CCSpriteFrame frameWithTexture(CCTexture2D texture, CGRect rect)
	{
		return new CCSpriteFrame().initWithTexture(texture, rect, false, CGPoint.Zero, rect.size);
	}

	public CCSpriteFrame initWithTexture(CCTexture2D texture, CGRect rect, bool rotated, CGPoint offset, CGSize originalSize)
	{
		texture_ = texture;
		rect_ = rect;
		rotated_ = rotated;
		offset_ = offset;
		originalSize_ = originalSize;
		return this;
	}
}

// Frames by name, read from cocos2d/TexturePacker plists (format 2: frames {name: {frame, offset, rotated, sourceSize}},
// metadata.textureFileName beside the plist, in pixels). A name no plist gave is the image file of that name.
public class CCSpriteFrameCache : NSObject
{
	static CCSpriteFrameCache shared_;
	Dictionary<string, CCSpriteFrame> frames_ = new Dictionary<string, CCSpriteFrame>();

	public static CCSpriteFrameCache sharedSpriteFrameCache() { return shared_ ?? (shared_ = new CCSpriteFrameCache()); }

	public void addSpriteFramesWithFile(string plist)
	{
		NSDictionary dict = NSDictionary.dictionaryWithContentsOfFile(plist);
		if (dict == null)
			return;
		var metadata = (NSDictionary<object>)dict.__objectForKey("metadata");
		// textureFileName is read with no fallback. When the metadata or that key is missing,
		// cocos2d uses the plist's own path with a .png extension instead.
		string textureFile = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(plist), (string)metadata.__objectForKey("textureFileName"));
		CCTexture2D texture = CCTextureCache.sharedTextureCache().addImage(textureFile);
		float s = texture.scale_;
		// Only the format 2 keys are read here, while cocos2d also reads the other plist formats.
		foreach (var entry in ((NSDictionary<object>)dict.__objectForKey("frames")).items) {
			var f = (NSDictionary<object>)entry.Value;
			CGRect r = CGRectFromString((string)f.__objectForKey("frame"));
			CGPoint o = CGPointFromString((string)f.__objectForKey("offset"));
			CGSize size = CGSizeFromString((string)f.__objectForKey("sourceSize"));
			var frame = new CCSpriteFrame().initWithTexture(texture, new CGRect(r.origin.x / s, r.origin.y / s, r.size.width / s, r.size.height / s),
				f.__objectForKey("rotated").boolValue(), new CGPoint(o.x / s, o.y / s), new CGSize(size.width / s, size.height / s));
			frame.name_ = entry.Key;
			frame.plist_ = plist;
			frames_[entry.Key] = frame;
		}
	}

	public void removeSpriteFramesFromFile(string plist)
	{
		string file = System.IO.Path.GetFileName(plist);
		// Frames are matched by the file name of the plist they came from, and the file is not
		// read. Frames from a plist of the same name in another folder are removed too. Cocos2d
		// instead reads the plist and removes the frame names it lists.
		foreach (var entry in frames_.Where(e => System.IO.Path.GetFileName(e.Value.plist_) == file).ToArray())
			frames_.Remove(entry.Key);
	}

	public CCSpriteFrame spriteFrameByName(string name)
	{
		CCSpriteFrame frame;
		if (frames_.TryGetValue(name, out frame))
			return frame;
		// A name that is not in the cache gives a new frame covering the whole image of that name,
		// and that frame is not cached. For a name it does not know, cocos2d returns nil instead.
		CCTexture2D texture = CCTextureCache.sharedTextureCache().addImage(name);
		frame = CCSpriteFrame.frameWithTexture(texture, new CGRect(0, 0, texture.ContentSize.width, texture.ContentSize.height));
		frame.name_ = name;
		return frame;
	}
}

// A textured quad: a rectangle of its texture (points), flipped, tinted, drawn through the port's GL emulation.
public class CCSprite : CCNode, CCRGBAProtocol, CCBlendProtocol
{
	protected CCTexture2D texture_;
	protected CGRect rect_;
	protected bool rectRotated_, flipX_, flipY_, opacityModifyRGB_;
	protected CGPoint unflippedOffset_;
	protected ccColor3B color_ = ccColor3B.ccWHITE, displayedColor_ = ccColor3B.ccWHITE;
	protected byte opacity_ = 255, displayedOpacity_ = 255;
	/// <summary>
	/// The blend function stays premultiplied-alpha and opacityModifyRGB_ stays false whatever the
	/// texture. Cocos2d sets both from the texture: it uses GL_SRC_ALPHA for textures without
	/// premultiplied alpha and turns opacityModifyRGB on for those with it.
	/// </summary>
	protected ccBlendFunc blendFunc_ = new ccBlendFunc(gl.GL_ONE, gl.GL_ONE_MINUS_SRC_ALPHA);
	protected ccV3F_C4B_T2F_Quad quad_;
	internal string frameName_;

	public static CCSprite spriteWithFile(string file) { return (CCSprite)new CCSprite().initWithFile(file); }
	public static CCSprite spriteWithTexture(CCTexture2D texture) { return (CCSprite)new CCSprite().initWithTexture(texture); }
	public static CCSprite spriteWithSpriteFrame(CCSpriteFrame frame) { return (CCSprite)new CCSprite().initWithSpriteFrame(frame); }
	public static CCSprite spriteWithSpriteFrameName(string name) { return (CCSprite)new CCSprite().initWithSpriteFrameName(name); }

	public override object init() { return initWithTexture(null, new CGRect()); }

	public object initWithTexture(CCTexture2D texture, CGRect rect)
	{
		base.init();
		anchorPoint_ = new CGPoint(0.5f, 0.5f);
		texture_ = texture;
		setTextureRect(rect);
		return this;
	}

	public object initWithTexture(CCTexture2D texture) { return initWithTexture(texture, new CGRect(0, 0, texture.ContentSize.width, texture.ContentSize.height)); }
	public object initWithFile(string file) { return initWithTexture(CCTextureCache.sharedTextureCache().addImage(file)); }

	public object initWithSpriteFrame(CCSpriteFrame frame)
	{
		initWithTexture(frame.texture_, frame.rect_);
		setDisplayFrame(frame);
		return this;
	}

	public object initWithSpriteFrameName(string name) { return initWithSpriteFrame(CCSpriteFrameCache.sharedSpriteFrameCache().spriteFrameByName(name)); }

	// ---- texture, rectangle, frame

	public CCTexture2D texture() { return texture_; }
	public void setTexture(CCTexture2D texture) { texture_ = texture; }

	public CGRect textureRect() { return rect_; }
	public CGRect TextureRect { get { return textureRect(); } set { setTextureRect(value); } }
	public bool TextureRectRotated { get { return rectRotated_; } }

	public void setTextureRect(CGRect rect) { setTextureRect(rect, false, rect.size); }

	public void setTextureRect(CGRect rect, bool rotated, CGSize untrimmedSize)
	{
		rect_ = rect;
		rectRotated_ = rotated;
		setContentSize(untrimmedSize);
	}

	public void setDisplayFrame(CCSpriteFrame frame)
	{
		unflippedOffset_ = frame.offset_;
		texture_ = frame.texture_;
		frameName_ = frame.name_;
		setTextureRect(frame.rect_, frame.rotated_, frame.originalSize_);
	}

	public bool flipX { get { return flipX_; } }
	public bool FlipX { get { return flipX_; } set { setFlipX(value); } }
	public bool FlipY { get { return flipY_; } set { setFlipY(value); } }
	public void setFlipX(bool flip) { flipX_ = flip; }
	public void setFlipY(bool flip) { flipY_ = flip; }

	// ---- colour (the displayed values include the parent's, passed down by updateDisplayed*)

	public ccColor3B color() { return color_; }
	public virtual void setColor(ccColor3B color) { color_ = displayedColor_ = color; }
	public ccColor3B Color { get { return color(); } set { setColor(value); } }
	public byte opacity() { return opacity_; }
	public virtual void setOpacity(byte opacity) { opacity_ = displayedOpacity_ = opacity; }
	public byte Opacity { get { return opacity(); } set { setOpacity(value); } }
	public override byte displayedOpacity() { return displayedOpacity_; }
	public override ccColor3B displayedColor() { return displayedColor_; }
	public override void updateDisplayedOpacity(byte parentOpacity) { displayedOpacity_ = (byte)(opacity_ * parentOpacity / 255); }

	public override void updateDisplayedColor(ccColor3B parentColor)
	{
		displayedColor_ = new ccColor3B((byte)(color_.r * parentColor.r / 255), (byte)(color_.g * parentColor.g / 255), (byte)(color_.b * parentColor.b / 255));
	}

	public void setOpacityModifyRGB(bool modify) { opacityModifyRGB_ = modify; }

	public ccBlendFunc blendFunc() { return blendFunc_; }
	public void setBlendFunc(ccBlendFunc blendFunc) { blendFunc_ = blendFunc; }
	public ccBlendFunc BlendFunc { get { return blendFunc(); } set { setBlendFunc(value); } }

	// ---- drawing

	static ccV3F_C4B_T2F Vertex(float x, float y, float u, float v, ccColor4B c)
	{
		var r = new ccV3F_C4B_T2F();
		r.vertices.x = x;
		r.vertices.y = y;
		r.texCoords.u = u;
		r.texCoords.v = v;
		r.colors = c;
		return r;
	}

	// the quad in node space: the rectangle placed by the frame's offset in the untrimmed size; texture v runs down
	protected void updateQuad()
	{
		float x1 = (flipX_ ? -unflippedOffset_.x : unflippedOffset_.x) + (contentSize_.width - rect_.size.width) / 2;
		float y1 = (flipY_ ? -unflippedOffset_.y : unflippedOffset_.y) + (contentSize_.height - rect_.size.height) / 2;
		float x2 = x1 + rect_.size.width, y2 = y1 + rect_.size.height;
		float s = texture_.scale_, w = texture_.pixelsWide, h = texture_.pixelsHigh;
		float left = rect_.origin.x * s / w, top = rect_.origin.y * s / h, t;
		float right = left + (rectRotated_ ? rect_.size.height : rect_.size.width) * s / w;
		float bottom = top + (rectRotated_ ? rect_.size.width : rect_.size.height) * s / h;
		if (rectRotated_ ? flipY_ : flipX_) { t = left; left = right; right = t; }
		if (rectRotated_ ? flipX_ : flipY_) { t = top; top = bottom; bottom = t; }
		float a = displayedOpacity_ / 255f, k = opacityModifyRGB_ ? a : 1;
		var c = new ccColor4B((byte)(displayedColor_.r * k), (byte)(displayedColor_.g * k), (byte)(displayedColor_.b * k), displayedOpacity_);
		if (rectRotated_) {
			quad_.bl = Vertex(x1, y1, left, top, c);
			quad_.br = Vertex(x2, y1, left, bottom, c);
			quad_.tl = Vertex(x1, y2, right, top, c);
			quad_.tr = Vertex(x2, y2, right, bottom, c);
		} else {
			quad_.bl = Vertex(x1, y1, left, bottom, c);
			quad_.br = Vertex(x2, y1, right, bottom, c);
			quad_.tl = Vertex(x1, y2, left, top, c);
			quad_.tr = Vertex(x2, y2, right, top, c);
		}
	}

	public override void draw()
	{
		if (texture_ == null)
			return;
		updateQuad();
		glBlendFunc(blendFunc_.src, blendFunc_.dst);
		glBindTexture(gl.GL_TEXTURE_2D, texture_.name);
		glCCQuadPointer(ref quad_);
	}

	internal override void _describe(StringBuilder sb)
	{
		base._describe(sb);
		if (frameName_ != null)
			sb.Append(" frame=").Append(frameName_);
		else if (texture_ != null)
			sb.Append(" texture=").Append(texture_.file_);
		if (opacity_ != 255)
			sb.Append(" opacity=").Append(opacity_);
	}
}

// A node whose sprites share one texture; each child sprite draws itself.
public class CCSpriteBatchNode : CCNode
{
	protected CCTexture2D texture_;

	public static CCSpriteBatchNode batchNodeWithFile(string file) { return batchNodeWithFile(file, 29); }

	public static CCSpriteBatchNode batchNodeWithFile(string file, int capacity)
	{
		// The capacity is ignored and nothing is reserved, whereas cocos2d preallocates that many
		// quads for the batch's single draw call.
		var batch = (CCSpriteBatchNode)new CCSpriteBatchNode().init();
		batch.texture_ = CCTextureCache.sharedTextureCache().addImage(file);
		return batch;
	}

	public CCTexture2D Texture { get { return texture_; } }

	internal override void _describe(StringBuilder sb)
	{
		base._describe(sb);
		if (texture_ != null)
			sb.Append(" texture=").Append(texture_.file_);
	}
}

// Cocos2d-extension's nine-slice sprite; only layouts name it here.
public class CCScale9Sprite : CCNode
{
}

// Frames shown one after the other, each for delay seconds.
public class CCAnimation : NSObject
{
	internal List<CCSpriteFrame> frames_;
	internal float delay_;

	public static CCAnimation animationWithSpriteFrames(NSArray frames, float delay)
	{
		var animation = new CCAnimation();
		animation.frames_ = frames.items.Cast<CCSpriteFrame>().ToList();
		animation.delay_ = delay;
		return animation;
	}
}

// Runs an animation on a sprite: sets its display frame as time passes.
public class CCAnimate : CCActionInterval
{
	CCAnimation animation_;

	public static CCAnimate actionWithAnimation(CCAnimation animation)
	{
		var animate = new CCAnimate();
		animate.animation_ = animation;
		animate.initWithDuration(animation.frames_.Count * animation.delay_);
		return animate;
	}

	public override void update(float t)
	{
		int n = animation_.frames_.Count;
		if (n > 0)
			((CCSprite)target_).setDisplayFrame(animation_.frames_[Math.Min(n - 1, (int)(t * n))]);
	}
}

// GL blend factors by cocos name.
public static class CCTextureBlend
{
	public const int GL_ONE = gl.GL_ONE;
}
