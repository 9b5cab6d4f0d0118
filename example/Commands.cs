// Typed commands turned into the calls that buttons, touches and triggers make; each is followed by one frame.
using System;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;

public static class Commands
{
    public const string Help = "frame [N] | load LEVEL | type PATH TEXT | toggle PATH on|off | click PATH METHOD [VALUE] | enter PATH OTHER | exit PATH OTHER"
        + " | pedal throttle|brake|reverse on|off | move PATH X Y Z | show PATH | prefs KEY | remote ROOM NAME PREMIUM MONEY";

    public static void Run(string line)
    {
        // Words are split on single spaces with empty entries dropped, so repeated spaces do no
        // harm. A blank line returns here and runs no frame.
        string[] w = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0) return;
        // rest is everything after the second word, with its inner spaces kept. So "type A/Text
        // hello world" sets the text to "hello world". With two words or fewer it is empty.
        string rest = w.Length > 2 ? line.Trim().Split(' ', 3)[2] : string.Empty;
        try
        {
            switch (w[0])
            {
                case "frame":
                    // The loop starts at 1 because the Frame at the end of Run follows it. "frame
                    // 3" runs two frames here plus that one. "frame", "frame 1" and "frame 0" each
                    // give only the closing frame.
                    for (int i = 1; i < (w.Length > 1 ? int.Parse(w[1]) : 1); i++) Frame();
                    break;
                case "load": Application.LoadLevel(w[1]); break;
                case "type": Find(w[1]).GetComponent<Text>().text = rest; break;
                case "toggle": Find(w[1]).GetComponent<Toggle>().isOn = w[2] == "on"; break;
                case "click":
                    // A fourth word that parses as an int is sent as an int, and any other as a
                    // string. With no fourth word the method gets null. For example, "click MAIN
                    // page shop" calls page("shop") on every component of MAIN that has it.
                    Find(w[1]).SendMessage(w[2], w.Length < 4 ? null : int.TryParse(w[3], out int number) ? number : (object)w[3]);
                    break;
                // Stands in for physics: the target's OnTriggerEnter gets the second object's
                // Collider, as an overlap would pass it.
                case "enter": Find(w[1]).SendMessage("OnTriggerEnter", Find(w[2]).GetComponent<Collider>()); break;
                case "exit": Find(w[1]).SendMessage("OnTriggerExit", Find(w[2]).GetComponent<Collider>()); break;
                case "pedal":
                    bool on = w[2] == "on";
                    // Any second word other than throttle or brake sets ReverseInput, not only
                    // reverse.
                    if (w[1] == "throttle") ControlMobileUI.throttleInputUI = on;
                    else if (w[1] == "brake") ControlMobileUI.brakeInputUI = on;
                    else ControlMobileUI.ReverseInput = on;
                    break;
                case "move": Find(w[1]).transform.position = new Vector3(float.Parse(w[2]), float.Parse(w[3]), float.Parse(w[4])); break;
                case "show": Console.WriteLine(Show(Find(w[1]))); break;
                case "prefs": Console.WriteLine(w[1] + " = " + PlayerPrefs.GetString(w[1])); break;
                case "remote": PhotonNetwork.OpenRemoteRoom(w[1], w[2], int.Parse(w[3]), int.Parse(w[4])); break;
                // An unknown command prints the help and returns before the closing Frame, so no
                // time passes.
                default: Console.WriteLine(Help); return;
            }
        }
        catch (Exception e)
        {
            // Missing words (index out of range), unparsable numbers and the ArgumentException
            // from Find all land here. The closing frame still runs after the message.
            Console.WriteLine("error: " + e.Message + "\nusage: " + Help);
        }
        Frame();
    }

    /// <summary>One frame, 20 ms after the last.</summary>
    public static void Frame()
    {
        Thread.Sleep(20);
        Host.Frame(0.02f);
    }

    /// <summary>
    /// GameObject.Find sees only active objects and takes slash paths such as
    /// "InputFieldCode/Text". Objects under a Hidden parent therefore cannot be reached by a
    /// command, and the exception names the path that failed.
    /// </summary>
    static GameObject Find(string path) => GameObject.Find(path) ?? throw new ArgumentException("no active object " + path);

    /// <summary>
    /// Starts from name, activity, world position and Euler angles, and adds a field only for the
    /// listed components the object has. It ends with the names of its direct children, in index
    /// order, joined by commas.
    /// </summary>
    public static string Show(GameObject g)
    {
        string s = g.name + " active=" + g.activeInHierarchy + " position=" + g.transform.position + " eulerAngles=" + g.transform.eulerAngles;
        if (g.GetComponent<Text>() != null) s += " text=\"" + g.GetComponent<Text>().text + "\"";
        if (g.GetComponent<TextMesh>() != null) s += " textMesh=\"" + g.GetComponent<TextMesh>().text + "\" color=" + g.GetComponent<TextMesh>().color;
        if (g.GetComponent<ParticleSystem>() != null) s += " emission=" + g.GetComponent<ParticleSystem>().enableEmission;
        if (g.GetComponent<Renderer>() != null) s += " renderer=" + g.GetComponent<Renderer>().enabled + " material=" + g.GetComponent<Renderer>().material?.name;
        if (g.GetComponent<Image>() != null) s += " sprite=" + g.GetComponent<Image>().sprite?.name;
        return s + " children=" + string.Join(",", Enumerable.Range(0, g.transform.childCount).Select(i => g.transform.GetChild(i).name));
    }
}
