/*
 * Drives a vertically scrolling menu panel that shows one of three layouts: two challenge lists
 * split by whose turn it is, two friend lists split by who is already playing, or a pair of
 * new-game buttons. loadLayout picks the layout, adds the top buttons through addTopButton and
 * schedules update. Each frame, update lays out the visible cells of both lists through updateList
 * and applies momentum and easing to keep the content inside the panel bounds. The touch handlers
 * drag the content and hand their speed to update as momentum. They cancel a button press once the
 * finger moves vertically, and turn a sideways swipe on a challenge bar into a gesture whose
 * result is forwarded to the parent layer.
 */
using System;
using System.Collections.Generic;

public class MultiplayerScroller : MenuLayer, ButtonDelegate
{
    // Member Variables
    protected CGSize screenSize_;
    /// <summary>
    /// Set while a challenge bar is being swiped sideways. It keeps selectedButton_ alive through
    /// buttonUnselected, blocks challengeClick, and is cleared in ccTouchesEnded.
    /// </summary>
    protected bool deletingChallenge_;
    protected NSMutableArray tmpCells_;
    /// <summary>
    /// Set while the user holds the content pulled below startScrollerPos_. On release, update
    /// consumes it once and, for the challenge layout, asks the multiplayer system to sync
    /// challenges.
    /// </summary>
    protected bool needsUpdate_;
    /// <summary>
    /// False after disableAllButtons; touch begin and move then return at once.
    /// </summary>
    protected bool menuEnabled_;
    protected EmptyBar emptyBar1_;
    protected EmptyBar emptyBar2_;
    protected CCNode challengeScroller_;
    protected CCLabelTTF label1TTF_;
    protected CCLabelTTF label2TTF_;
    /// <summary>
    /// True between touch begin and touch end; update only applies momentum and easing when it is
    /// false.
    /// </summary>
    protected bool dragging_;
    protected CGPoint lastPosition_;
    protected CGPoint beginPosition_;
    /// <summary>
    /// Last per-move vertical finger delta. update subtracts it from the content position each
    /// frame and decays it.
    /// </summary>
    protected float scrollSpeed_;
    /// <summary>
    /// Button currently pressed, recorded by buttonSelected; on challenge bars its grandparent is
    /// the Challenge node.
    /// </summary>
    protected MenuItem selectedButton_;
    /// <summary>
    /// Resting Y of the content. update eases back here when the content is pulled below it or is
    /// too short to scroll.
    /// </summary>
    protected float startScrollerPos_;
    /// <summary>
    /// Grows by each top button's height in addTopButton, so both lists start below those buttons.
    /// </summary>
    protected float startDistance_; // distance from top
    protected float scrollerWidth_;
    protected float panelHeight_;
    /// <summary>
    /// Row pitches of challenge and friend cells, set in didLoadFromCCB.
    /// </summary>
    protected float challengeDistance_;
    protected float friendCellDistance_;
    // Friend List for Select Friend
    protected NSMutableDictionary friendsList_;
    protected NSMutableDictionary friendsPlayingList_;
    protected int friendsPlayingCount_;
    protected int friendCount_;
    /// <summary>
    /// Sorted friend cells, not playing and playing, each indexed 0..n-1 by friendsReceived; null
    /// until that runs.
    /// </summary>
    protected NSMutableArray friendFBIDCells_;
    protected NSMutableArray friendPlayingFBIDCells_;
    // end Friend List
    protected ScrollerType type_;
    
    // Properties
    public ScrollerType Type { get { return type(); } }
    public MenuItem SelectedButton { get { return selectedButton(); } }
    
    // Methods
    public ScrollerType type()
    {
        return type_;
    }
    
    public MenuItem selectedButton()
    {
        return selectedButton_;
    }
    
    public override object init()
    {
        if (base.init() != null)
        {
            screenSize_ = CCDirector.sharedDirector().winSize();
            tmpCells_ = new NSMutableArray().init();
            
            menuEnabled_ = true;
            needsUpdate_ = false;
            deletingChallenge_ = false;
        }
        return this;
    }
    
    /// <summary>
    /// Counts per layout feed update and panelHeight. List 1 is the upper section (my turn, or
    /// friends playing), list 2 the lower one, and the new-game layout has no list rows.
    /// </summary>
    public int getList1Count()
    {
        switch ((int)type_)
        {
        case (int)ScrollerType.SCROLLER_CHALLENGE:
            return @global.GAMEMANAGER.multiplayerSystem().myTurnChallengeCount();
        case (int)ScrollerType.SCROLLER_SELECTFRIEND:
            return friendsPlayingCount_;
        case (int)ScrollerType.SCROLLER_NEWGAME:
            return 0;
        }
        return 0;
    }
    
    public int getList2Count()
    {
        switch ((int)type_)
        {
        case (int)ScrollerType.SCROLLER_CHALLENGE:
            return @global.GAMEMANAGER.multiplayerSystem().theirTurnChallengeCount();
        case (int)ScrollerType.SCROLLER_SELECTFRIEND:
            return friendCount_;
        case (int)ScrollerType.SCROLLER_NEWGAME:
            return 0;
        }
        return 0;
    }
    
    /// <summary>
    /// Returns the same sections as the count methods; the challenge lists are fetched from the
    /// multiplayer system on every call, so they follow its current contents.
    /// </summary>
    public NSMutableArray getList1()
    {
        switch ((int)type_)
        {
        case (int)ScrollerType.SCROLLER_CHALLENGE:
            return @global.GAMEMANAGER.multiplayerSystem().challengesMyTurn();
        case (int)ScrollerType.SCROLLER_SELECTFRIEND:
            return friendPlayingFBIDCells_;
        case (int)ScrollerType.SCROLLER_NEWGAME:
        return new NSMutableArray().init();
        }
        return null;
    }
    
    public NSMutableArray getList2()
    {
        switch ((int)type_)
        {
        case (int)ScrollerType.SCROLLER_CHALLENGE:
            return @global.GAMEMANAGER.multiplayerSystem().challengesTheirTurn();
        case (int)ScrollerType.SCROLLER_SELECTFRIEND:
            return friendFBIDCells_;
        case (int)ScrollerType.SCROLLER_NEWGAME:
        return new NSMutableArray().init();
        }
        
        return null;
    }
    
    /// <summary>
    /// Lower scroll limit for the content. Each section with zero rows still counts one row for its
    /// empty bar, plus both section labels and the top-button area held in startDistance_. Example,
    /// challenge layout with 3 my-turn and 0 their-turn challenges: (3 + 1) * 105 + startDistance_
    /// + 2 * label height.
    /// </summary>
    public float panelHeight()
    {
        switch ((int)type_)
        {
        case (int)ScrollerType.SCROLLER_CHALLENGE:
            int cellCount = getList1Count();
            int cellCount1 = cellCount == 0 ? 1 : cellCount;
            int cellCount2 = getList2Count();
            int cellCount3 = cellCount2 == 0 ? 1 : cellCount2;
            int totalCount = cellCount1 + cellCount3;
            return (challengeDistance_ * totalCount) + startDistance_ + label1TTF_.Dimensions.height * 2;
        case (int)ScrollerType.SCROLLER_SELECTFRIEND:
            int cellFriendCount = friendCount_;
            int cellFriendCount1 = cellFriendCount == 0 ? 1 : cellFriendCount;
            int cellFriendPlayingCount = friendsPlayingCount_;
            int cellFriendPlayingCount1 = cellFriendPlayingCount == 0 ? 1 : cellFriendPlayingCount;
            return (friendCellDistance_ * cellFriendPlayingCount1) + (friendCellDistance_ * cellFriendCount1) +
                label1TTF_.Dimensions.height * 2 + startDistance_;
        case (int)ScrollerType.SCROLLER_NEWGAME:
        return 100;
        }
        return 0;
    }
    
    /// <summary>
    /// Row pitch used by updateList and for offsetting the second section; the new-game layout
    /// reuses the friend pitch.
    /// </summary>
    public float cellDistance()
    {
        switch ((int)type_)
        {
        case (int)ScrollerType.SCROLLER_CHALLENGE:
            return challengeDistance_;
        case (int)ScrollerType.SCROLLER_SELECTFRIEND:
            return friendCellDistance_;
        case (int)ScrollerType.SCROLLER_NEWGAME:
            return friendCellDistance_;
        }
        return 0.0f;
    }
    
    /// <summary>
    /// Comparator for sortedArrayUsingFunction. The context must be a dictionary keyed by
    /// FacebookID that holds both cells; cells are ordered by Name.
    /// </summary>
    private static NSComparisonResult sort(object obj1, object obj2, object context)
    {
        FriendCell fc1 = (FriendCell)((NSMutableDictionary)context).objectForKey(((FriendCell)obj1).FacebookID);
        FriendCell fc2 = (FriendCell)((NSMutableDictionary)context).objectForKey(((FriendCell)obj2).FacebookID);
        return NSString.compare(fc1.Name, fc2.Name);
    }
    
    public void friendsReceived(object target)
    {
        MultiplayerSystem multiplayerSystem = GameManager.sharedGameManager().multiplayerSystem();
        friendsList_ = multiplayerSystem.friendsList();
        friendsPlayingList_ = multiplayerSystem.friendsPlayingList();
        friendsPlayingCount_ = friendsPlayingList_.count();
        
        // The not-playing list is all friends minus the playing ones, so the two sections never
        // share a cell; friendCount_ is taken after the removal.
        friendFBIDCells_ = NSMutableArray.arrayWithArray((((NSDictionary)friendsList_).allValues()));
        friendPlayingFBIDCells_ = NSMutableArray.arrayWithArray((((NSDictionary)friendsPlayingList_).allValues()));
        ((NSMutableArray)friendFBIDCells_).removeObjectsInArray(friendPlayingFBIDCells_);
        friendCount_ = friendFBIDCells_.count();

        // Each list is sorted with its own dictionary as context, so the lookup in sort finds the
        // cell.
        friendFBIDCells_ = (NSMutableArray)friendFBIDCells_.sortedArrayUsingFunction(sort, (object)friendsList_);
        friendPlayingFBIDCells_ = (NSMutableArray)friendPlayingFBIDCells_.sortedArrayUsingFunction(sort, (object)friendsPlayingList_);
        
        // Index is the row number within the sorted list; updateList uses it both for the visible
        // window and for the cell's Y.
        int i = 0;
        if (friendFBIDCells_ != null)
        {
            foreach (FriendCell fc in friendFBIDCells_)
            {
                fc.Index = i++;
            }
        }
        
        i = 0;
        if (friendPlayingFBIDCells_ != null)
        {
            foreach (FriendCell fc in friendPlayingFBIDCells_)
            {
                fc.Index = i++;
            }
        }
        
        global.CCLOG("Loaded. Friends: %d Playing: %d", friendCount_, friendsPlayingCount_);
    }
    
    
    /// <summary>
    /// Adds one full-width button in its own XMenu at the current startDistance_ below the content
    /// top, then grows startDistance_ so the next button and the lists sit below it. Example:
    /// startDistance_ 40 and height 60 place the menu centre at y -10 and leave startDistance_ at
    /// 100. The selector is sent to Parent. Tag 0 marks it as a top button, which the swipe check
    /// in ccTouchesMoved skips.
    /// </summary>
    public MenuItem addTopButton(CGSize buttonSize, SEL sel)
    {
        XMenu menu = (XMenu)new XMenu().init();
        menu.Delegate = this;
        MenuItem button = (MenuItem)MenuItem.itemWithTarget(Parent, sel);
        button.Delegate = this;
        button.ClickScale = 1.05f;
        button.Tag = 0;
        button.setContentSize(buttonSize);
        menu.addChild(button);
        challengeScroller_.addChild(menu);
        menu.setPosition(new CGPoint(buttonSize.width / 2, -startDistance_ + buttonSize.height / 2));
        addButton(button);
        startDistance_ += buttonSize.height;
        return button;
    }
    
    /// <summary>
    /// Uses scrollerWidth_ from didLoadFromCCB. Each branch sets startDistance_ from label 1's
    /// position before any addTopButton call, since the buttons stack from that value.
    /// </summary>
    public void loadLayout(ScrollerType type)
    {
        type_ = type;
        switch (type)
        {
        case ScrollerType.SCROLLER_CHALLENGE:
        {
            label1TTF_.String = "Your Turn";
            label2TTF_.String = "Their Turn";
            startDistance_ = -label1TTF_.Position.y;
            var buttonSmallSize = 60;
            var panel = (Panel)new Panel().init();
            var newGameButton = addTopButton(new CGSize(scrollerWidth_, buttonSmallSize), new SEL("NewGameClick"));
            panel.setFrameSize(new CGSize(scrollerWidth_, buttonSmallSize));
            panel.Position = new CGPoint(scrollerWidth_ / 2, buttonSmallSize / 2);
            newGameButton.addChild(panel);
            var newChallengeLabel = CCLabelTTF.labelWithString("NEW GAME", "edo sz.ttf", 35, new CGSize(400, 50),
                UITextAlignment.UITextAlignmentCenter);
            newGameButton.addChild(newChallengeLabel);
            newChallengeLabel.setPosition(panel.Position);
            var newGameBackground = CCSprite.spriteWithSpriteFrameName("ButtonSmallOrange.png");
            var newGameIcon = CCSprite.spriteWithSpriteFrameName("plusButton.png");
            newGameBackground.Scale = 0.65f;
            newGameButton.addChild(newGameBackground);
            newGameButton.addChild(newGameIcon);
            newGameBackground.Position = new CGPoint(scrollerWidth_ * 0.9f, buttonSmallSize / 2);
            newGameBackground.Rotation = -3.0f;
            newGameIcon.Position = newGameBackground.Position;
            newGameIcon.Rotation = -3.0f;

            // Label 1 moves under the top buttons, to the startDistance_ they accumulated.
            label1TTF_.Position = new CGPoint(0.0f, -startDistance_);
            emptyBar1_ = (EmptyBar)EmptyBar.EmptyBarWithText("No Challenges");
            emptyBar2_ = (EmptyBar)EmptyBar.EmptyBarWithText("No Challenges");
        }
            break;
        case ScrollerType.SCROLLER_NEWGAME:
        {
            label1TTF_.String = "Recently Raced";
            startDistance_ = -label1TTF_.Position.y;
            float buttonSmallSize = 80.0f * Device.positionMultiplier();
            var panel = (Panel)new Panel().init();
            var randomOpponentButton = addTopButton(new CGSize(scrollerWidth_, buttonSmallSize), new SEL("RandomOpponentClick"));
            panel.setFrameSize(new CGSize(scrollerWidth_, buttonSmallSize));
            panel.Position = new CGPoint(scrollerWidth_ / 2, buttonSmallSize / 2);
            randomOpponentButton.addChild(panel);
            var newChallengeLabel = CCLabelBMFont.labelWithString("CHALLENGE A\nRANDOM PLAYER", "edo.fnt");
            newChallengeLabel.Alignment = UITextAlignment.UITextAlignmentCenter;
            newChallengeLabel.Scale = 0.8f;
            var newGameBackground = CCSprite.spriteWithSpriteFrameName("ButtonBigOrange.png");
            newGameBackground.ScaleX = 1.75f;
            newGameBackground.ScaleY = 1.0f;
            randomOpponentButton.addChild(newGameBackground);
            randomOpponentButton.addChild(newChallengeLabel);
            newGameBackground.Position = new CGPoint(scrollerWidth_ * 0.5f, buttonSmallSize * 0.5f);
            newChallengeLabel.Position = new CGPoint(scrollerWidth_ * 0.51f, buttonSmallSize * 0.5f);
            newGameBackground.Rotation = 0;
            
            panel = (Panel)new Panel().init();
            var facebookOpponentButton = addTopButton(new CGSize(scrollerWidth_, buttonSmallSize), new SEL("FriendOpponentClick"));
            panel.setFrameSize(new CGSize(scrollerWidth_, buttonSmallSize));
            panel.Position = new CGPoint(scrollerWidth_ / 2, buttonSmallSize / 2);
            facebookOpponentButton.addChild(panel);
            var buttonText = "CHALLENGE A\nFACEBOOK FRIEND";
            newGameBackground = CCSprite.spriteWithSpriteFrameName("ButtonBigBlue.png");
            var newGameIcon = CCSprite.spriteWithSpriteFrameName("login_fbIcon.png");
            newChallengeLabel = CCLabelBMFont.labelWithString(buttonText, "edo.fnt");
            newChallengeLabel.Alignment = UITextAlignment.UITextAlignmentCenter;
            newChallengeLabel.Scale = 0.8f;
            newGameBackground.ScaleX = 1.75f;
            newGameBackground.ScaleY = 1.0f;
            facebookOpponentButton.addChild(newGameBackground);
            facebookOpponentButton.addChild(newChallengeLabel);
            newGameBackground.Position = new CGPoint(scrollerWidth_ * 0.5f, buttonSmallSize * 0.5f);
            newChallengeLabel.Position = new CGPoint(scrollerWidth_ * 0.48f, buttonSmallSize * 0.5f);
            newGameBackground.Rotation = 0;
            facebookOpponentButton.addChild(newGameIcon);
            newGameIcon.Position = new CGPoint(scrollerWidth_ * 0.71f, buttonSmallSize * 0.5f);
            
            label1TTF_.Visible = false;
            label2TTF_.Visible = false;
            label1TTF_.Position = new CGPoint(0.0f, -startDistance_);
            // Centres the scroller horizontally; with a 1024-wide screen the scroller is 768 wide
            // and x becomes 128.
            challengeScroller_.Position = new CGPoint(screenSize_.width / 2 - scrollerWidth_ / 2, challengeScroller_.Position.y);
        }
            break;
        case ScrollerType.SCROLLER_SELECTFRIEND:
        {
            label1TTF_.String = "Friends Playing";
            label2TTF_.String = "Friends Not Playing";
            startDistance_ = -label1TTF_.Position.y;

            // Builds the friend lists now only if the multiplayer system already has them.
            // Otherwise the arrays stay null and both counts stay zero, so update shows the two
            // empty bars.
            if (GameManager.sharedGameManager().multiplayerSystem().friendsList() != null)
            {
                friendsReceived(null);
            }
            emptyBar1_ = (EmptyBar)EmptyBar.EmptyBarWithText("No Friends Playing");
            emptyBar2_ = (EmptyBar)EmptyBar.EmptyBarWithText("You have no Friends :(");
        }
            break;
        }
        // Shifts the content down a full screen. update then closes half of the gap to
        // startScrollerPos_ each frame, which gives a slide-in.
        challengeScroller_.Position = new CGPoint(challengeScroller_.Position.x, challengeScroller_.Position.y - screenSize_.height);
        enableBarButtons();
        // update runs every frame from here on.
        schedule(new SEL("update"));
    }
    
    public void didLoadFromCCB()
    {
        global.CCLOG("Multiplayer Scroller Did Load From CCB");
        challengeDistance_ = 105.0f;
        if (!Device.isRetinaEnabled())
        {
            challengeDistance_ *= 2;
        }
        friendCellDistance_ = 80.0f;
        if (!Device.isRetinaEnabled())
        {
            friendCellDistance_ *= 2;
        }
        scrollerWidth_ = screenSize_.width * 0.75f;
        // Records the content's current Y as its resting position, used by update as the lower
        // scroll bound.
        startScrollerPos_ = challengeScroller_.Position.y;
        global.CCLOG("Defined startScrollerPos_ at %f", startScrollerPos_);
    }
    
    /// <summary>
    /// Loads only the cells whose rows fall in a screen-high window and unloads the rest. startId
    /// is the number of rows the content has scrolled past the section start; endId adds one screen
    /// of rows and is clamped to count - 1. Example: height 768, startY 200, pitch 105, content y
    /// 1200 give a reference of 968, a window of 7 rows, startId 2 and endId 9. Indices 2 to 9 then
    /// load at y -(200 + index * 105).
    /// </summary>
    public void updateList(NSMutableArray cells, float startY, int count)
    {
        float referencePos = screenSize_.height + startY;
        float distance = cellDistance();
        int distance1 = (int)(screenSize_.height / distance);
        int startId = (int)((challengeScroller_.Position.y - referencePos) / distance);
        int endId = startId + distance1;
        if (startId < 0)
        {
            startId = 0;
        }
        if (endId >= count)
        {
            endId = count - 1;
        }
        if (cells != null)
        {
            foreach (MultiplayerBarProtocol cell in cells)
            {
                if (cell.index() >= startId && cell.index() < endId + 1)
                {
                    if (cell.load(challengeScroller_))
                    {
                        cell.setY(-(startY + cell.index() * distance));
                    }
                }
                else
                {
                    cell.unload();
                }
            }
        }
    }
    
    /// <summary>
    /// Each frame lays out section 1, then section 2 below it, then, unless a finger is down,
    /// applies momentum and bounds.
    /// </summary>
    public override void update(float delta)
    {
        float startY1 = startDistance_ + label1TTF_.Dimensions.height;
        int count1 = getList1Count();
        NSMutableArray list1 = getList1();
        if (count1 > 0)
        {
            // Empty bars exist only for the challenge and friend layouts, so every use is guarded
            // against the new-game layout.
            if (type_ != ScrollerType.SCROLLER_NEWGAME && emptyBar1_.loaded())
            {
                emptyBar1_.unload();
            }
            updateList(list1, startY1, count1);
        }
        else if (type_ != ScrollerType.SCROLLER_NEWGAME)
        {
            // An empty section still takes one row for its empty bar, so count1 becomes 1 and
            // pushes section 2 down by one pitch.
            count1 = 1;
            if (!emptyBar1_.loaded())
            {
                emptyBar1_.load(challengeScroller_);
                emptyBar1_.setY(-startY1);
            }
        }
        if (type_ != ScrollerType.SCROLLER_NEWGAME)
        {
            // Section 2 starts below the top buttons, both labels and count1 rows; label 2 sits
            // one label height above that start.
            float startY2 = startDistance_ + label1TTF_.Dimensions.height*2 + cellDistance() * count1;
            int count2 = getList2Count();
            label2TTF_.Position = new CGPoint(0, -startY2 + label1TTF_.Dimensions.height);
            NSMutableArray list2 = getList2();
            if (count2 > 0)
            {
                if (type_ != ScrollerType.SCROLLER_NEWGAME && emptyBar2_.loaded())
                {
                    emptyBar2_.unload();
                }
                updateList(list2, startY2, count2);
            }
            else if (type_ != ScrollerType.SCROLLER_NEWGAME)
            {
                count2 = 1;
                if (!emptyBar2_.loaded())
                {
                    emptyBar2_.load(challengeScroller_);
                    emptyBar2_.setY(-startY2);
                }
            }
        }
        if (!dragging_)
        {
            // Bounds are recomputed each frame because the list counts can change.
            panelHeight_ = panelHeight();
            // Momentum loses a twentieth per frame, e.g. 20, 19, 18.05.
            scrollSpeed_ -= scrollSpeed_ / 20;
            float endDistance;
            // Below the rest position, or with content too short to scroll: any pending pull is
            // consumed, and the content closes half the gap to startScrollerPos_ each frame, e.g.
            // from 200 toward 300 it moves to 250 with no speed.
            if (panelHeight_ <= startScrollerPos_ || challengeScroller_.Position.y < startScrollerPos_)
            {
                if (needsUpdate_)
                {
                    if (type_ == ScrollerType.SCROLLER_CHALLENGE)
                    {
                        GameManager.sharedGameManager().multiplayerSystem().syncChallenges();
                    }
                    needsUpdate_ = false;
                }
                endDistance = startScrollerPos_;
                challengeScroller_.Position = new CGPoint(challengeScroller_.Position.x,
                    challengeScroller_.Position.y +
                    (endDistance - challengeScroller_.Position.y) / 2 -
                    scrollSpeed_);
            }
            else if (challengeScroller_.Position.y > panelHeight_)
            {
                // Past panelHeight_, the content closes half the gap back to it each frame.
                endDistance = panelHeight_;
                challengeScroller_.Position = new CGPoint(challengeScroller_.Position.x,
                    challengeScroller_.Position.y +
                    (endDistance - challengeScroller_.Position.y) / 2 -
                    scrollSpeed_);
            }
            else
            {
                // Inside the bounds the content coasts by the remaining speed.
                challengeScroller_.Position = new CGPoint(challengeScroller_.Position.x,
                    challengeScroller_.Position.y - scrollSpeed_);
            }
        }
        else
        {
            // While dragging, this records whether the content is pulled below its rest position;
            // releasing there triggers the sync branch above.
            if (challengeScroller_.Position.y < startScrollerPos_)
            {
                needsUpdate_ = true;
            }
            else
            {
                needsUpdate_ = false;
            }
        }
    }
    
    /// <summary>
    /// Starts a drag: records the GL-space start point and stops any coasting.
    /// </summary>
    public override void ccTouchesBegan(NSSet touches, UIEvent @event)
    {
        if (!menuEnabled_)
        {
            return;
        }
        dragging_ = true;
        UITouch touch = (UITouch)touches.anyObject();
        CGPoint beginTouch = touch.locationInView(touch.view());
        beginTouch = CCDirector.sharedDirector().convertToGL(beginTouch);
        lastPosition_ = beginTouch;
        beginPosition_ = beginTouch;
        scrollSpeed_ = 0;
    }
    
    public override void ccTouchesMoved(NSSet touches, UIEvent @event)
    {
        if (!menuEnabled_)
        {
            return;
        }

        UITouch touch = (UITouch)touches.anyObject();
        CGPoint moveTouch = touch.locationInView(touch.view());
        moveTouch = CCDirector.sharedDirector().convertToGL(moveTouch);
        
        // Positive when the finger moves down in GL space. The content moves by -deltaMove to
        // follow the finger, and the same value becomes the release momentum.
        float deltaMove = lastPosition_.y - moveTouch.y;
        
        // While a button is held and not being swiped, the content does not follow the finger.
        if (selectedButton_ == null)
        {
            challengeScroller_.Position = new CGPoint(challengeScroller_.Position.x, challengeScroller_.Position.y - deltaMove);
        }
        else if (deletingChallenge_)
        {
            // During a swipe the held button follows the finger horizontally, and its Challenge
            // updates its transparency.
            float deltaMoveX = lastPosition_.x - moveTouch.x;
            selectedButton_.Position = new CGPoint(selectedButton_.Position.x - deltaMoveX, selectedButton_.Position.y);
            Challenge challenge = (Challenge)selectedButton_.Parent.Parent;
            challenge.updateTransparency();
        }
        
        lastPosition_ = moveTouch;
        scrollSpeed_ = deltaMove;
        // More than 5 points of vertical travel since touch begin cancels the press, and the
        // content jumps by the whole travel to catch up with the finger. This check runs before
        // the swipe check, so a diagonal move past both thresholds scrolls rather than swipes.
        if (Math.Abs(beginPosition_.y - moveTouch.y) > 5 && selectedButton_ != null && !deletingChallenge_)
        {
            selectedButton_.deselect();
            selectedButton_ = null;
            challengeScroller_.Position = new CGPoint(challengeScroller_.Position.x,
                                                  challengeScroller_.Position.y - (beginPosition_.y - moveTouch.y));
        }
        // More than 5 points sideways on a challenge bar button enters swipe mode; top buttons
        // carry Tag 0 and are excluded.
        if (Math.Abs(beginPosition_.x - moveTouch.x) > 5 && selectedButton_ != null && !deletingChallenge_ &&
            type_ == ScrollerType.SCROLLER_CHALLENGE && selectedButton_.Tag != 0)
        {
            deletingChallenge_ = true;
        }
    }
    
    /// <summary>
    /// Runs even when menus are disabled. Ending a swipe stops coasting and, if a challenge bar is
    /// still held, passes its Challenge to the parent's challengeClick; selectedButton_ stays set.
    /// </summary>
    public override void ccTouchesEnded(NSSet touches, UIEvent @event)
    {
        dragging_ = false;
        if (deletingChallenge_)
        {
            deletingChallenge_ = false;
            scrollSpeed_ = 0;
            
            if (selectedButton_ != null && type_ == ScrollerType.SCROLLER_CHALLENGE && selectedButton_.Tag != 0)
            {
                var challenge = (Challenge)selectedButton_.Parent.Parent;
                ObjectRTTID.performSelector(Parent, new SEL("challengeClick"), new object[] { challenge });
            }
        }
    }
    
    public void buttonClicked(CCMenuItem button)
    {
    }
    
    /// <summary>
    /// As the buttons' delegate, records the pressed button; ccTouchesMoved uses it to choose
    /// between scrolling, swiping and cancelling the press.
    /// </summary>
    public void buttonSelected(CCMenuItem button)
    {
        global.CCLOG("buttonSelected");
        selectedButton_ = (MenuItem)button;
    }
    
    /// <summary>
    /// During a swipe the selection is kept so the swipe can finish, and momentum is zeroed so the
    /// content stays still.
    /// </summary>
    public void buttonUnselected(CCMenuItem button)
    {
        global.CCLOG("buttonUnselected");
        if (!deletingChallenge_)
        {
            selectedButton_ = null;
        }
        else
        {
            scrollSpeed_ = 0;
        }
     }
    
    // SEL = NewGameClick, RandomOpponentClick or FriendOpponentClick
    public void challengeClick(object target)
    {
        // Clicks are dropped while a swipe is in progress.
        if (!deletingChallenge_)
        {
            ObjectRTTID.performSelector(Parent, new SEL("challengeClick"), new object[] { target });
        }
    }
    
    /// <summary>
    /// Forwards the picked friend to the parent's friendPicked.
    /// </summary>
    public void friendPicked(object target)
    {
        ObjectRTTID.performSelector(Parent, new SEL("friendPicked"), new object[] { target });
    }
    
    /// <summary>
    /// Requires selectedButton_ to be set. Restores full opacity and springs the button back over
    /// 0.4 seconds to x = screen width * 0.375, the centre of the scroller width. It then drops the
    /// selection.
    /// </summary>
    public void cancelDeletingChallenge(Challenge challenge)
    {
        challenge.setOpacity(255);
        CGPoint cp = new CGPoint(screenSize_.width * 0.75f / 2, selectedButton_.Position.y);
        object a = CCMoveTo.actionWithDuration(0.4f, cp);
        selectedButton_.runAction((CCAction)CCEaseElastic.actionWithAction((CCActionInterval)a, 0.35f));
        selectedButton_ = null;
    }
    
    /// <summary>
    /// Zeroing the speed stops coasting; with menuEnabled_ false, the touch begin and move handlers
    /// return early.
    /// </summary>
    public override void disableAllButtons()
    {
        scrollSpeed_ = 0;
        menuEnabled_ = false;
        base.disableAllButtons();
        disableBarButtons();
    }
    
    public override void enableAllButtons()
    {
        menuEnabled_ = true;
        base.enableAllButtons();
        enableBarButtons();
    }
    
    /// <summary>
    /// The friend layout toggles every cell, and the challenge layout only loaded challenges in
    /// both turn lists. The new-game layout has no bar buttons.
    /// </summary>
    public void disableBarButtons()
    {
        if (type_ == ScrollerType.SCROLLER_SELECTFRIEND)
        {
            if (friendFBIDCells_ != null)
            {
                foreach (FriendCell friendCell in friendFBIDCells_)
                {
                    friendCell.disable();
                }
            }
            if (friendPlayingFBIDCells_ != null)
            {
                foreach (FriendCell friendCell in friendPlayingFBIDCells_)
                {
                    friendCell.disable();
                }
            }
        }
        else if (type_ == ScrollerType.SCROLLER_CHALLENGE)
        {
            foreach (Challenge challenge in GameManager.sharedGameManager().multiplayerSystem().challengesMyTurn())
            {
                if (challenge.loaded())
                {
                    challenge.disable();
                }
            }
            foreach (Challenge challenge in GameManager.sharedGameManager().multiplayerSystem().challengesTheirTurn())
            {
                if (challenge.loaded())
                {
                    challenge.disable();
                }
            }
        }
    }

    /// <summary>
    /// Mirror of disableBarButtons; loadLayout calls it so the friend cells built there start
    /// enabled.
    /// </summary>
    public void enableBarButtons()
    {
        if (type_ == ScrollerType.SCROLLER_SELECTFRIEND)
        {
            if (friendFBIDCells_ != null)
            {
                foreach (FriendCell friendCell in friendFBIDCells_)
                {
                    friendCell.enable();
                }
            }
            if (friendPlayingFBIDCells_ != null)
            {
                foreach (FriendCell friendCell in friendPlayingFBIDCells_)
                {
                    friendCell.enable();
                }
            }
        }
        else if (type_ == ScrollerType.SCROLLER_CHALLENGE)
        {
            foreach (Challenge challenge in GameManager.sharedGameManager().multiplayerSystem().challengesMyTurn())
            {
                if (challenge.loaded())
                {
                    challenge.enable();
                }
            }
            foreach (Challenge challenge in GameManager.sharedGameManager().multiplayerSystem().challengesTheirTurn())
            {
                if (challenge.loaded())
                {
                    challenge.enable();
                }
            }
        }
    }
    
    /// <summary>
    /// Unloads every loaded cell in the current layout's lists; the new-game layout has none.
    /// </summary>
    public void unloadCurrentList()
    {
        if (type_ == ScrollerType.SCROLLER_SELECTFRIEND)
        {
            if (friendFBIDCells_ != null)
            {
                foreach (FriendCell friendCell in friendFBIDCells_)
                {
                    if (friendCell.loaded())
                    {
                        friendCell.unload();
                    }
                }
            }
            if (friendPlayingFBIDCells_ != null)
            {
                foreach (FriendCell friendCell in friendPlayingFBIDCells_)
                {
                    if (friendCell.loaded())
                    {
                        friendCell.unload();
                    }
                }
            }
        }
        else if (type_ == ScrollerType.SCROLLER_CHALLENGE)
        {
            foreach (Challenge challenge in GameManager.sharedGameManager().multiplayerSystem().challengesMyTurn())
            {
                if (challenge.loaded())
                {
                    challenge.unload();
                }
            }
            foreach (Challenge challenge in GameManager.sharedGameManager().multiplayerSystem().challengesTheirTurn())
            {
                if (challenge.loaded())
                {
                    challenge.unload();
                }
            }
        }
    }

    public override void dealloc()
    {
        global.CCLOG("Unloading multiplayer scroller");
    }
    
    // Static methods
    public static MultiplayerScroller node()
    {
        // init only sets the screen size and flags; row pitches, width and layout come from
        // didLoadFromCCB and loadLayout.
        return (MultiplayerScroller)new MultiplayerScroller().init();
    }
}
