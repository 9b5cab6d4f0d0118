/*
 * Wraps Google Play Games achievement calls behind a connection check, and opens the achievements
 * screen, reconnecting when it can't. Unlock and UnlockSteps are static and act only when the
 * connection is in the connected state and a player is loaded; otherwise the request is dropped
 * without notice. ShowAchievementWindow counts its failures on the instance. For the first two
 * failures it reconnects and waits for ActionConnectionResultReceived to try again; later failures
 * show a localized no-account message.
 */
using UnityEngine;

public class Achievements : MonoBehaviour {
	/// <summary>
	/// Counts failed opening attempts over this component's lifetime; with the check below, only
	/// the first and second failures start a reconnect.
	/// </summary>
	int count_enter = 0;
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	public static void Unlock(string achievement_id){
		if (GooglePlayConnection.State == GPConnectionState.STATE_CONNECTED) {
			GooglePlayerTemplate player = SA.Common.Pattern.Singleton<GooglePlayManager>.Instance.player;
			if (player != null){
				SA.Common.Pattern.Singleton<GooglePlayManager>.Instance.UnlockAchievementById(achievement_id);
			}
		}
	}
	public static void UnlockSteps(string achievement_id){
		if (GooglePlayConnection.State == GPConnectionState.STATE_CONNECTED) {
			GooglePlayerTemplate player = SA.Common.Pattern.Singleton<GooglePlayManager>.Instance.player;
			if (player != null){
				// Advances an incremental achievement by one step per call.
				SA.Common.Pattern.Singleton<GooglePlayManager>.Instance.IncrementAchievementById(achievement_id, 1);
			}
		}
	}
	public static void Check(){}
	/// <summary>
	/// The literal string "null" is the sentinel for resetting every achievement; any other id
	/// resets just that one.
	/// </summary>
	public void Reset(string achievement_id = "null"){
		if(achievement_id != "null") SA.Common.Pattern.Singleton<GooglePlayManager>.Instance.ResetAchievement(achievement_id); 
		else  SA.Common.Pattern.Singleton<GooglePlayManager>.Instance.ResetAllAchievements();
	}
	public void ShowAchievementWindow(){
		bool success = false;
		if (GooglePlayConnection.State == GPConnectionState.STATE_CONNECTED)
		{
			GooglePlayerTemplate player = SA.Common.Pattern.Singleton<GooglePlayManager>.Instance.player;
			
			if ( player != null)
			{
				success = true;
				SA.Common.Pattern.Singleton<GooglePlayManager>.Instance.ShowAchievementsUI();
			}
			else
			{
				success = false;		
			}
		}
		else
		{
			success = false;	
		}

		
		if (!success){
			count_enter++;
			if(count_enter <= 2){
				if(GooglePlayConnection.State == GPConnectionState.STATE_CONNECTED){
					SA.Common.Pattern.Singleton<GooglePlayConnection>.Instance.Disconnect();
					// Subscribed before Connect so the result of this connection attempt reaches
					// the handler.
					GooglePlayConnection.ActionConnectionResultReceived += ActionConnectionResultReceived;
					SA.Common.Pattern.Singleton<GooglePlayConnection>.Instance.Connect();
				} else {
					GooglePlayConnection.ActionConnectionResultReceived += ActionConnectionResultReceived;
					SA.Common.Pattern.Singleton<GooglePlayConnection>.Instance.Connect();
				}
			} else {
				AndroidMessage.Create("" + Lang.mess["error3_no_account_title"],"" + Lang.mess["error3_no_account_text"],"" + Lang.mess["i_understand"]);
			}
		}
	}
	void ActionConnectionResultReceived(GooglePlayConnectionResult result) {
		// Unsubscribes first so each reconnect produces at most one retry; a successful retry
		// shows the window and leaves count_enter unchanged.
		GooglePlayConnection.ActionConnectionResultReceived -= ActionConnectionResultReceived;
		
		if(result.IsSuccess) {
			var player = SA.Common.Pattern.Singleton<GooglePlayManager>.Instance.player;
			
			if (player != null){
				ShowAchievementWindow();
			}
		}
	}
}
