/*
 * Tests the purchase flow through the Donate component on the main menu. Store setup drops saved
 * flags for products that are not owned, buying asks the store and grants nothing unpaid, and an
 * answer that fails its check wipes the save and quits. Unlock writes the per-car grants, shows
 * the message and consumes the product. Grants are read back from JSON preferences and from flag
 * strings of 20 characters per car. Verify is checked with RSA SHA-1 signatures.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using Xunit;

public class StoreTests : GameTest
{
    /// <summary>
    /// This value is the ads preference that MenuTests expects to stop the ads and that
    /// Unlock("none_ads") writes.
    /// </summary>
    const string NoAds = "a4154f72f7d8f423d3a1c14ed15df551";

    static Donate Donate => Find("MAIN").GetComponent<Donate>();

    /// <summary>
    /// Reads cars.&lt;car&gt;.&lt;field&gt; as a string from a JSON preference such as Cars or
    /// CarsPay.
    /// </summary>
    static string Field(string key, int car, string field) => new JSONObject(PlayerPrefs.GetString(key))["cars"]["" + car][field].str;

    /// <summary>
    /// Builds count blocks of 20 characters, with block at the car's index and zeros elsewhere.
    /// Blocks(1, 19 ones + "0") gives 20 zeros, the block and 380 zeros, 420 characters in all.
    /// </summary>
    static string Blocks(int car, string block, int count = 21) => new string('0', 20 * car) + block + new string('0', 20 * (count - car - 1));

    [Fact]
    public void SetupReadsDetailsAndRestoreDropsFlagsOfProductsNotOwned()
    {
        // The ads and premium_7day flags are set but not owned, so setup deletes them.
        // premium_test_7day is set and owned, so it is kept. niva is owned in the store, yet car 1
        // stays unbought in Cars.
        PlayerPrefs.SetString("ads", NoAds);
        PlayerPrefs.SetString("premium_7day", "x");
        PlayerPrefs.SetString("premium_test_7day", "y");
        AndroidInAppPurchaseManager.TestOwn("premium_test_7day", "{}", "AAAA");
        AndroidInAppPurchaseManager.TestOwn("niva", "{\"productId\":\"niva\"}", "AAAA");
        Run("load MainMenu", "frame 3");
        Assert.Equal("niva_beep", AndroidInAppPurchaseManager.Instance.Inventory.GetProductDetails("niva_beep").Title);
        Assert.Equal("false", Field("Cars", 1, "buy"));
        Assert.False(PlayerPrefs.HasKey("ads"));
        Assert.False(PlayerPrefs.HasKey("premium_7day"));
        Assert.Equal("y", PlayerPrefs.GetString("premium_test_7day"));
    }

    [Fact]
    public void BuyAsksTheStoreOnceAndGrantsNothingUnpaid()
    {
        // gaz66 is already owned, so buying it gets no store answer. Only niva and premium_7day
        // are answered, neither with success, and nothing is granted.
        AndroidInAppPurchaseManager.TestOwn("gaz66", "{}", "AAAA");
        Run("load MainMenu", "frame 3");
        var answers = new List<BillingResult>();
        AndroidInAppPurchaseManager.ActionProductPurchased += answers.Add;
        Run("click MAIN Buy niva", "click MAIN Buy premium_7day", "click MAIN Buy gaz66", "frame 2");
        Assert.Equal(new[] { "niva", "premium_7day" }, answers.ConvertAll(a => a.purchase.SKU));
        Assert.DoesNotContain(answers, a => a.isSuccess);
        Assert.Equal("false", Field("Cars", 1, "buy"));
        Assert.Equal("false", Field("Cars", 3, "buy"));
        Assert.False(PlayerPrefs.HasKey("premium_7day"));
    }

    [Fact]
    public void PaidAnswerFailingItsCheckWipesTheSaveAndQuits()
    {
        Run("load MainMenu", "frame 3");
        // The next purchase answer carries a signature that does not verify. The Cars save is then
        // deleted and a quit is requested.
        AndroidInAppPurchaseManager.TestPayNext("{\"productId\":\"niva\"}", Convert.ToBase64String(new byte[256]));
        Run("click MAIN Buy niva", "frame 2");
        Assert.False(PlayerPrefs.HasKey("Cars"));
        Assert.True(Host.QuitRequested);
    }

    [Fact]
    public void UnlockWritesTheGrantsShowsTheMessageAndConsumes()
    {
        Run("load MainMenu", "frame 3");
        var consumed = new List<string>();
        AndroidInAppPurchaseManager.ActionProductConsumed += r => consumed.Add(r.purchase.SKU);

        // first_pay marks niva as bought in both Cars and CarsPay and shows the thanks dialog.
        // replace_pay for the same product only logs Already activated.
        Donate.Unlock("niva", "first_pay");
        Assert.Equal("true", Field("Cars", 1, "buy"));
        Assert.Equal("true", Field("CarsPay", 1, "buy"));
        Assert.True(Logged("[dialog] Thank you for your purchase: The purchase is activated.\nBonus: niva"));
        Donate.Unlock("niva", "replace_pay");
        Assert.True(Logged("[dialog] Already activated"));

        Donate.Unlock("uaz452d_tuning");
        // ls_bodybuy has one character per car; uaz452d_tuning writes 5 at index 2 and sets tuning
        // 5 for car 2.
        Assert.Equal("005000000000000000000", PlayerPrefs.GetString("ls_bodybuy"));
        Assert.Equal("5", Field("CarsPay", 2, "tuning"));
        // niva_wheels sets 19 of car 1's 20 wheel flags and selects wheel 18. niva_track then sets
        // the 20th flag and selects 19.
        Donate.Unlock("niva_wheels");
        Assert.Equal(Blocks(1, new string('1', 19) + "0"), PlayerPrefs.GetString("ls_whsbuy"));
        Assert.Equal("18", Field("Cars", 1, "wheel"));
        Donate.Unlock("niva_track");
        Assert.Equal(Blocks(1, new string('1', 20)), PlayerPrefs.GetString("ls_whsbuy"));
        Assert.Equal("19", Field("Cars", 1, "wheel"));
        Donate.Unlock("gaz66_beep");
        Assert.Equal(Blocks(3, new string('1', 19) + "0"), PlayerPrefs.GetString("ls_beepbuy"));
        Assert.Equal("6", Field("Cars", 3, "beep"));

        // zil_full fills every CarsPay field of car 4, and its 19 beep flags start at offset 80,
        // which is 4 × 20.
        Donate.Unlock("zil_full");
        foreach (var (field, value) in new[] { ("buy", "true"), ("wheel", "18"), ("tuning", "5"), ("height", "5"), ("power", "5"), ("rope", "5"), ("beep", "6") })
            Assert.Equal(value, Field("CarsPay", 4, field));
        Assert.Equal(new string('1', 19), PlayerPrefs.GetString("ls_beepbuy").Substring(80, 19));

        Donate.Unlock("none_ads");
        Assert.Equal(NoAds, PlayerPrefs.GetString("ads"));
        // Consumptions are read after a frame. Each Unlock consumes once in call order, and the
        // repeated niva counts as a second one.
        Run("frame");
        Assert.Equal(new[] { "niva", "niva", "uaz452d_tuning", "niva_wheels", "niva_track", "gaz66_beep", "zil_full", "none_ads" }, consumed);
    }

    [Fact]
    public void PremiumIsStoredOnceAndKept()
    {
        Run("load MainMenu", "frame 3");
        DateTime now = DateTime.Now;
        Donate.Unlock("premium_7day", "first_pay");
        string saved = PlayerPrefs.GetString("premium_7day");
        // The saved value is md5_crypt of the product name and a day number wrapped in fixed text.
        // The day number is Month*30 + Day + Year*360, taken from the clock at the time of the
        // call.
        Assert.Equal(crypt.md5_crypt("premium_7dayPelmerenIxralor" + (now.Month * 30 + now.Day + now.Year * 360) + "GallavikFab"), saved);
        Donate.Unlock("premium_7day", "replace_pay");
        Assert.Equal(saved, PlayerPrefs.GetString("premium_7day"));
        Assert.True(Logged("[dialog] Already activated"));
    }

    [Fact]
    public void VerifyChecksRsaSha1Signatures()
    {
        // Signs a receipt with a fresh 2048-bit key using SHA-1 and PKCS#1 v1.5 and passes the
        // public key as XML. Verify accepts the exact text and rejects a changed receipt or a
        // signature that is not base64.
        using (RSA rsa = RSA.Create(2048))
        {
            string receipt = "{\"productId\":\"niva\",\"purchaseToken\":\"t\"}";
            string signature = Convert.ToBase64String(rsa.SignData(Encoding.UTF8.GetBytes(receipt), HashAlgorithmName.SHA1, RSASignaturePadding.Pkcs1));
            string key = rsa.ToXmlString(false);
            Assert.True(Donate.Verify(receipt, signature, key));
            Assert.False(Donate.Verify(receipt.Replace("niva", "ural"), signature, key));
            Assert.False(Donate.Verify(receipt, "not base64!", key));
        }
    }
}
