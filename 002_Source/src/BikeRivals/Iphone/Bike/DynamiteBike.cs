/// <summary>
/// Runs a joint-driven rider rig with push motors and a damper sprite, plus a one-time helmet save.
/// The first Kill from anything but Spikes does not kill. Instead it pops the helmet, shows an afro
/// hair sprite that springs to size, and starts a 0.5 s countdown. After that, later kills go to
/// the base class. loadMotoParts must run first, since Kill, reset and setMotoDensity use the
/// helmet and hair objects it looks up by name. addContact uses fixture tags to decide which hits
/// post a kill notification, which count as ground and which make the chassis heavy, while update
/// counts down the delay and unloads the helmet weld after a pop.
/// </summary>
public class DynamiteBike : BikeCommon1 {
	public const float BIKE_CENTER_FORCE = 0.9f;
	public const float BIKE_WHEEL_FORCE = 0.9f;
	public const float HEAD_DJOINT_DIST_NORMAL = 7.360190f;
	public const float HEAD_DJOINT_FREQ_NORMAL = 4.32f;
	public const float TORSO_DJOINT_DIST_NORMAL = 5.978423f;
	public const float TORSO_DJOINT_FREQ_NORMAL = 6.630224f;
	public const float WAIST_DJOINT_DIST_NORMAL = 3.585219f;
	public const float WAIST_DJOINT_FREQ_NORMAL = 6.935765f;
	public const float HEAD_RJOINT_LIMITMIN_NORMAL = 2.966609f;
	public const float HEAD_RJOINT_LIMITMAX_NORMAL = 9.400685f;
	public const float ELBOW_RJOINT_LIMITMIN_NORMAL = -40.97389f;
	public const float ELBOW_RJOINT_LIMITMAX_NORMAL = 142.5899f;
	public const float KNEE_RJOINT_LIMITMIN_NORMAL = -55.4792f;
	public const float KNEE_RJOINT_LIMITMAX_NORMAL = 25f;
	public const float FOOT_RJOINT_LIMITMIN_NORMAL = -1.50256800f;
	public const float FOOT_RJOINT_LIMITMAX_NORMAL = -1.50256800f;
	public const float HEAD_DJOINT_DIST_FORWARD = 5.268086f;
	public const float HEAD_DJOINT_FREQ_FORWARD = 4.32f;
	public const float TORSO_DJOINT_DIST_FORWARD = 5.865406f;
	public const float TORSO_DJOINT_FREQ_FORWARD = 4.0131f;
	public const float WAIST_DJOINT_DIST_FORWARD = 5.311528f;
	public const float WAIST_DJOINT_FREQ_FORWARD = 4.274458f;
	public const float HEAD_RJOINT_LIMITMIN_FORWARD = -2.465753f;
	public const float HEAD_RJOINT_LIMITMAX_FORWARD = 7.917380f;
	public static float ELBOW_RJOINT_LIMITMIN_FORWARD {
		get {
			return -48.00595f;
		}
	}
	public static float ELBOW_RJOINT_LIMITMAX_FORWARD {
		get {
			return 77.0351f;
		}
	}
	public const float KNEE_RJOINT_LIMITMIN_FORWARD = -15.272650f;
	public const float KNEE_RJOINT_LIMITMAX_FORWARD = 45.92493f;
	public const float FOOT_RJOINT_LIMITMIN_FORWARD = 6.954200f;
	public const float FOOT_RJOINT_LIMITMAX_FORWARD = 6.954200f;
	public const float HEAD_DJOINT_DIST_BACKWARD = 8.029217f;
	public const float HEAD_DJOINT_FREQ_BACKWARD = 4.320000f;
	public const float TORSO_DJOINT_DIST_BACKWARD = 4.330051f;
	public const float TORSO_DJOINT_FREQ_BACKWARD = 6.630224f;
	public const float WAIST_DJOINT_DIST_BACKWARD = 1.313800f;
	public const float WAIST_DJOINT_FREQ_BACKWARD = 6.935765f;
	public const float HEAD_RJOINT_LIMITMIN_BACKWARD = -23.520980f;
	public const float HEAD_RJOINT_LIMITMAX_BACKWARD = -23.520980f;
	public const float ELBOW_RJOINT_LIMITMIN_BACKWARD = -59.948630f;
	public const float ELBOW_RJOINT_LIMITMAX_BACKWARD = -56.885700f;
	public const float KNEE_RJOINT_LIMITMIN_BACKWARD = -55.000000f;
	public const float KNEE_RJOINT_LIMITMAX_BACKWARD = 100.000000f;
	public const float FOOT_RJOINT_LIMITMIN_BACKWARD = -98.264130f;
	public const float FOOT_RJOINT_LIMITMAX_BACKWARD = 10.922520f;
	public const float KILL_DELAY = 0.5f;
	/// <summary>
	/// Looked up by name in loadMotoParts. Its subtag is set to -1 on a pop or a density change,
	/// and back to 0 on reset.
	/// </summary>
	protected PhysicsObject heroHelmet_;
	/// <summary>
	/// Weld holding the helmet on. It is unloaded in update after a pop is flagged.
	/// </summary>
	protected PhysicsWeldJoint weldJointHelmet_;
	/// <summary>
	/// Afro sprite, kept at opacity 0 until Kill pops the helmet.
	/// </summary>
	protected Sprite hairSprite_;
	/// <summary>
	/// Set once the single save is used, by Kill or by a tag 2 hit on the chassis. After that,
	/// helmet contacts no longer post kills and Kill defers to the base class.
	/// </summary>
	protected bool afroPoped_;
	/// <summary>
	/// Lets Kill flag the helmet release and update carry it out.
	/// </summary>
	protected bool pendingHelmetPop_;
	/// <summary>
	/// Seconds left before a kill may pass through. It is set to KILL_DELAY on a pop and counted
	/// down only while afroPoped_ is true.
	/// </summary>
	protected float killDelayCounter_;
	public override object init() {
		if(base.init() != null) {
			@global.CCLOG("Initializing DynamiteBike!");
			centerForce_ = BIKE_CENTER_FORCE;
			wheelForce_ = BIKE_WHEEL_FORCE;
			// lightPos_ takes its y from KNEE_RJOINT_LIMITMAX_BACKWARD, giving (140, 100).
			lightPos_ = new CGPoint(140, KNEE_RJOINT_LIMITMAX_BACKWARD);
		}
		return this;
	}
	/// <summary>
	/// The elbow motor runs at -10. The knee motor is enabled with its existing speed.
	/// </summary>
	public override void enablePush() {
		((b2RevoluteJoint)revJointElbow_.revoluteJoint()).EnableMotor(true);
		((b2RevoluteJoint)revJointKnee_.revoluteJoint()).EnableMotor(true);
		float speed = -10;
		((b2RevoluteJoint)revJointElbow_.revoluteJoint()).SetMotorSpeed(speed);
	}
	public override void disablePush() {
		((b2RevoluteJoint)revJointElbow_.revoluteJoint()).EnableMotor(false);
		((b2RevoluteJoint)revJointKnee_.revoluteJoint()).EnableMotor(false);
	}
	/// <summary>
	/// Limbs are powered only while backGround_ is true. Otherwise forward input switches the
	/// motors off.
	/// </summary>
	public override void forwardPush() {
		if(backGround_) {
			enablePush();
		}
		else {
			disablePush();
		}
	}
	public override void backwardPush() {
		disablePush();
	}
	public override void pushRelease() {
		disablePush();
	}
	/// <summary>
	/// Angle comes from the chassis and position from the front wheel, so the sprite rides the
	/// wheel while tilting with the frame.
	/// </summary>
	public override void updateMotoDamper() {
		b2Body motoBody = motoCenter_.body();
		b2Body frontBody = frontWheel_.body();
		var damperAngle = motoBody.GetAngle();
		((CCNode)frontDampSprite_).setRotation(@global.CC_RADIANS_TO_DEGREES(damperAngle));
		((CCNode)frontDampSprite_).setPosition(Entity.b2VectorToccp(frontBody.GetPosition()));
	}
	public override void update(	float dt) {
		base.update(dt);
		updateMotoDamper();
		// With dt = 1/60 the 0.5 s delay runs out after about 30 frames. The counter is not
		// clamped and stops changing once it is at or below zero.
		if(afroPoped_ && killDelayCounter_ > 0.0f) {
			killDelayCounter_ -= dt;
		}
		// Kill only sets the flag, and the weld is unloaded here on the next update. The flag is
		// cleared first so the unload happens once per pop.
		if(pendingHelmetPop_) {
			pendingHelmetPop_ = false;
			weldJointHelmet_.unloadEntity();
		}
	}
	/// <summary>
	/// Applies the NORMAL spring, head, elbow and foot values directly, with lengths and
	/// frequencies scaled by scale_p. The knee limits are -47 to 79.6 rather than the NORMAL
	/// -55.4792 to 25, and unlike updatePose it also sets revJointKnee2_.
	/// </summary>
	public override void releasePose() {
		float head_djoint_dist = 7.360190f;
		float torso_djoint_dist = 5.978423f;
		float waist_djoint_dist = 3.585219f;
		float head_djoint_freq = 4.32f;
		float torso_djoint_freq = 6.630224f;
		float waist_djoint_freq = 6.935765f;
		float head_rjoint_limitmin = 2.966609f;
		float head_rjoint_limitmax = 9.400685f;
		float elbow_rjoint_limitmin = -40.97389f;
		float elbow_rjoint_limitmax = 142.5899f;
		float knee_rjoint_limitmin = -47f;
		float knee_rjoint_limitmax = 79.6f;
		// Equal foot min and max lock both foot hinges at one angle.
		float foot_rjoint_limitmin = -1.50256800f;
		float foot_rjoint_limitmax = -1.50256800f;
		dJointHead_.setLength(head_djoint_dist*scale_p);
		dJointTorso_.setLength(torso_djoint_dist*scale_p);
		dJointWaist_.setLength(waist_djoint_dist*scale_p);
		dJointHead_.setFrequency(head_djoint_freq*scale_p);
		dJointTorso_.setFrequency(torso_djoint_freq*scale_p);
		dJointWaist_.setFrequency(waist_djoint_freq*scale_p);
		revJointHead_.setMinLimit2(head_rjoint_limitmin, head_rjoint_limitmax);
		revJointElbow_.setMinLimit2(elbow_rjoint_limitmin, elbow_rjoint_limitmax);
		revJointKnee_.setMinLimit2(knee_rjoint_limitmin, knee_rjoint_limitmax);
		revJointKnee2_.setMinLimit2(knee_rjoint_limitmin, knee_rjoint_limitmax);
		revJointFoot1_.setMinLimit2(foot_rjoint_limitmin, foot_rjoint_limitmax);
		revJointFoot2_.setMinLimit2(foot_rjoint_limitmin, foot_rjoint_limitmax);
	}
	/// <summary>
	/// Linear blend from NORMAL at poseValue_ 0 to FORWARD at 1 and to BACKWARD at -1. The value 0
	/// itself goes to the else branch, where all terms vanish. Example at poseValue_ 0.5: head
	/// spring length 7.360190 - 1.046052 = 6.314138, times scale_p.
	/// </summary>
	public override void updatePose() {
		if(poseValue_ > 0.0f) {
			float head_djoint_dist = 7.360190f - 2.092104f * poseValue_;
			float torso_djoint_dist = 5.978423f - 0.11301708f * poseValue_;
			float waist_djoint_dist = 3.585219f - -1.7263093f * poseValue_;
			float head_djoint_freq = 4.32f + 0f * poseValue_;
			float torso_djoint_freq = 6.630224f - 2.617124f * poseValue_;
			float waist_djoint_freq = 6.935765f - 2.6613069f * poseValue_;
			float head_rjoint_limitmin = 2.966609f - 5.432362f * poseValue_;
			float head_rjoint_limitmax = 9.400685f - 1.4833055f * poseValue_;
			float elbow_rjoint_limitmin = -40.97389f - (-40.97389f-ELBOW_RJOINT_LIMITMIN_FORWARD) * poseValue_;
			float elbow_rjoint_limitmax = 142.5899f - (142.5899f-ELBOW_RJOINT_LIMITMAX_FORWARD) * poseValue_;
			float knee_rjoint_limitmin = -55.4792f - -40.20655f * poseValue_;
			float knee_rjoint_limitmax = 25f - -20.92493f * poseValue_;
			// The foot hinges stay locked, with equal min and max, through the whole forward
			// blend. The locked angle moves from -1.502568 to 6.9542 at poseValue_ 1.
			float foot_rjoint_limitmin = -1.50256800f - -8.456768f * poseValue_;
			float foot_rjoint_limitmax = -1.50256800f - -8.456768f * poseValue_;
			dJointHead_.setLength(head_djoint_dist*scale_p);
			dJointTorso_.setLength(torso_djoint_dist*scale_p);
			dJointWaist_.setLength(waist_djoint_dist*scale_p);
			dJointHead_.setFrequency(head_djoint_freq*scale_p);
			dJointTorso_.setFrequency(torso_djoint_freq*scale_p);
			dJointWaist_.setFrequency(waist_djoint_freq*scale_p);
			revJointHead_.setMinLimit2(head_rjoint_limitmin, head_rjoint_limitmax);
			revJointElbow_.setMinLimit2(elbow_rjoint_limitmin, elbow_rjoint_limitmax);
			revJointKnee_.setMinLimit2(knee_rjoint_limitmin, knee_rjoint_limitmax);
			revJointFoot1_.setMinLimit2(foot_rjoint_limitmin, foot_rjoint_limitmax);
			revJointFoot2_.setMinLimit2(foot_rjoint_limitmin, foot_rjoint_limitmax);
		}
		else {
			float head_djoint_dist = 7.360190f - -0.66902685f * poseValue_ * -1f;
			float torso_djoint_dist = 5.978423f - 1.6483722f * poseValue_ * -1f;
			float waist_djoint_dist = 3.585219f - 2.271419f * poseValue_ * -1f;
			float head_djoint_freq = 4.32f - 0f * poseValue_ * -1f;
			float torso_djoint_freq = 6.630224f - 0f * poseValue_ * -1f;
			float waist_djoint_freq = 6.935765f - 0f * poseValue_ * -1f;
			float head_rjoint_limitmin = 2.966609f - 26.48759f * poseValue_ * -1f;
			float head_rjoint_limitmax = 9.400685f - 32.921665f * poseValue_ * -1f;
			float elbow_rjoint_limitmin = -40.97389f - 18.974743f * poseValue_ * -1f;
			float elbow_rjoint_limitmax = 142.5899f - 199.4756f * poseValue_ * -1f;
			float knee_rjoint_limitmin = -55.4792f - -0.47919846f * poseValue_ * -1f;
			float knee_rjoint_limitmax = 25f - -75f * poseValue_ * -1f;
			// Only the backward blend separates the foot limits, which reach -98.26413 to 10.92252
			// at poseValue_ -1.
			float foot_rjoint_limitmin = -1.50256800f - 96.76156f * poseValue_ * -1f;
			float foot_rjoint_limitmax = -1.50256800f - -12.425088f * poseValue_ * -1f;
			dJointHead_.setLength(head_djoint_dist*scale_p);
			dJointTorso_.setLength(torso_djoint_dist*scale_p);
			dJointWaist_.setLength(waist_djoint_dist*scale_p);
			dJointHead_.setFrequency(head_djoint_freq*scale_p);
			dJointTorso_.setFrequency(torso_djoint_freq*scale_p);
			dJointWaist_.setFrequency(waist_djoint_freq*scale_p);
			revJointHead_.setMinLimit2(head_rjoint_limitmin, head_rjoint_limitmax);
			revJointElbow_.setMinLimit2(elbow_rjoint_limitmin, elbow_rjoint_limitmax);
			revJointKnee_.setMinLimit2(knee_rjoint_limitmin, knee_rjoint_limitmax);
			revJointFoot1_.setMinLimit2(foot_rjoint_limitmin, foot_rjoint_limitmax);
			revJointFoot2_.setMinLimit2(foot_rjoint_limitmin, foot_rjoint_limitmax);
		}
	}
	/// <summary>
	/// Outlines seven sprites and tints sixteen others dark grey. hairSprite_ is neither outlined
	/// nor tinted.
	/// </summary>
	public override void applyPack2Effect() {
		hasOutline_ = true;
		outlineSprite(headSprite_);
		outlineSprite(lowerArmSprite_);
		outlineSprite(torsoSprite_);
		outlineSprite(footSprite_);
		outlineSprite(quadroSprite_);
		outlineSprite(backWheelSprite_);
		outlineSprite(frontWheelSprite_);
		ccColor3B color = new ccColor3B(((byte)39), ((byte)39), ((byte)39));
		headSprite_.setColor(color);
		upperArmSprite_.setColor(color);
		lowerArmSprite_.setColor(color);
		lowerArmSprite2_.setColor(color);
		upperArmSprite2_.setColor(color);
		upperLegSprite_.setColor(color);
		lowerLegSprite_.setColor(color);
		upperLegSprite2_.setColor(color);
		lowerLegSprite2_.setColor(color);
		torsoSprite_.setColor(color);
		footSprite_.setColor(color);
		quadroSprite_.setColor(color);
		backWheelSprite_.setColor(color);
		frontWheelSprite_.setColor(color);
		frontDampSprite_.setColor(color);
		wheelHolderSprite_.setColor(color);
	}
	/// <summary>
	/// The three lookups by name must succeed here, because reset, setMotoDensity and Kill use the
	/// results without checks. The hair starts hidden.
	/// </summary>
	public override void loadMotoParts() {
		var sprite = frontDampSprite_.sprite();
		((CCNode)sprite).setAnchorPoint(new CGPoint(0.7f, 0.2f));
		weldJointHelmet_ = (PhysicsWeldJoint)(object)getObjectByName("headHelmetJoint");
		heroHelmet_ = (PhysicsObject)(object)getObjectByName("heroHelmet");
		hairSprite_ = (Sprite)(object)getObjectByName("spriteHair");
		hairSprite_.setOpacity(0f);
		base.loadMotoParts();
	}
	public override bool loadEntity() {
		@global.CCLOG("Loading moto entity... (%@)", this);
		loadMotoParts();
		bool ret = base.loadEntity();
		return ret;
	}
	public override void unloadEntity() {
		base.unloadEntity();
	}
	/// <summary>
	/// Every density change, including the one in rewind, sets the helmet subtag to -1 before the
	/// base class applies the density.
	/// </summary>
	public override void setMotoDensity(float density) {
		heroHelmet_.setSubtag(-1);
		base.setMotoDensity(density);
	}
	/// <summary>
	/// Clears the dead flag, restores the density from NITRO_CONSUME_RATE and resyncs the damper
	/// sprite, all before the base rewind.
	/// </summary>
	public override void rewind(int steps) {
		dead_ = false;
		setMotoDensity(NITRO_CONSUME_RATE);
		updateMotoDamper();
		base.rewind(steps);
	}
	public override void forward(int steps) {
		updateMotoDamper();
		base.forward(steps);
	}
	/// <summary>
	/// Restores the helmet subtag, gives back the single save, cancels any pending helmet unload
	/// and hides the hair before the base reset.
	/// </summary>
	public override void reset() {
		heroHelmet_.setSubtag(0);
		afroPoped_ = false;
		pendingHelmetPop_ = false;
		hairSprite_.setOpacity(0f);
		base.reset();
	}
	/// <summary>
	/// Only the second fixture's tag is examined, and the first fixture's entity is compared
	/// against the rider's parts. Tags 0, 1 and 7 count as ground, and 1 and 7 are also deadly. So
	/// a tag 1 or 7 hit can both post a kill and go to wheelContact.
	/// </summary>
	public override void addContact(b2Contact contact, b2Fixture fixtureA, b2Fixture fixtureB) {
		Entity e1 = (Entity)(object)fixtureA.GetUserData();
		Entity e2 = (Entity)(object)fixtureB.GetUserData();
		bool isGround = (e2.tag() == 1 || e2.tag() == 0 || e2.tag() == 7);
		bool hasCollidedToDeadlyObject = (e2.tag() == 1 || e2.tag() == 7);
		//Detect if a deadly object has collided to the hero
		if(hasCollidedToDeadlyObject && !dead_) {
			// The head always counts. The helmet counts only until the afro has popped.
			if((object)e1 == (object)heroHead_ || ((object)e1 == (object)heroHelmet_ && !afroPoped_)) {
				NSNotificationCenter.defaultCenter().postNotificationName("kill",(object)null,(NSDictionary)null);
			}
		}
		if(isGround) {
			//Fall Back detection
			lastGroundTag_ = e2.tag();
			wheelContact(contact, e1, e2);
		}
		else if(e2.tag() == 2 && (object)e1 == (object)motoCenter_) {
			if(!dead_){
				afroPoped_ = true;
				NSNotificationCenter.defaultCenter().postNotificationName("kill",(object)null,(NSDictionary)null);
			}
			setMotoDensity(12);
			escapePSystem_.stopSystem();
		}
		// Base handling runs for every contact after the checks above.
		base.addContact(contact, fixtureA, fixtureB);
	}
	/// <summary>
	/// Returns false whenever this call does not kill. The first kill from anything but Spikes
	/// becomes the helmet pop. Later calls reach base.Kill only once killDelayCounter_ has run out.
	/// A Spikes kill before any pop skips the save and reaches base.Kill if the counter is at or
	/// below zero, as it is before the first pop.
	/// </summary>
	public override bool Kill(object @object) {
		if(!afroPoped_ && !ObjectRTTID.isKindOfClass(@object, typeof(Spikes))) {
			heroHelmet_.setSubtag(-1);
			afroPoped_ = true;
			pendingHelmetPop_ = true;
			killDelayCounter_ = KILL_DELAY;
			hairSprite_.setOpacity(1f);
			((CCNode)hairSprite_.sprite()).setScale(0.2f);
			object _scale;
			// The hair grows elastically from 0.2 to 1.334 on retina screens, or to 0.667
			// otherwise, over 0.7 s. NITRO_MIDAIR_POWER is passed as the elastic ease argument.
			if(Device.isRetinaEnabled()) {
				_scale = CCScaleTo.actionWithDuration(0.7f,1.334f);
			}
			else {
				_scale = CCScaleTo.actionWithDuration(0.7f,0.667f);
			}
			object easeElastic = CCEaseElastic.actionWithAction((CCActionInterval)_scale,NITRO_MIDAIR_POWER);
			((CCNode)hairSprite_.sprite()).runAction((CCAction)easeElastic);
		} 
		else if(killDelayCounter_ <= 0f) {
			return base.Kill(@object);
		}
		return false;
	}
}
