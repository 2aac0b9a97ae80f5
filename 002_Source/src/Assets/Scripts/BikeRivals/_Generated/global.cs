/*
 * Gathers the game's shared constants and C-style helpers into one static class: string keys for
 * challenges, saved game data, level and pack info and events; layout sizes; physics defaults;
 * FMOD bank names and sound paths; and equivalents of common macros for math, logging, random
 * numbers, colour conversion and binary file reading. Every property getter builds a new value or
 * calls a shared accessor on each access, so nothing is cached here. The TRACE symbol defined on
 * this line applies to this file only. Because [Conditional] is decided where a method is called,
 * the CCLOG calls made inside this class are kept, while callers in other files drop them unless
 * those files define TRACE too. The file helpers are meant to be used as fopen, then any number of
 * fread calls, then fclose, all on the same BinaryReader.
 */
#define TRACE

using System.IO;
using System.Diagnostics;
using FMOD.Studio;

public static class global {
    /// <summary>
    /// Keys under which challenge records store their fields. CHALLENGE_TIME uses the same "time"
    /// string as LEVELINFO_TIME.
    /// </summary>
    public const string CHALLENGE_ID = "id";
    public const string CHALLENGE_PUID = "puid";
    public const string CHALLENGE_PUIDA = "puidA";
    public const string CHALLENGE_PUIDB = "puidB";
    public const string CHALLENGE_NAME = "name";
    public const string CHALLENGE_TIME = "time";
    public const string CHALLENGE_PREVTIME = "prevTime";
    public const string CHALLENGE_LEVEL = "level";
    public const string CHALLENGE_PACK = "pack";
    public const string CHALLENGE_ROUND = "round";
    public const string CHALLENGE_STATE = "state";
    public const string CHALLENGE_TURN = "turn";
    public const string CHALLENGE_DATE = "date";
    public const string CHALLENGE_ASYNCSTATE = "astate";
    public const string CHALLENGE_BIKEID = "bid";
    public const string CHALLENGE_EXPIRED = "expired";
    public const string CHALLENGE_GAVEUP = "gaveUp";
    public const string CHALLENGE_POKED = "poked";
    public const float CHALLENGE_HEIGHT = 85f;
    public const float CHALLENGE_SPACING = 20f;
    public const float CHALLENGE_WIDTH_PERC = 0.75f;
    public const int DAYS_TO_EXPIRE = 4;
    public const int ALERT_HOURS_BEFORE = 24;
    public const float SPACE_BETWEEN_CONTENT = 15f;
    public const float LINE_DISTANCE = 40f;
    public const float CELL_HEIGHT = 70f;
    public const float CELL_SPACING = 10f;
    public const float CELL_WIDTH_PERC = 0.75f;
    public const float IMAGE_NAME_GAP = 10f;
    /// <summary>
    /// Both templates use printf-style slots, not .NET string.Format slots. The first has one %@
    /// slot followed by two %d slots, and the second has one %@ slot and one %d slot. They need a
    /// formatter that understands these slots, such as NSString.stringWithFormat.
    /// </summary>
    public const string FRIENDPHOTO_URL = "https://graph.facebook.com/%@/picture?width=%d&height=%d";
    public const string GOOGLEPLUS_FRIENDPHOTO_URL = "%@?sz=%d";
    public const int PHOTO_SIZE = 100;
    public const float BAR_SPACE = 2f;
    public const int NUM_FRIENDS_TO_SHOW_ON_MAP = 25;
    public const int MAX_FRIENDS_PER_NODE = 2;
    public const float CAP_LEFT_LIMIT = 25f;
    public const float PHOTO_NAME_MARGIN = 5f;
    public const float NEW_GAME_BUTTON_HEIGHT = 60f;
    public const float NEW_OPPONENT_BUTTON_HEIGHT = 80f;
    public const float CHALLENGE_PLAYER_BUTTON_HEIGHT = 80f;
    public const float SCROLL_SPEED = 100f;
    public const float LIMIT_OFFSET = 80f;
    public const int FRIEND_Z = 200;
    public const float LEVEL_DOT_HEIGHT_OFFSET = 35f;
    public const int DEFAULT_SPLINE_DETAIL = 3;
    public const int MAX_HISTORY_STEPS = 4000;
    /// <summary>
    /// Holds the same value as LEVELS_PER_PACK below.
    /// </summary>
    public const int NUM_LEVELS_PER_PACK = 30;
    public const string GC_GRAVITY = "gy";
    public const string GC_VITER = "viter";
    public const string GC_PITER = "piter";
    public const string GC_TIMESTEP = "ts";
    public const string GC_PARALLAX = "laxpath";
    public const string GC_GAMECLASS = "cgame";
    public const string GC_MUSIC_ENABLED = "music";
    public const string GC_RESOURCES = "GameResources";
    public const string CONFIG_FILE = "EditorConfig.plist";
    public const string CATEGORY_ITEM = "categories";
    public const string GAMECONFIG_ITEM = "gameconfig";
    public const int PTM_RATIO = 10;
    public const string MAINFONT_NAME = "edo sz.ttf";
    public const string DEV_PATH = "http://dev.example/MotoX/Pack";
    public const string DEV_PATH_BASIC = "http://dev.example/MotoX/SimpleMaps/Pack";
    public const string REVIEW_NO_MORE = "REVIEW_NO_MORE";
    public const int REVIEW_AFTER_X_LEVELS = 10;
    public const string TIMES_DISPLAYED_STR = "dispv";
    public const int TIMES_DISPLAYED_PER_VERSION = 3;
    public const string FINISHED_LEVEL_REVIEW_COUNTER = "FINISH_REVIEW_COUNTER";
    public const string POPUP_RESUME_EVENT = "PopupResume";
    public const string EVENT_FB_LOGGEDIN = "FB_LOGGED_IN";
    public const string EVENT_TOTAL_STARS = "INC_TOTAL_STARS";
    public const string EVENT_PACK1_STARS = "PACK1_STARS";
    public const string EVENT_PACK2_STARS = "PACK2_STARS";
    public const string EVENT_PACK3_STARS = "PACK3_STARS";
    public const string EVENT_FRONT_FLIP = "DID_FRONT_FLIP";
    public const string EVENT_BACK_FLIP = "DID_BACK_FLIP";
    public const string EVENT_MPWINS_UPDATE = "UpdateMPWins";
    public const string EVENT_PLAYED_CONSECUTIVE_DAY = "consecutive_day";
    public const string EVENT_RESET_CONSECUTIVE_COUNTER = "reset_consecutive_day";
    public const string EVENT_VIDEO_WATCHED = "VIDEO_WATCHED";
    public const string LEVELFINISH_EVENT = "levelwin";
    public const float BUBBLE_TIME = 4f;
    public const float CAM_VRAY_DISTANCE = 130f;
    public const int FRAME_SKIP = 10;
    public const float SEAM_FIX_VALUE = 0.99f;
    public const float DEFAULT_TRIGGER_TIME = 2.5f;
    public const float LAVA_BLOW_TIMER = 1.5f;
    public const float BUBBLE_DELAY = 0.1f;
    public const string EXITTOMENU_EVENT = "exitToMenu";
    public const string NEXTLEVEL_EVENT = "nextLevel";
    public const string FADEOUT_EVENT = "fadeOut";
    public const int PARALLAX_LAYER_TAG = 101;
    public const int PARALLAX_SHEET_TAG = 102;
    public const float MAX_ZOOMOUT = 0.4f;
    public const float DEFAULT_GRAVITY = (-60f);
    public const int DEFAULT_VITER = 20;
    public const int DEFAULT_PITER = 10;
    public const string EVENT_RESOLVEWEAKREFS = "resolveWeakRefs";
    public const int NAME_MAX_LEN = 15;
    public const float SWIPE_THRESHOLD = 1.5f;
    public const string BASE_BIKE_NAME = "Moto";
    public const string KILL_EVENT = "kill";
    public const string FRIEND_LIST_RECEIVED = "FRIEND_LIST_RECEIVED";
    public const string LEVEL_DETAIL_HIDDEN = "LEVEL_DETAIL_HIDDEN";
    public const string REQUEST_POPUP_CLOSED = "REQUEST_POPUP_CLOSED";
    public const string GAMEDATA_GASBAR_TOTAL = "gbt";
    public const string GAMEDATA_GASBAR_LEFT = "gbl";
    public const string GAMEDATA_GID = "gid";
    public const string GAMEDATA_FBID = "fbid";
    public const string GAMEDATA_FBNAME = "fbname";
    public const string GAMEDATA_MPWINS = "mpWins";
    public const string GAMEDATA_APNTOKEN = "apnt";
    public const string GAMEDATA_APNTOKENSENT = "apnts";
    public const string GAMEDATA_PACKS = "packs";
    public const string GAMEDATA_CHARGEDATE = "chargeDate";
    public const string GAMEDATA_SOCIAL = "social";
    public const string GAMEDATA_SELECTED_BIKE = "selbike";
    public const string GAMEDATA_LASTOPENEDDATE = "lastOpenedDate";
    public const string GAMEDATA_FILE = "data.plist";
    public const int DEFAULT_GAS_BARS = 7;
    public const float GAS_BAR_CHARGE_TIME = 15f;
    public const string TANK_BAR_UPDATE = "updateTank";
    public const int LEVELS_PER_PACK = 30;
    /// <summary>
    /// LEVELINFO_STARS and PACKINFO_STARS share the string "stars", and LEVELINFO_LOCKED and
    /// PACKINFO_LOCKED share "locked".
    /// </summary>
    public const string LEVELINFO_STARS = "stars";
    public const string LEVELINFO_LOCKED = "locked";
    public const string LEVELINFO_TIME = "time";
    public const string LEVELINFO_SUBMIT = "submitted";
    public const string PACKINFO_STARS = "stars";
    public const string PACKINFO_COMPLETED_LEVELS = "completedLevels";
    public const string PACKINFO_LOCKED = "locked";
    public const string PACKINFO_LEVELS = "levels";
    public const string GOODCLOCK_EVENT = "goodclock";
    public const string BADCLOCK_EVENT = "badclock";
    public const string NITROREFILL_EVENT = "nitro";
    public const string VRAYSTATE_EVENT = "vraystate";
    public const float CLOCK_TIME = 5f;
    public const float FLIP_TIME = 0.2f;
    public const float KEEP_INSIDE_SCREEN_LIMIT = 90f;
    public const float MIN_YSPEED_ADJUST = 70f;
    public const float MAX_YSPEED = 120f;
    public const float Y_ADJUST = 15f;
    public const float GRANULAR_SOUND_DELAY = 0.25f;
    public const float DISABLE_THRESHOLD = 5f;
    public const float MIN_PULSE_QUANTITY = 0f;
    public const float NITRO_FADE_SPEED = 0.2f;
    public const float TOTAL_DURATION = 2.5f;
    public const float EFFECT_DURATION = 1f;
    public const float SPIKE_SOUND_DELAY = 1f;
    /// <summary>
    /// Each group's events are indexed from zero within that group. The four group counts are 1 + 1
    /// + 11 + 3, which adds up to EVENTCOUNT_MOTOCROSSAUDIO = 16.
    /// </summary>
    const int EVENTCOUNT_MOTOCROSSAUDIO = 16;
    const int EVENTGROUP_MOTOCROSSAUDIO_MUSIC = 0;
    const int EVENTGROUPCOUNT_MOTOCROSSAUDIO_MUSIC = 1;
    const int EVENT_MOTOCROSSAUDIO_MUSIC_INGAME = 0;
    const int EVENTPARAMETER_MOTOCROSSAUDIO_MUSIC_INGAME_SURFACE = 0;
    const int EVENTGROUP_MOTOCROSSAUDIO_MENUS = 1;
    const int EVENTGROUPCOUNT_MOTOCROSSAUDIO_MENUS = 1;
    const int EVENT_MOTOCROSSAUDIO_MENUS_PAUSE = 0;
    const int EVENTGROUP_MOTOCROSSAUDIO_GAMEPLAY = 2;
    const int EVENTGROUPCOUNT_MOTOCROSSAUDIO_GAMEPLAY = 11;
    const int EVENT_MOTOCROSSAUDIO_GAMEPLAY_FINISHLINE = 0;
    const int EVENT_MOTOCROSSAUDIO_GAMEPLAY_CLOCK = 1;
    const int EVENT_MOTOCROSSAUDIO_GAMEPLAY_SPIKES = 2;
    const int EVENT_MOTOCROSSAUDIO_GAMEPLAY_FEEDBACK = 3;
    const int EVENT_MOTOCROSSAUDIO_GAMEPLAY_WATERDEATH = 4;
    const int EVENT_MOTOCROSSAUDIO_GAMEPLAY_BREAKWOOD = 5;
    const int EVENT_MOTOCROSSAUDIO_GAMEPLAY_WOODHIT = 6;
    const int EVENT_MOTOCROSSAUDIO_GAMEPLAY_ROCKHIT = 7;
    const int EVENT_MOTOCROSSAUDIO_GAMEPLAY_WHEELGROUNDHIT = 8;
    const int EVENT_MOTOCROSSAUDIO_GAMEPLAY_WHEELROCKHIT = 9;
    const int EVENT_MOTOCROSSAUDIO_GAMEPLAY_BIGOBJECT = 10;
    const int EVENTGROUP_MOTOCROSSAUDIO_ENGINES = 3;
    const int EVENTGROUPCOUNT_MOTOCROSSAUDIO_ENGINES = 3;
    const int EVENT_MOTOCROSSAUDIO_ENGINES_ENGINE1 = 0;
    const int EVENTPARAMETER_MOTOCROSSAUDIO_ENGINES_ENGINE1_RPM = 0;
    const int EVENTPARAMETER_MOTOCROSSAUDIO_ENGINES_ENGINE1_LOAD = 1;
    const int EVENT_MOTOCROSSAUDIO_ENGINES_ENGINE2 = 1;
    const int EVENTPARAMETER_MOTOCROSSAUDIO_ENGINES_ENGINE2_RPM = 0;
    const int EVENTPARAMETER_MOTOCROSSAUDIO_ENGINES_ENGINE2_LOAD = 1;
    const int EVENT_MOTOCROSSAUDIO_ENGINES_ENGINE1_BAK = 2;
    const int EVENTPARAMETER_MOTOCROSSAUDIO_ENGINES_ENGINE1_BAK_RPM = 0;
    const int EVENTPARAMETER_MOTOCROSSAUDIO_ENGINES_ENGINE1_BAK_LOAD = 1;
    /// <summary>
    /// The flat EVENTID numbering runs through the groups in order. Music is 0, menus is 1,
    /// gameplay is 2 through 12 and engines are 13 through 15. For example, gameplay event 2
    /// (spikes) becomes id 2 + 2 = 4.
    /// </summary>
    const int EVENTID_MOTOCROSSAUDIO_MUSIC_INGAME = 0;
    const int EVENTID_MOTOCROSSAUDIO_MENUS_PAUSE = 1;
    const int EVENTID_MOTOCROSSAUDIO_GAMEPLAY_FINISHLINE = 2;
    const int EVENTID_MOTOCROSSAUDIO_GAMEPLAY_CLOCK = 3;
    const int EVENTID_MOTOCROSSAUDIO_GAMEPLAY_SPIKES = 4;
    const int EVENTID_MOTOCROSSAUDIO_GAMEPLAY_FEEDBACK = 5;
    const int EVENTID_MOTOCROSSAUDIO_GAMEPLAY_WATERDEATH = 6;
    const int EVENTID_MOTOCROSSAUDIO_GAMEPLAY_BREAKWOOD = 7;
    const int EVENTID_MOTOCROSSAUDIO_GAMEPLAY_WOODHIT = 8;
    const int EVENTID_MOTOCROSSAUDIO_GAMEPLAY_ROCKHIT = 9;
    const int EVENTID_MOTOCROSSAUDIO_GAMEPLAY_WHEELGROUNDHIT = 10;
    const int EVENTID_MOTOCROSSAUDIO_GAMEPLAY_WHEELROCKHIT = 11;
    const int EVENTID_MOTOCROSSAUDIO_GAMEPLAY_BIGOBJECT = 12;
    const int EVENTID_MOTOCROSSAUDIO_ENGINES_ENGINE1 = 13;
    const int EVENTID_MOTOCROSSAUDIO_ENGINES_ENGINE2 = 14;
    const int EVENTID_MOTOCROSSAUDIO_ENGINES_ENGINE1_BAK = 15;
    const int EVENTCATEGORY_MOTOCROSSAUDIO_MASTER = 0;
    const int EVENTCATEGORYCOUNT_MOTOCROSSAUDIO_MASTER = 5;
    const int EVENTCATEGORY_MOTOCROSSAUDIO_MASTER_MUSIC = 0;
    const int EVENTCATEGORYCOUNT_MOTOCROSSAUDIO_MASTER_MUSIC = 1;
    const int EVENTCATEGORY_MOTOCROSSAUDIO_MASTER_SFX = 1;
    const int EVENTCATEGORYCOUNT_MOTOCROSSAUDIO_MASTER_SFX = 0;
    const int EVENTCATEGORY_MOTOCROSSAUDIO_MASTER_SFX_GAMEPLAY = 0;
    const int EVENTCATEGORYCOUNT_MOTOCROSSAUDIO_MASTER_SFX_GAMEPLAY = 9;
    const int EVENTCATEGORY_MOTOCROSSAUDIO_MASTER_SFX_MENUS = 1;
    const int EVENTCATEGORYCOUNT_MOTOCROSSAUDIO_MASTER_SFX_MENUS = 1;
    /// <summary>
    /// Sound ids are path-like names with a leading slash, and nested ones such as the wheel hits
    /// add a sub-path.
    /// </summary>
    public const string SNDID_WATERDEATH = "/WaterDeath";
    public const string SNDID_EXPLOSION = "/Explosion";
    public const string SNDID_NITROCONSUME = "/NitroConsume";
    public const string SNDID_NITROMOUNT = "/NitroMount";
    public const string SNDID_LAVADIVE = "/LavaDive";
    public const string SNDID_GEYSER = "/Geyser";
    public const string SNDID_SPIKESTAB = "/SpikeStab";
    public const string SNDID_SWITCH = "/Switch";
    public const string SNDID_FINISH = "/Finish";
    public const string SNDID_BREAKWOOD = "/BreakWood";
    public const string SNDID_STUNTFEEDBACK = "/StuntFeedback";
    public const string SNDID_WHEEL_GROUNDHIT = "/WheelHit/Ground";
    public const string SNDID_WHEEL_ROCKHIT = "/WheelHit/Rock";
    public const string SNDID_WHEEL_ICEHIT = "/WheelHit/Ice";
    public const string SNDID_WHEEL_WOODHIT = "/WheelHit/Wood";
    public const string SNDID_WHEEL_POP = "/WheelHit/Pop";
    public const string SNDID_ROCKHIT = "/RockHit";
    public const string SNDID_WOODHIT = "/WoodHit";
    public const string SNDID_MENUBREAK = "/Menu/MenuBoom";
    public const string SNDID_MENUPAUSE = "/Menu/Pause";
    public const string SNDID_MENUCLICK = "/Menu/Click";
    /// <summary>
    /// Unlike the other sound ids, the two engine ids have no leading slash.
    /// </summary>
    public const string SNDID_ENGINE1 = "Engine1";
    public const string SNDID_ENGINE2 = "Engine2";
    /// <summary>
    /// These integer ids equal the matching EVENTID values above: spikes 4, in-game music 0, clock
    /// 3 and pause 1.
    /// </summary>
    const int SNDID_SPIKES = 4;
    const int MUSIC_INGAME = 0;
    const int SNDID_CLOCK = 3;
    const int SNDID_PAUSE = 1;
    public const string FMOD_BANK_GAMEPLAY = "Gameplay.bank";
    public const string FMOD_BANK_ENGINE1 = "Engine1.bank";
    public const string FMOD_BANK_Music = "Music.bank";
    /// <summary>
    /// INT_MIN is written as -2147483647 - 1, which evaluates to int.MinValue. INT32_MIN has the
    /// same value.
    /// </summary>
    public const int INT_MAX = 2147483647;
    public const int INT_MIN = (-2147483647 - 1);
    public const int INT32_MAX = 2147483647;
    public const int INT32_MIN = (-2147483647 - 1);
    /// <summary>
    /// FLT_MIN holds the most negative finite float, the same value as float.MinValue, not the
    /// smallest positive float.
    /// </summary>
    public const float FLT_MAX = 3.40282347E+38f;
    public const float FLT_MIN = (-3.40282347E+38f);
    public const float MAXFLOAT = 3.40282347E+38f;
    /// <summary>
    /// Set to 1e-06, which is larger than float.Epsilon. IS_WIDESCREEN uses it as its comparison
    /// tolerance.
    /// </summary>
    public const float FLT_EPSILON = 1e-06f;
    public const float M_PI = 3.14159274f;
    public const float M_PI_2 = 1.57079637f;
    public const float M_PI_4 = 0.785398185f;
    /// <summary>
    /// CC_BLEND_SRC equals GL_ONE and CC_BLEND_DST equals GL_ONE_MINUS_SRC_ALPHA, both defined
    /// below.
    /// </summary>
    public const int CC_BLEND_SRC = 1;
    public const int CC_BLEND_DST = 771;
    public const int GL_TRIANGLE_STRIP = 50;
    public const int GL_TRIANGLE_FAN = 51;
    public const int GL_BLEND = 10;
    public const int GL_TEXTURE_2D = 11;
    public const int GL_VERTEX_ARRAY = 70;
    public const int GL_COLOR_ARRAY = 71;
    public const int GL_TEXTURE_COORD_ARRAY = 72;
    public const int GL_SCISSOR_TEST = 13;
    public const int GL_ONE = 1;
    public const int GL_SRC_ALPHA = 770;
    public const int GL_ONE_MINUS_SRC_ALPHA = 771;
    public const int GL_DST_COLOR = 0;
    public const int GL_DST_ALPHA = 0;
    public const int GL_TEXTURE_MAG_FILTER = 160;
    public const int GL_TEXTURE_MIN_FILTER = 161;
    public const int GL_TEXTURE_WRAP_S = 150;
    public const int GL_TEXTURE_WRAP_T = 151;
    public const int GL_NEAREST = 163;
    public const int GL_LINEAR = 162;
    public const int GL_REPEAT = 153;
    public const int GL_CLAMP_TO_EDGE = 152;
    public const int GL_FLOAT = 100;
    public const string __PRETTY_FUNCTION__ = "__PRETTY_FUNCTION__";
    public const int CCLineBreakModeWordWrap = 0;
    public const int FMOD_STUDIO_STOP_ALLOWFADEOUT = 0;
    public const int APPSTORE_BUTTON_HEIGHT = 35;
    public const int UPSELL_EVERY_N_LEVELS = 5;
    public const int GL_STATIC_DRAW = 0;
    public const string REFRESH_CHALLENGES_EVENT = "refreshList";
    public const string DID_FINISH_INAPP = "DID_FINISH_INAPP";
    /// <summary>
    /// Calls the shared accessor on every read, so it always returns whatever that accessor
    /// currently gives back.
    /// </summary>
    public static GameManager GAMEMANAGER {
        get {
            return GameManager.sharedGameManager();
        }
    }
    /// <summary>
    /// Builds a new 1136 by 768 size on each read, so changing the returned value never alters
    /// later reads.
    /// </summary>
    public static CGSize PANEL_SIZE {
        get {
            return new CGSize(1136f, 768f);
        }
    }
    public static CGPoint FRIEND_OFFSET {
        get {
            return new CGPoint(0f, 30f);
        }
    }
    public static Manager MANAGER {
        get {
            return Manager.sharedManager();
        }
    }
    public static GameData GAMEDATA {
        get {
            return GameData.sharedGameData();
        }
    }
    /// <summary>
    /// Looks up the shared director's view on every call and turns multi-touch off;
    /// ENABLE_MULTITOUCH turns it back on the same way.
    /// </summary>
    public static void DISABLE_MULTITOUCH() {
        CocosExtensions.view(CCDirector.sharedDirector()).setMultipleTouchEnabled(false);
    }
    public static void ENABLE_MULTITOUCH() {
        CocosExtensions.view(CCDirector.sharedDirector()).setMultipleTouchEnabled(true);
    }
    /// <summary>
    /// Converts through iPadXToThisDevice, the same as dccpx. Only dccpy uses the Y conversion.
    /// </summary>
    public static float dccp(float y) {
        return Device.iPadXToThisDevice(y);
    }
    public static float dccpx(float x) {
        return Device.iPadXToThisDevice(x);
    }
    public static float dccpy(float y) {
        return Device.iPadYToThisDevice(y);
    }
    /// <summary>
    /// True only when the main screen height is within FLT_EPSILON of 568. A height of 568 gives
    /// true, and 480 or 568.5 gives false.
    /// </summary>
    public static bool IS_WIDESCREEN {
        get {
            return StdC.fabs((UIScreen.mainScreen().bounds().size.height - 568f)) < FLT_EPSILON;
        }
    }
    /// <summary>
    /// Returns one sixtieth of a second, about 0.0167, computed again on each read.
    /// </summary>
    public static float DEFAULT_TIMESTEP {
        get {
            return (1f / 60f);
        }
    }
    public static BodyPose BodyPose_zero {
        get {
            return new BodyPose(0f, 0f, 0f);
        }
    }
    public static b2Vec2 ccpTob2Vector(CGPoint point) {
        return new b2Vec2(point.x, point.y);
    }
    public static CGPoint b2VectorToccp(b2Vec2 point) {
        return new CGPoint(point.X, point.Y);
    }
    /// <summary>
    /// Rotates p in place about center by r degrees. The vector is taken as center - p, and the
    /// extra M_PI in the angle negates it, giving p - center rotated by r. Assuming the usual
    /// counter-clockwise rotation matrix, center (0,0), p (1,0) and r = 90 give v = (-1,0), which
    /// turns by 270 degrees to (0,1). Adding center back leaves p = (0,1).
    /// </summary>
    public static void APPLY_ROT(CGPoint center, ref CGPoint p, float r) {
        b2Vec2 v;
        b2Transform t;
        t.R = new b2Mat22(M_PI + CC_DEGREES_TO_RADIANS(r));
        t.position = new b2Vec2(0f, 0f);
        v = ccpTob2Vector(center) - ccpTob2Vector(p);
        v = b2Math.b2Mul(ref t, v);
        v += ccpTob2Vector(center);
        p = b2VectorToccp(v);
    }
    /// <summary>
    /// Scales p away from center by factorScale. Rotating by M_PI undoes the reversed subtraction.
    /// For example, center (10,10), p (12,10) and a factor of 2 give (-2,0) * 2 = (-4,0), which
    /// M_PI turns into (4,0), so p becomes (14,10). A factor of 0 collapses p onto center.
    /// </summary>
    public static void APPLY_SCALE(CGPoint center, ref CGPoint p, float factorScale) {
        b2Vec2 v;
        b2Transform t;
        t.R = new b2Mat22(M_PI);
        t.position = new b2Vec2(0f, 0f);
        v = ccpTob2Vector(center) - ccpTob2Vector(p);
        v *= factorScale;
        v = b2Math.b2Mul(ref t, v);
        v += ccpTob2Vector(center);
        p = b2VectorToccp(v);
    }
    public static CGSquare CGSquareMake(CGPoint origin_, CGPoint end_) {
        CGSquare s;
        s.origin = origin_;
        s.end = end_;
        return s;
    }
    /// <summary>
    /// Builds a new square on each read, with origin (9999,-9999) and end (-9999,9999), so each
    /// axis has opposite signs between origin and end.
    /// </summary>
    public static CGSquare CGSquare_init {
        get {
            return CGSquareMake(new CGPoint(9999f, -9999f), new CGPoint(-9999f, 9999f));
        }
    }
    /// <summary>
    /// When a and b are equal, MIN returns b, and so do the MAX overloads below.
    /// </summary>
    public static int MIN(int a, int b) {
        return ((a < b) ? a : b);
    }
    public static uint MIN(uint a, uint b) {
        return ((a < b) ? a : b);
    }
    public static float MIN(float a, float b) {
        return ((a < b) ? a : b);
    }
    public static int MAX(int a, int b) {
        return ((a > b) ? a : b);
    }
    public static uint MAX(uint a, uint b) {
        return ((a > b) ? a : b);
    }
    public static float MAX(float a, float b) {
        return ((a > b) ? a : b);
    }
    /// <summary>
    /// In the default unchecked context, int.MinValue has no positive counterpart, so negating it
    /// wraps and the method returns int.MinValue.
    /// </summary>
    public static int ABS(int a) {
        return (((a >= 0)) ? (a) : (-a));
    }
    public static float ABS(float a) {
        return (((a < 0)) ? (-a) : (a));
    }
    /// <summary>
    /// Returns min when x is below min, max when x is at or above max, and x otherwise. For
    /// example, CLAMP(12, 0, 10) is 10 and CLAMP(-3, 0, 10) is 0.
    /// </summary>
    public static int CLAMP(int x, int min, int max) {
        return ((x >= min) ? ((x < max) ? x : max) : min);
    }
    /// <summary>
    /// The negated test sends a NaN x past the lower check, and since NaN &lt; max is also false, a
    /// NaN input comes back as max.
    /// </summary>
    public static float CLAMP(float x, float min, float max) {
        return ((!(x < min)) ? ((x < max) ? x : max) : min);
    }
    /// <summary>
    /// Under [Conditional("TRACE")], a call is removed along with the evaluation of its argument
    /// wherever TRACE is undefined at the call site.
    /// </summary>
    [Conditional(("TRACE"))]
    public static void CCLOG(string text) {
        id.Log(text);
    }
    /// <summary>
    /// Formats with NSString.stringWithFormat, so text uses printf-style slots such as %d. It then
    /// passes the result to the single-argument overload.
    /// </summary>
    [Conditional(("TRACE"))]
    public static void CCLOG(string text, params object[] args) {
        text = NSString.stringWithFormat(text, args);
        CCLOG(text);
    }
    [Conditional(("TRACE"))]
    public static void CCLOGINFO(string text, params object[] args) {
    }
    /// <summary>
    /// Adds the "ERROR: " prefix before formatting, so the prefix itself must not contain format
    /// slots.
    /// </summary>
    [Conditional(("TRACE"))]
    public static void CCLOGERROR(string text, params object[] args) {
        CCLOG(("ERROR: " + text), args);
    }
    /// <summary>
    /// Swaps through a temporary. For reference types only the two references are exchanged, and
    /// the objects they point to are left as they were.
    /// </summary>
    public static void CC_SWAP<T>(ref T a, ref T b) {
        T tmp = a;
        a = b;
        b = tmp;
    }
    /// <summary>
    /// Divides the generator output by about 2^30 and subtracts 1. If the output lies between 0 and
    /// about 2^31, the result lies between about -1 and 1, and an output of 2^30 gives about 0.
    /// </summary>
    public static float CCRANDOM_MINUS1_1() {
        return ((StdC.random() / 1.073742E+09f) - 1);
    }
    /// <summary>
    /// Divides by about 2^31, so an output of 2^30 gives about 0.5.
    /// </summary>
    public static float CCRANDOM_0_1() {
        return (StdC.random() / 2.147484E+09f);
    }
    /// <summary>
    /// The factor is pi/180, so 90 degrees gives about 1.5708 radians. CC_RADIANS_TO_DEGREES uses
    /// 180/pi.
    /// </summary>
    public static float CC_DEGREES_TO_RADIANS(float angle) {
        return (angle * 0.01745329f);
    }
    public static float CC_RADIANS_TO_DEGREES(float angle) {
        return (angle * 57.29578f);
    }
    public static void CC_ENABLE_DEFAULT_GL_STATES() {
        ccMacros.CC_ENABLE_DEFAULT_GL_STATES();
    }
    public static void CC_DISABLE_DEFAULT_GL_STATES() {
        ccMacros.CC_DISABLE_DEFAULT_GL_STATES();
    }
    public static UIWindow CC_DIRECTOR_INIT() {
        return ccMacros.CC_DIRECTOR_INIT();
    }
    public static void CC_DIRECTOR_END() {
        ccMacros.CC_DIRECTOR_END();
    }
    public static string cocos2dVersion() {
        return "cocos2d v2.1 (headless stand-in)";
    }
    /// <summary>
    /// Only clears the caller's variable and does nothing to the object it pointed to.
    /// </summary>
    public static void SAFE_RELEASE<T>(ref T a) where T : class {
        a = null;
    }
    /// <summary>
    /// Calls dealloc only when forceDealloc is true and a is an NSObject. The reference is cleared
    /// in every case.
    /// </summary>
    public static void SAFE_RELEASE_VAR<T>(ref T a, bool forceDealloc=false) where T : class {
        if (forceDealloc && ((object)((object)a)) != null && ((object)a) is NSObject)
            ((NSObject)((object)a)).dealloc();
        a = null;
    }
    /// <summary>
    /// Under [Conditional("DEBUG")], calls to these debug checks, including their argument
    /// expressions, are compiled only where DEBUG is defined.
    /// </summary>
    [Conditional(("DEBUG"))]
    public static void DEBUG_ASSERT(bool condition, string message) {
    }
    [Conditional(("DEBUG"))]
    public static void DEBUG_ASSERT(object not_null, string message) {
    }
    [Conditional(("DEBUG"))]
    public static void DEBUG_FAIL(string message) {
    }
    /// <summary>
    /// Calls are compiled only where this condition symbol is defined, so the argument expression
    /// is normally never evaluated.
    /// </summary>
    [Conditional("B2_NOT_USED__DUMMY_CONDITION")]
    public static void B2_NOT_USED(object o) {
    }
    /// <summary>
    /// Passes through METER_TO_LOCAL, which returns its input unchanged, so 3 becomes 3. PTM_RATIO
    /// is not applied here.
    /// </summary>
    public static float METER_TO_PIXEL(float a) {
        return METER_TO_LOCAL(a);
    }
    public static float METER_TO_LOCAL(float a) {
        return (a);
    }
    public static void delete<T>(T o) {
    }
    /// <summary>
    /// Clears the caller's array reference. Other references to the same array still keep it alive.
    /// </summary>
    public static void free<T>(ref T[] o) {
        o = null;
    }
    public static void free<T>(T o) where T : class {
    }
    /// <summary>
    /// Requires a parameterless constructor, and returns the new instance after its autorelease
    /// call.
    /// </summary>
    public static T AUTO_ALLOC<T>() where T : NSObject, new()  {
        return new T().autorelease();
    }
    /// <summary>
    /// Divides each coordinate by CC_CONTENT_SCALE_FACTOR, which is always 2, so (200,100) becomes
    /// (100,50).
    /// </summary>
    public static CGPoint CC_POINT_PIXELS_TO_POINTS(CGPoint p) {
        return new CGPoint((p.x / CC_CONTENT_SCALE_FACTOR()), (p.y / CC_CONTENT_SCALE_FACTOR()));
    }
    public static float CC_CONTENT_SCALE_FACTOR() {
        // force retina resources
        return 2.0f;
    }
    /// <summary>
    /// The mode argument is ignored, and the stream always comes from NSFileManager's read-stream
    /// helper. The caller owns the returned reader and must pass it to fclose.
    /// </summary>
    public static System.IO.BinaryReader fopen (string path, string mode) {
        System.IO.Stream s = NSFileManager.defaultManager()._getFileStreamForReading(path);
        System.IO.BinaryReader r = new System.IO.BinaryReader(s);
        return r;
    }
    /// <summary>
    /// BinaryReader.Close also closes the stream fopen wrapped.
    /// </summary>
    public static void fclose (System.IO.BinaryReader file) {
        file.Close();
    }
    /// <summary>
    /// Ignores size and count and always reads exactly four bytes as a little-endian uint, as
    /// BinaryReader does.
    /// </summary>
    public static void fread (ref uint data, int size, int count, System.IO.BinaryReader stream) {
        data = stream.ReadUInt32();
    }

    /// <summary>
    /// Expects size * count to be at least one. It reads that many bytes and then drops a single
    /// trailing zero byte if there is one.
    /// </summary>
    public static void fread (ref string data, int size, int count, System.IO.BinaryReader stream) {
        int byteCount = size*count;
        byte[] d = new byte[byteCount];
        stream.Read(d, 0, byteCount);

        // strip null terminator
        if (d [byteCount - 1] == 0) {
            --byteCount;
        }
        // Only the first byteCount bytes are converted, so a buffer of "abc" plus a terminating
        // zero yields the three-character string.
        data = NSPropertyListReader_binary1.StringFromAscii(d, 0, (uint)byteCount);
    }

    /// <summary>
    /// Reads size * count / 4 floats into the array the caller has already allocated, which must be
    /// at least that long. For example, a size of 4 and a count of 3 read three floats, and
    /// leftover bytes that do not fill a float are not read.
    /// </summary>
    public static void fread (ref float[] data, int size, int count, System.IO.BinaryReader stream) {
        int byteCount = size*count;
        for (int i = 0, len = byteCount / (sizeof(float)); i < len; ++i) {
            data [i] = stream.ReadSingle ();
        }
    }
    /// <summary>
    /// Works like the float overload with two-byte shorts, so a size of 2 and a count of 5 fill
    /// data[0] through data[4].
    /// </summary>
    public static void fread (ref short[] data, int size, int count, System.IO.BinaryReader stream) {
        int byteCount = size*count;
        for (int i = 0, len = byteCount / (sizeof(short)); i < len; ++i) {
            data [i] = stream.ReadInt16 ();
        }
    }
    public static void LOCK_DRAW() {
    }
    public static void UNLOCK_DRAW() {
    }
    /// <summary>
    /// Scales each 0–255 channel to the 0–1 range and sets alpha to 1, so (255,128,0) becomes about
    /// (1, 0.502, 0, 1).
    /// </summary>
    internal static ccColor4F ccc4FFromccc3B(ccColor3B c) {

        return new ccColor4F () {
            r = c.r / 255.0f,
            g = c.g / 255.0f,
            b = c.b / 255.0f,
            a = 1.0f

        };
    }
    internal static ccColor4F ccc4FFromccc4B(ccColor4B c) {

        return new ccColor4F () {
            r = c.r / 255.0f,
            g = c.g / 255.0f,
            b = c.b / 255.0f,
            a = c.a / 255.0f

        };
    }
    /// <summary>
    /// Takes channels on the 0–255 scale, including alpha, and divides each by 255. Passing values
    /// that are already in the 0–1 range would make the colour close to black and transparent.
    /// </summary>
    internal static ccColor4F ccc4f(float r, float g, float b, float a) {

        return new ccColor4F () {
            r = r / 255.0f,
            g = g / 255.0f,
            b = b / 255.0f,
            a = a / 255.0f
        };
    }
    /// <summary>
    /// Always reports the phone idiom, whatever the device.
    /// </summary>
    internal static UIUserInterfaceIdiom UI_USER_INTERFACE_IDIOM() {
        return UIUserInterfaceIdiom.UIUserInterfaceIdiomPhone;
    }
    /// <summary>
    /// Opaque white, (1,1,1,1), built once by ccc4FFromccc3B when the class is initialised.
    /// </summary>
    public static ccColor4F globalColor_ = ccc4FFromccc3B(new ccColor3B ((byte) 255, (byte) 255, (byte) 255));
    /// <summary>
    /// These are public mutable statics, not constants, so any code can change them for every later
    /// reader.
    /// </summary>
    public static float ccbResolutionScale = 0.0f;
    public static float ccbPositionMultiplier = 1.0f;
    public static string APPSTORE_URL = "https://itunes.apple.com/us/artist/example-studio/id000000000";
    public static string GOOGLEPLAY_URL = "https://play.google.com/store/apps/developer?id=ExampleStudio";
}
