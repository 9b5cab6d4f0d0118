// Stand-in for the Android native plug-in's Google Play sign-in, achievements and analytics.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public enum GPConnectionState { STATE_UNCONFIGURED, STATE_DISCONNECTED, STATE_CONNECTING, STATE_CONNECTED }

public class GooglePlayConnectionResult
{
    public bool IsSuccess;
}

public class GooglePlayerTemplate
{
}

public class GooglePlayConnection : SA.Common.Pattern.Singleton<GooglePlayConnection>
{
    public static event Action<GooglePlayConnectionResult> ActionConnectionResultReceived;
    public static GPConnectionState State { get; private set; } = GPConnectionState.STATE_DISCONNECTED;
    static bool deviceHasAccount = true;

    /// <summary>Signs in the device's account on a later frame.</summary>
    public void Connect()
    {
        // Unlike real sign-in, no account picker appears, and it succeeds unless TestRemoveAccount
        // was called.
        State = GPConnectionState.STATE_CONNECTING;
        Answer(() =>
        {
            State = deviceHasAccount ? GPConnectionState.STATE_CONNECTED : GPConnectionState.STATE_DISCONNECTED;
            SA.Common.Pattern.Singleton<GooglePlayManager>.Instance.player = deviceHasAccount ? new GooglePlayerTemplate() : null;
            ActionConnectionResultReceived?.Invoke(new GooglePlayConnectionResult { IsSuccess = deviceHasAccount });
        });
    }

    public void Disconnect()
    {
        State = GPConnectionState.STATE_DISCONNECTED;
        SA.Common.Pattern.Singleton<GooglePlayManager>.Instance.player = null;
    }

    /// <summary>For a test's own call only: sign-in fails, as on a device with no account.</summary>
    public static void TestRemoveAccount() => deviceHasAccount = false;

    internal static void ResetAccount()
    {
        ActionConnectionResultReceived = null;
        State = GPConnectionState.STATE_DISCONNECTED;
        deviceHasAccount = true;
    }
}

public class GooglePlayManager : SA.Common.Pattern.Singleton<GooglePlayManager>
{
    public GooglePlayerTemplate player;
    readonly Dictionary<string, int> achievements = new Dictionary<string, int>();

    /// <summary>
    /// Unlike Google Play, this stub keeps achievements only in this dictionary, where -1 means
    /// unlocked.
    /// </summary>
    public void UnlockAchievementById(string id) => achievements[id] = -1;

    public void IncrementAchievementById(string id, int steps)
    {
        achievements.TryGetValue(id, out int done);
        if (done >= 0) achievements[id] = done + steps;
    }

    public void ResetAchievement(string id) => achievements.Remove(id);

    public void ResetAllAchievements() => achievements.Clear();

    /// <summary>
    /// This stub writes the tallies to the log, whereas the real call opens Google Play's
    /// achievements screen.
    /// </summary>
    public void ShowAchievementsUI() =>
        Debug.Log("[achievements] " + string.Join(", ", achievements.Select(a => a.Key + (a.Value < 0 ? " unlocked" : " " + a.Value + " steps"))));
}

public class AndroidGoogleAnalytics : SA.Common.Pattern.Singleton<AndroidGoogleAnalytics>
{
    public void SendEvent(string category, string action, string label) => Debug.Log("[analytics] event " + category + "/" + action + "/" + label);

    public void SendEvent(string category, string action, string label, string metricName, string metricValue) =>
        Debug.Log("[analytics] event " + category + "/" + action + "/" + label + " " + metricName + "=" + metricValue);

    public void SendView(string appScreen) => Debug.Log("[analytics] view " + appScreen);
}
