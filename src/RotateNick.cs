using UnityEngine;

public class RotateNick : MonoBehaviour
{
	GameObject Camera3D;
	bool premium,
		 change = true;

	void Start ()
	{
		// удаляем префаб, если мультиплеер к вам не имеет отношения
		if(!PlayerPrefs.HasKey("multiplayer"))
		{
			Destroy(gameObject);
		}
		else
		{
			Camera3D = GameObject.FindWithTag("MainCamera");
			
			// проверяем игроков
			for(int i = 0; i < PhotonNetwork.playerList.Length; i++)
			{
				// The check does not depend on i, so for a local car the object is destroyed on
				// the first pass, and the loop still runs with a destroyed object.
				if(transform.parent.parent.GetComponent<ControllerMP>()._StateMP == StateMP.OtherPlayer)
				{
					if(transform.parent.parent.GetComponent<PhotonView>().ownerId == PhotonNetwork.playerList[i].ID)
					{
						// The cast throws if a matching player has no int "premium" property.
						if((int)PhotonNetwork.playerList[i].customProperties["premium"] == 1)
						{
							premium = true;
						}
						else
						{
							premium = false;
						}
						ChangeNick (PhotonNetwork.playerList[i].name);
					}
				}
				else
				{
					Destroy(gameObject);
				}
			}
		}
	}
	
	// изменяем ник
	public void ChangeNick (string nickname)
	{
		gameObject.GetComponentInChildren<TextMesh>().text = string.Empty+nickname;
		if(premium)
		gameObject.GetComponentInChildren<TextMesh>().color = new Color32(19, 255, 0, 255); // изменяем цвет ника
	}
	
	// крутим ник
	void Update ()
	{
		// The label faces the camera every frame; a label Start has queued for destruction has none.
		if(Camera3D != null) gameObject.transform.LookAt(Camera3D.transform);
	}
}
