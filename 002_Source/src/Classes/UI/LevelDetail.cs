/*
 * Layer with fields for a level detail view: level label and number, delegate, own score cell,
 * panels, scroller, loading nodes, leaderboard buttons and position, and a race button. Only node,
 * an empty constructor and an empty close are defined, so nothing here fills these fields.
 */
using CocosSharp;
using CocosDenshion;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using MiviTor.Utils;


public class LevelDetail : CCLayer
{
	protected  CCLabelTTF _levelLabel;
    protected int _levelNumber;
    
    protected object _delegate;
    
    protected PlayerScoreCell _ownCell;
    protected Panel _frontPanel;
	protected Panel _backPanel;
    protected Panel _myBackPanel;
	protected ContentScroller _scroller;
    protected CCNode _incentivizeNode;
    
    LoadingScreen loadingScreen_;
    
    protected CCNode _resNode;
    protected CCNode _loadingBike;
    
    protected bool _isLoaded;
    
	protected CCMenuItem _globalBtn;
	protected CCMenuItem _friendsBtn;
    
    protected int _leaderboardPos;
    
	protected CCMenu _menu;
	protected CCMenuItem _raceBtn;

    public void close()
    {
    }
    
    
    /// <summary>
    /// Creates the layer and returns the result of init cast back to LevelDetail.
    /// </summary>
    public static LevelDetail node()
    {
        return (LevelDetail)(new LevelDetail()).init();
    }
    public LevelDetail()
    {
    }
}
