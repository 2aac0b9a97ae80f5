/*
 * Declares the text and color contract that label classes implement.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

public interface CCLabelProtocol {
	// Label interface
	void setString(String label);
	String @string();
	//getter, setter
	String String { get; set; }
	void setColor(ccColor3B color);
}
