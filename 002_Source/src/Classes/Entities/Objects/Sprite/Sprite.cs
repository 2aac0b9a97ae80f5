/*
 * Shows a textured game object as a cocos2d CCSprite and keeps a physics-space description of it.
 * Positions are stored in physics units and multiplied by 10 for the sprite, and bounds are
 * divided back by 10. loadEntity calls updateTexture, which rebuilds the sprite, its repeated
 * copies and its two end-cap children, and then calls updateBoundaries, which derives corner
 * points and a bounding box. Most setters store a field and then push it to sprite_ if one exists.
 * Texture-shaping setters (repeat, aspect, trim, frame) rebuild only once loaded_ is set. Mounting
 * (setMountShift, setPose), flip/reset and an optional SpriteGhost follow the same pose.
 */
using System;
using cocos2d;

public class Sprite : Entity, NSCopying, MountableObject
{
	protected CCSprite sprite_, termSpriteLeft_, termSpriteRight_;
	protected string textureFile_, termFile_;
	/// <summary>
	/// Corner points of the sprite in physics units, after anchor offset, rotation and translation;
	/// updateBoundaries recomputes them.
	/// </summary>
	protected b2Vec2 v1, v2, v3, v4;
	
	// Sprite Sheet
	protected bool spriteSheet_;
	protected string sheet_, frame_, termFrame_;
	
	protected ccTexParams texParams_;
	protected float aspectRatio_;
	
	protected RecordState recordable_;
	/// <summary>
	/// Offset from the mounted object's start position to this sprite; currentMountShift_ is the
	/// working copy that flip mirrors and reset restores.
	/// </summary>
	protected CGPoint mountShift_;
	protected PhysicsObject mountingObject_;
	protected CGPoint currentMountShift_;
	
	protected bool hasBody_;
	
	/// <summary>
	/// Working rotation that flip changes; reset and setRotation set it back to rotation_p.
	/// </summary>
	protected float currentRotation_;
	
	/// <summary>
	/// Position, rotation and scale in physics units; the CCSprite gets position_p times 10, a
	/// negated rotation, and scale times the retina factor.
	/// </summary>
	protected CGPoint position_p;
	protected float rotation_p, scale_p, opacity_;
	protected bool flipX_, flipY_;
	protected float anchorX_, anchorY_;
	/// <summary>
	/// Fractions of the texture rect: trimX/trimY are the start edges and trimWidth/trimHeight are
	/// the end edges, so 0,0,1,1 keeps the whole texture.
	/// </summary>
	protected float trimX_, trimY_, trimWidth_, trimHeight_;
	protected bool feelBeat_;
	protected ccColor3B color_;
	
	protected bool foregroundSprite_;
	
	protected bool hasGhost_;
	/// <summary>
	/// Exists only while hasGhost_ is true; it is built and released by setHasGhost.
	/// </summary>
	protected SpriteGhost ghostSprite_;
	/// <summary>
	/// Number of side-by-side copies of the texture; 1 means only sprite_ is drawn.
	/// </summary>
	protected int repeatCount_;
	/// <summary>
	/// Parity of repeatCount_; set before the end caps and the anchor are placed so that even
	/// counts can shift the main sprite by half a width.
	/// </summary>
	protected bool isOdd_;
	/// <summary>
	/// Extra children (repeated copies and end caps) that must get the same tint, flip and opacity
	/// as sprite_; created lazily by addSpriteToArray.
	/// </summary>
	protected NSMutableArray spriteArray_;

	public string TextureFile {
		get {
			return textureFile();
		}
		set {
			setTextureFile(value);
		}
	}

	public string textureFile()
	{
		return textureFile_;
	}

	public string TermFile {
		get {
			return termFile();
		}
		set {
			setTermFile(value);
		}
	}

	public string termFile()
	{
		return termFile_;
	}

	public override CGPoint position()
	{
		return position_p;
	}

	public override float rotation()
	{
		return rotation_p;
	}

	public override float scale()
	{
		return scale_p;
	}

	public bool FlipImageX {
		get {
			return flipImageX();
		}
		set {
			setFlipImageX(value);
		}
	}

	public bool flipImageX()
	{
		return flipX_;
	}

	public bool FlipImageY {
		get {
			return flipImageY();
		}
		set {
			setFlipImageY(value);
		}
	}

	public bool flipImageY()
	{
		return flipY_;
	}

	public float Opacity {
		get {
			return opacity();
		}
		set {
			setOpacity(value);
		}
	}

	public float opacity()
	{
		return opacity_;
	}

	public PhysicsObject MountingObject {
		get {
			return mountingObject();
		}
		set {
			setMountingObject(value);
		}
	}

	public PhysicsObject mountingObject()
	{
		return mountingObject_;
	}

	public void setMountingObject(PhysicsObject mountingObject)
	{
		mountingObject_ = mountingObject;
	}

	public bool SpriteSheet {
		get {
			return spriteSheet();
		}
		set {
			setSpriteSheet(value);
		}
	}

	public bool spriteSheet()
	{
		return spriteSheet_;
	}

	public string Sheet {
		get {
			return sheet();
		}
		set {
			setSheet(value);
		}
	}

	public string sheet()
	{
		return sheet_;
	}

	public void setSheet(string sheet)
	{
		sheet_ = sheet;
	}

	public string Frame {
		get {
			return frame();
		}
		set {
			setFrame(value);
		}
	}

	public string frame()
	{
		return frame_;
	}

	public void setFrame(string frame)
	{
		frame_ = frame;
	}

	public string TermFrame {
		get {
			return termFrame();
		}
		set {
			setTermFrame(value);
		}
	}
	
	public string termFrame()
	{
		return termFrame_;
	}
	
	public void setTermFrame(string termFrame)
	{
		termFrame_ = termFrame;
	}

	public float AnchorX {
		get {
			return anchorX();
		}
		set {
			setAnchorX(value);
		}
	}

	public float anchorX()
	{
		return anchorX_;
	}

	public float AnchorY {
		get {
			return anchorY();
		}
		set {
			setAnchorY(value);
		}
	}

	public float anchorY()
	{
		return anchorY_;
	}

	public float TrimX {
		get {
			return trimX();
		}
		set {
			setTrimX(value);
		}
	}

	public float trimX()
	{
		return trimX_;
	}

	public float TrimY {
		get {
			return trimY();
		}
		set {
			setTrimY(value);
		}
	}

	public float trimY()
	{
		return trimY_;
	}

	public float TrimWidth {
		get {
			return trimWidth();
		}
		set {
			setTrimWidth(value);
		}
	}

	public float trimWidth()
	{
		return trimWidth_;
	}

	public float TrimHeight {
		get {
			return trimHeight();
		}
		set {
			setTrimHeight(value);
		}
	}

	public float trimHeight()
	{
		return trimHeight_;
	}

	public bool FeelBeat {
		get {
			return feelBeat();
		}
		set {
			setFeelBeat(value);
		}
	}

	public bool feelBeat()
	{
		return feelBeat_;
	}

	public ccColor3B Color {
		get {
			return color();
		}
		set {
			setColor(value);
		}
	}

	public ccColor3B color()
	{
		return color_;
	}

	public CCSprite sprite()
	{
		return sprite_;
	}

	public void setSprite(CCSprite sprite)
	{
		sprite_ = sprite;
	}

	public bool HasGhost {
		get {
			return hasGhost();
		}
		set {
			setHasGhost(value);
		}
	}

	public bool hasGhost()
	{
		return hasGhost_;
	}

	public SpriteGhost GhostSprite {
		get {
			return ghostSprite();
		}
	}

	public SpriteGhost ghostSprite()
	{
		return ghostSprite_;
	}

	public bool ForegroundSprite {
		get {
			return foregroundSprite();
		}
		set {
			setForegroundSprite(value);
		}
	}

	public bool foregroundSprite()
	{
		return foregroundSprite_;
	}

	public void setForegroundSprite(bool foregroundSprite)
	{
		foregroundSprite_ = foregroundSprite;
	}

	public int RepeatCount {
		get {
			return repeatCount();
		}
		set {
			setRepeatCount(value);
		}
	}

	public int repeatCount()
	{
		return repeatCount_;
	}

	public float AspectRatio {
		get {
			return aspectRatio();
		}
		set {
			setAspectRatio(value);
		}
	}

	public float aspectRatio()
	{
		return aspectRatio_;
	}

	public RecordState Recordable {
		get {
			return recordable();
		}
		set {
			setRecordable(value);
		}
	}

	public RecordState recordable()
	{
		return recordable_;
	}

	public void setRecordable(RecordState recordable)
	{
		recordable_ = recordable;
	}

	// methods
	
	public override object init()
	{
		// Defaults give a centred anchor, full opacity, white colour, a single copy and an
		// untrimmed texture; nothing is loaded until loadEntity.
		if (base.init() != null) {
			sprite_ = null;
			flipX_ = flipY_ = false;
			opacity_ = 1;
			
			hasBody_ = false;
			
			spriteSheet_ = false;
			sheet_ = frame_ = "";
			
			anchorX_ = 0.5f;
			anchorY_ = 0.5f;
			
			feelBeat_ = false;
			
			foregroundSprite_ = false;
			
			color_ = ccColor3B.ccWHITE;
			
			ghostSprite_ = null;
			
			objtag_ = 6;
			
			repeatCount_ = 1;
			
			spriteArray_ = null;
			termSpriteLeft_ = null;
			
			aspectRatio_ = 1;
			trimX_ = trimY_ = 0;
			trimWidth_ = trimHeight_ = 1;
			Recordable = RecordState.RECORD_FRAMES;
		}
		
		return this;
	}
	
	public override void update(float dt)
	{
		// Every frame the stored colour is multiplied channel by channel with the global colour,
		// and the product is cast to byte. sprite_ is used without a check, so the texture must
		// already be loaded.
		sprite_.setColor(new ccColor3B((byte) (color_.r * @global.globalColor_.r), (byte) (color_.g * @global.globalColor_.g), (byte) (color_.b * @global.globalColor_.b)));
		
		if (spriteArray_ != null) {
			foreach (CCSprite sp in spriteArray_) {
				sp.setColor(new ccColor3B((byte) (color_.r * @global.globalColor_.r), (byte) (color_.g * @global.globalColor_.g), (byte) (color_.b * @global.globalColor_.b)));
			}
		}
		if (termSpriteLeft_ != null) {
			termSpriteLeft_.setColor(new ccColor3B((byte) (color_.r * @global.globalColor_.r), (byte) (color_.g * @global.globalColor_.g), (byte) (color_.b * @global.globalColor_.b)));
			termSpriteRight_.setColor(new ccColor3B((byte) (color_.r * @global.globalColor_.r), (byte) (color_.g * @global.globalColor_.g), (byte) (color_.b * @global.globalColor_.b)));
		}

		// Foreground sprites get parallax: the sprite is placed at p + 0.6·(p − camera), where p
		// is the position in cocos units. For example, p=(100,0) with the camera at the origin
		// gives (160,0).
		if (foregroundSprite_) {
			GameScene scene = @global.MANAGER.gameScene();
			CGPoint cameraCenter =	scene.cameraCenter();
			CGPoint posMaxIntensity = NSObject.ccpMult(position_p, 10);
			CGPoint intensityCameraDiff = NSObject.ccpSub(posMaxIntensity, cameraCenter);
			intensityCameraDiff = NSObject.ccpMult(intensityCameraDiff, 0.6f);
			sprite_.setPosition(NSObject.ccpAdd(posMaxIntensity, intensityCameraDiff));
			updateBoundaries();
		}
	}
	
	public void updateBoundaries()
	{
		// Does nothing before a texture has been loaded.
		if (sprite_ == null)
			return;
		
		// Half extents in pixels are divided by 10 to get physics units and then multiplied by the
		// sprite's scale.
		float hw = sprite_.textureRect().size.width / 2;
		float hh = sprite_.textureRect().size.height / 2;
		
		hw /= 10.0f;
		hh /= 10.0f;
		
		hw *= sprite_.ScaleX;
		hh *= sprite_.ScaleY;
		
		hw *= aspectRatio_;
		hw /= aspectRatio_;
		
		CGPoint point = NSObject.ccpMult(sprite_.Position, .1f);
		b2Vec2 center = Entity.ccpTob2Vector(point);
		
		float angle = @global.CC_DEGREES_TO_RADIANS(rotation_p);
		
		float length;
		
		float termwidth = 0;
		
		float height = hh;
		
		if (termSpriteLeft_ != null) {
			termwidth = termSpriteLeft_.textureRect().size.width / 10.0f;
			termwidth *= sprite_.ScaleX;
			
			float termheight = termSpriteLeft_.textureRect().size.height / 2 / 10.0f;
			termheight *= sprite_.ScaleY;
			
			if (height < termheight)
				height = termheight;
		}
		
		// The half width covers every repeated copy plus one end-cap width, and the height is the
		// larger of the sprite's and the cap's half heights.
		CGPoint pointLength = new CGPoint(hw * repeatCount_ + termwidth, height);
		// Diagonal of the half-extent box. The boundary is a square of half side length, so it
		// contains the sprite at any rotation; half extents of (5,12) give length 13.
		length = NSObject.ccpLength(pointLength);
		// bottom right
		v1 = Entity.ccpTob2Vector(pointLength);
		
		// top right
		v2 = new b2Vec2(pointLength.x, -pointLength.y);
		
		// top left
		v3 = -Entity.ccpTob2Vector(pointLength);
		
		// bottom left
		v4 = new b2Vec2(-pointLength.x, pointLength.y);
		
		// Anchor offset from the centre in physics units: anchor 0.5 gives 0, and anchor 1 gives
		// +hw.
		float anchorLocalX = -hw + hw * 2 * anchorX_;
		float anchorLocalY = -hh + hh * 2 * anchorY_;
		
		// boundary_ origin is the top-left corner (y = +length) and end is the bottom-right corner
		// (y = −length), both shifted opposite to the anchor.
		boundary_.origin.x = -length - anchorLocalX + center.X;
		boundary_.origin.y = length - anchorLocalY + center.Y;
		boundary_.end.x = length - anchorLocalX + center.X;
		boundary_.end.y = -length - anchorLocalY + center.Y;
		
		// Corners are shifted by the anchor before rotation so that they turn about the anchor
		// point rather than the box centre.
		v1.X -= anchorLocalX;
		v2.X -= anchorLocalX;
		v3.X -= anchorLocalX;
		v4.X -= anchorLocalX;
		
		v1.Y -= anchorLocalY;
		v2.Y -= anchorLocalY;
		v3.Y -= anchorLocalY;
		v4.Y -= anchorLocalY;
		
		v1 = Box2DUtils.rotateVector(v1, angle);
		v2 = Box2DUtils.rotateVector(v2, angle);
		v3 = Box2DUtils.rotateVector(v3, angle);
		v4 = Box2DUtils.rotateVector(v4, angle);
		
		v1 += center;
		v2 += center;
		v3 += center;
		v4 += center;
	}
	
	public void addSpriteToArray(CCSprite sprite)
	{
		// Created on first use, so spriteArray_ stays null for a plain single sprite.
		if (spriteArray_ == null)
			spriteArray_ = new NSMutableArray().init();
		
		spriteArray_.addObject(sprite);
	}
	
	public void updateSpriteProperties()
	{
		if (sprite_ != null) {
			sprite_.setFlipX(flipX_);
			sprite_.setFlipY(flipY_);
			// Opacity is stored as 0..1 and scaled to a byte, so 0.5 becomes 127.
			sprite_.setOpacity((byte) (255 * opacity_));
			
			// The main sprite gets the untinted colour here; update applies the global tint to it
			// on the next frame.
			sprite_.setColor(color_);
		}
		
		if (spriteArray_ != null) {
			foreach (CCSprite sp in spriteArray_) {
				sp.setFlipX(flipX_);
				sp.setFlipY(flipY_);
				sp.setOpacity((byte) (255 * opacity_));
				sp.setColor(new ccColor3B((byte) (color_.r * @global.globalColor_.r), (byte) (color_.g * @global.globalColor_.g), (byte) (color_.b * @global.globalColor_.b)));
			}
		}
	}
	
	public void updateRepeatedSprites(string textureName)
	{
		// Copies are spread around the main sprite. count is half the total, rounded up, and each
		// copy's anchor x is (i+1−count)·0.99, which places it 0.99 of a width away per step.
		isOdd_ = !(repeatCount_ % 2 == 0);
		int count = repeatCount_ / 2 + (isOdd_ ? 1 : 0);
		
		if (spriteArray_ != null)
			spriteArray_.removeAllObjects();
		
		for (int i = 0; i < repeatCount_; i++) {
			float spriteoverlap = .99f; // 1% overlap to avoid artifacts
			
			// For repeatCount 3: count=2, so the offsets are −0.99, 0 and 0.99. For repeatCount 4:
			// count=2, so the offsets are −0.99, 0, 0.99 and 1.98.
			float off = (i * spriteoverlap) + spriteoverlap - count * spriteoverlap;
			// The zero offset is the slot of sprite_ itself, so it is skipped and n−1 children are
			// added.
			if (off != 0) {
				CCSprite leftSprite = loadTextureFromFile(textureName);
				sprite_.addChild(leftSprite);
				leftSprite.setAnchorPoint(new CGPoint(off, 0));
				addSpriteToArray(leftSprite);
			}
		}
	}
	
	public string getTextureLoadPath(string textureName)
	{
		string textureLoadPath = null;
		// In sheet mode the given name is returned whenever frame_ is non-empty, whatever name was
		// passed; otherwise the result is null.
		if (spriteSheet_) {
			if (!NSString.isEqualToString(frame_, "")) {
				textureLoadPath = textureName;
			}
		} else {
			string fullpath = textureName;
			// Outside sheet mode the name is resolved against the bundle, and a missing file
			// yields null.
			string trypath = Device.fileExistsInBundle(fullpath);
			if (trypath == null) {
				return textureLoadPath;
			} else {
				textureLoadPath = trypath;
			}
		}
		
		return textureLoadPath;
	}
	
	public CCSprite loadTextureFromFile(string textureLoadPath)
	{
		CCSprite sprite;
		// A null path, or a frame name missing from the shared frame cache, falls back to the
		// notexture.png placeholder instead of failing.
		if (textureLoadPath == null) {
			sprite = CCSprite.spriteWithFile("notexture.png");
		} else {
			if (spriteSheet_) {
				CCSpriteFrame frame = CCSpriteFrameCache.sharedSpriteFrameCache().spriteFrameByName(textureLoadPath);
				if (frame == null) {
					sprite = CCSprite.spriteWithFile("notexture.png");
				} else {
					sprite = CCSprite.spriteWithSpriteFrameName(textureLoadPath);
				}
			} else
				sprite = CCSprite.spriteWithFile(textureLoadPath);
		}
		
		return sprite;
	}
	
	public void updateTexture()
	{
		if(sprite_ != null) {
			// The old sprite and its children are dropped so that each rebuild starts from
			// scratch.
			removeChild(this.sprite_, true);
		}
		
		// Sheet mode loads frame_ from the frame cache, and file mode loads textureFile_.
		string textureLoadPath = getTextureLoadPath(spriteSheet_ ? frame_: textureFile_);
		sprite_ = loadTextureFromFile(textureLoadPath);

		// updateRepeatedSprites must run before the end caps because it sets isOdd_, which the cap
		// positions read.
		if (repeatCount_ == 1) {
			isOdd_ = true;
		} else {
			updateRepeatedSprites(textureLoadPath);
		}
		
		if (termSpriteLeft_ != null) {
			this.removeChild(termSpriteLeft_, true);
			this.removeChild(termSpriteRight_, true);
			termSpriteLeft_ = termSpriteRight_ = null;
		}
		
		// End caps are optional: a null path means no term file or frame is set, or the file was
		// not found.
		textureLoadPath = getTextureLoadPath(spriteSheet_ ? termFrame_: termFile_);
		if (textureLoadPath != null) {
			termSpriteLeft_ = loadTextureFromFile(textureLoadPath);
			termSpriteRight_ = loadTextureFromFile(textureLoadPath);
			
			// These are the slot counts to the left and right of the main sprite. With repeatCount
			// 3 they are 1 and 2; with repeatCount 4 they are 2 and 2.
			int retleft = repeatCount_ / 2;
			int retright = repeatCount_ / 2 - (isOdd_ ? 0 : 1) + 1;
			
			sprite_.addChild(termSpriteLeft_);
			sprite_.addChild(termSpriteRight_);
			
			CGSize spritesize = sprite_.textureRect().size;
			
			termSpriteLeft_.setAnchorPoint(new CGPoint(.98f, .5f));
			termSpriteLeft_.setPosition(new CGPoint(-spritesize.width * retleft * .99f, spritesize.height / 2));
			
			termSpriteRight_.setAnchorPoint(new CGPoint(-.02f, .5f));
			termSpriteRight_.setPosition(new CGPoint(spritesize.width * retright * .99f, spritesize.height / 2));
			
			addSpriteToArray(termSpriteLeft_);
			addSpriteToArray(termSpriteRight_);
			
			// The right cap is the left cap's texture mirrored horizontally. Negative scale flips
			// it about its anchor, so it is then moved right by one texture width to sit back in
			// place.
			termSpriteRight_.setScaleX(-1);
			
			CGPoint p2 = NSObject.ccpAdd(termSpriteRight_.position(), new CGPoint(termSpriteRight_.textureRect().size.width, 0));
			termSpriteRight_.setPosition(p2);
		}
		
		float sc = 1;
		
		// On retina displays the scale is doubled, so texture pixels map to the same world size.
		if (Device.isRetinaEnabled())
			sc = 2;
		
		// For an even copy count the anchor moves half a width left, so the group is centred on
		// the given anchor.
		sprite_.setAnchorPoint(new CGPoint(anchorX_ - (isOdd_ ? 0 : .5f), anchorY_));
		
		this.addChild(sprite_, -1);
		// Converts the physics position to cocos units by multiplying by 10.
		sprite_.setPosition(NSObject.ccpMult(position_p, 10));
		
		sprite_.setScaleX(scale_p * sc * aspectRatio_);
		sprite_.setScaleY(scale_p * sc / aspectRatio_);
		sprite_.setRotation(-rotation_p);
		
		updateSpriteProperties();
		
		bool isRotated = sprite_.TextureRectRotated;
		
		float x, y;
		// A texture stored rotated in its atlas has its axes swapped, so the trim start offsets
		// are swapped to match.
		if (isRotated) {
			x = trimY_;
			y = trimX_;
		}
		else {
			x = trimX_;
			y = trimY_;
		}
		
		CGRect r = sprite_.textureRect();
		// Width and height are (end − start) fractions of the rect. For example, trimX 0.25 with
		// trimWidth 1 keeps the right 75% of a 100-pixel-wide rect: origin +25, width 75.
		CGRect newrect = new CGRect(r.origin.x + r.size.width * x, r.origin.y + r.size.height * y, r.size.width * (trimWidth_ - trimX_), r.size.height * (trimHeight_ - trimY_));
		
		sprite_.setTextureRect(newrect, sprite_.TextureRectRotated, r.size);
	}
	
	// seta a imagem da sprite
	public void setTextureFile(string textureFile)
	{
		// Only the file name is kept, and any directory part is dropped.
		textureFile_ = NSString.lastPathComponent(textureFile);
	}
	
	public void setTermFile(string termFile)
	{
		termFile_ = termFile;
	}
	
	public void setTextureFrame(string frameName)
	{
		setSpriteSheet(true);
		
		frame_ = frameName;
		
		// Before loading, only the field is stored, and loadEntity builds the sprite later.
		if(loaded_)
			updateTexture();
	}
	
	// seta a posição de "mount"... Mount position é a distancia que o objeto montado deve respeitar com o 
	// ponto central
	public void setMountShift(CGPoint objectStartPos)
	{
		// Stored as this sprite's position minus the mounting object's start position, in physics
		// units.
		mountShift_ = NSObject.ccpSub(position_p, objectStartPos);
		currentMountShift_ = mountShift_;
	}
	
	// usado pelo objecto que está sendo montado
	// setta a posição/angulo relativo
	public void setPose(CGPoint pos, float angle)
	{
		CGPoint sh = currentMountShift_;
		CGPoint rel;
		// Rotates the mount shift by −angle (in radians) around the object's position to get this
		// sprite's world offset.
		rel.x = (float) (sh.x * StdC.cos(-angle) - sh.y * StdC.sin(-angle));
		rel.y = (float) (sh.y * StdC.cos(-angle) + sh.x * StdC.sin(-angle));
		
		CGPoint t = NSObject.ccpAdd(pos, rel);
		// The sprite rotation is in degrees, relative to the working rotation, so a flipped
		// currentRotation_ changes the result.
		float ang = @global.CC_RADIANS_TO_DEGREES(angle) - currentRotation_;
		
		if (ghostSprite_ != null) {
			ghostSprite_.setPosition(t);
			ghostSprite_.setRotation(ang);
		}
		
		// The ghost gets physics units, and the sprite gets cocos units, which are 10 times
		// larger.
		t = NSObject.ccpMult(t, 10);
		
		if (sprite_ != null)
			sprite_.setPosition(t);
		
		if (sprite_ != null)
			sprite_.setRotation(ang);
		
		updateBoundaries();
	}
	
	// set sprite flipX
	public void setFlipImageX(bool flipX)
	{
		flipX_ = flipX;
		
		if (sprite_ != null)
			sprite_.setFlipX(flipX);
	}
	
	public void setFlipImageY(bool flipY)
	{
		flipY_ = flipY;
		
		if (sprite_ != null)
			sprite_.setFlipY(flipY);
	}
	
	public override bool loadEntity()
	{
		updateTexture();
		
		updateBoundaries();
		return base.loadEntity();
	}
	
	public void setSpriteVisible(bool visible)
	{
		if (sprite_ != null)
			sprite_.setVisible(visible);
	}
	
	// prepara para o flip
	public void prepareFlip(CGPoint point)
	{
		// Only marks that flip must also mirror the mount shift and working rotation; the point is
		// not used.
		hasBody_ = true;
	}
	
	public override void reset()
	{
		if (sprite_ != null)
			sprite_.setFlipX(flipX_);
		
		// Restores the values that flip mirrors, so a sequence of flips can be undone.
		currentRotation_ = rotation_p;
		currentMountShift_ = mountShift_;
	}
	
	public override void flip(CGPoint center, CGPoint axis)
	{
		if (sprite_ != null) {
			sprite_.setFlipX(!sprite_.flipX);
			
			// Converts the sprite position to physics units before mirroring it across the axis
			// through center.
			b2Vec2 pos = new b2Vec2(sprite_.position().x / 10, sprite_.position().y / 10);
			
			b2Vec2 newPos = Box2DUtils.mirrorPoint(pos, Entity.ccpTob2Vector(axis), Entity.ccpTob2Vector(center));
			
			// mirror rotation
			float oldAngle = @global.CC_DEGREES_TO_RADIANS(sprite_.rotation());
			float axisAngle = Box2DUtils.getAngleFromVector(Entity.ccpTob2Vector(axis)) + (float) Math.PI / 2;
			
			float angleDiff = oldAngle - axisAngle;
			// Reflects the angle about the axis: newAngle = 2·axisAngle − oldAngle.
			float newAngle = oldAngle - angleDiff * 2;
			
			// Keeps the angle within one turn; fmodf keeps the sign, so the result lies between
			// −2π and 2π.
			newAngle = StdC.fmodf(newAngle, (float) Math.PI * 2);
			
			newPos *= 10;
			sprite_.setPosition(Entity.b2VectorToccp(newPos));
			sprite_.setRotation(@global.CC_RADIANS_TO_DEGREES(newAngle));
		}
		
		// Mounted sprites also mirror their mount shift across the vertical line through the
		// origin, which negates x, so the next setPose places them mirrored.
		if (hasBody_) {
			// current mount shift
			axis.x = 0;
			axis.y = 1;
			currentMountShift_ = Entity.b2VectorToccp(Box2DUtils.mirrorPoint(Entity.ccpTob2Vector(
				currentMountShift_), Entity.ccpTob2Vector(axis), new b2Vec2(0, 0)));
			
			// mirror rotation
			float axisAngle = Box2DUtils.getAngleFromVector(Entity.ccpTob2Vector(axis)) + (float) Math.PI / 2;
			
			float angleDiff = currentRotation_ - axisAngle;
			currentRotation_ -= angleDiff * 2;
		}
	}

	public void setSpriteSheet(bool spriteSheet)
	{
		spriteSheet_ = spriteSheet;
	}

	public override void setRotation(float rotation)
	{
		rotation_p = rotation;
		// The working rotation is reset too, which discards any mirrored value from flip.
		currentRotation_ = rotation_p;
		
		if (sprite_ != null)
			sprite_.setRotation(-rotation);

		// Checks hasGhost_ rather than ghostSprite_, relying on setHasGhost to keep the two in
		// step.
		if (hasGhost_)
			ghostSprite_.setRotation(-rotation_p);
	}

	public override void setPosition(CGPoint position)
	{
		position_p = position;

		// The ghost takes the unscaled physics position, while the sprite takes 10 times that.
		if (sprite_ != null)
			sprite_.setPosition(NSObject.ccpMult(position_p, 10));
		
		if (ghostSprite_ != null)
			ghostSprite_.setPosition(position_p);
	}

	public override void setScale(float scale)
	{
		scale_p = scale;
		
		float sc = 1;
		
		if (Device.isRetinaEnabled())
			sc = 2;
		
		// Aspect ratio stretches x and shrinks y by the same factor, so an aspect of 2 at scale 1
		// gives 2 by 0.5.
		if (sprite_ != null)
			sprite_.setScaleX(scale_p * sc * aspectRatio_);
		
		if (sprite_ != null)
			sprite_.setScaleY(scale_p * sc / aspectRatio_);
		
		if (ghostSprite_ != null)
			ghostSprite_.setScale(scale_p);
		
		updateBoundaries();
	}

	public void setAnchorX(float anchorX)
	{
		anchorX_ = anchorX;

		if (sprite_ != null)
			sprite_.setAnchorPoint(new CGPoint(anchorX_, anchorY_));
		
		updateBoundaries();
		updateSpriteProperties();
	}

	public void setAnchorY(float anchorY)
	{
		anchorY_ = anchorY;
		
		if (sprite_ != null)
			sprite_.setAnchorPoint(new CGPoint(anchorX_, anchorY_));
		
		updateBoundaries();
		updateSpriteProperties();
	}

	public void setColor(ccColor3B color)
	{
		color_ = color;
		
		updateSpriteProperties();
	}

	public void setOpacity(float opacity)
	{
		opacity_ = opacity;
		updateSpriteProperties();
	}

	public void setRepeatCount(float repeatCount)
	{
		// The float is truncated, so 2.7 gives 2 copies.
		repeatCount_ = (int) repeatCount;
		
		if (loaded_) {
			updateTexture();
			updateSpriteProperties();
		}
	}

	public void setHasGhost(bool hasGhost)
	{
		hasGhost_ = hasGhost;
		
		if (hasGhost_) {
			// The ghost copies the current texture and pose once, at creation; it is built and
			// loaded at once, and later changes reach it only through the setters that forward to
			// it.
			if (ghostSprite_ == null) {
				ghostSprite_ = SpriteGhost.node();
				ghostSprite_.setTextureFile(textureFile_);
				ghostSprite_.setSpriteSheet(spriteSheet_);
				ghostSprite_.setFrame(frame_);
				ghostSprite_.setAnchorX(anchorX_);
				ghostSprite_.setAnchorY(anchorY_);
				ghostSprite_.setPosition(position_p);
				ghostSprite_.setRotation(rotation_p);
				ghostSprite_.setScale(scale_p);
				ghostSprite_.setFlipImageX(flipX_);
				ghostSprite_.setFlipImageY(flipY_);
				ghostSprite_.updateTexture();
				ghostSprite_.loadEntity();
			}
		} else if (ghostSprite_ != null) {
			// Disabling the ghost detaches and cleans up its node, then forgets it.
			ghostSprite_.removeFromParentAndCleanup(true);
			ghostSprite_ = null;
		}
	}
	
	public void setTextParams(ccTexParams texParams)
	{
		texParams_ = texParams;
		
		// Applies only to the current texture; the parameters are kept in texParams_.
		if (sprite_ != null)
			CocosExtensions.setTexParameters(sprite_.texture(), ref texParams_);
	}

	public void setWidth(float width)
	{
		CGRect t = sprite_.textureRect();
		
		// The width is given in screen pixels, so on retina it is halved to match the doubled
		// sprite scale; sprite_ must already exist.
		if (Device.isRetinaEnabled())
			t.size.width = width / 2;
		else
			t.size.width = width;
		
		sprite_.setTextureRect(t);
		
		updateBoundaries();
	}
	
	public void setAspectRatio(float aspectRatio)
	{
		aspectRatio_ = aspectRatio;
		
		if (loaded_) {
			updateTexture();
			updateBoundaries();
		}
	}
	
	public void updateZ(int z)
	{
		// Needs a parent node. The draw order changes there, and z_ keeps the value.
		this.parent().reorderChild(this, z);
		z_ = z;
	}
	
	public void setTrimX(float trimX)
	{
		trimX_ = trimX;
		
		if (loaded_) {
			updateTexture();
			updateBoundaries();
		}
	}

	public void setTrimY(float trimY)
	{
		trimY_ = trimY;
		
		if (loaded_) {
			updateTexture();
			updateBoundaries();
		}
	}

	public void setTrimHeight(float trimHeight)
	{
		trimHeight_ = trimHeight;
		
		if (loaded_) {
			updateTexture();
			updateBoundaries();
		}
	}

	public void setTrimWidth(float trimWidth)
	{
		trimWidth_ = trimWidth;
		
		if (loaded_) {
			updateTexture();
			updateBoundaries();
		}
	}
	
	// clone
	public Sprite clone()
	{
		// Copies the editable properties through the setters, including file and frame names,
		// which are copied as new strings.
		Sprite s = Sprite.node();
		
		if (TextureFile != null)
			s.setTextureFile(NSString.stringWithString(TextureFile));
		
		if (TermFile != null)
			s.setTermFile(NSString.stringWithString(TermFile));

		s.setPosition(this.Position);
		s.setRotation(this.Rotation);
		s.setScale(this.Scale);
		
		s.setAnchorX(this.AnchorX);
		s.setAnchorY(this.AnchorY);
		
		s.setTrimX(this.TrimX);
		s.setTrimY(this.TrimY);
		s.setTrimWidth(this.TrimWidth);
		s.setTrimHeight(TrimHeight);
		
		s.setFlipImageX(this.FlipImageX);
		s.setFlipImageY(this.FlipImageY);
		
		s.setOpacity(this.Opacity);
		
		s.setSpriteSheet(this.SpriteSheet);
		
		if (this.Sheet != null)
			s.setSheet(NSString.stringWithString(this.Sheet));
		
		if (this.Frame != null)
			s.setFrame(NSString.stringWithString(this.Frame));
		
		if (TermFrame != null)
			s.setTermFrame(NSString.stringWithString(TermFrame));
		
		s.setFeelBeat(FeelBeat);
		
		s.setForegroundSprite(ForegroundSprite);
		
		s.setColor(Color);
		
		s.setRepeatCount(RepeatCount);
		
		s.setAspectRatio(AspectRatio);
		
		// Loading comes last so that updateTexture builds the sprite, copies and caps from the
		// copied values.
		s.loadEntity();
		
		return s;
	}

	public override object copyWithZone(NSZone zone)
	{
		// Returns the same instance, not a new copy; clone is the method that builds a separate
		// Sprite.
		return this;
	}

	public void setFeelBeat(bool feelBeat)
	{
		feelBeat_ = feelBeat;
		
		// Applies only to the sprite that exists now; a sprite rebuilt later by updateTexture does
		// not get this blend setting from here.
		if (feelBeat_ && sprite_ != null)
			sprite_.setBlendFunc(new ccBlendFunc(0, 0));
		
		if (feelBeat_ && sprite_ != null)
			sprite_.setOpacityModifyRGB(true);
	}

	public static Sprite node()
	{
		return (Sprite) new Sprite().init();
	}
}
