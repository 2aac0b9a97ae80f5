/*
 * Queues banner notifications so that only one popup is on screen at a time. addGameNotification
 * and addAchievementNotification show a popup at once when idle, and otherwise append it to
 * popupList_. Each popup reports back through popupDisplayFinished, which removes it and shows the
 * next queued one in arrival order, or clears showingPopup_ when the queue is empty.
 */
using System;

public class NotificationPopupManager : NSObject
{
	protected NSMutableArray popupList_;
	
	protected bool showingPopup_;
	
	public override object init ()
	{
		if (base.init() != null) {
			popupList_ = (NSMutableArray)new NSMutableArray().init();
		}
		return this;
	}
	
	/// <summary>
	/// Shows a fixed achievement popup directly, bypassing both the queue and showingPopup_.
	/// </summary>
	public void display ()
	{
		AchievementPopup achievementPopup = (AchievementPopup)((AchievementPopup)new AchievementPopup().init());
		achievementPopup.Delegate = this;
		achievementPopup.ImageName = "a_intoxicated.png";
		achievementPopup.Text = "Intoxicated";
		achievementPopup.load();
		achievementPopup.display();
		CCLayer topLayer = global.MANAGER.topLayer();
		topLayer.addChild(achievementPopup, 1000);
		CGSize screenSize = Device.getScreenSize();
		achievementPopup.setPosition(new CGPoint(screenSize.width * 0.5f, screenSize.height * 0.82f));
	}
	
	/// <summary>
	/// Both popup kinds go on the top layer at z 1000, centred horizontally at 82 percent of the
	/// screen height.
	/// </summary>
	public void displayPopup (NotificationInfo notificationInfo)
	{
		CCLayer topLayer = global.MANAGER.topLayer();
		CGSize screenSize = Device.getScreenSize();
		showingPopup_ = true;
		if (notificationInfo.NotificationType == NotificationType.NTYPE_GAMENOTIFICATION) {
			NotificationPopup notificationPopup = (NotificationPopup)((NotificationPopup)new NotificationPopup().init());
			notificationPopup.Delegate = this;
			notificationPopup.Text = notificationInfo.Text;
            notificationPopup.Fbid = notificationInfo.Fbid;
			topLayer.addChild(notificationPopup, 1000);
			notificationPopup.setPosition(new CGPoint(screenSize.width * 0.5f, screenSize.height * 0.82f));
			notificationPopup.load();
			notificationPopup.display();
		}
		else {
			AchievementPopup achievementPopup = (AchievementPopup)((AchievementPopup)new AchievementPopup().init());
			achievementPopup.Delegate = this;
			achievementPopup.ImageName = notificationInfo.ImageName;
			achievementPopup.Text = notificationInfo.Text;
			topLayer.addChild(achievementPopup, 1000);
			achievementPopup.setPosition(new CGPoint(screenSize.width * 0.5f, screenSize.height * 0.82f));
			achievementPopup.load();
			achievementPopup.display();
		}
	}
	
	public void addGameNotification (string text, string fbid)
	{
		NotificationInfo notificationInfo = (NotificationInfo)((NotificationInfo)new NotificationInfo().init());
		notificationInfo.Text = text;
		notificationInfo.Fbid = fbid;
		notificationInfo.NotificationType = NotificationType.NTYPE_GAMENOTIFICATION;
        if (!showingPopup_) {
			displayPopup(notificationInfo);
		}
		else {
			popupList_.addObject(notificationInfo);
		}
    }
	
	public void addAchievementNotification (string achievementID, string text)
	{
		NotificationInfo notificationInfo = (NotificationInfo)((NotificationInfo)new NotificationInfo().init());
		notificationInfo.Text = text;
		// The image name follows a_<id>.png, e.g. id intoxicated gives a_intoxicated.png.
		notificationInfo.ImageName = NSString.stringWithFormat("a_%@.png", new object[]{achievementID});
		notificationInfo.NotificationType = NotificationType.NTYPE_ACHIEVEMENT;
		if (!showingPopup_) {
			displayPopup(notificationInfo);
		}
		else {
			popupList_.addObject(notificationInfo);
		}
	}
	
	public void displayNextPendingPopup ()
	{
		if (((NSMutableArray)popupList_).count() > 0) {
			NotificationInfo ni = (NotificationInfo)((NSMutableArray)popupList_).objectAtIndex(0);
			((NSMutableArray)popupList_).removeObjectAtIndex(0);
			displayPopup(ni);
		}
		else {
			showingPopup_ = false;
		}
	}
	
	/// <summary>
	/// Cleanup true also stops the popup's scheduled selectors and actions as it leaves the tree,
	/// before the next popup is shown.
	/// </summary>
	public void popupDisplayFinished (NotificationPopup popup)
	{
		((CCNode)popup).removeFromParentAndCleanup(true);
		displayNextPendingPopup();
	}
}
