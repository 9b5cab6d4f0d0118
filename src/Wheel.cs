/*
 * Reports a wheel entering or leaving a trigger tagged DirtPlane to the DirtOnWheel on its parent,
 * only when the grandparent is tagged Car. It passes the wheel's own object name, from which
 * EnableDirt parses the wheel index.
 */
using UnityEngine;

public class Wheel : MonoBehaviour
{      

    // Use this for initialization
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {        
    }

    void OnTriggerEnter(Collider coll)
    {
        if (coll.tag == "DirtPlane" && gameObject.transform.parent.parent.tag == "Car")
        {
            transform.parent.GetComponent<DirtOnWheel>().EnableDirt(true, this.gameObject.name);            
        }
    }
    void OnTriggerExit(Collider coll)
    {
        if (coll.tag == "DirtPlane" && gameObject.transform.parent.parent.tag == "Car")
        {
            transform.parent.GetComponent<DirtOnWheel>().EnableDirt(false, this.gameObject.name);            
        }
    }
}
