using UnityEngine;

/// <summary>
/// The menu on MAIN: writes the first-run save, holds the settings JSON and switches the menu pages.
/// </summary>
public class MainMenu : MonoBehaviour
{
	public static JSONObject jsonSettings;
	public static int map_id = 1;
	public string SecretKeyMp;
	public GameObject[] pages;

	void Awake()
	{
		// Every key the save lacks gets its first-run value; objects are stored as JSON text.
		JSONObject save = new JSONObject(Resources.Load<TextAsset>("default_save").text);
		for (int i = 0; i < save.keys.Count; i++)
			if (!PlayerPrefs.HasKey(save.keys[i]))
				PlayerPrefs.SetString(save.keys[i], save.list[i].type == JSONObject.Type.STRING ? save.list[i].str : save.list[i].Print());
		jsonSettings = new JSONObject(PlayerPrefs.GetString("Settings"));
	}

	public void page(string name)
	{
		foreach (GameObject p in pages) p.SetActive(p.name == name);
	}
}
