/*
 * Runs the multiplayer level-completed screen for a challenge round and turns its buttons into
 * challenge actions. init builds the layout from a ccbi node graph through reloadMenu and keeps
 * the layer hidden. show attaches both player photos, sets pendingShow_ and schedules showNow one
 * second later; showNow fills in names, bikes, retry count and times, then makes the layer
 * visible. setTime and setTimeImproved fill the time labels and choose the win or loss buttons,
 * and must run before the layer turns visible, because setTimeImproved ignores calls after that.
 * The button handlers update the multiplayer system's pending challenge, then either leave through
 * exitToMultiplayerMenu or restart through retryLevel.
 */
using System;

using cocos2d;

public class EndMenuMP : CCLayer, EndMenuProtocol
{
    public bool TimeImproved
    {
        get { return this.timeImproved(); }
        set { this.setTimeImproved(value); }
    }

    /// <summary>
    /// Screen size captured once in init.
    /// </summary>
    protected CGSize initialSize_;
    protected LevelCompletedLayout levelCompletedNode_;
    /// <summary>
    /// Set by show, cleared by showNow and hide. showNow acts only while it is true, so a hide
    /// during the one-second delay cancels the delayed reveal.
    /// </summary>
    protected bool pendingShow_;
    protected CCLabelTTF timeLabel_;
    protected CCLabelTTF bestTimeLabel_;
    protected CCLabelTTF bestTimeOldLabel_;
    /// <summary>
    /// Recorded by setTimeImproved; btnExit reports a give-up only while it is false.
    /// </summary>
    protected bool timeImproved_;
    /// <summary>
    /// Defaults to 1.0 in init and is exposed through WaitTime and setWaitTime.
    /// </summary>
    protected float waitTime_;

    public bool timeImproved()
    {
        return timeImproved_;
    }

    public float WaitTime
    {
        get { return this.waitTime(); }
        set { this.setWaitTime(value); }
    }

    public float waitTime()
    {
        return waitTime_;
    }

    public void setWaitTime(float waitTime)
    {
        waitTime_ = waitTime;
    }

    public override object init()
    {
        // When base.init returns null, setup is skipped but this is still returned.
        if (base.init() != null)
        {
            @global.CCLOG("Initializing End Menu!");

            this.pendingShow_ = false;

            this.timeImproved_ = false;
            this.waitTime_ = 1.0f;
            // Starting invisible lets the visible() guard in show pass on the first call.
            this.setVisible(false);

            this.initialSize_ = Device.getScreenSize();
            // The layout must exist before hideMenu runs, because hideMenu dereferences
            // levelCompletedNode_.
            this.reloadMenu();
            this.hideMenu();
        }
        return this;
    }

    public void reloadMenu()
    {
        // Removes the previous layout so repeated reloads from updateScreenSize do not stack
        // layouts.
        if (levelCompletedNode_ != null)
        {
            levelCompletedNode_.removeFromParentAndCleanup(true);
        }
        string path = Device.getFullFilePath("LevelCompletedMenuMP.ccbi");

        // this is passed to the reader as owner; the cast requires the root node of the ccbi file
        // to be a LevelCompletedLayout.
        levelCompletedNode_ = (LevelCompletedLayout)CCBReader.nodeGraphFromFile(path, this);

        addChild(levelCompletedNode_);

        // A freshly loaded layout starts with its menu disabled; showNow enables it.
        this.hideMenu();
    }

    public void btnSendChallenge()
    {
        Challenge challenge = @global.GAMEMANAGER.multiplayerSystem().PendingChallenge;

        //
        // INCREMENT PHASE
        //
        @global.CCLOG("Sending Challenge with id [%@] NOW (Time is: %.2f) My time is: %.2f", challenge._id, challenge.Time, @global.MANAGER.time());
        // The round advances before the send, so the receiver gets the incremented round.
        challenge.Round++;

        // If we are going to send a challenge, we currently do not have a pending challenge.
        @global.MANAGER.gameClass().doPendingWork();

        // Assign time
        if (challenge.Time < 999)
            challenge.PrevTime = challenge.Time;

        challenge.Time = @global.MANAGER.time();

        // Only add the challenge if we're doing a brand new one.
        if (challenge._id == null)
        {
            // Only a challenge without an _id goes into the their-turn list, passing through the
            // send-pending state first; an existing challenge skips this step.
            challenge.AState = AsyncState.ASTATE_SEND_PENDING;

            // Add a pending challenge which represents their turn
            @global.GAMEMANAGER.multiplayerSystem().addChallengeTheirTurn(challenge);
        }
        // Both new and existing challenges are marked as sending before SendChallenge.
        challenge.AState = AsyncState.ASTATE_SENDING;
        @global.GAMEMANAGER.multiplayerSystem().SendChallenge(challenge, null);

        // Must come after the send, because exitToMultiplayerMenu clears the pending challenge.
        exitToMultiplayerMenu();
    }

    public void exitToMultiplayerMenu()
    {
        // Order: hide restores the HUD, then the pending challenge is cleared, the game exits to
        // the menu, and an "exitToMenu" notification is posted with this as sender.
        hide();
        @global.GAMEMANAGER.multiplayerSystem().setPendingChallenge(null);
        @global.MANAGER.gameClass().exitToMenu();
        NSNotificationCenter.defaultCenter().postNotificationName("exitToMenu", this, null);
    }

    public void btnExit()
    {
        // When timeImproved_ is true the button does nothing here; otherwise the pending challenge
        // is flagged GaveUp and sent before leaving.
        if (!timeImproved_)
        {
            // We gave up so inform the multiplayer system and go to multiplayer menu.
            Challenge challenge = @global.GAMEMANAGER.multiplayerSystem().PendingChallenge;

            //
            // INCREMENT PHASE
            //
            challenge.GaveUp = true;
            @global.GAMEMANAGER.multiplayerSystem().SendChallenge(challenge, null);
            @global.CCLOG("END - EXIT TO MENU");
            exitToMultiplayerMenu();
        }
    }

    public void btnRestart()
    {
        @global.CCLOG("END - Restart");
        // A retry that can be consumed restarts at once. Otherwise processOutOfRetries gets a
        // callback that restarts only when it reports true.
        if (@global.GAMEMANAGER.multiplayerSystem().consumeRetry())
        {
            retryLevel();
        }
        else
        {
            @global.GAMEMANAGER.multiplayerSystem().processOutOfRetries(delegate(bool res)
            {
                if (res)
                {
                    retryLevel();
                }
            }, this);
        }
    }

    public void retryLevel()
    {
        // Order: hide the menu, reset and restart the world, then pause physics so the run waits
        // for a tap on the HUD.
        hide();
        @global.MANAGER.resetWorld();
        @global.MANAGER.startSimulation();
        @global.MANAGER.setPhysicsRunning(false);
        MotoXGame game = (MotoXGame)@global.MANAGER.gameClass();
        game.hudLayer().setTapToStartPhysics(true);

        // Posts "a_restart" with this as sender once the level is ready again.
        NSNotificationCenter.defaultCenter().postNotificationName("a_restart", this, null);
    }


    public void updateScreenSize(CGSize newSize)
    {
        // The whole layout is rebuilt from the ccbi file between LOCK_DRAW and UNLOCK_DRAW.
        @global.LOCK_DRAW();
        this.reloadMenu();
        @global.UNLOCK_DRAW();
    }

    public void completedAnimationSequenceNamed(string name)
    {
    }

    public void hideMenu()
    {
        this.levelCompletedNode_.disableMenu();
    }

    public void showNow()
    {
        // Runs only as the delayed second half of show: the layer must still be hidden and
        // pendingShow_ still set.
        if (!visible() && pendingShow_) // Do not show twice
        {
            // Fade out the hud
            MotoXGame game = (MotoXGame)@global.MANAGER.gameClass();
            game.hudLayer().fadeOut();

            // Get bone controller
            CCBAnimationManager controller = (CCBAnimationManager)levelCompletedNode_.UserObject;
            // The layout's UserObject holds its CCB animation manager, which plays the "begin"
            // sequence.
            controller.runAnimationsForSequenceNamed("begin");

            levelCompletedNode_.MyNameTTF.String = GameData.sharedGameData().playerName();
            levelCompletedNode_.FriendsNameTTF.String = @global.GAMEMANAGER.multiplayerSystem().pendingChallenge().Name;

            ContentConfig content = @global.GAMEDATA.contentConfig();

            // The player's bike comes from the selected bike in the content config; the friend's
            // bike comes from challenge.BikeID cast to BikeId.
            BikeId bikeIdOld = content.selectedBike();
            Challenge challenge = @global.GAMEMANAGER.multiplayerSystem().pendingChallenge();
            BikeId bikeIdNew = (BikeId)(challenge.BikeID);
            string bikeNameStrOld = content.getBikeName(bikeIdOld);
            string bikeNameStrNew = content.getBikeName(bikeIdNew);
            levelCompletedNode_.MyBikeTTF.String = bikeNameStrOld;
            // When the friend's bike has no name, round 0 shows "First Round" and any other round
            // shows "New Bike".
            if (bikeNameStrNew != null)
            {
                levelCompletedNode_.FriendsBikeTTF.String = bikeNameStrNew;
            }
            else
            {
                if (challenge.Round == 0)
                {
                    levelCompletedNode_.FriendsBikeTTF.String = "First Round";
                }
                else
                {
                    levelCompletedNode_.FriendsBikeTTF.String = "New Bike";
                }
            }

            levelCompletedNode_.RetryCountTTF.setString(NSString.stringWithFormat("%d", @global.GAMEMANAGER.multiplayerSystem().retryCount()));

            levelCompletedNode_.updateTimes();

            levelCompletedNode_.enableMenu();
            this.setVisible(true);

            // Cleared after showing so a later delayed call cannot show the menu again.
            pendingShow_ = false;
        }
    }

    public void show()
    {
        // Photos are added at z -1, behind the frame sprite, centred in the frame's texture rect.
        // Example: a 100x80 rect places the photo at (50,40).
        if (!visible())     // Do not show if menu is already visible
        {
            pendingShow_ = true;

            // Handle photos
            CCSprite spriteMyFrame = levelCompletedNode_.MyFrame;
            FriendPhoto myPhoto = (FriendPhoto)FriendPhoto.PhotoForID(GameData.sharedGameData().fbid());

            myPhoto.AnchorPoint = new CGPoint(0.5f, 0.5f);
            myPhoto.Position = new CGPoint(spriteMyFrame.TextureRect.size.width / 2.0f, spriteMyFrame.TextureRect.size.height / 2.0f);

            spriteMyFrame.addChild(myPhoto, -1);

            CCSprite spriteFriendFrame = levelCompletedNode_.FriendsFrame;
            Challenge challange = @global.GAMEMANAGER.multiplayerSystem().pendingChallenge();
            // Puid needs at least one character: its first character is a tag and the rest is the
            // id. Only a tag of 'f' looks the photo up by id.
            string id = challange.Puid.Substring(1); // Get ID part;
            FriendPhoto friendPormpterPhoto;

            if (challange.Puid[0] == 'f')
            {
                friendPormpterPhoto = (FriendPhoto)FriendPhoto.PhotoForID(id);
            }
            else // Fall back to empty image
            {
                friendPormpterPhoto = (FriendPhoto)FriendPhoto.PhotoForID(null);
            }
            friendPormpterPhoto.AnchorPoint = new CGPoint(0.5f, 0.5f);
            friendPormpterPhoto.Position = new CGPoint(spriteFriendFrame.TextureRect.size.width / 2.0f, spriteFriendFrame.TextureRect.size.height / 2.0f);

            spriteFriendFrame.addChild(friendPormpterPhoto, -1);

            CCDelayTime delay = CCDelayTime.actionWithDuration(1.0f);
            // A 1.0 delay followed by a selector call to showNow; the trailing null ends the
            // action list.
            runAction(CCSequence.actions(delay, CCCallFunc.actionWithTarget(this, new SEL("showNow")), null));
        }
    }

    public void hide()
    {
        // The HUD fade-in and menu disable happen only when the layer was visible; pendingShow_ is
        // cleared either way, which cancels a pending showNow.
        if (visible())
        {
            // Restore hud (This is a weak check for sanity, since it could be in mid
            // transition from fadeOut to fadeIn, which cocos will not report as hidden.
            MotoXGame game = (MotoXGame)@global.MANAGER.gameClass();
            game.hudLayer().fadeIn();

            this.setVisible(false);
            hideMenu();
        }
        pendingShow_ = false;
    }

    public void setBestTime(float bestTime, float prevBestTime, bool isFirstTime)
    {
        // Only logs; best times are not shown by this menu.
        @global.CCLOG("WARNING: setBestTime being called for EndMenuMP");
    }

    public void setTime(float newTime, float ghostTime)
    {
        // Times are shown with two decimals, so 12.345 displays as "12.35"; a ghost time of 999
        // displays as "----".
        levelCompletedNode_.TimeTTF.String = NSString.stringWithFormat("%.2f", newTime);

        if (ghostTime != 999)
            levelCompletedNode_.FriendsTimeTTF.String = NSString.stringWithFormat("%.2f", ghostTime);
        else
            levelCompletedNode_.FriendsTimeTTF.String = "----";
    }

    public void setTimeImproved(bool timeImproved)
    {
        @global.CCLOG("OK: setTimeImproved being called for EndMenuMP");

        // If we've already switched to the menu then we're done here
        if (visible())
            return;

        ccColor3B colorLossText = new ccColor3B(51, 143, 0);
        ccColor3B colorWinText = new ccColor3B(219, 30, 0);

        // The two colours swap between the player's and friend's time labels, and BtnPlay and
        // BtnRestart are shown and enabled one at a time.
        if (timeImproved)
        {
            levelCompletedNode_.FriendsTimeTTF.setColor(colorWinText);
            levelCompletedNode_.TimeTTF.setColor(colorLossText);
            levelCompletedNode_.BtnPlay.setIsEnabled(true);
            levelCompletedNode_.BtnPlay.setVisible(true);
            levelCompletedNode_.BtnRestart.setIsEnabled(false);
            levelCompletedNode_.BtnRestart.setVisible(false);

            levelCompletedNode_.didMakeBetterTime();

            levelCompletedNode_.TopLabel1TTF.setString("You Won!");
            levelCompletedNode_.TopLabel2TTF.setString("Your friend is eating dust");
        }
        else
        {
            levelCompletedNode_.FriendsTimeTTF.setColor(colorLossText);
            levelCompletedNode_.TimeTTF.setColor(colorWinText);
            levelCompletedNode_.BtnPlay.setIsEnabled(false);
            levelCompletedNode_.BtnPlay.setVisible(false);
            levelCompletedNode_.BtnRestart.setIsEnabled(true);
            levelCompletedNode_.BtnRestart.setVisible(true);

            levelCompletedNode_.didNotMakeBetterTime();

            levelCompletedNode_.TopLabel1TTF.setString("You lost");
            levelCompletedNode_.TopLabel2TTF.setString("");
        }

        timeImproved_ = timeImproved;
    }

    public void updateStars()
    {
        @global.CCLOG("WARNING: updateStars being called for EndMenuMP");

    }

    public override void dealloc()
    {
        @global.CCLOG("Deallocating End Menu!");
    }

    /// <summary>
    /// The protocol members forward to CCLayer so that calls made through EndMenuProtocol reach the
    /// base node.
    /// </summary>
    void EndMenuProtocol.__removeFromParentAndCleanup(bool a)
    {
        base.__removeFromParentAndCleanup(a);
    }

    bool EndMenuProtocol.visible()
    {
        return base.visible();
    }

    public void removeFromParentAndCleanup(bool a)
    {
        base.__removeFromParentAndCleanup(a);
    }

    /// <summary>
    /// Factory that allocates the layer and runs init, which also loads the layout.
    /// </summary>
    public static EndMenuMP node()
    {
        return (EndMenuMP)new EndMenuMP().init();
    }

}
