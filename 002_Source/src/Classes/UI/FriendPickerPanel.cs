/*
 * Declares fields for a friend-picking layer: friend collections and key arrays for players and
 * non-players, cell arrays, two labels, a scroller node, and drag and scroll values. Only node and
 * an empty constructor are defined here, so a new panel has all these fields unset.
 */
using CocosSharp;
using CocosDenshion;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;
public class FriendPickerPanel : CCLayer
{
    protected object            target_;
    protected CGSize            screenSize_;
    protected NSMutableDictionary            friendsList_;
    protected NSMutableDictionary            friendsPlayingList_;
    protected NSMutableArray            friendFBIDKeys_;
    protected NSMutableArray            friendPlayingFBIDKeys_;
    protected NSMutableArray            friendCells_;
    protected NSMutableArray            friendPlayingCells_;
    protected NSMutableArray            tmpCells_;
    
    protected float             cellDistance_;
    protected int             friendCount_;
    protected int             friendsPlayingCount_;    
    protected CCLabelTTF            friendsPlayingTTF_;
    protected CCLabelTTF            friendsNotPlayingTTF_;
    protected CCNode            friendScroller_;
    protected bool            dragging_;
    protected CGPoint            lastPosition_;
    protected CGPoint            beginPosition_;
    protected float             scrollSpeed_;
    
    /// <summary>
    /// Creates the panel, runs init through the NSObject base and casts the result back to
    /// FriendPickerPanel.
    /// </summary>
    public static FriendPickerPanel node()
    {
        return (FriendPickerPanel)((NSObject)(new FriendPickerPanel())).init();
    }
    public FriendPickerPanel()
    {
    }
}
