/*
 * Loads the Test scene. Its script logs values parsed from JSON and a news line that arrives over
 * later frames, and its accessData message logs a walk over a JSON value. Its Load button returns
 * to MainMenu, and a billing sample logs the store's setup and purchase replies.
 */
using UnityEngine;
using Xunit;

public class TestLevelTests : GameTest
{
    [Fact]
    public void TestScriptLogsJsonAndServerNewsAndGoesBack()
    {
        Run("load Test");
        Assert.True(Logged("value: \"UAZ469\""));
        Until(() => Logged("blocknews: \"Welcome to the new season of off-road races!\""));
        Find("Test").SendMessage("accessData", new JSONObject("{\"a\":[\"x\",2,true,null]}"));
        // These are the last five log lines: the key a, then each array item, with true printed as
        // True and null as NULL.
        Assert.Equal(new[] { "a", "x", "2", "True", "NULL" }, log.GetRange(log.Count - 5, 5).ToArray());
        Run("click Test Load");
        Assert.Equal("MainMenu", Application.loadedLevelName);
    }

    [Fact]
    public void BillingSampleShowsTheStoreAnswers()
    {
        // The frames after loading let store setup finish before Buy, and the frame after Buy lets
        // the failed-purchase reply arrive.
        Run("load Test", "frame 3", "click Billing Buy", "frame");
        Assert.True(Logged("[dialog] Connection Responce: 0 Setup successful"));
        Assert.True(Logged("[dialog] Success: Billing init complete inventory contains: 0 products"));
        Assert.True(Logged("[dialog] Product Purchase Failed: 1 Not paid"));
    }
}
