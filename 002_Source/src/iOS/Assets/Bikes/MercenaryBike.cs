/// <summary>
/// MercenaryBike specialises the shared bike and rider rig from BikeCommon1. It sets its own center
/// and wheel forces at init. It drives the elbow and knee motors on a forward push only while
/// backGround_ is set. It re-poses the rider by blending joint lengths, spring frequencies and
/// angle limits from the NORMAL set toward the FORWARD or BACKWARD set by the sign of poseValue_.
/// Because the front damper sprite is not driven by a body of its own, update, rewind and forward
/// each re-place it from the bike body's angle and the front wheel's position.
/// </summary>
public class MercenaryBike : BikeCommon1
{
	/// <summary>
	/// Same values that init writes into centerForce_ and wheelForce_.
	/// </summary>
	public const float BIKE_CENTER_FORCE = 0.9f;
	public const float BIKE_WHEEL_FORCE = 0.9f;
	public const float HEAD_DJOINT_DIST_NORMAL = 7.811253f;
	public const float HEAD_DJOINT_FREQ_NORMAL = 4.32f;
	public const float TORSO_DJOINT_DIST_NORMAL = 5.15201f;
	public const float TORSO_DJOINT_FREQ_NORMAL = 6.630224f;
	public const float WAIST_DJOINT_DIST_NORMAL = 3.802744f;
	public const float WAIST_DJOINT_FREQ_NORMAL = 6.935765f;
	public const float HEAD_RJOINT_LIMITMIN_NORMAL = 2.966609f;
	public const float HEAD_RJOINT_LIMITMAX_NORMAL = 9.400685f;
	public const float ELBOW_RJOINT_LIMITMIN_NORMAL = -40.97389f;
	public const float ELBOW_RJOINT_LIMITMAX_NORMAL = 200.5899f;
	public const float KNEE_RJOINT_LIMITMIN_NORMAL = -55.4792f;
	public const float KNEE_RJOINT_LIMITMAX_NORMAL = 25f;
	public const float FOOT_RJOINT_LIMITMIN_NORMAL = -97.78253f;
	public const float FOOT_RJOINT_LIMITMAX_NORMAL = 29.28082f;
	public const float HEAD_DJOINT_DIST_FORWARD = 6.935509f;
	public const float HEAD_DJOINT_FREQ_FORWARD = 4.32f;
	public const float TORSO_DJOINT_DIST_FORWARD = 4.450308f;
	public const float WAIST_DJOINT_DIST_FORWARD = 5.536155f;
	public const float WAIST_DJOINT_FREQ_FORWARD = 4.274458f;
	public const float HEAD_RJOINT_LIMITMIN_FORWARD = -2.465753f;
	public const float HEAD_RJOINT_LIMITMAX_FORWARD = 7.91738f;
	public const float ELBOW_RJOINT_LIMITMIN_FORWARD = -63.03082f;
	public const float ELBOW_RJOINT_LIMITMAX_FORWARD = -63.03082f;
	public const float KNEE_RJOINT_LIMITMIN_FORWARD = 67.7f;
	public const float KNEE_RJOINT_LIMITMAX_FORWARD = 75.6336f;
	public const float FOOT_RJOINT_LIMITMIN_FORWARD = 6.9542f;
	public const float FOOT_RJOINT_LIMITMAX_FORWARD = 6.9542f;
	public const float HEAD_DJOINT_DIST_BACKWARD = 4.73f;
	public const float HEAD_DJOINT_FREQ_BACKWARD = 4.32f;
	public const float TORSO_DJOINT_DIST_BACKWARD = 4.330051f;
	public const float TORSO_DJOINT_FREQ_BACKWARD = 5.12f;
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
	/// Static property rather than a const; updatePose uses it as the torso frequency that a
	/// poseValue_ of 1 reaches.
	/// </summary>
	public static float TORSO_DJOINT_FREQ_FORWARD
	{
		get
		{
			return 4.0131f;
		}
	}

	public override object init()
	{
		// Forces are overridden only when base init succeeds; this is returned either way.
		if (base.init() != null)
		{
			@global.CCLOG("Initializing MercenaryBike!");

			centerForce_ = 0.9f;
			wheelForce_ = 0.9f;
		}

		return this;
	}

	public override void enablePush()
	{
		b2RevoluteJoint revJoint = revJointElbow_.revoluteJoint();
		revJoint.EnableMotor(true);

		b2RevoluteJoint revJoint_ = revJointKnee_.revoluteJoint();
		revJoint_.EnableMotor(true);

		// Only the elbow motor gets a speed here; the knee motor is enabled with whatever speed it
		// already has.
		float v = -10;
		revJoint.SetMotorSpeed(v);
	}

	public override void disablePush()
	{
		b2RevoluteJoint revJoint = revJointElbow_.revoluteJoint();
		revJoint.EnableMotor(false);

		b2RevoluteJoint revJoint_ = revJointKnee_.revoluteJoint();
		revJoint_.EnableMotor(false);
	}

	public override void forwardPush()
	{
		// Push motors run only while backGround_ is true; otherwise a forward push releases them
		// just as backward and release do.
		if (backGround_)
		{
			enablePush();
		}
		else
		{
			disablePush();
		}
	}

	public override void backwardPush()
	{
		disablePush();
	}

	public override void pushRelease()
	{
		disablePush();
	}

	public override void updateMotoDamper()
	{
		b2Body motoCenterBody = motoCenter_.body();
		b2Body frontWheelBody = frontWheel_.body();

		float motoAngle = motoCenterBody.GetAngle();
		// The body angle is in radians and sprites take degrees; the position is converted from
		// physics space to a cocos point.
		frontDampSprite_.setRotation(@global.CC_RADIANS_TO_DEGREES(motoAngle));
		frontDampSprite_.setPosition(Entity.b2VectorToccp(frontWheelBody.GetPosition()));
	}

	public override void update(float dt)
	{
		base.update(dt);

		// Runs after base.update so the damper follows whatever body state the base leaves.
		updateMotoDamper();
	}

	public override void updatePose()
	{
		float desHeadDistJ;
		float desTorsoDistJ;
		float desWaistDistJ;
		float desHeadFreqJ;
		float desTorsoFreqJ;
		float desWaistFreqJ;
		float desHeadMin;
		float desHeadMax;
		float desElbowMin;
		float desElbowMax;
		float desKneeMin;
		float desKneeMax;
		float desFootMin;
		float desFootMax;

		// Positive values blend toward the FORWARD constants and negative values toward the
		// BACKWARD ones, each linear in poseValue_.
		if (poseValue_ > 0.0f)
		{
			// At poseValue_ 1: 7.811253 - 0.87574387 = 6.935509, which is
			// HEAD_DJOINT_DIST_FORWARD. The other coefficients in this branch land on their
			// FORWARD values the same way, for example knee min -55.4792 + 123.1792 = 67.7.
			desHeadDistJ = HEAD_DJOINT_DIST_NORMAL - 0.87574387f * poseValue_;
			desTorsoDistJ = TORSO_DJOINT_DIST_NORMAL - 0.7017021f * poseValue_;
			desWaistDistJ = WAIST_DJOINT_DIST_NORMAL - -1.7334113f * poseValue_;

			// Head spring frequency stays at its NORMAL value in both branches, and waist
			// frequency stays fixed on the backward side.
			desHeadFreqJ = HEAD_DJOINT_FREQ_NORMAL + 0.0f * poseValue_;
			desTorsoFreqJ = TORSO_DJOINT_FREQ_NORMAL - (TORSO_DJOINT_FREQ_NORMAL - TORSO_DJOINT_FREQ_FORWARD) * poseValue_;
			desWaistFreqJ = WAIST_DJOINT_FREQ_NORMAL - 2.6613069f * poseValue_;

			desHeadMin = HEAD_RJOINT_LIMITMIN_NORMAL - 5.432362f * poseValue_;
			desHeadMax = HEAD_RJOINT_LIMITMAX_NORMAL - 1.4833055f * poseValue_;

			desElbowMin = ELBOW_RJOINT_LIMITMIN_NORMAL - 22.05693f * poseValue_;
			desElbowMax = ELBOW_RJOINT_LIMITMAX_NORMAL - 263.62073f * poseValue_;

			desKneeMin = KNEE_RJOINT_LIMITMIN_NORMAL - -123.1792f * poseValue_;
			desKneeMax = KNEE_RJOINT_LIMITMAX_NORMAL - -50.6336f * poseValue_;

			desFootMin = FOOT_RJOINT_LIMITMIN_NORMAL - -104.73673f * poseValue_;
			desFootMax = FOOT_RJOINT_LIMITMAX_NORMAL - 22.326622f * poseValue_;
		}
		else
		{
			// The extra -1 makes the blend factor positive. At poseValue_ -1: 7.811253 - 3.081253
			// = 4.73, which is HEAD_DJOINT_DIST_BACKWARD, and knee max 25 + 75 = 100.
			desHeadDistJ = HEAD_DJOINT_DIST_NORMAL - 3.081253f * poseValue_ * -1.0f;
			desTorsoDistJ = TORSO_DJOINT_DIST_NORMAL - 0.821959f * poseValue_ * -1.0f;
			desWaistDistJ = WAIST_DJOINT_DIST_NORMAL - 2.488944f * poseValue_ * -1.0f;

			desHeadFreqJ = HEAD_DJOINT_FREQ_NORMAL - 0.0f * poseValue_ * -1.0f;
			desTorsoFreqJ = TORSO_DJOINT_FREQ_NORMAL - 1.5102243f * poseValue_ * -1.0f;
			desWaistFreqJ = 6.935765f - 0.0f * poseValue_ * -1.0f;

			desHeadMin = HEAD_RJOINT_LIMITMIN_NORMAL - 26.48759f * poseValue_ * -1.0f;
			desHeadMax = HEAD_RJOINT_LIMITMAX_NORMAL - 32.921665f * poseValue_ * -1.0f;

			desElbowMin = ELBOW_RJOINT_LIMITMIN_NORMAL - 18.974743f * poseValue_ * -1.0f;
			desElbowMax = ELBOW_RJOINT_LIMITMAX_NORMAL - 257.47562f * poseValue_ * -1.0f;

			desKneeMin = KNEE_RJOINT_LIMITMIN_NORMAL - -0.47919846f * poseValue_ * -1.0f;
			desKneeMax = KNEE_RJOINT_LIMITMAX_NORMAL - -75.0f * poseValue_ * -1.0f;

			desFootMin = FOOT_RJOINT_LIMITMIN_NORMAL - 0.4815979f * poseValue_ * -1.0f;
			desFootMax = FOOT_RJOINT_LIMITMAX_NORMAL - 18.358301f * poseValue_ * -1.0f;
		}

		// Lengths and frequencies are multiplied by scale_p; the angle limits below are not
		// scaled.
		dJointHead_.setLength(desHeadDistJ * scale_p);
		dJointTorso_.setLength(desTorsoDistJ * scale_p);
		dJointWaist_.setLength(desWaistDistJ * scale_p);

		dJointHead_.setFrequency(desHeadFreqJ * scale_p);
		dJointTorso_.setFrequency(desTorsoFreqJ * scale_p);
		dJointWaist_.setFrequency(desWaistFreqJ * scale_p);

		revJointHead_.setMinLimit2(desHeadMin, desHeadMax);
		revJointElbow_.setMinLimit2(desElbowMin, desElbowMax);
		revJointKnee_.setMinLimit2(desKneeMin, desKneeMax);
		// Both foot joints share one limit pair.
		revJointFoot1_.setMinLimit2(desFootMin, desFootMax);
		revJointFoot2_.setMinLimit2(desFootMin, desFootMax);
	}

	public override void applyPack2Effect()
	{
		// Outlines a subset of the parts, then tints every listed part, including the damper and
		// wheel holder, a single dark grey.
		hasOutline_ = true;
		outlineSprite(headSprite_);
		outlineSprite(lowerArmSprite_);
		outlineSprite(torsoSprite_);
		outlineSprite(footSprite_);
		outlineSprite(quadroSprite_);
		outlineSprite(backWheelSprite_);
		outlineSprite(frontWheelSprite_);

		ccColor3B color = new ccColor3B(39, 39, 39);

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

	public override void loadMotoParts()
	{
		CCSprite sprite = frontDampSprite_.sprite();
		// Sets the pivot that updateMotoDamper's rotation and position act on, before the base
		// class loads the remaining parts.
		sprite.setAnchorPoint(new CGPoint(0.7f, 0.2f));

		base.loadMotoParts();
	}

	public override bool loadEntity()
	{
		@global.CCLOG("Loading moto entity... (%@)", this);

		// Parts are loaded before base.loadEntity runs.
		loadMotoParts();

		bool retVal = base.loadEntity();

		return retVal;
	}

	public override void unloadEntity()
	{
		base.unloadEntity();
	}

	public override void rewind(int steps)
	{
		// Clears the dead flag, then resets density and re-places the damper before the base class
		// rewinds.
		dead_ = false;

		setMotoDensity(NITRO_CONSUME_RATE);
		updateMotoDamper();

		base.rewind(steps);
	}

	public override void forward(int steps)
	{
		// Re-places the damper before handing the step count to the base class.
		updateMotoDamper();
		base.forward(steps);
	}
}
