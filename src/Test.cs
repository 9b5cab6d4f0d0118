/*
 * Exercises JSON parsing and a web request. Start parses a sample cars string, logs one field, and
 * then starts a request whose response Update parses and logs. accessData walks any JSONObject
 * recursively and logs every key and leaf value.
 */
using UnityEngine;

public class Test : MonoBehaviour {
	WWW send;
	void Start () {
		string cars = "{\"cars\":{\"1\":{\"code_name\":\"UAZ469\",\"lang_name\":\"uaz469_name\",\"buy\":\"true\",\"wheel\":\"0\",\"tuning\":\"0\", \"height\":\"1\",\"power\":\"2\", \"color\":\"#FFFFFF\", \"rope\":\"true\"},\"2\":{\"code_name\":\"URAL\",\"lang_name\":\"ural_name\",\"buy\":\"false\",\"wheel\":\"0\",\"tuning\":\"0\", \"height\":\"0\",\"power\":\"0\", \"color\":\"#FAFAFA\", \"rope\":\"false\"}}}";
		JSONObject jsonCars = new JSONObject(cars);
		Debug.Log ("value: "+jsonCars["cars"]["1"]["code_name"]);
		send = new WWW("api.zenleria.example/index.php/info/get?package_name=com.zenleria.offroad3&key=YOUR_API_KEY");
	}
	
	void Update () {
		// Once the request is done this runs on every frame, parsing and logging the same response
		// each time.
		if (send.isDone) { 
			JSONObject jsonInfoExt = new JSONObject(""+send.text);
			Debug.Log("blocknews: "+jsonInfoExt["blocknews"]);
		}
	}

	public void Load(){
		Application.LoadLevel("MainMenu");
	}


	void accessData(JSONObject obj){
		switch(obj.type){
		case JSONObject.Type.OBJECT:
			// Keys and list entries share indexes, so keys[i] names list[i].
			for(int i = 0; i < obj.list.Count; i++){
				string key = obj.keys[i];
				JSONObject j = obj.list[i];
				Debug.Log(key);
				accessData(j);
			}
			break;
		case JSONObject.Type.ARRAY:
			foreach(JSONObject j in obj.list){
				accessData(j);
			}
			break;
		case JSONObject.Type.STRING:
			Debug.Log(obj.str);
			break;
		case JSONObject.Type.NUMBER:
			Debug.Log(obj.n);
			break;
		case JSONObject.Type.BOOL:
			Debug.Log(obj.b);
			break;
		case JSONObject.Type.NULL:
			Debug.Log("NULL");
			break;
			
		}
	}
}
