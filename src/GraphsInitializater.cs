/*
 * Builds the visible battle scene. InitializeBackground swaps in the current chapter's background,
 * and InitializeMonsters fills the slots tagged monster0, monster1 and so on from a pack, one slot
 * per array entry. InitMonster places a monster's picture under its slot, gives the slot's Monster
 * a cloned sheet and counts the monster on the GameController.
 */
using UnityEngine;

public class GraphsInitializater : MonoBehaviour
{
	public MonsterInfos[] CurrentPack;

	// Use this for initialization
	void Start ()
	{
	
	}

	public void InitializeBackground()
	{ 
		// The background is found by name, so the new copy is renamed below for the next call.
		// Backgrounds needs an entry for CurrentChapter.
		Destroy (GameObject.Find ("BACKGROUND").gameObject);

		Transform go = (Transform)Instantiate (FindObjectOfType<DungeonInfos> ().GetComponent<DungeonInfos> ().Backgrounds[FindObjectOfType<DungeonInfos> ().CurrentChapter], Vector3.zero, Quaternion.identity);
		go.GetComponent<SpriteRenderer> ().sortingOrder = -1000;
		go.name = "BACKGROUND";
	}
	
	/// <summary>
	/// A null entry deactivates its slot; for example, a boss pack {null, boss, null} leaves only
	/// the monster1 slot active.
	/// </summary>
	public void InitializeMonsters (MonsterInfos[] pack)
	{
		CurrentPack = pack;

		//iterate on tags
		for (int i = 0; i < CurrentPack.Length; ++i)
		{
			GameObject monsterPlaceHolder = GameObject.FindGameObjectWithTag ("monster" + i);
			monsterPlaceHolder.SetActive (true);

			if (monsterPlaceHolder.transform.FindChild ("Picture") != null)
				Destroy (monsterPlaceHolder.transform.FindChild ("Picture").gameObject);
			
			if (CurrentPack [i] != null)
			{
				InitMonster(i, CurrentPack[i]);
			}
			else
			{
				monsterPlaceHolder.GetComponent<Monster>().Deactivate();
			}
		}
	}

	public void InitMonster (int i, MonsterInfos monster, bool mirror = false, ProtagonistSheet newSheet = null)
	{
		GameObject monsterPlaceHolder = GameObject.FindGameObjectWithTag ("monster" + i);
		monsterPlaceHolder.SetActive (true);

		if (monsterPlaceHolder.transform.FindChild ("Picture") != null)
			Destroy (monsterPlaceHolder.transform.FindChild ("Picture").gameObject);


		//instantiate monster picture
		Transform picture = (Transform)Instantiate (monster.Picture);
		picture.parent = monsterPlaceHolder.transform;
		picture.localPosition = new Vector3 (0.4f, 0.3f, 0f);
		picture.name = "Picture";
		// The slot index sets the sorting order, and each child renderer below goes on layer
		// Monster1, Monster2 and so on for slots 0, 1 and so on.
		picture.GetComponent<SpriteRenderer> ().sortingOrder = i;

		//update monster status
		monsterPlaceHolder.GetComponent<Monster>()._info = monster.Sheet.GetClone(false);

		// When a newSheet is given, it replaces the sheet cloned just above.
		if (newSheet != null) {
			monsterPlaceHolder.GetComponent<Monster>()._info = newSheet.GetClone(false);
		}

		monsterPlaceHolder.GetComponent<Monster>().Activate();
		monsterPlaceHolder.GetComponent<Monster>().Initialize(); 
		// Each call adds one to CurrentMonsterCount on the object named GameController.
		GameObject.Find ("GameController").GetComponent<GameController> ().CurrentMonsterCount++;

		if (mirror)
			monsterPlaceHolder.GetComponent<Monster> ().Mirror ();

		SpriteRenderer[] sprites = picture.GetComponentsInChildren<SpriteRenderer> ();

		foreach (SpriteRenderer sr in sprites)
		{
			sr.sortingLayerName = "Monster" + (i + 1);
		}
	}

	// Update is called once per frame
	void Update ()
	{
	
	}
}
