/// <summary>
/// Holds the chosen bike and keeps bike assets in step with it. Setting the bike points the
/// resource manager's Moto prefab alias at that bike's prefab name, and the file-name helpers build
/// on the display name from getBikeName. loadedCurrentBike_ and loadedGhostBike_ record whose
/// sprite sheets are in the shared frame cache. The two update methods load a new sheet while
/// keeping any sheet the other slot still uses.
/// </summary>
public class ContentConfig : NSObject
{
    protected BikeId selectedBike_;
    protected BikeId loadedCurrentBike_;
    protected BikeId loadedGhostBike_;

    protected NSMutableDictionary contentState_;

    #region SelectedBike

    public BikeId SelectedBike
    {
        get { return this.selectedBike(); }
    }

    public BikeId selectedBike()
    {
        return this.selectedBike_;
    }

    #endregion


    public override object init()
    {
        if (base.init() != null)
        {
            @global.CCLOG("Initializing GameConfig class!");

            // Both loaded slots start as BIKE_NONE, so the first updateCurrentBikeResourceState
            // sees them as equal and unloads nothing.
            this.selectedBike_ = BikeId.BIKE_MAIN;
            this.loadedGhostBike_ = BikeId.BIKE_NONE;
            this.loadedCurrentBike_ = BikeId.BIKE_NONE;

            this.updateSelectedBike();

        }

        return this;
    }

    public void updateSelectedBike()
    {
        @global.MANAGER.resourceManager().setPrefabAlias("Moto", this.getBikeReference(this.selectedBike_));
    }

    public void setBike(BikeId bikeId)
    {
        this.selectedBike_ = bikeId;
        this.updateSelectedBike();
    }

    /// <summary>
    /// Maps the numeric bike id to a display name; ids not listed, such as 1 and 10, return null.
    /// </summary>
    public string getBikeName(BikeId bikeId)
    {
        switch ((int)bikeId)
        {
            case 0:
                return "Main Bike";
            case 2:
                return "Pizza Bike";
            case 3:
                return "Pocket Bike";
            case 4:
                return "MonoCycle";
            case 6:
                return "Xtreme Bike";
            case 8:
                return "Mercenary Bike";
            case 5:
                return "Apocalyptic Bike";
            case 7:
                return "Harley Bike";
            case 9:
                return "Dynamite Bike";
            case 11:
                return "Gas Bike";
            case 12:
                return "Neon Bike";
            case 13:
                return "MX1";
            case 14:
                return "MX2";
            case 15:
                return "MX3";
            case 16:
                return "MX4";
            case 17:
                return "MX5";
            default:
                return null;
        }
    }

    /// <summary>
    /// Spaces are stripped from the display name, e.g. Xtreme Bike becomes XtremeBikeFrame.png.
    /// </summary>
    public string getBikeFrameTexture(BikeId BikeId)
    {
        string name;

        name = this.getBikeName(BikeId);


        string finalStr = NSString.stringByReplacingOccurrencesOfString(name, " ", "");

        return NSString.stringWithFormat("%@Frame.png", finalStr);
    }

    /// <summary>
    /// Example: Pocket Bike gives PocketBikePref, the prefab name that updateSelectedBike stores as
    /// the Moto alias.
    /// </summary>
    public string getBikeReference(BikeId BikeId)
    {
        string name;

        name = this.getBikeName(BikeId);

        string finalStr = NSString.stringByReplacingOccurrencesOfString(name, " ", "");


        return NSString.stringWithFormat("%@Pref", finalStr);
    }

    /// <summary>
    /// Example: Neon Bike gives NeonBike.plist, which loadUnloadBikeResources resolves to a full
    /// path through Device.
    /// </summary>
    public string getBikeSpriteSheetPlist(BikeId BikeId)
    {
        string name;

        name = this.getBikeName(BikeId);

        string finalStr = NSString.stringByReplacingOccurrencesOfString(name, " ", "");

        return NSString.stringWithFormat("%@.plist", finalStr);
    }

    /// <summary>
    /// The same full path is used to add and to remove frames, so a load and an unload of one bike
    /// id match in the shared frame cache.
    /// </summary>
    public void loadUnloadBikeResources(BikeId bikeID, bool load)
    {
        string str;
        string fullPath;

        str = this.getBikeSpriteSheetPlist(bikeID);

        fullPath = Device.getFullFilePath(str);


        if (load)
        {
            CCSpriteFrameCache.sharedSpriteFrameCache().addSpriteFramesWithFile(fullPath);
        }
        else
        {
            CCSpriteFrameCache.sharedSpriteFrameCache().removeSpriteFramesFromFile(fullPath);
        }
    }

    /// <summary>
    /// Bike 0 uses wheelD.png; any other id appends its number, e.g. id 6 gives wheelD6.png. It
    /// reads the selected bike, not the loaded one.
    /// </summary>
    public string getWheelDestroyedSprite()
    {
        if ((int)this.selectedBike_ == 0)
        {
            return "wheelD.png";
        }

        return NSString.stringWithFormat("wheelD%d.png", ((int)selectedBike_));
    }

    public void loadBikeResources(BikeId bikeID)
    {
        this.loadUnloadBikeResources(bikeID, true);
    }
    public void unloadBikeResources(BikeId bikeID)
    {
        this.loadUnloadBikeResources(bikeID, false);
    }

    /// <summary>
    /// Acts only when the selection has changed. Example: with current 0, ghost 0 and selection 6,
    /// sheet 0 stays because the ghost uses it, sheet 6 is loaded and current becomes 6.
    /// </summary>
    public void updateCurrentBikeResourceState()
    {
        if (this.selectedBike_ != this.loadedCurrentBike_)
        {
            if (this.loadedCurrentBike_ != this.loadedGhostBike_)
            {
                this.unloadBikeResources(this.loadedCurrentBike_);
            }

            this.loadBikeResources(this.selectedBike_);
            this.loadedCurrentBike_ = this.selectedBike_;
        }
    }

    /// <summary>
    /// Mirrors the current-bike update: the old ghost sheet is unloaded only when it is not the
    /// selected bike's, then the new ghost sheet is loaded.
    /// </summary>
    public void updateGhostBikeResourceState(BikeId bikeId)
    {
        if (bikeId != this.loadedGhostBike_)
        {
            if (this.loadedGhostBike_ != this.selectedBike_)
            {
                this.unloadBikeResources(this.loadedGhostBike_);
            }

            this.loadBikeResources(bikeId);
            this.loadedGhostBike_ = bikeId;
        }
    }
}
