/*
 * When the scene starts, converts the finished run's counters in PlayerInfos into gold, adds a
 * bonus for achievements unlocked now, and stores and shows the gain. It then saves the tutorial
 * state and player stats. SetGains is virtual, so a subclass can replace this whole step.
 */
using UnityEngine;

public class GameOverController : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
		SetGains();
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

	protected virtual void SetGains()
	{
		// Gives five gold per encounter, special and item. Example: 10, 4 and 6 give 100, which
		// the goose totem triples to 300.
		int golds = PlayerInfos.GAME_ENCOUNTERS * 5 + PlayerInfos.GAME_SPECIALS * 5 + PlayerInfos.GAME_ITEMS * 5;
		
		if (PlayerInfos.CHOSEN_TOTEM == PlayerInfos.TOTEM_GOOSE)
			golds *= 3;

		// The achievement bonus is added after the totem multiplier, so it is never tripled; one
		// new achievement turns 300 into 1300.
		golds += testAchievements ();

		PlayerPrefs.SetInt ("GoldCoins", PlayerPrefs.GetInt ("GoldCoins") + golds);

		GameObject.Find ("GoldGain").GetComponent<TextMesh> ().text = "+" + golds.ToString ();

		PlayerPrefs.SetInt ("Tutorials", PlayerInfos.TUTORIALS);

		PlayerInfos.SavePlayerStats();
		// Writes the PlayerPrefs changes above to disk.
		PlayerPrefs.Save();
	}

	int testAchievements ()
	{
		// Each achievement key is checked for 0 and then set to 1, so each achievement pays out
		// only once across runs.
		int achievementsCount = 0;

		// ----- TEST ACH 1 : 1h
		if (PlayerPrefs.GetInt ("achievement0") == 0 && PlayerInfos.TOTAL_TIME_SPENT >= 3600f) {
			PlayerPrefs.SetInt ("achievement0", 1);
			achievementsCount++;
		}

		// ----- TEST ACH 2 : 100 special used
		if (PlayerPrefs.GetInt ("achievement1") == 0 && PlayerInfos.TOTAL_USED_SPECIAL >= 100) {
			PlayerPrefs.SetInt ("achievement1", 1);
			achievementsCount++;
		}

		// ----- TEST ACH 3 : 1h in stance
		if (PlayerPrefs.GetInt ("achievement2") == 0 && PlayerInfos.TOTAL_TIME_SPENT_IN_STANCE >= 3600f) {
			PlayerPrefs.SetInt ("achievement2", 1);
			achievementsCount++;
		}

		// ----- TEST ACH 4 : 100 items equipped
		if (PlayerPrefs.GetInt ("achievement3") == 0 && PlayerInfos.TOTAL_ITEMS_EQUIPPED >= 100) {
			PlayerPrefs.SetInt ("achievement3", 1);
			achievementsCount++;
		}

		// ----- TEST ACH 1000 monsters killed
		if (PlayerPrefs.GetInt ("achievement4") == 0 && PlayerInfos.TOTAL_MONSTER_KILLED >= 1000) {
			PlayerPrefs.SetInt ("achievement4", 1);
			achievementsCount++;
		}

		// ----- TEST ACH 100 vict
		if (PlayerPrefs.GetInt ("achievement5") == 0 && PlayerInfos.TOTAL_ENCOUNTERS >= 100) {
			PlayerPrefs.SetInt ("achievement5", 1);
			achievementsCount++;
		}

		// ----- TEST ACH PV LOSS 10000
		if (PlayerPrefs.GetInt ("achievement6") == 0 && PlayerInfos.TOTAL_LOST_PV >= 10000) {
			PlayerPrefs.SetInt ("achievement6", 1);
			achievementsCount++;
		}

		// ----- TEST ACH LEVEL 30
		if (PlayerPrefs.GetInt ("achievement7") == 0 && PlayerInfos.MAX_LEVEL_CHARACTER >= 30) {
			PlayerPrefs.SetInt ("achievement7", 1);
			achievementsCount++;
		}

		// ----- TEST ACH 5000 kills
		if (PlayerPrefs.GetInt ("achievement8") == 0 && PlayerInfos.TOTAL_MONSTER_KILLED >= 5000) {
			PlayerPrefs.SetInt ("achievement8", 1);
			achievementsCount++;
		}

		// ----- TEST ACH 10h
		if (PlayerPrefs.GetInt ("achievement9") == 0 && PlayerInfos.TOTAL_TIME_SPENT >= 36000f) {
			PlayerPrefs.SetInt ("achievement9", 1);
			achievementsCount++;
		}

		// Each achievement unlocked in this call adds 1000 gold.
		return achievementsCount * 1000;
	}
}
