/*
 * Holds the adventurer roster and decides which adventurers can be picked. Awake turns saved
 * PlayerPrefs flags into non-negative entries of PlayerInfos.CHARACTERS. The other methods treat
 * -1 as locked: GetAdventurers draws three distinct unlocked adventurers at random, while the
 * token methods step through the roster and skip locked tokens and tokens already in the
 * PreparationController's current team.
 */
using UnityEngine;
using System.Collections.Generic;

public class AdventurerCollection : MonoBehaviour {

	public AdventurerInfos[] Adventurers;
	public AdventurerInfos[] AdventurersB;

	/// <summary>
	/// Expects at least three unlocked indices, because it takes the first three of the shuffled
	/// list.
	/// </summary>
	public AdventurerInfos[] GetAdventurers(){
		List<int> availables = new List<int>();
		for (int i = 0; i < Adventurers.Length; i++){
			if(PlayerInfos.CHARACTERS[i] >= 0){
				availables.Add(i);
			}
		}
		int[] availablesArray = availables.ToArray();
		int[] rdm = Utils.RandomizeIntArray(availablesArray);
		AdventurerInfos[] results = new AdventurerInfos[3];
		for(int i = 0; i < 3 ; i++){
			results[i] = Adventurers[rdm[i]];
		}
		return results;
	}

	public AdventurerInfos GetAdventurer(string id){
		foreach(AdventurerInfos t in Adventurers){
			if(t.Sheet.Id == id){
				return t;
			}
		}
		return null;
	}

	public AdventurerInfos GetProfileWithId(int token, bool isB = true){
		if(!isB){
			return Adventurers[token];
		}
		return AdventurersB[token];
	}

	/// <summary>
	/// Past either end the index jumps to the opposite end, so with decal 1 and 12 adventurers, id
	/// 11 moves to 0; it then keeps stepping by decal until IsTokenAvailable accepts the index.
	/// </summary>
	public AdventurerInfos GetAvailableAdventurerWithToken(int id, int decal){
		int index = id + decal;
		if(index < 0){
			index = Adventurers.Length - 1;
		}
		if(index >= Adventurers.Length){
			index = 0;
		}
		while(!IsTokenAvailable(index)){
			index += decal;
			if(index < 0){
				index = Adventurers.Length - 1;
			}
			if(index >= Adventurers.Length){
				index = 0;
			}
		}
		return Adventurers[index];
	}

	public bool IsTokenAvailable(int token){
		if(PlayerInfos.CHARACTERS[token] == -1){
			return false;
		}
		foreach(AdventurerInfos a in FindObjectOfType<PreparationController>().currentAdvs){
			if(a.Token == token){
				return false;
			}
		}
		return true;
	}

	// Use this for initialization
	void Awake () {
		if(PlayerPrefs.GetInt("Vampire") != 0){
			PlayerInfos.CHARACTERS[11] = 0;
		}
		if(PlayerPrefs.GetInt("Rogue") != 0){
			PlayerInfos.CHARACTERS[6] = 0;
		}
		if(PlayerPrefs.GetInt("Apprentice") != 0){
			PlayerInfos.CHARACTERS[7] = 0;
		}
		for(int i = 0; i < 6; i++){
			if(PlayerPrefs.GetInt("Profile"+i) != 0){
				PlayerInfos.CHARACTERS[i] = 1;
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
	}
}
