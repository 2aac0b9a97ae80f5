/*
 * Runs the per-frame gameplay rules. update steers camera height and zoom from a downward ray
 * cast, counts flips while the bike is airborne, and ticks down the sound, wheelie, roof and fade
 * timers. Events arrive through the kill, nitro and vraystate notifications registered in init and
 * through explodeAt, performWheelie, performRoofRide, performRoofTouch and
 * processSoundContactsFrom. Results leave as notifications, splash messages, sounds and writes to
 * MANAGER and GAMEDATA. updateCurrentBike supplies bike_ for flips and nitro, reset clears
 * counters before a run, and updateLevelInfo grades the finish time, stores the best time and
 * unlocks the next level.
 */
using System;
	using System;
	/// <summary>
	/// Box2D ray-cast callback that keeps the body and point of a hit.
	/// </summary>
	public class RayCastClosestCallback : b2RayCastCallback
	{
		public b2Body body;

		public b2Vec2 point;

		public RayCastClosestCallback()
		{
			body = null;
		}

		/// <summary>
		/// Returning fraction clips the ray at this hit, so later reports can only be nearer. After
		/// the cast, body and point hold the closest fixture found, and body stays null when
		/// nothing was hit.
		/// </summary>
		public float ReportFixture(b2Fixture fixture, b2Vec2 _point, b2Vec2 normal, float fraction)
		{
			body = fixture.GetBody();
			point = _point;
			return fraction;
		}
	}

	public class GameLogic : NSObject
	{
		protected CGPoint raycastPoint_;

		protected bool firstRayHit_;

		protected bool useVRay_;

		/// <summary>
		/// Finish-time limits for one, two and three stars; a time at or under a limit earns it.
		/// All three start at 60 in init.
		/// </summary>
		protected float star1Time_;

		protected float star2Time_;

		protected float star3Time_;

		protected Bike bike_;

		protected bool flying_;

		protected bool ignoreFlips_;

		/// <summary>
		/// Bike rotation at the latest and previous airborne frames; their difference is added to
		/// playerAngleSum_.
		/// </summary>
		protected float playerAngle_;

		protected float lastPlayerAngle_;

		/// <summary>
		/// Net rotation since leaving the ground; a negative total counts as front flips, a
		/// positive one as back flips.
		/// </summary>
		protected float playerAngleSum_;

		/// <summary>
		/// Flips already announced during the current jump; reset to 0 on landing.
		/// </summary>
		protected int playerLoops_;

		protected SplashMessage splashMessage_;

		protected SplashMessage continuousSplashMessage_;

		/// <summary>
		/// Cooldowns in seconds: granularSound1_ for rock hits and granularSound2_ for wood hits,
		/// each set to 0.25 after a sound and counted down by update.
		/// </summary>
		protected float granularSound1_;

		protected float granularSound2_;

		protected float granularSound3_;

		/// <summary>
		/// Seconds of wheelie built up by performWheelie, which stops adding once it reaches 1. It
		/// decays in update only while justMadeWheelie_ is exactly 0.
		/// </summary>
		protected float wheelieTime_;

		/// <summary>
		/// A 0.1 s window opened by performWheelie. While it is above 0 the wheelie stays armed;
		/// once it lapses, update sets it to 0 and clears enabledWheelie_.
		/// </summary>
		protected float justMadeWheelie_;

		protected bool enabledWheelie_;

		/// <summary>
		/// Two-second cooldowns that stop performRoofTouch and performRoofRide from firing again
		/// right away.
		/// </summary>
		protected float roofTouchTime_;

		protected float roofRideTime_;

		/// <summary>
		/// While set, update raises each globalColor_ channel by dt/2 until all reach 1, then
		/// clears it.
		/// </summary>
		protected bool darkEffect_;

		/// <summary>
		/// Set by explodeAt so the explosion sound plays once on the next update.
		/// </summary>
		protected bool explosionPending_;

		public float Star1Time
		{
			get
			{
				return star1Time();
			}
			set
			{
				setStar1Time(value);
			}
		}

		public float star1Time()
		{
			return star1Time_;
		}

		public void setStar1Time(float star1Time)
		{
			star1Time_ = star1Time;
		}

		public float Star2Time
		{
			get
			{
				return star2Time();
			}
			set
			{
				setStar2Time(value);
			}
		}

		public float star2Time()
		{
			return star2Time_;
		}

		public void setStar2Time(float star2Time)
		{
			star2Time_ = star2Time;
		}

		public float Star3Time
		{
			get
			{
				return star3Time();
			}
			set
			{
				setStar3Time(value);
			}
		}

		public float star3Time()
		{
			return star3Time_;
		}

		public void setStar3Time(float star3Time)
		{
			star3Time_ = star3Time;
		}

		/// <summary>
		/// Registers the three notification handlers (Kill, nitroRefill, changeVRayState), which
		/// dealloc removes again, and sets every star limit to 60.
		/// </summary>
		public override object init()
		{
			if (base.init() != null)
			{
				@global.CCLOG("Initializing GameLogic class!");
				NSNotificationCenter.defaultCenter().addObserver(this, new SEL("Kill"), "kill", null);
				NSNotificationCenter.defaultCenter().addObserver(this, new SEL("nitroRefill"), "nitro", null);
				NSNotificationCenter.defaultCenter().addObserver(this, new SEL("changeVRayState"), "vraystate", null);
				star1Time_ = (star3Time_ = (star2Time_ = 60f));
				flying_ = false;
				darkEffect_ = false;
				explosionPending_ = false;
				useVRay_ = true;
				splashMessage_ = null;
				granularSound3_ = (granularSound2_ = (granularSound1_ = 0f));
				wheelieTime_ = (justMadeWheelie_ = 0f);
			}
			return this;
		}

		/// <summary>
		/// Loads each splash node from SplashMessage.ccbi only when its field is null, so repeated
		/// calls from reset do not add extra nodes to the root game layer.
		/// </summary>
		public void prepareSplashMessages()
		{
			if (null == splashMessage_)
			{
				string splashFile = Device.getFullFilePath("SplashMessage.ccbi");
				splashMessage_ = (SplashMessage)CCBReader.nodeGraphFromFile(splashFile, this);
				((CCNode)@global.MANAGER.rootGameLayer()).addChild((CCNode)splashMessage_);
				splashMessage_.setDelegate(this, new SEL("splashHidden"));
			}
			if (null == continuousSplashMessage_)
			{
				string continuousSplashFile = Device.getFullFilePath("SplashMessage.ccbi");
				continuousSplashMessage_ = (SplashMessage)CCBReader.nodeGraphFromFile(continuousSplashFile, this);
				((CCNode)@global.MANAGER.rootGameLayer()).addChild((CCNode)continuousSplashMessage_);
				continuousSplashMessage_.setDelegate(this, new SEL("continuousSplashHidden"));
			}
		}

		public void removeSplashMessages()
		{
			if (splashMessage_ != null)
			{
				splashMessage_.setDelegate(null, null);
				((CCNode)splashMessage_).removeFromParentAndCleanup(true);
			}
			if (continuousSplashMessage_ != null)
			{
				continuousSplashMessage_.setDelegate(null, null);
				((CCNode)continuousSplashMessage_).removeFromParentAndCleanup(true);
			}
		}

		/// <summary>
		/// Counts completed flips while the bike is off the ground. At the start of a jump
		/// (justLeftGround) the angle is sampled fresh and the sum cleared, so rotation on the
		/// ground never counts. Each frame adds the angle change; with ignoreFlips_ set, the sum is
		/// held at 0 instead. Landing, or a null bike_, clears the loop count and the sum.
		/// </summary>
		public void processFlips(float dt)
		{
			bool inAir = bike_ != null && !bike_.touchingGround();
			if (inAir)
			{
				flying_ = true;
				bool leftGround = bike_.justLeftGround();
				if (leftGround)
				{
					playerAngle_ = bike_.getBikeRotation();
					playerAngleSum_ = 0f;
				}
				lastPlayerAngle_ = playerAngle_;
				playerAngle_ = bike_.getBikeRotation();
				bool countFlips = !ignoreFlips_;
				if (countFlips)
				{
					playerAngleSum_ += playerAngle_ - lastPlayerAngle_;
				}
				else
				{
					playerAngleSum_ = 0f;
				}
				// Adding half a turn makes a flip register at 180 degrees. |sum| = π gives loops =
				// 1, enough for the first flip; the second needs |sum| = 3π (loops = 2).
				float loops = (Math.Abs(playerAngleSum_) + 3.14159274f) / 6.28318548f;
				// At most one flip is counted per frame, since playerLoops_ rises by one each time
				// this holds.
				bool newLoop = loops >= playerLoops_ + 1f;
				if (newLoop)
				{
					playerLoops_++;
					bool frontFlip = playerAngleSum_ < 0f;
					if (frontFlip)
					{
						NSNotificationCenter.defaultCenter().postNotificationName("DID_FRONT_FLIP", this, null);
						bool multipleFrontFlips = playerLoops_ > 1;
						// From the second flip in a jump the message shows the count, and the
						// third flip also posts an achievement notification.
						if (multipleFrontFlips)
						{
							displaySplashMessage(NSString.stringWithFormat("FRONTFLIP! x%d", new object[]
							{
								playerLoops_
							}));
							bool tripleFrontFlip = playerLoops_ == 3;
							if (tripleFrontFlip)
							{
								NSNotificationCenter.defaultCenter().postNotificationName("a_tripleFrontFlip", this, null);
							}
						}
						else
						{
							displaySplashMessage("FRONTFLIP!");
						}
					}
					else
					{
						NSNotificationCenter.defaultCenter().postNotificationName("DID_BACK_FLIP", this, null);
						bool multipleBackFlips = playerLoops_ > 1;
						if (multipleBackFlips)
						{
							displaySplashMessage(NSString.stringWithFormat("BACKFLIP! x%d", new object[]
							{
								playerLoops_
							}));
							bool tripleBackFlip = playerLoops_ == 3;
							if (tripleBackFlip)
							{
								NSNotificationCenter.defaultCenter().postNotificationName("a_tripleBackFlip", this, null);
							}
						}
						else
						{
							displaySplashMessage("BACKFLIP!");
						}
					}
					// Each flip adds nitro scaled by the flip count of this jump: 0.2, then 0.4,
					// then 0.6, so three flips give 1.2 in total.
					Bike bike = ((MotoXGame)@global.MANAGER.gameClass()).moto();
					bike.addNitro(0.2f * playerLoops_);
				}
			}
			else
			{
				if (flying_)
				{
					flying_ = false;
				}
				playerLoops_ = 0;
				playerAngleSum_ = 0f;
			}
		}

		/// <summary>
		/// Aims the active camera from a ray cast straight down from the followed body, only while
		/// playing or just lost. Nothing happens without a follow target; when the active camera is
		/// not the main camera, the ray is still cast but the camera is left alone.
		/// </summary>
		public void updateRaycastHeight()
		{
			Camera camera = @global.MANAGER.gameScene().mainCamera();
			PhysicsObject target = camera.followEntity();
			bool noTarget = target == null;
			if (!noTarget)
			{
				bool raycastState = @global.MANAGER.gameState() == GameState.GAMESTATE_PLAYING || @global.MANAGER.gameState() == GameState.GAMESTATE_LOST;
				if (raycastState)
				{
					b2Vec2 position = target.body().GetPosition();
					b2Vec2 linearVelocity = target.body().GetLinearVelocity();
					// vRayValue sets the ray length below the body and also scales the zoom and
					// height formulas.
					float rayLength = camera.vRayValue();
					float heightFactor = 0f;
					// Upward speed beyond 70 raises the aim point. For a Y velocity of 120,
					// verticalSpeed is 50 and heightFactor is 1; outside the 0..180 range the
					// factor stays 0.
					float verticalSpeed = linearVelocity.Y - 70f;
					bool speedInRange = verticalSpeed > 0f && verticalSpeed < 180f;
					if (speedInRange)
					{
						heightFactor = verticalSpeed / 50f;
					}
					RayCastCallback rayCastCallback = new RayCastCallback();
					// point_ starts at the body position. If it is left there, groundDistance is
					// 0, and the camera sits 15 above the body with no zoom change.
					rayCastCallback.point_ = position;
					rayCastCallback.hit_ = false;
					@global.MANAGER.physics().world().RayCast(rayCastCallback, position, new b2Vec2(position.X, position.Y - rayLength));
					float groundDistance = position.Y - rayCastCallback.point_.Y;
					Camera activeCamera = @global.MANAGER.gameScene().activeCamera() as Camera;
					bool isMainCamera = activeCamera == @global.MANAGER.gameScene().mainCamera();
					if (isMainCamera)
					{
						// The aim point starts halfway between the body and the ground, then is
						// lifted by halfDistance * heightFactor.
						b2Vec2 midPoint = position + rayCastCallback.point_;
						midPoint *= 0.5f;
						float halfDistance = position.Y - midPoint.Y;
						midPoint.Y += halfDistance * heightFactor * 1f;
						bool aboveGround = groundDistance > 5f;
						if (aboveGround)
						{
							// Zoom falls linearly with height above 5 and never drops below 0.6.
							// With rayLength 105 and groundDistance 55, zoom is referenceZoom −
							// 50/100/2, that is referenceZoom − 0.25.
							float zoom = activeCamera.referenceZoom() - (groundDistance - 5f) / (rayLength - 5f) / 2f;
							bool zoomTooSmall = zoom < 0.6f;
							if (zoomTooSmall)
							{
								zoom = 0.6f;
							}
							activeCamera.setZoom(zoom);
						}
						float extraHeight = 0f;
						bool farAboveGround = groundDistance > 90f;
						if (farAboveGround)
						{
							extraHeight = groundDistance - 90f;
						}
						// The offset shrinks as the body rises. With rayLength 105 the divisor is
						// 7, so groundDistance 55 gives about 7.1. Above 90 the excess is added
						// back: at 100 the offset is 15 − 14.3 + 10 ≈ 10.7.
						float heightOffset = 15f - groundDistance / (rayLength / 15f) + extraHeight;
						activeCamera.setHeight(midPoint.Y + heightOffset);
					}
				}
			}
		}

		/// <summary>
		/// Camera first, flips only during GAMESTATE_PLAYING, then every countdown. Each timer is
		/// decremented only while positive, so it ends less than one dt below zero and counts as
		/// expired at ≤ 0.
		/// </summary>
		public void update(float dt)
		{
			updateRaycastHeight();
			bool playing = @global.MANAGER.gameState() == GameState.GAMESTATE_PLAYING;
			if (playing)
			{
				processFlips(dt);
			}
			bool sound1Pending = granularSound1_ > 0f;
			if (sound1Pending)
			{
				granularSound1_ -= dt;
			}
			bool sound2Pending = granularSound2_ > 0f;
			if (sound2Pending)
			{
				granularSound2_ -= dt;
			}
			bool wheelieFading = wheelieTime_ > 0f && 0f == justMadeWheelie_;
			if (wheelieFading)
			{
				wheelieTime_ -= dt;
			}
			bool wheelieActive = justMadeWheelie_ > 0f;
			if (wheelieActive)
			{
				justMadeWheelie_ -= dt;
			}
			else
			{
				// When the window lapses it is pinned to exactly 0. That lets wheelieTime_ decay
				// above and lets performWheelie re-arm.
				justMadeWheelie_ = 0f;
				enabledWheelie_ = false;
			}
			bool roofRidePending = roofRideTime_ > 0f;
			if (roofRidePending)
			{
				roofRideTime_ -= dt;
			}
			bool roofTouchPending = roofTouchTime_ > 0f;
			if (roofTouchPending)
			{
				roofTouchTime_ -= dt;
			}
			bool darkening = darkEffect_;
			if (darkening)
			{
				// Raising each channel by dt/2 brings it from 0 to full in 2 seconds.
				@global.globalColor_.r += dt / 2f;
				@global.globalColor_.g += dt / 2f;
				@global.globalColor_.b += dt / 2f;
				bool redFull = @global.globalColor_.r > 1f;
				if (redFull)
				{
					@global.globalColor_.r = 1f;
				}
				bool greenFull = @global.globalColor_.g > 1f;
				if (greenFull)
				{
					@global.globalColor_.g = 1f;
				}
				bool blueFull = @global.globalColor_.b > 1f;
				if (blueFull)
				{
					@global.globalColor_.b = 1f;
				}
				bool restored = @global.globalColor_.r >= 1f && @global.globalColor_.g >= 1f && @global.globalColor_.b >= 1f;
				if (restored)
				{
					darkEffect_ = false;
				}
			}
			bool explode = explosionPending_;
			if (explode)
			{
				@global.MANAGER.soundManager().playSound("/Explosion", 1f);
				explosionPending_ = false;
			}
		}

		/// <summary>
		/// Clears flip, wheelie and roof state and makes sure the splash nodes exist; star limits
		/// and bike_ keep their values. Camera height and zoom are recomputed from the current
		/// follow target before followBody is called.
		/// </summary>
		public void reset()
		{
			prepareSplashMessages();
			playerAngleSum_ = 0f;
			playerLoops_ = 0;
			lastPlayerAngle_ = 0f;
			playerAngle_ = 0f;
			wheelieTime_ = (justMadeWheelie_ = 0f);
			roofRideTime_ = (roofTouchTime_ = 0f);
			Camera camera = @global.MANAGER.gameScene().mainCamera();
			updateRaycastHeight();
			camera.followBody(0f, false);
			@global.CCLOG("GameLogic was reset!");
		}

		/// <summary>
		/// Expects an NSNumber as the notification object.
		/// </summary>
		public void changeVRayState(NSNotification notificationData)
		{
			NSNumber state = (NSNumber)notificationData.Object;
			useVRay_ = state.boolValue();
		}

		public void splashHidden()
		{
		}

		public void continuousSplashHidden()
		{
		}

		public void displayContinuousSplashMessage(string msg)
		{
		}

		public void displaySplashMessage(string msg)
		{
		}

		/// <summary>
		/// Takes time off the running clock, floored at 0: a clock of 10 minus 3 gives 7, and minus
		/// 15 gives 0.
		/// </summary>
		public void earnTime(float time)
		{
			float newTime = @global.MANAGER.time() - time;
			bool negative = newTime < 0f;
			if (negative)
			{
				newTime = 0f;
			}
			@global.MANAGER.setTime(newTime);
		}

		/// <summary>
		/// The bike decides whether the kill applies; if it declines, nothing else happens. An
		/// NSMutableArray object is read as an x, y kill point. The state moves to GAMESTATE_LOST
		/// only from GAMESTATE_PLAYING, so a later kill posts nothing more.
		/// </summary>
		public void Kill(NSNotification notificationData)
		{
			Bike bike = ((MotoXGame)@global.MANAGER.gameClass()).moto();
			bool notKilled = !bike.Kill(notificationData.Object);
			if (notKilled)
			{
				return;
			}
			bool hasKillPoint = notificationData.Object != null && ObjectRTTID.isKindOfClass(notificationData.Object, typeof(NSMutableArray));
			if (hasKillPoint)
			{
				NSMutableArray killPoint = (NSMutableArray)notificationData.Object;
				b2Vec2 p = new b2Vec2(((NSArray<object>)killPoint).objectAtIndex(0).floatValue(), ((NSArray<object>)killPoint).objectAtIndex(1).floatValue());
				bike.setKillPoint(p);
			}
			bool notPlaying = @global.MANAGER.gameState() != GameState.GAMESTATE_PLAYING;
			if (!notPlaying)
			{
				@global.MANAGER.setGameState(GameState.GAMESTATE_LOST);
				NSNotificationCenter.defaultCenter().postNotificationName("a_mortal", this, null);
			}
		}

		/// <summary>
		/// The notification object must be a PhysicsObject, and only one whose group entity is a
		/// Bike triggers a refill, which goes to bike_. If nitro was in use at that moment, an
		/// afterburner notification is posted first.
		/// </summary>
		public void nitroRefill(NSNotification notificationData)
		{
			PhysicsObject physicsObject = (PhysicsObject)notificationData.Object;
			bool notBike = !ObjectRTTID.isKindOfClass(physicsObject.groupEntity(), typeof(Bike));
			if (!notBike)
			{
				bool usingNitro = bike_.usingNitro();
				if (usingNitro)
				{
					NSNotificationCenter.defaultCenter().postNotificationName("a_afterBurner", this, null);
				}
				displaySplashMessage("NITRO");
				bike_.refillNitro();
				@global.MANAGER.soundManager().playSound("/NitroMount", 1f);
			}
		}

		/// <summary>
		/// Called while wheeling. Returns true when more than 0.75 s has built up inside an armed
		/// window, then disarms. Otherwise it arms on the first call after justMadeWheelie_ returns
		/// to 0 and adds dt until wheelieTime_ reaches 1.
		/// </summary>
		public bool performWheelie(float dt)
		{
			bool wheelieDone = wheelieTime_ > 0.75f && enabledWheelie_;
			bool result;
			if (wheelieDone)
			{
				displayContinuousSplashMessage("WHEELIE");
				enabledWheelie_ = false;
				result = true;
			}
			else
			{
				bool wheelieStarted = justMadeWheelie_ == 0f;
				if (wheelieStarted)
				{
					enabledWheelie_ = true;
					justMadeWheelie_ = 0.1f;
				}
				bool belowMax = wheelieTime_ < 1f;
				if (belowMax)
				{
					wheelieTime_ += dt;
				}
				result = false;
			}
			return result;
		}

		/// <summary>
		/// Returns true and starts a 2 s cooldown when none is running; calls made during the
		/// cooldown return false.
		/// </summary>
		public bool performRoofRide()
		{
			bool ready = roofRideTime_ <= 0f;
			bool result;
			if (ready)
			{
				roofRideTime_ = 2f;
				NSNotificationCenter.defaultCenter().postNotificationName("a_roofRide", this, null);
				result = true;
			}
			else
			{
				result = false;
			}
			return result;
		}

		/// <summary>
		/// Same 2 s cooldown pattern as performRoofRide, but shows a splash message instead of
		/// posting a notification.
		/// </summary>
		public bool performRoofTouch()
		{
			bool ready = roofTouchTime_ <= 0f;
			bool result;
			if (ready)
			{
				displaySplashMessage("ROOF TOUCH");
				roofTouchTime_ = 2f;
				result = true;
			}
			else
			{
				result = false;
			}
			return result;
		}

		public void setLevelTime1(float time1, float time2, float time3)
		{
			star1Time_ = time1;
			star2Time_ = time2;
			star3Time_ = time3;
		}

		/// <summary>
		/// Lower times earn more stars. With limits 60, 45 and 30, a time of 40 gives 2 stars and
		/// 30 gives 3. The checks rely on star3Time_ ≤ star2Time_ ≤ star1Time_. A result of 3 also
		/// posts the champion notification.
		/// </summary>
		public int starsForTime(float time)
		{
			bool threeStars = time <= star3Time_;
			int result;
			if (threeStars)
			{
				NSNotificationCenter.defaultCenter().postNotificationName("a_champion", this, null);
				result = 3;
			}
			else
			{
				bool twoStars = time <= star2Time_;
				if (twoStars)
				{
					result = 2;
				}
				else
				{
					bool oneStar = time <= star1Time_;
					if (oneStar)
					{
						result = 1;
					}
					else
					{
						result = 0;
					}
				}
			}
			return result;
		}

		public void submitTimeWithImprovement(bool timeImproved)
		{
			StdC._NYI("GameLogic.submitTimeWithImprovement");
		}

		/// <summary>
		/// Unlocks the level after the current one, treating each pack as indices 0..29 and pack
		/// IDs as below 3. Level 29 of pack 0 rolls over to level 0 of pack 1; after level 29 of
		/// the last pack nothing is unlocked. LatestUnlockedLevel takes the level's Number, not its
		/// index.
		/// </summary>
		public void unlockNextLevel()
		{
			PackID packID = @global.GAMEDATA.currentPackID();
			int levelIndex = @global.GAMEDATA.currentLevelID();
			levelIndex++;
			NSArray levels = @global.GAMEDATA.packWithPackID(packID).levels();
			bool packFinished = levelIndex > 29;
			if (packFinished)
			{
				packID += 1;
				levelIndex = 0;
				bool hasNextPack = packID < (PackID)3;
				if (hasNextPack)
				{
					levels = @global.GAMEDATA.packWithPackID(packID).levels();
				}
				else
				{
					levelIndex = -1;
				}
			}
			bool hasNextLevel = levelIndex >= 0;
			if (hasNextLevel)
			{
				LevelInfo levelInfo = (LevelInfo)((NSArray<object>)levels).objectAtIndex(levelIndex);
				levelInfo.Locked = false;
				@global.GAMEDATA.LatestUnlockedLevel = levelInfo.Number;
			}
		}

		/// <summary>
		/// In single mode a time counts as improved when it beats the stored time or the stored
		/// Time is −1 (never finished). Stars and best time are written only on improvement, but
		/// submit and unlock run on every finish. In other modes the time is compared with the
		/// pending challenge.
		/// </summary>
		public void updateLevelInfo()
		{
			float time = @global.MANAGER.time();
			EndMenuProtocol endMenuProtocol = (EndMenuProtocol)((MotoXGame)@global.MANAGER.gameClass()).endMenu();
			bool singleMode = GameManager.sharedGameManager().gameMode() == GameMode.GAMEMODE_SINGLE;
			if (singleMode)
			{
				LevelInfo levelInfo = @global.GAMEDATA.currentLevel();
				bool improved = time < levelInfo.Time || -1f == levelInfo.Time;
				if (improved)
				{
					int stars = this.starsForTime(time);
					// Difference from the stars already held. For example, 3 now and 1 before
					// posts +2 to the total and to the current pack's counter.
					int earnedStars = stars - levelInfo.Stars;
					@global.CCLOG("Earned %d stars (%d,%d)!", new object[]
					{
						earnedStars,
						stars,
						levelInfo.Stars
					});
					NSNotificationCenter.defaultCenter().postNotificationName("INC_TOTAL_STARS", NSNumber.numberWithInt(earnedStars), null);
					switch (@global.GAMEDATA.currentPackID())
					{
					case PackID.PACK_TRIALS:
						NSNotificationCenter.defaultCenter().postNotificationName("PACK1_STARS", NSNumber.numberWithInt(earnedStars), null);
						break;
					case PackID.PACK_APOCALYPSE:
						NSNotificationCenter.defaultCenter().postNotificationName("PACK2_STARS", NSNumber.numberWithInt(earnedStars), null);
						break;
					case PackID.PACK_NEONCITY:
						NSNotificationCenter.defaultCenter().postNotificationName("PACK3_STARS", NSNumber.numberWithInt(earnedStars), null);
						break;
					}
					levelInfo.Stars = stars;
					// Checked before levelInfo.Time is overwritten below, so setBestTime receives
					// the previous best as its second argument.
					bool firstFinish = -1f == levelInfo.Time;
					if (firstFinish)
					{
						@global.CCLOG("First finish");
						endMenuProtocol.TimeImproved = false;
						endMenuProtocol.setBestTime(time, 0f, true);
					}
					else
					{
						endMenuProtocol.TimeImproved = true;
						endMenuProtocol.setBestTime(time, levelInfo.Time, false);
						@global.CCLOG("Improved time! Prev: %f, New: %f New Stars: %d", new object[]
						{
							levelInfo.Time,
							time,
							stars
						});
					}
					levelInfo.Time = time;
				}
				else
				{
					endMenuProtocol.TimeImproved = false;
					endMenuProtocol.setBestTime(levelInfo.Time, 0f, false);
					@global.CCLOG("Not improved Stars:%d NewTime: %f OldTime: %f!", new object[]
					{
						levelInfo.Stars,
						time,
						levelInfo.Time
					});
				}
				this.submitTimeWithImprovement(endMenuProtocol.TimeImproved);
				this.unlockNextLevel();
			}
			else
			{
				Challenge challenge = GameManager.sharedGameManager().multiplayerSystem().pendingChallenge();
				bool beatChallenge = time < challenge.Time;
				if (beatChallenge)
				{
					endMenuProtocol.TimeImproved = true;
				}
				else
				{
					endMenuProtocol.TimeImproved = false;
				}
				endMenuProtocol.setTime(time, challenge.Time);
			}
		}

		public void updateCurrentBike(Bike bike)
		{
			bike_ = bike;
		}

		public bool isAnyTag(int subTag, int subTagA, int subTagB)
		{
			return subTag == subTagA || subTag == subTagB;
		}

		/// <summary>
		/// Maps speed linearly to volume: 84 gives 0.5 and 168 gives 1.
		/// </summary>
		public float volumeWithSpeed(float speed)
		{
			return speed / 168f;
		}

		/// <summary>
		/// Plays impact sounds only when both tags are TAG_COLLIDER or 0. Speed is the largest of
		/// both linear speeds and both angular speeds times 10, and nothing plays at 30 or below.
		/// Subtag 2 on either side selects /RockHit and is checked before subtag 1 (/WoodHit), so a
		/// contact carrying both plays only the rock sound. Volume is speed/200 (60 gives 0.3), and
		/// each sound then waits out its 0.25 s cooldown.
		/// </summary>
		public void processSoundContactsFrom(PhysicsObject entityA, PhysicsObject entityB)
		{
			GameTag tagA = (GameTag)entityA.tag();
			GameTag tagB = (GameTag)entityB.tag();
			bool skipA = GameTag.TAG_COLLIDER != tagA && 0 != tagA;
			if (!skipA)
			{
				bool skipB = GameTag.TAG_COLLIDER != tagB && 0 != tagB;
				if (!skipB)
				{
					GameSubTag subTagA = (GameSubTag)entityA.subtag();
					GameSubTag subTagB = (GameSubTag)entityB.subtag();
					b2Vec2 linearVelocity = entityA.body().GetLinearVelocity();
					b2Vec2 linearVelocity2 = entityB.body().GetLinearVelocity();
					float spinA = entityA.body().GetAngularVelocity() * 10f;
					float spinB = entityB.body().GetAngularVelocity() * 10f;
					float speed = Math.Max(linearVelocity.Length(), linearVelocity2.Length());
					speed = Math.Max(spinA, speed);
					speed = Math.Max(spinB, speed);
					bool hardHit = speed > 30f;
					if (hardHit)
					{
						bool rockHit = isAnyTag(2, (int)subTagA, (int)subTagB);
						if (rockHit)
						{
							bool rockSoundReady = granularSound1_ <= 0f;
							if (rockSoundReady)
							{
								@global.MANAGER.soundManager().playSound("/RockHit", speed / 200f);
								granularSound1_ = 0.25f;
							}
						}
						else
						{
							bool woodHit = isAnyTag(1, (int)subTagA, (int)subTagB);
							if (woodHit)
							{
								bool woodSoundReady = granularSound2_ <= 0f;
								if (woodSoundReady)
								{
									@global.MANAGER.soundManager().playSound("/WoodHit", speed / 200f);
									granularSound2_ = 0.25f;
								}
							}
						}
					}
				}
			}
		}

		const float BLAST_POWER = 4000f;

		/// <summary>
		/// Queues the explosion sound for the next update, shows and starts the optional explosion
		/// node at the blast point, and pushes every body in the world away from position.
		/// </summary>
		public void explodeAt(b2Vec2 position, float power, CCNode explosion)
		{
			explosionPending_ = true;
			if (explosion != null)
			{
				// Converts physics coordinates to screen points: the vector is copied to a CGPoint
				// and scaled by PTM_RATIO.
				explosion.setPosition(ccpMult(b2VectorToccp(position), @global.PTM_RATIO));
				explosion.setVisible(true);
				((CCBAnimationManager)explosion.UserObject).runAnimationsForSequenceNamed("runExplosion");
			}
			for (b2Body body = @global.MANAGER.physics().world().GetBodyList(); body != null; body = body.GetNext())
			{
				applyBlastImpulse(body, position, body.GetPosition(), power * BLAST_POWER);
			}
		}

		/// <summary>
		/// The impulse falls with the square of distance: blastPower 4000 at distance 10 gives 40
		/// along the unit direction. A body exactly at the centre gets no push, which also avoids
		/// dividing by zero.
		/// </summary>
		private void applyBlastImpulse(b2Body body, b2Vec2 blastCenter, b2Vec2 applyPoint, float blastPower)
		{
			b2Vec2 direction = applyPoint - blastCenter;
			float distance = direction.Normalize();
			bool atCenter = distance == 0f;
			if (!atCenter)
			{
				float invDistance = 1f / distance;
				float impulse = blastPower * invDistance * invDistance;
				body.ApplyLinearImpulse(impulse * direction, applyPoint);
			}
		}

		/// <summary>
		/// Loads ExplosionEffect.ccbi with positions divided by the content scale, then sets the
		/// multiplier back to 1 so later loads are unaffected. The child with tag 1 is scaled by 2
		/// × scale, so at a scale of 2 it grows fourfold. The node is added to the game scene
		/// before being returned.
		/// </summary>
		public CCNode loadExplosionAnimation()
		{
			string explosionFile = Device.getFullFilePath("ExplosionEffect.ccbi");
			float scale = 1f;
			scale = CCDirector.sharedDirector().contentScaleFactor();
			CCBReader.setPositionMultiplier(1f / scale);
			CCNode explosion = CCBReader.nodeGraphFromFile(explosionFile, this);
			CCBReader.setPositionMultiplier(1f);
			CCNode scene = @global.MANAGER.gameScene();
			scene.addChild(explosion, 0);
			CCNode effect = explosion.getChildByTag(1);
			effect.Scale *= 2f * scale;
			return explosion;
		}

		/// <summary>
		/// Unregisters every observer added in init.
		/// </summary>
		public override void dealloc()
		{
			@global.CCLOG("Deallocating Game Logic!");
			NSNotificationCenter.defaultCenter().removeObserver(this);
		}

		public static CGPoint b2VectorToccp(b2Vec2 v)
		{
			return new CGPoint(v.X, v.Y);
		}
	}
