/// <summary>
/// Named constants shared by game, menu, multiplayer and editor-file code, most numbered from zero
/// in declaration order. Several enums add aliases equal to another member. GameSubTag restarts at
/// zero for each group, so its values are unique only within a group. The static classes and enums
/// at the end map other tag names onto GameTag values so that they compare equal to those tags.
/// </summary>
public enum ApplyForce
{
	FORCE_NONE,
	FORCE_LEFT,
	FORCE_RIGHT,
}

public enum AsyncState
{
	ASTATE_SENDING,
	ASTATE_SEND_PENDING,
	ASTATE_DOWNLOADING,
	ASTATE_DOWNLOAD_PENDING,
	ASTATE_PLAYING,
	ASTATE_READY,
}

public enum BikeId
{
	/// <summary>
	/// Values are not contiguous, because 1 and 10 are unused. BIKE_DYNAMITE is therefore 9,
	/// BIKE_GAS 11 and BIKE_MX5 17, so a loop over 0 to 17 meets unnamed ids.
	/// </summary>
	BIKE_NONE = -1,
	BIKE_MAIN = 0,
	BIKE_PIZZA = 2,
	BIKE_POCKET,
	BIKE_MONOCYCLE,
	BIKE_APOCALYPTIC,
	BIKE_XTREME,
	BIKE_HARLEY,
	BIKE_MERCENARY,
	BIKE_DYNAMITE,
	BIKE_GAS = 11,
	BIKE_NEON,
	BIKE_MX1,
	BIKE_MX2,
	BIKE_MX3,
	BIKE_MX4,
	BIKE_MX5,
}

public enum CCBFloat
{
	kCCBFloat0,
	kCCBFloat1,
	kCCBFloatMinus1,
	kCCBFloat05,
	kCCBFloatInteger,
	kCCBFloatFull,
}

public enum CCBKeyframeEasing
{
	kCCBKeyframeEasingInstant,
	kCCBKeyframeEasingLinear,
	kCCBKeyframeEasingCubicIn,
	kCCBKeyframeEasingCubicOut,
	kCCBKeyframeEasingCubicInOut,
	kCCBKeyframeEasingElasticIn,
	kCCBKeyframeEasingElasticOut,
	kCCBKeyframeEasingElasticInOut,
	kCCBKeyframeEasingBounceIn,
	kCCBKeyframeEasingBounceOut,
	kCCBKeyframeEasingBounceInOut,
	kCCBKeyframeEasingBackIn,
	kCCBKeyframeEasingBackOut,
	kCCBKeyframeEasingBackInOut,
}

public enum CCBPlatform
{
	kCCBPlatformAll,
	kCCBPlatformIOS,
	kCCBPlatformMac,
}

public enum CCBPositionType
{
	kCCBPositionTypeRelativeBottomLeft,
	kCCBPositionTypeRelativeTopLeft,
	kCCBPositionTypeRelativeTopRight,
	kCCBPositionTypeRelativeBottomRight,
	kCCBPositionTypePercent,
	kCCBPositionTypeMultiplyResolution,
}

public enum CCBPropType
{
	kCCBPropTypePosition,
	kCCBPropTypeSize,
	kCCBPropTypePoint,
	kCCBPropTypePointLock,
	kCCBPropTypeScaleLock,
	kCCBPropTypeDegrees,
	kCCBPropTypeInteger,
	kCCBPropTypeFloat,
	kCCBPropTypeFloatVar,
	kCCBPropTypeCheck,
	kCCBPropTypeSpriteFrame,
	kCCBPropTypeTexture,
	kCCBPropTypeByte,
	kCCBPropTypeColor3,
	kCCBPropTypeColor4FVar,
	kCCBPropTypeFlip,
	kCCBPropTypeBlendmode,
	kCCBPropTypeFntFile,
	kCCBPropTypeText,
	kCCBPropTypeFontTTF,
	kCCBPropTypeIntegerLabeled,
	kCCBPropTypeBlock,
	kCCBPropTypeAnimation,
	kCCBPropTypeCCBFile,
	kCCBPropTypeString,
	kCCBPropTypeBlockCCControl,
	kCCBPropTypeFloatScale,
}

public enum CCBScaleType
{
	kCCBScaleTypeAbsolute,
	kCCBScaleTypeMultiplyResolution,
}

public enum CCBSizeType
{
	kCCBSizeTypeAbsolute,
	kCCBSizeTypePercent,
	kCCBSizeTypeRelativeContainer,
	kCCBSizeTypeHorizontalPercent,
	kCCBSizeTypeVerticalPercent,
	kCCBSizeTypeMultiplyResolution,
}

public enum CCBTargetType
{
	kCCBTargetTypeNone,
	kCCBTargetTypeDocumentRoot,
	kCCBTargetTypeOwner,
}

public enum CameraType
{
	CAMERA_GAME,
	CAMERA_SMART,
	CAMERA_CLASSIC,
}

public enum ContactType
{
	CONTACT_ADD,
	CONTACT_PERSIST,
	CONTACT_REMOVE,
}

public enum ErrorState
{
	ERROR_NO_ERROR,
	ERROR_SERVER_COMMUNICATION,
	ERROR_NOT_FOUND,
	ERROR_FACEBOOK_DIALOGCANCELED,
	ERROR_FACEBOOK_COMMUNICATION,
	ERROR_GOOGLEPLUS_COMMUNICATION,
}

public enum FluidType
{
	FLUID_WATER,
	FLUID_LAVA,
	FLUID_ACID,
}

public enum GameMode
{
	MODE_SP,
	MODE_MP_GHOST,
	MODE_MP_TOURNAMENT,
	/// <summary>
	/// Both aliases equal MODE_SP (0), so a switch cannot list them as cases alongside it; C#
	/// rejects duplicate case values.
	/// </summary>
	GM_SINGLEPLAYER = MODE_SP,
	GAMEMODE_SINGLE = MODE_SP,
}

public enum GameState
{
	GAMESTATE_RUNNING,
	GAMESTATE_LOST,
	GAMESTATE_WIN,
	/// <summary>
	/// Alias of GAMESTATE_RUNNING, value 0, so the two names cannot be told apart at run time.
	/// </summary>
	GAMESTATE_PLAYING = GAMESTATE_RUNNING,
}

public enum GameSubTag
{
	/// <summary>
	/// Each group restarts at 0, so SUBTAG_WHEELBACK and SUBTAG_METAL are both 3, and SUBTAG_TORSO,
	/// SUBTAG_WOOD and SUBTAG_BADCLOCK are all 1. A value names a subtag only together with its
	/// group, and ToString may return any of the equal names.
	/// </summary>
	SUBTAG_HEAD = 0,
	SUBTAG_TORSO,
	SUBTAG_QUADRO,
	SUBTAG_WHEELBACK,
	SUBTAG_WHEELFRONT,

	SUBTAG_WOOD_DYNAMIC = 0,

	SUBTAG_GROUND = 0,
	SUBTAG_WOOD,
	SUBTAG_ROCK,
	SUBTAG_METAL,
	SUBTAG_ROCK_DYNAMIC,
	SUBTAG_BRIDGEBLOCK,

	SUBTAG_GOODCLOCK = 0,
	SUBTAG_BADCLOCK,
	SUBTAG_GEYSER,
}

public enum GameTag
{
	/// <summary>
	/// Starting at -1 shifts the rest, so TAG_COLLIDERNOKILL is 0, TAG_COLLIDER 1, TAG_WATER 2,
	/// TAG_TRIGGER 3 and TAG_SPRITE 6.
	/// </summary>
	TAG_CHARACTER = -1,
	TAG_COLLIDERNOKILL,
	TAG_COLLIDER,
	TAG_WATER,
	TAG_TRIGGER,
	TAG_CAMERA,
	TAG_JOINTS,
	TAG_SPRITE,
}

public enum LoginState
{
	LS_LOGGEDOUT,
	LS_LOGGEDIN_GUEST,
	LS_LOGGEDIN_FB,
	LS_LOGGEDIN_GP,
}

public enum MPState
{
	MPSTATE_WAITING,
	MPSTATE_LOST,
	MPSTATE_WON,
	/// <summary>
	/// Alias equal to MPSTATE_WAITING (0).
	/// </summary>
	MPSTATE_READY = MPSTATE_WAITING,
}

public enum MPTurn
{
	MPTURN_MYTURN,
	MPTURN_WAITING,
}

public enum MenuType
{
	MENU_MAIN,
	MENU_PACK,
	MENU_LEVEL,
}

public enum NotificationType
{
	NTYPE_GAMENOTIFICATION,
	NTYPE_ACHIEVEMENT,
}

public enum OperationType
{
	OPERATION_SCENE,
	OPERATION_PREFAB,
	OPERATION_EXPORT,
	OPERATION_PARALLAX,
}

public enum PackID
{
	PACK_TRIALS,
	PACK_APOCALYPSE,
	PACK_NEONCITY,
	PACK_UNKNOWN,
}

public enum RecordState
{
	RECORD_FRAMES,
	RECORD_RELATIVE,
	RECORD_NO,
}

public enum ScrollerType
{
	SCROLLER_CHALLENGES,
	SCROLLER_NEWGAME,
	SCROLLER_SELECTFRIEND,
	/// <summary>
	/// Alias equal to SCROLLER_CHALLENGES (0).
	/// </summary>
	SCROLLER_CHALLENGE = SCROLLER_CHALLENGES,
}

public enum ShapeType
{
	SHAPE_POLYGON,
	SHAPE_CIRCLE,
}

public enum SimulationState
{
	SIMULATION_PLAY,
	SIMULATION_PAUSE,
	SIMULATION_STOP,
	SIMULATION_REPLAY,
}

public enum SpriteGhostState
{
	GHOST_RECORDING,
	GHOST_PLAYING,
	GHOST_RECORDING_AND_PLAYING,
}

public enum TriggerAction
{
	ACTION_NOACTION,
	ACTION_DISABLE,
	ACTION_ENABLE,
	ACTION_SENDEVENT,
	ACTION_CAMERA,
	ACTION_SHAKE,
	ACTION_BOUNDARY,
	ACTION_MOTOR,
	ACTION_SLOWMOTION,
	ACTION_WATER,
	ACTION_SOUND,
	ACTION_GENERIC,
}

public enum TriggerShape
{
	TSHAPE_CIRCLE,
	TSHAPE_BOX,
}

public enum TriggerSoundType
{
	TSOUNDTYPE_DISTANCE,
	TSOUNDTYPE_PLAY,
	TSOUNDTYPE_STOP,
}

public enum eDeviceID
{
	DEVICE_MAC,
	DEVICE_IPAD,
	DEVICE_IPHONERETINA,
	DEVICE_IPHONERETINA4,
	DEVICE_IPHONE,
	DEVICE_IPADRETINA,
	DEVICE_IPHONERETINA5,
}

public enum eFileType
{
	TYPE_SPRITESHEET,
	TYPE_PREFAB,
	TYPE_SCENE,
	TYPE_UNKNOWN,
}

public enum positions
{
	pCentre,
	pTop,
	pLeft,
	pRight,
	pBottom,
	pTopRight,
	pTopLeft,
	pBottomRight,
	pBottomLeft,
}

// Tag names the bikes and items use for the game's entity tags (GameTag; 7 is ice, a deadly ground)
public static class Tags { public const int TAG_GROUND = (int)GameTag.TAG_COLLIDER, TAG_BREAK = (int)GameTag.TAG_COLLIDERNOKILL, TAG_FOURWHEEL = 7; }
/// <summary>
/// PHYSICS_STATIC is 0, PHYSICS_GROUND 1 and PHYSICS_WATER 2, the GameTag collider and water
/// values. PHYSICS_ICE is the same 7 as TAG_FOURWHEEL and SWAMP.
/// </summary>
public static class PhysicsType { public const int PHYSICS_STATIC = (int)GameTag.TAG_COLLIDERNOKILL, PHYSICS_GROUND = (int)GameTag.TAG_COLLIDER, PHYSICS_WATER = (int)GameTag.TAG_WATER, PHYSICS_ICE = 7; }
/// <summary>
/// GROUND_TEST, GROUND and WATER equal TAG_COLLIDERNOKILL (0), TAG_COLLIDER (1) and TAG_WATER (2),
/// so casts to and from GameTag keep these meanings.
/// </summary>
public enum EntityTags { GROUND_TEST = (int)GameTag.TAG_COLLIDERNOKILL, GROUND = (int)GameTag.TAG_COLLIDER, WATER = (int)GameTag.TAG_WATER, SWAMP = 7 }
/// <summary>
/// levelEndTriggerEntity and collisionTriggerEntity both equal TAG_TRIGGER (3), so they cannot be
/// told apart by value; playerPartEntity is -1 and barrelEntity 8.
/// </summary>
public enum BodyUserData { playerPartEntity = (int)GameTag.TAG_CHARACTER, levelEndTriggerEntity = (int)GameTag.TAG_TRIGGER, collisionTriggerEntity = (int)GameTag.TAG_TRIGGER, barrelEntity = 8 }
/// <summary>
/// backWheel is 3 and frontWheel is 4, the SUBTAG_WHEELBACK and SUBTAG_WHEELFRONT values.
/// </summary>
public enum PlayerPartEntities { backWheel = (int)GameSubTag.SUBTAG_WHEELBACK, frontWheel = (int)GameSubTag.SUBTAG_WHEELFRONT }
