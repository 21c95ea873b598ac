/*
 * Checks levelling, shrine events and perils, objectives, tutorial hints, tooltips, pause, speed
 * and the debug keys in GameState. Each test starts through Run, which resets the static
 * PlayerInfos fields and SPEED_COEFF, loads the scene, waits 0.1 s and returns the GameController.
 * Helpers find heroes by lane string, read localized text from LocDatabase and map skill codes to
 * sheet fields. Events, perils and objectives are drawn at random, so Job24 and Job25 start fresh
 * runs until a draw gives the case they need. An Assert on the try count ends the loop.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class BattleJobsB
{
	// Starts a run of the dungeon straight in GameState (the party and pets a preparation would hand over).
	static GameController Run(string dungeon = "Peasant")
	{
		PlayerInfos.CHOSEN_DUNGEON = dungeon;
		PlayerInfos.STARTING_ITEMS = null;
		PlayerInfos.CHOSEN_TOTEM = -1;
		PlayerInfos.PICKED_PETS = new string[0];
		// The whole first hero list is handed over as the party.
		PlayerInfos.PICKED_PARTY = Resources.Load<GameObject>("AdventurerCollection").GetComponent<AdventurerCollection>().Adventurers;
		// Job29 leaves SPEED_COEFF at another value during a run, and the field is static, so
		// every run sets it back to 1.
		Variables.SPEED_COEFF = 1;
		Play.Start("GameState");
		Play.Run("wait 0.1");
		return UnityEngine.Object.FindObjectOfType<GameController>();
	}

	static Adventurer Hero(int i)
	{
		// Looks a hero up through GameController by the adventurerN string that lane tags use, not
		// by object name as BattleJobsA does.
		return UnityEngine.Object.FindObjectOfType<GameController>().GetAdventurerWithId("adventurer" + i);
	}

	static string Loc(string id)
	{
		return UnityEngine.Object.FindObjectOfType<LocDatabase>().GetLocalizedEntry(id);
	}

	/// <summary>
	/// Maps a three-letter skill code to the sheet field that skill raises. Any other code, null
	/// included, reads SpecialPower.
	/// </summary>
	static int Stat(ProtagonistSheet s, string id)
	{
		switch (id)
		{
			case "STR": return s.STRENGTH;
			case "RES": return s.RESISTANCE;
			case "DEX": return s.DEXTERITY;
			case "DOD": return s.DODGE;
			case "INT": return s.INTEL;
			case "WIS": return s.WISDOM;
			case "HEA": return s.HEALTH;
			case "LCK": return s.LUCK;
			case "CHA": return s.CHARISMA;
			default: return s.SpecialPower;
		}
	}

	[Fact]
	public void Job23_LevelUp()
	{
		Run();
		Adventurer a = Hero(0);
		// Two stacked levels keep LevelUpGroup open until both are spent.
		a.GetLevels(2);
		Play.Run("click Hero0/Collision");
		for (int level = 1; level <= 2; level++)
		{
			Assert.NotNull(Host.Resolve("LevelUpGroup"));
			string[] skills = a.CurrentSkillsToPick;
			for (int i = 0; i < 3; i++)
				Assert.Equal(skills[i], Host.Resolve("LevelUpGroup/Stat" + i).GetComponent<SpriteRenderer>().sprite.name);
			// Each pass clicks a different slot (Stat1, then Stat2) and checks that only that
			// skill rose by one.
			int before = Stat(a._info, skills[level]);
			Play.Run("click LevelUpGroup/Stat" + level);
			Assert.Equal(before + 1, Stat(a._info, skills[level]));
			Assert.Equal(level, a.CurrentLevel);
			// LevelText shows CurrentLevel plus one: level 1 reads "2", and a new hero reads "1".
			Assert.Equal((level + 1).ToString(), Play.Text("LevelText"));
		}
		Assert.Null(Host.Resolve("LevelUpGroup"));
		Assert.Contains("[sound] LevelDone", Play.Output.ToString());
		Play.NoException();
	}

	// What each event and peril leaves behind (inventory held count before the click).
	static bool Applied(string id, GameController gc, int count)
	{
		var heroes = new[] { Hero(0), Hero(1), Hero(2) };
		switch (id)
		{
			// The gnome adds one item, capped at four slots: from 3 or 4 items the count is
			// expected to be 4.
			case "gnome": return gc._inventory.Count == Math.Min(count + 1, 4);
			case "shrine": return heroes.All(h => h.alive && h._currentHealth == h.GetMaxHealth());
			case "potions": return gc._inventory.Count == 4 && gc._inventory.All(i => i.Type == Item_Data.TYPE_POTION);
			case "xpall": return heroes.All(h => h.IsReadyToLevel());
			// xpone gives a single hero two stacked levels.
			case "xpone": return heroes.Any(h => h.IsReadyToLevel() && h.StackedLevels == 2);
			case "poison": return heroes.Any(h => h.PoisonTime > 0);
			case "slow": return heroes.Any(h => h.SlowTime > 0);
			case "tangle": return heroes.Any(h => h.TangleTime > 0);
			case "dumb": return heroes.Any(h => h.numbTime > 0);
			case "mimic": return gc._inventory.Any(i => i.Id == "MIMIC");
			// Assumes all three heroes were alive before the choice, so one death leaves two.
			case "death": return heroes.Count(h => h.alive) == 2;
			case "thief": return gc._inventory.Count == 0;
		}
		// An id this switch does not know counts as not applied, so Choose fails for any event not
		// listed.
		return false;
	}

	static void Choose(string group, int choice, GameController gc)
	{
		// A choice opens with time stopped. Clicking one restarts time and removes the whole
		// group.
		Assert.Equal(0f, Time.timeScale);
		// The choice's sprite name is its event id, and it is also the localization key of the
		// title and of the description with DescEvent appended.
		string id = Host.Resolve(group + "/choice" + choice).GetComponent<SpriteRenderer>().sprite.name;
		Assert.Equal(Loc(id), Play.Text(group + "/choice" + choice + "/scroll/titleText"));
		Assert.Equal(Loc(id + "DescEvent"), Play.Text(group + "/choice" + choice + "/Description"));
		// The count is taken before the click because the gnome's check compares against it.
		int count = gc._inventory.Count;
		Play.Run("click " + group + "/choice" + choice);
		Assert.Equal(1f, Time.timeScale);
		Assert.Null(Host.Resolve(group));
		Assert.True(Applied(id, gc, count), id);
	}

	[Fact]
	public void Job24_Events()
	{
		for (int tries = 0; ; tries++)
		{
			var gc = Run();
			// The chapter's two encounters end: the shrine opens with two of the good events.
			Play.Run("key N", "key N", "wait 3.2");
			string[] events = FindDungeon().Events;
			Assert.Contains(Host.Resolve("Event/choice1").GetComponent<SpriteRenderer>().sprite.name, events);
			Choose("Event", 1, gc);
			// The peril falls on the encounter the new chapter drew for it (or on none).
			Play.Run("key N", "wait 3.2");
			// When the new chapter drew no peril, the loop starts a fresh run. The Assert fails
			// after 20 tries.
			if (Host.Resolve("Peril") == null)
			{
				Assert.True(tries < 20);
				continue;
			}
			Assert.Contains(Host.Resolve("Peril/choice2").GetComponent<SpriteRenderer>().sprite.name, FindDungeon().Perils);
			Choose("Peril", 2, gc);
			break;
		}
		Play.NoException();
	}

	static DungeonInfos FindDungeon()
	{
		return UnityEngine.Object.FindObjectOfType<DungeonInfos>();
	}

	[Fact]
	public void Job25_Objectives()
	{
		bool paid = false, missed = false;
		// Runs continue until one objective has been paid in some run and another has been missed
		// in some run, and at most 40 runs are made.
		for (int tries = 0; !(paid && missed); tries++)
		{
			Assert.True(tries < 40);
			Run("Crypt");
			Play.Run("click Totems/Totem0");
			string shown = Play.Text("ObjectiveText");
			// The drawn objective is found by matching its localized description against the shown
			// text. First throws if none matches.
			Objective_Infos o = Objectives_Data.OBJECTIVES.First(x => Loc(x.Description) == shown);
			Assert.Equal(o.TokenValue.ToString(), Play.Text("ObjectiveRewardText"));
			int t = o.Type;
			// These three objective types are expected to be met by ending the encounter at once
			// with key N.
			if (!paid && (t == Objectives_Data.OBJECTIVE_FAST_ENCOUNTER || t == Objectives_Data.OBJECTIVE_NORMAL_STANCE_ENCOUNTER || t == Objectives_Data.OBJECTIVE_NO_SWITCH))
			{
				// Ending the encounter at once meets it: its reward is paid and the crown shines.
				Play.Run("key N");
				Assert.Equal(o.TokenValue, PlayerPrefs.GetInt("GoldCoins"));
				Assert.True(Host.Resolve("Crown").GetComponent<SpriteRenderer>().enabled);
				paid = true;
			}
			else if (!missed && (t == Objectives_Data.OBJECTIVE_SPECIALS_ENCOUNTER || t == Objectives_Data.OBJECTIVE_ALT_STANCE_ENCOUNTER))
			{
				// Four misses keep it; the fifth draws another (seen when the draw differs).
				Play.Run("key N", "key N", "key N", "key N");
				Assert.Equal(shown, Play.Text("ObjectiveText"));
				Play.Run("key N");
				Assert.Equal(0, PlayerPrefs.GetInt("GoldCoins"));
				// Only a changed text proves a new draw, so a repeated draw leaves missed false
				// and the loop runs again.
				missed = Play.Text("ObjectiveText") != shown;
			}
			Play.NoException();
		}
	}

	[Fact]
	public void Job26_Hints()
	{
		Run();
		Assert.NotNull(Host.Resolve("GraphHint/Hint"));
		Assert.Equal(Loc("tutorial0"), Play.Text("HintText"));
		// Step 0 is done by a lane swap; the selected hero's full special bar shows step 1 at once.
		Play.Run("drag Hero0/Collision Hero1/Collision");
		// PlayerInfos.TUTORIALS counts the hint steps done.
		Assert.Equal(1, PlayerInfos.TUTORIALS);
		Assert.Equal(Loc("tutorial1"), Play.Text("HintText"));
		Assert.NotNull(Host.Resolve("GraphHint/Hint"));
		// Using the special completes step 1, after which no hint is shown.
		Play.Run("key Alpha1");
		Assert.Equal(2, PlayerInfos.TUTORIALS);
		Assert.Null(Host.Resolve("GraphHint/Hint"));
		Play.NoException();
	}

	[Fact]
	public void Job27_Tooltips()
	{
		var gc = Run();
		// No popup is expected after 0.4 s of hovering, but one is expected after 0.6 s.
		Play.Run("hover StockBar/Item0", "wait 0.4");
		Assert.Null(Host.Resolve("PopupManager/Popup"));
		Play.Run("wait 0.2");
		Assert.Equal(Loc(gc._inventory[0].Name), Play.Text("PopupManager/Popup/PopupTitle"));
		// A potion has its own descriptive popup, not a built shield one.
		Play.Run("hover StockBar/Item1", "wait 0.6");
		Assert.Equal(Loc("POT"), Play.Text("PopupManager/Popup/PopupTitle"));
		Assert.Equal(Loc("POTDesc"), Play.Text("PopupManager/Popup/PopupDesc").Replace("\n", " "));
		// Hovering a hero clears any open popup.
		Play.Run("hover Hero0/Collision");
		Assert.Null(Host.Resolve("PopupManager/Popup"));
		// The selected hero's weapon, special (a two-part heal text), stance, ultra and skills.
		Adventurer a = Hero(2);
		// Three XP are expected to be enough for a level, so LevelUpGroup/Stat0 exists once this
		// hero is selected.
		a.GetXP(3);
		Play.Run("click Hero2/Collision");
		var slots = new[] { ("StructureWeapon", a.CurrentStuff.Weapon.Name), ("SpecialSlot", a._info.Special),
			("StanceSlot", a._info.Stance), ("UltraSlot", a._info.Ultra), ("LevelUpGroup/Stat0", a.CurrentSkillsToPick[0]) };
		foreach (var (slot, id) in slots)
		{
			Play.Run("hover " + slot, "wait 0.6");
			// The last PopupInfos with a matching Id gives the title key. Without one, the id
			// itself is localized.
			PopupInfos info = UnityEngine.Object.FindObjectOfType<PopupManager>().Infos.LastOrDefault(i => i.Id == id);
			Assert.Equal(Loc(info == null ? id : info.Title), Play.Text("PopupManager/Popup/PopupTitle"));
			Play.Run("hover Hero0/Collision");
			Assert.Null(Host.Resolve("PopupManager/Popup"));
		}
		Assert.Equal("HEAL", a._info.Special);
		Play.Run("hover SpecialSlot", "wait 0.6");
		// The heal text is two localized halves around GetHeal of the special power. Newlines are
		// replaced because TextSize wraps popup text with line breaks at spaces.
		Assert.Equal(Loc("HEALDesc") + Variables.GetHeal(a._info.SpecialPower) + Loc("HEALDesc2"), Play.Text("PopupManager/Popup/PopupDesc").Replace("\n", " "));
		Play.NoException();
	}

	[Fact]
	public void Job28_Pause()
	{
		Run();
		Play.Run("key Escape");
		Assert.Equal(0f, Time.timeScale);
		Assert.NotNull(Host.Resolve("Pause"));
		for (int i = 0; i < 3; i++)
			Assert.Equal(Hero(i)._info.STRENGTH.ToString(), Play.Text("Pause/PauseHeroSheet" + i + "/HeroSkills/Texts/STR"));
		Play.Run("click Pause/ResumeButton", "click Hero0/Collision");
		Assert.Equal(1f, Time.timeScale);
		Assert.Null(Host.Resolve("Pause"));
		Assert.Equal(Hero(0)._info.Name, Play.Text("HeroName"));
		// P opens the pause screen as well, and Escape then closes it and lets time run again.
		Play.Run("key P");
		Assert.NotNull(Host.Resolve("Pause"));
		Play.Run("key Escape");
		Assert.Equal(1f, Time.timeScale);
		Play.Run("click PauseButton");
		Assert.Equal(0f, Time.timeScale);
		// Giving up ends the run as a loss. The 2.1 s wait lets the GameOverState scene load.
		Play.Run("click Pause/GiveUpButton", "wait 2.1");
		Assert.Contains("[scene] GameOverState", Play.Output.ToString());
		Assert.False(PlayerInfos.GAME_WON);
		Play.NoException();
	}

	[Fact]
	public void Job29_Speed()
	{
		Run();
		// The A key sets triple speed, and clicking the speed button turns it back to 1.
		Play.Run("key A");
		Assert.Equal(3f, Variables.SPEED_COEFF);
		Assert.Equal("Speed_On", Host.Resolve("SpeedButton").GetComponent<SpriteRenderer>().sprite.name);
		Play.Run("click SpeedButton");
		Assert.Equal(1f, Variables.SPEED_COEFF);
		Assert.Equal("Speed_Off", Host.Resolve("SpeedButton").GetComponent<SpriteRenderer>().sprite.name);
		// No change while paused.
		Play.Run("key P", "key A");
		Assert.Equal(1f, Variables.SPEED_COEFF);
		Play.NoException();
	}

	[Fact]
	public void Job32_Cheats()
	{
		var gc = Run();
		// V sets GoldCoins to 10000, D kills one hero, N ends one encounter, and R is expected to
		// reset the coins and start the run over.
		Play.Run("key V");
		Assert.Equal(10000, PlayerPrefs.GetInt("GoldCoins"));
		Play.Run("key D");
		Assert.Equal(2, new[] { Hero(0), Hero(1), Hero(2) }.Count(h => h.alive));
		Play.Run("key N");
		Assert.Equal(1, gc.Encounters);
		Assert.Equal(1, FindDungeon().CurrentEncounter);
		Play.Run("key R", "wait 0.1");
		Assert.Equal(0, PlayerPrefs.GetInt("GoldCoins"));
		// After R the GameController is fetched again, and the new one is expected to start at
		// zero encounters.
		gc = UnityEngine.Object.FindObjectOfType<GameController>();
		Assert.Equal(0, gc.Encounters);
		Assert.All(new[] { Hero(0), Hero(1), Hero(2) }, h => Assert.True(h.alive));
		// C is expected to win the quest outright.
		Play.Run("key C", "wait 2.1");
		Assert.Contains("[scene] QuestVictoryState", Play.Output.ToString());
		Assert.True(PlayerInfos.GAME_WON);
		Play.NoException();
	}
}
