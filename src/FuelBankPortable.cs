/*
 * Holds a single bool field and no methods; Levels adds it hidden under ForTuning.
 */
using UnityEngine;

public class FuelBankPortable : MonoBehaviour
{
	public bool fuel;
}
