// Stand-in for cocos2d's actions (intervals, instants, sequence/spawn/repeat, eases) and the action manager that runs them.
using System;
using System.Collections.Generic;
using System.Linq;

// Runs every action on its node, stepped by the scheduler; actions of nodes off the stage wait.
internal class CCActionManager
{
	internal static readonly CCActionManager shared = new CCActionManager();
	List<CCAction> actions_ = new List<CCAction>();

	internal void addAction(CCAction action, CCNode target)
	{
		actions_.Add(action);
		action.startWithTarget(target);
	}

	internal void update(float dt)
	{
		foreach (CCAction a in actions_.ToArray()) {
			if (!actions_.Contains(a) || !a.originalTarget_.isRunning_)
				continue;
			a.step(dt);
			if (a.isDone() && actions_.Remove(a))
				a.stop();
		}
	}

	internal void removeAllActionsFromTarget(CCNode target) { actions_.RemoveAll(a => a.originalTarget_ == target); }

	internal int numberOfRunningActionsInTarget(CCNode target) { return actions_.Count(a => a.originalTarget_ == target); }
}

public class CCAction : NSObject
{
	protected internal CCNode target_, originalTarget_;

	public virtual void startWithTarget(CCNode target) { originalTarget_ = target_ = target; }
	public virtual void stop() { target_ = null; }
	public virtual bool isDone() { return true; }
	public virtual void step(float dt) { }
	// t: 0 (start) .. 1 (end)
	public virtual void update(float t) { }
}

public class CCFiniteTimeAction : CCAction
{
	protected float duration_;

	public float duration() { return duration_; }
}

public class CCActionInterval : CCFiniteTimeAction
{
	protected internal float elapsed_;
	protected bool firstTick_;

	protected CCActionInterval initWithDuration(float duration)
	{
		duration_ = duration;
		return this;
	}

	public override void startWithTarget(CCNode target)
	{
		base.startWithTarget(target);
		elapsed_ = 0;
		firstTick_ = true;
	}

	public override bool isDone() { return elapsed_ >= duration_; }

	public override void step(float dt)
	{
		if (firstTick_)
			firstTick_ = false;
		else
			elapsed_ += dt;
		update(duration_ <= 0 ? 1 : Math.Min(1, elapsed_ / duration_));
	}
}

public class CCActionInstant : CCFiniteTimeAction
{
	public override void step(float dt) { update(1); }
}

// Runs its actions one after the other (a null ends the list).
public class CCSequence : CCActionInterval
{
	CCFiniteTimeAction[] actions_;
	int current_;
	float currentStart_;
	bool currentStarted_;

	public static CCSequence actions(CCFiniteTimeAction action, params object[] more)
	{
		var s = new CCSequence();
		s.actions_ = new object[] { action }.Concat(more ?? new object[0]).TakeWhile(a => a != null).Cast<CCFiniteTimeAction>().ToArray();
		s.initWithDuration(s.actions_.Sum(a => a.duration()));
		return s;
	}

	public override void startWithTarget(CCNode target)
	{
		base.startWithTarget(target);
		current_ = 0;
		currentStart_ = 0;
		currentStarted_ = false;
	}

	public override void update(float t)
	{
		float now = t * duration_;
		while (current_ < actions_.Length) {
			CCFiniteTimeAction a = actions_[current_];
			if (!currentStarted_) {
				a.startWithTarget(target_);
				currentStarted_ = true;
			}
			float end = currentStart_ + a.duration();
			if (now < end && t < 1) {
				a.update((now - currentStart_) / a.duration());
				return;
			}
			a.update(1);
			a.stop();
			currentStart_ = end;
			current_++;
			currentStarted_ = false;
		}
	}

	public override void stop()
	{
		if (currentStarted_ && current_ < actions_.Length)
			actions_[current_].stop();
		base.stop();
	}
}

// Runs its actions together (a null ends the list).
public class CCSpawn : CCActionInterval
{
	CCFiniteTimeAction[] actions_;

	public static CCSpawn actions(CCFiniteTimeAction action, params object[] more)
	{
		var s = new CCSpawn();
		s.actions_ = new object[] { action }.Concat(more ?? new object[0]).TakeWhile(a => a != null).Cast<CCFiniteTimeAction>().ToArray();
		s.initWithDuration(s.actions_.Max(a => a.duration()));
		return s;
	}

	public override void startWithTarget(CCNode target)
	{
		base.startWithTarget(target);
		foreach (CCFiniteTimeAction a in actions_)
			a.startWithTarget(target);
	}

	public override void update(float t)
	{
		float now = t * duration_;
		foreach (CCFiniteTimeAction a in actions_)
			a.update(a.duration() <= 0 ? 1 : Math.Min(1, now / a.duration()));
	}

	public override void stop()
	{
		foreach (CCFiniteTimeAction a in actions_)
			a.stop();
		base.stop();
	}
}

public class CCRepeatForever : CCAction
{
	CCActionInterval inner_;

	public static CCRepeatForever actionWithAction(CCActionInterval action) { return new CCRepeatForever { inner_ = action }; }

	public override void startWithTarget(CCNode target)
	{
		base.startWithTarget(target);
		inner_.startWithTarget(target);
	}

	public override bool isDone() { return false; }

	public override void step(float dt)
	{
		inner_.step(dt);
		if (inner_.isDone()) {
			float over = inner_.elapsed_ - inner_.duration();
			inner_.stop();
			inner_.startWithTarget(target_);
			inner_.step(0);
			inner_.step(over);
		}
	}

	public override void stop()
	{
		inner_.stop();
		base.stop();
	}
}

public class CCDelayTime : CCActionInterval
{
	public static CCDelayTime actionWithDuration(float duration) { return (CCDelayTime)new CCDelayTime().initWithDuration(duration); }
}

public class CCMoveTo : CCActionInterval
{
	protected CGPoint end_, start_, delta_;

	public static CCMoveTo actionWithDuration(float duration, CGPoint position)
	{
		var a = new CCMoveTo { end_ = position };
		a.initWithDuration(duration);
		return a;
	}

	public override void startWithTarget(CCNode target)
	{
		base.startWithTarget(target);
		start_ = target.position();
		delta_ = ccpSub(end_, start_);
	}

	public override void update(float t) { target_.setPosition(ccpAdd(start_, ccpMult(delta_, t))); }
}

public class CCMoveBy : CCMoveTo
{
	public static new CCMoveBy actionWithDuration(float duration, CGPoint delta)
	{
		var a = new CCMoveBy { delta_ = delta };
		a.initWithDuration(duration);
		return a;
	}

	public override void startWithTarget(CCNode target)
	{
		CGPoint delta = delta_;
		base.startWithTarget(target);
		delta_ = delta;
	}
}

public class CCScaleTo : CCActionInterval
{
	float endX_, endY_, startX_, startY_;

	public static CCScaleTo actionWithDuration(float duration, float scale)
	{
		var a = new CCScaleTo { endX_ = scale, endY_ = scale };
		a.initWithDuration(duration);
		return a;
	}

	public override void startWithTarget(CCNode target)
	{
		base.startWithTarget(target);
		startX_ = target.scaleX();
		startY_ = target.scaleY();
	}

	public override void update(float t)
	{
		target_.setScaleX(startX_ + (endX_ - startX_) * t);
		target_.setScaleY(startY_ + (endY_ - startY_) * t);
	}
}

public class CCRotateTo : CCActionInterval
{
	protected float angle_, start_, delta_;

	public static CCRotateTo actionWithDuration(float duration, float angle)
	{
		var a = new CCRotateTo { angle_ = angle };
		a.initWithDuration(duration);
		return a;
	}

	// turns the short way round
	public override void startWithTarget(CCNode target)
	{
		base.startWithTarget(target);
		start_ = target.rotation() % 360;
		delta_ = angle_ - start_;
		if (delta_ > 180)
			delta_ -= 360;
		if (delta_ < -180)
			delta_ += 360;
	}

	public override void update(float t) { target_.setRotation(start_ + delta_ * t); }
}

public class CCRotateBy : CCRotateTo
{
	public static new CCRotateBy actionWithDuration(float duration, float angle)
	{
		var a = new CCRotateBy { angle_ = angle };
		a.initWithDuration(duration);
		return a;
	}

	public override void startWithTarget(CCNode target)
	{
		base.startWithTarget(target);
		start_ = target.rotation();
		delta_ = angle_;
	}
}

// Fades act on nodes that have an opacity (CCRGBAProtocol).
public class CCFadeTo : CCActionInterval
{
	protected byte to_, from_;

	public static CCFadeTo actionWithDuration(float duration, byte opacity)
	{
		var a = new CCFadeTo { to_ = opacity };
		a.initWithDuration(duration);
		return a;
	}

	public override void startWithTarget(CCNode target)
	{
		base.startWithTarget(target);
		var rgba = target as CCRGBAProtocol;
		// A node without an opacity starts from 255, and later updates leave it unchanged, where
		// cocos2d sends it opacity messages it cannot answer and raises an exception.
		from_ = rgba != null ? rgba.opacity() : (byte)255;
	}

	public override void update(float t)
	{
		var rgba = target_ as CCRGBAProtocol;
		if (rgba != null)
			rgba.setOpacity((byte)(from_ + (to_ - from_) * t));
	}
}

public class CCFadeIn : CCFadeTo
{
	public static CCFadeIn actionWithDuration(float duration)
	{
		var a = new CCFadeIn();
		a.initWithDuration(duration);
		return a;
	}

	public override void update(float t) { (target_ as CCRGBAProtocol)?.setOpacity((byte)(255 * t)); }
}

public class CCFadeOut : CCFadeTo
{
	public static CCFadeOut actionWithDuration(float duration)
	{
		var a = new CCFadeOut();
		a.initWithDuration(duration);
		return a;
	}

	public override void update(float t) { (target_ as CCRGBAProtocol)?.setOpacity((byte)(255 * (1 - t))); }
}

// Calls target.selector once (with no argument).
public class CCCallFunc : CCActionInstant
{
	object callTarget_;
	SEL selector_;

	public static CCCallFunc actionWithTarget(object target, SEL selector) { return new CCCallFunc { callTarget_ = target, selector_ = selector }; }

	public override void update(float t) { callTarget_.performSelector(selector_); }
}

public class CCShow : CCActionInstant
{
	public static CCShow action() { return new CCShow(); }
	public override void update(float t) { target_.setVisible(true); }
}

public class CCHide : CCActionInstant
{
	public static CCHide action() { return new CCHide(); }
	public override void update(float t) { target_.setVisible(false); }
}

// Eases run their inner action with a reshaped time.
public class CCActionEase : CCActionInterval
{
	protected CCActionInterval inner_;

	protected CCActionEase initWithAction(CCActionInterval action)
	{
		inner_ = action;
		initWithDuration(action.duration());
		return this;
	}

	public override void startWithTarget(CCNode target)
	{
		base.startWithTarget(target);
		inner_.startWithTarget(target);
	}

	public override void stop()
	{
		inner_.stop();
		base.stop();
	}

	public override void update(float t) { inner_.update(ease(t)); }
	protected virtual float ease(float t) { return t; }
}

public class CCEaseIn : CCActionEase
{
	protected float rate_;
	public static CCEaseIn actionWithAction(CCActionInterval action, float rate) { return (CCEaseIn)new CCEaseIn { rate_ = rate }.initWithAction(action); }
	protected override float ease(float t) { return StdC.powf(t, rate_); }
}

public class CCEaseOut : CCEaseIn
{
	public static new CCEaseOut actionWithAction(CCActionInterval action, float rate) { return (CCEaseOut)new CCEaseOut { rate_ = rate }.initWithAction(action); }
	protected override float ease(float t) { return StdC.powf(t, 1 / rate_); }
}

public class CCEaseSineInOut : CCActionEase
{
	public static CCEaseSineInOut actionWithAction(CCActionInterval action) { return (CCEaseSineInOut)new CCEaseSineInOut().initWithAction(action); }
	protected override float ease(float t) { return -0.5f * (StdC.cosf((float)Math.PI * t) - 1); }
}

// The base of the elastic eases: by itself it passes the time through unchanged.
public class CCEaseElastic : CCActionEase
{
	public static CCEaseElastic actionWithAction(CCActionInterval action, float period) { return (CCEaseElastic)new CCEaseElastic().initWithAction(action); }
}

// Overshoots the end a little, then settles.
public class CCEaseBackOut : CCActionEase
{
	public static CCEaseBackOut actionWithAction(CCActionInterval action) { return (CCEaseBackOut)new CCEaseBackOut().initWithAction(action); }

	protected override float ease(float t)
	{
		const float overshoot = 1.70158f;
		t -= 1;
		return t * t * ((overshoot + 1) * t + overshoot) + 1;
	}
}
