/*
 * Holds one Transform, which Levels.Car sets to the map's EndPoint.
 */
using UnityEngine;

public class MissionCar : MonoBehaviour
{
	public Transform EndPointTransform;
}
