/*
 * Assigns one material to the renderer of every listed model when the object starts.
 */
using UnityEngine;

public class ChangeColor : MonoBehaviour {
	public Material newmat;
	public GameObject[] models = new GameObject[1]; 
	// Use this for initialization
	void Start () {
		foreach(GameObject model in models) {
			model.GetComponent<Renderer>().material = newmat;
		}
	}
}
