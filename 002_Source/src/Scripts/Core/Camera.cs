using System;
using UnityEngine;
#if UNITY_STANDALONE
using Box2dSharp;
#else
using Box2D.XNA;
#endif


public class Camera : Entity, ICamera
{
	protected new GameScene gameScene_;
	protected bool cameraActive_;
	
	protected float stepFix_;
	
	protected float enableFactor_; /// < Aumenta gradativamente no intervalo de 0.0 até 1.0 de modo a suavizar a mudança da posição da câmera
		
	protected float referenceZoom_;
	protected float zoom_;	
				
	protected float zoomSmooth_;
	protected float prevResultZoom_; /// <O valor de zoom do frame anterior
	
	protected float smoothX_; /// < influencia no deslocamento no eixo X (Quanto menor, mais suave)
	protected float smoothY_; /// < influencia no deslocamento no eixo Y (Quanto menor, mais suave)
	
	protected CGPoint cameraPosition_;
	
	protected float defaultZoom_;
	protected float defaultSmooth_;
	
	
	
	protected float followSmoothX_; /// <Define a velocidade da suavização com que a câmera sé ajusta à entidade na frente do personagem
	
	protected float followSmoothY_; /// <Define a velocidade da suavização com que a câmera sé ajusta à entidade na altura (Eixo Y) da frente do personagem
	
	protected CGPoint position_p;
	
	protected CGPoint dampedPosition_; /// <Posição final da câmera para o cálculo do damping
	protected CGPoint dstPosition_; /// < Posição de destino da câmera
	
	
	protected CGPoint lastVector_; /// <Vetor alvo da câmera no frame atual
  
	protected float height_; /// <Altura que a câmera deve acompanhar o alvo (EixoY)
	protected float currentHeight_;
	
	protected float xOffset_; /// <Deslocamento da câmera em relação ao alvo no eixo X
	protected float currentXOffset_; /// <Current Camera Offset transition
	
	protected float vRayValue_; /// <raio vertical de visão

	protected PhysicsObject followEntity_; /// <Entidade seguida pela câmera
	protected PhysicsObject defaultFollowEntity_;
	
	protected bool weakReference_;
	protected string objectName_; /// The object name that weak referces
	
	public float Zoom
	{
		get { return zoom(); }
		set { setZoom(value); }
	}
	
	public float ZoomSmooth
	{
		get { return zoomSmooth(); }
		set { setZoomSmooth(value); }
	}
    public float zoomSmooth ()
    {return zoomSmooth_;}

	public float SmoothX
	{
		get{ return smoothX(); }
		set{ setSmoothX(value); }
	}
	
	public void setSmoothX(float smoothX) { smoothX_ = smoothX; }
	
	public float SmoothY
	{
		get{ return smoothY(); }
		set{ setSmoothY(value); }
	}
	
	public void setSmoothY(float smoothY) { smoothY_ = smoothY; }

	
	public float FollowSmoothX
	{
		get { return followSmoothX(); }
		set { setFollowSmoothX(value); }
	}
	
    public float followSmoothX ()
    {return followSmoothX_;}
    public void setFollowSmoothX (float followSmoothX)
    { followSmoothX_ = followSmoothX;}
	
	
    public float FollowSmoothY
	{
		get { return followSmoothY(); }
		set { setFollowSmoothY(value); }
	}
	
    public float followSmoothY ()
    {return followSmoothY_;}
    public void setFollowSmoothY (float followSmoothY)
    { followSmoothY_ = followSmoothY;}
	
    public float XOffset
	{
		get { return xOffset(); }
		set { setXOffset(value); }
	}
    public float xOffset ()
    {return xOffset_;}
    public void setXOffset (float xOffset)
    { xOffset_ = xOffset;}
	
	public float VRayValue
	{
		get{ return vRayValue(); }
		set{ setVRayValue(value); }
	}
    public float vRayValue ()
    {return vRayValue_;}
    public void setVRayValue (float vRayValue)
    { vRayValue_ = vRayValue;}
	
    public bool WeakReference
    {
		get{ return weakReference(); }
		set{ setWeakReference(value); }
	}
    public bool weakReference ()
    {return weakReference_;}
    public void setWeakReference (bool weakReference)
    { weakReference_ = weakReference;}
	
    public PhysicsObject FollowEntity
    {
		get { return followEntity(); }
		set { setFollowEntity(value);}
	}
		
	public PhysicsObject followEntity()
	{
		return followEntity_;
	}
	
	public string ObjectName
	{
		get { return objectName(); }
		set { setObjectName(value); }
	}
    public string objectName ()
    {return objectName_;}
    
	public CGPoint DestinationPosition
	{
		get { return destinationPosition(); }
		set { setDestinationPosition(value); }
	}	
    public CGPoint destinationPosition ()
    {return dstPosition_;}
    public void setDestinationPosition (CGPoint destinationPosition)
    { dstPosition_ = destinationPosition;}

	public float Height
	{
		get{ return height(); }
		set{ setHeight(value); }
	}
    public float height ()
    {return height_;}
    public void setHeight (float height)
    { height_ = height;}
	
	
	public float ReferenceZoom
	{
		get{ return referenceZoom(); }
		set{ setReferenceZoom(value); }
	}
    public float referenceZoom ()
    {return referenceZoom_;}
    public void setReferenceZoom (float referenceZoom)
    { referenceZoom_ = referenceZoom;}	


	public override object init()
	{
		if(base.init() != null)
		{
			cameraActive_ = true;
			
			defaultZoom_ = zoom_ = 1.0f;
			defaultSmooth_ = zoomSmooth_ = 0.03f;
			
			smoothX_ = 1.0f;
			smoothY_ = 1.0f;
			
			enableFactor_ = 1.0f;
			
			referenceZoom_ = 1.0f;
			
			followSmoothX_ = 0.055f;
			followSmoothY_ = 0.07f;
			
			xOffset_ = 15.0f;
			currentXOffset_ = 15.0f;

			vRayValue_ = 130.0f;
			
			objectName_ = "";
			weakReference_ = false;

			followEntity_ = null;
			
			
			prevResultZoom_ = 1.0f;
			
			gameScene_ = (GameScene)global.MANAGER.gameScene();
			gameScene_.setMainCamera(this);
			
			if(Device.isOldDevice()) stepFix_=120.0f;
			else stepFix_=60.0f;			
		}
		
		return this;
	}
	
	
	
	public void disableCamera ()
    {
		cameraActive_ = false;
	}
	
	public void enableCamera ()
    {
		cameraActive_ = true;
		enableFactor_ = 0.0f;
	}
		
	public float smoothX ()
    {return smoothX_;}
	
	public float smoothY ()
    {return smoothY_;}
	
	public float factorSmoothX()
	{
		return (smoothX_ * enableFactor_);		
	}
	
	public float factorSmoothY()
	{
		return (smoothY_ * enableFactor_);		
	}
	
	
	public void followBody(float dt, bool hasDamping)	
	{
		GameScene gameScene = (GameScene)global.MANAGER.gameScene();
		
		if(followEntity_ != null && followEntity_.loaded())
		{
			CGPoint position = b2VectorToccp(followEntity_.body().GetPosition());

			dt = 1.0f/60.0f;
			
			CGPoint oldDstPos = dstPosition_;
			
			if(hasDamping)
			{
				/** The Vector between the target and old position **/
				CGPoint toDestVec = ccpSub(position, dampedPosition_);				

				toDestVec.x = toDestVec.x * (followSmoothX_ * dt * 120.0f);
				toDestVec.y = toDestVec.y * (followSmoothY_ * dt * 120.0f);
				
				/// Calculating the damped position
				dampedPosition_ = ccpAdd(toDestVec, dampedPosition_);
				
				/// Calculando a diferença para adicionar ao destino real
				CGPoint toDifferenceVec = ccpSub(position, dampedPosition_);				
				
				dstPosition_ = ccpAdd(position, toDifferenceVec);
				
				currentXOffset_ += ((xOffset_-currentXOffset_)/30.0f);
				
				dstPosition_.x += currentXOffset_;
				
				currentHeight_ += ((height_-currentHeight_)/10.0f);
				
				dstPosition_.y = currentHeight_;
			}
			else
			{
				currentHeight_ = height_;

				dstPosition_ = position;
				dstPosition_.x += xOffset_;
				dstPosition_.y = height_;
			}
			
			/// Save the last vector. This is necessary to accelerate up or down the camera, even when the target doesn't move anymore till stop
			lastVector_ = ccpSub(dstPosition_, oldDstPos);
						
				if(cameraActive_)
				{
					enableFactor_ += 0.025f*dt*60.0f;
					
					if(enableFactor_ > 1.0f) enableFactor_ = 1.0f;
					
					gameScene.setCameraPosition(dstPosition_, hasDamping, dt);
				}				
		}
		else
		{
			/** set new dst based on last vector  */
			dstPosition_ = ccpAdd(dstPosition_, lastVector_);
			
			/** Decrease the last vector gradually by a constant rate each frame
			 */
			lastVector_ = ccpMult(lastVector_, 0.86956525f); /// = 20.0f / 23.0f
			
			gameScene.setCameraPosition(dstPosition_, hasDamping, dt);
		}
	}

	public override void update(float dt)
	{
		if((int)(global.MANAGER.simulation()) == (int)(SimulationState.SIMULATION_PLAY)) followBody(dt, true);
		base.update(dt);
	}
	
	public void resetCamPosition ()
    {
		if(followEntity_ == null)return;
		
		dampedPosition_ = b2VectorToccp(followEntity_.body().GetPosition());		
		followBody(0, true);
	}
	
	public override void rewind (int steps)
    {
		/** Restore the target (the target maybe was replaced by another target during the game)*/
		zoom_ = defaultZoom_;
		zoomSmooth_ = defaultSmooth_;
				
		followEntity_ = defaultFollowEntity_;
		
		resetCamPosition();
	}
	
	public override void forward (int steps)
    {
		/// Restore the target (the target maybe was replaced by another target during the game)
		zoom_ = defaultZoom_;
		zoomSmooth_ = defaultSmooth_;
		
		followEntity_ = defaultFollowEntity_;
		
		resetCamPosition();
	}
	
	
	public override void reset ()
    {
		referenceZoom_ = 1.0f;
		prevResultZoom_ = 1.0f;
		xOffset_ = 15f;
		
		followEntity_ = defaultFollowEntity_;
		
		zoom_ = defaultZoom_;
		zoomSmooth_ = defaultSmooth_;
		
		resetCamPosition();
	}
	
	public override void setPosition (CGPoint position)
    {position_p = position;}
	public override CGPoint position()
    {return position_p;}
	

	public void updateCurrentFollowEntity ()
	{
		if(weakReference_ == false) return; // there's no need to update
		
		PhysicsObject pObject = global.MANAGER.entityManager().prefabObjectByName(objectName_) as PhysicsObject;
		setFollowEntity(pObject);
	}
	
	public void setFollowEntity (PhysicsObject followEntity)
    {
		if(followEntity == null)
		{
			followEntity_ = null;
			return;
		}

		bool resetCam = false;
		
		if(followEntity_ == null)
		{
			defaultFollowEntity_ = followEntity;
			resetCam = true;
		}
		
		followEntity_ = followEntity;
		
		if(followEntity_.loaded()) dampedPosition_ = b2VectorToccp(followEntity_.body().GetPosition());
		
		currentHeight_ = dampedPosition_.y;
		
		if(resetCam) followBody(0, false);
	}
	
	public float speedZoom ()
    {

		if(followEntity_==null)
        {
            return prevResultZoom_;
        }
		
		/// the zoom rate factor per units velocity
		float factor = zoom();
		
		float linVelLength = 0.0f;
		
		if(followEntity_.loaded()) linVelLength = b2Vec2_Extensions.Length(followEntity_.body().GetLinearVelocity());

		factor -= (linVelLength / 700);

		if(factor < 0.3f) factor = 0.3f;
		
		prevResultZoom_ = factor;
		
		return factor;
	}
	
	public void setZoom (float zoom)
    {
		zoom_ = zoom;
		if(loaded_ == false) defaultZoom_ = zoom_;
	}
	
	public void setZoomSmooth (float zoomSmooth)
    {
		zoomSmooth_ = zoomSmooth;
		if(loaded_ == false) defaultSmooth_ = zoomSmooth_;
	}
	
	public float zoom () 
    {return zoom_;}
	
	public void updateWeakRef (){updateCurrentFollowEntity();}

	public void setObjectName (string objectName)
	{
		objectName_ = objectName;
		if(loaded_) updateWeakRef();
	}
	
	public override bool deleteFromWorld(bool forced)
	{
		gameScene_ = (GameScene)global.MANAGER.gameScene();
		gameScene_.setMainCamera(null);
		return base.deleteFromWorld(forced);
	}
	
	public override void dealloc ()
    {
		global.CCLOG("Camera Entity deleted :)");
	}
}
