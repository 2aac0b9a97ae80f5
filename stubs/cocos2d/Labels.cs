// Stand-in for cocos2d's labels (CCLabelTTF, CCLabelBMFont): they hold their text; size estimated from it; no glyphs drawn.
using System;
using System.Linq;
using System.Text;

// A system-font label. Size: its dimensions when given, else 0.6 x fontSize per character of the longest line, fontSize per line.
public class CCLabelTTF : CCSprite, CCLabelProtocol
{
	protected string string_ = "";
	protected float fontSize_ = 12;
	protected CGSize dimensions_;

	public static CCLabelTTF labelWithString(string text, string fontName, float fontSize)
	{
		return labelWithString(text, fontName, fontSize, new CGSize(), UITextAlignment.Center);
	}

	public static CCLabelTTF labelWithString(string text, string fontName, float fontSize, CGSize dimensions, UITextAlignment alignment)
	{
		// fontName and alignment are ignored here; cocos2d renders the text in that font and
		// aligns it within the given dimensions.
		var label = (CCLabelTTF)new CCLabelTTF().init();
		label.fontSize_ = fontSize;
		label.dimensions_ = dimensions;
		label.setString(text);
		return label;
	}

	internal static CGSize _estimate(string text, float charWidth, float lineHeight)
	{
		string[] lines = text.Split('\n');
		return new CGSize(lines.Max(l => l.Length) * charWidth, lines.Length * lineHeight);
	}

	void updateSize()
	{
		CGSize size = dimensions_.width > 0 && dimensions_.height > 0 ? dimensions_ : _estimate(string_, 0.6f * fontSize_, fontSize_);
		setTextureRect(new CGRect(0, 0, size.width, size.height));
	}

	public string @string() { return string_; }
	public void setString(string text) { string_ = text ?? ""; updateSize(); }
	public string String { get { return @string(); } set { setString(value); } }

	public void setFontSize(float fontSize) { fontSize_ = fontSize; updateSize(); }
	public void setDimensions(CGSize dimensions) { dimensions_ = dimensions; updateSize(); }
	public CGSize Dimensions { get { return dimensions_; } set { setDimensions(value); } }
	// no glyphs are laid out, so alignments change nothing
	public void setHorizontalAlignment(UITextAlignment alignment) { }
	public void setVerticalAlignment(CCVerticalTextAlignment alignment) { }

	internal override void _describe(StringBuilder sb)
	{
		base._describe(sb);
		sb.Append(" text=\"").Append(string_.Replace("\n", "\\n")).Append('"');
	}
}

// A bitmap-font label. Size: lineHeight of its .fnt (32 when the file is missing) per line, 0.6 x lineHeight
// plus HackExtraKerning per character of the longest line.
public class CCLabelBMFont : CCNode, CCLabelProtocol, CCRGBAProtocol
{
	public static float HackExtraKerning;

	protected string string_ = "";
	protected float lineHeight_ = 32;
	protected ccColor3B color_ = ccColor3B.ccWHITE;
	protected byte opacity_ = 255;

	public static CCLabelBMFont labelWithString(string text, string fntFile)
	{
		var label = (CCLabelBMFont)new CCLabelBMFont().init();
		var fnt = UnityEngine.Resources.Load(fntFile, typeof(UnityEngine.TextAsset)) as UnityEngine.TextAsset;
		int i = fnt != null ? fnt.text.IndexOf("lineHeight=", StringComparison.Ordinal) : -1;
		if (i >= 0)
			label.lineHeight_ = float.Parse(new string(fnt.text.Skip(i + 11).TakeWhile(char.IsDigit).ToArray()));
		label.setString(text);
		return label;
	}

	public override object init()
	{
		base.init();
		anchorPoint_ = new CGPoint(0.5f, 0.5f);
		return this;
	}

	public string @string() { return string_; }

	public void setString(string text)
	{
		string_ = text ?? "";
		setContentSize(CCLabelTTF._estimate(string_, 0.6f * lineHeight_ + HackExtraKerning, lineHeight_));
	}

	public string String { get { return @string(); } set { setString(value); } }

	/// <summary>
	/// This is stored only in this stub; in cocos2d it aligns the lines of a multi-line label.
	/// </summary>
	public UITextAlignment Alignment { get; set; }

	public ccColor3B color() { return color_; }
	/// <summary>
	/// Colour and opacity are kept but reach no glyphs; cocos2d passes them on to each character
	/// sprite of the label.
	/// </summary>
	public void setColor(ccColor3B color) { color_ = color; }
	public ccColor3B Color { get { return color(); } set { setColor(value); } }
	public byte opacity() { return opacity_; }
	public void setOpacity(byte opacity) { opacity_ = opacity; }
	public byte Opacity { get { return opacity(); } set { setOpacity(value); } }
	public override byte displayedOpacity() { return opacity_; }
	public override ccColor3B displayedColor() { return color_; }

	internal override void _describe(StringBuilder sb)
	{
		base._describe(sb);
		sb.Append(" text=\"").Append(string_.Replace("\n", "\\n")).Append('"');
	}
}
