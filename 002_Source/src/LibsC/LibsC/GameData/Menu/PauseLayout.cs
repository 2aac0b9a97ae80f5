/*
 * Builds and drives the pause screen's contents after a CCB load: it rescales the dirt-band
 * artwork to the screen width, adds three time labels under the star nodes, and keeps the
 * music-off sprite matched to the sound manager's setting. didLoadFromCCB must run before
 * updateTimes, because it creates the labels that updateTimes rewrites. The containing pause menu
 * shows and hides the four button menus through enableMenu and disableMenu.
 */
using cocos2d;

public class PauseLayout : CCLayer
{
    protected MenuItem btnRestart_;
    protected MenuItem btnPlay_;
    protected MenuItem btnExit_;
    protected MenuItem btnMusic_;
    protected CCMenu menuPlay_;
    protected CCMenu menuRestart_;
    protected CCMenu menuExit_;
    protected CCMenu menuMusic_;

    protected CCSprite spriteImageRestart_;
    protected CCSprite spriteImageExit_;

    protected CCSprite disabledMusicSprite_;

    protected CCNode dirtBandsNode_;
    protected CCSprite dirtBandLeft_;
    protected CCSprite dirtBandCenter_;
    protected CCSprite dirtBandRight_;

    protected CCNode star1Node_;
    protected CCNode star2Node_;
    protected CCNode star3Node_;

    protected CCLabelBMFont time1Label_;
    protected CCLabelBMFont time2Label_;
    protected CCLabelBMFont time3Label_;

    protected CCSprite retryNotifier_;
    protected CCLabelTTF retryCountTTF_;

    public CCLabelTTF RetryCountTTF
    {
        get { return (retryCountTTF()); }
    }

    public CCLabelTTF retryCountTTF()
    {
        return retryCountTTF_;
    }

    /// <summary>
    /// Hides only the four menus. The labels, stars and dirt bands stay as they are.
    /// </summary>
    public void disableMenu()
    {
        menuPlay_.setVisible(false);
        menuRestart_.setVisible(false);
        menuExit_.setVisible(false);
        menuMusic_.setVisible(false);
    }

    public void enableMenu()
    {
        menuPlay_.setVisible(true);
        menuRestart_.setVisible(true);
        menuExit_.setVisible(true);
        menuMusic_.setVisible(true);
    }

    /// <summary>
    /// Makes a white, left-aligned label at the parent's origin, showing the time with two
    /// decimals. For example, 7.5 becomes "7.50" and 0 becomes "0.00".
    /// </summary>
    public CCLabelBMFont getLabelWithTime(float time)
    {
        CCLabelBMFont label = (CCLabelBMFont)CCLabelBMFont.labelWithString(NSString.stringWithFormat("%.2f", time), "edo.fnt");
        label.setAlignment(UITextAlignment.Left);
        label.setPosition(new CGPoint(0f, 0f));
        label.setColor(new ccColor3B(255, 255, 255));
        return label;
    }

    /// <summary>
    /// Dereferences the band, star and music sprite fields, so they must already be set when this
    /// runs.
    /// </summary>
    public void didLoadFromCCB()
    {
        CGSize size = Device.getScreenSize();
        // Ratio of the screen width to a 960-wide layout. For example, a width of 1920 gives 2.
        float myDirtBandScale = size.width / 960;
        // Without retina the bands are halved, which the doubling on the node below then cancels.
        // At width 480 the node scale becomes s*2*0.5 = s, and each band ends at half its original
        // size.
        if (!Device.isRetinaEnabled())
        {
            dirtBandLeft_.Scale = dirtBandLeft_.Scale / 2;
            dirtBandRight_.Scale = dirtBandRight_.Scale / 2;
            dirtBandCenter_.Scale = dirtBandCenter_.Scale / 2;
        }
        dirtBandsNode_.Scale = (dirtBandsNode_.Scale * 2) * myDirtBandScale;

        MotoXGame motoXGame = (MotoXGame)@global.MANAGER.gameClass();

        // With no game class, each label shows "0.00" instead of reading the level's star times.
        time1Label_ = getLabelWithTime((motoXGame == null)?0.0f:motoXGame.gameLogic().star1Time());
        star1Node_.addChild(time1Label_);

        time2Label_ = getLabelWithTime((motoXGame == null) ? 0.0f : motoXGame.gameLogic().star2Time());
        star2Node_.addChild(time2Label_);

        time3Label_ = getLabelWithTime((motoXGame == null) ? 0.0f : motoXGame.gameLogic().star3Time());
        star3Node_.addChild(time3Label_);

        bool musicEnabled = @global.MANAGER.soundManager().enabledMusic();
        disabledMusicSprite_.setVisible(!musicEnabled);
    }

    /// <summary>
    /// Rewrites the labels made in didLoadFromCCB with the same two-decimal format. This reads the
    /// game class without a null check.
    /// </summary>
    public void updateTimes()
    {
        MotoXGame motoXGame = (MotoXGame)@global.MANAGER.gameClass();
        time1Label_.setString(NSString.stringWithFormat("%.2f", motoXGame.gameLogic().star1Time()));
        time2Label_.setString(NSString.stringWithFormat("%.2f", motoXGame.gameLogic().star2Time()));
        time3Label_.setString(NSString.stringWithFormat("%.2f", motoXGame.gameLogic().star3Time()));
    }

    /// <summary>
    /// Flips the current music setting. The crossed-out sprite is shown exactly when music ends up
    /// disabled, and the new value is stored back in the sound manager.
    /// </summary>
    public void btnToggleMusic()
    {
        bool musicEnabled = @global.MANAGER.soundManager().enabledMusic();
        musicEnabled = !musicEnabled;

        disabledMusicSprite_.setVisible(!musicEnabled);

        @global.MANAGER.soundManager().setEnabledMusic(musicEnabled);
    }

    public static PauseLayout node()
    {
        return (PauseLayout)(new PauseLayout()).init();
    }
}
