using UnityEngine;

public class Award : MonoBehaviour {

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {

	}
	/// <summary>
	/// Forwards to the ADCAdManager on the scene object named "Award".
	/// </summary>
	public void ShowAds(){
		GameObject.Find("Award").GetComponent<ADCAdManager>().ShowAds();
	}
}
