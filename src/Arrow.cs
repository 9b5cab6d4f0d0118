/*
 * Points a guide arrow from the current car toward its mission end point and turns a GPS needle to
 * match, active only after ArrowEnable(true).
 */
using UnityEngine;

public class Arrow : MonoBehaviour {
	Transform target;
	GameObject Car;
	float damping = 5f;
	public GameObject Strelka;
	bool ArrowBool;
	public GameObject GPS;
	public GameObject ArrowGPS;
	// Use this for initialization
	void Start () {
		ArrowEnable (false);
	}

	public void ArrowEnable(bool active){
		if(active) {
			Car = MainScript.curr_car;
			target = GameObject.Find("" + MainScript.curr_car.name + "/body/missions-objects").GetComponent<MissionCar>().EndPointTransform;
		} 
		if(GPS) GPS.SetActive(active);
		ArrowBool = active;
		Strelka.SetActive(active);
	}
	void Update () {
		if (ArrowBool) {
				gameObject.transform.position = Car.transform.position;
				Quaternion rotation = Quaternion.LookRotation(target.position - transform.position);
				// Eases toward the target; at 60 fps the factor is about 5/60, covering roughly 8%
				// of the remaining angle per frame.
				transform.rotation = Quaternion.Slerp(transform.rotation, rotation, Time.deltaTime * damping);
				ArrowGPS.transform.eulerAngles = new Vector3 (0,0,(Car.transform.eulerAngles - transform.eulerAngles).y);
		}
	}
}
