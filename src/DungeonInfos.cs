/*
 * Holds a dungeon's inspector-set data and tracks the run's position as a chapter plus an
 * encounter index within that chapter. EndEncounter advances these counters, and
 * IsChapterFinished, IsDungeonOver, GetProgressionCoeff and GetPack read them to decide what comes
 * next. GetPack turns the position into a three-slot pack: Patterns is indexed by encounter and
 * gives monster indices or -1, and Monsters is indexed by chapter and supplies the monsters. With
 * IsThereABoss set, chapter MaxChapter holds a single encounter, and IsDungeonOver turns true once
 * it has ended.
 */
using System;
using UnityEngine;

[System.Serializable]
public class MonsterInfosArray
{
	public string Name;	
	public MonsterInfos[] monsterInfosArray;

	public int length
	{
		get
		{
			return monsterInfosArray.Length;
		}
	}
}

[System.Serializable]
public class Pattern
{
	public int[] pattern;
	public int length
	{
		get
		{
			return pattern.Length;
		}
	}
}

[System.Serializable]

public class LevelPatterns
{
	public Pattern[] levelPatterns;

	public int length
	{
		get
		{
			return levelPatterns.Length;
		}
	}
}

public class DungeonInfos : MonoBehaviour
{
	public int EncounterPerChapter = 10;
	public int MaxChapter;
	public int MinChapterRenfort = 2;
	public int MaxChapterRenfort = 4;
	public int MaxIdRenfort = 4;
	public bool IsThereABoss;
	public Transform[] Backgrounds;
	public MonsterInfosArray[] Monsters;
	public MonsterInfosArray[] ExtraMonsters;
	public MonsterInfos[] Boss;
	public MonsterInfos Zombie;
	public MonsterInfos RenfortMonster;
	public string[] Perils = new string[] { "poison", "slow", "tangle", "mimic", "death", "thief","dumb" };
	public string[] Events = new string[] { "gnome", "shrine", "potions", "xpall", "xpone" };

	public LevelPatterns[] Patterns;
	public bool IsPreparationAvailable;
	public string[] StartingStock;
	public string[] DefaultPets;
	public string EndingPhrase = string.Empty;
	public bool AreObjectivesAvailable;
	public AdventurerInfos[] StartingAdventurers;
	public bool GameOverFrameTypeDungeon = true;
	public Transform EndingPicture;
	public int RewardId;
	public int FameRewarded;
	public bool DO_NOT_TOUCH_CACA = true;
	public int CurrentChapter = 0;
	public int CurrentEncounter = 0;
	/// <summary>
	/// Stays -1 until EndEncounter first rolls over a chapter and picks a value; Start resets it to
	/// -1.
	/// </summary>
	public int EncounterWithPeril = -1;

	// Use this for initialization
	void Start ()
	{
		EncounterWithPeril = -1;
	}

	// Update is called once per frame
	void Update ()
	{
	}

	void randomizeMonsters()
	{
		// Each swapped entry comes from the same chapter row and index in ExtraMonsters, so
		// ExtraMonsters must be at least as large as Monsters.
		if (ExtraMonsters == null)
			return;

		for (int i = 0; i < Monsters.Length; ++i)
		{
			for (int j = 0; j < Monsters[0].length; ++j)
			{
				// Each entry is replaced with probability 0.4; for example, a row of 4 gets about
				// 1.6 swaps on average.
				if (UnityEngine.Random.value < 0.4)
				{
					Monsters [i].monsterInfosArray [j] = ExtraMonsters [i].monsterInfosArray [j];
				}
			}
		}
	}

	public void EndEncounter()
	{
		// Example with EncounterPerChapter 10: encounter 9 becomes 10, wraps to 0, and the chapter
		// goes up by one.
		CurrentEncounter++;

		if (CurrentEncounter >= EncounterPerChapter)
		{
			CurrentEncounter = 0;
			CurrentChapter++;
			// Random.value lies in [0, 1], so this gives 1..EncounterPerChapter, or 0 only when
			// the value is exactly 0.
			EncounterWithPeril = Mathf.CeilToInt(UnityEngine.Random.value * EncounterPerChapter);
		}
	}

	/// <summary>
	/// A chapter counts as finished right after EndEncounter wraps the encounter to 0. Chapter 0 is
	/// excluded so that the start of the run doesn't count.
	/// </summary>
	public bool IsChapterFinished()
	{
		if (IsThereABoss) // chapitre fini si c'est le dernier meme donc encounter = 1 et chapitre = chaptermax
			return ((CurrentEncounter == 0) && CurrentChapter > 0) || (CurrentChapter == MaxChapter && CurrentEncounter == 1);
		else
			return (CurrentEncounter == 0 && CurrentChapter > 0);
	}

	/// <summary>
	/// Without a boss, the run covers chapters 0..MaxChapter and ends once the chapter passes
	/// MaxChapter. With a boss, it ends after the one encounter of chapter MaxChapter.
	/// </summary>
	public bool IsDungeonOver()
	{
		if (IsThereABoss) // chapitre fini si c'est le dernier meme donc encounter = 1 et chapitre = chaptermax
			return (CurrentChapter == MaxChapter && CurrentEncounter == 1);
		else
			return ( CurrentChapter > MaxChapter);
	}

	/// <summary>
	/// With a boss, chapter MaxChapter is the boss fight and is left out, so chapters
	/// 0..MaxChapter-1 count; without one, 0..MaxChapter count. For example, MaxChapter 3 gives 3
	/// or 4.
	/// </summary>
	public int GetChaptersCount()
	{
		if (IsThereABoss)
			return MaxChapter;
		else
			return MaxChapter + 1;
	}

	public float GetProgressionCoeff()
	{
		// The product is computed as an int before the conversion. Example: EncounterPerChapter
		// 10, MaxChapter 3, no boss, chapter 1, encounter 5 gives 15 / 40 = 0.375.
		float currentEncounters = CurrentChapter * EncounterPerChapter + CurrentEncounter;
		float encountersCount = GetChaptersCount() * EncounterPerChapter;

		return currentEncounters / encountersCount;
	}

	public MonsterInfos GetRenfortMonster()
	{
		// A reinforcement that has a name set is returned as is; otherwise a random regular
		// monster is picked.
		if (RenfortMonster.Name != string.Empty)
			return RenfortMonster;
		
		// With the defaults 2 and 4, this picks chapter 2 or 3. The id is 0..3. Monsters must have
		// rows and entries that large.
		int randomChapter = UnityEngine.Random.Range (MinChapterRenfort, MaxChapterRenfort);
		int randomId = UnityEngine.Random.Range(0, MaxIdRenfort);
		return Monsters [randomChapter].monsterInfosArray [randomId];
	}

	public MonsterInfos GetMonster(string id)
	{
		// Searches every chapter's group in order and returns the first entry whose sheet Id
		// matches, or null if none does.
		foreach (var cluster in Monsters)
		{
			foreach (var monster in cluster.monsterInfosArray)
			{
				if (monster.Sheet.Id == id)
					return monster;
			}
		}
		return null;
	}

	public MonsterInfos[] GetBossEncounter()
	{
		// A three-entry Boss array is returned as the same array instance, not as a copy.
		if (Boss.Length == 3)
			return Boss;

		// A single boss goes in the middle slot.
		if (Boss.Length == 1)
			return new MonsterInfos[3] {null, Boss[0], null};

		// For other sizes, 0 gives three empty slots, 2 fills slots 0 and 1, and more than 3 keeps
		// only the first three.
		MonsterInfos[] boss = new MonsterInfos[3];
		for (int i = 0; i < 3; ++i)
		{
			if (i < Boss.Length)
				boss[i] = Boss[i];
			else
				boss[i] = null;
		}


		return boss;
	}

	public MonsterInfos[] GetPack(bool firstPack = false)
	{
		// Builds the pack for the next encounter, unless firstPack asks for the current one.
		int encounter = firstPack ? CurrentEncounter : CurrentEncounter + 1;
		int chapter = CurrentChapter;

		// With a boss, chapter MaxChapter has only encounter 0, so asking for any later encounter
		// there returns null.
		if (IsThereABoss && CurrentChapter == MaxChapter && encounter > 0) // si boss et dernier chapitre et derniere encounter
			return null;

		// Example: EncounterPerChapter 10, CurrentEncounter 9, firstPack false: encounter 10 rolls
		// over to encounter 0 of the next chapter.
		if (encounter >= EncounterPerChapter)
		{
			chapter++;
			encounter = 0;
		}


		// Past the last regular chapter there is nothing left to fight.
		if (!IsThereABoss && chapter > MaxChapter)
			return null;

		// This check depends only on Boss having entries, not on IsThereABoss.
		if (Boss.Length > 0)
		{
			if (chapter == MaxChapter)
				return GetBossEncounter ();
		}

		LevelPatterns[] tmpLevelPatterns = new LevelPatterns[Patterns.Length];
		MonsterInfosArray[] tmpMonsterArray = new MonsterInfosArray[Monsters.Length];
	
		// Array.Copy copies references, so the Pattern objects used below are the same ones held
		// in Patterns.
		Array.Copy( Patterns, tmpLevelPatterns, Patterns.Length );
		Array.Copy (Monsters, tmpMonsterArray, Monsters.Length);

		//------------------ calcul pattern aléatoire

		Pattern thisRandomPattern;

		int randomPatternId = UnityEngine.Random.Range(0, tmpLevelPatterns [encounter].levelPatterns.Length);

		thisRandomPattern = tmpLevelPatterns[encounter].levelPatterns [randomPatternId];

		// The shuffled order is written back into that shared Pattern, so the next call reshuffles
		// from this order.
		thisRandomPattern.pattern = Utils.RandomizeIntArray (thisRandomPattern.pattern);

		// Each pattern needs at least three entries. A value of -1 leaves a slot empty, and any
		// other value indexes the chapter's monster group.
		MonsterInfos[] pack = new MonsterInfos[3];

		for (int i = 0; i < 3; ++i)
		{
			if (thisRandomPattern.pattern [i] == -1)
				pack [i] = null;
			else
				pack[i] = tmpMonsterArray[chapter].monsterInfosArray[thisRandomPattern.pattern[i]];
		}

		return pack;
	}

	public bool IsBossBattle()
	{
		return IsThereABoss && CurrentChapter == MaxChapter;
	}

	public string[] GetRandomGoodEvents()
	{
		// Shuffles the events and keeps the first two, so Events needs at least two entries.
		string[] tmpEvents = Utils.RandomizeStringArray (Events);
		string[] result = new string[2];

		Array.Copy (tmpEvents, result, result.Length);


		return result;
	}

	public string[] GetRandomPerils()
	{
		// An empty Perils list returns null; otherwise it needs at least two entries, as in
		// GetRandomGoodEvents.
		if (Perils.Length == 0)
			return null;

		string[] tmpPerils = Utils.RandomizeStringArray (Perils);
		string[] result = new string[2];

		Array.Copy (tmpPerils, result, result.Length);

		return result;
	}
}
