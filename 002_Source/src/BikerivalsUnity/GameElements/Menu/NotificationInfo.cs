//----------------------------------------------------------------------
// NotificationInfo
//----------------------------------------------------------------------
public class NotificationInfo : NSObject
{
    /// <summary>
    /// Each capitalized property only forwards to the matching lowercase getter and setter, so both
    /// forms read and write the same backing field.
    /// </summary>
    protected NotificationType notificationType_;
    /// <summary>
    /// The setters store whatever they get, including null, with no check or conversion, and the
    /// getters return it unchanged.
    /// </summary>
    protected string fbid_;
    protected string text_;
    protected string imageName_;

    public NotificationType NotificationType {
        get {
            return notificationType();
        }
        set {
            setNotificationType(value);
        }
    }

    /// <summary>
    /// The plain method pair is the real accessor, and the NotificationType property above calls
    /// into it.
    /// </summary>
    public NotificationType notificationType() {
        return notificationType_;
    }

    public void setNotificationType(NotificationType notificationType) {
        notificationType_ = notificationType;
    }

    public string Fbid {
        get {
            return fbid();
        }
        set {
            setFbid(value);
        }
    }

    public string fbid() {
        return fbid_;
    }

    public void setFbid(string fbid) {
        fbid_ = fbid;
    }

    public string Text {
        get {
            return text();
        }
        set {
            setText(value);
        }
    }

    public string text() {
        return text_;
    }

    public void setText(string text) {
        text_ = text;
    }

    public string ImageName {
        get {
            return imageName();
        }
        set {
            setImageName(value);
        }
    }

    public string imageName() {
        return imageName_;
    }

    public void setImageName(string imageName) {
        imageName_ = imageName;
    }
}
