using UnityEngine;

/// <summary>
/// On MAIN in a map: puts the current car back at a spawn point.
/// </summary>
public class RestartSpawn : MonoBehaviour
{
	public Transform StartPoint;

	// "null" is the map's start point; any other value names the spawn object.
	public void Restart(string point)
	{
		Transform spawn = point == "null" ? StartPoint : GameObject.Find(point).transform;
		MainScript.curr_car.transform.position = spawn.position;
		MainScript.curr_car.transform.rotation = spawn.rotation;
	}
}
