using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A row of the player list.
/// </summary>
public class FieldPlayerInfo : MonoBehaviour
{
	public int ID;
	public Text NickName, Money;
}
