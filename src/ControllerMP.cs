using UnityEngine;

public enum StateMP { LocalPlayer, OtherPlayer }

/// <summary>
/// Whose car this is: OtherPlayer when its PhotonView is not the local player's.
/// </summary>
public class ControllerMP : MonoBehaviour
{
	public StateMP _StateMP;

	void Awake()
	{
		_StateMP = GetComponent<PhotonView>().isMine ? StateMP.LocalPlayer : StateMP.OtherPlayer;
	}
}
