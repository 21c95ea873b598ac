/*
 * Runs a two-choice event screen. Init picks two good events or two perils from DungeonInfos,
 * shows their sprites and localized texts on the choice1 and choice2 children, and freezes the
 * game. Clicking a choice through EventChoice calls SolveChoice with 0 or 1, which unfreezes the
 * game, applies the matching effect through GameController and hides this object. Init must run
 * before SolveChoice, since _events is only filled there.
 */
using UnityEngine;

public class Event : MonoBehaviour
{
	private GameObject choice1, choice2;
	private float _timer;
	/// <summary>
	/// Holds the two ids on offer: index 0 belongs to choice1 and index 1 to choice2.
	/// </summary>
	private string[] _events;
	
	// Use this for initialization
	void Start()
	{
	}
	
	// Update is called once per frame
	void Update()
	{
	}
	
    public void Init(bool good = true) 
	{
		choice1 = transform.FindChild("choice1").gameObject;
		choice2 = transform.FindChild("choice2").gameObject;

		choice1.transform.FindChild("Light").GetComponent<SpriteRenderer>().enabled = false;
		choice2.transform.FindChild("Light").GetComponent<SpriteRenderer>().enabled = false;

		// EventChoice passes these ids back to SolveChoice as the index into _events.
		choice1.GetComponent<EventChoice>().choiceId = 0;
		choice2.GetComponent<EventChoice>().choiceId = 1;

		if (good == true)
			_events = FindObjectOfType<DungeonInfos>().GetRandomGoodEvents();
		else
			_events = FindObjectOfType<DungeonInfos>().GetRandomPerils();
		

		choice1.GetComponent<SpriteRenderer>().sprite = FindObjectOfType<SpriteCollection>().GetEvent(_events[0]);
		choice2.GetComponent<SpriteRenderer>().sprite = FindObjectOfType<SpriteCollection>().GetEvent(_events[1]);

		choice1.transform.FindChild("scroll").transform.FindChild("titleText").GetComponent<LocText>().UpdateText( _events[0] );
		choice2.transform.FindChild("scroll").transform.FindChild("titleText").GetComponent<LocText>().UpdateText( _events[1] );
		
		choice1.transform.FindChild("Description").GetComponent<LocText>().UpdateText(_events[0] + "DescEvent");
		choice2.transform.FindChild("Description").GetComponent<LocText>().UpdateText(_events[1] + "DescEvent");

		// A time scale of 0 stops time-based updates while the choice is open; SolveChoice sets it
		// back to 1.
		Time.timeScale = 0;

		// Every active CircleCollider2D is disabled, so those colliders stop receiving mouse
		// events until SolveChoice re-enables them.
		CircleCollider2D[] allOtherActiveColliders = FindObjectsOfType<CircleCollider2D>();

		foreach (CircleCollider2D col in allOtherActiveColliders)
			col.enabled = false;
	}

	public void SolveChoice(int choiceId)
	{
		Time.timeScale = 1;

		applyEventEffect(_events[choiceId]);

		// Every CircleCollider2D found here is re-enabled, including any that were already
		// disabled before Init ran.
		CircleCollider2D[] allOtherActiveColliders = FindObjectsOfType<CircleCollider2D>();
		
		foreach (CircleCollider2D col in allOtherActiveColliders)
			col.enabled = true;

		gameObject.SetActive(false);
	}

	void applyEventEffect(string eventId)
	{
		// good events
		// gnome
		// shrine
		// potions
		// xpall
		// xpone

		// random events
		// poison
		// slow
		// tangle
		// mimic
		// death
		// thief
		// dumb

		switch (eventId)
		{
		// An id not listed in these cases passes through the switch with no effect.
		case "gnome" : FindObjectOfType<GameController>().TestGnome(); break;
		case "shrine" : FindObjectOfType<GameController>().HealAllAdventurers(); break;
		// The inventory is emptied first, so the potions fill it from scratch.
		case "potions" : FindObjectOfType<GameController>().LoseAllItems(); FindObjectOfType<GameController>().FillInventoryWithPotions(); break;
		case "xpall" : FindObjectOfType<GameController>().LevelUpAllAdventurers(); break;
		case "xpone" : FindObjectOfType<GameController>().GiveLevelsToLowestAdventurer(3); break;
		case "poison" : FindObjectOfType<GameController>().ActivateTrap("POISON", 60); break;
		case "slow" : FindObjectOfType<GameController>().ActivateTrap("SLOW", 120); break;
		case "tangle" : FindObjectOfType<GameController>().ActivateTrap("TANGLE", 180); break;
		case "mimic" : FindObjectOfType<GameController>().ActivateTrap("MIMIC", 1); break;
		case "death" : FindObjectOfType<GameController>().KillWeakestAdventurer(); break;
		case "thief" : FindObjectOfType<GameController>().LoseAllItems(); break;
		case "dumb" : FindObjectOfType<GameController>().ActivateTrap("DUMB", 120); break;
		}
	}
}
