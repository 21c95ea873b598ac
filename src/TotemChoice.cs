using UnityEngine;

public class TotemChoice : MonoBehaviour
{
	public int TotemId;

	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

	void OnMouseDown()
	{
		// 1 - grenouille
		// 2 - tortue
		// 3 - lapin
		// 4 - écureil
		// 5 - goose
		// 6 - pelican
		// 7 - bear
		// 8 - tiger

		PlayerInfos.CHOSEN_TOTEM = TotemId;
	
		GameObject.FindObjectOfType<GameController>().ExitTotems();
	}
}
