/// <summary>
/// The constants hide BikeCommon1's members with new, so BikeCommon1's own code keeps reading its
/// own values. Here updatePose reads these, including the joint limits.
/// </summary>
public class PocketBike : BikeCommon1
{
	public new const float BIKE_CENTER_FORCE = 0.9f;
	public new const float BIKE_WHEEL_FORCE = 0.9f;
	//Distância máxima do encaixe da cabeça em praticamente qualquer posição
	public new const float HEAD_DJOINT_DIST_NORMAL = 8.176751f;
	//Frequência de aproximação da ligação da cabeça em praticamente qualquer posição
	public new const float HEAD_DJOINT_FREQ_NORMAL = 4.32f;
	//Distância máxima do encaixe do torso à cabeça e lombar em praticamente qualquer posição
	public new const float TORSO_DJOINT_DIST_NORMAL = 5.853149f;
	//Frequência de aproximação do encaixe do torso à cabeça e lombar em praticamente qualquer posição
	public new const float TORSO_DJOINT_FREQ_NORMAL = 6.630224f;
	//Distância máxima do encaixe da lombar em praticamente qualquer posição
	public new const float WAIST_DJOINT_DIST_NORMAL = 4.28541f;
	//Frequência de aproximação da ligação da lombar em praticamente qualquer posição
	public new const float WAIST_DJOINT_FREQ_NORMAL = 6.935765f;
	//Ângulo mínimo do encaixe da cabeça em praticamente qualquer posição, em graus (com a referência da cabeça inclinada para trás)
	public new const float HEAD_RJOINT_LIMITMIN_NORMAL = 2.966609f;
	//Ângulo máximo do encaixe da cabeça em praticamente qualquer posição, em graus (com a referência da cabeça inclinada para trás)
	public new const float HEAD_RJOINT_LIMITMAX_NORMAL = 9.400685f;
	//Ângulo mínimo do encaixe do cotovelo em praticamente qualquer posição, em graus (com a referência do antebraço em linha com o braço)
	public new const float ELBOW_RJOINT_LIMITMIN_NORMAL = -40.97389f;
	//Ângulo máximo do encaixe do cotovelo em praticamente qualquer posição, em graus (com a referência do antebraço em linha com o braço)
	public new const float ELBOW_RJOINT_LIMITMAX_NORMAL = 142.5899f;
	//Ângulo mínimo do encaixe do joelho em praticamente qualquer posição, em graus (com a referência da canela em linha com a coxa)
	public new const float KNEE_RJOINT_LIMITMIN_NORMAL = -55.4792f;
	//Ângulo máximo do encaixe do joelho em praticamente qualquer posição, em graus (com a referência da canela em linha com a coxa)
	public new const float KNEE_RJOINT_LIMITMAX_NORMAL = 25f;
	//Ângulo mínimo do encaixe do pé em praticamente qualquer posição, em graus (com a referência do pé em linha com a canela)
	public new const float FOOT_RJOINT_LIMITMIN_NORMAL = -97.78253f;
	//Ângulo máximo do encaixe do pé em praticamente qualquer posição, em graus (com a referência do pé em linha com a canela)
	public new const float FOOT_RJOINT_LIMITMAX_NORMAL = 29.28082f;
	//Distância máxima do encaixe da cabeça na pose para frente
	public new const float HEAD_DJOINT_DIST_FORWARD = 5.7095f;
	//Frequência de aproximação da ligação da cabeça na pose para frente
	public new const float HEAD_DJOINT_FREQ_FORWARD = 4.32f;
	//Distância máxima do encaixe do torso na cabeça e lombar na pose para frente
	public new const float TORSO_DJOINT_DIST_FORWARD = 5.62393f;
	//Distância máxima do encaixe da lombar na pose para frente
	public new const float WAIST_DJOINT_DIST_FORWARD = 9f;
	//Frequência de aproximação da ligação da lombar na pose para frente
	public new const float WAIST_DJOINT_FREQ_FORWARD = 4.274458f;
	//Ângulo mínimo do encaixe da cabeça na pose para frente, em graus (com a referência da cabeça inclinada para trás)
	public new const float HEAD_RJOINT_LIMITMIN_FORWARD = -2.465753f;
	//Ângulo máximo do encaixe da cabeça na pose para frente, em graus (com a referência da cabeça inclinada para trás)
	public new const float HEAD_RJOINT_LIMITMAX_FORWARD = 7.91738f;
	//Ângulo mínimo do encaixe do cotovelo na pose para frente, em graus (com a referência do antebraço em linha com o braço)
	public new const float ELBOW_RJOINT_LIMITMIN_FORWARD = -63.03082f;
	//Ângulo máximo do encaixe do cotovelo na pose para frente, em graus (com a referência do antebraço em linha com o braço)
	public new const float ELBOW_RJOINT_LIMITMAX_FORWARD = -63.03082f;
	//Ângulo mínimo do encaixe do joelho na pose para frente, em graus (com a referência da canela em linha com a coxa)
	public new const float KNEE_RJOINT_LIMITMIN_FORWARD = 70.6336f;
	//Ângulo máximo do encaixe do joelho na pose para frente, em graus (com a referência da canela em linha com a coxa)
	public new const float KNEE_RJOINT_LIMITMAX_FORWARD = 90.6336f;
	//Ângulo mínimo do encaixe do pé na pose para frente, em graus (com a referência do pé em linha com a canela)
	public new const float FOOT_RJOINT_LIMITMIN_FORWARD = 6.9542f;
	//Ângulo máximo do encaixe do pé na pose para frente, em graus (com a referência do pé em linha com a canela)
	public new const float FOOT_RJOINT_LIMITMAX_FORWARD = 6.9542f;
	//Distância máxima do encaixe da cabeça na pose para trás
	public new const float HEAD_DJOINT_DIST_BACKWARD = 8.029217f;
	//Frequência de aproximação da ligação da cabeça na pose para trás
	public new const float HEAD_DJOINT_FREQ_BACKWARD = 4.32f;
	//Distância máxima do encaixe do torso à cabeça e lombar na pose para trás
	public new const float TORSO_DJOINT_DIST_BACKWARD = 4.330051f;
	//Frequência de aproximação do encaixe do torso à cabeça e lombar na pose para trás
	public new const float TORSO_DJOINT_FREQ_BACKWARD = 6.630224f;
	//Distância máxima do encaixe da lombar na pose para trás
	public new const float WAIST_DJOINT_DIST_BACKWARD = 1.3138f;
	//Frequência de aproximação da ligação da lombar na pose para trás
	public new const float WAIST_DJOINT_FREQ_BACKWARD = 6.935765f;
	//Ângulo mínimo do encaixe da cabeça na pose para trás, em graus (com a referência da cabeça inclinada para trás)
	public new const float HEAD_RJOINT_LIMITMIN_BACKWARD = -23.52098f;
	//Ângulo máximo do encaixe da cabeça na pose para trás, em graus (com a referência da cabeça inclinada para trás)
	public new const float HEAD_RJOINT_LIMITMAX_BACKWARD = -23.52098f;
	//Ângulo mínimo do encaixe do cotovelo na pose para trás, em graus (com a referência do antebraço em linha com o braço)
	public new const float ELBOW_RJOINT_LIMITMIN_BACKWARD = -59.94863f;
	//Ângulo máximo do encaixe do cotovelo na pose para trás, em graus (com a referência do antebraço em linha com o braço)
	public new const float ELBOW_RJOINT_LIMITMAX_BACKWARD = -56.8857f;
	//Ângulo mínimo do encaixe do joelho na pose para trás, em graus (com a referência da canela em linha com a coxa)
	public new const float KNEE_RJOINT_LIMITMIN_BACKWARD = -55f;
	//Ângulo máximo do encaixe do joelho na pose para trás, em graus (com a referência da canela em linha com a coxa)
	public new const float KNEE_RJOINT_LIMITMAX_BACKWARD = 100f;
	//Ângulo mínimo do encaixe do pé na pose para trás, em graus (com a referência do pé em linha com a canela)		
	public new const float FOOT_RJOINT_LIMITMIN_BACKWARD = -98.26413f;
	//Ângulo máximo do encaixe do pé na pose para trás, em graus (com a referência do pé em linha com a canela)
	public new const float FOOT_RJOINT_LIMITMAX_BACKWARD = 10.92252f;
	
	//Referências para recursos e joints da moto
	protected PhysicsWeldJoint weldJointPants_;

	/// <summary>
	/// TORSO_DJOINT_FREQ_FORWARD is a static property rather than a const. updatePose reads its
	/// value, 4.0131, on every call.
	/// </summary>
	public new static float TORSO_DJOINT_FREQ_FORWARD 
	{ 
		get { return 4.0131f; } 
	}
	public new static float BURNOUT_DJOINT_NORMAL 
	{ 
		get { return 2.912197f; } 
	}
	public new static float BURNOUT_DJOINT_BURNING 
	{ 
		get { return 2.6f; } 
	}

	//Inicia a mota			
	public override object init()
	{
		if (base.init() != null) {
			@global.CCLOG("Initializing PocketBike!");
			centerForce_ = BIKE_CENTER_FORCE;
			wheelForce_ = BIKE_WHEEL_FORCE;
			// The burnout values come from this class's static properties. They are assigned after
			// base.init() so they override the base, and nothing is written when base.init()
			// returns null.
			burnoutDJointNormal_ = PocketBike.BURNOUT_DJOINT_NORMAL;
			burnoutDJointBurning_ = PocketBike.BURNOUT_DJOINT_BURNING;
			powerCenterX_ = -4.0f;
			powerCenterY_ = 2.7f;
		}	
 		return this;
	}
	
	//Ativa o impulso da moto, mudando as velocidades dos motores e articulações necessárias
	public override void enablePush()
	{
	    b2RevoluteJoint elbowJoint = revJointElbow_.revoluteJoint();
		elbowJoint.EnableMotor(true);
	    // The knee motor is switched on without setting a speed, so it keeps whatever speed the
	    // joint already holds. Box2D motor speeds are in radians per second, so the elbow is
	    // driven at -10 rad/s.
	    b2RevoluteJoint kneeJoint = revJointKnee_.revoluteJoint();
		kneeJoint.EnableMotor(true);
		float f = -10F;
		elbowJoint.SetMotorSpeed(f);
	}
	
	//Desativa o impulso da moto, mudando as velocidades dos motores e articulações necessárias
	public override void disablePush()
	{
	    b2RevoluteJoint elbowJoint = revJointElbow_.revoluteJoint();
		elbowJoint.EnableMotor(false);
	    b2RevoluteJoint kneeJoint = revJointKnee_.revoluteJoint();
		kneeJoint.EnableMotor(false);
	}

	//Impulso para frente
	public override void forwardPush()
	{
		// The bike pushes only while backGround_ is true. In every other case both motors are
		// turned off, the same as in backwardPush and pushRelease.
		if (backGround_ == true) {
			enablePush();
			return;
		}		
		disablePush();
	}
	
	//Impulso para trás
	public override void backwardPush()
	{
		disablePush();
	}
	
	//Solta o impulso
	public override void pushRelease()
	{
		disablePush();
	}

	//Atualiza a posição e rotação do amortecedor
	public override void updateMotoDamper()
	{
		// Once exploded_ is set, the damper sprite keeps its last position and rotation. Calls
		// from rewind and forward stop here as well.
		if (exploded_ == true) {
			return;
		}
	    b2Body motoCenterBody = motoCenter_.body();
	    b2Body frontWheelBody = frontWheel_.body();
	    float angle = motoCenterBody.GetAngle();
		((CCNode)frontDampSprite_).setRotation(@global.CC_RADIANS_TO_DEGREES(angle));
	    ((CCNode)frontDampSprite_).setPosition(Entity.b2VectorToccp(frontWheelBody.GetPosition()));
	}
	
	//Método executado a cada loop do game
	public override void update(float dt)
	{
		// This runs on every frame while headHit_ is set, not just once, and always before
		// base.update(dt).
		if (headHit_ == true) {
			weldJointPants_.unloadEntity();
		}
	    base.update(dt);
	    updateMotoDamper();
	}
	
	//Atualiza a pose da campeã
	public override void updatePose()
	{
		float headDLength;
		float torsoDLength;
		float waistDLength;
		float headDFreq;
		float torsoDFreq;
		float waistDFreq;
		float HEAD_RJOINT_LIMITMIN_SPECIAL;
		float HEAD_RJOINT_LIMITMAX_SPECIAL;
		float ELBOW_RJOINT_LIMITMIN_SPECIAL;
		float ELBOW_RJOINT_LIMITMAX_SPECIAL;
		float KNEE_RJOINT_LIMITMIN_SPECIAL;
		float KNEE_RJOINT_LIMITMAX_SPECIAL;
		float FOOT_RJOINT_LIMITMIN_SPECIAL;
		float FOOT_RJOINT_LIMITMAX_SPECIAL;
		// Both the distance joints and the revolute joint limits are blended by poseValue_.
		// Positive values move toward FORWARD, while zero and negative values move toward
		// BACKWARD. Nothing clamps the weight, so values past ±1 extrapolate beyond the constants.
		if (poseValue_ > 0.0f) {
			headDLength = HEAD_DJOINT_DIST_NORMAL - ((HEAD_DJOINT_DIST_NORMAL - HEAD_DJOINT_DIST_FORWARD) * poseValue_);
			torsoDLength = TORSO_DJOINT_DIST_NORMAL - ((TORSO_DJOINT_DIST_NORMAL - TORSO_DJOINT_DIST_FORWARD) * poseValue_);
			// For example, poseValue_ 1 gives a waist length of 4.28541 - (4.28541 - 9) = 9, and
			// poseValue_ -1 brings it down to 1.3138.
			waistDLength = WAIST_DJOINT_DIST_NORMAL - ((WAIST_DJOINT_DIST_NORMAL - WAIST_DJOINT_DIST_FORWARD) * poseValue_);
			headDFreq = HEAD_DJOINT_FREQ_NORMAL + ((HEAD_DJOINT_FREQ_FORWARD - HEAD_DJOINT_FREQ_NORMAL) * poseValue_);
			// At poseValue_ 1 the torso frequency becomes 6.630224 - (6.630224 - 4.0131) = 4.0131.
			// This is the only frequency that changes with pose, because head and waist use the
			// same frequency in every pose.
			torsoDFreq = TORSO_DJOINT_FREQ_NORMAL - ((TORSO_DJOINT_FREQ_NORMAL - TORSO_DJOINT_FREQ_FORWARD) * poseValue_);
			waistDFreq = WAIST_DJOINT_FREQ_NORMAL - ((WAIST_DJOINT_FREQ_NORMAL - WAIST_DJOINT_FREQ_FORWARD) * poseValue_);
			HEAD_RJOINT_LIMITMIN_SPECIAL = HEAD_RJOINT_LIMITMIN_NORMAL - ((HEAD_RJOINT_LIMITMIN_NORMAL - HEAD_RJOINT_LIMITMIN_FORWARD) * poseValue_);
			HEAD_RJOINT_LIMITMAX_SPECIAL = HEAD_RJOINT_LIMITMAX_NORMAL - ((HEAD_RJOINT_LIMITMAX_NORMAL - HEAD_RJOINT_LIMITMAX_FORWARD) * poseValue_);
			ELBOW_RJOINT_LIMITMIN_SPECIAL = ELBOW_RJOINT_LIMITMIN_NORMAL - ((ELBOW_RJOINT_LIMITMIN_NORMAL - ELBOW_RJOINT_LIMITMIN_FORWARD) * poseValue_);
			ELBOW_RJOINT_LIMITMAX_SPECIAL = ELBOW_RJOINT_LIMITMAX_NORMAL - ((ELBOW_RJOINT_LIMITMAX_NORMAL - ELBOW_RJOINT_LIMITMAX_FORWARD) * poseValue_);
			// For example, poseValue_ 0.5 gives a knee minimum of -55.4792 - (-55.4792 - 70.6336)
			// * 0.5 = 7.5772 degrees. Within [-1, 1] each minimum stays at or below its maximum.
			KNEE_RJOINT_LIMITMIN_SPECIAL = KNEE_RJOINT_LIMITMIN_NORMAL - ((KNEE_RJOINT_LIMITMIN_NORMAL - KNEE_RJOINT_LIMITMIN_FORWARD) * poseValue_);
			KNEE_RJOINT_LIMITMAX_SPECIAL = KNEE_RJOINT_LIMITMAX_NORMAL - ((KNEE_RJOINT_LIMITMAX_NORMAL - KNEE_RJOINT_LIMITMAX_FORWARD) * poseValue_);
			FOOT_RJOINT_LIMITMIN_SPECIAL = FOOT_RJOINT_LIMITMIN_NORMAL - ((FOOT_RJOINT_LIMITMIN_NORMAL - FOOT_RJOINT_LIMITMIN_FORWARD) * poseValue_);
			FOOT_RJOINT_LIMITMAX_SPECIAL = FOOT_RJOINT_LIMITMAX_NORMAL - ((FOOT_RJOINT_LIMITMAX_NORMAL - FOOT_RJOINT_LIMITMAX_FORWARD) * poseValue_);
		}
		else {
			headDLength = HEAD_DJOINT_DIST_NORMAL - ((HEAD_DJOINT_DIST_NORMAL - HEAD_DJOINT_DIST_BACKWARD) * poseValue_ * (-1.0f));
			torsoDLength = TORSO_DJOINT_DIST_NORMAL - ((TORSO_DJOINT_DIST_NORMAL - TORSO_DJOINT_DIST_BACKWARD) * poseValue_ * (-1.0f));
			waistDLength = WAIST_DJOINT_DIST_NORMAL - ((WAIST_DJOINT_DIST_NORMAL - WAIST_DJOINT_DIST_BACKWARD) * poseValue_ * (-1.0f));
			headDFreq = HEAD_DJOINT_FREQ_NORMAL - ((HEAD_DJOINT_FREQ_NORMAL - HEAD_DJOINT_FREQ_BACKWARD) * poseValue_ * (-1.0f));
			torsoDFreq = TORSO_DJOINT_FREQ_NORMAL - ((TORSO_DJOINT_FREQ_NORMAL - TORSO_DJOINT_FREQ_BACKWARD) * poseValue_ * (-1.0f));
			waistDFreq = WAIST_DJOINT_FREQ_NORMAL - ((WAIST_DJOINT_FREQ_NORMAL - WAIST_DJOINT_FREQ_BACKWARD) * poseValue_ * (-1.0f));
			// At the extremes some ranges close to a single angle: elbow and foot at poseValue_ 1,
			// and head at -1, which pins that joint.
			HEAD_RJOINT_LIMITMIN_SPECIAL = HEAD_RJOINT_LIMITMIN_NORMAL - ((HEAD_RJOINT_LIMITMIN_NORMAL - HEAD_RJOINT_LIMITMIN_BACKWARD) * poseValue_ * (-1.0f));
			HEAD_RJOINT_LIMITMAX_SPECIAL = HEAD_RJOINT_LIMITMAX_NORMAL - ((HEAD_RJOINT_LIMITMAX_NORMAL - HEAD_RJOINT_LIMITMAX_BACKWARD) * poseValue_ * (-1.0f));
			ELBOW_RJOINT_LIMITMIN_SPECIAL = ELBOW_RJOINT_LIMITMIN_NORMAL - ((ELBOW_RJOINT_LIMITMIN_NORMAL - ELBOW_RJOINT_LIMITMIN_BACKWARD) * poseValue_ * (-1.0f));
			ELBOW_RJOINT_LIMITMAX_SPECIAL = ELBOW_RJOINT_LIMITMAX_NORMAL - ((ELBOW_RJOINT_LIMITMAX_NORMAL - ELBOW_RJOINT_LIMITMAX_BACKWARD) * poseValue_ * (-1.0f));
			KNEE_RJOINT_LIMITMIN_SPECIAL = KNEE_RJOINT_LIMITMIN_NORMAL - ((KNEE_RJOINT_LIMITMIN_NORMAL - KNEE_RJOINT_LIMITMIN_BACKWARD) * poseValue_ * (-1.0f));
			KNEE_RJOINT_LIMITMAX_SPECIAL = KNEE_RJOINT_LIMITMAX_NORMAL - ((KNEE_RJOINT_LIMITMAX_NORMAL - KNEE_RJOINT_LIMITMAX_BACKWARD) * poseValue_ * (-1.0f));
			FOOT_RJOINT_LIMITMIN_SPECIAL = FOOT_RJOINT_LIMITMIN_NORMAL - ((FOOT_RJOINT_LIMITMIN_NORMAL - FOOT_RJOINT_LIMITMIN_BACKWARD) * poseValue_ * (-1.0f));
			FOOT_RJOINT_LIMITMAX_SPECIAL = FOOT_RJOINT_LIMITMAX_NORMAL - ((FOOT_RJOINT_LIMITMAX_NORMAL - FOOT_RJOINT_LIMITMAX_BACKWARD) * poseValue_ * (-1.0f));
		}
		dJointHead_.setLength(headDLength * scale_p);
		dJointTorso_.setLength(torsoDLength * scale_p);
		dJointWaist_.setLength(waistDLength * scale_p);
		dJointHead_.setFrequency(headDFreq * scale_p);
		dJointTorso_.setFrequency(torsoDFreq * scale_p);
		dJointWaist_.setFrequency(waistDFreq * scale_p);
		// Each call receives the blended lower and upper bounds in degrees. Unlike the lengths and
		// frequencies, the limits are not multiplied by scale_p. Both foot joints share one range.
		revJointHead_.setMinLimit2(HEAD_RJOINT_LIMITMIN_SPECIAL, HEAD_RJOINT_LIMITMAX_SPECIAL);
		revJointElbow_.setMinLimit2(ELBOW_RJOINT_LIMITMIN_SPECIAL, ELBOW_RJOINT_LIMITMAX_SPECIAL);
		revJointKnee_.setMinLimit2(KNEE_RJOINT_LIMITMIN_SPECIAL, KNEE_RJOINT_LIMITMAX_SPECIAL);
		revJointFoot1_.setMinLimit2(FOOT_RJOINT_LIMITMIN_SPECIAL, FOOT_RJOINT_LIMITMAX_SPECIAL);
		revJointFoot2_.setMinLimit2(FOOT_RJOINT_LIMITMIN_SPECIAL, FOOT_RJOINT_LIMITMAX_SPECIAL);
	}

	//Modifica a aparência do corpo da campeã pra ela se parecer com o "Outline Pack II"	
	public override void applyPack2Effect()
	{
		// Only seven parts get an outline, while the grey tint below also covers the limbs, the
		// damper and the wheel holder.
		hasOutline_ = true;
		outlineSprite(headSprite_);
		outlineSprite(lowerArmSprite_);
		outlineSprite(torsoSprite_);
		outlineSprite(footSprite_);
		outlineSprite(quadroSprite_);
		outlineSprite(backWheelSprite_);
		outlineSprite(frontWheelSprite_);
		ccColor3B blackColor = new ccColor3B((byte)39, (byte)39, (byte)39);
		headSprite_.setColor(blackColor);			
		upperArmSprite_.setColor(blackColor);
		lowerArmSprite_.setColor(blackColor);
		lowerArmSprite2_.setColor(blackColor);
		upperArmSprite2_.setColor(blackColor);
		upperLegSprite_.setColor(blackColor);
		lowerLegSprite_.setColor(blackColor);
		upperLegSprite2_.setColor(blackColor);
		lowerLegSprite2_.setColor(blackColor);
		torsoSprite_.setColor(blackColor);
		footSprite_.setColor(blackColor);
		quadroSprite_.setColor(blackColor);
		backWheelSprite_.setColor(blackColor);
		frontWheelSprite_.setColor(blackColor);
		frontDampSprite_.setColor(blackColor);
		wheelHolderSprite_.setColor(blackColor);
	}
	
	//Carrega as peças da mota
	public override void loadMotoParts()
	{
		CCSprite frontDampSprite2 = frontDampSprite_.sprite();
		frontDampSprite2.setAnchorPoint(new CGPoint(0.7f, 0.2f));
		// The scene must hold a PhysicsWeldJoint named "pantsWeld". Another type throws on the
		// cast, and a null result will be dereferenced in update once headHit_ is set.
		weldJointPants_ = (PhysicsWeldJoint)(object)getObjectByName("pantsWeld");
		base.loadMotoParts();
	}

	//Carrega as partes da moto	
	public override bool loadEntity()
	{
		@global.CCLOG("Loading moto entity... (%@)", new object[] { this });
		// The parts and the weld lookup happen before base.loadEntity() runs.
		loadMotoParts();
	    bool result = base.loadEntity();
		return result;
	}
		
	//Descarrega as partes da moto
	public override void unloadEntity()
	{
		base.unloadEntity();
	}
	
	//Configura o estado das peças e joints da moto quando a informação volta no tempo	
	public override void rewind(int steps)
	{
		// Whatever steps is, dead_ is cleared and the damper refreshed before base.rewind(steps).
		// The damper refresh is skipped once exploded_ is set.
		dead_ = false;
		setMotoDensity(NITRO_CONSUME_RATE);
		updateMotoDamper();
		base.rewind(steps);
	}

	//Configura o estado das peças e joints da moto quando a informação vai pra frente
	public override void forward(int steps)
	{
		updateMotoDamper();
		base.forward(steps);
	}
}
