using UnityEngine;

/// <summary>
/// Shows the portable fuel bank and marks it fuelled as soon as this object starts.
/// </summary>
public class ForTuningScript : MonoBehaviour {


	public GameObject PortableFuelBank;

	// Use this for initialization
	void Start () {
		PortableFuelBank.SetActive(true);
		PortableFuelBank.GetComponent<FuelBankPortable>().fuel = true;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
