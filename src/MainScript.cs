using UnityEngine;

/// <summary>
/// On MAIN in a map: the car the player drives and its index in the saved Cars list.
/// </summary>
public class MainScript : MonoBehaviour
{
	public static GameObject curr_car;
	public static int curr_car_id;

	void Awake()
	{
		curr_car = GameObject.FindWithTag("Car");
		JSONObject cars = new JSONObject(PlayerPrefs.GetString("Cars"))["cars"];
		for (int a = 0; a < cars.list.Count; a++)
			if (cars[""+a]["lang_name"].str == curr_car.name) curr_car_id = a;
	}
}
