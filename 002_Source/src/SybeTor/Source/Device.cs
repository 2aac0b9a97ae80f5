/*
 * Static helpers that pick per-device asset names, scale iPad-sized coordinates to the current
 * screen and find files in the app bundle, Documents or Caches. Device-dependent answers come from
 * the static workingDevice, which starts as DEVICE_IPHONERETINA4 until setDevice switches it to
 * DEVICE_IPHONERETINA; several queries return fixed values regardless of the device.
 */
using MonoTouch.UIKit;
using MonoTouch.Foundation;
using MonoTouch.CoreFoundation;
using MonoTouch.OpenGLES;
using MonoTouch.ObjCRuntime;
using Microsoft.Xna.Framework.Graphics;

public class Device : NSObject {
	public static string getSplashScreen() {
		// IDs not listed, such as DEVICE_IPAD and DEVICE_IPHONERETINA, fall to the iPad landscape
		// splash.
		switch( Device.workingDevice ) {
			case eDeviceID.DEVICE_IPADRETINA:
				return "Default-Landscape~ipad.png";
			case eDeviceID.DEVICE_IPHONE:
				return "Default.png";
			case eDeviceID.DEVICE_IPHONERETINA4:
				return "Default@2x.png";
			case eDeviceID.DEVICE_IPHONERETINA5:
				return "Default-568h@2x.png";
			default:
				return "Default-Landscape~ipad.png";
		}
	}
	
	public static CGSize getScreenSize() {
		return (CGSize)CCDirector.sharedDirector().winSize();
	}


	public static CGSize getCurrentDeviceScreen() {
		return Device.getScreenSize();
	}


	public static string getDeviceFolderString() {
		switch( Device.workingDevice ) {
			case eDeviceID.DEVICE_IPADRETINA:
				return "iPad";
			case eDeviceID.DEVICE_IPHONERETINA4:
				return "iPhone4";
			default:
				return "iPhone";
		}
	}


	public static string getDeviceSuffixString() {
		// Both iPad IDs get "-hd", DEVICE_IPHONERETINA4 gets "-x2" and every other ID gets no
		// suffix.
		switch( Device.workingDevice ) {
			case eDeviceID.DEVICE_IPAD:
			case eDeviceID.DEVICE_IPADRETINA:
				return "-hd";
			case eDeviceID.DEVICE_IPHONERETINA4:
				return "-x2";
			default:
				return "";
		}
	}


	/// <summary>
	/// Scales from a 1024-wide iPad layout: x = 512 becomes 480 on DEVICE_IPHONERETINA4 and 240 on
	/// DEVICE_IPHONE; other devices keep x unchanged.
	/// </summary>
	public static float iPadXToThisDevice( float x ) {
		switch( Device.workingDevice ) {
			case eDeviceID.DEVICE_IPHONERETINA4:
				x = x * 960 / 1024;
				break;
			case eDeviceID.DEVICE_IPHONE:
				x = x * 480 / 1024;
				break;
		}

		return x;
	}


	/// <summary>
	/// Same scaling for height from 768: y = 384 becomes 320 on DEVICE_IPHONERETINA4 and 160 on
	/// DEVICE_IPHONE.
	/// </summary>
	public static float iPadYToThisDevice( float y ) {
		switch( Device.workingDevice ) {
			case eDeviceID.DEVICE_IPHONERETINA4:
				y = y * 640 / 768;
				break;
			case eDeviceID.DEVICE_IPHONE:
				y = y * 320 / 768;
				break;
		}

		return y;
	}


	/// <summary>
	/// Because isRetinaEnabled returns true, the 2.0 branch is never reached and the result is 1.0.
	/// </summary>
	public static float positionMultiplier() {
		if ( @global.UI_USER_INTERFACE_IDIOM() == UIUserInterfaceIdiom.UIUserInterfaceIdiomPad ) {
			if ( !Device.isRetinaEnabled() ) {
				return 2.0f;
			}

			return 1.0f;
		}

		return 1.0f;
	}


	public static bool isRetinaEnabled() {
		return true;
	}


	public static string fileExistsInBundle( string filename ) {
		// Returns the full bundle path only for a non-empty name that exists there, else null.
		string pPath = NSString.stringWithFormat( "%@/%@", NSBundle.mainBundle().resourcePath(), @filename );

		if ( !NSString.isEqualToString( @filename, "" ) && NSFileManager.defaultManager().fileExistsAtPath( pPath ) ) {
			return pPath;
		}

		return null;
	}


	public static string fileExists( string filename, NSSearchPathDirectory dir ) {
		// Looks only in the first user-domain directory of the given kind.
		NSArray pPath = NSObject.NSSearchPathForDirectoriesInDomains( dir, NSSearchPathDomainMask.User, true );
		string pFullpath = NSString.stringWithFormat( "%@/%@", pPath.objectAtIndex( 0 ), @filename );

		if ( !NSFileManager.defaultManager().fileExistsAtPath( pFullpath ) ) {
			return null;
		}
		
		return pFullpath;
	}


	public static bool fileExists( string filename ) {
		// Caches is checked before Documents; a hit in either is enough.
		if ( ( Device.fileExists( filename, NSSearchPathDirectory.CachesDirectory ) != null ) || ( Device.fileExists( filename, NSSearchPathDirectory.DocumentDirectory ) != null ) ){
			return true;
		}
		
		return false;
	}


	public static string getFullFilePath( string filename ) {
		// Directories in the argument are dropped, so only the file name counts; the bundle wins
		// over Documents, and Caches is not searched.
		filename = NSString.lastPathComponent( filename );

		// First test the path is in the build bundle.
		string bFullpath = NSString.stringWithFormat( "%@/%@", NSBundle.mainBundle().resourcePath(), filename );
		if ( NSFileManager.defaultManager().fileExistsAtPath( bFullpath ) ) {
			return bFullpath;
		}

		// Finally look in working directory.
		string wFullpath = Device.fileExists( filename, NSSearchPathDirectory.DocumentDirectory );
		if ( wFullpath != null ) {
			return wFullpath;
		}

		return null;
	}


	public static string getRelativePath( string workingPath, string path ) {
		// If workingPath occurs anywhere in path, the first length(workingPath) characters are cut
		// off, so it acts as a prefix strip: "/res/" and "/res/a.png" give "a.png".
		NSRange pathPos = NSString.rangeOfString( path, workingPath );

		if ( pathPos.location != -1 ) {
			string relativePath = NSString.substringFromIndex( path, NSString.length( workingPath ) );
			return relativePath;
		}

		return null;
	}
	
	
	public static eFileType getFileType( string file ) {
		// An explicit numeric "type" key wins; otherwise a dictionary with both "frames" and
		// "metadata" counts as a spritesheet, and anything else is unknown.
		NSMutableDictionary data = NSMutableDictionary.dictionaryWithContentsOfFile( file );

		// First look for file type
		NSNumber filetype = (NSNumber)data.objectForKey( "type" );
		
		if( filetype == null ) {
			// Else look for type patterns
			// Spritesheet
			if( data.objectForKey( "frames" ) != null && data.objectForKey( "metadata" ) != null ) {
				return eFileType.TYPE_SPRITESHEET;
			}
		}
		else {
			eFileType returnType = (eFileType)filetype.intValue();
			return returnType;
		}

		return eFileType.TYPE_UNKNOWN;
	}
	
	
	public static bool isSpritesheetFile( string file ) {
		return true;
	}
	
	
	public static string documentsDirectory() {
		NSArray paths = NSObject.NSSearchPathForDirectoriesInDomains( NSSearchPathDirectory.DocumentDirectory, NSSearchPathDomainMask.User, true );
		return (string)paths.objectAtIndex( 0 );
	}
	
	
	public static string cachesDirectory() {
		NSArray paths = NSObject.NSSearchPathForDirectoriesInDomains( NSSearchPathDirectory.CachesDirectory, NSSearchPathDomainMask.User, true );
		return (string)paths.objectAtIndex( 0 );
	}


	public static eDeviceID workingDevice = eDeviceID.DEVICE_IPHONERETINA4;


	public static void setDevice() {
		Device.workingDevice = eDeviceID.DEVICE_IPHONERETINA;
	}


	public static bool simulatingRetina() {
		return true;
	}
	
	
	public static bool isOldDevice() {
		return false;
	}


	public static bool isUsingTouchInput() {
		return false;
	}
}
