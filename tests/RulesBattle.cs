using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// The rules of the units (Protagonist, Adventurer, Monster) and of GameController, in the GameState scene.
public class RulesBattle
{
	GameController gc;

	// Peasant starts with its own heroes; frozen leaves time stopped so nothing attacks on its own.
	void start(bool frozen = true, string dungeon = "Peasant")
	{
		PlayerInfos.CHOSEN_DUNGEON = dungeon;
		PlayerInfos.CHOSEN_TOTEM = -1;
		PlayerInfos.STARTING_ITEMS = null;
		PlayerInfos.PICKED_PETS = new string[0];
		PlayerInfos.PICKED_PARTY = ((GameObject)Resources.Load("AdventurerCollection")).GetComponent<AdventurerCollection>().Adventurers.Take(3).ToArray();
		Variables.SPEED_COEFF = 1f;
		Play.Start("GameState");
		Play.Run("wait 0.1");
		gc = Object.FindObjectOfType<GameController>();
		if (frozen) Time.timeScale = 0f;
	}

	static Adventurer hero(int i) { return GameObject.FindGameObjectWithTag("adventurer" + i).GetComponent<Adventurer>(); }
	static Monster monster(int i) { return GameObject.FindGameObjectWithTag("monster" + i).GetComponent<Monster>(); }
	static Monster aliveMonster() { return Enumerable.Range(0, 3).Select(monster).First(m => m.alive); }
	static T call<T>(object o, string method) { return (T)o.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(o, null); }
	static void calm() { for (int i = 0; i < 3; i++) monster(i).Deactivate(); }

	// A known hero: STR 5, RES 3, DEX 8, DODGE 2, INT 4, WIS 1, with the +1 sword and the +1 shield.
	static Adventurer plain(int i)
	{
		Adventurer h = hero(i);
		h._info.STRENGTH = 5; h._info.RESISTANCE = 3; h._info.DEXTERITY = 8; h._info.DODGE = 2; h._info.INTEL = 4; h._info.WISDOM = 1;
		h.ChangeCurrentWeapon(Item_Data.GetItem("MEW_2"));
		h.ChangeCurrentArmor(Item_Data.GetItem("SHI_1"));
		h._currentStance = "NORMAL";
		return h;
	}

	[Fact]
	public void InstantKillAndStoneArmour()
	{
		start();
		Adventurer h = plain(0);
		h._info.HEALTH = 10;
		Assert.Equal(0, h.GetHit(new Attack(50, Attack.ATTACK_INSTANT_KILL)));
		Assert.True(h.alive);
		Monster m = aliveMonster();
		m._currentHealth = 1;
		m.GetHit(new Attack(50, Attack.ATTACK_INSTANT_KILL));
		Assert.False(m.alive);

		// Stone: no dodge, doubled armour for a hero, no special charge, no stance change.
		h._currentSpecial = 0;
		h.GetStone(5);
		Assert.Equal(0, call<int>(h, "GetDodge"));
		Assert.Equal(8, call<int>(h, "GetArmor"));
		h.GetHit(new Attack(1));
		Assert.Equal(0, h._currentSpecial);
		h.ChangeStance();
		Assert.Equal("NORMAL", h._currentStance);
		Play.NoException();
	}

	[Fact]
	public void StatusTimers_FreezeStoneAndSpeed()
	{
		start(false);
		calm();
		Adventurer h = hero(1);
		h.Freeze(1);
		h.Freeze(1);
		h.GetSlow(5);
		h.GetSlow(3);
		h.GetCharm(4);
		// Freeze adds up to 2 s and stops every other timer; slow was replaced by 3.
		Play.Run("wait 1");
		Assert.Equal(3f, h.SlowTime, 2);
		Assert.Equal(4f, h.CharmTime, 2);
		Play.Run("wait 1.5");
		Assert.InRange(h.SlowTime, 2.4f, 2.6f);
		// Stone stops slow but lets charm tick.
		h.GetStone(2);
		Play.Run("wait 1");
		Assert.InRange(h.SlowTime, 2.4f, 2.6f);
		Assert.InRange(h.CharmTime, 2.4f, 2.6f);
		Play.Run("wait 1.1");
		Variables.SPEED_COEFF = 2f;
		h.GetWeak(4);
		// A fourth status has no icon but its timer still runs.
		h.GetPoison(1);
		Play.Run("wait 1");
		Assert.InRange(h.WeakTime, 1.9f, 2.1f);
		Variables.SPEED_COEFF = 1f;
		h.die();
		Assert.Equal(new[] { 0f, 0f, 0f, 0f }, new[] { h.SlowTime, h.CharmTime, h.StoneTime, h.PoisonTime });
		Play.NoException();
	}

	[Fact]
	public void LifeGaugeAndPoisonTicks()
	{
		start(false);
		calm();
		Adventurer h = hero(2);
		h._info.HEALTH = 8;
		h._currentHealth = 80;
		// The life gauge eases toward the health ratio by 0.05 a frame.
		h.GetHit(new Attack(40, Attack.ATTACK_ABSOLUTE));
		Play.Run("wait 0.04");
		Assert.Equal(0.95f, h.transform.FindChild("HUD_Status").FindChild("LifeJauge").localScale.y, 3);
		int before = h._currentHealth;
		h.GetPoison(3);
		h.GetPoison(4);
		Assert.Equal(7f, h.PoisonTime);
		// A tick at once, then every 3 s while poisoned: three absolute hits of power 1, 2 each.
		Play.Run("wait 8");
		Assert.Equal(before - 6, h._currentHealth);
		h.GetPoison(5);
		h.GetHeal(0);
		Assert.Equal(0f, h.PoisonTime);
		Play.NoException();
	}

	[Fact]
	public void StanceModifiers()
	{
		start();
		Adventurer h = plain(0), other = hero(2);
		other._currentStance = "NORMAL";
		System.Func<string, int> armour = s => { h._currentStance = s; return call<int>(h, "GetArmor"); };
		System.Func<string, int> dex = s => { h._currentStance = s; return call<int>(h, "GetDexterity"); };
		System.Func<string, float> atk = s => { h._currentStance = s; return h.GetAttack().Power; };
		Assert.Equal(new[] { 4, 6, 2 }, new[] { "NORMAL", "WEIGH", "FOCUS" }.Select(armour));
		Assert.Equal(new[] { 8, 16 }, new[] { "NORMAL", "UNHIDE" }.Select(dex));
		Assert.Equal(new[] { 6f, 12f }, new[] { "NORMAL", "WEIGH" }.Select(atk));
		h._currentStance = "CHINK";
		Assert.Equal(1, call<int>(h, "GetDodge"));
		Assert.Equal(Attack.ATTACK_TYPE_CHINK, h.GetAttack().Type);
		// Precision beats a ranged weapon's type.
		h.ChangeCurrentWeapon(Item_Data.GetItem("RAN_1"));
		h._currentStance = "NORMAL";
		Assert.Equal(Attack.ATTACK_RANGED, h.GetAttack().Type);
		h._currentStance = "PRECISION";
		Assert.Equal(Attack.ATTACK_TYPE_PRECISE, h.GetAttack().Type);
		// Party stances: another hero's COURAGE, SHIELD, ANTISPELL; a magic weapon uses INTEL.
		h.ChangeCurrentWeapon(Item_Data.GetItem("MAW_2"));
		h._currentStance = "NORMAL";
		Assert.Equal(-6f, h.GetAttack().Power);
		other._currentStance = "COURAGE";
		Assert.Equal(-7.2f, h.GetAttack().Power, 4);
		other._currentStance = "SHIELD";
		Assert.Equal(8, call<int>(h, "GetArmor"));
		other._currentStance = "ANTISPELL";
		Assert.Equal(4, call<int>(h, "GetMagicalProtection"));
		// A stoned hero's stance counts for nothing.
		other.GetStone(3);
		Assert.Equal(2, call<int>(h, "GetMagicalProtection"));
		Play.NoException();
	}

	[Fact]
	public void Runes_StatsAndCharges()
	{
		start();
		Adventurer h = plain(0);
		System.Action<string, string> runes = (w, a) => { h.ChangeCurrentWeaponRune(Item_Data.GetItem(w)); h.ChangeCurrentArmorRune(Item_Data.GetItem(a)); };
		runes("RUN_1", "RUN_1");
		Assert.Equal(9f, h.GetAttack().Power);
		Assert.Equal(7, call<int>(h, "GetArmor"));
		runes("RUN_2", "RUN_2");
		Assert.Equal(11, call<int>(h, "GetDexterity"));
		Assert.Equal(5, call<int>(h, "GetDodge"));
		h._currentStance = "DANCE";
		Assert.Equal(10, call<int>(h, "GetDodge"));
		runes("RUN_5", "RUN_5");
		Assert.Equal(5, call<int>(h, "GetMagicalProtection"));
		runes("RUN_6", "RUN_6");
		h._currentSpecial = 0;
		h._currentUltra = 0;
		h.ChargeSpecial();
		Assert.Equal(new[] { 2, 2 }, new[] { h._currentSpecial, h._currentUltra });
		runes("RUN_3", "RUN_3");
		h._currentXp = 0;
		h.GetXP(1);
		Assert.True(h.IsReadyToLevel());
		Play.NoException();
	}

	[Fact]
	public void Runes_OnHit()
	{
		start();
		Monster m = aliveMonster();
		int lane = int.Parse(m.tag.Substring(7));
		Adventurer h = plain(lane), hurt = hero((lane + 1) % 3);
		m._info.Special = "";
		m._info.HEALTH = 50;
		m._currentHealth = 500;
		h._currentHealth = 10;
		hurt._currentHealth = 5;
		// Blood heals half the damage dealt, water heals the most hurt hero a quarter.
		h.ChangeCurrentWeaponRune(Item_Data.GetItem("RUN_6"));
		gc.AdventurerAttack(h);
		Assert.Equal(10 + (500 - m._currentHealth) / 2, h._currentHealth);
		h.ChangeCurrentWeaponRune(Item_Data.GetItem("RUN_5"));
		int before = m._currentHealth;
		gc.AdventurerAttack(h);
		Assert.Equal(5 + Mathf.RoundToInt((before - m._currentHealth) / 4f), hurt._currentHealth);
		h.ChangeCurrentWeaponRune(Item_Data.GetItem("RUN_7"));
		gc.AdventurerAttack(h);
		Assert.Equal(10f, m.PoisonTime);
		// Fire hits every living monster again.
		h.ChangeCurrentWeaponRune(Item_Data.GetItem("RUN_4"));
		var others = Enumerable.Range(0, 3).Select(monster).Where(o => o.alive && o != m).ToDictionary(o => o, o => o._currentHealth);
		gc.AdventurerAttack(h);
		Assert.All(others, o => Assert.True(o.Key._currentHealth < o.Value));
		// Armour runes strike back at the attacker: poison, and fire for 2.
		h.ChangeCurrentArmorRune(Item_Data.GetItem("RUN_7"));
		m.PoisonTime = 0;
		gc.MonsterAttack(m);
		Assert.Equal(10f, m.PoisonTime);
		h.ChangeCurrentArmorRune(Item_Data.GetItem("RUN_4"));
		before = m._currentHealth;
		gc.MonsterAttack(m);
		Assert.Equal(before - 2, m._currentHealth);
		Play.NoException();
	}

	[Fact]
	public void XpStackingAndNumb()
	{
		start();
		Adventurer h = hero(0);
		h.GetXP(1);
		h.GetXP(1);
		Assert.False(h.IsReadyToLevel());
		h.GetXP(1);
		Assert.Equal(3, h.CurrentSkillsToPick.Distinct().Count());
		// With a full bar only a gain of 3 stacks a level.
		h.GetXP(2);
		Assert.Equal(0, h.StackedLevels);
		h.GetXP(3);
		Assert.Equal(1, h.StackedLevels);
		h.PickSkill(1);
		h.PickSkill(0);
		// Numb blocks xp and levels.
		h.GetDumb(5);
		h.GetXP(3);
		h.GetLevels(2);
		Assert.False(h.IsReadyToLevel());
		Assert.Contains("[sound] Error", Play.Output.ToString());
		Play.NoException();
	}

	[Fact]
	public void MonsterModulesAndMagic()
	{
		start();
		Monster m = aliveMonster();
		m._info.Special = "";
		m._info.STRENGTH = 4;
		m._info.Modules = new[] { "STR" };
		var seen = new HashSet<float>();
		for (int i = 0; i < 60; i++) { m.Initialize(); seen.Add(m.GetAttack().Power); }
		Assert.Equal(new[] { 4f, 7f }, seen.OrderBy(x => x));
		m._info.Modules = new[] { "HEA" };
		seen.Clear();
		for (int i = 0; i < 60; i++) { m.Initialize(); seen.Add(m.GetMaxHealth()); }
		Assert.Equal(new[] { m._info.HEALTH * 10f, m._info.HEALTH * 10f + 30 }, seen.OrderBy(x => x));
		// Magic when INT is above STR: negative, halved by weak; dispel forces the physical attack.
		m._info.Modules = new string[0];
		m.Initialize();
		m._info.INTEL = 7;
		Assert.Equal(-7f, m.GetAttack().Power);
		m.GetWeak(5);
		Assert.Equal(-3f, m.GetAttack().Power);
		m.GetDispel(5);
		Assert.Equal(2f, m.GetAttack().Power);
		m.DispelTime = 0;
		m._info.Special = "ASTRAL";
		Assert.Equal(Attack.ATTACK_ASTRAL, m.GetAttack().Type);
		// A buffing monster raises physical attacks by a quarter.
		m._info.INTEL = 0;
		m.WeakTime = 0;
		m._info.Special = "BUFF";
		Assert.Equal(5f, m.GetAttack().Power);
		// Astral hits drain one point of special and ultra.
		Adventurer h = hero(0);
		h._currentSpecial = 3;
		h._currentUltra = 0;
		h.GetHit(new Attack(7, Attack.ATTACK_ASTRAL));
		Assert.Equal(new[] { 2, 0 }, new[] { h._currentSpecial, h._currentUltra });
		Play.NoException();
	}

	static Item_Infos item(string id) { return Item_Data.GetItem(id); }
	int[] health() { return Enumerable.Range(0, 3).Select(i => hero(i)._currentHealth).ToArray(); }
	static Monster spawn(int slot)
	{
		Object.FindObjectOfType<GraphsInitializater>().InitMonster(slot, Object.FindObjectOfType<DungeonInfos>().Zombie);
		return monster(slot);
	}

	[Fact]
	public void Inventory_PushDropAndMimic()
	{
		start();
		Adventurer h = plain(1);
		h.ChangeCurrentArmor(null);
		gc._inventory = new List<Item_Infos> { item("MEW_9"), item("SHI_6"), item("RUN_4") };
		// The selection follows its item when loot is pushed in front.
		gc.DetectItemSelection(1);
		gc.FillInventoryWithPotions();
		gc.DetectMouseOverAdventurer("adventurer1");
		gc.DetectItemDropOnCharacter();
		Assert.Equal("SHI_6", h.CurrentStuff.Armor.Id);
		Assert.Equal(3, gc._inventory.Count);
		// Four slots: the oldest drops out, and a selection on it goes with it.
		gc._inventory = new List<Item_Infos> { item("MEW_3"), item("MEW_4"), item("MEW_5"), item("MEW_6") };
		gc.DetectItemSelection(3);
		gc.ActivateTrap("MIMIC", 1);
		Assert.Equal(new[] { "MIMIC", "MEW_3", "MEW_4", "MEW_5" }, gc._inventory.Select(i => i.Id));
		gc.DetectItemDropOnCharacter();
		Assert.Equal("MEW_2", h.CurrentStuff.Weapon.Id);
		Play.NoException();
	}

	[Fact]
	public void PetEffects()
	{
		start();
		Pet pet = GameObject.Find("Pet0").GetComponent<Pet>();
		gc.DetectMouseOverPet(pet);
		System.Action<string, string> feed = (p, id) => { pet.Id = p; gc._inventory.Insert(0, item(id)); gc.DetectItemSelection(0); gc.DetectDropItemOnPet(); };
		for (int i = 0; i < 3; i++) { hero(i)._currentXp = 0; hero(i).CurrentLevel = 1; }
		gc._inventory.Clear();
		feed("Smith", "MAW_6");
		Assert.InRange(gc._inventory.Single().Type, 0, 2);
		// Sage: a rune gives 2 xp to the hero with the least.
		hero(2).CurrentLevel = 0;
		feed("Sage", "RUN_4");
		Assert.Equal(2, hero(2)._currentXp);
		// Elemental: a magic hit of 1 + 2|m| on every monster.
		Monster m = spawn(0);
		m._info.DODGE = 0;
		int hp = m._currentHealth;
		feed("Elemental", "MEW_9");
		Assert.Equal(hp - Variables.GetDamages(-17, 0, m._info.WISDOM), m._currentHealth);
		Play.NoException();
	}

	[Fact]
	public void SpecialsEffects()
	{
		start();
		Adventurer h = hero(0);
		Monster m = spawn(0);
		gc.DetectSelection("adventurer0");
		System.Action<string, int> use = (id, power) => { h._info.Special = id; h._info.SpecialPower = power; h._currentSpecial = Variables.SPECIAL_MAX; gc.detectSpecial(); };
		for (int i = 0; i < 3; i++) hero(i)._currentHealth = 26;
		use("POISON", 4);
		use("DISPEL", 3);
		int items = gc._inventory.Count;
		use("DISARM", 2);
		Assert.Equal(new[] { 4f, 3f, 4f }, new[] { m.PoisonTime, m.DispelTime, m.WeakTime });
		Assert.Equal(items + 1, gc._inventory.Count);
		// VAMPIHIT costs every hero floor(SP²/2) absolute, RECKLESSHIT the user SP².
		use("VAMPIHIT", 3);
		Assert.Equal(26 - Variables.GetDamages(4, 0, 0), hero(1)._currentHealth);
		int[] before = health();
		use("RECKLESSHIT", 2);
		Assert.Equal(new[] { before[0] - Variables.GetDamages(4, 0, 0), before[1], before[2] }, health());
		h._currentXp = 0;
		use("LEARN", 1);
		Assert.True(h.IsReadyToLevel());
		Play.NoException();
	}

	[Fact]
	public void MonsterTargetingOrder()
	{
		start();
		for (int i = 0; i < 3; i++) { plain(i)._info.DODGE = 0; hero(i)._currentSpecial = 0; }
		Monster m = spawn(0);
		m._info.STRENGTH = 5;
		System.Func<int> hit = () => { int[] b = health(); gc.MonsterAttack(m); return Enumerable.Range(0, 3).Single(i => health()[i] < b[i]); };
		Assert.Equal(0, hit());
		m._info.Special = "RANGED";
		int other = 0;
		for (int i = 0; i < 100 && other == 0; i++) other = hit();
		Assert.NotEqual(0, other);
		// The protect special takes every hit, and the lane hero still charges.
		hero(0)._currentSpecial = 0;
		gc.DetectSelection("adventurer2");
		hero(2)._info.Special = "PROTECT";
		hero(2)._currentSpecial = Variables.SPECIAL_MAX;
		gc.detectSpecial();
		for (int i = 0; i < 10; i++) Assert.Equal(2, hit());
		Assert.Equal(Variables.SPECIAL_MAX, hero(0)._currentSpecial);
		// A PROTECT stance wins over both.
		hero(1)._currentStance = "PROTECT";
		Assert.Equal(1, hit());
		Play.NoException();
	}

	[Fact]
	public void SurroundedMalus()
	{
		start();
		Adventurer h = plain(0);
		h._info.WISDOM = 5;
		h._info.DODGE = 4;
		System.Func<int, int[]> at = n => { gc.CurrentMonsterCount = n; return new[] { gc.GetSurroundedMalus(), call<int>(h, "GetArmor"), call<int>(h, "GetMagicalProtection"), call<int>(h, "GetDodge") }; };
		Assert.Equal(new[] { 0, 4, 6, 4 }, at(1));
		Assert.Equal(new[] { 1, 3, 4, 4 }, at(4));
		Assert.Equal(new[] { 2, 2, 3, 0 }, at(5));
		Play.Run("wait 0.04");
		Assert.False(Host.Resolve("Surrounded").GetComponent<SpriteRenderer>().enabled);
		Assert.True(Host.Resolve("Overwhelmed").GetComponent<SpriteRenderer>().enabled);
		Play.NoException();
	}

	[Fact]
	public void ObjectivesPayTheirReward()
	{
		start(true, "Crypt");
		for (int i = 0; i < 3; i++)
		{
			int reward = int.Parse(Host.Resolve("ObjectiveRewardText").GetComponent<TextMesh>().text), gold = PlayerPrefs.GetInt("GoldCoins");
			gc._currentFight_SpecialUsed = 3;
			gc._currentFight_AltStanceOnly = true;
			gc.endCurrentEncounter();
			Assert.Equal(gold + reward, PlayerPrefs.GetInt("GoldCoins"));
		}
		Play.NoException();
	}
}
