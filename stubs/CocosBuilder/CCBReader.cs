// Stand-in for CocosBuilder's reader (CCBReader, CCBAnimationManager): builds node trees from .ccbi layouts.
//
// Layout format (this stand-in's own, not CocosBuilder's): a .ccbi file in the Resources folder is a BINARY
// property list (read by the port's NSPropertyListReader_binary1; write it with any plist tool, e.g. Python's
// plistlib.dump(tree, f, fmt=plistlib.FMT_BINARY)). The top object is the root node. A node is a dictionary:
//   "class"       the node's class by name (NSClassFromString, so with its namespace if it has one), created
//                 with init(): a game class (MainMenu, BasicButton...) or a cocos one (CCNode, CCSprite, CCLabelTTF,
//                 CCLabelBMFont, CCMenu, CCMenuItemImage, CCLayerColor...). Default CCNode.
//   "properties"  dictionary name -> value, set through the setter set<Name>(value). Values: number, boolean,
//                 string; [x, y] for a CGPoint, [w, h] for a CGSize; a string for a CCSpriteFrame (by name from the
//                 sprite frame cache, which falls back to the image file of that name) or a CCNode (a sprite of that
//                 frame). E.g. position [240, 160], contentSize [100, 40], visible false, tag 3, displayFrame
//                 "play.png", string "Hi", normalImage "btn.png". "position" is multiplied by the position multiplier.
//                 Applied in the file's key order (plistlib sorts the keys unless sort_keys=False).
//   "memberVarAssignmentName"  the node is stored in this field (public or not, base classes too)
//   "memberVarAssignmentType"  of the "root" (the document's root node; default) or the "owner" (the object
//                 passed to nodeGraphFromFile/Data)
//   "selector", "target"  menu items: activating the item calls this selector on the "root" (default) or "owner"
//   "ccbFile"     another .ccbi file: its root (with its own animation manager) is this node; "class" is not read,
//                 "properties" and the member variable apply to it
//   "children"    array of nodes, added in order
//   "sequences"   root only: array of {"name": string, "duration": seconds} for the root's
//                 CCBAnimationManager (node.UserObject); a sequence changes nothing on the nodes: it runs for its
//                 duration on the scheduler, then calls completedAnimationSequenceNamed on the manager's delegate.
// After a node's properties, member variable and children are set, its didLoadFromCCB is called when it has one
// (so a root's comes last, when every node it binds is set, and its CCBAnimationManager is already in its UserObject).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

public class CCBReader : NSObject
{
	object owner_;
	CCNode root_;
	CCBAnimationManager manager_;

	public static void setPositionMultiplier(float multiplier)
	{
		@global.ccbPositionMultiplier = multiplier;
	}

	public static CCNode nodeGraphFromFile(string file, object owner = null)
	{
		NSData data = NSData.dataWithContentsOfFile(file);
		if (data == null)
		{
			Log("CCBReader: can't find " + file);
			return null;
		}
		return nodeGraphFromData(data, owner, CCDirector.sharedDirector().winSize());
	}

	// parentSize: what percentages would be of; this format has none
	public static CCNode nodeGraphFromData(NSData data, object owner, CGSize parentSize)
	{
		NSDictionary tree = (NSDictionary)NSPropertyListReader_binary1.propertyListFromData(data);
		CCBReader reader = new CCBReader();
		reader.owner_ = owner;
		reader.manager_ = (CCBAnimationManager)new CCBAnimationManager().init();
		NSArray sequences = (NSArray)tree.objectForKey("sequences");
		if (sequences != null)
			foreach (NSDictionary sequence in sequences)
				reader.manager_.sequences_[(string)sequence.objectForKey("name")] = Number(sequence.objectForKey("duration"));
		return reader.readNode(tree);
	}

	CCNode readNode(NSDictionary d)
	{
		string ccbFile = (string)d.objectForKey("ccbFile");
		CCNode node;
		if (ccbFile != null)
			node = nodeGraphFromFile(ccbFile, owner_);
		else
		{
			Type type = NSClassFromString((string)d.objectForKey("class") ?? "CCNode");
			node = (CCNode)((NSObject)Activator.CreateInstance(type, true)).init();
		}
		if (root_ == null)
			(root_ = node).UserObject = manager_; // set before the didLoadFromCCBs, which run its sequences

		NSDictionary properties = (NSDictionary)d.objectForKey("properties");
		if (properties != null)
			foreach (string key in properties.Keys)
				setProperty(node, key, properties.objectForKey(key));

		string member = (string)d.objectForKey("memberVarAssignmentName");
		object target = (string)d.objectForKey("memberVarAssignmentType") == "owner" ? owner_ : root_;
		if (member != null)
			Field(target.GetType(), member).SetValue(target, node);

		string selector = (string)d.objectForKey("selector");
		if (selector != null)
			((CCMenuItem)node).setTarget((string)d.objectForKey("target") == "owner" ? owner_ : root_, new SEL(selector));

		NSArray children = (NSArray)d.objectForKey("children");
		if (children != null)
			foreach (NSDictionary child in children)
				node.addChild(readNode(child));

		SEL didLoad = new SEL("didLoadFromCCB");
		if (ccbFile == null && node.respondsToSelector(didLoad))
			node.performSelector(didLoad);
		return node;
	}

	static void setProperty(object obj, string key, object value)
	{
		string name = char.ToUpperInvariant(key[0]) + key.Substring(1);
		object converted;
		foreach (MethodInfo setter in obj.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance))
			if (setter.Name == "set" + name && setter.GetParameters().Length == 1 && ToType(value, setter.GetParameters()[0].ParameterType, key, out converted))
			{
				setter.Invoke(obj, new object[] { converted });
				return;
			}
		Log("CCBReader: can't set " + key + " on " + obj.GetType().Name);
	}

	static FieldInfo Field(Type type, string name)
	{
		for (; type != null; type = type.BaseType)
		{
			FieldInfo field = type.GetField(name, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (field != null)
				return field;
		}
		return null;
	}

	static object Raw(object value)
	{
		return value is NSNumber ? ((NSNumber)value)._rawNumber : value;
	}

	static float Number(object value)
	{
		return System.Convert.ToSingle(Raw(value), CultureInfo.InvariantCulture);
	}

	// a plist value as a value of type t
	static bool ToType(object value, Type t, string key, out object result)
	{
		result = null;
		value = Raw(value);
		NSArray a = value as NSArray;
		string s = value as string;
		if (t.IsInstanceOfType(value))
			result = value;
		else if (t == typeof(CGPoint) && a != null)
		{
			float m = key == "position" ? @global.ccbPositionMultiplier : 1;
			result = new CGPoint(Number(a.objectAtIndex(0)) * m, Number(a.objectAtIndex(1)) * m);
		}
		else if (t == typeof(CGSize) && a != null)
			result = new CGSize(Number(a.objectAtIndex(0)), Number(a.objectAtIndex(1)));
		else if (t == typeof(CCSpriteFrame) && s != null)
			result = CCSpriteFrameCache.sharedSpriteFrameCache().spriteFrameByName(s);
		else if (typeof(CCNode).IsAssignableFrom(t) && t.IsAssignableFrom(typeof(CCSprite)) && s != null)
			result = CCSprite.spriteWithSpriteFrame(CCSpriteFrameCache.sharedSpriteFrameCache().spriteFrameByName(s));
		else if (t.IsPrimitive && value is long)
			result = System.Convert.ChangeType(value, t, CultureInfo.InvariantCulture);
		return result != null;
	}
}

// A loaded root's sequences by name; runs one at a time on the scheduler.
public class CCBAnimationManager : NSObject
{
	internal Dictionary<string, float> sequences_ = new Dictionary<string, float>();
	internal string runningSequenceName_;

	CCBAnimationManagerDelegate delegate_;
	public void setDelegate(CCBAnimationManagerDelegate @delegate) { delegate_ = @delegate; }
	public CCBAnimationManagerDelegate Delegate { get { return delegate_; } set { setDelegate(value); } }

	static readonly SEL completed_ = new SEL("sequenceCompleted");

	// starts the sequence (stopping the one running, which then does not complete)
	public void runAnimationsForSequenceNamed(string name)
	{
		float duration;
		if (!sequences_.TryGetValue(name, out duration))
		{
			Log("CCBAnimationManager: no sequence named " + name);
			return;
		}
		CCScheduler.sharedScheduler().unscheduleSelector(completed_, this);
		runningSequenceName_ = name;
		CCScheduler.sharedScheduler().scheduleSelector(completed_, this, duration);
	}

	// scheduled: the running sequence reached its end
	public void sequenceCompleted(float dt)
	{
		CCScheduler.sharedScheduler().unscheduleSelector(completed_, this);
		string name = runningSequenceName_;
		runningSequenceName_ = null;
		if (delegate_ != null)
			delegate_.completedAnimationSequenceNamed(name);
	}
}
