/*
 * Holds the state of a physics entity: a physics area, a particle system, a sprite, the objects on
 * it, contact points, two push strengths, a sleep/awake timer, a crater flag and a sound instance.
 * No behaviour is defined here.
 */
using FarseerPhysics.Common;
using FarseerPhysics.Factories;
using FarseerPhysics.Controllers;
using cocos2d;

public class Geyser : PhysicsEntity
{
    /// <summary>
    /// A float sentinel of -1, returned by a getter on each access.
    /// </summary>
    public static float ARRAY_NOT_FOUND { get { return -1.0f; } }
    protected PhysicsObject geyserArea_;
    protected CCParticleSystemQuad geyserPSystem_;
    protected Sprite geyserSprite_;
    protected NSMutableArray objectsOnGeyser_;

    std.vector<b2Vec2> contactPoints_;

    protected float power_; //to be applied to the player character
    protected float objPower_; //to be applied to objects

    /// <summary>
    /// The periodic flag, the sleep and awake durations, the sleeping state and the time remaining
    /// together hold the on/off cycle state.
    /// </summary>
    protected bool isPeriodic_;
    protected float sleepTime_;
    protected float awakeTime_;
    protected bool isSleeping_;
    protected float timeRemaining_;
    protected bool showCrater_;

    FMOD.Studio.EventInstance soundInstance_;
}
