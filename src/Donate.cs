/*
 * Handles Google Play in-app purchases through AndroidInAppPurchaseManager and grants what they
 * buy in saved game data. On Awake it registers the car, upgrade, ad and subscription SKUs, hooks
 * billing events and loads the store. When billing connects, it fetches product details and grants
 * again every owned purchase whose signature checks out against the embedded RSA public key. It
 * then deletes local flags for subscriptions or ad removal that are not owned, and sets init. Buy
 * starts a purchase; a successful purchase is verified and passed to Unlock, which edits the Cars
 * and CarsPay JSON and the ls_* progress strings in PlayerPrefs and then consumes the SKU.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Security.Cryptography;
using System;
using System.Text;

public class Donate : MonoBehaviour {

    /// <summary>
    /// SKU for ad removal. Unlock writes the "ads" pref for it, and OnRetriveProductsFinised
    /// deletes that pref when the SKU is not owned.
    /// </summary>
    public const string COINS_ITEM = "none_ads";
    public const string BONUS_TRACK = "";

    bool cheater;
    /// <summary>
    /// SKU of the pending purchase, kept so Update and the connection callback can retry it.
    /// </summary>
    string action_buy = "";

    /// <summary>
    /// Parsed copy of the "Cars" pref. BuyNext and Unlock reload it on every call, so edits last
    /// only until the next reload unless Unlock saves them.
    /// </summary>
    public JSONObject jsonCars;
    /// <summary>
    /// Second JSON copy. Unlock loads it from "CarsPay", gives it the same field edits as jsonCars
    /// and saves it back under "CarsPay".
    /// </summary>
    public JSONObject jsonCarsPay;

    String[] cars;

    /// <summary>
    /// Becomes true once billing setup succeeds. While it is false, Update calls Buy every frame
    /// for a pending purchase.
    /// </summary>
    bool connect_pay;
    /// <summary>
    /// Becomes true after owned purchases have been restored. While it is false, BuyNext calls
    /// LoadStoreGP again first.
    /// </summary>
    bool init;
    /// <summary>
    /// True from Buy until a verified purchase reaches OnProductPurchased.
    /// </summary>
    bool go_buy;

    /// <summary>
    /// XML RSA public key that Verify uses for every purchase signature check.
    /// </summary>
    string rsa_key = "<RSAKeyValue><Modulus>lwpI/mjqCLJbW2WBXrgR0TaEAhBJIlwMN5koN8SzJyqUn1NAdKMtlL6XYNtTreUxUsA4Pz84eQCxY3tD7KXwuBQHDyy3e9qrooIzODzEdtS7xCXEtgxUcP1paKm7G3XzTgJ861OBUfML6Kj4kydHCXLFpCwY38tNDUZwGYP7zwAIeXlMh0KaDsxxT9UByhv9x+pmAEtmlHfyIC0ufZNjsVtep1sklFrAu3oiOIyMU557PbGs+2SgnWIjDBjbNR+y8tPilhMj3muprIklyA26BUHjZo9jpt5mIiGrwHXTk/EdfR2aA4SNR6YcFt7ZQU3mSBqPfxIfwQsx4rByYfDN4w==</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>";
    /// <summary>
    /// Value written to a car's wheel field by the _wheels and _full unlocks; the _track unlock
    /// writes 19 instead.
    /// </summary>
    public static int max_wheels = 18;
    /// <summary>
    /// Value written to a car's beep field by the _beep and _full unlocks.
    /// </summary>
    public static int max_beeps = 6;


    /// <summary>
    /// Set true when the store loads and at the end of each Unlock; nothing in this class sets it
    /// false.
    /// </summary>
    public static bool end_operation = true;


    void Awake()
    {
        LoadStoreGP();
    }

    void LoadStoreGP()
    {
        
        end_operation = true;

        // Each base name gets six SKUs: itself, _full, _wheels, _tuning, _track and _beep, so 21
        // cars register 126 products, with the ad and premium SKUs beside them.
        cars = new String[21];
        cars[0] = "uaz469";
        cars[1] = "niva";
        cars[2] = "uaz452d";
        cars[3] = "gaz66";
        cars[4] = "zil";
        cars[5] = "zil130";
        cars[6] = "kamaz";
        cars[7] = "tiger";
        cars[8] = "paz";
        cars[9] = "ural";
        cars[10] = "maz509";
        cars[11] = "kamaz6520";
        cars[12] = "zil4545";
        cars[13] = "tatra813";
        cars[14] = "dt75";
        cars[15] = "kraz255";
        cars[16] = "mtz80";
        cars[17] = "zis5";
        cars[18] = "maz7310";
        cars[19] = "uaz452";
        cars[20] = "uazpatriot";

        for (int a = 0; a < cars.Length; a++)
        {
            AndroidInAppPurchaseManager.Instance.AddProduct(cars[a]);
        }
        for (int a = 0; a < cars.Length; a++)
        {
            AndroidInAppPurchaseManager.Instance.AddProduct(cars[a] + "_full");
        }
        for (int a = 0; a < cars.Length; a++)
        {
            AndroidInAppPurchaseManager.Instance.AddProduct(cars[a] + "_wheels");
        }
        for (int a = 0; a < cars.Length; a++)
        {
            AndroidInAppPurchaseManager.Instance.AddProduct(cars[a] + "_tuning");
        }
        for (int a = 0; a < cars.Length; a++)
        {
            AndroidInAppPurchaseManager.Instance.AddProduct(cars[a] + "_track");
        }
        for (int a = 0; a < cars.Length; a++) AndroidInAppPurchaseManager.Instance.AddProduct(cars[a] + "_beep");
        foreach (String sku in new String[] { COINS_ITEM, "none_ads_7day", "premium_7day", "premium_test_7day" }) AndroidInAppPurchaseManager.Instance.AddProduct(sku);

       

        // OnBillingConnected removes its own handler, but the purchase and consume handlers stay
        // attached and are added again each time LoadStoreGP runs.
        AndroidInAppPurchaseManager.ActionProductPurchased += OnProductPurchased;
        AndroidInAppPurchaseManager.ActionProductConsumed += OnProductConsumed;
        AndroidInAppPurchaseManager.ActionBillingSetupFinished += OnBillingConnected;

        // Starts the billing connection; the flow continues in OnBillingConnected.
        AndroidInAppPurchaseManager.Instance.LoadStore();
    }

    
    /// <summary>
    /// Only sets the flag; nothing in this class reads cheater.
    /// </summary>
    public void OnInjectionDetected()
    {
        cheater = true;
    }

    /// <summary>
    /// Records the SKU and tries the purchase at once. It then sets go_buy so Update repeats the
    /// attempt every frame until billing has connected.
    /// </summary>
    public void Buy(string action)
    {
        action_buy = action;

        BuyNext(action);

        go_buy = true;
    }

    /// <summary>
    /// Google Play sign-in callback. It removes itself, then retries the stored purchase only if
    /// sign-in succeeded and a player is available.
    /// </summary>
    void ActionConnectionResultReceived(GooglePlayConnectionResult result)
    {

        GooglePlayConnection.ActionConnectionResultReceived -= ActionConnectionResultReceived;

        if (result.IsSuccess)
        {
            var player = GooglePlayManager.Instance.player;
            if (player != null)
            {
                BuyNext(action_buy);
            }
        }
    }

    /// <summary>
    /// Either restores an owned SKU or starts a new purchase. An owned SKU is granted again through
    /// Unlock only if its stored signature verifies. Otherwise the three timed SKUs use "subscribe"
    /// and all others use "purchase". A car-based SKU is sent only when it equals a lang_name in
    /// the saved Cars list, either bare or with one of the known suffixes.
    /// </summary>
    void BuyNext(string action)
    {

        if (!init) LoadStoreGP();

        // Once this is true, the next loop pass sends the request. The special SKUs set it before
        // the loop, so they go out on the first pass, provided the Cars list has at least one
        // entry.
        bool is_car = false;

        if (AndroidInAppPurchaseManager.Instance.Inventory.IsProductPurchased(action))
        {          
            if (IsPurchaseVerified(action)) Unlock(action, "replace_pay");
            is_car = true;
        }
        else
        {                    
            String actionCmd = "purchase";

            switch (action)
            {
                case COINS_ITEM: { is_car = true; break; }
                case "none_ads_7day": { is_car = true; actionCmd = "subscribe"; break; }
                case "premium_7day": { is_car = true; actionCmd = "subscribe"; break; }
                case "premium_test_7day": { is_car = true; actionCmd = "subscribe"; break; }
            }
            
            jsonCars = new JSONObject(PlayerPrefs.GetString("Cars"));
            jsonCarsPay = new JSONObject(PlayerPrefs.GetString("Cars"));

            for (int a = 0; a < jsonCars["cars"].list.Count; a++)
            {
                // For a lang_name of "niva", this test and the next five match "niva",
                // "niva_tuning", "niva_wheels", "niva_full", "niva_track" and "niva_beep".
                if (jsonCars["cars"][""+a]["lang_name"].ToString().Replace("\"", "") == action) { is_car = true; }
                if (jsonCars["cars"][""+a]["lang_name"].ToString().Replace("\"", "")  + "_tuning" == action) { is_car = true; }
                if (jsonCars["cars"][""+a]["lang_name"].ToString().Replace("\"", "")  + "_wheels" == action) { is_car = true; }
                if (jsonCars["cars"][""+a]["lang_name"].ToString().Replace("\"", "")  + "_full" == action) { is_car = true; }
                if (jsonCars["cars"][""+a]["lang_name"].ToString().Replace("\"", "")  + "_track" == action) { is_car = true; }
                if (jsonCars["cars"][""+a]["lang_name"].ToString().Replace("\"", "") + "_beep" == action) { is_car = true; }

                if (is_car)
                {
                    // Fixed text with three random numbers from 0 to 998, built fresh for each
                    // request and passed as the second argument to Purchase or Subscribe.
                    string MosquitoPass = "312ds-" + UnityEngine.Random.Range(0, 999) + "-ffAAsfr4dd-" + UnityEngine.Random.Range(0, 999) + "-43dsav31Vvsdaw-" + UnityEngine.Random.Range(0, 999) + "-e312d3";
                    if (actionCmd == "subscribe") AndroidInAppPurchaseManager.Instance.Subscribe(action, MosquitoPass); else AndroidInAppPurchaseManager.Instance.Purchase(action, MosquitoPass);
                    // Stops after the first send, so each call makes at most one request.
                    break;
                }
            }
        }       

    }


    /// <summary>
    /// Grants the bought item and shows a message that depends on action. "first_pay" and
    /// "replace_pay" count as paid grants and unlock the first-purchase achievement.
    /// "check_in_enter" and "bonus_activate" suppress the purchase messages, and "bonus_activate"
    /// shows the bonus title instead. Any other value grants without a message.
    /// </summary>
    public void Unlock(string _productIdentifier, string action = "none")
    {
        // The store title is read first and is used only in the first_pay and bonus_activate
        // messages.
        string title = AndroidInAppPurchaseManager.Instance.Inventory.GetProductDetails(_productIdentifier).Title;        
        bool enter = false;
        bool first_pay = false;

        if (action == "replace_pay" || action == "first_pay") first_pay = true;

        if (action == "check_in_enter")
        {
            enter = true;
        }

        if (action == "bonus_activate")
        {
            enter = true;
        }

        // True when this call changed saved state; the last matching branch decides it. When it is
        // false because the item was already granted, replace_pay shows the already-activated
        // message instead.
        bool alert_massage = false;

        if (first_pay)
        {
            Achievements.Unlock("ACHIEVEMENT_ID_FIRST_PURCHASE");
        }

        switch (_productIdentifier)
        {
            case COINS_ITEM: { alert_massage = true; if (PlayerPrefs.GetString("ads") != "a4154f72f7d8f423d3a1c14ed15df551") { PlayerPrefs.SetString("ads", "a4154f72f7d8f423d3a1c14ed15df551"); } else { alert_massage = false; } break; }
            case "none_ads_7day": { alert_massage = true; break; }
            // Stores an MD5 of the SKU name, fixed text and a day count of month*30 + day +
            // year*360. The key is written only if it is absent, so a restore keeps the first
            // stored value. The premium achievement unlocks only for paid grants.
            case "premium_7day": { alert_massage = true; if (!PlayerPrefs.HasKey("premium_7day")) { int m = int.Parse(DateTime.Now.ToString("MM")); int d = int.Parse("" + DateTime.Now.ToString("dd")); int y = int.Parse("" + DateTime.Now.ToString("yyyy"));  int outdate = m * 30 + d + y * 360; string save = crypt.md5_crypt("premium_7dayPelmerenIxralor" + outdate + "GallavikFab"); PlayerPrefs.SetString("premium_7day", "" + save);
                        if (first_pay)
                        {
                            Achievements.Unlock("ACHIEVEMENT_ID_PREMIUM");
                        }
                    } else { alert_massage = false; } break;
            }
            // Same scheme for the test subscription, without an achievement.
            case "premium_test_7day": { alert_massage = true; if (!PlayerPrefs.HasKey("premium_test_7day")) { int m = int.Parse(DateTime.Now.ToString("MM")); int d = int.Parse("" + DateTime.Now.ToString("dd")); int y = int.Parse("" + DateTime.Now.ToString("yyyy"));  int outdate = m * 30 + d + y * 360; string save = crypt.md5_crypt("premium_test_7dayPelmerenIxralor" + outdate + "GallavikFab"); PlayerPrefs.SetString("premium_test_7day", "" + save); } else { alert_massage = false; } break; }
        }

        jsonCars = new JSONObject(PlayerPrefs.GetString("Cars"));
        jsonCarsPay = new JSONObject(PlayerPrefs.GetString("CarsPay"));

        // Each car entry is matched by its lang_name against the bare SKU and each suffix. Index a
        // is both the entry's key and the car's slot in the ls_* strings.
        for (int a = 0; a < jsonCars["cars"].list.Count; a++)
        {
            if (jsonCars["cars"][""+a]["lang_name"].ToString().Replace("\"", "") == _productIdentifier)
            {
                alert_massage = true;

                // The field is compared as text after quotes are stripped, so a stored boolean
                // true and the string "true" both count as bought.
                if ("" + jsonCars["cars"][""+a]["buy"].ToString().Replace("\"", "") == "false")
                {
                    jsonCarsPay["cars"][""+a].SetField("buy", "true");
                    jsonCars["cars"][""+a].SetField("buy", "true");
                }
                else
                {
                    alert_massage = false;
                }

            }

            if (jsonCars["cars"][""+a]["lang_name"].ToString().Replace("\"", "") + "_tuning" == _productIdentifier)
            {
                alert_massage = true;
                if ("" + jsonCars["cars"][""+a]["tuning"].ToString().Replace("\"", "") != "5")
                {
                    jsonCarsPay["cars"][""+a].SetField("tuning", "5");
                    jsonCars["cars"][""+a].SetField("tuning", "5");
                    // ls_bodybuy holds one character per car, and the character at index a becomes
                    // 5; for example, "0000" with a=2 becomes "0050". The string needs at least
                    // a+1 characters.
                    String buy = PlayerPrefs.GetString("ls_bodybuy");
                    String pre_line = buy.Substring(0, a);
                    String end_line = buy.Substring(a + 1);
                    PlayerPrefs.SetString("ls_bodybuy", pre_line + "5" + end_line);
                }
                else
                {
                    alert_massage = false;
                }

            }

            if (jsonCars["cars"][""+a]["lang_name"].ToString().Replace("\"", "") + "_beep" == _productIdentifier)
            {
                alert_massage = true;
                if ("" + jsonCars["cars"][""+a]["beep"].ToString().Replace("\"", "") != "" + max_beeps)
                {
                    jsonCars["cars"][""+a].SetField("beep", "" + max_beeps);
                    jsonCarsPay["cars"][""+a].SetField("beep", "" + max_beeps);
                    String buy = PlayerPrefs.GetString("ls_beepbuy");
                    // ls_beepbuy holds 20 characters per car. The first 19 of car a's block become
                    // 1 and the 20th is kept, so for a=1 characters 20 to 38 are set and character
                    // 39 is copied. The string must reach 20*(a+1) characters.
                    String pre_line = buy.Substring(0, 20 * a);
                    String bu_line = buy.Substring(20 * a + 19, 1);
                    String end_line = buy.Substring(20 * (a + 1));
                    String all = pre_line + "1111111111111111111"+bu_line + end_line;
                    PlayerPrefs.SetString("ls_beepbuy", all);
                }
                else
                {
                    alert_massage = false;
                }

            }

            // Same 20-character block rewrite as the beep branch, applied to ls_whsbuy.
            if (jsonCars["cars"][""+a]["lang_name"].ToString().Replace("\"", "") + "_wheels" == _productIdentifier)
            {
                alert_massage = true;
                if ("" + jsonCars["cars"][""+a]["wheel"].ToString().Replace("\"", "") != "" + max_wheels)
                {                   
                    jsonCars["cars"][""+a].SetField("wheel", "" + max_wheels);
                    jsonCarsPay["cars"][""+a].SetField("wheel", "" + max_wheels);
                    String buy = PlayerPrefs.GetString("ls_whsbuy");
                    String pre_line = buy.Substring(0, 20 * a);
                    String bu_line = buy.Substring(20 * a + 19, 1);
                    String end_line = buy.Substring(20 * (a + 1));
                    String all = pre_line + "1111111111111111111" + bu_line + end_line;
                    PlayerPrefs.SetString("ls_whsbuy", all);                    
                }
                else
                {
                    alert_massage = false;
                }

            }

            // Runs when any of buy, wheel, tuning, height, power or rope is below its maximum.
            // Beep is not checked, but it is still set to max_beeps, and the car's blocks in
            // ls_beepbuy and ls_whsbuy are rewritten.
            if (jsonCars["cars"][""+a]["lang_name"].ToString().Replace("\"", "") + "_full" == _productIdentifier)
            {
                alert_massage = true;
                if (""+jsonCars["cars"][""+a]["buy"].ToString().Replace("\"", "") != "true" || "" + jsonCars["cars"][""+a]["wheel"].ToString().Replace("\"", "") != "" + max_wheels || "" + jsonCars["cars"][""+a]["tuning"].ToString().Replace("\"", "") != "5" || "" + jsonCars["cars"][""+a]["height"].ToString().Replace("\"", "") != "5" || "" + jsonCars["cars"][""+a]["power"].ToString().Replace("\"", "") != "5" || "" + jsonCars["cars"][""+a]["rope"].ToString().Replace("\"", "") != "5")
                {                    
                    jsonCars["cars"][""+a].SetField("buy", "true");
                    jsonCars["cars"][""+a].SetField("wheel", "" + max_wheels);
                    jsonCars["cars"][""+a].SetField("tuning", "5");
                    jsonCars["cars"][""+a].SetField("height", "5");
                    jsonCars["cars"][""+a].SetField("power", "5");
                    jsonCars["cars"][""+a].SetField("rope", "5");

                    jsonCarsPay["cars"][""+a].SetField("buy", "true");
                    jsonCarsPay["cars"][""+a].SetField("wheel", "" + max_wheels);
                    jsonCarsPay["cars"][""+a].SetField("tuning", "5");
                    jsonCarsPay["cars"][""+a].SetField("height", "5");
                    jsonCarsPay["cars"][""+a].SetField("power", "5");
                    jsonCarsPay["cars"][""+a].SetField("rope", "5");

                    jsonCars["cars"][""+a].SetField("beep", "" + max_beeps);
                    jsonCarsPay["cars"][""+a].SetField("beep", "" + max_beeps);
                    String buy = PlayerPrefs.GetString("ls_beepbuy");
                    String pre_line = buy.Substring(0, 20 * a);
                    String bu_line = buy.Substring(20 * a + 19, 1);
                    String end_line = buy.Substring(20 * (a + 1));
                    String all = pre_line + "1111111111111111111" + bu_line + end_line;
                    PlayerPrefs.SetString("ls_beepbuy", all);

                    jsonCars["cars"][""+a].SetField("wheel", "" + max_wheels);
                    jsonCarsPay["cars"][""+a].SetField("wheel", "" + max_wheels);
                    buy = PlayerPrefs.GetString("ls_whsbuy");
                    pre_line = buy.Substring(0, 20 * a);
                    bu_line = buy.Substring(20 * a + 19, 1);
                    end_line = buy.Substring(20 * (a + 1));
                    all = pre_line + "1111111111111111111" + bu_line + end_line;
                    PlayerPrefs.SetString("ls_whsbuy", all);
                }
                else
                {
                    alert_massage = false;
                }
            }

            if (jsonCars["cars"][""+a]["lang_name"].ToString().Replace("\"", "") + "_track" == _productIdentifier)
            {
                alert_massage = true;
                // Sets wheel to 19 and rebuilds ls_whsbuy block by block. Every car keeps its
                // first 19 characters; car a gets 1 as its 20th and the others keep theirs. Only
                // blocks up to the car count are rebuilt, so characters beyond 20 per listed car
                // are dropped.
                if ("" + jsonCars["cars"][""+a]["wheel"].ToString().Replace("\"", "") != "19")
                {                              
                    jsonCars["cars"][""+a].SetField("wheel", "19");
                    jsonCarsPay["cars"][""+a].SetField("wheel", "19");
                    String buy = PlayerPrefs.GetString("ls_whsbuy");

                    String all_res = "";
                    String pre_line = "";                    
                    for (int o = 0; o < jsonCars["cars"].list.Count; o++)
                    { 
                        if(o == a) { pre_line = "1"; } else { pre_line = buy.Substring(20 * o +19, 1); }
                        all_res = all_res + buy.Substring(20 * o, 19) + pre_line;
                    }

                    PlayerPrefs.SetString("ls_whsbuy", all_res);
                }
                else
                {
                    alert_massage = false;
                }
            }


        }

        // Both JSON copies are saved even when no car matched.
        PlayerPrefs.SetString("Cars", jsonCars.Print());
        PlayerPrefs.SetString("CarsPay", jsonCarsPay.Print());
        if (!enter)
        {
            if (alert_massage)
            {
                switch (action)
                {
                    case "first_pay": { AndroidMessage.Create("" + Lang.mess["message_to_pay_title"], "" + Lang.mess["message_to_pay_text"] + "\n" + Lang.mess["get_bonus_title"] + ": " + title + ""); break; }
                    case "replace_pay": { AndroidMessage.Create("" + Lang.mess["message_to_pay_replace_title"], "" + Lang.mess["message_to_pay_replace_text"]); break; }
                }
            }
            else
            {
                switch (action)
                {
                    case "replace_pay": { AndroidMessage.Create("" + Lang.mess["message_to_pay_activated_title"], "" + Lang.mess["message_to_pay_activated_text"]); break; }
                }
            }
        }
        else
        {
            switch (action)
            {               
                case "bonus_activate": { AndroidMessage.Create("" + Lang.mess["get_bonus_title"], "" + title); break; }
            }
        }        

        end_operation = true;
        // Consumes the SKU after every Unlock call, whatever the action; OnProductConsumed does
        // nothing with the result.
        AndroidInAppPurchaseManager.Instance.Consume(_productIdentifier);
    }

    /// <summary>
    /// Checks an RSA signature over the UTF-8 bytes of the purchase JSON, using SHA-1 and the given
    /// XML public key. Any exception, such as bad Base64 or a malformed key, is logged and returned
    /// as false instead of thrown.
    /// </summary>
    public static bool Verify(string purchaseJson, string base64Signature, string xmlPublicKey)
    {
        using (var rsa = new RSACryptoServiceProvider())
        {
            try
            {
                rsa.FromXmlString(xmlPublicKey);
                var signatureBytes = Convert.FromBase64String(base64Signature);
                var sha = new SHA1Managed();
                var purchaseJsonBytes = Encoding.UTF8.GetBytes(purchaseJson);
                var ret = rsa.VerifyData(purchaseJsonBytes, sha, signatureBytes);
                return ret;
            }
            catch (Exception e)
            {
                Debug.Log(e);
                return false;
            }
        }
    }


    /// <summary>
    /// Verifies the first inventory purchase with the given SKU; returns false when no such
    /// purchase is owned.
    /// </summary>
    private bool IsPurchaseVerified(string sku)
    {
        for (int i = 0; i < AndroidInAppPurchaseManager.Instance.Inventory.Purchases.Count; i++)
        {
            var purchase = AndroidInAppPurchaseManager.Instance.Inventory.Purchases[i];
            if (purchase.SKU == sku) return Verify(purchase.OriginalJson, purchase.Signature, "" + rsa_key);
        }
        return false;
    }

    /// <summary>
    /// Called when a new purchase fails verification: deletes all PlayerPrefs, including saved cars
    /// and progress, then quits.
    /// </summary>
    public void DetectCheater()
    {
        PlayerPrefs.DeleteAll();
        Application.Quit();
    }

    /// <summary>
    /// Only a successful result with a valid signature is granted and clears go_buy. A bad
    /// signature wipes data through DetectCheater, and an unsuccessful result is ignored, leaving
    /// go_buy set.
    /// </summary>
    void OnProductPurchased(BillingResult result)
    {
        if (result.isSuccess)
        {
            if (Verify(result.purchase.OriginalJson, result.purchase.Signature, "" + rsa_key))
            {
                go_buy = false;
                Unlock(result.purchase.SKU, "first_pay");
            }
            else
            {
                //cheater
                DetectCheater();
            }            
        }
        else
        {
            
        }
    }


    void OnProductConsumed(BillingResult result)
    {
    }

    /// <summary>
    /// On success, marks billing as connected, which stops the retries in Update, and requests
    /// product details.
    /// </summary>
    void OnBillingConnected(BillingResult result)
    {
        AndroidInAppPurchaseManager.ActionBillingSetupFinished -= OnBillingConnected;
        if (result.isSuccess)
        {
            connect_pay = true;
            AndroidInAppPurchaseManager.Instance.RetrieveProducDetails();
            AndroidInAppPurchaseManager.ActionRetrieveProducsFinished += OnRetriveProductsFinised;
        }
    }






    /// <summary>
    /// Restores purchases. Each owned SKU that verifies is granted again with replace_pay. Then the
    /// premium and ad keys are deleted for SKUs no longer in the inventory. Only after that is init
    /// set, so BuyNext stops reloading the store.
    /// </summary>
    void OnRetriveProductsFinised(BillingResult result)
    {

        AndroidInAppPurchaseManager.ActionRetrieveProducsFinished -= OnRetriveProductsFinised;

        if (result.isSuccess)
        {
            for (int i = 0; i < AndroidInAppPurchaseManager.Instance.Inventory.Purchases.Count; i++)
            {
                var purchase = AndroidInAppPurchaseManager.Instance.Inventory.Purchases[i];
                string id = purchase.SKU;

                if (Verify(purchase.OriginalJson, purchase.Signature, "" + rsa_key))
                {
                    Unlock(id, "replace_pay");
                }

            }

            if (!AndroidInAppPurchaseManager.Instance.Inventory.IsProductPurchased("premium_test_7day"))
            {
                PlayerPrefs.DeleteKey("premium_test_7day");
            }
            if (!AndroidInAppPurchaseManager.Instance.Inventory.IsProductPurchased("premium_7day"))
            {
                PlayerPrefs.DeleteKey("premium_7day");
            }
            if (!AndroidInAppPurchaseManager.Instance.Inventory.IsProductPurchased(COINS_ITEM))
            {
                PlayerPrefs.DeleteKey("ads");
            }

            init = true;

        }
    }

    // Update is called once per frame
    void Update()
    {
        // Retries while billing is not connected. go_buy is not cleared on connection, but retries
        // stop because connect_pay is then true.
        if (go_buy)
        {
            if (!connect_pay)
            {
                Buy(action_buy);
            }
        }
    }
}
