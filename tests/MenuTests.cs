/*
 * Drives the main menu with click, type and frame commands and reads the results from the log, the
 * saved preferences and the UI text. The areas covered are bonus codes, info pop-ups, ads and
 * rewarded video, achievements, the error-report window and analytics. Replies that arrive over
 * several frames are awaited with Until, and other results are checked straight after the click.
 */
using UnityEngine;
using Xunit;

public class MenuTests : GameTest
{
    /// <summary>
    /// The Settings preference holds a JSON string, and the fields under settings.save are read as
    /// strings, so money compares as "8000" and not as a number.
    /// </summary>
    static string Save(string field) => new JSONObject(PlayerPrefs.GetString("Settings"))["settings"]["save"][field].str;

    /// <summary>
    /// The reply to a code comes in over later frames, so frames are played until the expected
    /// dialog text is logged. If the reply never comes, Until fails after its 500 frames.
    /// </summary>
    void Code(string code, string expected)
    {
        Run("type InputFieldCode/Text " + code, "click MAIN SendCode");
        Until(() => Logged(expected));
    }

    [Fact]
    public void BonusCodesFromTheServer()
    {
        // The rewarded video first gives 3000. The 5000 from the code then brings the money to
        // 8000, while global_money shows 5000.
        Run("load MainMenu", "frame 3", "click MAIN showRewardedVideo");
        Code("MONEY5000", "[dialog] Information!: \nYou will be credited 5000 money.");
        Assert.Equal("8000", Save("money"));
        Assert.Equal("5000", Save("global_money"));
        Assert.Equal("8000", TextAt("BalanceText"));
        // Sending the same code a second time gets the already-used answer, not a second credit.
        Code("MONEY5000", "[dialog] Attention!: This code has already been used.");
        Code("NOSUCHCODE", "[dialog] Attention!: This code does not exist.");
        Code("OLDCODE", "[dialog] Attention!: This code can no longer be used.");
        Code("URALCAR", "[dialog] Bonus: ural");
        // URALCAR marks car 9 as bought in CarsPay, stored as the string "true".
        Assert.Equal("true", new JSONObject(PlayerPrefs.GetString("CarsPay"))["cars"]["9"]["buy"].str);
    }

    [Fact]
    public void InfoPopUps()
    {
        // Each of the three buttons logs one info dialog; the gold option logs "Error #52" as its
        // text.
        Run("load MainMenu", "click MAIN OtherBuy none_ads", "click MAIN OtherBuy gold", "click MAIN BuyPackCar ural");
        Assert.True(Logged("[dialog] Information: This option removes all ads from the game."));
        Assert.True(Logged("[dialog] Information: Error #52"));
        Assert.True(Logged("[dialog] Information: This package activates\n - Car - Ural-4320\n - all tuning"));
    }

    [Fact]
    public void AdsShowUnlessRemovedAndRewardedVideoCredits()
    {
        // The logged type numbers are compared exactly as written; showBanner logs 8 and
        // hideBanner logs 4.
        Run("load MainMenu", "click MAIN showInterstitial", "click MAIN showSkippableVideo", "click MAIN showBanner", "click MAIN hideBanner");
        Assert.True(Logged("[ad] shown: type 1, interstitial_button_click"));
        Assert.True(Logged("[ad] shown: type 2, skippable_video_button_click"));
        Assert.True(Logged("[ad] shown: type 8, banner_button_click"));
        Assert.True(Logged("[ad] hidden: type 4"));
        Run("click MAIN showInterstitialOrVideo");
        Assert.True(Logged("[ad] shown: type 1, default"));

        // Each rewarded video adds 3000 to the saved money and to the balance text.
        Run("click MAIN showRewardedVideo");
        Assert.Equal("3000", Save("money"));
        Assert.Equal("3000", TextAt("BalanceText"));
        Assert.True(Logged("[dialog] Reward: You get: 3000 coins"));

        // The log is cleared so that the check below sees only what the following clicks produce.
        log.Clear();
        // With the ads preference holding StoreTests' NoAds value, none of the three show calls
        // logs an ad, even after two more frames.
        PlayerPrefs.SetString("ads", "a4154f72f7d8f423d3a1c14ed15df551");
        Run("click MAIN showInterstitial", "click MAIN showSkippableVideo", "click MAIN showInterstitialOrVideo", "frame 2");
        Assert.False(Logged("[ad] shown"));
    }

    [Fact]
    public void AwardShowsItsAd()
    {
        Run("load MainMenu", "click Award ShowAds");
        Assert.True(Logged("[ad] AdColony video shown"));
    }

    [Fact]
    public void AchievementsSignInWhenNeeded()
    {
        // Two UnlockSteps calls are reported as "drive 2 steps". Reset with a name clears only
        // that achievement, and Reset with no name clears all of them, which leaves the bare
        // "[achievements] " line.
        Run("load MainMenu", "click MAIN ShowAchievementWindow", "frame 2");
        Achievements.Unlock("first");
        Achievements.UnlockSteps("drive");
        Achievements.UnlockSteps("drive");
        Run("click MAIN ShowAchievementWindow");
        Assert.True(Logged("[achievements] first unlocked, drive 2 steps"));
        Run("click MAIN Reset first", "click MAIN ShowAchievementWindow");
        Assert.True(Logged("[achievements] drive 2 steps"));
        Run("click MAIN Reset", "click MAIN ShowAchievementWindow");
        Assert.Equal("[achievements] ", log[log.Count - 1]);
    }

    [Fact]
    public void NoAccountMessageAfterTwoFailedSignIns()
    {
        GooglePlayConnection.TestRemoveAccount();
        // With the account removed, the first two opens log nothing about it, and the third brings
        // the No account dialog.
        Run("load MainMenu", "click MAIN ShowAchievementWindow", "click MAIN ShowAchievementWindow");
        Assert.False(Logged("No account"));
        Run("click MAIN ShowAchievementWindow");
        Assert.True(Logged("[dialog] No account: Sign in to a Google account"));
    }

    [Fact]
    public void ErrorLogWindowAndAnalytics()
    {
        Run("load MainMenu", "click Reporter OpenWindow");
        string text = "Reporter/CanvasReport/Window/ScrollView/Viewport/Content/Text";
        Debug.LogError("first failure");
        Assert.Contains("first failure", TextAt(text));
        Run("click Reporter CleanText");
        Debug.LogError("second failure");
        Assert.Contains("second failure", TextAt(text));
        Assert.DoesNotContain("first failure", TextAt(text));
        Run("click Reporter FontsChange +");
        // One FontsChange + click leaves the report text at size 19.
        Assert.Equal(19, Find(text).GetComponent<UnityEngine.UI.Text>().fontSize);
        Run("click Reporter CloseWindow");
        // CloseWindow removes the report window but keeps the button that opens it.
        Assert.False(Find("Reporter/CanvasReport/ButtonOpen") == null);
        Assert.Null(Find("Reporter/CanvasReport/Window"));

        var reporter = Find("Reporter").GetComponent<ReporterAG>();
        // SendEvent joins its parts with slashes. SendEventLong joins the first three the same way
        // and writes the last two as name=value, which gives race/end/map_1 coins=700.
        reporter.SendEvent(new[] { "menu", "click", "shop" });
        reporter.SendEventLong(new[] { "race", "end", "map_1", "coins", "700" });
        reporter.SendView("garage");
        Assert.True(Logged("[analytics] event menu/click/shop"));
        Assert.True(Logged("[analytics] event race/end/map_1 coins=700"));
        Assert.True(Logged("[analytics] view garage"));
    }
}
