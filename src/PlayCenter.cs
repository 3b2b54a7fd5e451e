/*
 * Wraps Prime31's PlayGameServices in static calls; the static constructor initializes the service
 * once, before any member is first used.
 */
using UnityEngine;
using Prime31;


public static class PlayCenter  {

	static PlayCenter () {
		
		PlayGameServices.init( "YOUR_CLIENT_ID.apps.googleusercontent.com", true, true, true );
	}


	public static void Authenticate() {
		PlayGameServices.authenticate();
	}


	public static void AttemptSilentAuthentication() {
		PlayGameServices.attemptSilentAuthentication();
	}
	
	
	public static void SignOut() {
		PlayGameServices.signOut();
	}

	
	public static bool IsSignedIn() {
		return PlayGameServices.isSignedIn();
	}
	
	
	public static void ShowAchievements() {
		// When signed in, a silent authentication is attempted before the UI opens; otherwise only
		// interactive sign-in starts and nothing is shown, so the caller must request the screen
		// again. Both leaderboard methods below follow the same pattern.
		if ( PlayGameServices.isSignedIn()){
			PlayGameServices.attemptSilentAuthentication();
			PlayGameServices.showAchievements();
		}else{
			PlayGameServices.authenticate();
		}
	}
	
	
	public static void ShowLeaderboards() {
		if ( PlayGameServices.isSignedIn()){
			PlayGameServices.attemptSilentAuthentication();
			PlayGameServices.showLeaderboards();
		}else{
			PlayGameServices.authenticate();
		}
	}
	
	
	public static void ShowLeaderboard( string leaderboardId ) {
		if ( PlayGameServices.isSignedIn()){
			PlayGameServices.attemptSilentAuthentication();
			PlayGameServices.showLeaderboard( leaderboardId );
		}else{
			PlayGameServices.authenticate();
		}
	}
	
	
	public static void SubmitScore( string leaderboardId, long score ) {
		// Unlike the Show methods, submitting scores and incrementing achievements or events do
		// not check sign-in first.
		PlayGameServices.submitScore( leaderboardId, score, string.Empty );
	}

	
	public static void IncrementAchievement( string achievementId, int numSteps ) {
		PlayGameServices.incrementAchievement( achievementId, numSteps );
	}


	public static void IncrementEvent( string eventId, int steps ) {
		PlayGameServices.incrementEvent( eventId, steps );
	}


	public static void unlockAchievement (string achievementId) {
		PlayGameServices.unlockAchievement( achievementId, true );
	}
}
