/*
 * Tests DungeonInfos by walking each dungeon one encounter at a time through EndEncounter until
 * IsDungeonOver, and checks chapter rollovers, boss timing, pack contents, boss slotting, and the
 * random reinforcement and event picks. load starts the splash scene only when no level is loaded,
 * then instantiates the prefab from Resources, so edits such as replacing Boss touch only a copy.
 * names turns a pack into a sorted, comma-joined id string with empty slots dropped, so packs
 * compare as unordered sets.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The rules of DungeonInfos, on copies of the two shipped dungeons (Peasant has a boss, Crypt none).
public class RulesDungeon
{
	static DungeonInfos load(string id)
	{
		if (Application.loadedLevelName == "") Play.Start("SplashState");
		return ((GameObject)Object.Instantiate(Resources.Load("QUESTS/" + id))).GetComponent<DungeonInfos>();
	}

	static string names(MonsterInfos[] pack)
	{
		return string.Join(",", pack.Where(m => m != null).Select(m => m.Sheet.Id).OrderBy(x => x));
	}

	[Fact]
	public void Progression_WithAndWithoutBoss()
	{
		foreach (string id in new[] { "Peasant", "Crypt" })
		{
			DungeonInfos d = load(id);
			int per = d.EncounterPerChapter, max = d.MaxChapter, played = 0;
			while (!d.IsDungeonOver())
			{
				// A boss fight must come only on the last chapter, and only when the dungeon has a
				// boss.
				Assert.Equal(d.IsThereABoss && d.CurrentChapter == max, d.IsBossBattle());
				d.EndEncounter();
				played++;
				// CurrentEncounter back at 0 marks a chapter rollover; that moment, or the end of
				// the dungeon, is when IsChapterFinished must be true.
				bool rolled = d.CurrentEncounter == 0;
				Assert.Equal(rolled || d.IsDungeonOver(), d.IsChapterFinished());
				// Each new chapter picks how many of its encounters bring a peril, from 0 up to
				// the per-chapter count.
				if (rolled) Assert.InRange(d.EncounterWithPeril, 0, per);
				// Stops the walk after 100 encounters if the dungeon never ends.
				Assert.True(played <= 100);
			}
			// With a boss, the last chapter is the boss alone.
			Assert.Equal(d.IsThereABoss ? max * per + 1 : (max + 1) * per, played);
			// For example, with 3 encounters per chapter and a max chapter of 2, a boss dungeon
			// plays 3*2+1=7 fights over 2 counted chapters, and one without a boss plays 9 over 3.
			Assert.Equal(d.IsThereABoss ? max : max + 1, d.GetChaptersCount());
			// Without a boss, progression reaches exactly 1 at the end.
			if (!d.IsThereABoss) Assert.Equal(1f, d.GetProgressionCoeff());
		}
	}

	// The packs any roll may give at a place: one of its patterns on the chapter's row, or the boss.
	static string[] allowed(DungeonInfos d, int ch, int enc)
	{
		if (d.Boss.Length > 0 && ch == d.MaxChapter) return new[] { names(d.GetBossEncounter()) };
		var row = d.Monsters[ch].monsterInfosArray;
		// Each pattern holds indexes into the chapter's monster row, and -1 marks an empty slot.
		return d.Patterns[enc].levelPatterns.Select(p => names(p.pattern.Select(i => i == -1 ? null : row[i]).ToArray())).ToArray();
	}

	[Fact]
	public void GetPack_AcrossChaptersAndBoss()
	{
		foreach (string id in new[] { "Peasant", "Crypt" })
		{
			DungeonInfos d = load(id);
			while (!d.IsDungeonOver())
			{
				int ch = d.CurrentChapter, enc = d.CurrentEncounter;
				// Ten rolls for the current place must each match one of its allowed packs.
				for (int r = 0; r < 10; r++) Assert.Contains(names(d.GetPack(true)), allowed(d, ch, enc));
				// The look-ahead crosses into the next chapter, and nothing follows the last fight.
				MonsterInfos[] ahead = d.GetPack(false);
				// Moves the expected place ahead by one encounter and rolls into the next chapter
				// after the last one.
				if (enc + 1 >= d.EncounterPerChapter) { ch++; enc = 0; } else enc++;
				if (d.IsBossBattle() || ch > d.MaxChapter) Assert.Null(ahead);
				else Assert.Contains(names(ahead), allowed(d, ch, enc));
				d.EndEncounter();
			}
		}
	}

	[Fact]
	public void BossEncounter_Slotting()
	{
		DungeonInfos d = load("Peasant");
		// Three distinct monsters taken from the loaded dungeon.
		MonsterInfos a = d.Zombie, b = d.Monsters[0].monsterInfosArray[0], c = d.Monsters[0].monsterInfosArray[1];
		d.Boss = new[] { a };
		// One boss goes in the middle slot, two fill the first two slots, and more than three are
		// cut to the first three.
		Assert.Equal(new[] { null, a, null }, d.GetBossEncounter());
		d.Boss = new[] { a, b };
		Assert.Equal(new[] { a, b, null }, d.GetBossEncounter());
		d.Boss = new[] { a, b, c, a };
		Assert.Equal(new[] { a, b, c }, d.GetBossEncounter());
	}

	[Fact]
	public void Renfort_AndEventPicks()
	{
		DungeonInfos d = load("Peasant");
		// The pool is chapters from MinChapterRenfort up to, but not including, MaxChapterRenfort,
		// taking the first MaxIdRenfort monsters of each.
		var pool = Enumerable.Range(d.MinChapterRenfort, d.MaxChapterRenfort - d.MinChapterRenfort)
			.SelectMany(ch => d.Monsters[ch].monsterInfosArray.Take(d.MaxIdRenfort)).ToList();
		for (int i = 0; i < 200; i++) Assert.Contains(d.GetRenfortMonster(), pool);
		// A set RenfortMonster replaces the random pick.
		d.RenfortMonster = d.Zombie;
		Assert.Same(d.Zombie, d.GetRenfortMonster());

		for (int i = 0; i < 200; i++)
		{
			string[] good = d.GetRandomGoodEvents(), bad = d.GetRandomPerils();
			// Each picker returns two different entries drawn from its own list.
			Assert.Equal(2, good.Distinct().Count());
			Assert.Equal(2, bad.Distinct().Count());
			Assert.Subset(d.Events.ToHashSet(), good.ToHashSet());
			Assert.Subset(d.Perils.ToHashSet(), bad.ToHashSet());
		}
		// With no perils left, GetRandomPerils returns null.
		d.Perils = new string[0];
		Assert.Null(d.GetRandomPerils());
	}
}
