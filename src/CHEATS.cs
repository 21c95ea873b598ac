/*
 * Each frame, maps key releases to debug shortcuts: R wipes every saved preference and reloads the
 * current scene, C and E both call GameOver(true), and D, N and V act on the GameController or set
 * the stored gold coins.
 */
using UnityEngine;

public class CHEATS : MonoBehaviour
{

	// Update is called once per frame
	void Update ()
	{
		if (Input.GetKeyUp(KeyCode.R))
		{
			PlayerPrefs.DeleteAll();
			Application.LoadLevel(Application.loadedLevelName);
		}

		if (Input.GetKeyUp(KeyCode.C))
			FindObjectOfType<GameController>().GameOver(true);

		if (Input.GetKeyUp(KeyCode.D))
			FindObjectOfType<GameController>().KillWeakestAdventurer();

		if (Input.GetKeyUp(KeyCode.E))
			FindObjectOfType<GameController>().GameOver(true);

		if (Input.GetKeyUp(KeyCode.N))
			FindObjectOfType<GameController>().endCurrentEncounter();

		if ( Input.GetKeyUp(KeyCode.V) )
			PlayerPrefs.SetInt("GoldCoins",10000);
	}
}
