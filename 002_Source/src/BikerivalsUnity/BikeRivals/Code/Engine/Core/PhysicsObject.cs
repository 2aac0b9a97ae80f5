using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

#if UNITY_5
using UnityEngine;
#endif

public class PhysicsObject : Entity, NSCopying, IPhysicsEntity {

    #region protected

    protected NSMutableArray vertexes_;
    protected NSMutableArray ctrlVertexes_;
    protected NSMutableArray jointAnchors_;
    protected int verticeCount;
    protected b2Body body_;
    protected b2World world_;
    protected b2Vec2 transformCenter;
    protected b2Vec2 boundaryCenter_;
    protected float boundaryCenterDistance_;
    protected bool fadingOutAndUnloading_;
    protected CGPoint tmpPoint;
    protected float edgeLength_;
    protected bool limitRotation_;
    protected bool noTraction_;

    protected int shapeType_;
    protected CGPoint bodyCenter_;
    protected CGPoint position_p;
    protected float rotation_p;
    protected float scale_p;
    protected float radius_;
    protected bool static_;
    protected bool sensor_;
    protected float friction_;
    protected float restitution_;
    protected float density_;
    protected bool bullet_;
    protected bool allowSleep_;
    protected bool fixedRotation_;
    protected float groupIndex_;
    protected ushort categoryBits_;
    protected ushort maskBits_;
    protected bool invalid_;
    protected bool startSleep_;
    protected bool dontFadeOut_;
    protected bool heavy_;
    protected string textureFill_;
    protected string textureEdge_;
    protected float fillTile_;
    protected float edgeSize_;
    protected float edgeOffset_;
    protected bool spline_;
    protected int segments_;
    protected ccColor3B color_;
    protected bool physics_;

    // Animado posicion dibujo del cuerpo
    protected float textureRot_;

    // Movimiento objeto
    protected ApplyForce directionMotion_;
    protected ApplyForce directionRotation_;
    protected bool inputMotion_;
    protected float motionPower_;
    protected bool inputRotation_;
    protected float rotPower_;
    #endregion

    #region public

    // Lista de triangulos usada para triangular
    protected std.vector<Vector2d> triangleList;

    #region copy class

    protected Sprite sprite1_;
    protected NSMutableArray mountedSprites_;
    protected Mesh fillMesh_;
    protected Mesh edgeMesh_;
    #endregion

    private PhysicsObject polygon;

    public NSMutableArray Vertexes {
        get {
            return vertexes();
        }
    }

    public NSMutableArray vertexes() {
        return vertexes_;
    }

    public b2Body Body {
        get {
            return body();
        }
    }

    public b2Body body() {
        return body_;
    }

    public NSMutableArray JointAnchors {
        get {
            return jointAnchors();
        }
    }

    public NSMutableArray jointAnchors() {
        return jointAnchors_;
    }

    public override CGPoint position() {
        return position_p;
    }

    public override float rotation() {
        return rotation_p;
    }

    public override void setRotation(float rotation) {
        rotation_p = rotation;
    }

    public override float scale() {
        return scale_p;
    }

    public override void setScale(float scale) {
        scale_p = scale;
    }


    public std.vector<Vector2d> TriangleList {
        get {
            return triangleList;
        }

        set {
            setTriangleList(value);
        }
    }

    public void setTriangleList(std.vector<Vector2d> triangleList) {
        this.triangleList = triangleList;    
    }

    public static System.Object sPolygon() {
        return (new PhysicsObject()).polygonObject();
    }

    public static System.Object sCircle() {
        return (new PhysicsObject()).circleObject();
    }

    #region propiedades
    public int ShapeType {
        get {
            return shapeType();
        }
        set {
            setShapeType(value);
        }
    }

    public float Radius {
        get {
            return radius();
        }
        set {
            setRadius(value);
        }
    }

    public float radius() {
        return radius_;
    }

    public bool Static {
        get {
            return static_;
        }
        set {
            setStatic(value);
        }
    }
    public bool @static() {
        return static_;
    }

    public bool Sensor {
        get {
            return sensor();
        }
        set {
            setSensor(value);
        }
    }

    public bool sensor() {
        return sensor_;
    }

    public bool LimitRotation {
        get {
            return limitRotation();
        }
        set {
            setLimitRotation(value);
        }
    }

    public bool limitRotation() {
        return limitRotation_;
    }

    public void setLimitRotation(bool limitRotation) {
        limitRotation_ = limitRotation;
    }

    public bool NoTraction {
        get {
            return noTraction();
        }
        set {
            setNoTraction(value);
        }
    }

    public bool noTraction() {
        return noTraction_;
    }

    public void setNoTraction(bool noTraction) {
        noTraction_ = noTraction;
    }

    public float Friction {
        get {
            return friction();
        }
        set {
            setFriction(value);
        }
    }

    public float friction() {
        return friction_;
    }

    public float Restitution {
        get {
            return restitution();
        }
        set {
            setRestitution(value);
        }
    }

    public float restitution() {
        return restitution_;
    }

    public float Density {
        get {
            return density();
        }
        set {
            setDensity(value);
        }
    }

    public float density() {
        return density_;
    }

    public bool Bullet {
        get {
            return bullet();
        }
        set {
            setBullet(value);
        }
    }

    public bool bullet() {
        return bullet_;
    }

    public bool AllowSleep {
        get {
            return allowSleep();
        }
        set {
            setAllowSleep(value);
        }
    }

    public bool allowSleep() {
        return allowSleep_;
    }

    public bool StartSleep {
        get {
            return startSleep();
        }
        set {
            setStartSleep(value);
        }
    }

    public bool startSleep() {
        return startSleep_;
    }

    public void setStartSleep(bool startSleep) {
        startSleep_ = startSleep;
    }

    public bool FixedRotation {
        get {
            return fixedRotation();
        }
        set {
            setFixedRotation(value);
        }
    }

    public bool fixedRotation() {
        return fixedRotation_;
    }

    public float GroupIndex {
        get {
            return groupIndex();
        }
        set {
            setGroupIndex(value);
        }
    }

    public float groupIndex() {
        return groupIndex_;
    }

    public bool Physics {
        get {
            return physics();
        }
        set {
            setPhysics(value);
        }
    }

    public bool physics() {
        return physics_;
    }

    public void setPhysics(bool physics) {
        physics_ = physics;
    }

    public bool DontFadeOut {
        get {
            return dontFadeOut();
        }
        set {
            setDontFadeOut(value);
        }
    }

    public bool dontFadeOut() {
        return dontFadeOut_;
    }

    public void setDontFadeOut(bool dontFadeOut) {
        dontFadeOut_ = dontFadeOut;
    }

    public bool Heavy {
        get {
            return heavy();
        }
        set {
            setHeavy(value);
        }
    }

    public bool heavy() {
        return heavy_;
    }

    public void setHeavy(bool heavy) {
        heavy_ = heavy;
    }

    public string TextureEdge {
        get {
            return textureEdge();
        }
        set {
            setTextureEdge(value);
        }
    }

    public string textureEdge() {
        return textureEdge_;
    }

    public string TextureFill {
        get {
            return textureFill();
        }
        set {
            setTextureFill(value);
        }
    }

    public string textureFill() {
        return textureFill_;
    }

    public float FillTile {
        get {
            return fillTile();
        }
        set {
            setFillTile(value);
        }
    }

    public float fillTile() {
        return fillTile_;
    }

    public void setFillTile(float fillTile) {
        fillTile_ = fillTile;
    }

    public float EdgeOffset {
        get {
            return edgeOffset();
        }
        set {
            setEdgeOffset(value);
        }
    }

    public float edgeOffset() {
        return edgeOffset_;
    }

    public void setEdgeOffset(float edgeOffset) {
        edgeOffset_ = edgeOffset;
    }

    public float EdgeSize {
        get {
            return edgeSize();
        }
        set {
            setEdgeSize(value);
        }
    }

    public float edgeSize() {
        return edgeSize_;
    }

    public void setEdgeSize(float edgeSize) {
        edgeSize_ = edgeSize;
    }

    public float TextureRot {
        get {
            return textureRot();
        }
        set {
            setTextureRot(value);
        }
    }

    public float textureRot() {
        return textureRot_;
    }

    public void setTextureRot(float textureRot) {
        textureRot_ = textureRot;
    }

    public bool Spline {
        get {
            return spline();
        }
        set {
            setSpline(value);
        }
    }

    public bool spline() {
        return spline_;
    }

    public int Segments {
        get {
            return segments();
        }
        set {
            setSegments(value);
        }
    }

    public int segments() {
        return segments_;
    }

    public ccColor3B Color {
        get {
            return color();
        }
        set {
            setColor(value);
        }
    }

    public ccColor3B color() {
        return color_;
    }

    public Sprite Sprite1 {
        get {
            return sprite1();
        }
        set {
            setSprite1(value);
        }
    }

    public Sprite sprite1() {
        return sprite1_;
    }

    public NSMutableArray MountedSprites {
        get {
            return mountedSprites();
        }
        set {
            setMountedSprites(value);
        }
    }

    public NSMutableArray mountedSprites() {
        return mountedSprites_;
    }

    public bool InputMotion {
        get {
            return inputMotion();
        }
        set {
            setInputMotion(value);
        }
    }

    public bool inputMotion() {
        return inputMotion_;
    }

    public float MotionPower {
        get {
            return motionPower();
        }
        set {
            setMotionPower(value);
        }
    }

    public float motionPower() {
        return motionPower_;
    }

    public void setMotionPower(float motionPower) {
        motionPower_ = motionPower;
    }

    public bool InputRotation {
        get {
            return inputRotation();
        }
        set {
            setInputRotation(value);
        }
    }

    public bool inputRotation() {
        return inputRotation_;
    }

    public float RotPower {
        get {
            return rotPower();
        }
        set {
            setRotPower(value);
        }
    }

    public float rotPower() {
        return rotPower_;
    }

    public void setRotPower(float rotPower) {
        rotPower_ = rotPower;
    }

    #endregion

    public System.Object polygonObject() {
        shapeType_ = 0;
        return init();
    }

    public System.Object circleObject() {
        shapeType_ = 1;
        return init();
    }

    #region init
    public override System.Object init() {
        z_ = 2;

        if (base.init() != null) {
            vertexes_ = (new NSMutableArray()).init();
            ctrlVertexes_ = vertexes_;
            fadingOutAndUnloading_ = false;
            body_ = null;
            jointAnchors_ = null;
            invalid_ = false;
            fillMesh_ = edgeMesh_ = null;
            world_ = global.MANAGER.physics().world();

            allowSleep_ = true;
            startSleep_ = false;

            static_ = false;
            sensor_ = false;
            fixedRotation_ = false;
            density_ = 1f;
            friction_ = 1f;
            restitution_ = 0f;
            groupIndex_ = 0f;
            categoryBits_ = 1;
            maskBits_ = 65535;
            objtag_ = 1;
            z_ = 2;
            physics_ = true;
            dontFadeOut_ = false;
            limitRotation_ = noTraction_ = heavy_ = false;

            sprite1_ = null;
            mountedSprites_ = (new NSMutableArray()).init();

            textureFill_ = null;
            textureEdge_ = null;
            fillTile_ = 1f;
            edgeSize_ = 1f;
            edgeOffset_ = 0.7281f;

            setSegments(3);
            spline_ = false;
            color_ = new ccColor3B(0xFF, 0xFF, 0xFF);
            textureRot_ = 0f;
        }

        return this;
    }
    #endregion

    #region motion

    public void setInputMotion(bool inputMotion) {
        inputMotion_ = inputMotion;
        setTouchEnabled(inputMotion);
    }

    public void setInputRotation(bool inputRotation) {
        inputRotation_ = inputRotation;
    }

    public override void ccTouchesBegan(NSSet touches, UIEvent @event) {
        UITouch aTouch = (UITouch)touches.anyObject();
        CGPoint location = aTouch.locationInView(aTouch.view());
        location = CCDirector.sharedDirector().convertToGL(location);

        if (location.x > global.MANAGER.getScreenCenter().x) {
            directionMotion_ = ApplyForce.FORCE_RIGHT;
        } else {
            directionMotion_ = ApplyForce.FORCE_LEFT;
        }
    }

    public override void ccTouchesEnded(NSSet touches, UIEvent @event) {
        directionMotion_ = ApplyForce.FORCE_NONE;
    }
    #endregion

    #region transform
    // Pasa un punto del centro al sitio en el que se encuentra
    public b2Vec2 transformPoint(b2Vec2 p) {
        b2Transform xf;
        b2Vec2 v = getTransformCenter(false);
        xf = Body.GetTransform();
        return b2.b2Mul(ref xf, p - v);
    }

    // Pasa un punto de donde se encuentra a su posicion original ( respecto al centro )
    public b2Vec2 transformPointReverse(b2Vec2 p) {
        b2Vec2 temp = p;
        b2Vec2 v = getTransformCenter(false);
        b2Vec2 v2;
        if (physics_) {
            v2 = transformPoint(v);
        } else {
            v2 = v;
        }

        b2Transform xf = new b2Transform();
        xf.position = v;
        if (physics_) {
            xf.R = new b2Mat22(-body_.GetAngle());
        } else {
            xf.R = new b2Mat22(0f);
        }

        p = b2.b2Mul(ref xf, temp - v2);

        return p;
    }
    #endregion

    #region draw
    public override void draw() {
        base.draw();
    }

    public void drawShape(ccColor4B color, bool transformed) {
    }

    public void drawShapeOutline(ccColor4B color, bool transformed) {
    }
    #endregion

    public void setSpritePose(CGPoint pos, CGPoint refPos, float angle) {
        CGPoint r = NSObject.ccpSub(new CGPoint(0, 0), refPos);
        CGPoint rprima;
        rprima.x = (float)(r.x * StdC.cos(-angle) - r.y * StdC.sin(-angle));
        rprima.y = (float)(r.y * StdC.cos(-angle) + r.x * StdC.sin(-angle));

        CGPoint posFinal = NSObject.ccpAdd(pos, rprima);
        posFinal = NSObject.ccpMult(posFinal, 10f);

        if (fillMesh_ != null) {
            fillMesh_.setPosition(posFinal);
            fillMesh_.setRotation(global.CC_RADIANS_TO_DEGREES(angle));
        }
        if (edgeMesh_ != null) {
            edgeMesh_.setPosition(posFinal);
            edgeMesh_.setRotation(global.CC_RADIANS_TO_DEGREES(angle));
        }
    }

    #region update
    public override void update(float dt) {
        if (!loaded_) {
            return;
        }

        if (inputMotion_) {
            if (directionMotion_ == ApplyForce.FORCE_LEFT) {
                body_.ApplyForce(new b2Vec2(-motionPower_, 0), body_.GetPosition());
            } else {
                if (directionMotion_ == ApplyForce.FORCE_RIGHT) {
                    body_.ApplyForce(new b2Vec2(motionPower_, 0), body_.GetPosition());
                }
            }
        }

        if (inputRotation_) {
            // Input Rotation
            CMAccelerometerData accel = global.MANAGER.motionManager().AccelerometerData;
            rotPower_ = accel.Acceleration.y * 7;
            body_.SetAngularVelocity(rotPower_);
        }

        if (body_ != null) {
            // Limit rotation speed
            float currentAngularVel = body_.GetAngularVelocity();
            if (limitRotation_) {
                body_.SetAngularDamping(0.5f);
            }
            if (limitRotation_) {
                if (currentAngularVel > 20f || currentAngularVel < -20f) {
                    currentAngularVel = StdC.clampf(currentAngularVel, -20, 20);
                    body_.SetAngularVelocity(currentAngularVel);
                }
            }
        }

        if (global.MANAGER.simulation() != SimulationState.SIMULATION_STOP && mountedSprites_ != null && body_ != null) {
            foreach (MountableObject sprite in mountedSprites_) {
                sprite.setPose(Entity.b2VectorToccp(body_.GetPosition()), -body_.GetAngle());
            }
        }

        if (fillMesh_ != null || edgeMesh_ != null) {
            if (physics_) {
                setSpritePose(Entity.b2VectorToccp(body_.GetPosition()), bodyCenter_, -body_.GetAngle());
            }
        }

        if (fadingOutAndUnloading_) {
            Sprite mSprite = null;
            if (mountedSprites_.count() > 0) {
                mSprite = (Sprite)mountedSprites_.objectAtIndex(0);
            }
            float op = 0;
            if (fillMesh_ != null) {
                op = fillMesh_.opacity();
            } else {
                if (mSprite != null) {
                    op = mSprite.opacity();
                }
            }
            op = op - dt * 2.5f;
            if (op < 0f) {
                op = 0f;
            }

            if (fillMesh_ != null) {
                fillMesh_.setOpacity(op);
            }
            if (edgeMesh_ != null) {
                edgeMesh_.setOpacity(op);
            }
            if (mSprite != null) {
                if (mountedSprites_ != null) {
                    foreach (Sprite spr in mountedSprites_) {
                        spr.setOpacity(op);
                    }
                }
            }

            if (op == 0f) {
                fadingOutAndUnloading_ = false;
                unloadEntity();
            }
        }
    }
    #endregion

    #region vertexes
    public void addVertex(Vertex v) {
        v.ParentEntity = this;
        ctrlVertexes_.addObject(v);
    }

    public std.vector<b2Vec2> getB2VertexArray(bool transformed) {
        std.vector<b2Vec2> vector;
        vector = new std.vector<b2Vec2>();
        b2Vec2 v = getTransformCenter(false);
        b2Transform xf = Body.GetTransform();
        if (vertexes_ != null) {
            foreach (Vertex vert in vertexes_) {
                if (transformed) {
                    vector.push_back(b2.b2Mul(ref xf, new b2Vec2(vert.b2Pos().X, vert.b2Pos().Y) - v));
                } else {
                    vector.push_back(new b2Vec2(vert.b2Pos().X, vert.b2Pos().Y));
                }
            }
        }
        return vector;
    }

    private void PolygonFound(PolyDecompBayazit newPoly) {
        int totalPoints = newPoly.points.size();

        // dos puntos son siempre comunes inicio y fin del elemento
        // 6 puntos adicionales en cada caso
        int shapesCreated = (int)(((float)totalPoints - 2) / 6 + 1);

        std.vector<b2Vec2>[] pointsArray = new std.vector<b2Vec2>[shapesCreated];
        int curs;

        for (curs = 0; curs < shapesCreated; curs++) {
            pointsArray[curs] = new std.vector<b2Vec2>();
            pointsArray[curs].push_back(newPoly.points[0]);
        }

        curs = 1;
        int j = 0;
        bool endPolyFound;
        int i;

        for (j = 0; j < shapesCreated; j++) {
            endPolyFound = false;
            for (i = 0; i < 7; i++) {
                pointsArray[j].push_back(newPoly.points[curs]);
                curs++;
                if (curs == newPoly.points.size()) {
                    endPolyFound = true;
                    break;
                }
            }
            if (endPolyFound) {
                break;
            } else {
                curs--;
            }
        }

        // if there is no enough points to make a new polygon, forget last polygon
        if (shapesCreated > 1 && pointsArray[shapesCreated - 1].size() <= 2) {
            shapesCreated--;
        }

        b2PolygonShape shape = new b2PolygonShape();

        b2FixtureDef fIX = new b2FixtureDef();
        fIX.userData = polygon;
        fIX.shape = shape;
        fIX.friction = polygon.Friction;
        fIX.restitution = polygon.Restitution;
        fIX.isSensor = polygon.Sensor;
        fIX.density = polygon.Density;
        fIX.filter.groupIndex =(short)polygon.GroupIndex;
        fIX.filter.categoryBits = polygon.CategoryBitsInt;
        fIX.filter.maskBits = polygon.MaskBitsInt;

        // Create fixture only if the differences are false or the triangle has a good area
        for (int k = 0; k < shapesCreated; k++) {
            // Hallo la area del polígono
            float area = 0;
            area = Geometry.getPolygonArea(pointsArray[k]);

            bool badEdge = false;
            for (int pointCont = 0; pointCont < pointsArray[k].size(); pointCont++) {
                int i1 = pointCont;
                int i2 = pointCont + 1 < pointsArray[k].size() ? pointCont + 1 : 0;
                b2Vec2 diff = pointsArray[k][i2] - pointsArray[k][i1];

                if (diff.LengthSquared() <= 1.4210855e-14f) {
                    global.CCLOG ("INVALID EDGE");
                    badEdge = true;
                    break;
                }
            }

            if (!badEdge && area > 1.1920929e-07f) {
                b2Vec2[] vert;

                vert = new b2Vec2[pointsArray[k].size()];
                for (int index2 = 0; index2 < pointsArray[k].size(); index2++) {
                    vert[index2] = pointsArray[k][index2];
                }
                shape.Set(vert, pointsArray[k].size());
                polygon.Body.CreateFixture(fIX);
            } else {
                global.CCLOG ("Discarted polygon that is too small");
            }

        }
    }
    #endregion

    public b2Vec2 getTransformCenter(bool selectedOnly)
    {
        b2Vec2 average = new b2Vec2();
        int index = 0;
        if (shapeType_ == 0) {
            if (ctrlVertexes_ != null) {
                foreach (Vertex vert in ctrlVertexes_) {
                    index++;
                    if (index == 1) {
                        average = vert.b2Pos();
                    }
                    else {
                        average += vert.b2Pos();
                    }
                }
            }

            if (index > 1) {
                average = average * (1f / index);
            }
        } else {
            average = Entity.ccpTob2Vector(position_p);
        }
        return average;
    }

    #region shape
    public void createPolygon() {
        refreshSpline();
        polygon = this;
        b2Vec2 center = getTransformCenter(false);

        b2BodyDef bodyDef;
        if (physics_) {
            bodyDef = new b2BodyDef();
            if (!Static) {
                bodyDef.type = b2BodyType.b2_dynamicBody;
            } else {
                bodyDef.type = b2BodyType.b2_staticBody;
            }
            bodyDef.angle = 0;
            bodyDef.position = center;
            bodyDef.fixedRotation = fixedRotation_;
            bodyDef.allowSleep = allowSleep_;
            bodyDef.bullet = bullet_;
            body_ = world_.CreateBody(bodyDef);
            body_.SetAwake(!startSleep_);
        }

        std.vector<b2Vec2> polygonVector;
        polygonVector = new std.vector<b2Vec2>();
        if (vertexes_ != null) {
            b2Vec2 newPoint;
            foreach (Vertex vert in vertexes_) {
                newPoint = new b2Vec2(vert.b2Pos().X, vert.b2Pos().Y) - center;
                polygonVector.push_back(newPoint);
            }
        }

        if (physics_) {
            PolyDecompBayazit pol = new PolyDecompBayazit(polygonVector, true);
            pol.decompose(PolygonFound, 1);
        }
        verticeCount = vertexes_.count();
    }

    public void createCircle() {
        ctrlVertexes_.removeAllObjects();

        float radStep = UnityEngine.Mathf.PI * 360 / 180 / 32;
        float rad = 0;
        b2Vec2 center = Entity.ccpTob2Vector(position_p);
        for (int i = 0; i < 32; i++) {
            b2Vec2 p = center + radius_ * new b2Vec2(StdC.cosf(rad), StdC.sinf(rad));
            Vertex v = (Vertex)Vertex.VertexAt(new CGPoint(p.X, p.Y));
            ctrlVertexes_.addObject(v);
            rad += radStep;
        }
        if (physics_) {
            b2BodyDef bodyDef = new b2BodyDef();
            if (!Static) {
                bodyDef.type = b2BodyType.b2_dynamicBody;
            } else {
                bodyDef.type = b2BodyType.b2_staticBody;
            }
            bodyDef.angle = 0;
            bodyDef.position = getTransformCenter(false);
            bodyDef.fixedRotation = fixedRotation_;
            bodyDef.allowSleep = allowSleep_;
            bodyDef.bullet = bullet_;
            body_ = world_.CreateBody(bodyDef);
            b2CircleShape shape = new b2CircleShape();
            shape.m_radius = radius_;
            var fix = new b2FixtureDef();
            fix.userData = this;
            fix.shape = shape;
            fix.friction=friction_;
            fix.restitution=restitution_;
            fix.isSensor=sensor_;
            fix.density=density_;
            fix.filter.groupIndex=(short)groupIndex_;
            fix.filter.categoryBits=categoryBits_;
            fix.filter.maskBits=maskBits_;
            body_.CreateFixture(fix);
        }
    }

    // Actualiza el vector direccion de los objetos MountableObject que contiene
    public void updateMountShift() {
        foreach (MountableObject ms in MountedSprites) {
            ms.setMountShift(bodyCenter_);
        }
    }

    public override bool loadEntity() {
        if (shapeType_ == 0) {
            createPolygon();
        } else {
            createCircle();
        }

        triangulate();

        if (jointAnchors_ != null) {
            foreach (JointAnchor ja in jointAnchors_) {
                ja.updateJoint();
            }
        }

        if (body_ != null) {
            bodyCenter_ = Entity.b2VectorToccp(body_.GetPosition());
        }
        updateMountShift();

        return base.loadEntity();
    }
    #endregion

    #region triangulate
    public void calculateEdgeVertex(b2Vec2 currentPoint, b2Vec2 lastPoint, b2Vec2 lastLastPoint, int index) {
        Microsoft.Xna.Framework.Graphics.VertexPositionColorTexture vertex;

        int w = (int)(edgeMesh_.Texture.pixelsWide * edgeSize_);
        int hl = edgeMesh_.Texture.pixelsHigh;

        // Calc line direction
        b2Vec2 c1 = lastLastPoint - lastPoint;
        b2Vec2 c2 = lastPoint - currentPoint;

        c1.Normalize();
        c2.Normalize();

        b2Vec2 d = c1 + c2;
        d = d * .5f;
        // Calc line lenght for uv
        float edgelength = (currentPoint - lastPoint).Length() * 10;

        // Calc normal line
        d = new b2Vec2(-d.Y, d.X);
        d.Normalize();
        d = d * (hl / 20 / 2f);
        d = d * edgeSize_;

        b2Vec2 dif = d;
        dif = dif * (1f + edgeOffset_);
        lastPoint -= dif;
        // Get vertex
        b2Vec2 p1 = lastPoint;
        b2Vec2 p2 = lastPoint + d + d;

        edgeMesh_.getVertex(out vertex, (short)(index * 2));

        vertex.Position.X = p1.X * 10;
        vertex.Position.Y = p1.Y * 10;
        vertex.Color = new Microsoft.Xna.Framework.Color(color_.r, color_.g, color_.b, 0xFF);

        vertex.TextureCoordinate.X = edgeLength_ * 2;
        vertex.TextureCoordinate.Y = 1;

        edgeMesh_.setVertex(vertex, (short)(index * 2));

        edgeMesh_.getVertex(out vertex, (short)(index * 2 + 1));

        vertex.Position.X = p2.X * 10;
        vertex.Position.Y = p2.Y * 10;
        vertex.Color = new Microsoft.Xna.Framework.Color(color_.r, color_.g, color_.b, 0xFF);

        vertex.TextureCoordinate.X = edgeLength_ * 2;
        vertex.TextureCoordinate.Y = 0;

        edgeMesh_.setVertex(vertex, (short)(index * 2 + 1));

        edgeLength_ += edgelength / w;
    }

    public void triangulate() {
        std.vector<Vector2d> points;
        points = new std.vector<Vector2d>();
        CGSquare b = global.CGSquare_init;

        // Texture
        edgeLength_ = 0;
        Microsoft.Xna.Framework.Graphics.VertexPositionColorTexture vertex;
        short fillMeshCount = 0, edgeMeshCount = 0;

        if (textureFill_ != null) {
            string fileName = textureFill_;
            fileName = Device.getFullFilePath(fileName);
            if (fileName == null) {
                fileName = "notexture.png";
            }
            CCTexture2D texture = CCTextureCache.sharedTextureCache().addImage(fileName);
            if (fillMesh_ != null) {
                fillMesh_.removeFromParentAndCleanup(true);
            }
            fillMesh_ = (Mesh)(new Mesh().initWithTexture(texture));

            ccTexParams p = new ccTexParams();
            p.minFilter = 162;
            p.magFilter = 162;
            p.wrapS = 153;
            p.wrapT = 153;
            fillMesh_.Texture.setTexParameters(ref p);

            fillMesh_.setColor(@global.ccc4FFromccc3B(color_));
            addChild(fillMesh_, -1);
            fillMesh_.clear();
            fillMeshCount = fillMesh_.reserveVertexes(vertexes_.count());
        } else {
            fillMesh_?.removeFromParentAndCleanup(true);
            fillMesh_ = null;
        }

        if (textureEdge_ != null) {
            string fileName = textureEdge_;
            fileName = Device.getFullFilePath(fileName);
            if (fileName == null) {
                fileName = "notexture.png";
            }
            CCTexture2D texture = CCTextureCache.sharedTextureCache().addImage(fileName);
            if (edgeMesh_ != null) {
                edgeMesh_.removeFromParentAndCleanup(true);
            }
            edgeMesh_ = (Mesh)new Mesh().initWithTexture(texture);
            edgeMesh_.setBlendingEnabled(true);

            ccTexParams p = new ccTexParams();
            p.minFilter = 162;
            p.magFilter = 162;
            p.wrapS = 153;
            p.wrapT = 153;
            edgeMesh_.Texture.setTexParameters(ref p);

            edgeMesh_.setColor(@global.ccc4FFromccc3B(color_));
            addChild(edgeMesh_, -1);
            edgeMesh_.clear();
            edgeMeshCount = edgeMesh_.reserveVertexes(vertexes_.count() * 2 + 2);
        } else {
            edgeMesh_?.removeFromParentAndCleanup(true);
            edgeMesh_ = null;
        }

        int index = 0;
        Vertex before = null;
        Vertex after = null;
        after = (Vertex)vertexes_.lastObject();
        if (vertexes_ != null) {
            foreach (Vertex vert in vertexes_) {
                b2Vec2 v = vert.b2Pos();
                points.push_back(new Vector2d(v.X, v.Y, index));
                if (v.X < b.origin.x) {
                    b.origin.x = v.X;
                }
                if (v.X > b.end.x) {
                    b.end.x = v.X;
                }
                if (v.Y < b.end.y) {
                    b.end.y = v.Y;
                }
                if (v.Y > b.origin.y) {
                    b.origin.y = v.Y;
                }

                boundary_ = b;

                if (fillMesh_ != null) {
                    fillMesh_.getVertex(out vertex, (short)index);
                    vertex.Position.X = v.X * 10;
                    vertex.Position.Y = v.Y * 10;

                    vertex.Color = invalid_ ? new Microsoft.Xna.Framework.Color(0xFF, 0, 0, 0xFF) : new Microsoft.Xna.Framework.Color(color_.r, color_.g, color_.b, 0xFF);

                    float coordW = fillMesh_.Texture.PixelsWide / fillTile_;
                    float coordH = fillMesh_.Texture.PixelsHigh / fillTile_;

                    b2Vec2 tex = new b2Vec2(vertex.Position.X / coordW, vertex.Position.Y / -coordH);
                    tex = Box2DUtils.rotateVector(tex, global.CC_DEGREES_TO_RADIANS(textureRot_));
                    vertex.TextureCoordinate.X = tex.X;
                    vertex.TextureCoordinate.Y = tex.Y;

                    fillMesh_.setVertex(vertex, (short)index);
                }

                if (edgeMesh_ != null && before != null) {
                    calculateEdgeVertex(v, after.b2Pos(), before.b2Pos(), index - 1);
                }

                before = after;
                after = vert;

                index++;
            }
        }

        if (index > 0 && edgeMesh_ != null) {
            b2Vec2 x = (vertexes_.objectAtIndex(0) as Vertex).b2Pos();
            b2Vec2 xn = (vertexes_.objectAtIndex(1) as Vertex).b2Pos();
            calculateEdgeVertex(x, after.b2Pos(), before.b2Pos(), index - 1);
            calculateEdgeVertex(xn, x, after.b2Pos(), index);
        }

        // Set boundary
        boundaryCenter_.X = (b.origin.x + b.end.x) / 2;
        boundaryCenter_.Y = (b.origin.y + b.end.y) / 2;
        boundaryCenterDistance_ = 0;
        if (vertexes_ != null) {
            foreach (Vertex vert in vertexes_) {
                b2Vec2 v = vert.b2Pos();
                float distance = (boundaryCenter_ - v).Length();
                if (distance > boundaryCenterDistance_) {
                    boundaryCenterDistance_ = distance;
                }
            }
        }

        // Nos aseguramos de que la lista esté vacía
        triangleList.clear();

        Triangulate.Process(ref points, ref triangleList);

        // Indices for EDGE
        int sum2 = vertexes_.count();

        if (fillMesh_ != null) {
            int pT = triangleList.size() / 3;
            Vector2d p1, p2, p3;
            short q1, q2, q3;
            // Creamos los triangulos en grupos de 3 puntos, para saber los puntos a los cuales deben unirse en el POINTS
            for (int k = 0; k < pT; k++) {
                p1 = triangleList[k * 3];
                p2 = triangleList[k * 3 + 1];
                p3 = triangleList[k * 3 + 2];
                q1 = (short)p1.GetUserData();
                q2 = (short)p2.GetUserData();
                q3 = (short)p3.GetUserData();
                fillMesh_.pushTriangle((short)(fillMeshCount + q1), (short)(fillMeshCount + q2), (short)(fillMeshCount + q3));
            }
        }

        if (edgeMesh_ != null) {
            for (int k = 0; k < sum2 * 2; k++) {
                short bef = (short)k;
                short cur = (short)(k + 1);
                short nex = (short)(k + 2);
                edgeMesh_.pushTriangle((short)(edgeMeshCount + bef), (short)(edgeMeshCount + cur), (short)(edgeMeshCount + nex));
            }
        }
    }
    #endregion triangulate

    public void addJointAnchor(JointAnchor jointAnchor) {
        if (jointAnchors_ == null) {
            jointAnchors_ = (new NSMutableArray()).init();
        }

        jointAnchors_.addObject(jointAnchor);
    }

    public void removeJointAnchor(JointAnchor jointAnchor) {
        if (jointAnchors_ == null) {
            return;
        }
        jointAnchors_.removeObject(jointAnchor);
    }

    public bool hasJointAnchors() {
        return (jointAnchors_ != null && jointAnchors_.count() > 0);
    }

    public override void refreshEntity() {
        if (static_ || (int)global.MANAGER.simulation() != 0) {
            unloadEntity();
            loadEntity();
        }
        base.refreshEntity();
    }

	public override void unloadEntity()
	{
		if( body_ != null)
		{
			world_.DestroyBody( body_ );
			body_ = null;

            if (jointAnchors_ != null) {
                foreach (JointAnchor ja in jointAnchors_) {
                    ja.setJointRemoved();
                }
            }
		}

		base.unloadEntity();
	}

	public void fadeOutAndUnload()
	{
		if(fillMesh_!=null) {
			fillMesh_.setBlendingEnabled(true);
		}
		fadingOutAndUnloading_=true;
	}

	public override bool deleteFromWorld(bool forced )
	{
		NSMutableSet jointSet = (NSMutableSet)(new NSMutableSet()).init();

		if( jointAnchors_!= null)
		{
            foreach (JointAnchor ja in jointAnchors_) {
                jointSet.addObject(ja.joint());
            }
        }
		if (jointSet != null) {
            foreach (System.Object value in jointSet) {
                global.MANAGER.entityManager().removeEntity((Entity)value);
            }
        }

        if (ctrlVertexes_ != null) {
            foreach (System.Object v in ctrlVertexes_) {
                global.MANAGER.entityManager().removeEntity((Entity)v);
            }
        }
        if (vertexes_ != null) {
            foreach (System.Object v in vertexes_) {
                global.MANAGER.entityManager().removeEntity((Entity)v);
            }
        }

        ctrlVertexes_.removeAllObjects();
        vertexes_.removeAllObjects();

        fillMesh_ = null;
        edgeMesh_ = null;

        if (body_!=null) {
            world_.DestroyBody( body_ );
        }
        loaded_=false;
        return base.deleteFromWorld( forced );
	}

	public override void reset(){
		fadingOutAndUnloading_ = false;
        foreach (MountableObject ms in MountedSprites) {
            ms.setOpacity(1f);
        }
	}

    public override void PreSolve(b2Contact contact, b2Fixture fixtureA, b2Fixture fixtureB, b2Manifold oldManifold) {
        Entity fixB = (Entity)fixtureB.GetUserData();
        if (fixB.tag() == 7) {
            fixtureB.SetFriction(0.005f);
        }

        if (groupEntity_ != null) {
            PhysicsEntity ge = groupEntity_;
            ge.PreSolve(contact, fixtureA, fixtureB, oldManifold);
        }
    }

    public override void addContact(b2Contact contact, b2Fixture fixtureA, b2Fixture fixtureB) {
        if (groupEntity_ != null) {
            PhysicsEntity ge = groupEntity_;
            ge.addContact(contact, fixtureA, fixtureB);
        }
    }

    public override void removeContact(b2Contact contact, b2Fixture fixtureA, b2Fixture fixtureB) {
        if (groupEntity_ != null) {
            PhysicsEntity ge = groupEntity_;
            ge.removeContact(contact, fixtureA, fixtureB);
        }
    }

    public override void PostSolve(b2Contact contact, b2ContactImpulse impulse) {
        if (groupEntity_ != null) {
            PhysicsEntity ge = groupEntity_;
            ge.PostSolve(contact, impulse);
        }
    }

    public override void prepareFlip() {
    }

    public override void flip(CGPoint center, CGPoint axis) {
        // Flip shapes
        b2Fixture fixture = body_.GetFixtureList();

        b2Vec2 pos = body_.GetPosition();

        if (shapeType_ == 0) {
            b2PolygonShape shape;
            while (fixture != null) {
                shape = (b2PolygonShape)fixture.GetShape();

                int count = shape.m_vertexCount;
                var vertices = new b2Vec2[8];

                for (int i = 0; i < count; i++) {
                    vertices[count - i - 1] = new b2Vec2(-shape.m_vertices[i].X, shape.m_vertices[i].Y);
                }

                fixture = fixture.GetNext();
                shape.Set(vertices, count);
            }
            body_.ResetMassData();
        }

        b2Vec2 nextPos = Box2DUtils.mirrorPoint(pos, Entity.ccpTob2Vector(axis), Entity.ccpTob2Vector(center));
        float angle = body_.GetAngle();
        float normalAngle = Box2DUtils.getAngleFromVector(Entity.ccpTob2Vector(axis)) + global.M_PI_2;
        float angleDif = angle - normalAngle;
        float newAngle = angle - angleDif * 2f;
        body_.SetTransform(nextPos, newAngle);
    }

    public override System.Object copyWithZone(NSZone zone) {
        return this;
    }

    public override void setName(string name) {
        if (groupEntity_ != null) {
            groupEntity_.updateObjectName(name_, name, this);
        }
        name_ = name;
    }

    public override void setPosition(CGPoint p) {
        position_p = p;
        updateMountShift();
    }

    public void transformPoints(CGPoint position, float rotation) {
    }

    public void setStatic(bool value) {
        static_ = value;

        if (body_ == null) {
            return;
        }

        refreshEntity();
    }

    public void setFixedRotation(bool value) {
        fixedRotation_ = value;

        if (body_ == null) {
            return;
        }
        if (fixedRotation_) { body_.SetAngularVelocity(0f); }
        body_.SetFixedRotation(value);
    }

    public void setSensor(bool value) {
        sensor_ = value;
        if (body_ == null) {
            return;
        }

        b2Fixture f = body_.GetFixtureList();
        while (f != null) {
            f.SetSensor(sensor_);
            f = f.GetNext();
        }
    }

    public void setBullet(bool value) {
        bullet_ = value;

        if (body_ == null) {
            return;
        }
        body_.SetBullet(value);
    }

    public void setAllowSleep(bool allowSleep) {
        allowSleep_ = allowSleep;
        if (body_ == null) {
            return;
        }
        body_.SetSleepingAllowed(allowSleep);
    }

    public void setDensity(float density) {
        density_ = density;
        if (body_ == null) {
            return;
        }

        b2Fixture f = body_.GetFixtureList();
        while (f != null) {
            f.SetDensity(density);
            f = f.GetNext();
        }

        body_.ResetMassData();
    }

    public void setFriction(float friction) {
        friction_ = friction;
        if (body_ == null) {
            return;
        }

        b2Fixture f = body_.GetFixtureList();
        while (f != null) {
            f.SetFriction(friction);
            f = f.GetNext();
        }
    }

    public void setRestitution(float restitution) {
        restitution_ = restitution;
        if (body_ == null) {
            return;
        }

        b2Fixture f = body_.GetFixtureList();
        while (f != null) {
            f.SetRestitution(restitution);
            f = f.GetNext();
        }
    }

    public void setGroupIndex(float gIndex) {
        groupIndex_ = gIndex;

        if (body_ == null) {
            return;
        }

        b2Fixture f = body_.GetFixtureList();
        while (f != null) {
            b2Filter filter = f.GetFilterData();
            filter.groupIndex = (short)groupIndex_;
            f.SetFilterData(filter);

            f = f.GetNext();
        }
    }

    public void setCategoryBits(string category) {
        uint value = 0;
        NSScanner scan = NSScanner.scannerWithString(category);
        scan.scanHexInt(ref value);
        categoryBits_ = (ushort)value;

        if (body_ == null) {
            return;
        }

        b2Fixture f = body_.GetFixtureList();
        while (f != null) {
            b2Filter filter = f.GetFilterData();
            filter.categoryBits = categoryBits_;
            f.SetFilterData(filter);
            f = f.GetNext();
        }
    }

    public void setMaskBits(string mask) {
        uint value = 0;
        NSScanner scan = NSScanner.scannerWithString(mask);
        scan.scanHexInt(ref value);
        maskBits_ = (ushort)value;

        if (body_ == null) {
            return;
        }

        b2Fixture f = body_.GetFixtureList();
        while (f != null) {
            b2Filter filter = f.GetFilterData();
            filter.maskBits = maskBits_;
            f.SetFilterData(filter);

            f = f.GetNext();
        }
    }

    public string categoryBits() {
        string bits = NSString.stringWithFormat("%.4hx", (int)categoryBits_);
        return NSString.uppercaseString(bits);
    }

    public string maskBits() {
        string bits = NSString.stringWithFormat("%.4hx", (int)maskBits_);
        return NSString.uppercaseString(bits);
    }

    public ushort CategoryBitsInt {
        get {
            return categoryBitsInt();
        }
    }

    public ushort MaskBitsInt {
        get {
            return maskBitsInt();
        }
    }

    public ushort categoryBitsInt() {
        return categoryBits_;
    }

    public ushort maskBitsInt() {
        return maskBits_;
    }

    public void setRadius(float radius) {
        radius_ = radius;

        if (global.MANAGER.simulation() == SimulationState.SIMULATION_STOP && body_ != null) {
            refreshEntity();
        }
    }

    public int shapeType() {
        return shapeType_;
    }

    public void setShapeType(int shape) {
        shapeType_ = shape;
    }

    public void setTextureFill(string textureFill) {
        textureFill_ = NSString.lastPathComponent(textureFill);
        if (NSString.isEqualToString(textureFill_, "")) {
            textureFill_ = null;
        }
        triangulate();
    }

    public void setTextureEdge(string textureEdge) {
        textureEdge_ = NSString.lastPathComponent(textureEdge);
        if (NSString.isEqualToString(textureEdge_, "")) {
            textureEdge_ = null;
        }
        triangulate();
    }

    public void createNormalSplineSegmentV1(Vertex v1, Vertex v2, Vertex v3, Vertex v4) {
        float o = 0;
        float dx, dy;
        int s = v2.segments();
        float st = 1f / s;
        do {
            dx = SplineUtils.CatmullRomP1(((CCNode)v1).Position.x, ((CCNode)v2).Position.x, ((CCNode)v3).Position.x, ((CCNode)v4).Position.x, o);
            dy = SplineUtils.CatmullRomP1(((CCNode)v1).Position.y, ((CCNode)v2).Position.y, ((CCNode)v3).Position.y, ((CCNode)v4).Position.y, o);
            Vertex vsp = (Vertex)Vertex.VertexAt(new CGPoint(dx, dy));
            vsp.SplinePoint = true;
            vertexes_.addObject(vsp);
            vsp.CtrlPoint = v2;
            o = o + st;
        } while (o < 1f);
    }

    public void refreshSpline() {
        if (!spline_) {
            return;
        }

        vertexes_.removeAllObjects();

        int count = ctrlVertexes_.count();
        if (count < 4) {
            return;
        }

        Vertex prev1 = null;
        Vertex prev2 = null;
        Vertex cur1 = null;
        Vertex cur2;
        Vertex next1 = null;
        Vertex next2 = null;
        int i = 0;

        cur2 = (Vertex)ctrlVertexes_.lastObject();
        if (ctrlVertexes_ != null) {
            foreach (Vertex current in ctrlVertexes_) {
                prev1 = prev2;
                prev2 = cur1;
                cur1 = cur2;
                cur2 = current;
                if (prev1 != null) {
                    createNormalSplineSegmentV1(prev1, prev2, cur1, cur2);
                }
                else if (i == 0) {
                    next1 = current;
                }
                else if (i == 1) {
                    next2 = current;
                }
                i++;
            }
        }

        createNormalSplineSegmentV1(prev2, cur1, cur2, next1);
        createNormalSplineSegmentV1(cur1, cur2, next1, next2);
    }

    public void setSpline(bool spline) {
        spline_ = spline;
        if (spline_) {
            vertexes_ = (new NSMutableArray()).init();
        } else {
            vertexes_ = ctrlVertexes_;
        }
    }

    public void setSegments(int segments) {
        segments_ = segments;
        if (ctrlVertexes_ != null) {
            foreach (Vertex vert in ctrlVertexes_) {
                vert.Segments = segments_;
            }
        }
    }

    public void setColor(ccColor3B color) {
        color_ = color;
        triangulate();
    }

    public void setSprite1(Sprite sprite1) {
        sprite1_ = null;
        if (sprite1 != null) {
            sprite1.setMountingObject(this);
            mountedSprites_.addObject(sprite1);
            updateMountShift();
        }
    }

    public void setMountedSprites(NSMutableArray mountedSprites) {
        mountedSprites_ = mountedSprites;

        foreach (MountableObject sprite in MountedSprites) {
            sprite.setMountingObject(this);
        }
        updateMountShift();
    }

    public override CGSquare boundary() {
        if (static_ || body_ == null) {
            return boundary_;
        } else {
            b2Vec2 center = transformPoint(boundaryCenter_);
            CGSquare b = global.CGSquareMake(new CGPoint(center.X - boundaryCenterDistance_, center.Y + boundaryCenterDistance_), new CGPoint(center.X + boundaryCenterDistance_, center.Y - boundaryCenterDistance_));
            return b;
        }
    }

    public static ccColor4F ccc4FFromccc4B(ccColor4B c) {
        return global.ccc4FFromccc4B(c);
    }
    #endregion
}
