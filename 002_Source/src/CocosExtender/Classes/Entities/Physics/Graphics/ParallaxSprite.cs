/*
 * Draws one texture or sprite-sheet frame as a parallax layer. Each update moves the sprite
 * against the camera eye, with the eye's x and y scaled by separate speed factors, so the image
 * scrolls at its own rate; it also scales the shared layer by a damped camera zoom. init fills
 * defaults and the setters only store values, so loadEntity has to rebuild the layer and sprite
 * before those values show. update places the main sprite and then calls updateRepeatedSprites,
 * which, when x-repeat is on, tiles copies across the visible width and hides the main sprite.
 * Background mode instead stretches the sprite to screen width, anchored at bottom center, and can
 * crop its top against another ParallaxSprite. Sprites live in a layer found by tag on the root
 * game layer (101 plain, 102 batch node of the sheet), so all instances in one mode share it.
 */
using System;

public class ParallaxSprite : Entity
{
    //! <summary>The generated sprite.</summary>
    protected CCSprite sprite_;
    //! <summary>The game layer where everything is rendered into.</summary>
    protected CCLayer rootLayer_;
    //! <summary>How big were the originally loaded sprites</summary>
    protected float scaleFactor_;

    //! <summary>Origin of the sprite.</summary>
    protected CGPoint position_p;
    //! <summary>Rotation value.</summary>
    protected float rotation_p;
    //! <summary>Scale value.</summary>
    protected float scale_p;
    //! <summary>Texture to be loaded.</summary>
    protected string textureFile_;
    //! <summary>Aspect ratio of the texture</summary>
    protected float aspectRatio_;
    //! <summary>Are the textures repeat_xed on X-axis?</summary>
    protected float xRepeatVal_;
    /// <summary>
    /// When true, update hides the main sprite and updateRepeatedSprites tiles copies along x
    /// instead, spaced by xRepeatVal_ (256 after init).
    /// </summary>
    protected bool xRepeat_;
    //! <summary>Relative movement.</summary>
    protected float xSpeed_;
    /// <summary>
    /// Factor on the camera eye's y in cameraCenter; as with xSpeed_, 1 offsets the sprite by the
    /// full eye movement and 0 keeps its screen position independent of the camera.
    /// </summary>
    protected float ySpeed_;
    //! <summary>Is the background?</summary>
    protected bool background_;
    //! <summary>Alternate flip_x?</summary>
    protected bool alternateFlipX_;
    //! <summary>Is the SpriteSheet loaded?</summary>
    protected bool spriteSheet_;
    //! <summary>Is the SpriteSheet already loaded?</summary>
    protected bool isSpriteSheetLoaded_;
    //! <summary>Which SpriteSheet to use.</summary>
    protected string sheet_;
    //! <summary>The layer which contains all the sprites.</summary>
    protected CCNode parallaxLayer_;
    //! <summary>Which sprite in the SpriteSheet shall be used.</summary>
    protected string frame_;
    //! <summary>Contains all the sprites which are repeat_xed.</summary>
    protected NSMutableArray spriteList_;
    //! <summary>Do we render this object.</summary>
    protected bool drawLayer_;

    //! <summary>How many times the sprite must be repeat_xed.</summary>
    protected int repeatTimes_;

    /// <summary>
    /// Texture rect captured in reloadSprite, in background mode only, before any cropping; update
    /// crops from it or restores it.
    /// </summary>
    protected CGRect originalRect_;
    /// <summary>
    /// Whether that rect is stored rotated in its sheet; passed back on every setTextureRect.
    /// </summary>
    protected bool isRotated_;
    /// <summary>
    /// In background mode, crops the top of the texture on each update using offsetNode_, which
    /// must then be non-null.
    /// </summary>
    protected bool optimizeY_;
    protected float optimSpeed_;
    /// <summary>
    /// Extra height in texture points added to the computed crop in update.
    /// </summary>
    protected float optimStart_;

    protected CGPoint leftSprite_;
    /// <summary>
    /// Zoom from the last update; init, reloadSprite and reset put it back to float.MaxValue.
    /// </summary>
    protected float prevZoom_;
    protected float deltaCut_;
    /// <summary>
    /// ParallaxSprite whose sprite height on screen decides the crop when optimizeY_ is on.
    /// </summary>
    protected ParallaxSprite offsetNode_;

    /// <summary>
    /// Returns the stored position in entity units; update places the sprite at ten times this
    /// value.
    /// </summary>
    public override CGPoint position() {
        return position_p;
    }
    /// <summary>
    /// setRotation discards its argument and nothing here assigns rotation_p, so this returns its
    /// default 0.
    /// </summary>
    public override float rotation() {
        return rotation_p;
    }
    public override float scale() {
        return scale_p;
    }
    //Texture to be loaded.

    public string TextureFile {
        // The property pairs below only forward to the accessor methods; setters store values
        // without rebuilding sprites, so loadEntity or reloadSprite must run before a change
        // shows.
        get { return textureFile(); }
        set { setTextureFile(value); }
    }

    public string textureFile() {
        return textureFile_;
    }
    ///<summary>Is the SpriteSheet loaded?</summary>

    public bool SpriteSheet {
        get { return spriteSheet(); }
        set { setSpriteSheet(value); }
    }

    public bool spriteSheet() {
        return spriteSheet_;
    }
    ///<summary>Which sprite in the SpriteSheet shall be used.</summary>

    public string Frame {
        get { return frame(); }
        set { setFrame(value); }
    }

    public string frame() {
        return frame_;
    }
    ///<summary>Which SpriteSheet to use.</summary>

    public string Sheet {
        get { return sheet(); }
        set { setSheet(value); }
    }

    public string sheet() {
        return sheet_;
    }
    //Are the textures repeat_xed on X-axis?
    public bool XRepeat {
        get { return xRepeat(); }
        set { setXRepeat(value); }
    }

    public bool xRepeat() {
        return xRepeat_;
    }
    //How often?

    public float XRepeatVal {
        get { return xRepeatVal(); }
        set { setXRepeatVal(value); }
    }

    public float xRepeatVal() {
        return xRepeatVal_;
    }
    //Relative movement.

    public float XSpeed {
        get { return xSpeed(); }
        set { setXSpeed(value); }
    }

    public float xSpeed() {
        return xSpeed_;
    }

    public float YSpeed {
        get { return ySpeed(); }
        set { setYSpeed(value); }
    }

    public float ySpeed() {
        return ySpeed_;
    }
    //Is the background?

    public bool Background {
        get { return background(); }
        set { setBackground(value); }
    }

    public bool background() {
        return background_;
    }
    //Alternate flip_x?

    public bool AlternateFlipX {
        get { return alternateFlipX(); }
        set { setAlternateFlipX(value); }
    }

    public bool alternateFlipX() {
        return alternateFlipX_;
    }

    public void setAlternateFlipX(bool alternateFlipX) {
        alternateFlipX_ = alternateFlipX;
    }

    //! <summary>The generated sprite.</summary>

    public CCSprite Sprite {
        // Null after removeAllSprites until reloadSprite creates a new sprite.
        get { return sprite(); }
    }

    public CCSprite sprite() {
        return sprite_;
    }
    //! <summary>Is parallax optimized in Y-axis.</summary>

    public bool OptimizeY {
        get { return optimizeY(); }
        set { setOptimizeY(value); }
    }

    public bool optimizeY() {
        return optimizeY_;
    }

    public void setOptimizeY(bool optimizeY) {
        optimizeY_ = optimizeY;
    }
    //! <summary>The speed of the optimization in Y-axis.</summary>

    public float OptimSpeed {
        get { return optimSpeed(); }
        set { setOptimSpeed(value); }
    }

    public float optimSpeed() {
        return optimSpeed_;
    }

    public void setOptimSpeed(float optimSpeed) {
        optimSpeed_ = optimSpeed;
    }
    //! <summary>When optimization in Y-axis starts.</summary>

    public float OptimStart {
        get { return optimStart(); }
        set { setOptimStart(value); }
    }

    public float optimStart() {
        return optimStart_;
    }

    public void setOptimStart(float optimStart) {
        optimStart_ = optimStart;
    }

    public ParallaxSprite OffsetNode {
        get { return offsetNode(); }
        set { setOffsetNode(value); }
    }

    public ParallaxSprite offsetNode() {
        return offsetNode_;
    }

    public void setOffsetNode(ParallaxSprite offsetNode) {
        offsetNode_ = offsetNode;
    }

    //! <summary>Get the camera center multiplied by speed.</summary>
    //! <param name="speed">float - speed to multiply the camera position with.</summary>
    //! <return>CGPoint - the multiplied camera point.</summary>
    public CGPoint cameraCenterWithSpeed(float speed) {
        // Reads the game scene camera's eye x and y, ignores z, and scales both by one factor: eye
        // (100, 40) with speed 0.5 gives (50, 20).
        CCCamera cam = ((CCNode)@global.MANAGER.gameScene()).camera();
        float cX, cY, cZ;
        cam.eyeX(out cX, out cY, out cZ);
        return new CGPoint(cX * speed, cY * speed);
    }

    public CGPoint cameraCenter() {
        CCCamera cam = ((CCNode)@global.MANAGER.gameScene()).camera();
        float cX, cY, cZ;
        cam.eyeX(out cX, out cY, out cZ);
        // Same as cameraCenterWithSpeed but with one factor per axis: eye (100, 40), xSpeed_ 0.5
        // and ySpeed_ 0 give (50, 0). With both speeds zeroed by setBackground this is always (0,
        // 0).
        return new CGPoint(cX * xSpeed_, cY * ySpeed_);
    }

    public float cameraZoom() {
        // Removes the content scale factor from the scene scale, then keeps only 60% of it above a
        // floor of 0.4. Scene scale 2 with factor 2 gives d 1 and zoom 1.0; scene scale 1 gives d
        // 0.5 and zoom 0.7, so the layer zooms less than the scene.
        float d = ((CCNode)@global.MANAGER.gameScene()).scale() / scaleFactor_;
        float d2 = 0.4f + 0.6f * d;
        return d2;
    }

    public override object init() {
        // Assigned before and again after base.init, so -10 holds whatever base.init does with z_.
        z_ = -10;
        if (base.init() != null) {
            objtag_ = 50;
            z_ = -10;
            aspectRatio_ = 1;
            drawLayer_ = true;

            // Used as a multiplier on sprite scale and as a divisor in cameraZoom.
            scaleFactor_ = CCDirector.sharedDirector().contentScaleFactor();

            textureFile_ = "";
            sprite_ = null;
            scale_p = 1;
            xRepeat_ = false;
            xRepeatVal_ = 256;
            xSpeed_ = 1.0f;
            ySpeed_ = 1.0f;

            alternateFlipX_ = false;
            spriteSheet_ = false;
            sheet_ = frame_ = "";
            rootLayer_ = @global.MANAGER.rootGameLayer();

            parallaxLayer_ = null;
            // spriteSheet_ is still false here, so this always binds layer 101; loadEntity calls
            // it again once sheet settings are set.
            createParallaxLayer();

            spriteList_ = new NSMutableArray().init();

            optimizeY_ = false;
            optimSpeed_ = 1.0f;
            optimStart_ = 0;

            deltaCut_ = 0;
            prevZoom_ = float.MaxValue;
        }
        return (this);
    }

    //! <summary>Updates the sprites which are repeated in the x-axis.</summary>
    public void updateRepeatedSprites() {
        // Called from every update; sprite_ must exist because its texture width is read below.
        if (!xRepeat_) {
            return;
        }

        CGSize textureSize;
        textureSize = sprite_.textureRect().size;

        CGSize winSize;
        winSize = @global.MANAGER.getScreenSize();

        ////////////////////////
        CGPoint cameraCenter = this.cameraCenter();
        float zoom = this.cameraZoom();

        // Visible area in layer units; the layer is scaled by zoom, so a 1024-wide screen at zoom
        // 0.5 spans 2048.
        CGPoint cameraLimits = new CGPoint(winSize.width / zoom, winSize.height / zoom);

        // Enough copies to span the view: width 1024 with spacing 256 gives 4 + 1 = 5.
        repeatTimes_ = (int)(cameraLimits.x / xRepeatVal_) + 1;

        float screenRightBound = cameraLimits.x / 2;
        float screenLeftBound = (cameraCenter.x - screenRightBound);

        // Snaps the left bound onto the grid of copies that starts at position_p.x*10. fmod keeps
        // the sign of its first argument: for a bound right of that origin the result is a grid
        // point at or left of the bound, and the next step moves it one spacing right; for a bound
        // left of the origin it is already the first point to its right. Bound 300, origin 50,
        // spacing 256: fmod gives 250, currX 50, then 306.
        float currX = (float)(screenLeftBound - StdC.fmod(screenLeftBound - position_p.x * 10, xRepeatVal_));
        if (screenLeftBound >= position_p.x * 10)
            currX += xRepeatVal_;

        // If the copy one step further left still reaches past the left bound, start there and add
        // a copy. Continuing with a 256-wide texture at scale 1: 306 - 256 + 256 = 306 > 300, so
        // currX goes back to 50 and six copies are drawn.
        if (currX - xRepeatVal_ + textureSize.width * scale_p * scaleFactor_ > screenLeftBound) {
            currX -= xRepeatVal_;
            repeatTimes_++;
        }

        bool flipX = false;

        if (alternateFlipX_) {
            // Parity of the grid index picks the flip. The int cast truncates toward zero, so
            // currX -100 and 100 both give index 0; inverting for negative currX keeps the pattern
            // alternating: -600, -300, -100, 100 give false, true, false, true.
            flipX = (((int)(currX / xRepeatVal_)) % 2 == 0) ? true : false;
            if (currX < 0)
                flipX = !flipX;
        }

        CCSprite repeatedSprite;
        int count = spriteList_.count();

        // Grows or shrinks the pool to exactly repeatTimes_ copies; extras are taken from the
        // front and removed from the layer, and new copies are anchored bottom-left like the main
        // sprite.
        if (count < repeatTimes_) {
            for (int i = 0; i < (repeatTimes_ - count); i++) {
                repeatedSprite = this.createSprite();
                repeatedSprite.setAnchorPoint(new CGPoint(0, 0));

                spriteList_.addObject(repeatedSprite);
                parallaxLayer_.addChild(repeatedSprite, z_);
            }
        }
        else if (count > repeatTimes_) {
            for (int i = 0; i < (count - repeatTimes_); i++) {
                CCSprite tempSprite = (CCSprite)spriteList_.objectAtIndex(0);
                spriteList_.removeObject(tempSprite);
                tempSprite.removeFromParentAndCleanup(true);
            }
        }

        CGPoint c1 = this.cameraCenter();
        CGPoint camFix;
        // The batch-node layer is placed at screen center when it is created and the plain layer
        // is not, so only the plain case adds half the screen size.
        if (isSpriteSheetLoaded_)
            camFix = new CGPoint(-c1.x, -c1.y);
        else camFix = new CGPoint(winSize.width / 2 - c1.x, winSize.height / 2 - c1.y);

        for (int i = 0; i < repeatTimes_; i++) {
            repeatedSprite = (CCSprite)spriteList_.objectAtIndex(i);
            // Copy i sits i spacings right of currX; y is position_p.y*10, the same factor used
            // for the main sprite.
            repeatedSprite.setPosition(new CGPoint(currX + xRepeatVal_ * i + camFix.x, position_p.y * 10 + camFix.y));
            repeatedSprite.setScale(scale_p * scaleFactor_);

            if (alternateFlipX_) {
                repeatedSprite.setFlipX(flipX);
                flipX = !flipX;
            }
            // Tints with the shared global color, each component multiplied by 255 and cast to
            // byte.
            repeatedSprite.setColor(
                new ccColor3B((byte)(255 * @global.globalColor_.r), (byte)(255 * @global.globalColor_.g), (byte)(255 * @global.globalColor_.b))
                );
        }
    }

    public void createParallaxLayer() {
        // Sheet mode needs a non-empty sheet_, otherwise the plain layer is used. Each branch
        // first drops the other mode's layer if it has no children left, then finds its own layer
        // by tag or creates it.
        if (spriteSheet_ && !NSString.isEqualToString(sheet_, "")) {
            isSpriteSheetLoaded_ = true;
            parallaxLayer_ = rootLayer_.getChildByTag(101);

            if (parallaxLayer_ != null) {
                int count = (parallaxLayer_.children() == null) ? 0 : parallaxLayer_.children().count();
                if (count == 0) {
                    parallaxLayer_.removeFromParentAndCleanup(true);
                    @global.CCLOG("ParallaxNode layer deleted");
                }
            }

            parallaxLayer_ = rootLayer_.getChildByTag(102);

            if (parallaxLayer_ == null) {
                parallaxLayer_ = CCLayer.node(); ;
                String sheet = NSString.stringByAppendingString(sheet_, ".png");
                sheet = Device.getFullFilePath(sheet);
                // A cocos2d batch node only draws children that use its own texture, so frame_
                // should name a frame from this same sheet.
                parallaxLayer_ = CCSpriteBatchNode.batchNodeWithFile(sheet);

                parallaxLayer_.setTag(102);

                // Added to the root game layer beside the game scene rather than inside it, so the
                // scene camera does not move it and sprites are offset by hand in update.
                rootLayer_.addChild(parallaxLayer_, -10);

                CGSize winSize = @global.MANAGER.getScreenSize();
                parallaxLayer_.setPosition(new CGPoint(winSize.width / 2, winSize.height / 2));
            }
        }
        else {
            isSpriteSheetLoaded_ = false;
            parallaxLayer_ = rootLayer_.getChildByTag(102);

            if (parallaxLayer_ != null) {
                int count = parallaxLayer_.children().count();
                if (count == 0) {
                    parallaxLayer_.removeFromParentAndCleanup(true);
                    @global.CCLOG("Spritesheet layer deleted");
                }
            }

            parallaxLayer_ = rootLayer_.getChildByTag(101);
            if (parallaxLayer_ == null) {
                parallaxLayer_ = CCLayer.node(); ;
                parallaxLayer_.setTag(101);
                rootLayer_.addChild(parallaxLayer_, -10);
            }
        }
    }

    public CCSprite createSprite() {
        CCSprite newSprite;

        // Sheet mode looks the frame up by name, otherwise textureFile_ is loaded through the
        // device path; an empty name in either mode falls back to notexture.png.
        if (spriteSheet_) {
            if (NSString.isEqualToString(frame_, "")) {
                newSprite = CCSprite.spriteWithFile("notexture.png");
            }
            else {
                newSprite = CCSprite.spriteWithSpriteFrameName(frame_);
            }
        }
        else {
            if (NSString.isEqualToString(textureFile_, "")) {
                newSprite = CCSprite.spriteWithFile("notexture.png");
            }
            else {
                newSprite = CCSprite.spriteWithFile(Device.getFullFilePath(textureFile_));
            }
        }
        return newSprite;
    }

    //! <summary>Deletes all sprites from repeat list, but create them again.</summary>
    public void reloadRepeatedSprites() {
        // Counted before removeAllSprites empties the list, so the same number of copies is
        // rebuilt from the current texture settings.
        int count = spriteList_.count();

        removeAllSprites();

        for (int i = 0; i < count; i++) {
            CCSprite repeatedSprite = createSprite();
            repeatedSprite.setAnchorPoint(new CGPoint(0, 0));

            spriteList_.addObject(repeatedSprite);
            parallaxLayer_.addChild(repeatedSprite, z_);
        }
        // Also recreates the main sprite and runs update, which repositions the new copies.
        reloadSprite();
    }

    public override void update(float dt) {
        CGSize winSize;
        winSize = @global.MANAGER.getScreenSize();

        CGPoint c = this.cameraCenter();
        float zoom = this.cameraZoom();

        CGPoint camFix;
        // Same screen-center correction as in updateRepeatedSprites.
        if (isSpriteSheetLoaded_)
            camFix = new CGPoint(-c.x, -c.y);
        else camFix = new CGPoint(winSize.width / 2 - c.x, winSize.height / 2 - c.y);

        if (background_) {
            // Horizontal stretch that makes the texture fill the screen width: screen 1024 and
            // texture 512 give 2.
            float zoomY = winSize.width / originalRect_.size.width;
            float deltaCut = 0;
            if (optimizeY_) {
                CGRect rect = sprite_.textureRect();

                // A null sprite on the offset node leaves deltaCut at 0, so the full rect height
                // is kept.
                if (offsetNode_.Sprite != null) {
                    float offsetY = offsetNode_.Sprite.Position.y * zoom + originalRect_.size.height * (zoomY - 1) * zoom;

                    deltaCut = offsetY + optimStart_;

                    // Turns the offset sprite's y plus half its height into a fraction of screen
                    // height, then back into pixels and texture points. With screen height 768,
                    // offset y 100, height 200, zoom 1, texture height 512 and zoomY 2: (200 +
                    // 384) / 768 gives diffY 584, and deltaCut becomes 512 / 2 * 584 / 512 = 292
                    // plus optimStart_.
                    float offsetNormPx = ((offsetNode_.Sprite.Position.y + offsetNode_.Sprite.TextureRect.size.height / 2) * zoom + winSize.height / 2) / winSize.height;
                    float diffY = winSize.height * offsetNormPx;

                    float diffSprite = diffY / originalRect_.size.height;

                    deltaCut = originalRect_.size.height / zoomY * diffSprite + optimStart_;
                }


                // Shrinks the rect height by the cut; for a frame stored rotated in its sheet, the
                // origin x moves by the cut as well.
                if (isRotated_) {
                    rect.size.height = originalRect_.size.height - deltaCut;
                    rect.origin.x = originalRect_.origin.x + deltaCut;
                }
                else {
                    rect.size.height = originalRect_.size.height - deltaCut;
                }
                sprite_.setTextureRect(rect, isRotated_, originalRect_.size);

            }
            else {
                // Restores the full rect, so turning optimizeY_ off undoes an earlier crop.
                sprite_.setTextureRect(originalRect_, isRotated_, originalRect_.size);
            }
            // Bottom-anchored y that divides by zoom to undo the layer scale; the next two steps
            // shift up by half the cut and down by the extra height the stretch adds, which is
            // texture height minus half the cut, times zoomY - 1.
            CGPoint p = new CGPoint(0, -(originalRect_.size.height - winSize.height / 2) / zoom);

            p.y += (deltaCut / 2) / zoom;

            p.y -= ((originalRect_.size.height - (deltaCut / 2)) * zoomY - (originalRect_.size.height - (deltaCut / 2))) / zoom;

            sprite_.setPosition(NSObject.ccpAdd(camFix, p));
            // 1/zoom cancels the layer scale set below, so the background ends up stretched by
            // zoomY and scale_p only, whatever the camera zoom.
            sprite_.setScale((1 / zoom) * zoomY * scale_p);
        }
        else {
            // Entity position times 10 plus the camera correction, so a speed of 1 moves the
            // sprite fully against the camera eye.
            sprite_.setPosition(NSObject.ccpAdd(NSObject.ccpMult(position_p, 10), camFix));
            sprite_.setScale(scale_p * scaleFactor_);
        }

        // With repeat on only the copies show; otherwise the main sprite follows the shared
        // layer's visibility.
        sprite_.setVisible(!xRepeat_ && parallaxLayer_.visible());

        sprite_.setColor(
            new ccColor3B((byte)(255 * @global.globalColor_.r), (byte)(255 * @global.globalColor_.g), (byte)(255 * @global.globalColor_.b))
            );

        // Every instance in a shared layer sets the same value here, since cameraZoom depends only
        // on the scene scale and scaleFactor_.
        parallaxLayer_.setScale(cameraZoom());

        updateRepeatedSprites();
        prevZoom_ = zoom;
    }

    //! <summary>Reloads the current sprite (when a new sprite is set).</summary>
    public void reloadSprite() {
        // Needs parallaxLayer_ already bound, which init and loadEntity ensure.
        if (sprite_ != null)
            sprite_.removeFromParentAndCleanup(true);
        sprite_ = this.createSprite();

        if (background_) {
            // Captured from the fresh, uncropped sprite so update can crop from it or restore it.
            originalRect_ = sprite_.textureRect();
            isRotated_ = sprite_.TextureRectRotated;
            sprite_.setAnchorPoint(new CGPoint(0.5f, 0));
            parallaxLayer_.addChild(sprite_, z_);
        }
        else {
            sprite_.setAnchorPoint(new CGPoint(0, 0));
            parallaxLayer_.addChild(sprite_, z_);
        }
        prevZoom_ = float.MaxValue;
        // Runs one update at once so the new sprite is placed before the next frame.
        this.update(0);
    }
    //! <summary>Removes from all sprites from the repeat list.</summary>
    public void removeAllSprites() {
        // Detaches every copy and the main sprite; sprite_ is null afterwards, so reloadSprite has
        // to run before update is called again.
        for (int i = spriteList_.count(), i2 = 0; i2 < i; i2++) {
            CCSprite spriteOb = (CCSprite)spriteList_.objectAtIndex(i2);
            spriteOb.removeFromParentAndCleanup(true);
        }
        spriteList_.removeAllObjects();

        if (sprite_ != null) {
            sprite_.removeFromParentAndCleanup(true);
        }
        sprite_ = null;
    }

    public override bool loadEntity() {
        // Rebinds the layer first, because sheet settings made after init decide which layer the
        // new sprite joins.
        createParallaxLayer();
        reloadSprite();

        return (base.loadEntity());
    }
    public override void unloadEntity() {
        removeAllSprites();
        base.unloadEntity();
    }

    public void setFrame(string frame) {
        frame_ = frame;

    }
    public void setTextureFile(string textureFile) {
        textureFile_ = textureFile;

    }
    public void setSpriteSheet(bool spriteSheet) {
        spriteSheet_ = spriteSheet;

    }
    public void setSheet(string sheet) {
        sheet_ = sheet;

    }
    /// <summary>
    /// Stored in entity units only; the sprite moves on the next update, to ten times this value.
    /// </summary>
    public override void setPosition(CGPoint position) {
        position_p = position;
    }
    public override void setRotation(float rotation) {
    }
    public override void setScale(float scale) {
        scale_p = scale;
    }

    public void setXRepeat(bool xRepeat) {
        xRepeat_ = xRepeat;

    }
    public void setXRepeatVal(float xRepeatVal) {
        xRepeatVal_ = xRepeatVal;

    }
    public void setXSpeed(float xSpeed) {
        xSpeed_ = xSpeed;
    }
    public void setYSpeed(float ySpeed) {
        ySpeed_ = ySpeed;
    }

    /// <summary>
    /// Clears all sprites and reports true whatever forced is.
    /// </summary>
    public override bool deleteFromWorld(bool forced) {
        removeAllSprites();
        return (true);
    }

    public override void setVisible(bool visible) {
        drawLayer_ = visible;
        // The layer is shared, so this hides every sprite in it; update keeps the main sprite's
        // visibility in step with it.
        parallaxLayer_.setVisible(visible);
    }

    public void setBackground(bool background) {
        //This is a background sprite (they behave differently)
        background_ = background;
        // Zeroing both speeds makes cameraCenter return (0, 0), pinning the background on screen;
        // speeds set after this call override that.
        if (background_) {
            xSpeed_ = 0;
            ySpeed_ = 0;
        }
    }

    public override void reset() {
        // Returns the zoom and cut fields to their init values without touching any sprite.
        prevZoom_ = float.MaxValue;
        deltaCut_ = 0;
    }
}
