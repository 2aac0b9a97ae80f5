/*
 * Offers Facebook login, name lookup and invite calls, but none does anything. isLoggedIn always
 * reports false, and getFacebookName never calls back.
 */
using System;

public class Facebook
{
	
	public void setCallbackObject(object callbackObject) {}
	public void login(object request) {}
	public bool isLoggedIn() { return false; }
	public void getFacebookName(string fb_user_id, System.Action<string, NSError> callback) {}
	public void sendInviteRequest(string invite_id) {}
	
	public void setRequestHandler(BikeRivalsRequestHandler instance) {}
}
