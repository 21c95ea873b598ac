/*
 * Pins down the static game tables and formulas with xUnit facts. Fixed inputs check exact
 * outputs, and loops of hundreds or thousands of draws check that the random helpers stay in
 * bounds and reach every value they should. Several tests write shared static state
 * (Variables.SPEED_COEFF, PlayerInfos.CHOSEN_TOTEM, PlayerPrefs) and set it back before returning,
 * so later tests see the defaults. Tests that touch PlayerPrefs or scene objects call Play.Start
 * first, and the save/load test restarts with keepPrefs to show that saved values survive a
 * restart.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// The rules of the static tables and formulas (Variables, Item_Data, Shoppe, Objectives_Data,
// AdventurerSkillSheet, PlayerInfos, AltManager), from their doc comments.
public class RulesData
{
	[Fact]
	public void Damages_PhysicalMagicalZero()
	{
		Assert.Equal(12, Variables.GetDamages(10, 4, 0));
		Assert.Equal(1, Variables.GetDamages(2, 10, 0));
		Assert.Equal(4, Variables.GetDamages(-3, 99, 2));
		Assert.Equal(1, Variables.GetDamages(-3, 0, 50));
		Assert.Equal(0, Variables.GetDamages(0, 0, 0));
	}

	[Fact]
	public void AttackCooldown_DexterityBands()
	{
		// SPEED_COEFF is static and shared, so it is pinned to 1 for the band table and put back
		// to 1 at the end.
		Variables.SPEED_COEFF = 1f;
		// The value at 32 is above the value at 31, so these cases test a band edge, not a smooth
		// curve.
		var cases = new Dictionary<int, float> { { 10, 4f }, { 15, 2f }, { 16, 1.7f }, { 31, 0.7f }, { 32, 1.3f } };
		foreach (var c in cases) Assert.Equal(c.Value, Variables.GetAttackCooldownWithDexterity(c.Key), 4);
		Variables.SPEED_COEFF = 2f;
		// With the coefficient doubled, dexterity 10 goes from 4 to 2, so at this point the
		// cooldown is divided by SPEED_COEFF.
		Assert.Equal(2f, Variables.GetAttackCooldownWithDexterity(10), 4);
		Variables.SPEED_COEFF = 1f;
	}

	[Fact]
	public void Dodge_Bounds()
	{
		// The dodge helpers are random, so each of these cases must hold on all 300 draws, not
		// just usually.
		for (int i = 0; i < 300; i++)
		{
			Assert.False(Variables.GetDodge(0));
			Assert.False(Variables.GetMagicalDodge(100, 0));
			Assert.True(Variables.GetMagicalDodge(60, 2));
			Assert.False(Variables.GetMagicalDodge(0, 1));
		}
		// dod 20 gives 13 out of 20.
		int hits = Enumerable.Range(0, 4000).Count(i => Variables.GetDodge(20));
		// Over 4000 draws the standard error around 0.65 is about 0.0075, so the 0.6 to 0.7 window
		// spans several deviations on each side.
		Assert.InRange(hits / 4000f, 0.6f, 0.7f);
	}

	[Fact]
	public void Heal_Sums()
	{
		Assert.Equal(0, Variables.GetHeal(0));
		Assert.Equal(37, Variables.GetHeal(12));
	}

	[Fact]
	public void GnomeBonus_Bounds()
	{
		// Collects every result for input 6 over 400 rolls; the last check needs -1, 0 and 1 all
		// to appear and nothing else.
		var seen = new HashSet<int>();
		for (int i = 0; i < 400; i++)
		{
			Assert.Equal(1, Variables.GetGnomeBonus(14));
			Assert.Equal(-1, Variables.GetGnomeBonus(2));
			seen.Add(Variables.GetGnomeBonus(6));
		}
		Assert.Equal(new[] { -1, 0, 1 }, seen.OrderBy(x => x));
	}

	[Fact]
	public void LuckComment_InclusiveBounds()
	{
		// Each band edge is tested on both sides (5/6, 10/11, 15/16, 20/21, 25/26), so moving any
		// boundary by one fails a case.
		var cases = new Dictionary<int, string> { { 5, "terrible" }, { 6, "mediocre" }, { 10, "mediocre" }, { 11, "notbad" },
			{ 15, "notbad" }, { 16, "good" }, { 20, "good" }, { 21, "great" }, { 25, "great" }, { 26, "amazing" } };
		foreach (var c in cases) Assert.Equal(c.Value, Item_Data.GetLuckComment(c.Key));
	}

	/// <summary>
	/// Keeps only the distinct ids of n draws, so tests compare which items can be reached, not how
	/// often they come.
	/// </summary>
	static HashSet<string> loots(int luck, int chapter, bool rubberband, bool noConsumable, int n = 400)
	{
		var ids = new HashSet<string>();
		for (int i = 0; i < n; i++) ids.Add(Item_Data.GetRandomLoot(luck, chapter, rubberband, noConsumable).Id);
		return ids;
	}

	[Fact]
	public void Loot_WindowByLuckChapterAndGoose()
	{
		// CHOSEN_TOTEM is static, so it is set here so that a totem left by another test does not
		// shift the window.
		PlayerInfos.CHOSEN_TOTEM = PlayerInfos.TOTEM_CAT;
		// luck 16 + chapter 2 * 2 = 20: values strictly between 10 and 20.
		Assert.Equal(new[] { "MAW_3", "MEW_4", "SHI_3" }, loots(16, 2, false, true).OrderBy(x => x));
		// The goose turns 20 into 13: values strictly between 6 and 13.
		PlayerInfos.CHOSEN_TOTEM = PlayerInfos.TOTEM_GOOSE;
		Assert.Equal(new[] { "MAW_2", "MEW_3", "RAN_1", "SHI_2" }, loots(16, 2, false, true).OrderBy(x => x));
		// -1 clears the totem so that later loot checks run without one.
		PlayerInfos.CHOSEN_TOTEM = -1;
		// Wisdom rune (45) and Heroic Gun (37.5) need luck above them.
		Assert.Contains("RUN_3", loots(60, 0, false, true));
		// At luck 45 the rune's value equals the luck, and the window is strictly below it, so the
		// rune must not appear.
		Assert.DoesNotContain("RUN_3", loots(45, 0, false, true));
	}

	[Fact]
	public void Loot_ConsumablesAndShortSwordFallback()
	{
		// Luck 0 at chapter 0 leaves the window empty; with consumables off, the short sword MEW_1
		// is the only result.
		Assert.Equal(new[] { "MEW_1" }, loots(0, 0, false, true));
		// The rubber band alone changes nothing when consumables are off.
		Assert.Equal(new[] { "MEW_1" }, loots(0, 0, true, true));
		// With consumables and no item in the window, only the scroll or a potion can come.
		var ids = loots(0, 0, false, false);
		Assert.Contains("SCR", ids);
		Assert.Contains("POT", ids);
		// Every id must be one of the five consumables, so the sword fallback must not show up
		// when consumables are allowed.
		Assert.All(ids, id => Assert.Contains(id, new[] { "SCR", "POS", "POM", "POP", "POT" }));
		// The heal rubber band gives a potion half the time, on top of the window.
		var healing = loots(16, 2, true, false);
		Assert.Contains("POT", healing);
		// MEW_4 is also reachable at luck 16, chapter 2 in the window test, so the window still
		// applies next to the rubber band.
		Assert.Contains("MEW_4", healing);
	}

	[Fact]
	public void GetItem_ItemsThenPotionsElseNull()
	{
		// Assert.Same requires the lookup to return the table entry itself; ITEMS is searched
		// before POTIONS.
		Assert.Same(Item_Data.ITEMS[0], Item_Data.GetItem("MEW_1"));
		Assert.Same(Item_Data.POTIONS[3], Item_Data.GetItem("POT"));
		Assert.Null(Item_Data.GetItem("NOPE"));
	}

	[Fact]
	public void Potion_OddsBounds()
	{
		int pot = 0;
		// Every draw must be a POTIONS entry; 4000 draws put the standard error near 0.008, well
		// inside the window.
		for (int i = 0; i < 4000; i++)
		{
			Item_Infos p = Item_Data.GetPotion();
			Assert.Contains(p, Item_Data.POTIONS);
			if (p.Id == "POT") pot++;
		}
		// 0.5 + 0.5 / 4 = 62.5% vitality.
		Assert.InRange(pot / 4000f, 0.57f, 0.68f);
	}

	[Fact]
	public void Shoppe_PricesAndStockByMerchantLevel()
	{
		Play.Start("SplashState");
		var levels = new[] { Shoppe.LEVEL_0, Shoppe.LEVEL_1, Shoppe.LEVEL_2, Shoppe.LEVEL_3 };
		var prices = new[] { Shoppe.LEVEL_0_PRICES, Shoppe.LEVEL_1_PRICES, Shoppe.LEVEL_2_PRICES, Shoppe.LEVEL_3_PRICES };
		for (int l = 0; l < 4; l++)
		{
			// The price tables run parallel to the level tables: price i belongs to item i of the
			// same level.
			for (int i = 0; i < levels[l].Length; i++)
				Assert.Equal(prices[l][i], Shoppe.GetItemCost(levels[l][i]));
			// Merchant level l must stock exactly that level's list, compared as sorted sequences
			// so that order does not matter.
			PlayerPrefs.SetInt("Merchant", l);
			Assert.Equal(levels[l].OrderBy(x => x), Shoppe.GetItems().OrderBy(x => x));
		}
		// An id on no level costs 0.
		Assert.Equal(0, Shoppe.GetItemCost("MEW_9"));
		// Level 7, which is out of range, falls back to the level 0 stock.
		PlayerPrefs.SetInt("Merchant", 7);
		Assert.Equal(Shoppe.LEVEL_0.OrderBy(x => x), Shoppe.GetItems().OrderBy(x => x));
	}

	[Fact]
	public void Objective_UniformPickOverTable()
	{
		var seen = new HashSet<Objective_Infos>();
		// 600 draws must reach every objective; with a uniform pick over n entries, each one is
		// missed with probability (1-1/n)^600.
		for (int i = 0; i < 600; i++) seen.Add(Objectives_Data.GetRandomObjective());
		Assert.Equal(Objectives_Data.OBJECTIVES.Length, seen.Count);
	}

	[Fact]
	public void SkillSheet_ThreeDistinctSkills()
	{
		var sheet = new AdventurerSkillSheet(6, 0, 3, 0, 0, 0, 2, 0, 0, 1);
		var seen = new HashSet<string>();
		for (int i = 0; i < 300; i++)
		{
			List<string> skills = sheet.GetRandomUniqueSkill();
			// All three entries must differ in each of the 300 rolls.
			Assert.Equal(3, skills.Distinct().Count());
			seen.UnionWith(skills);
		}
		// Superset(expected, seen) requires every rolled name to be among these four.
		Assert.Superset(new HashSet<string> { "STR", "DEX", "HEA", "SP" }, seen);
		// With every stat taken, any roll falls to SP.
		var taken = new List<string> { "STR", "RES", "DEX", "DOD", "INT", "WIS", "HEA", "LCK", "CHA" };
		// GetRandomSkill takes the names already chosen; with all nine listed, SP is the only
		// result left.
		for (int i = 0; i < 100; i++) Assert.Equal("SP", sheet.GetRandomSkill(taken));
	}

	[Fact]
	public void PlayerInfos_PetsByPrefsAndStatsSaveLoad()
	{
		Play.Start("SplashState");
		PlayerPrefs.SetInt("Smith", 1);
		PlayerPrefs.SetInt("Sage", 2);
		PlayerPrefs.SetInt("Alchemist", 1);
		// Sage is stored as 2, not 1, and is left out of the list, while Smith and Alchemist come
		// back in this order.
		Assert.Equal(new[] { "Alchemist", "Smith" }, PlayerInfos.GetPets());

		PlayerInfos.TOTAL_USED_SPECIAL = 3;
		PlayerInfos.TOTAL_TIME_SPENT = 12.5f;
		PlayerInfos.TOTAL_TIME_SPENT_IN_STANCE = 2.25f;
		PlayerInfos.TOTAL_ITEMS_EQUIPPED = 4;
		PlayerInfos.TOTAL_MONSTER_KILLED = 5;
		PlayerInfos.TOTAL_ENCOUNTERS = 6;
		PlayerInfos.TOTAL_LOST_PV = 7;
		PlayerInfos.SavePlayerStats();
		Play.Start("SplashState", keepPrefs: true);
		// Zeroing these three fields means only the load can bring back their saved values.
		PlayerInfos.TOTAL_USED_SPECIAL = PlayerInfos.TOTAL_ITEMS_EQUIPPED = PlayerInfos.TOTAL_LOST_PV = 0;
		PlayerInfos.LoadPlayerStats();
		// Floats are compared exactly; 12.5 and 2.25 are exact in binary, so the round trip holds.
		Assert.Equal(new object[] { 3, 12.5f, 2.25f, 4, 5, 6, 7 }, new object[] { PlayerInfos.TOTAL_USED_SPECIAL, PlayerInfos.TOTAL_TIME_SPENT,
			PlayerInfos.TOTAL_TIME_SPENT_IN_STANCE, PlayerInfos.TOTAL_ITEMS_EQUIPPED, PlayerInfos.TOTAL_MONSTER_KILLED, PlayerInfos.TOTAL_ENCOUNTERS, PlayerInfos.TOTAL_LOST_PV });

		// After ClearSave, loading must give zero encounters and no pets.
		PlayerInfos.ClearSave();
		PlayerInfos.LoadPlayerStats();
		Assert.Equal(0, PlayerInfos.TOTAL_ENCOUNTERS);
		Assert.Empty(PlayerInfos.GetPets());
	}

	[Fact]
	public void AltManager_ThreeIconsNoDuplicates()
	{
		Play.Start("SplashState");
		// SpriteCollection is added to Sprites before AltManager is built on the Unit's Utils
		// component.
		GameObject.Find("Sprites").AddComponent<SpriteCollection>();
		var alt = new AltManager(GameObject.Find("Unit").AddComponent<Utils>());
		Transform icons = GameObject.Find("Unit").transform.FindChild("HUD_Status").FindChild("Alterations");
		System.Func<int, bool> shown = i => icons.FindChild("Alteration" + i).gameObject.activeSelf;
		System.Func<int, Color32> bg = i => icons.FindChild("Alteration" + i).FindChild("AlteBg").GetComponent<SpriteRenderer>().color;
		Assert.False(shown(0));

		alt.AddAlteration("poison");
		// A second poison must not take a second icon.
		alt.AddAlteration("poison");
		Assert.True(shown(0));
		Assert.False(shown(1));
		alt.AddAlteration("charm");
		alt.AddAlteration("freeze");
		// Four different alterations for three icon slots, Alteration0 to Alteration2.
		alt.AddAlteration("stone");
		Assert.True(shown(0) && shown(1) && shown(2));

		// Removing the first shifts the others down; stone gets the third icon.
		alt.UpdateAlteration("poison", 0f);
		// Charm was second and now shows first.
		Assert.Equal(alt.GetAlterationInfos("charm").DarkColor, bg(0));
		Assert.Equal(alt.GetAlterationInfos("stone").DarkColor, bg(2));
		alt.UpdateAlteration("charm", 0.5f);
		// The gauge's x scale follows the fraction passed to UpdateAlteration.
		Assert.Equal(0.5f, icons.FindChild("Alteration0").FindChild("AlteJauge").localScale.x);
		alt.RemoveAlteration("charm");
		alt.RemoveAlteration("freeze");
		// With charm and freeze removed, stone is the only one left and moves to the first icon.
		Assert.True(shown(0));
		Assert.False(shown(1));
	}
}
