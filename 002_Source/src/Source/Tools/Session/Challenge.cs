/*
 * Represents one multiplayer challenge against a single opponent and draws it as a tappable row in
 * a cocos2d menu. A challenge is created in one of three ways: as a new random challenge, from a
 * server dictionary through updateChallengeData, or from an archive through initWithCoder. It is
 * written back out through encodeWithCoder or one of two JSON builders. load builds the row's
 * sprites and labels under a parent node and unload removes them. Setters such as setAState,
 * setPoked and setBikeID refresh what is on screen only while loaded_ is set. setState and
 * expireChallenge move the challenge to won or lost, and a move to won also raises the shared win
 * counter.
 */
#define TRACE
using System;

using UnityEngine;

/// <summary>
/// One row per opponent; the class keeps both the match data and the nodes that show it, so most
/// setters have to check whether those nodes exist yet.
/// </summary>
public class Challenge : CCLayer, NSCoding, MultiplayerBarProtocol
{
    protected CCSprite barSprite_;
    protected CCSprite bikeFrame_;
    protected CCSprite friendPhotoFrame_;
    protected CCSprite spriteButton_;

    protected Panel panel_;
    protected XMenu raceButtonMenu_;

    /// <summary>
    /// Set by load and cleared by unload; it keeps both from running twice and tells setAState and
    /// setPoked whether the labels exist.
    /// </summary>
    protected bool loaded_;
    protected bool expired_;
    protected bool gaveUp_;
    protected bool playing_;

    protected bool poked_;
    
    /// <summary>
    /// The first character marks the user type ('f' or 'g') and the rest is the bare id; getName,
    /// getFbid, getPhoto and load all split it this way.
    /// </summary>
    protected string name_;
    protected string puid_;
    protected string json_for_fb_;
    protected string json_for_server_;
    
    /// <summary>
    /// Round 1 together with my turn makes getCurrentStatusMessage report a received challenge
    /// instead of a time gap.
    /// </summary>
    protected int round_;
    protected int index_;
    protected int pack_;
    protected int level_;

    public string _id;
    
    protected MPTurn turn_;
    
    /// <summary>
    /// Race times in seconds; the status message shows PrevTime minus Time, and both JSON builders
    /// write them with two decimals.
    /// </summary>
    protected float time_;
    protected float prevTime_;
    
    /// <summary>
    /// Seconds since 1970; getTimePassed and updateExpirationState measure age from it.
    /// </summary>
    protected double date_;
    
    protected MenuItem menuItemSprite_;
    protected ButtonDelegate delegate_;
    protected XMenu menu_;
    
    protected AsyncState aState_;
    protected MPState state_;
    
    /// <summary>
    /// -1 means no bike is known; load then uses an empty sprite and setBikeID leaves the frame
    /// alone.
    /// </summary>
    protected int bikeID_;
    
    protected CCLabelBMFont raceLabel_;
    protected CCLabelTTF facebookName_;
    protected CCLabelTTF statusMsg_;
    protected CCLabelTTF timePassed_;
    protected FriendPhoto friendPhoto_;
    
    public string Json_for_fb
    {
        get { return json_for_fb(); }
    }

    public string Json_for_server
    {
        get { return json_for_server(); }
    }

	public int Index
	{
		get { return index(); }
        set { setIndex(value); }
	}
    public int index() { return index_; }
    public void setIndex(int index) { index_ = index; }

	public bool Loaded
	{
		get { return loaded(); }
	}
    public bool loaded() { return loaded_; }

	public bool Expired
	{
		get { return expired(); }
	}
    public bool expired() { return expired_; }

	public string Name
	{
		get { return name(); }
        set { setName(value); }
	}
    public string name() { return name_; }
    public void setName(string name) { name_ = name; }

	public string Puid
	{
		get { return puid(); }
        set { setPuid(value); }
	}
    public string puid() { return puid_; }
    public void setPuid(string puid) { puid_ = puid; }

	public double Date
	{
		get { return date(); }
        set { setDate(value); }
	}
    public double date() { return date_; }
    public void setDate(double date) { date_ = date; }

	public float Time
	{
		get { return time(); }
        set { setTime(value); }
	}
    public float time() { return time_; }
    public void setTime(float time) { time_ = time; }
	
	public float PrevTime
	{
		get { return prevTime(); }
        set { setPrevTime(value); }
	}
    public float prevTime() { return prevTime_; }
    public void setPrevTime(float prevTime) { prevTime_ = prevTime; }

	public int Round
	{
		get { return round(); }
        set { setRound(value); }
	}
    public int round() { return round_; }
    public void setRound(int round) { round_ = round; }

	public MenuItem MenuItemSprite
	{
		get { return menuItemSprite(); }
        set { setMenuItemSprite(value); }
	}
    public MenuItem menuItemSprite() { return menuItemSprite_; }
    public void setMenuItemSprite(MenuItem menuItemSprite) { menuItemSprite_ = menuItemSprite; }

	public MPState State
	{
		get { return state(); }
        // Assigning goes through setState, so a change to won has side effects beyond storing the
        // value.
        set { setState(value); }
	}
    public MPState state() { return state_; }

	public MPTurn Turn
	{
		get { return turn(); }
        set { setTurn(value); }
	}
    public MPTurn turn() { return turn_; }
    public void setTurn(MPTurn turn) { turn_ = turn; }

	public AsyncState AState
	{
		get { return aState(); }
        // Assigning goes through setAState, which also rewrites the status and time labels when
        // the row is loaded.
        set { setAState(value); }
	}
    public AsyncState aState() { return aState_; }
    
    public int BikeID
    {
        get { return bikeID(); }
        // Assigning goes through setBikeID, which may swap the frame texture of a loaded row.
        set { setBikeID(value); }
    }
    public int bikeID() { return bikeID_; }

    public int Pack
    {
        get { return pack(); }
        set { setPack(value); }
    }
    public int pack() { return pack_; }
    public void setPack(int pack) { pack_ = pack; }

    public int Level
    {
        get { return level(); }
        set { setLevel(value); }
    }
    public int level() { return level_; }
    public void setLevel(int level) { level_ = level; }

	public bool GaveUp
	{
	    get { return gaveUp(); }
        set { setGaveUp(value); }
	}
    public bool gaveUp() { return gaveUp_; }
    public void setGaveUp(bool gaveUp) { gaveUp_ = gaveUp; }
    
    public bool Poked
    {
        get { return poked(); }
        // Assigning goes through setPoked, which may change the button label.
        set { setPoked(value); }
    }
    public bool poked() { return poked_; }
    
    // Useful allocator
    static public object newChallenge()
    {
        return new Challenge().initWithNewChallenge();
    }

    static public object ChallengeWithDictionary(NSDictionary dict)
    {
        return new Challenge().initWithDictionary(dict);
    }

    public virtual object initWithNewChallenge()
    {
        // Calls base.init directly, so Challenge.init does not run here; Turn is set explicitly a
        // few lines below instead.
        if (base.init() != null)
        {
            // Starting values are Time 999, PrevTime -1, no server id and round 0, until a server
            // reply replaces them.
            Time = 999.0f;
            PrevTime = -1.0f;
            _id = null;
            Round = 0;

            // The generator is reseeded from the clock on every new challenge, so two challenges
            // created within the same clock tick draw the same level and pack.
            StdC.srand(StdC.time(null));
            // rand() % 30 gives 0 to 29, so Level falls in 1 to 30; the next line gives Pack 1 to
            // 3 the same way.
            Level = (int)(StdC.rand() % 30) + 1;
            Pack = (int)(StdC.rand() % 3) + 1;
            
            // A freshly created challenge waits for the opponent, which makes expireChallenge turn
            // it into a win if it times out.
            Turn = MPTurn.MPTURN_WAITING;
            BikeID = -1;
            
            Date = NSDate.date().timeIntervalSince1970();
            
            expired_ = false;
            gaveUp_ = false;
            poked_ = false;
        }
        return this;
    }

    public virtual object initWithCoder(NSCoder coder)
    {
        // Challenge.init sets Turn to my turn, and Turn is never archived, so every decoded
        // challenge comes back as my turn.
        init();

        menuItemSprite_ = null;
        // The keys read here match the ones written by encodeWithCoder.
        _id = (string)coder.decodeObjectForKey("id");

        Puid = (string)coder.decodeObjectForKey("puid");
        Name = (string)coder.decodeObjectForKey("name");
        Time = coder.decodeFloatForKey("time");
        PrevTime = coder.decodeFloatForKey("prevTime");
        Level = (int)coder.decodeIntForKey("level");
        Pack = (int)coder.decodeIntForKey("pack");
        Round = (int)coder.decodeIntForKey("round");
        Date = coder.decodeDoubleForKey("date");
        // Writes the field directly instead of using State, so restoring an archived won challenge
        // does not count the win a second time.
        state_ = (MPState)coder.decodeIntForKey("state");
        // The setter runs while loaded_ is still false, so it only stores the value and touches no
        // labels; BikeID below likewise finds no bikeFrame_ yet.
        AState = (AsyncState)coder.decodeIntForKey("astate");
        BikeID = (int)coder.decodeIntForKey("bid");
        GaveUp = coder.decodeBoolForKey("gaveUp");
        
        // Poked is only assigned when the stored flag is true; otherwise it keeps its default of
        // false.
        if (coder.decodeBoolForKey("poked"))
            Poked = coder.decodeBoolForKey("poked");
        
        // There is no setter for expired_, so it is restored directly.
        expired_ = coder.decodeBoolForKey("expired");

        return this;
    }

    /// <summary>
    /// Archives every persisted field under the keys initWithCoder reads back; Turn, the UI nodes
    /// and the delegate are not stored.
    /// </summary>
    public void encodeWithCoder(NSCoder coder)
    {
        coder.encodeObject(_id, "id");
        coder.encodeObject(Puid, "puid");
        coder.encodeObject(Name, "name");
        coder.encodeFloat(Time, "time");
        coder.encodeFloat(PrevTime, "prevTime");
        coder.encodeInt(Level, "level");
        coder.encodeInt(Pack, "pack");
        coder.encodeInt(Round, "round");
        coder.encodeDouble(Date, "date");
        coder.encodeInt((int)State, "state");
        coder.encodeInt((int)AState, "astate");
        coder.encodeInt(BikeID, "bid");
        coder.encodeBool(Expired, "expired");
        coder.encodeBool(GaveUp, "gaveUp");
        coder.encodeBool(Poked, "poked");
    }

    /// <summary>
    /// init first sets my turn, and the dictionary replaces that only if it contains a turn key.
    /// </summary>
    public virtual object initWithDictionary(NSDictionary dict)
    {
        if (init() != null)
        {
            menuItemSprite_ = null;
            updateChallengeData(dict);
        }
        return this;
    }

    public override object init()
    {
        if (base.init() != null)
        {
            Turn = MPTurn.MPTURN_MYTURN;
        }
        return this;
    }

    /// <summary>
    /// Overwrites the data fields from a server dictionary. Level and pack default to 1 when
    /// missing. Turn and bike id change only when their keys are present, and poked falls back to
    /// false. Numbers are read through floatValue and then truncated for the integer fields.
    /// </summary>
    public void updateChallengeData(NSDictionary dict)
    {
        _id = (string)dict.objectForKey("id");
        Puid = (string)dict.objectForKey("puid");

        Time = dict.objectForKey("time").floatValue();
        PrevTime = dict.objectForKey("prevTime").floatValue();

        if (dict.objectForKey("level") == null)
            Level = 1;
        else
            Level = (int)dict.objectForKey("level").floatValue();

        if (dict.objectForKey("pack") == null)
            Pack = 1;
        else
            Pack = (int)dict.objectForKey("pack").floatValue();

        Round = (int)dict.objectForKey("round").floatValue();

        NSNumber t = (NSNumber)dict.objectForKey("turn");
        if (t != null)
            Turn = (MPTurn)t.intValue();

        Date = dict.objectForKey("date").doubleValue();
        // Goes through setState, so an update that first reports won raises the win count once,
        // while repeated updates with the same state are ignored.
        State = (MPState)dict.objectForKey("state").intValue();

        object i = dict.objectForKey("bid");
        if (i != null)
            BikeID = i.intValue();

        object p = dict.objectForKey("poked");
        if (p != null)
            Poked = p.boolValue();
        else
            Poked = false;
    }

	/// <summary>
	/// Before load there is no bikeFrame_, so the id is only stored and load later chooses the
	/// texture. Afterwards the frame is looked up by name in the shared sprite frame cache.
	/// </summary>
	public void setBikeID(int bikeID) { 
		bikeID_ = bikeID;
		if (bikeFrame_ != null && bikeID_ != -1) {
			ContentConfig contentConfig = @global.GAMEDATA.contentConfig();
			BikeId bikeId = (BikeId)bikeID_;
			string textureName = contentConfig.getBikeFrameTexture(bikeId);
            bikeFrame_.setDisplayFrame(CCSpriteFrameCache.sharedSpriteFrameCache().spriteFrameByName(textureName));
		}
	}
	
	public void setFbid(string fbid)
	{
        // Stores the id with the 'f' prefix and takes the display name from the friends-playing
        // entry keyed by the bare id.
        puid_ = NSString.stringWithFormat("f%@", fbid);
		
		FriendCell friendCell = (FriendCell)@global.GAMEMANAGER.multiplayerSystem().friendsPlayingList().objectForKey(fbid);
		
		name_ = friendCell.Name;
	}
	
	public void setGid(string gid)
	{
		// Stores the id with the 'g' prefix and then derives the name; gid "42" becomes puid "g42"
		// and the name "Guest00000042".
		puid_ = NSString.stringWithFormat("g%@", gid);
        name_ = getName();
	}

	
    /// <summary>
    /// Target of the row's menu item; passes this challenge on to the delegate's challengeClick.
    /// </summary>
    public void challengeClick(object target)
    {
        ObjectRTTID.performSelector(delegate_, new SEL("challengeClick"), this);
    }

    /// <summary>
    /// A ready challenge reports sending or sent while waiting for the opponent. On my turn it
    /// reports a received challenge in round 1 and otherwise the time gap; PrevTime 42.50 with Time
    /// 40.25 gives "You were beat by 2.25 s". Finished challenges add " (Expired)" when they timed
    /// out.
    /// </summary>
    public string getCurrentStatusMessage()
    {
        if (state_ == MPState.MPSTATE_READY) {
            if (Turn == MPTurn.MPTURN_WAITING) {
                if (AState == AsyncState.ASTATE_READY)
                    return "Challenge Sent.";
                else
                    return "Sending ...";
            }
            else {
                if (Round == 1)
                    return "Challenge received";
                else
                    return NSString.stringWithFormat("You were beat by %.2f s", PrevTime - Time);
            }
        }
        else if (State == MPState.MPSTATE_WON)
        {
            return NSString.stringWithFormat("You Won%@", Expired ? " (Expired)" : "");
        }
        else if (State == MPState.MPSTATE_LOST)
        {
            return NSString.stringWithFormat("You Lost%@", Expired ? " (Expired)" : "");
        }
        else
            return "";
    }


    /// <summary>
    /// Stays empty until the async state is ready, so rows that are still sending show no age.
    /// </summary>
    public string getTimePassed()
    {
        if (AState != AsyncState.ASTATE_READY)
            return "";

        NSDate now = NSDate.date();
        double interval = now.timeIntervalSince1970();

        // Age in minutes. Under 1 gives "Just now", up to 60 gives minutes, up to 1440 gives
        // hours, and beyond that days; 130 minutes shows "2h ago".
        double diff = (interval - Date) / 60.0f; // in minutes

        if (diff < 1.0)
            return "Just now";
        else if (diff >= 1.0 && diff <= 60.0)
            return NSString.stringWithFormat("%.0fm ago", diff);
        else if (diff > 60.0 && diff <= (60.0 * 24.0))
            return NSString.stringWithFormat("%.0fh ago", diff / 60.0);
        else
            return NSString.stringWithFormat("%.0fd ago", diff / 60.0 / 24.0);
    }

    /// <summary>
    /// Derives and stores a display name from puid_. An empty or null puid gives "Unmatched", which
    /// load treats as a reason to ask again. A Facebook id missing from the friends list starts an
    /// async lookup and returns "Loading ...", and the callback later writes the result into both
    /// Name and the name label built by load.
    /// </summary>
    public string getName()
    {
        string name = null;
        char userType = (char)0;
        bool available = true;
        if (puid_ != null && !puid_.isEqualToString("")) {
            name = puid_.substringFromIndex(1);
            userType = puid_.characterAtIndex(0);
        }
        else {
            available = false;
        }

        if (available) {
            if (userType == 'f') {  // Facebook User
                FriendCell friendCell = (FriendCell)@global.GAMEMANAGER.multiplayerSystem().friendsPlayingList().objectForKey(name);
                if (friendCell != null) {
                    Name = friendCell.Name;
                }
                else {
                    @global.GAMEMANAGER.facebook().getFacebookName(name, (string userName, NSError error) => {
                        if (error == null) {
                            Name = userName;
                            facebookName_.String = Name;
                        }
                        else {
                            Name = "Unknown user";
                            facebookName_.String = Name;
                        }
                    });
                    return "Loading ...";
                }
            }
            else if (userType == 'g') {   // Guest User
                // Left-pads guest ids to 8 digits after "Guest"; ids with 8 or more digits get no
                // zeros because the loop does not run.
                int length = name.length();
                int diff = 8 - length;

                string guestID = "Guest";
                for (int i = 0; i < diff; i++) {
                    guestID = guestID.stringByAppendingString("0");
                }

                Name = guestID.stringByAppendingString(name);
            }
            else {
                Name = "Unknown";
            }
        }
        else {
            Name = "Unmatched";
        }

        return Name;
    }

    /// <summary>
    /// For Facebook opponents only, starts a download of the 100x100 profile picture into the
    /// caches directory as fb&lt;id&gt;.jpg, unless that file already exists there.
    /// </summary>
    public void getPhoto()
    {
        if (!puid_.isEqualToString("") && puid_.characterAtIndex(0) == 'f') {
            string name = puid_.substringFromIndex(1);

            string fileName = NSString.stringWithFormat("fb%@.jpg", name);
            string filePath = Device.fileExists(fileName, NSSearchPathDirectory.CachesDirectory);
            if (filePath == null) {
                string path = NSString.stringWithFormat("%@/%@", Device.cachesDirectory(), fileName);

                NSURL url = NSURL.URLWithString(NSString.stringWithFormat("https://graph.facebook.com/%@/picture?width=%d&height=%d", name, 100, 100));
                DownloadHandler downloader = (DownloadHandler)new DownloadHandler().initWithURL(url, path, null);
            }
        }
    }

    /// <summary>
    /// Returns the bare id for 'f' puids and null for any other prefix.
    /// </summary>
    public string getFbid()
    {
        char c = puid_.characterAtIndex(0);
        if (c == 'f') {
            return puid_.substringFromIndex(1); // id
        }
        return null;
    }

    /// <summary>
    /// Builds the row once and returns false if it is already loaded. The delegate is the parent's
    /// parent, so the parent must already be attached to a node that implements ButtonDelegate. The
    /// row is 75% of the window width and 85 points tall.
    /// </summary>
    public bool load(CCNode parent)
    {
        CGSize winSize = CCDirector.sharedDirector().winSize();

        if (loaded_)
            return false;
        loaded_ = true;

        delegate_ = (ButtonDelegate)parent.parent();

        float x = winSize.width * 0.75f;
        CGPoint buttonSize = new CGPoint(x, 85);        // cell size

        raceButtonMenu_ = (XMenu)(new XMenu()).init();
        raceButtonMenu_.Position = new CGPoint(0, 0);
        raceButtonMenu_.Delegate = (ButtonDelegate)delegate_;
        
        SEL clickFunc = new SEL("challengeClick");

        menuItemSprite_ = (MenuItem)MenuItem.itemWithTarget(this, clickFunc);
        menuItemSprite_.Delegate = delegate_;
        menuItemSprite_.ClickScale = 1.05f;
        menuItemSprite_.ContentSize = new CGSize(buttonSize.x, buttonSize.y);
        // Centres the item horizontally and hangs it half its height below the layer's origin; in
        // a 1024-wide window that is (384, -42.5).
        menuItemSprite_.Position = new CGPoint(buttonSize.x / 2.0f, -42.5f);
        raceButtonMenu_.addChild(menuItemSprite_);

        addChild(raceButtonMenu_);

        panel_ = (Panel)(new Panel()).init();
        panel_.setFrameSize(new CGSize(buttonSize.x, buttonSize.y));
        panel_.setPosition(new CGPoint(x / 2.0f, 42.5f));
        menuItemSprite_.addChild(panel_);


        string facebookName = name_;
        // Only a missing or unmatched name is derived again; a name already set by setFbid or an
        // earlier load is kept.
        if (name_ == null || name_.isEqualToString("Unmatched"))
            facebookName = getName();

        facebookName_ = CCLabelTTF.labelWithString(facebookName, "edo sz.ttf", 26, new CGSize(400, 50), UITextAlignment.Left);
        facebookName_.setAnchorPoint(new CGPoint(0, 0.5f));
        facebookName_.setVerticalAlignment(CCVerticalTextAlignment.CCVerticalTextAlignmentBottom);
        // Text begins at x = 90, the row height plus 5, which places it to the right of the square
        // photo frame centred at (42.5, 42.5).
        facebookName_.Position = new CGPoint(buttonSize.y + 5, buttonSize.y * 0.7f);

        statusMsg_ = CCLabelTTF.labelWithString(getCurrentStatusMessage(), "edo sz.ttf", 16, new CGSize(400, 50), UITextAlignment.Left);
        statusMsg_.setAnchorPoint(new CGPoint(0, 0.5f));
        statusMsg_.setVerticalAlignment(CCVerticalTextAlignment.CCVerticalTextAlignmentBottom);
        statusMsg_.Position = new CGPoint(buttonSize.y + 5, buttonSize.y * 0.3f);

        timePassed_ = CCLabelTTF.labelWithString(getTimePassed(), "edo sz.ttf", 15, new CGSize(200, 50), UITextAlignment.Center);
        timePassed_.setAnchorPoint(new CGPoint(0.5f, 0.5f));
        timePassed_.setVerticalAlignment(CCVerticalTextAlignment.CCVerticalTextAlignmentBottom);
        timePassed_.Position = new CGPoint(buttonSize.x * 0.7f, buttonSize.y * 0.8f);

        // Frame according to most recent Bike info
        if (bikeID_ != -1) {
            ContentConfig contentConfig = @global.GAMEDATA.contentConfig();
            BikeId bikeId = (BikeId)bikeID_;

            bikeFrame_ = CCSprite.spriteWithFile(contentConfig.getBikeFrameTexture(bikeId));
        }
        else {
            bikeFrame_ = (CCSprite)(new CCSprite()).init();
        }
        bikeFrame_.Position = new CGPoint(buttonSize.x * 0.69f, buttonSize.y * 0.45f);
        bikeFrame_.Rotation = -4.0f;

        friendPhotoFrame_ = CCSprite.spriteWithSpriteFrameName("mp_picFrame.png");
        friendPhotoFrame_.Position = new CGPoint(buttonSize.y / 2.0f, buttonSize.y / 2.0f);
        friendPhotoFrame_.Rotation = -3.0f;

        // Non-Facebook opponents get the photo for a null id.
        if (!puid_.isEqualToString("") && puid_.characterAtIndex(0) == 'f') {
            friendPhoto_ = (FriendPhoto)FriendPhoto.PhotoForID(getFbid());
        }
        else {
            friendPhoto_ = (FriendPhoto)FriendPhoto.PhotoForID(null);
        }

        friendPhoto_.AnchorPoint = new CGPoint(0.5f, 0.5f);
        friendPhoto_.Position = new CGPoint(friendPhotoFrame_.TextureRect.size.width / 2.0f, friendPhotoFrame_.TextureRect.size.height / 2.0f);

        float scaleSize = 52f;
        if (Device.isRetinaEnabled()) {
            // The photo scales to 0.52, doubled to 1.04 on retina displays.
            friendPhoto_.Scale = scaleSize / 100.0f * 2.0f;
        }
        else {
            friendPhoto_.Scale = scaleSize / 100.0f;
        }

        // The photo goes at z -1 so it is drawn beneath its frame.
        friendPhotoFrame_.addChild(friendPhoto_, -1);

        // The action button exists only for ready challenges, which is why setOpacity and setPoked
        // check spriteButton_ and raceLabel_ for null.
        if (State == MPState.MPSTATE_READY) {
            spriteButton_ = CCSprite.spriteWithSpriteFrameName("ButtonSmallOrange.png");
            spriteButton_.setScale(0.85f);
            spriteButton_.Position = new CGPoint(buttonSize.x * 0.9f, buttonSize.y * 0.47f);
            spriteButton_.Rotation = -3.0f;
            menuItemSprite_.addChild(spriteButton_);

            string label;
            if (Turn == MPTurn.MPTURN_MYTURN)
                label = "RACE";
            else if (Poked)
                label = "POKED";
            else
                label = "POKE";
            raceLabel_ = (CCLabelBMFont)CCLabelBMFont.labelWithString(label, "edo.fnt");
            raceLabel_.setAnchorPoint(new CGPoint(0.5f, 0.2f));

            spriteButton_.addChild(raceLabel_);
            raceLabel_.Position = new CGPoint(spriteButton_.ContentSize.width * 0.48f, spriteButton_.ContentSize.height * 0.48f);
            raceLabel_.Scale = 1.0f;
        }

        // These children share a z order, so each one added later is drawn above the ones before
        // it, and the bike frame ends up on top.
        menuItemSprite_.addChild(friendPhotoFrame_);
        menuItemSprite_.addChild(statusMsg_);
        menuItemSprite_.addChild(facebookName_);
        menuItemSprite_.addChild(timePassed_);
        menuItemSprite_.addChild(bikeFrame_);
        
        // The row adds itself to the parent last, after all of its children are built.
        parent.addChild(this);

        return true;
    }

    /// <summary>
    /// Returns false if the row is not loaded. The menu is removed after the labels, and it takes
    /// the menu item, panel, button and photo frame with it. bikeFrame_ is cleared so that
    /// setBikeID stops touching a removed sprite. The other label fields keep their references,
    /// which is why setAState and setPoked check loaded_ rather than null.
    /// </summary>
    public bool unload()
    {
        if (!loaded_)
            return false;

        delegate_ = null;

        facebookName_.removeFromParentAndCleanup(true);
        statusMsg_.removeFromParentAndCleanup(true);
        timePassed_.removeFromParentAndCleanup(true);
        friendPhoto_.removeFromParentAndCleanup(true);
        bikeFrame_.removeFromParentAndCleanup(true);

        raceButtonMenu_.removeFromParentAndCleanup(true);

        loaded_ = false;
        bikeFrame_ = null;
        
        removeFromParentAndCleanup(true);

        return true;
    }


    public void setY(float y)
    {
        // Moves the row vertically and keeps its current x.
        Position = new CGPoint(Position.x, y);
    }

    /// <summary>
    /// Returns the size of the menu item, which exists only after load.
    /// </summary>
    public CGSize size()
    {
        CGSize size = menuItemSprite_.ContentSize;

        return size;
    }

    /// <summary>
    /// Builds the smaller JSON payload with every value as a string. A missing server id becomes
    /// "-1", times keep two decimals (40.256 becomes "40.26") and the date keeps whole seconds.
    /// Pack, bike and player ids are left out.
    /// </summary>
    public string json_for_fb()
    {
        NSMutableDictionary dict = (new NSMutableDictionary()).init();

        if (_id == null)
            dict.setObject("-1", "id");
        else
            dict.setObject(_id, "id");

        string timeStr = NSString.stringWithFormat("%.2f", Time);
        dict.setObject(timeStr, "time");

        string prevTimeStr = NSString.stringWithFormat("%.2f", PrevTime);
        dict.setObject(prevTimeStr, "prevTime");

        string roundStr = NSString.stringWithFormat("%d", Round);
        dict.setObject(roundStr, "round");

        string levelStr = NSString.stringWithFormat("%d", Level);
        dict.setObject(levelStr, "level");

        string dateStr = NSString.stringWithFormat("%.0f", Date);
        dict.setObject(dateStr, "date");

        SBJsonWriter jsonWriter = (new SBJsonWriter()).init();
        string json = jsonWriter.stringWithObject(dict);

        return json;
    }

    /// <summary>
    /// Builds the server payload. puidA is the local player, "f" plus the fbid or "g" plus the gid
    /// when there is no fbid, and puidB is the opponent or an empty string.
    /// </summary>
    public string json_for_server()
    {
        NSMutableDictionary dict = (new NSMutableDictionary()).init();

        if (_id == null)
            dict.setObject("-1", "id");
        else
            dict.setObject(_id, "id");

        string fbid = GameData.sharedGameData().fbid();
        if (fbid != null) {
            dict.setObject(NSString.stringWithFormat("f%@", fbid), "puidA");
        }
        else {
            int gid = (int)GameData.sharedGameData().gid();
            dict.setObject(NSString.stringWithFormat("g%d", gid), "puidA");
        }

        if (Puid == null)
            dict.setObject("", "puidB");
        else
            dict.setObject(Puid, "puidB");

        string timeStr = NSString.stringWithFormat("%.2f", Time);
        dict.setObject(timeStr, "time");

        string prevTimeStr = NSString.stringWithFormat("%.2f", PrevTime);
        dict.setObject(prevTimeStr, "prevTime");

        string roundStr = NSString.stringWithFormat("%d", Round);
        dict.setObject(roundStr, "round");

        string levelStr = NSString.stringWithFormat("%d", Level);
        dict.setObject(levelStr, "level");

        string packStr = NSString.stringWithFormat("%d", Pack);
        dict.setObject(packStr, "pack");

        // bid is the bike the local player has selected, not this challenge's bikeID_.
        ContentConfig contentConfig = @global.GAMEDATA.contentConfig();
        string bidStr = NSString.stringWithFormat("%d", (int)contentConfig.selectedBike());
        dict.setObject(bidStr, "bid");

        SBJsonWriter jsonWriter = (new SBJsonWriter()).init();
        string json = jsonWriter.stringWithObject(dict);

        return json;
    }

    
    /// <summary>
    /// Does nothing before load, because menuItemSprite_ is still null.
    /// </summary>
    public void disable()
    {
        if (menuItemSprite_ != null)
            menuItemSprite_.setIsEnabled(false);
    }

    public void enable()
    {
        if (menuItemSprite_ != null)
            menuItemSprite_.setIsEnabled(true);
    }

    /// <summary>
    /// Stores the state and refreshes the status and time labels only while loaded, because they
    /// depend on it.
    /// </summary>
    public void setAState(AsyncState aState)
    {
        aState_ = aState;

        if (loaded_) {
            statusMsg_.String = getCurrentStatusMessage();
            timePassed_.String = getTimePassed();
        }
    }
    
    /// <summary>
    /// Fades the row by how far its menu item sits from half the row width, capped at 200. Opacity
    /// therefore ranges from 55 to 255; an offset of 100 gives 155.
    /// </summary>
    public void updateTransparency()
    {
        CGSize winSize = CCDirector.sharedDirector().winSize();
        float half = winSize.width * 0.75f / 2.0f;

        float diff = StdC.fabsf(menuItemSprite_.Position.x - half);
        
        if (diff > 200.0f)
            diff = 200.0f;
            
        setOpacity((byte)(255 - diff));
    }
    
    /// <summary>
    /// Needs a loaded row; only the button and its label may be missing, since they are built only
    /// for ready challenges.
    /// </summary>
    public void setOpacity(byte opacity)
    {
        facebookName_.setOpacity(opacity);
        statusMsg_.setOpacity(opacity);
        timePassed_.setOpacity(opacity);
        friendPhoto_.setOpacity(opacity);
        bikeFrame_.setOpacity(opacity);
        friendPhotoFrame_.setOpacity(opacity);
        if (spriteButton_ != null)
            spriteButton_.setOpacity(opacity);
        if (raceLabel_ != null)
            raceLabel_.setOpacity(opacity);
        panel_.setOpacity(opacity);
    }

    /// <summary>
    /// Changing state to won raises the stored win count by one, posts UpdateMPWins and moves this
    /// row to the top of the multiplayer list. The early return keeps a repeated won from being
    /// counted twice. Lost and other states only store the value.
    /// </summary>
    public void setState(MPState state)
    {
        if (state == state_)
            return;
            
        state_ = state;
        
        if (state == MPState.MPSTATE_WON) {
            int wins = (int)@global.GAMEDATA.mpWins() + 1;
            @global.GAMEDATA.setMpWins((uint)wins);
            NSNotificationCenter.defaultCenter().postNotificationName("UpdateMPWins", NSNumber.numberWithInt(1), null);

            @global.GAMEMANAGER.multiplayerSystem().sendToTop(this);
        }
    }

    public bool updateExpirationState()
    {
        NSDate now = NSDate.date();
        double interval = now.timeIntervalSince1970();
        // Expires ready, unexpired challenges older than 5760 minutes, which is four days; one
        // created five days ago is 7200 minutes old.
        double diff = (interval - Date) / 60.0f; // in minutes

        if (diff > 60 * 24 * 4 && !expired_ && State == MPState.MPSTATE_READY)
            return expireChallenge();

        return false;
    }

    /// <summary>
    /// On my turn the challenge becomes lost, and while waiting it becomes won and goes through
    /// setState's win handling. Any other turn changes nothing and returns false. Labels are not
    /// refreshed here.
    /// </summary>
    public bool expireChallenge()
    {
        if (Turn == MPTurn.MPTURN_MYTURN) {
            State = MPState.MPSTATE_LOST;
            expired_ = true;
            return true;
        }
        else if (Turn == MPTurn.MPTURN_WAITING) {
            State = MPState.MPSTATE_WON;
            expired_ = true;
            return true;
        }

        return false;
    }

    /// <summary>
    /// While loaded and showing a button, the label is set to "POKED" whatever value is passed.
    /// </summary>
    public void setPoked(bool poked)
    {
        poked_ = poked;

        if (loaded_ && raceLabel_ != null) {
            raceLabel_.setString("POKED");
        }
    }

    /// <summary>
    /// Only logs that the row is being released.
    /// </summary>
    public override void dealloc()
    {
        @global.CCLOG("======================================= Challenge deallocated =======================================");
    }

    public string Fbid
    {
        get { return getFbid(); }
        set { setFbid(value); }
    }

    /// <summary>
    /// Uses init, so the challenge starts on my turn with every other field at its default, unlike
    /// newChallenge.
    /// </summary>
    public static Challenge node()
    {
        return (Challenge)(new Challenge()).init();
    }
}
