/*
 * Holds game-wide state in static fields: lifetime statistics, roster and party choices, and the
 * results of the run that just ended. Lifetime totals reach PlayerPrefs only through
 * SavePlayerStats and come back through LoadPlayerStats, which use the same seven keys. The other
 * fields live only in memory in this code. GetPets rebuilds its list from PlayerPrefs flags on
 * each call.
 */
using UnityEngine;
using System.Collections.Generic;
public class PlayerInfos
{
	
	
	public static bool DEMO = false;
	public static int TUTORIALS = 0;

	public static int TOTAL_USED_SPECIAL = 0;
	public static float TOTAL_TIME_SPENT = 0f;
	public static float TOTAL_TIME_SPENT_IN_STANCE = 0f;
	public static int TOTAL_ITEMS_EQUIPPED = 0;
	public static int TOTAL_MONSTER_KILLED = 0;
	public static int TOTAL_ENCOUNTERS = 0;
	public static int TOTAL_LOST_PV = 0;
	public static int MAX_LEVEL_CHARACTER = 0;
	
	/// <summary>
	/// Twelve slots: the first six start at 0 and the last six at -1.
	/// </summary>
	public static int[] CHARACTERS = { 0, 0, 0, 0, 0, 0, -1, -1, -1, -1, -1, -1 };	
	
	public static int SHOPPE_LEVEL = -1;
	public static bool CUSTO_UNLOCKED = false;
	
	
	public static string CHOSEN_DUNGEON = "Peasant";
	public static int CHOSEN_TOTEM = -1;
	public static AdventurerInfos[] PICKED_PARTY;
	public static string[] STARTING_ITEMS;
	public static string[] PICKED_PETS;
	
	
	/// <summary>
	/// Fixed ids for the four totems, 0 to 3. CHOSEN_TOTEM starts at -1, outside this range.
	/// </summary>
	public static int TOTEM_CAT = 0;
	public static int TOTEM_SNAKE = 1;
	public static int TOTEM_GOOSE = 2;
	public static int TOTEM_TURTLE = 3;
	
	
	//Variables De fin DE partie!
	public static bool GAME_WON = true;
	public static string GAME_QUEST_ID = string.Empty;
	public static int GAME_ENCOUNTERS = 0;
	public static int GAME_SPECIALS = 0;
	public static int GAME_ITEMS = 0;
	public static int GAME_CHARISMA = 0;
	public static int GAME_REWARD = -1;
	
	public static bool GAME_IS_DUNGEON = false;
	public static int GAME_CURRENT_TOKEN = -1;
	public static int CHOSEN_DUNGEON_TOKEN;
	
	
	public static Transform GAME_END_PICTURE;
	
	
	
	/// <summary>
	/// Checks five fixed keys in order and adds a name only when its stored int is exactly 1. A
	/// missing key reads as 0 and is skipped, so the list can be empty.
	/// </summary>
	public static List<string> GetPets(){
		var l = new List<string>();
		if( PlayerPrefs.GetInt("Alchemist")==1){
			l.Add ("Alchemist");
			}
			if( PlayerPrefs.GetInt("Healer")==1){
			l.Add ("Healer");
			}
			if( PlayerPrefs.GetInt("Sage")==1){
			l.Add ("Sage");
			}
			if( PlayerPrefs.GetInt("Elemental")==1){
			l.Add ("Elemental");
			}
			if( PlayerPrefs.GetInt("Smith")==1){
			l.Add ("Smith");
			}
			return l;
	}
	
	
	public static void SavePlayerStats(){
		PlayerPrefs.SetInt("totalUsedSpecial", TOTAL_USED_SPECIAL);
		PlayerPrefs.SetFloat("totalTimeSpent", TOTAL_TIME_SPENT);
		PlayerPrefs.SetFloat("totalTimeInStance", TOTAL_TIME_SPENT_IN_STANCE);
		PlayerPrefs.SetInt("totalItemsEquipped", TOTAL_ITEMS_EQUIPPED);
		PlayerPrefs.SetInt("totalMonstersKilled", TOTAL_MONSTER_KILLED);
		PlayerPrefs.SetInt("totalEncounters", TOTAL_ENCOUNTERS);
		PlayerPrefs.SetInt("totalPVLost", TOTAL_LOST_PV);
	}
	
	/// <summary>
	/// Keys never saved read back as 0, so a fresh profile loads all-zero totals.
	/// </summary>
	public static void LoadPlayerStats(){
		TOTAL_USED_SPECIAL = PlayerPrefs.GetInt("totalUsedSpecial");
		TOTAL_TIME_SPENT = PlayerPrefs.GetFloat("totalTimeSpent");
		TOTAL_TIME_SPENT_IN_STANCE = PlayerPrefs.GetFloat("totalTimeInStance");
		TOTAL_ITEMS_EQUIPPED = PlayerPrefs.GetInt("totalItemsEquipped");
		TOTAL_MONSTER_KILLED = PlayerPrefs.GetInt("totalMonstersKilled");
		TOTAL_ENCOUNTERS = PlayerPrefs.GetInt("totalEncounters");
		TOTAL_LOST_PV = PlayerPrefs.GetInt("totalPVLost");
	}
	
	/// <summary>
	/// Deletes every PlayerPrefs key, including the pet flags read by GetPets, not just the stats
	/// keys.
	/// </summary>
	public static void ClearSave(){
		PlayerPrefs.DeleteAll();
	}
}
