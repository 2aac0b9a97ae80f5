/*
 * Stores one level's progress (stars, time, locked and submitted flags) in Unity PlayerPrefs under
 * keys built from its Number, and mirrors the same values into a dictionary for the pack save.
 */
using UnityEngine;

/// <summary>
/// Numbers run across packs, so each level owns a separate set of PlayerPrefs keys.
/// </summary>
public class LevelInfo
    : NSObject
{

    protected int stars_;
    protected int prevStars_;
    /// <summary>
    /// -1 marks a level with no recorded time, both from init and as the PlayerPrefs default.
    /// </summary>
    protected float time_;
    protected bool locked_;
    protected bool submitted_;
    protected int number_;
    public int Stars
    {
        get
        {
            return this.stars();
        }
        set
        {
            this.setStars(value);
        }
    }
    public int stars()
    {
        return this.stars_;
    }

    public void setStars(int stars)
    {
        this.stars_ = stars;
    }

    public float Time
    {
        get
        {
            return this.time();
        }
        set
        {
            this.setTime(value);
        }
    }
    public float time()
    {
        return this.time_;
    }

    public void setTime(float time)
    {
        this.time_ = time;
    }

    public bool Locked
    {
        get
        {
            return this.locked();
        }
        set
        {
            this.setLocked(value);
        }
    }

    public bool locked()
    {
        return this.locked_;
    }

    public void setLocked(bool locked)
    {
        this.locked_ = locked;
    }
    public bool Submitted
    {
        get
        {
            return this.submitted();
        }
        set
        {
            this.setSubmitted(value);
        }
    }

    public bool submitted()
    {
        return this.submitted_;
    }

    public void setSubmitted(bool submitted)
    {
        this.submitted_ = submitted;
    }
    public int Number
    {
        get
        {
            return this.number();
        }
        set
        {
            this.setNumber(value);
        }
    }

    public int number()
    {
        return this.number_;
    }

    public void setNumber(int number)
    {
        this.number_ = number;
    }

    /// <summary>
    /// These defaults match the ones LoadSaveData uses for missing keys: locked, no stars, time -1,
    /// not submitted.
    /// </summary>
    public override object init()
    {
        if (null != base.init())
        {
            this.time_ = -1f;
            this.stars_ = 0;
            this.locked_ = true;
            this.submitted_ = false;
        }
        return this;
    }

    public void LoadSaveData()
    {
        // Keys look like LevelInfo[31].time. Number must be set before this runs, or the default 0
        // reads level 0's keys.
        string levelPath = ("LevelInfo[" + this.number_) + "].";
        this.time_ = PlayerPrefs.GetFloat(levelPath + "time", -1f);
        this.stars_ = PlayerPrefs.GetInt(levelPath + "stars", 0);
        // Flags are stored as ints. locked defaults to 1, so a level that was never saved loads as
        // locked.
        this.locked_ = 0 != PlayerPrefs.GetInt(levelPath + "locked", 1);
        this.submitted_ = 0 != PlayerPrefs.GetInt(levelPath + "submitted", 0);
    }

    /// <summary>
    /// Reads PlayerPrefs for the current Number rather than the passed dictionary, so Number must
    /// be set first, as PackInfo.setData does.
    /// </summary>
    public void setData(NSMutableDictionary saveData)
    {
        this.LoadSaveData();

    }

    /// <summary>
    /// Writes the PlayerPrefs keys as a side effect and returns the same four values for the pack's
    /// saved entry.
    /// </summary>
    public NSMutableDictionary getSaveData()
    {
        NSMutableDictionary currentData = new NSMutableDictionary().init();
        string levelPath = ("LevelInfo[" + this.number_) + "].";
        PlayerPrefs.SetFloat(levelPath + "time", this.time_);
        PlayerPrefs.SetInt(levelPath + "stars", this.stars_);
        PlayerPrefs.SetInt(levelPath + "locked",  this.locked_? 1 : 0);
        PlayerPrefs.SetInt(levelPath + "submitted", this.submitted_ ? 1 : 0);
        currentData.setObject(NSNumber.numberWithInt(this.stars_), "stars");
        currentData.setObject(NSNumber.numberWithFloat(this.time_), "time");
        currentData.setObject(NSNumber.numberWithBool(this.locked_), "locked");
        currentData.setObject(NSNumber.numberWithBool(this.submitted_), "submitted");
        return currentData;
    }

}
