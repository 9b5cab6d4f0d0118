/*
 * Switches emission of every ParticleSystem under this object on or off together.
 */
using UnityEngine;

public class Smoke : MonoBehaviour
{
	public void EnableAll(bool on)
	{
		foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>()) p.enableEmission = on;
	}
}
