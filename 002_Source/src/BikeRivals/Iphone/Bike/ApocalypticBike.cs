/// <summary>
/// Runs a rider-and-bike rig made of physics joints. init sets the push forces. loadEntity loads
/// the parts and adds a motion-streak trail to the game scene. Each update keeps the front damper
/// sprite on the chassis and moves the trail to a point fixed to the frame. updatePose blends
/// spring lengths, spring frequencies and hinge limits linearly from the NORMAL values toward the
/// FORWARD set as poseValue_ goes to 1, and toward the BACKWARD set as it goes to -1. Push input
/// runs the elbow and knee motors only while backGround_ is set.
/// </summary>
public class ApocalypticBike : BikeCommon1 {
	public const float BIKE_CENTER_FORCE = 1.3f;
	public const float BIKE_WHEEL_FORCE = 0.7f;
	public const float HEAD_DJOINT_DIST_NORMAL = 7.363136f;
	public const float HEAD_DJOINT_FREQ_NORMAL = 4.32f;
	public const float TORSO_DJOINT_DIST_NORMAL = 5.270664f;
	public const float TORSO_DJOINT_FREQ_NORMAL = 6.630224f;
	public const float WAIST_DJOINT_DIST_NORMAL = 3.923079f;
	public const float WAIST_DJOINT_FREQ_NORMAL = 6.935765f;
	public const float HEAD_RJOINT_LIMITMIN_NORMAL = 2.966609f;
	public const float HEAD_RJOINT_LIMITMAX_NORMAL = 9.400685f;
	public const float ELBOW_RJOINT_LIMITMIN_NORMAL = -40.97389f;
	public const float ELBOW_RJOINT_LIMITMAX_NORMAL = 142.5899f;
	public const float KNEE_RJOINT_LIMITMIN_NORMAL = -55.4792f;
	public const float KNEE_RJOINT_LIMITMAX_NORMAL = 25f;
	public const float FOOT_RJOINT_LIMITMIN_NORMAL = -97.78253f;
	public const float FOOT_RJOINT_LIMITMAX_NORMAL = 29.28082f;
	public const float HEAD_DJOINT_DIST_FORWARD = 7.277f;
	public const float HEAD_DJOINT_FREQ_FORWARD = 4.32f;
	public const float TORSO_DJOINT_DIST_FORWARD = 5.769f;
	public const float WAIST_DJOINT_DIST_FORWARD = 7f;
	public const float WAIST_DJOINT_FREQ_FORWARD = 4.274458f;
	public const float HEAD_RJOINT_LIMITMIN_FORWARD = 0.987f;
	public const float HEAD_RJOINT_LIMITMAX_FORWARD = 8.86f;
	public const float ELBOW_RJOINT_LIMITMIN_FORWARD = -49f;
	public const float ELBOW_RJOINT_LIMITMAX_FORWARD = 67.66f;
	public const float KNEE_RJOINT_LIMITMAX_FORWARD = 48.91f;
	public const float FOOT_RJOINT_LIMITMIN_FORWARD = -59.61f;
	public const float FOOT_RJOINT_LIMITMAX_FORWARD = 21.14f;
	public const float HEAD_DJOINT_DIST_BACKWARD = 8.029217f;
	public const float HEAD_DJOINT_FREQ_BACKWARD = 4.32f;
	public const float TORSO_DJOINT_DIST_BACKWARD = 4.330051f;
	public const float TORSO_DJOINT_FREQ_BACKWARD = 6.630224f;
	public const float WAIST_DJOINT_DIST_BACKWARD = 1.3138f;
	public const float WAIST_DJOINT_FREQ_BACKWARD = 6.935765f;
	public const float HEAD_RJOINT_LIMITMIN_BACKWARD = -23.52098f;
	public const float HEAD_RJOINT_LIMITMAX_BACKWARD = -23.52098f;
	public const float ELBOW_RJOINT_LIMITMIN_BACKWARD = -59.94863f;
	public const float ELBOW_RJOINT_LIMITMAX_BACKWARD = -56.8857f;
	public const float KNEE_RJOINT_LIMITMIN_BACKWARD = -55f;
	public const float KNEE_RJOINT_LIMITMAX_BACKWARD = 100f;
	public const float FOOT_RJOINT_LIMITMIN_BACKWARD = -98.26413f;
	public const float FOOT_RJOINT_LIMITMAX_BACKWARD = 10.92252f;
	/// <summary>
	/// Trail created in loadEntity and removed in unloadEntity. update dereferences it, so update
	/// must not run before loadEntity.
	/// </summary>
	protected CCMotionStreak streak_;
	/// <summary>
	/// Forward-pose target that updatePose reads by name. At poseValue_ 1 its torso spring
	/// frequency formula reduces to exactly this value.
	/// </summary>
	public static float TORSO_DJOINT_FREQ_FORWARD {
		get {
			return 4.0131f;
		}
	}
	/// <summary>
	/// Forward-pose target for the knee minimum. updatePose blends from -55.4792 toward this value.
	/// </summary>
	public static float KNEE_RJOINT_LIMITMIN_FORWARD {
		get {
			return -9.52f;
		}
	}
	/// <summary>
	/// The forces and power center are overridden only when base.init returns non-null, but this is
	/// returned either way.
	/// </summary>
	public override object init() {
		if(base.init() != null) {
			@global.CCLOG("Initializing ApocalypticBike!");
			centerForce_ = BIKE_CENTER_FORCE;
			wheelForce_ = BIKE_WHEEL_FORCE;
			powerCenterX_ = 0;
			powerCenterY_ = -3;
		}
		return this;
	}
	/// <summary>
	/// Enables the elbow and knee motors but sets a speed of -10 on the elbow only. The knee motor
	/// keeps whatever speed it already had.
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
	/// Forward input powers the limbs only while backGround_ is true. Otherwise it switches the
	/// motors off, so it acts like a release.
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
	/// The damper sprite takes its angle from the chassis body but its position from the front
	/// wheel body, so it sits on the wheel while tilting with the frame. The angle is converted
	/// from radians because the sprite rotates in degrees.
	/// </summary>
	public override void updateMotoDamper() {
		b2Body motoBody = motoCenter_.body();
		b2Body frontBody = frontWheel_.body();
		var damperAngle = motoBody.GetAngle();
		((CCNode)frontDampSprite_).setRotation(@global.CC_RADIANS_TO_DEGREES(damperAngle));
		((CCNode)frontDampSprite_).setPosition(Entity.b2VectorToccp(frontBody.GetPosition()));
	}
	public override void update(float dt) {
		base.update(dt);
		updateMotoDamper();
		// Trail anchor in the same units as pos after the x10 scaling, rotated by the chassis
		// angle so it stays fixed to the frame. Example: a body at (2, 1) with angle 0 gives pos
		// (20, 10) and a trail point of (-41.5, 13.5).
		b2Vec2 offset = new b2Vec2(-61.5f, 3.5f);
		b2Body body = motoCenter_.body();
		b2Vec2 pos = body.GetPosition();
		pos *= 10f;
		var angle = body.GetAngle();
		offset = Box2DUtils.rotateVector(offset, angle);
		b2Vec2 p = pos + offset;
		streak_.setPosition(Entity.b2VectorToccp(p));
	}
	/// <summary>
	/// Each value is a linear blend. In the first branch it runs from the NORMAL constant at
	/// poseValue_ 0 to the FORWARD constant at 1, e.g. head spring length 7.363136 - 0.086135864 =
	/// 7.277. The else branch also takes exactly 0, where every term vanishes, and reaches BACKWARD
	/// at -1, e.g. head length 7.363136 + 0.66608095 = 8.029217. Lengths and frequencies are
	/// multiplied by scale_p, hinge limits are not.
	/// </summary>
	public override void updatePose() {
		if(poseValue_ > 0.0f) {
			float head_djoint_dist = 7.363136f - 0.086135864f * poseValue_;
			float torso_djoint_dist = 5.270664f - -0.49833584f * poseValue_;
			float waist_djoint_dist = 3.923079f - -3.076921f * poseValue_;
			float head_djoint_freq = 4.32f + 0f * poseValue_;
			float torso_djoint_freq = 6.630224f - (6.630224f-TORSO_DJOINT_FREQ_FORWARD) * poseValue_;
			float waist_djoint_freq = 6.935765f - 2.6613069f * poseValue_;
			float head_rjoint_limitmin = 2.966609f - 1.979609f * poseValue_;
			float head_rjoint_limitmax = 9.400685f - 0.54068565f * poseValue_;
			float elbow_rjoint_limitmin = -40.97389f - 8.026112f * poseValue_;
			float elbow_rjoint_limitmax = 142.5899f - 74.9299f * poseValue_;
			float knee_rjoint_limitmin = -55.4792f - (-55.4792f-KNEE_RJOINT_LIMITMIN_FORWARD) * poseValue_;
			float knee_rjoint_limitmax = 25f - -23.91f * poseValue_;
			float foot_rjoint_limitmin = -97.78253f - -38.17253f * poseValue_;
			float foot_rjoint_limitmax = 29.28082f - 8.140821f * poseValue_;
			dJointHead_.setLength(head_djoint_dist*scale_p);
			dJointTorso_.setLength(torso_djoint_dist*scale_p);
			dJointWaist_.setLength(waist_djoint_dist*scale_p);
			dJointHead_.setFrequency(head_djoint_freq*scale_p);
			dJointTorso_.setFrequency(torso_djoint_freq*scale_p);
			dJointWaist_.setFrequency(waist_djoint_freq*scale_p);
			revJointHead_.setMinLimit2(head_rjoint_limitmin, head_rjoint_limitmax);
			revJointElbow_.setMinLimit2(elbow_rjoint_limitmin, elbow_rjoint_limitmax);
			revJointKnee_.setMinLimit2(knee_rjoint_limitmin, knee_rjoint_limitmax);
			// Both foot hinges share one limit pair.
			revJointFoot1_.setMinLimit2(foot_rjoint_limitmin, foot_rjoint_limitmax);
			revJointFoot2_.setMinLimit2(foot_rjoint_limitmin, foot_rjoint_limitmax);
		}
		else {
			// poseValue_ * -1f is zero or positive here, so at -1 each coefficient applies in
			// full. For example, knee max becomes 25 - (-75) = 100.
			float head_djoint_dist = 7.363136f - -0.66608095f * poseValue_ * -1f;
			float torso_djoint_dist = 5.270664f - 0.94061327f * poseValue_ * -1f;
			float waist_djoint_dist = 3.923079f - 2.6092792f * poseValue_ * -1f;
			float head_djoint_freq = 4.32f - 0f * poseValue_ * -1f;
			float torso_djoint_freq = 6.630224f - 0f * poseValue_ * -1f;
			float waist_djoint_freq = 6.935765f - 0f * poseValue_ * -1f;
			float head_rjoint_limitmin = 2.966609f - 26.48759f * poseValue_ * -1f;
			float head_rjoint_limitmax = 9.400685f - 32.921665f * poseValue_ * -1f;
			float elbow_rjoint_limitmin = -40.97389f - 18.974743f * poseValue_ * -1f;
			float elbow_rjoint_limitmax = 142.5899f - 199.4756f * poseValue_ * -1f;
			float knee_rjoint_limitmin = -55.4792f - -0.47919846f * poseValue_ * -1f;
			float knee_rjoint_limitmax = 25f - -75f * poseValue_ * -1f;
			float foot_rjoint_limitmin = -97.78253f - 0.4815979f * poseValue_ * -1f;
			float foot_rjoint_limitmax = 29.28082f - 18.358301f * poseValue_ * -1f;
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
	/// Outlines seven sprites and tints sixteen body and bike sprites the same dark grey (39, 39,
	/// 39).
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
	/// The anchor is set before base.loadMotoParts. It is the pivot that updateMotoDamper's
	/// rotation turns the damper sprite around.
	/// </summary>
	public override void loadMotoParts() {
		var sprite = frontDampSprite_.sprite();
		((CCNode)sprite).setAnchorPoint(new CGPoint(0.7f, 0.2f));
		base.loadMotoParts();
	}
	public override bool loadEntity() {
		@global.CCLOG("Loading moto entity... (%@)", this);
		loadMotoParts();
		// The base result is returned unchanged, and the streak is created whether or not loading
		// succeeded. NITRO_MIDAIR_POWER is passed as the streak's fade argument, and the streak
		// sits at z-order 6 in the game scene.
		bool ret = base.loadEntity();
		//Create Path
		streak_ = CCMotionStreak.streakWithFade(NITRO_MIDAIR_POWER, 0, 4, ccColor3B.ccRED, "streak2.png");
		((CCNode)@global.MANAGER.gameScene()).addChild((CCNode)streak_,6);
		return ret;
	}
	public override void unloadEntity() {
		// The streak belongs to the game scene, not to this entity, so it is removed explicitly
		// before the base unload.
		@global.MANAGER.gameScene().removeChild(streak_);
		base.unloadEntity();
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
	/// <summary>
	/// Only resyncs the damper sprite before the base class steps forward.
	/// </summary>
	public override void forward(int steps) {
		updateMotoDamper();
		base.forward(steps);
	}
}
