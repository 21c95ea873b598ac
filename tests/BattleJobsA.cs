/*
 * Checks GameState's hero panel, lane swaps, stock and equipment, pets, specials, stances and
 * ultras by sending clicks, drags and key presses to the scene as text commands. Each test starts
 * with Run, which resets the static PlayerInfos fields the scene reads, loads GameState and hands
 * back its GameController. Results are read from scene objects found by path, from the
 * controller's state and from the sound lines in Play.Output. Most checks that a sound played near
 * the end of a test first mark the output length, so only lines written after that point are
 * searched.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class BattleJobsA
{
	// Starts GameState: the Peasant quest with no party given, else the Crypt with these heroes
	// (sheet ids), its pets and starting items, and the cat totem clicked.
	static GameController Run(string[] items, string[] pets, params string[] party)
	{
		// With no hero ids Run picks the Peasant quest, which brings its own party (BattleJobs
		// expects a Farmer in lane 0). Any ids pick the Crypt. Because party is a params array, a
		// call with no ids gives it length zero, not null.
		PlayerInfos.CHOSEN_DUNGEON = party.Length == 0 ? "Peasant" : "Crypt";
		PlayerInfos.STARTING_ITEMS = items;
		PlayerInfos.PICKED_PETS = pets;
		// These PlayerInfos fields are static and would carry over from an earlier test, so each
		// one is set before every start.
		PlayerInfos.CHOSEN_TOTEM = -1;
		// The turtle totem raises SPECIAL_MAX to 6 (see Job14), so it is put back to 5 for each
		// run.
		Variables.SPECIAL_MAX = 5;
		var c = Resources.Load<GameObject>("AdventurerCollection").GetComponent<AdventurerCollection>();
		// Each id is looked up in Adventurers, then in AdventurersB, and the first hero with that
		// Id is taken. An unknown id makes First throw InvalidOperationException.
		PlayerInfos.PICKED_PARTY = party.Select(id => c.Adventurers.Concat(c.AdventurersB).First(a => a.Id == id)).ToArray();
		Play.Start("GameState");
		Play.Run("wait 0.1");
		// Only Crypt runs open the totem choice. Totem0 is the cat, with no effect, so the heroes
		// keep their sheet values.
		if (party.Length > 0) Play.Run("click Totem0");
		return Object.FindObjectOfType<GameController>();
	}

	/// <summary>
	/// Host.Resolve gives null for a missing path (several tests assert on that), so calling this
	/// on such a path throws NullReferenceException.
	/// </summary>
	static bool Shown(string path) { return Host.Resolve(path).GetComponent<SpriteRenderer>().enabled; }

	// The sprite an enabled SpriteRenderer shows, else null.
	static string Sprite(string path)
	{
		SpriteRenderer r = Host.Resolve(path).GetComponent<SpriteRenderer>();
		// A disabled renderer reads as null even when it holds a sprite, so Assert.Null covers
		// both a hidden picture and an empty slot.
		return r.enabled && r.sprite != null ? r.sprite.name : null;
	}

	/// <summary>
	/// Heroes are found by object name. A lane swap moves tags and positions but not names, so
	/// Hero(0) stays the same object after a swap.
	/// </summary>
	static Adventurer Hero(int i) { return Host.Resolve("Hero" + i).GetComponent<Adventurer>(); }

	[Fact]
	public void Job16_HeroSelection()
	{
		// Starting items enter the stock in reverse, so SHI_1 is Item0 here.
		Run(new[] { "MAW_2", "SHI_1" }, new string[0], "Knight", "Priest", "Bard");
		Play.Run("click Hero1/Collision");
		Assert.True(Host.Resolve("Hero1/SelectionSprite").GetComponent<SpriteRenderer>().enabled);
		Assert.Equal("MAW_1", Sprite("StructureWeapon/Picture"));
		Assert.Null(Sprite("StructureShield/Picture"));
		Assert.Null(Sprite("StructureWeaponRune/Picture"));
		Assert.Null(Sprite("StructureShieldRune/Picture"));
		Assert.Equal("1", Play.Text("LevelText"));
		Assert.Null(Sprite("XPStructure/XP0"));
		Assert.Equal("HEAL", Sprite("SpecialPicture"));
		Assert.Equal("ANTISPELL", Sprite("StancePicture"));
		Assert.Equal("HEAL", Sprite("UltraPicture"));
		Assert.Equal("Pri", Sprite("HeroPortrait"));
		Assert.Equal("Priest", Play.Text("HeroName"));
		// The counter shows the summed LUCK of all three heroes, not just the selected hero's.
		Assert.Equal(Enumerable.Range(0, 3).Sum(i => Hero(i)._info.LUCK).ToString(), Play.Text("LuckCounter"));
		// The wood shield in stock beats no armour.
		Assert.Equal("SHI_1", Sprite("Item0/Picture"));
		Assert.Equal("IsBetter sprite=IsBetter", Host.Show("Item0/IsBetter"));

		Play.Run("click Hero2/Collision");
		Assert.False(Shown("Hero1/SelectionSprite"));
		Assert.Equal("Bard", Play.Text("HeroName"));
		// For the Bard the UltraSlot object is expected to be absent, not merely hidden.
		Assert.Null(Host.Resolve("UltraSlot"));
		Play.Run("click Hero0/Collision");
		Assert.Equal("SHI_1", Sprite("StructureShield/Picture"));
		// The Knight already wears SHI_1, and against an equal shield neither marker shows.
		Assert.False(Shown("Item0/IsBetter"));
		Assert.False(Shown("Item0/IsWorse"));
		// A wand is worth its magnitude plus INTEL: less than the Knight's sword with his STRENGTH.
		Assert.True(Shown("Item1/IsWorse"));
		Play.NoException();
	}

	[Fact]
	public void Job17_LaneSwap()
	{
		// A null items list and no ids: the Peasant quest with its own party and stock.
		Run(null, new string[0]);
		Vector3 p0 = Hero(0).transform.position, p1 = Hero(1).transform.position;
		// Dragging one hero onto another swaps their lane tags and positions, and selects the
		// dragged hero.
		Play.Run("drag Hero0/Collision Hero1/Collision");
		Assert.Equal("adventurer1", Hero(0).tag);
		Assert.Equal("adventurer0", Hero(1).tag);
		Assert.Equal(p1, Hero(0).transform.position);
		Assert.Equal(p0, Hero(1).transform.position);
		// Sorting layer names count lanes from 1, so Hero0, now in lane 1, draws on Adventurer2.
		Assert.Equal("Adventurer2", Host.Resolve("Hero0/Picture/SubPicture").GetComponent<SpriteRenderer>().sortingLayerName);
		Assert.Equal("Adventurer1", Host.Resolve("Hero1/Picture/SubPicture").GetComponent<SpriteRenderer>().sortingLayerName);
		Assert.Contains("[sound] Switch", Play.Output.ToString());
		Assert.Equal(Hero(0)._info.Name, Play.Text("HeroName"));

		// A tangled living hero stays in its lane.
		Hero(2).GetTangle(5);
		// Marks the output length, so the Error sound is searched for only in lines written by the
		// refused drag.
		int n = Play.Output.ToString().Length;
		Play.Run("drag Hero1/Collision Hero2/Collision");
		Assert.Equal("adventurer0", Hero(1).tag);
		Assert.Equal("adventurer2", Hero(2).tag);
		Assert.Contains("[sound] Error", Play.Output.ToString().Substring(n));
		Play.NoException();
	}

	static string[] Stock(GameController gc) { return gc._inventory.Select(i => i.Id).ToArray(); }

	[Fact]
	public void Job18_Inventory()
	{
		// The stock holds the items in reverse order of this list, so Item0 is SCR and Item3 is
		// MEW_3.
		var gc = Run(new[] { "MEW_3", "RUN_1", "RUN_4", "SCR" }, new string[0], "Knight", "Priest", "Mage");
		Adventurer knight = Hero(0);
		Assert.Equal(new[] { "SCR", "RUN_4", "RUN_1", "MEW_3" }, Stock(gc));
		// Dropping MEW_3 on the selected Knight equips it, and his old MEW_1 takes the stock slot
		// MEW_3 left.
		Play.Run("click Hero0/Collision", "drag Item3 Hero0/Collision");
		Assert.Equal("MEW_3", knight.CurrentStuff.Weapon.Id);
		Assert.Equal("MEW_3", Sprite("StructureWeapon/Picture"));
		Assert.Equal("MEW_1", Sprite("Item3/Picture"));
		Assert.Contains("[sound] Equip", Play.Output.ToString());
		// Dropping one stock item on another swaps the two.
		Play.Run("drag Item0 Item1");
		Assert.Equal(new[] { "RUN_4", "SCR", "RUN_1", "MEW_1" }, Stock(gc));

		// Runes go to the socket they are dropped on, switch sockets, and go back to stock.
		Play.Run("drag Item0 StructureWeaponRune", "drag Item1 StructureShieldRune");
		// Both runes left the stock, and the items after them moved up, leaving no gap.
		Assert.Equal(new[] { "SCR", "MEW_1" }, Stock(gc));
		Assert.Equal("RUN_4", knight.CurrentStuff.Weapon_Rune.Id);
		Assert.Equal("RUN_1", Sprite("StructureShieldRune/Picture"));
		// Dragging a rune from one socket to the other swaps the two runes.
		Play.Run("drag StructureWeaponRune StructureShieldRune");
		Assert.Equal("RUN_1", knight.CurrentStuff.Weapon_Rune.Id);
		Assert.Equal("RUN_4", knight.CurrentStuff.Armor_Rune.Id);
		// Item3 is empty at this point, yet the returned rune goes to the front of the stock, not
		// to slot 3.
		Play.Run("drag StructureShieldRune Item3");
		Assert.Null(knight.CurrentStuff.Armor_Rune);
		Assert.Equal(new[] { "RUN_4", "SCR", "MEW_1" }, Stock(gc));
		// An empty stock slot takes nothing.
		Play.Run("drag Item0 Item3");
		Assert.Equal(new[] { "RUN_4", "SCR", "MEW_1" }, Stock(gc));

		// Stuff goes to another hero; a scroll gives a level.
		Play.Run("drag StructureShield Hero1/Collision");
		Assert.Null(knight.CurrentStuff.Armor);
		Assert.Equal("SHI_1", Hero(1).CurrentStuff.Armor.Id);
		Assert.Equal("Priest", Play.Text("HeroName"));
		Play.Run("drag Item1 Hero2/Collision");
		Assert.True(Hero(2).IsReadyToLevel());
		Assert.Equal(new[] { "RUN_4", "MEW_1" }, Stock(gc));

		// A mimic in stock bites every hero (absolute 5) when loot comes in; the stock keeps 4.
		gc.ActivateTrap("MIMIC", 0);
		int[] hp = Enumerable.Range(0, 3).Select(i => Hero(i)._currentHealth).ToArray();
		gc.FillInventoryWithPotions();
		// The bite is Variables.GetDamages(5, 0, 0): the same amount for each hero, whatever the
		// hero's defence.
		Assert.Equal(hp.Select(h => h - Variables.GetDamages(5, 0, 0)), Enumerable.Range(0, 3).Select(i => Hero(i)._currentHealth));
		// Loot fills the stock up to four, and the mimic stays at index 1.
		Assert.Equal(4, gc._inventory.Count);
		Assert.Equal("MIMIC", gc._inventory[1].Id);
		int priest = Hero(1)._currentHealth;
		// Item0 is the new potion. Dropping it on the Priest heals him and uses it up.
		Play.Run("drag Item0 Hero1/Collision");
		Assert.Equal(3, gc._inventory.Count);
		Assert.True(Hero(1)._currentHealth > priest);
		Assert.Contains("[sound] SpellHeal", Play.Output.ToString());
		Play.NoException();
	}

	// Texts that FloatingTexts show over a unit.
	static string[] Floating(string unit)
	{
		// Each FX_FloatingText under the unit's HUD_Status is one shown number, so the count of
		// results counts shown hits or heals.
		return Host.Resolve(unit + "/HUD_Status").GetComponentsInChildren<FX_FloatingText>().Select(f => f.GetComponent<TextMesh>().text).ToArray();
	}

	[Fact]
	public void Job19_Pets()
	{
		// The pets fill Pet0 and Pet1 in list order. The stock starts as SCR, RUN_7, MEW_4, SHI_3.
		var gc = Run(new[] { "SHI_3", "MEW_4", "RUN_7", "SCR" }, new[] { "Alchemist", "Smith" }, "Knight", "Priest", "Mage");
		Pet pet = Host.Resolve("Pet0").GetComponent<Pet>();
		Assert.Equal("Alchemist", pet.Id);
		// Item3 is SHI_3. The Alchemist turns it into a potion, which enters at the front of the
		// stock.
		Play.Run("drag Item3 Pet0");
		Assert.Contains(gc._inventory[0].Id, Item_Data.POTIONS.Select(p => p.Id));
		Assert.Equal(new[] { "SCR", "RUN_7", "MEW_4" }, Stock(gc).Skip(1));
		Assert.Contains("[sound] Potion", Play.Output.ToString());
		// Item2 is now RUN_7. The Smith's result also enters at the front, so the stock stays at
		// four.
		Play.Run("drag Item2 Pet1");
		Assert.Equal(new[] { "SCR", "MEW_4" }, Stock(gc).Skip(2));
		Assert.Contains("[sound] Hammer", Play.Output.ToString());

		// The weapon can't be fed; the shield feeds the healer: (1+1)*5 for every hero.
		Play.Run("click Hero0/Collision", "drag StructureWeapon Pet0");
		Assert.Equal("MEW_1", Hero(0).CurrentStuff.Weapon.Id);
		// Changing Id changes what this pet does with the next item, so one pet object stands in
		// for each kind.
		pet.Id = "Healer";
		Play.Run("drag StructureShield Pet0");
		Assert.Null(Hero(0).CurrentStuff.Armor);
		for (int i = 0; i < 3; i++) Assert.Contains("10", Floating("Hero" + i));

		pet.Id = "Sage";
		int xp = Enumerable.Range(0, 3).Sum(i => Hero(i)._currentXp);
		// Item2 is the scroll here. The Sage adds one XP across the whole party, not one per hero.
		Play.Run("drag Item2 Pet0");
		Assert.Equal(xp + 1, Enumerable.Range(0, 3).Sum(i => Hero(i)._currentXp));
		Assert.Contains("[sound] Scroll", Play.Output.ToString());

		pet.Id = "Elemental";
		int alive = Object.FindObjectsOfType<Monster>().Count(m => m.alive), n = Play.Output.ToString().Length;
		// Item2 is MEW_4 now. The Elemental uses it up, which leaves two items.
		Play.Run("drag Item2 Pet0");
		Assert.Equal(2, gc._inventory.Count);
		// Each living monster takes a magic hit or dodges it.
		Assert.True(Play.Output.ToString().Substring(n).Split('\n').Count(l => l == "[sound] MagicalAttack" || l == "[sound] SwordSwing") >= alive);

		// A mimic in stock can't be fed.
		gc.ActivateTrap("MIMIC", 0);
		n = Play.Output.ToString().Length;
		Play.Run("drag Item0 Pet0");
		Assert.Equal("MIMIC", gc._inventory[0].Id);
		Assert.Contains("[sound] Error", Play.Output.ToString().Substring(n));
		Play.NoException();
	}

	[Fact]
	public void Job20_Special()
	{
		var gc = Run(null, new string[0], "Knight", "Priest", "KnightB");
		Play.Run("click Hero1/Collision");
		// The Priest's special bar is full at the start, so the special can be used at once.
		Assert.True(Shown("SpecialReady"));
		Play.Run("key Alpha1");
		Assert.Equal(0, Hero(1)._currentSpecial);
		// gc.Specials counts specials used during the run, and this is the first.
		Assert.Equal(1, gc.Specials);
		Assert.False(Shown("SpecialReady"));
		// HEAL at its power 3 heals every hero by 5+5+6.
		for (int i = 0; i < 3; i++) Assert.Contains("16", Floating("Hero" + i));

		// Petrified: refused.
		Hero(0).GetStone(5);
		Play.Run("click Hero0/Collision", "click SpecialSlot");
		// 5 is the SPECIAL_MAX that Run set, so the bar is still full.
		Assert.Equal(5, Hero(0)._currentSpecial);
		Assert.Equal(1, gc.Specials);

		// BATTLECRY with every enemy dead: refused with an error sound.
		while (Object.FindObjectsOfType<Monster>().Any(m => m.alive))
			foreach (Monster m in Object.FindObjectsOfType<Monster>().Where(m => m.alive)) m.die();
		int n = Play.Output.ToString().Length;
		Play.Run("click Hero2/Collision", "key Alpha1");
		Assert.Equal(5, Hero(2)._currentSpecial);
		Assert.Contains("[sound] Error", Play.Output.ToString().Substring(n));
		Assert.Equal(1, gc.Specials);
		Play.NoException();
	}

	static int Stat(Adventurer a, string method)
	{
		// Calls a non-public instance method of Adventurer by name and unboxes the result as int.
		// A wrong name makes GetMethod return null, and Invoke then throws NullReferenceException.
		return (int)typeof(Adventurer).GetMethod(method, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(a, null);
	}

	[Fact]
	public void Job21_Stance()
	{
		var gc = Run(null, new string[0], "Knight", "Dancer", "KnightB");
		Play.Run("click Hero0/Collision");
		Assert.Equal("GUARD", Sprite("StancePicture"));
		// The values are read before the stance turns on, so the doubled and halved values can be
		// compared with them.
		int armor = Stat(Hero(0), "GetArmor"), dex = Stat(Hero(0), "GetDexterity");
		Play.Run("key Alpha2");
		Assert.Equal("GUARD", Hero(0)._currentStance);
		Assert.Equal("GUARD_ON", Sprite("StancePicture"));
		Assert.True(Shown("StanceOn"));
		Assert.Contains("[sound] Stance_On", Play.Output.ToString());
		Assert.Equal(armor * 2, Stat(Hero(0), "GetArmor"));
		// This is integer division: a DEXTERITY of 5 is expected to become 2.
		Assert.Equal(dex / 2, Stat(Hero(0), "GetDexterity"));
		// Clicking the slot of an active stance turns it off.
		Play.Run("click StanceSlot");
		Assert.Equal("NORMAL", Hero(0)._currentStance);
		Assert.Equal("GUARD", Sprite("StancePicture"));
		Assert.Contains("[sound] Stance_Off", Play.Output.ToString());

		// DANCE doubles dodge and halves the attack.
		Play.Run("click Hero1/Collision", "key Alpha2");
		Assert.Equal(Hero(1)._info.DODGE * 2, Stat(Hero(1), "GetDodge"));
		// Dividing by 2f keeps the half, so a STRENGTH of 5 is expected to give 2.5 power.
		Assert.Equal(Hero(1)._info.STRENGTH / 2f, Hero(1).GetAttack().Power);

		// PROTECT draws a monster's attack away from its lane.
		Play.Run("click Hero2/Collision", "key Alpha2");
		// Takes a living monster with no special or with SHADE. Its target tag names the lane
		// object its attack aims at.
		Monster ghost = Object.FindObjectsOfType<Monster>().First(m => m.alive && new[] { "", "SHADE" }.Contains(m._info.Special));
		string lane = GameObject.FindGameObjectWithTag(ghost.getTargetTag()).name;
		// Counting floating texts before and after the attack shows where the hit landed: one more
		// on Hero2, and none more on the aimed lane unless that lane is Hero2.
		int laneTexts = Floating(lane).Length, texts = Floating("Hero2").Length;
		gc.MonsterAttack(ghost);
		Assert.Equal(texts + 1, Floating("Hero2").Length);
		if (lane != "Hero2") Assert.Equal(laneTexts, Floating(lane).Length);
		Play.NoException();
	}

	[Fact]
	public void Job22_Ultra()
	{
		var gc = Run(null, new string[0], "Knight", "Priest", "Mage");
		// Calling ChargeSpecial ULTRA_MAX times is expected to fill the ultra bars of the Knight
		// and the Priest.
		for (int i = 0; i < Variables.ULTRA_MAX; i++) { Hero(0).ChargeSpecial(); Hero(1).ChargeSpecial(); }
		Play.Run("click Hero1/Collision");
		Assert.True(Shown("UltraReady"));
		Play.Run("key Alpha3");
		Assert.Equal(0, Hero(1)._currentUltra);
		Assert.False(Shown("UltraReady"));
		// An ultra also counts in gc.Specials.
		Assert.Equal(1, gc.Specials);
		// HEAL at power 10 heals every hero by 35.
		for (int i = 0; i < 3; i++) Assert.Contains("35", Floating("Hero" + i));
		// Clicking the spent ultra does nothing, so the count stays at 1.
		Play.Run("click UltraSlot");
		Assert.Equal(1, gc.Specials);

		Play.Run("click Hero0/Collision", "click UltraSlot");
		Assert.Equal(0, Hero(0)._currentUltra);
		// The Knight's ultra, started from the slot instead of by key, brings the count to 2.
		Assert.Equal(2, gc.Specials);
		Play.NoException();
	}
}
