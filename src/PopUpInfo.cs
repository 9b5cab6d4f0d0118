/*
 * Shows localized information dialogs through AndroidMessage, with text from Lang.mess, and also
 * writes each one to the debug log when Settings.log is set. OtherBuy explains the ad removal and
 * premium options, and BuyPackCar lists what a full car package unlocks.
 */
using System;
using UnityEngine;

public class PopUpInfo : MonoBehaviour {

    // Use this for initialization
    void Start () {
	
	}

    /// <summary>
    /// Only "none_ads" and "premium_7day" have text; any other name shows the fixed error text.
    /// </summary>
    public void OtherBuy(string name)
    {
        String all_text = "";

        switch(name)
        {

            case "none_ads" : all_text=""+Lang.mess["this_option_none_ads"]; break;
            case "premium_7day": all_text = "" + Lang.mess["this_option_premium_7day"]; break;

            default : all_text = "Error #52"; break;

        }

        AndroidMessage.Create(""+Lang.mess["information"], "" + all_text);


        if (Settings.log)
        {
            Debug.Log("" + Lang.mess["information"] + "\n\n" + all_text);
        }
    }

    /// <summary>
    /// name_car is used directly as a Lang.mess key for the car's display name. The items listed
    /// after it are fixed and are the same for every car.
    /// </summary>
    public void BuyPackCar(string name_car)
    {
        String all_text = "" + Lang.mess["this_package_activated"];

        all_text = all_text + "\n - " + Lang.mess["car2"] +" - "+ Lang.mess[name_car];
        all_text = all_text + "\n - " + Lang.mess["all_tuning"];
        all_text = all_text + "\n - " + Lang.mess["all_wheels"];
        all_text = all_text + "\n - " + Lang.mess["all_engine"];
        all_text = all_text + "\n - " + Lang.mess["all_ropes"];
        all_text = all_text + "\n - " + Lang.mess["all_height"];

        AndroidMessage.Create("" + Lang.mess["information"], "" + all_text);


        if (Settings.log)
        {
            Debug.Log(""+ Lang.mess["information"] + "\n\n" + all_text);
        }
    }

    // Update is called once per frame
    void Update () {
	
	}
}
