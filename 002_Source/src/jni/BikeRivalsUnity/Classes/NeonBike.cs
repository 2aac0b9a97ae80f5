/// <summary>
/// The constants below hide BikeCommon1's members with new, so code inside BikeCommon1 still reads
/// its own values. These values apply only where this class's own code names them, as updatePose
/// does.
/// </summary>
public class NeonBike : BikeCommon1
{
	public new const float BIKE_CENTER_FORCE = 0.9f;
	public new const float BIKE_WHEEL_FORCE = 0.9f;
	//Distância máxima do encaixe da cabeça em praticamente qualquer posição
	public new const float HEAD_DJOINT_DIST_NORMAL = 6.845536f;
	//Frequência de aproximação da ligação da cabeça em praticamente qualquer posição
	public new const float HEAD_DJOINT_FREQ_NORMAL = 4.32f;
	//Distância máxima do encaixe do torso à cabeça e lombar em praticamente qualquer posição
	public new const float TORSO_DJOINT_DIST_NORMAL = 7.09651f;
	//Frequência de aproximação do encaixe do torso à cabeça e lombar em praticamente qualquer posição
	public new const float TORSO_DJOINT_FREQ_NORMAL = 6.630224f;
	//Distância máxima do encaixe da lombar em praticamente qualquer posição
	public new const float WAIST_DJOINT_DIST_NORMAL = 3.497776f;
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
	public new const float HEAD_DJOINT_DIST_FORWARD = 6.845536f;
	//Frequência de aproximação da ligação da cabeça na pose para frente
	public new const float HEAD_DJOINT_FREQ_FORWARD = 4.32f;
	//Distância máxima do encaixe do torso na cabeça e lombar na pose para frente
	public new const float TORSO_DJOINT_DIST_FORWARD = 8.09651f;
	//Frequência de aproximação do encaixe do torso na cabeça e lombar na pose para frente
	public new const float TORSO_DJOINT_FREQ_FORWARD = 6.630224f;
	//Distância máxima do encaixe da lombar na pose para frente
	public new const float WAIST_DJOINT_DIST_FORWARD = 3.497776f;
	//Frequência de aproximação da ligação da lombar na pose para frente
	public new const float WAIST_DJOINT_FREQ_FORWARD = 6.935765f;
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
	public new const float HEAD_DJOINT_DIST_BACKWARD = 6.845536f;
	//Frequência de aproximação da ligação da cabeça na pose para trás
	public new const float HEAD_DJOINT_FREQ_BACKWARD = 4.32f;
	//Distância máxima do encaixe do torso à cabeça e lombar na pose para trás
	public new const float TORSO_DJOINT_DIST_BACKWARD = 6.09651f;
	//Frequência de aproximação do encaixe do torso à cabeça e lombar na pose para trás
	public new const float TORSO_DJOINT_FREQ_BACKWARD = 6.630224f;
	//Distância máxima do encaixe da lombar na pose para trás
	public new const float WAIST_DJOINT_DIST_BACKWARD = 3.497776f;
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
	
	//Referências para os sprites e recursos da moto
	protected CCMotionStreak streak_;
	protected CGPoint lastTrailPoint_;

	//Inicia a mota	
	public override object init()
	{
		if (base.init() != null) {
			@global.CCLOG("Initializing NeonBike!");
			// These are assigned after base.init() so they override whatever the base set. this is
			// returned either way, and when base.init() returns null none of these fields are
			// written.
			centerForce_ = BIKE_CENTER_FORCE;
			wheelForce_ = BIKE_WHEEL_FORCE;
			powerCenterX_ = 0.0f;
			powerCenterY_ = -3.0f;
			ignoreIce_ = true;
		}	
 		return this;
	}
	
	//Ativa o impulso da moto, mudando as velocidades dos motores e articulações necessárias
	public override void enablePush()
	{
	    b2RevoluteJoint elbowJoint = revJointElbow_.revoluteJoint();
		// The knee motor is switched on, but its speed is not set here, so it runs at whatever
		// speed the joint already holds. Box2D motor speed is in radians per second, so the elbow
		// is driven at -10 rad/s.
		elbowJoint.EnableMotor(true);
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
		// The bike pushes only while backGround_ is true. Otherwise this does the same as
		// backwardPush and pushRelease, which turn both motors off.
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
	    b2Body motoCenterBody = motoCenter_.body();
	    b2Body frontWheelBody = frontWheel_.body();
	    // Box2D angles are in radians and cocos2d rotation is in degrees, hence the conversion.
	    // The sprite takes the chassis angle but the front wheel's position.
	    float angle = motoCenterBody.GetAngle();
		((CCNode)frontDampSprite_).setRotation(@global.CC_RADIANS_TO_DEGREES(angle));
	    ((CCNode)frontDampSprite_).setPosition(Entity.b2VectorToccp(frontWheelBody.GetPosition()));
	}
	
	//Método executado a cada loop do game
	public override void update(float dt)
	{
	    base.update(dt);
	    updateMotoDamper();
		if (usingNitro_ == true) {
			// The colour is rewritten on every frame, so a nitro change shows on the next update
			// without any separate reset.
			streak_.setColor(new ccColor3B((byte)255, (byte)255, (byte)30));
		}
		else {
			streak_.setColor(new ccColor3B((byte)0, (byte)255, (byte)255));
		}				
	    backWheel_.body();
	    CGPoint curTrailPoint = ((CCNode)backWheelSprite_.sprite()).Position;
		// This places the streak one frame ahead of the wheel at 2*cur - last. For example, last
		// (10,0) and cur (12,0) put the streak at (14,0), so the trail head leads the wheel
		// instead of trailing it by a frame.
		CGPoint trailDiff = NSObject.ccpAdd(curTrailPoint, NSObject.ccpSub(curTrailPoint, lastTrailPoint_));
		streak_.setPosition(trailDiff);
		// This is stored only after the streak has been positioned. Storing it earlier would make
		// the difference zero and remove the lead.
		lastTrailPoint_ = curTrailPoint;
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
		// poseValue_ is a blend weight. Positive values move from NORMAL toward FORWARD, and zero
		// or negative values move toward BACKWARD. Nothing clamps it, so values past ±1
		// extrapolate beyond the pose constants. Zero takes the else branch but is multiplied in,
		// which gives exactly the NORMAL values.
		if (poseValue_ > 0.0f) {
			headDLength = HEAD_DJOINT_DIST_NORMAL - ((HEAD_DJOINT_DIST_NORMAL - HEAD_DJOINT_DIST_FORWARD) * poseValue_);
			// Only the torso length actually varies with pose, because the head and waist lengths
			// and all three frequencies share one value across the three poses. For example,
			// poseValue_ 0.5 gives 7.09651 - (7.09651 - 8.09651) * 0.5 = 7.59651.
			torsoDLength = TORSO_DJOINT_DIST_NORMAL - ((TORSO_DJOINT_DIST_NORMAL - TORSO_DJOINT_DIST_FORWARD) * poseValue_);
			waistDLength = WAIST_DJOINT_DIST_NORMAL - ((WAIST_DJOINT_DIST_NORMAL - WAIST_DJOINT_DIST_FORWARD) * poseValue_);
			headDFreq = HEAD_DJOINT_FREQ_NORMAL + ((HEAD_DJOINT_FREQ_FORWARD - HEAD_DJOINT_FREQ_NORMAL) * poseValue_);
			torsoDFreq = TORSO_DJOINT_FREQ_NORMAL - ((TORSO_DJOINT_FREQ_NORMAL - TORSO_DJOINT_FREQ_FORWARD) * poseValue_);
			waistDFreq = WAIST_DJOINT_FREQ_NORMAL - ((WAIST_DJOINT_FREQ_NORMAL - WAIST_DJOINT_FREQ_FORWARD) * poseValue_);
		}
		else {
			headDLength = HEAD_DJOINT_DIST_NORMAL - ((HEAD_DJOINT_DIST_NORMAL - HEAD_DJOINT_DIST_BACKWARD) * poseValue_ * (-1.0f));
			// Multiplying by -1.0f turns the negative pose into a positive weight. poseValue_ -1
			// gives 7.09651 - 1.0 = 6.09651, the BACKWARD length.
			torsoDLength = TORSO_DJOINT_DIST_NORMAL - ((TORSO_DJOINT_DIST_NORMAL - TORSO_DJOINT_DIST_BACKWARD) * poseValue_ * (-1.0f));
			waistDLength = WAIST_DJOINT_DIST_NORMAL - ((WAIST_DJOINT_DIST_NORMAL - WAIST_DJOINT_DIST_BACKWARD) * poseValue_ * (-1.0f));
			headDFreq = HEAD_DJOINT_FREQ_NORMAL - ((HEAD_DJOINT_FREQ_NORMAL - HEAD_DJOINT_FREQ_BACKWARD) * poseValue_ * (-1.0f));
			torsoDFreq = TORSO_DJOINT_FREQ_NORMAL - ((TORSO_DJOINT_FREQ_NORMAL - TORSO_DJOINT_FREQ_BACKWARD) * poseValue_ * (-1.0f));
			waistDFreq = WAIST_DJOINT_FREQ_NORMAL - ((WAIST_DJOINT_FREQ_NORMAL - WAIST_DJOINT_FREQ_BACKWARD) * poseValue_ * (-1.0f));
		}
		// Both lengths and frequencies are multiplied by scale_p before they reach the joints, so
		// the constants are in unscaled units.
		dJointHead_.setLength(headDLength * scale_p);
		dJointTorso_.setLength(torsoDLength * scale_p);
		dJointWaist_.setLength(waistDLength * scale_p);
		dJointHead_.setFrequency(headDFreq * scale_p);
		dJointTorso_.setFrequency(torsoDFreq * scale_p);
		dJointWaist_.setFrequency(waistDFreq * scale_p);
	}

	//Modifica a aparência do corpo da campeã pra ela se parecer com o "Outline Pack II"
	public override void applyPack2Effect()
	{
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
		base.loadMotoParts();
		// The cocos2d arguments are a 0.5 s fade, a 2.0 minimum segment length, a 60.0 stroke
		// width and a start colour equal to the non-nitro colour set in update.
		streak_ = CCMotionStreak.streakWithFade(0.5f, 2.0f, 60.0f, new ccColor3B((byte)0, (byte)255, (byte)255), "streak.png");
		((CCNode)backWheelSprite_).addChild(streak_, -5);
		// Seeding the previous point with the wheel's current position makes the first update see
		// no movement, so the streak starts on the wheel.
		lastTrailPoint_ = ((CCNode)backWheelSprite_.sprite()).Position;
	}

	//Carrega as partes da moto	
	public override bool loadEntity()
	{
		@global.CCLOG("Loading moto entity... (%@)", new object[] { this });
		// The parts, including the trail streak, are loaded before base.loadEntity() runs.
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
		// Whatever steps is, dead_ is cleared and the damper sprite is refreshed before
		// base.rewind(steps) runs.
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
	
	//Executado antes do processamento de cada contato do cenário com a campeã
	public override void PreSolve(b2Contact contact, b2Fixture fixtureA, b2Fixture fixtureB, b2Manifold oldManifold)
	{
	    // fixtureB's user data must be an Entity. Any other type throws on the cast, and null
	    // throws at tag().
	    Entity fixtureBBody = (Entity)(object)fixtureB.GetUserData();
	    int fixtureBBodyTag = fixtureBBody.tag();
		if (fixtureBBodyTag == 7) {
			// The friction is set on fixtureB itself, so it applies to everything touching that
			// fixture, not only this bike. PreSolve sets 1.0 each time, while addContact sets
			// 0.005 for tag 7.
			fixtureB.SetFriction(1.0f);
		}
		base.PreSolve(contact, fixtureA, fixtureB, oldManifold);
	}
	
	//Adiciona um contato do cenário com a campeã
	public override void addContact(b2Contact contact, b2Fixture fixtureA, b2Fixture fixtureB)
	{
	    Entity fixtureBBody = (Entity)(object)fixtureB.GetUserData();
	    int fixtureBBodyTag = fixtureBBody.tag();
		if (fixtureBBodyTag == 7) {
			fixtureB.SetFriction(0.005f);
		}
		base.addContact(contact, fixtureA, fixtureB);
	}
	
	//Remove um contato do cenário com a campeã
	public override void removeContact(b2Contact contact, b2Fixture fixtureA, b2Fixture fixtureB)
	{
		base.removeContact(contact, fixtureA, fixtureB);
	}
	
}
