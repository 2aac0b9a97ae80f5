/// <summary>
/// Groups a pack's levels with its stars, completed-level count and locked flag, and converts them
/// to and from a save dictionary. Fresh packs get exactly 30 levels from createLevelInfo, while
/// loaded packs get one level per stored entry. Either way, levels are numbered on from the
/// starting number the caller passes, and each level's own values come from PlayerPrefs.
/// </summary>
public class PackInfo
    : NSObject
{
    protected int stars_;
    protected int completedLevels_;
    protected bool locked_;
    protected NSMutableArray levels_;
    public NSMutableArray Levels
    {
        get
        {
            return this.levels();
        }
        set
        {
            this.setLevels(value);
        }
    }

    public NSMutableArray levels()
    {
        return this.levels_;
    }

    public void setLevels(NSMutableArray levels)
    {
        this.levels_ = levels;
    }

    /// <summary>
    /// Builds a pack straight from saved data. initWithDictionary calls the base init rather than
    /// this class's init, so stars, count and lock come only from setData.
    /// </summary>
    public static object PackInfoWithDictionary(NSMutableDictionary dictionary, int levelNumber)
    {
        return new PackInfo().initWithDictionary(dictionary, levelNumber);
    }

    public virtual object initWithDictionary(NSMutableDictionary dictionary, int levelNumber)
    {
        if (null != base.init())
        {
            this.setData(dictionary, levelNumber);
        }
        return this;
    }

    public override object init()
    {
        if (null != base.init())
        {
            this.stars_ = 0;
            this.completedLevels_ = 0;
            this.locked_ = false;
        }
        return this;
    }

    /// <summary>
    /// Replaces any existing levels. With levelNumber 30, it makes levels 30 through 59, each
    /// loading its stored state.
    /// </summary>
    public void createLevelInfo(int levelNumber)
    {
        this.levels_ = new NSMutableArray().init();
        for (int i = 0; i < 30; i++)
        {
            LevelInfo level = (LevelInfo)new LevelInfo().init();
            level.Number = levelNumber++;
            level.LoadSaveData();
            this.levels_.addObject(level);
        }
    }

    public void setData(NSMutableDictionary saveData, int levelNumber)
    {
        // Stars are read as a float and truncated to int. getSaveData writes them back as an int.
        this.stars_ = (int)saveData.objectForKey("stars").floatValue();
        this.completedLevels_ = saveData.objectForKey("completedLevels").intValue();
        this.locked_ = saveData.objectForKey("locked").boolValue();
        NSMutableArray levels = (NSMutableArray)saveData.objectForKey("levels");
        this.levels_ = new NSMutableArray().init();
        if (null != levels)
        {
            foreach (NSMutableDictionary curLevel in levels)
            {
                LevelInfo level = (LevelInfo)new LevelInfo().init();
                level.Number = levelNumber++;
                level.setData(curLevel);
                this.levels_.addObject(level);
                // Each unlocked level overwrites the value in turn, so after the loop it holds the
                // number of the last unlocked level in this pack.
                if (!level.Locked)
                {
                    @global.GAMEDATA.LatestUnlockedLevel = level.Number;
                }
            }
        }


    }

    /// <summary>
    /// Uses the same keys that setData reads. Each level's getSaveData also writes that level to
    /// PlayerPrefs.
    /// </summary>
    public NSMutableDictionary getSaveData()
    {
        NSMutableDictionary currentDictionary = new NSMutableDictionary().init();
        currentDictionary.setObject(NSNumber.numberWithInt(this.stars_), "stars");
        currentDictionary.setObject(NSNumber.numberWithInt(this.completedLevels_), "completedLevels");
        currentDictionary.setObject(NSNumber.numberWithBool(this.locked_), "locked");
        NSMutableArray levelDataArray = new NSMutableArray().init();
        if (this.levels_ != null)
        {
            foreach (LevelInfo level in this.levels_)
            {
                NSMutableDictionary curLevelData = level.getSaveData();
                levelDataArray.addObject(curLevelData);
            }
        }
        currentDictionary.setObject(levelDataArray, "levels");
        return currentDictionary;
    }
}
