/*
 * When the player's current car collider enters this trigger, it turns on the car's smoke effects
 * and asks MAIN's RestartSpawn to restart.
 */
using UnityEngine;

public class ResetSpawn : MonoBehaviour
{
	void Start ()
	{
	}
	
	void Update ()
	{
	}
	
	void OnTriggerEnter (Collider coll)
	{
		if(coll.name == "Collider" && coll.transform.parent.parent.name == MainScript.curr_car.name)
		{
			GameObject.Find(""+MainScript.curr_car.name+"/body/Others/Smoke").GetComponent<Smoke>().EnableAll(true);
			GameObject.Find("MAIN").GetComponent<RestartSpawn>().Restart ("null");
		}
	}
}
