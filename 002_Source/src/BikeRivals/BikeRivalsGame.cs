using CoreGraphics;
using CrossUIKit;
using Microsoft.Xna.Framework;
using SharpKit.JavaScript;

namespace BikeRivals
{
	/// <summary>
	/// Entry point for the iOS game.
	/// </summary>
	public class BikeRivalsGame : Cocos2DGame
	{
		/// <summary>
		/// Title ID
		/// </summary>
		static public int TitleId = 0;
		
		/// <summary>
		/// XBox Live enabled.
		/// </summary>
		const bool XboxLIVEEnabled = true;
		
		/// <summary>
		/// Constructor.
		/// </summary>
		public BikeRivalsGame() : base(new AppDelegate(), XboxLIVEEnabled)
		{
			// Let the game know that we really want a 640x1136 surface
			// NOTE: This will cause the game to run on a *cropped* area on the iPhone
			//       4s (960x640).  Previous versions of the game would be cropped and
			//       positioned to the center of the screen.  Now it's cropped to the right
			XNAGlue.ScreenSizeInternal = new CGSize(320, 568);
			
			// "Fake" retina
			UIScreen._ScreenScale = 2.0f;
			
			// HACK !!!
			CCLabelBMFont.HackExtraKerning = 5;
			
			// Picks the pixel scale from the texture path alone; the incoming factor is never
			// used. Only plain "menusheet." files and the three named images get 1.0. Every other
			// path, "_hd." or not, falls through to 2.0, matching the forced screen scale.
			CCTexture2D.PixelScaleFactorOverrideFunc = (path, factor) =>
			{
				if (path.Contains("menusheet_hd.")) return 2.0f;
				if (path.Contains("_hd.")) return 2.0f;
				if (path.Contains("menusheet.")) return 1.0f;
				if (path.EndsWith("321impact.png") || path.EndsWith("edo.png") || path.EndsWith("edo_melhor.png")) return 1.0f;
				return 2.0f;
			};
		}
	}
}
