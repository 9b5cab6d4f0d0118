using UnityEngine;

/// <summary>
/// On the main camera: one chosen view per car; each frame the camera stands at that view's offset
/// from the current car and looks at it.
/// </summary>
public class CarCamerasController : MonoBehaviour
{
	public int[] PosCameraCars;

	// Offsets in the car's frame, in the order of ChangeCameraWindow's buttons.
	Vector3[] views = {
		new Vector3(0, 3, -6), new Vector3(0, 1.6f, 0.5f), new Vector3(0, 1.8f, -0.3f),
		new Vector3(-2, 0.5f, 1), new Vector3(2.5f, 2, 3), new Vector3(-5, 1.5f, 0),
		new Vector3(0, 8, -14), new Vector3(6, 4, -6), new Vector3(4, 1, 6)
	};

	void Awake()
	{
		PosCameraCars = new int[new JSONObject(PlayerPrefs.GetString("Cars"))["cars"].list.Count];
	}

	public void SetCamera(int id)
	{
		PosCameraCars[MainScript.curr_car_id] = id;
	}

	void Update()
	{
		Transform car = MainScript.curr_car.transform;
		transform.position = car.position + car.rotation * views[PosCameraCars[MainScript.curr_car_id]];
		transform.LookAt(car);
	}
}
