/// <summary>
/// Keeps the game's one shared save state: the level packs, the current pack and level, the player
/// id fields and the gas tank counters. sharedGameData builds the instance once, and init fills it.
/// init loads the content config first, then either reads documents/data.plist through Encryption
/// or creates defaults and writes them at once. Many setters persist through saveData, which
/// rebuilds the whole dictionary on every call, including each pack's and each level's data. Pack
/// lookups use PackID values as indexes into packList_, and level numbers run on from one pack into
/// the next.
/// </summary>
public class GameData
    : NSObject
{

    /// <summary>
    /// Packs in order. A PackID value is used directly as an index into this list, so the list
    /// order defines the pack IDs.
    /// </summary>
    protected NSMutableArray packList_;
    /// <summary>
    /// Set by setCurrentPackByID or defaultGameData. currentLevelID looks up currentLevel_ inside
    /// this pack's levels.
    /// </summary>
    protected PackInfo currentPack_;
    protected LevelInfo currentLevel_;
    /// <summary>
    /// Zero means no gid. puid and playerName only use it when it is above zero.
    /// </summary>
    protected uint gid_;
    protected uint mpWins_;
    protected string apnToken_;
    protected string fbid_;
    protected string fbname_;
    protected bool apnTokenSent_;
    /// <summary>
    /// timeLeftForNextBar counts down to 900 seconds after this moment. It is saved as whole
    /// seconds since 1970.
    /// </summary>
    protected NSDate lastCharge_;
    protected NSDate lastOpenedDate_;
    /// <summary>
    /// Capacity, 7 in fresh data. The refill and increase methods fill gasBarsLeft_ up to it or
    /// clamp it there.
    /// </summary>
    protected int gasBarsTotal_;
    protected int gasBarsLeft_;
    protected ContentConfig contentConfig_;
    protected NSDate lastFriendsTimestamp_;
    protected NSArray friendsIds_;
    protected int latestUnlockedLevel_;
    private static GameData sharedGameData_;
    /// <summary>
    /// Double-checked locking. The unlocked null test skips the lock once the instance exists, and
    /// the second test inside the lock stops two threads from both creating one.
    /// </summary>
    public static GameData sharedGameData()
    {
        if (GameData.sharedGameData_ == null)
        { 
            
            lock (typeof(GameData))
            {
                if (GameData.sharedGameData_ == null)
                {
                    // The instance is stored before init runs, so a sharedGameData call made while
                    // init is still loading returns this same object instead of building another.
                    GameData.sharedGameData_ = new GameData();
                    GameData.sharedGameData_.init();
                }
            }
        }

        return GameData.sharedGameData_;
    }

    /// <summary>
    /// Hands out storage only for the first instance. Once sharedGameData_ is set, every later call
    /// returns null, so no second GameData comes from this path.
    /// </summary>
    public static object allocWithZone(NSZone zone)
    {
        lock (typeof(GameData))
        {
            if (GameData.sharedGameData_ == null)
            {
                GameData.sharedGameData_ = NSObject.allocWithZone<GameData>(zone);
                return GameData.sharedGameData_;
            }
        }
        return null;
    }

    /// <summary>
    /// copyWithZone, retain, release and autorelease all leave the one instance in place, and
    /// retainCount reports int.MaxValue, so reference-counting calls never copy or free it.
    /// </summary>
    public override object copyWithZone(NSZone zone)
    {
        return this;
    }

    public object retain()
    {
        return this;
    }

    public override int retainCount()
    {
        return int.MaxValue;
    }

    public void release()
    {
    }

    public object autorelease()
    {
        return this;
    }

    /// <summary>
    /// These properties wrap getter and setter pairs. Whether a change reaches disk depends on the
    /// setter: CurrentPack only assigns.
    /// </summary>
    public PackInfo CurrentPack
    {
        get
        {
            return this.currentPack();
        }
        set
        {
            this.setCurrentPack(value);
        }
    }

    public PackInfo currentPack()
    {
        return this.currentPack_;
    }

    public void setCurrentPack(PackInfo currentPack)
    {
        this.currentPack_ = currentPack;
    }

    public LevelInfo CurrentLevel
    {
        get
        {
            return this.currentLevel();
        }
        set
        {
            this.setCurrentLevel(value);
        }
    }

    public LevelInfo currentLevel()
    {
        return this.currentLevel_;
    }

    public void setCurrentLevel(LevelInfo currentLevel)
    {
        this.currentLevel_ = currentLevel;
    }

    /// <summary>
    /// Assigning Gid goes through setGid, which also writes the save file.
    /// </summary>
    public uint Gid
    {
        get
        {
            return this.gid();
        }
        set
        {
            this.setGid(value);
        }
    }

    public uint gid()
    {
        return this.gid_;
    }

    public string Fbid
    {
        get
        {
            return this.fbid();
        }
        set
        {
            this.setFbid(value);
        }
    }

    public string fbid()
    {
        return this.fbid_;
    }

    public uint MpWins
    {
        get
        {
            return this.mpWins();
        }
        set
        {
            this.setMpWins(value);
        }
    }

    public uint mpWins()
    {
        return this.mpWins_;
    }

    public string ApnToken
    {
        get
        {
            return this.apnToken();
        }
        set
        {
            this.setApnToken(value);
        }
    }

    public string apnToken()
    {
        return this.apnToken_;
    }

    public void setApnToken(string apnToken)
    {
        this.apnToken_ = apnToken;
    }

    public bool ApnTokenSent
    {
        get
        {
            return this.apnTokenSent();
        }
        set
        {
            this.setApnTokenSent(value);
        }
    }

    public bool apnTokenSent()
    {
        return this.apnTokenSent_;
    }

    /// <summary>
    /// The GasBarsLeft and GasBarsTotal setters only assign, so a change lasts beyond this session
    /// only after a later saveData.
    /// </summary>
    public int GasBarsLeft
    {
        get
        {
            return this.gasBarsLeft();
        }
        set
        {
            this.setGasBarsLeft(value);
        }
    }

    public int gasBarsLeft()
    {
        return this.gasBarsLeft_;
    }

    public void setGasBarsLeft(int gasBarsLeft)
    {
        this.gasBarsLeft_ = gasBarsLeft;
    }

    public int GasBarsTotal
    {
        get
        {
            return this.gasBarsTotal();
        }
        set
        {
            this.setGasBarsTotal(value);
        }
    }

    public int gasBarsTotal()
    {
        return this.gasBarsTotal_;
    }

    public void setGasBarsTotal(int gasBarsTotal)
    {
        this.gasBarsTotal_ = gasBarsTotal;
    }

    public string Fbname
    {
        get
        {
            return this.fbname();
        }
        set
        {
            this.setFbname(value);
        }
    }

    public string fbname()
    {
        return this.fbname_;
    }

    /// <summary>
    /// Only assigns, and the Fbname property uses this one. setFbName further down also calls
    /// saveData.
    /// </summary>
    public void setFbname(string fbname)
    {
        this.fbname_ = fbname;
    }
    
    /// <summary>
    /// Read-only. lastCharge_ changes only in defaultGameData and setData.
    /// </summary>
    public NSDate LastCharge
    {
        get
        {
            return this.lastCharge();
        }
    }

    public NSDate lastCharge()
    {
        return this.lastCharge_;
    }

    public int LatestUnlockedLevel
    {
        get
        {
            return this.latestUnlockedLevel();
        }
        set
        {
            this.setLatestUnlockedLevel(value);
        }
    }

    public int latestUnlockedLevel()
    {
        return this.latestUnlockedLevel_;
    }

    public void setLatestUnlockedLevel(int latestUnlockedLevel)
    {
        this.latestUnlockedLevel_ = latestUnlockedLevel;
    }

    /// <summary>
    /// Read-only. The object is replaced whenever loadContentConfig runs.
    /// </summary>
    public ContentConfig ContentConfig
    {
        get
        {
            return this.contentConfig();
        }
    }

    public ContentConfig contentConfig()
    {
        return this.contentConfig_;
    }

    public NSDate LastOpenedDate
    {
        get
        {
            return this.lastOpenedDate();
        }
        set
        {
            this.setLastOpenedDate(value);
        }
    }

    public NSDate lastOpenedDate()
    {
        return this.lastOpenedDate_;
    }

    public void setLastOpenedDate(NSDate lastOpenedDate)
    {
        this.lastOpenedDate_ = lastOpenedDate;
    }

    public override object init()
    {
        if (null != base.init())
        {
            // Cleared before loading, so a new player whose save comes from defaultGameData starts
            // with 0 as the latest unlocked level.
            this.latestUnlockedLevel_ = 0;
            this.lastOpenedDate_ = null;
            string saveDataPath = NSString.stringWithFormat("%@/%@", new object[]
			{
				Device.documentsDirectory(), 
				"data.plist"
			});
            // A null result sends init down the defaults branch.
            NSMutableDictionary storedData = Encryption.DictionaryWithContentsOfFile(saveDataPath);
            // Must run before setData or saveData, because both use contentConfig_ to set or read
            // the selected bike.
            this.loadContentConfig();
            if (null != storedData)
            {
                this.setData(storedData);
            }
            else
            {
                this.defaultGameData();
                // Writes the defaults at once, so the next launch takes the setData branch.
                this.saveData();
            }
            this.updateGasTankBarsWithTime();
        }

        return this;
    }

    /// <summary>
    /// Casts the raw int to BikeId, then saves so the choice comes back under selbike on the next
    /// load.
    /// </summary>
    public void setSelectedBike(int bikeID)
    {
        this.contentConfig_.setBike((BikeId) bikeID);
        this.saveData();
    }

    public void loadContentConfig()
    {
        this.contentConfig_ = (ContentConfig)new ContentConfig().init();
    }

    /// <summary>
    /// Indexes packList_ by the enum value, so PackID value 2 returns the third pack.
    /// </summary>
    public PackInfo packWithPackID(PackID packId)
    {
        return (PackInfo) this.packList_.objectAtIndex((int) packId);
    }

    public void setCurrentPackByID(PackID packId)
    {
        this.CurrentPack = (PackInfo) this.packList_.objectAtIndex((int) packId);
    }

    /// <summary>
    /// Reverse of packWithPackID: the pack's position in packList_, cast back to PackID.
    /// </summary>
    public PackID currentPackID()
    {
        return (PackID)this.packList_.indexOfObject(this.CurrentPack);
    }

    /// <summary>
    /// Gives the level's index inside the current pack, not its Number. For example, the first
    /// level of the second pack gives 0 here but has Number 30.
    /// </summary>
    public int currentLevelID()
    {
        return this.currentPack_.levels().indexOfObject(this.currentLevel_);
    }

    public void defaultGameData()
    {
        // Builds three packs of 30 levels numbered from 0, 30 and 60, so level Numbers stay unique
        // and each owns its own PlayerPrefs keys in LevelInfo.
        this.packList_ = new NSMutableArray().init();
        PackInfo pack1 = (PackInfo)new PackInfo().init();
        PackInfo pack2 = (PackInfo)new PackInfo().init();
        PackInfo pack3 = (PackInfo)new PackInfo().init();
        this.packList_.addObject(pack1);
        this.packList_.addObject(pack2);
        this.packList_.addObject(pack3);
        // Creates levels 0 to 29, then unlocks the first one. It is the only level this method
        // unlocks.
        pack1.createLevelInfo(0);
        ((LevelInfo)pack1.Levels.objectAtIndex(0)).Locked = false;
        pack2.createLevelInfo(30);
        pack3.createLevelInfo(60);
        this.CurrentPack = pack1;
        GameData gameData2 = this;
        GameData gameData3 = this;
        GameData gameData4 = this;
        // Clears the id and multiplayer fields. saveData leaves null strings out of the file.
        this.gid_ = gameData2.mpWins_ = (uint)0;
        gameData4.fbname_ = null;
        gameData3.fbid_ = null;
        gameData2.apnToken_ = null;
        this.apnTokenSent_ = false;
        // A fresh tank holds 7 bars, starts full, and counts as charged now.
        this.gasBarsTotal_ = 7;
        this.gasBarsLeft_ = this.gasBarsTotal_;
        this.lastCharge_ = NSDate.date();
    }

    public void setData(NSMutableDictionary saveData)
    {
        // Running level number, so each pack is numbered from where the previous pack ended. With
        // 30 levels in the first pack, the second starts at 30.
        int next = 0;
        this.packList_ = new NSMutableArray().init();
        NSMutableArray store = (NSMutableArray)saveData.objectForKey("packs");
        if (null != store)
        {
            foreach (NSMutableDictionary curPackDic in store)
            {
                PackInfo pack = (PackInfo)new PackInfo().init();
                pack.setData(curPackDic, next);
                this.packList_.addObject(pack);
                next += pack.Levels.count();
            }
        }
        // Values are read under the same short keys that saveData writes.
        this.gasBarsTotal_ = saveData.objectForKey("gbt").intValue();
        this.gasBarsLeft_ = saveData.objectForKey("gbl").intValue();
        this.gid_ = (uint)saveData.objectForKey("gid").intValue();
        this.fbid_ = (string)saveData.objectForKey("fbid");
        this.fbname_ = (string)saveData.objectForKey("fbname");
        this.mpWins_ = (uint)saveData.objectForKey("mpWins").intValue();
        this.apnToken_ = (string)saveData.objectForKey("apnt");
        this.apnTokenSent_ = saveData.objectForKey("apnts").boolValue();
        this.lastOpenedDate_ = (NSDate)saveData.objectForKey("lastOpenedDate");
        int selectedBikeId = saveData.objectForKey("selbike").intValue();
        // contentConfig_ must already exist here, which is why init loads the config before
        // calling setData.
        this.contentConfig_.setBike((BikeId)selectedBikeId);
        // When chargeDate is absent, the charge time restarts at now and is saved at once, so the
        // key exists from then on.
        object chargeTime =  saveData.objectForKey("chargeDate");
        if (chargeTime != null)
        {
            this.lastCharge_ = NSDate.dateWithTimeIntervalSince1970((double)chargeTime.longLongValue());
        }
        else
        {
            this.lastCharge_ = NSDate.date();
            this.saveData();
        }
    }

    public void saveData()
    {
        // Rebuilds the whole save from memory on each call. Each PackInfo.getSaveData call also
        // writes its levels to PlayerPrefs.
        NSMutableArray packDataArray = new NSMutableArray().init();
        if (this.packList_ != null)
        {
            foreach (PackInfo curPack in this.packList_)
            {
                NSMutableDictionary curPackData = curPack.getSaveData();
                packDataArray.addObject(curPackData);
            }
        }
        NSMutableDictionary saveData = new NSMutableDictionary().init();
        saveData.setObject(packDataArray, "packs");
        saveData.setObject(NSNumber.numberWithInt(this.gasBarsTotal_), "gbt");
        saveData.setObject(NSNumber.numberWithInt(this.gasBarsLeft_), "gbl");
        saveData.setObject(NSNumber.numberWithInt((int)this.gid_), "gid");
        // Optional strings are stored only when set, so a null fbid_, fbname_ or apnToken_ leaves
        // its key out of the file.
        if (null != this.fbid_)
        {
            saveData.setObject(this.fbid_, "fbid");
        }
        if (null != this.fbname_)
        {
            saveData.setObject(this.fbname_, "fbname");
        }
        saveData.setObject(NSNumber.numberWithInt((int)this.mpWins_), "mpWins");
        if (null != this.apnToken_)
        {
            saveData.setObject(this.apnToken_, "apnt");
        }
        saveData.setObject(NSNumber.numberWithBool(this.apnTokenSent_), "apnts");
        // The cast to long drops fractions of a second, and setData rebuilds the date from this
        // whole-second value.
        saveData.setObject(NSNumber.numberWithLongLong((long)this.lastCharge_.timeIntervalSince1970()), "chargeDate");
        saveData.setObject(NSNumber.numberWithInt((int)this.contentConfig_.selectedBike()), "selbike");
        if (null != this.lastOpenedDate_)
            saveData.setObject(this.lastOpenedDate_, "lastOpenedDate");
        string saveDataPath = NSString.stringWithFormat("%@/%@", new object[]
        {
            Device.documentsDirectory(), 
            "data.plist"
        });

        // Writes to the same documents/data.plist path that init reads back through Encryption.
        Encryption.WriteDictionary(saveData, saveDataPath);
    }

    /// <summary>
    /// This setter, and setFbid, setFbName, setMpWins and setApnTokenSent below, writes the full
    /// state to disk right after assigning.
    /// </summary>
    public void setGid(uint gid)
    {
        this.gid_ = gid;
        this.saveData();
    }

    public void setFbid(string fbid)
    {
        this.fbid_ = fbid;
        this.saveData();
    }

    public void setFbName(string fbname)
    {
        this.fbname_ = fbname;
        this.saveData();
    }

    public void setMpWins(uint mpWins)
    {
        this.mpWins_ = mpWins;
        this.saveData();
    }

    public void setApnTokenSent(bool apnTokenSent)
    {
        this.apnTokenSent_ = apnTokenSent;
        this.saveData();
    }

    /// <summary>
    /// True only while fbid_ is null.
    /// </summary>
    public bool canShowSocialIncentivize()
    {
        if (null != this.fbid_)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Picks an id by source. A set fbid_ gives "f" plus fbid_. Otherwise a gid above zero gives
    /// "g" plus the number, so gid 42 gives "g42". With neither, it returns null.
    /// </summary>
    public string puid()
    {
        if (null != this.fbid_)
        {
            return NSString.stringWithFormat("f%@", new object[]
            {
                this.fbid_
            });
        }
        if (this.gid_ > 0U)
        {
            return NSString.stringWithFormat("g%d", new object[]
            {
                this.gid_
            });
        }
        return null;
    }

    /// <summary>
    /// Same order as puid: fbname_ first, then "Guest" plus gid (42 gives "Guest42"), then
    /// "Unknown".
    /// </summary>
    public string playerName()
    {
        if (null != this.fbname_)
        {
            return this.fbname_;
        }
        if (this.gid_ > 0U)
        {
            return NSString.stringWithFormat("Guest%d", new object[]
            {
                this.gid_
            });
        }
        return "Unknown";
    }

    /// <summary>
    /// Compares for equality only.
    /// </summary>
    public bool isTankFull()
    {
        return this.gasBarsLeft_ == this.gasBarsTotal_;
    }

    /// <summary>
    /// Returns false, without saving or notifying, when gasBarsLeft_ is already at or above the
    /// total. Otherwise it fills the tank, saves and posts updateTank.
    /// </summary>
    public bool refillTank()
    {
        if (this.gasBarsLeft_ < this.gasBarsTotal_)
        {
            this.gasBarsLeft_ = this.gasBarsTotal_;
            saveData();
            NSNotificationCenter.defaultCenter().postNotificationName("updateTank", null, null);
            return true;
        } 
        return false;
    }

    /// <summary>
    /// Adds the bars and clamps to the total. For example, left 5, total 7 and bars 4 gives 9, then
    /// 7. Unlike refillTank, it posts no updateTank notification.
    /// </summary>
    public bool increaseTankByXBars(NSNumber bars)
    {
        if (this.gasBarsLeft_ < this.gasBarsTotal_)
        {
            this.gasBarsLeft_ += bars.intValue();
            this.gasBarsLeft_ = (int) @global.MIN(this.gasBarsLeft_, this.gasBarsTotal_);
            this.saveData();
            return true;
        }
        return false;
    }

    /// <summary>
    /// Uses the same full check as the other increase methods. Because it only runs below the
    /// total, one added bar can at most reach it.
    /// </summary>
    public bool increaseTankByOneBar()
    {
        if (this.gasBarsLeft_ < this.gasBarsTotal_)
        {
            this.gasBarsLeft_++;
            this.saveData();
            return true;
        }
        return false;
    }

    public bool consumeBar()
    {
        return true;
    }

    public void updateGasTankBarsWithTime()
    {
    }

    /// <summary>
    /// Applies only while the current capacity is 14 or less, and then takes the new capacity as
    /// given and refills. For example, total 7 and bars 10 gives 10 bars left. When the tank was
    /// not already full, refillTank has already saved and posted updateTank, so both happen twice.
    /// </summary>
    public bool increaseGasTankBarsTo(int bars)
    {
        if (this.gasBarsTotal_ <= 14)
        {
            this.gasBarsTotal_ = bars;
            this.refillTank();
            this.saveData();
            NSNotificationCenter.defaultCenter().postNotificationName("updateTank", null, null);
            return true;
        }
        return false;
    }

    public string timeLeftForNextBar(bool includeZero)
    {
        // The target is 900 seconds after lastCharge_. timeIntervalSinceNow turns negative once
        // that moment has passed, and the method then returns "FULL".
        NSDate orginalDate = NSDate.dateWithTimeInterval(15*60, this.lastCharge_);
        double elapsedTime = orginalDate.timeIntervalSinceNow();
        if (elapsedTime < 0)
            return "FULL";
        // milliSec holds the remaining minutes as a fraction, sec2 its whole minutes and msec2 the
        // leftover seconds. For example, 150 seconds gives 2.5, then 2 and 30, so "02:30" with
        // includeZero and "2:30" without.
        float milliSec = (float)(elapsedTime / 60);
        int sec2 = (int)milliSec;
        int msec2 = (int)((milliSec-sec2)*60);
        string secLeft, minLeft;
        // Seconds are always padded to two digits. For example, 7.5 seconds gives 0.125 minutes,
        // then 0 and 7, so "00:07" or "0:07".
        if (msec2 < 10)
        {
            secLeft = NSString.stringWithFormat("0%d", new object[]{msec2});
        }
        else
        {
            secLeft = NSString.stringWithFormat("%d", new object[]{msec2});
        }
        if ((sec2 < 10) && (includeZero != false))
        {
            minLeft = NSString.stringWithFormat("0%d", new object[]{sec2});
        }
        else
        {
            minLeft = NSString.stringWithFormat("%d", new object[]{sec2});
        }
        return NSString.stringWithFormat("%@:%@", new object[]{minLeft, secLeft});
    }

    public int norronorCurrentLevelHighScoresId()
    {
        return 1000 * (int)@global.GAMEDATA.currentPackID() + @global.GAMEDATA.currentLevelID();
    }

    public bool increaseGasTank(int a)
    {
        return true;
    }
}
