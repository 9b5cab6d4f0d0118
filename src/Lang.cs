using UnityEngine;
using System.Collections;

/// <summary>
/// UI text by key, loaded once from the English language file in Resources.
/// </summary>
public class Lang
{
	public static Hashtable mess = Load();

	static Hashtable Load()
	{
		Hashtable table = new Hashtable();
		JSONObject json = new JSONObject(Resources.Load<TextAsset>("lang_en").text);
		for (int i = 0; i < json.keys.Count; i++) table[json.keys[i]] = json.list[i].str;
		return table;
	}
}
