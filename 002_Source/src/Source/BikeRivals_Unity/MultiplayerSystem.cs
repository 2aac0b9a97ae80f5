/*
 * Multiplayer challenge and login interface whose only state is the pending challenge:
 * setPendingChallenge stores it and pendingChallenge reads it back. Every list query returns null
 * and both counts return zero, so callers must cope with null lists. Login always reports logged
 * out, removing a their-turn challenge and consuming a retry always succeed, and the retry count
 * is always 1. Calls that take a handler never invoke it, so code waiting on that callback gets
 * none.
 */
using System;

public class MultiplayerSystem
{
	/// <summary>
	/// Public, so it can also be assigned directly, bypassing setPendingChallenge; both routes
	/// share this one value.
	/// </summary>
	public Challenge PendingChallenge;

	public NSMutableDictionary friendsList() { return null; }
	public NSMutableDictionary friendsPlayingList() { return null; }
	public NSMutableArray challengesMyTurn() { return null; }
	public NSMutableArray challengesTheirTurn() { return null; }
	public int myTurnChallengeCount() { return 0; }
	public int theirTurnChallengeCount() { return 0; }

	public void setPendingChallenge(Challenge challenge) { PendingChallenge = challenge; }
	public void playChallenge(Challenge challenge) {}
	public void addDeletingChallenge(Challenge challenge) {}
	public bool removeChallengeTheirTurn(Challenge challenge) { return true; }
	public void removeChallengeMyTurn(Challenge challenge) {}
	public void addChallengeTheirTurn(Challenge challenge) {}
	public void SendChallenge(Challenge challenge, object context) {}
	public void pokeChallenge(string challengeId, System.Action<ErrorState> handler) {}
	public void processOutOfRetries(System.Action<bool> handler, CCNode parent) {}
	public void sendToTop(object item) {}
	public void registerAPNTokenWithServer(string token) {}
	public void refillRetry() {}
	public LoginState loginState() { return LoginState.LS_LOGGEDOUT; }
	public void GetRandomGameWithHandler(System.Action<ErrorState, NSError> handler) {}
	public void processFacebookPostLoginWithHandler(System.Action<ErrorState> handler) {}
	public void guestLogin(System.Action<bool> handler) {}
	public void updateIndexes() {}
	public void facebookLogout() {}

	internal Challenge pendingChallenge() { return PendingChallenge; }
	internal void syncChallenges() {}
	internal bool consumeRetry() { return true; }
	internal int retryCount() { return 1; }
	internal void giveUpRunningChallenges() {}
	internal void setupNextExpiringChallengeNotification() {}
}
