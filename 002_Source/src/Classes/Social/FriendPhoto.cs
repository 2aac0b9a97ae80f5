/*
 * A sprite that shows a player's profile picture, using a cached image file when one exists and
 * otherwise showing a placeholder while a download runs. initPhotoForID and
 * updatePhotoForFacebookID build a cache file name and a picture URL from the ID and check the
 * caches directory. They then either load the file or call downloadPhoto, whose DownloadHandler
 * later calls didDowloadDataToPath to swap in the saved image. fixScale brings every real photo to
 * the same display size.
 */
using CocosDenshion;
using CocosSharp;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;
public class FriendPhoto : CCSprite, DownloadHandlerDelegate
{
    protected string            photoName_;
    protected NSURL             url_;
    
    /// <summary>
    /// Builds a photo from an ID alone, so initPhotoForID takes its graph-picture branch.
    /// </summary>
    public static object PhotoForID(string facebookID)
    {
        return (new FriendPhoto()).initPhotoForID(facebookID, null);
    }
    /// <summary>
    /// Scale is 0.51 × 100 / texture height, so every photo ends up about 51 units tall: a
    /// 100-pixel image gets 0.51, a 200-pixel image 0.255. A zero height leaves the scale unchanged
    /// instead of dividing by zero.
    /// </summary>
    public void fixScale()
    {
        float size = this.textureRect().size.height;

        if(size != 0.0f)
            this.setScale((100.0f/(size)) * 0.51f);
    }
    public virtual object initPhotoForID(string facebookID, string googlePlusURL)
    {
        // A null or empty ID shows the placeholder without touching the cache or network, and
        // fixScale is not applied.
        if(facebookID == null || NSString.isEqualToString(facebookID, ""))
        {
            this.initWithFile("nophoto.png");
            return this;
        }
        
        // Without a second URL, the picture comes from the graph endpoint at 100×100 and is cached
        // as "fb<ID>.jpg". With one, it is cached as "gp<ID>.jpg" and fetched from that URL with
        // size 100.
        if(googlePlusURL == null)
        {
            photoName_ = NSString.stringWithFormat("fb%@.jpg", facebookID);
            url_ = NSURL.URLWithString(NSString.stringWithFormat("https://graph.facebook.com/%@/picture?width=%d&height=%d", facebookID,100, 100));
        }
        else
        {
            photoName_ = NSString.stringWithFormat("gp%@.jpg", facebookID);
            url_ = NSURL.URLWithString(NSString.stringWithFormat("%@?sz=%d", googlePlusURL, 100));
        }
        
        var filePath = Device.fileExists(photoName_, NSSearchPathDirectory.NSCachesDirectory);
        
        if(filePath != null)
        {
            this.initWithFile(filePath);
            this.fixScale();
        }
        else
        {
            // The placeholder stays until didDowloadDataToPath replaces its texture.
            this.downloadPhoto(photoName_, url_);
            this.initWithFile("nophoto.png");
        }
        
        return this;
    }
    /// <summary>
    /// Re-targets an existing sprite to another ID by swapping textures instead of re-initialising.
    /// A null ID shows the placeholder, and only the graph-picture path is used.
    /// </summary>
    public void updatePhotoForFacebookID(string facebookID)
    {
        if(facebookID == null)
        {
            this.setTexture(CCTextureCache.sharedTextureCache().addImage("nophoto.png"));
            return;
        }
        
        url_ = NSURL.URLWithString(NSString.stringWithFormat("https://graph.facebook.com/%@/picture?width=%d&height=%d", facebookID, 100, 100));
        photoName_ = NSString.stringWithFormat("fb%@.jpg", facebookID);
        
        var filePath = Device.fileExists(photoName_, NSSearchPathDirectory.NSCachesDirectory);

        if(filePath != null)
        {
            var texture = CCTextureCache.sharedTextureCache().addImage(filePath);
            this.setTexture(texture);
            this.fixScale();
        }
        else
        {
            this.downloadPhoto(photoName_, url_);
            this.setTexture(CCTextureCache.sharedTextureCache().addImage("nophoto.png"));
        }
    }
    public void downloadPhoto(string photoName, NSURL url)
    {
        // Saves into the caches directory under photoName_, the same name the cache lookup checks,
        // so the next request for this ID loads the file directly.
        var savePath = NSString.stringWithFormat("%@/%@", Device.cachesDirectory(), photoName_);
        
        (new DownloadHandler()).initWithURL(url, savePath, this);
    }
    /// <summary>
    /// DownloadHandler callback: loads the saved file through the texture cache and rescales it
    /// like a cached photo.
    /// </summary>
    public void didDowloadDataToPath(string path)
    {
        this.setTexture(CCTextureCache.sharedTextureCache().addImage(path));
        this.fixScale();
    }
    /// <summary>
    /// The failure callbacks leave the placeholder in place; only the no-argument downloadFailed
    /// logs.
    /// </summary>
    public void downloadFailed(int errorCode)
    {
    }
    public void downloadFailed()
    {
        @global.CCLOG("Download Failed :(");
    }
    public void writeFileFailed()
    {
    }
    public void connectionFailed()
    {
    }
}
