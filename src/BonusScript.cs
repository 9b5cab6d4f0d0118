/*
 * Redeems a bonus code with a server and applies the reward to the locally saved game state.
 * SendCode starts a request and clears the processed flag. Update waits for the request to finish
 * without error and handles the response once. It either shows a localized error for the returned
 * code or credits money, unlocks a car, and unlocks an achievement. Money is written to the
 * "Settings" preference and mirrored into MainMenu.jsonSettings and the balance label.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Text;
using System.IO;

public class BonusScript : MonoBehaviour {
	private WWW www_getbonus;
	private JSONObject jsonBonus;
	private JSONObject jsonSettings;
	private JSONObject jsonCars;
	bool getbonus_bool = false;
	string code;
	string message;
	string url_server = "http://api.zenleria.example/index.php/";
	// Use this for initialization
	void Start () {  
		jsonSettings = new JSONObject( PlayerPrefs.GetString("Settings") );
		jsonCars = new JSONObject( PlayerPrefs.GetString("Cars") );
		// Gives Update a request object to poll before any code is sent.
		www_getbonus = new WWW ("");
	}
	
	public void SendCode () {
		code = "" + GameObject.Find ("InputFieldCode/Text").GetComponent<Text> ().text;
		www_getbonus = new WWW (url_server + "bonus/get?code=" + WWW.EscapeURL(code));
		getbonus_bool = false;
		message = "";
	}
	void Update () {
		if (www_getbonus.isDone && !getbonus_bool && www_getbonus.error == null) {
			getbonus_bool = true;
			// Responses of three characters or fewer are treated as empty and ignored.
			if (www_getbonus.text.Length > 3) {
				jsonBonus = new JSONObject ("" + www_getbonus.text);
				if (jsonBonus ["Bonus"] ["error"] != null) {
					switch (int.Parse(jsonBonus ["Bonus"] ["error"].ToString().Replace ("\"", ""))) {
						case -2:
							message = "" + Lang.mess["warning_none_db_code"];
					        break;
						case -3:
							message = "" + Lang.mess["warning_rewrite_code"];
					        break;
						case -4:
							message = "" + Lang.mess["error_4"];
					        break;
						default:
							message = "" + Lang.mess["unknown_error"];
					        break;
					}
					AndroidMessage.Create("" + Lang.mess["attention"] + "!", "" + message);
				} else {
					if(jsonBonus ["Bonus"] ["money"] != null) {
						// Settings are read again from preferences so a balance saved elsewhere
						// after Start is not overwritten.
						jsonSettings = new JSONObject( PlayerPrefs.GetString("Settings") );
						int money = int.Parse(jsonSettings != null ? jsonSettings ["settings"] ["save"] ["money"].ToString().Replace("\"","") : "0"); 
						int money_bonus = int.Parse(jsonBonus != null ? jsonBonus ["Bonus"] ["money"]  .ToString().Replace("\"","") : "0"); 
						// For example a saved "500" plus a bonus of "1000" stores "1500";
						// global_money grows by the same bonus amount.
						int money_sum = money + money_bonus;
						jsonSettings["settings"]["save"].SetField("money", ""+money_sum);

						int money_global = int.Parse(jsonSettings != null ? jsonSettings ["settings"] ["save"] ["global_money"].ToString().Replace("\"","") : "0"); 
						money_global += money_bonus;
						jsonSettings["settings"]["save"].SetField("global_money", ""+money_global);

						PlayerPrefs.SetString ("Settings", jsonSettings.Print (false));
						MainMenu.jsonSettings = new JSONObject(PlayerPrefs.GetString("Settings"));
						GameObject.Find("BalanceText").GetComponent<Text>().text = jsonSettings != null ? jsonSettings ["settings"] ["save"] ["money"].ToString().Replace("\"","") : "0";
						message += "\n" + Lang.mess["you_will_be_credited"] + " " + jsonBonus["Bonus"]["money"] + " "+Lang.mess["money"].ToString().ToLower()+".";
						AndroidMessage.Create("" + Lang.mess["information"] + "!", "" + message);
					}
					if(jsonBonus ["Bonus"] ["car"] != null) {
						string car = jsonBonus["Bonus"]["car"]  .ToString().Replace("\"","");
						GameObject.Find("MAIN").GetComponent<Donate>().Unlock(car, "bonus_activate");
					}
					// Runs for any response without an error field, even one carrying neither
					// money nor car.
					Achievements.Unlock ("CgkIlaz_0rYKEAIQEw");
				}
			}
		}
	}
}
