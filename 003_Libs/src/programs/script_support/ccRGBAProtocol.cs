/// <summary>
/// Color and opacity are each exposed through a property, a getter method and a setter method.
/// </summary>
public interface CCRGBAProtocol
{
	/** sets Color */
	void setColor(ccColor3B color);

	/** Color: RGB */
	ccColor3B Color {
		get;
		set;
	}

	/** returns the color */
	ccColor3B color();

	/** opacity: 0-255, 0 is transparent
	 */
	byte Opacity {
		get;
		set;
	}

	/** returns the opacity */
	byte opacity();

	/** sets the opacity.
	 @warning If the the texture has premultiplied alpha then, the R, G and B channels will be modifed.
	 Values goes from 0 to 255, where 255 means fully opaque.
	 */
	void setOpacity(byte opacity);

	/// <summary>
	/// The displayed pair is what updateDisplayedOpacity and updateDisplayedColor feed with the
	/// parent's values.
	/// </summary>
	byte displayedOpacity();
	ccColor3B displayedColor();
	void updateDisplayedOpacity(byte parentOpacity);
	void updateDisplayedColor(ccColor3B parentColor);
}
