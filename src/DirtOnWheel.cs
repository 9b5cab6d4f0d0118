/*
 * Drives the mud spray particle systems for one car's wheels. Start pairs each child of the car's
 * Wheels object with its mirror child and a scene spray, matching them by index. Wheel trigger
 * callbacks mark wheels as being in mud through EnableDirt. Update runs only for the car held in
 * MainScript.curr_car: it turns each marked wheel's emission on and places the spray under that
 * wheel while throttle is held without brake. All four arrays share one index per wheel, so index
 * a means the same wheel, mirror, spray and flag everywhere.
 */
using UnityEngine;

public class DirtOnWheel : MonoBehaviour
{

    public GameObject[] DirtWheels;    
    bool[] EnableWheels;
    GameObject[] CarWheels;
    GameObject[] CarWheelsMirror;

    /// <summary>
    /// Number of axles. Start replaces it with half the child count of the Wheels object, so a car
    /// with 6 wheel children gets 3 axles and arrays of length 6.
    /// </summary>
    int count_axis = 4;


    // Use this for initialization
    void Start()
    {
        // The Wheels object is found by a path built from the parent's name, so this component
        // must sit directly under the car root. Integer division rounds an odd child count down,
        // so 5 children give 2 axles and 4 slots.
        count_axis = GameObject.Find("" + gameObject.transform.parent.name + "/Wheels").transform.childCount/2;

        DirtWheels = new GameObject[count_axis * 2];
        EnableWheels = new bool[count_axis * 2];
        CarWheels = new GameObject[count_axis * 2];
        CarWheelsMirror = new GameObject[count_axis * 2];

        for (int a = 0; a < count_axis * 2; a++)
        {
            CarWheels[a] = GameObject.Find("" + gameObject.transform.parent.name + "/Wheels").transform.GetChild(a).gameObject;
            CarWheelsMirror[a] = GameObject.Find("" + gameObject.transform.parent.name + "/Wheels/"+ CarWheels[a].name + "/mirror");
            // Sprays are scene objects named Spray0, Spray1 and so on, chosen by wheel index only
            // and not by car.
            DirtWheels[a] = GameObject.Find("MAIN/Other/Sprays/Spray" + a);
            EnableWheels[a] = false;
        }   
    }

    /// <summary>
    /// Turns off emission on every spray. With forever true it also clears each mud flag, so Update
    /// will not restart the spray on the next frame. With forever false the flags stay, and sprays
    /// come back once the Update conditions hold again.
    /// </summary>
    public void DisableAllDirt(bool forever)
    {
        for (int a = 0; a < DirtWheels.Length; a++)
        {
            DirtWheels[a].GetComponent<ParticleSystem>().enableEmission = false;
            if (forever) EnableWheels[a] = false;
        }      
    }

    /// <summary>
    /// Sets the spray emission and mud flag for one wheel. A name of three or more characters
    /// replaces wheel_id with the number parsed from everything after its first eight characters,
    /// so any eight-character prefix followed by 2 gives index 2. Update passes an empty name, so
    /// its wheel_id is used. A short name with a negative wheel_id falls back to index 0.
    /// </summary>
    public void EnableDirt(bool action, string wheel_name, int wheel_id = -1)
    {
        int id = 0;

        if (wheel_name.Length >= 3)
        {
            wheel_id = int.Parse(wheel_name.Substring(8));
        }
        if (wheel_id >= 0) id = wheel_id;

        DirtWheels[id].GetComponent<ParticleSystem>().enableEmission = action;
        EnableWheels[id] = action;        
    }

    // Update is called once per frame
    void Update()
    {        
        // Only the component under the car whose name matches MainScript.curr_car does any work
        // here.
        if (MainScript.curr_car.name == gameObject.transform.parent.name)
        {
            for (int a = 0; a < DirtWheels.Length; a++)
            {
                // A wheel off the mud, braking or without throttle falls to the else branch, which
                // stops this wheel's spray alone.
                if (EnableWheels[a] && !ControlMobileUI.brakeInputUI && ControlMobileUI.throttleInputUI)
                {
                    if (ControlMobileUI.throttleInputUI && !ControlMobileUI.ReverseInput)
                    {
                        EnableDirt(true, "", a);
                        
                        // Forward: the spray tilts 45 degrees up and faces 180 degrees from the
                        // mirror's heading plus 35. It is lowered by the collider radius so it
                        // starts at the bottom of the wheel.
                        DirtWheels[a].transform.eulerAngles = new Vector3(-45f, CarWheelsMirror[a].transform.eulerAngles.y - 180 + 35, DirtWheels[a].transform.eulerAngles.z);
                        DirtWheels[a].transform.position = new Vector3(CarWheels[a].transform.position.x, CarWheels[a].transform.position.y - CarWheels[a].GetComponent<WheelCollider>().radius, CarWheels[a].transform.position.z);
                        
                    }
                    else
                    if (ControlMobileUI.throttleInputUI && ControlMobileUI.ReverseInput)
                    {
                        EnableDirt(true, "", a);
                        // Reverse: same tilt and position, but the heading is the mirror's own
                        // heading minus 35, so mud is thrown the other way.
                        DirtWheels[a].transform.eulerAngles = new Vector3(-45f, CarWheelsMirror[a].transform.eulerAngles.y - 35, DirtWheels[a].transform.eulerAngles.z);
                        DirtWheels[a].transform.position = new Vector3(CarWheels[a].transform.position.x, CarWheels[a].transform.position.y - CarWheels[a].GetComponent<WheelCollider>().radius, CarWheels[a].transform.position.z);
                    }                      
                }
                else
                {
                    // Emission only: the wheel keeps its mud contact.
                    DirtWheels[a].GetComponent<ParticleSystem>().enableEmission = false;
                }
            }
        }
    }
}
