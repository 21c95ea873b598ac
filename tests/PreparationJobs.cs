/*
 * Checks the preparation screen that sits between choosing a dungeon and starting a run. Prepare
 * fixes the party and dungeon statics, saves the given prefs with a first start, loads
 * PreparationState on the kept file and returns its controller. Tests compare the controller's
 * party and shop lists with what Host shows, then click through hiring, swapping heroes, shopping
 * and starting.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class PreparationJobs
{
	// Sets the saved prefs the job needs, then loads the preparation screen and runs its Start.
	static PreparationController Prepare(params (string key, int value)[] prefs)
	{
		// The first six entries are 0 and the rest -1. Job11 expects every party token to be in 0
		// to 5.
		PlayerInfos.CHARACTERS = new int[] { 0, 0, 0, 0, 0, 0, -1, -1, -1, -1, -1, -1 };
		PlayerInfos.CHOSEN_DUNGEON = "Crypt";
		// This start only clears the prefs file so that the values saved next are the only ones.
		Play.Start("SplashState");
		foreach (var p in prefs) PlayerPrefs.SetInt(p.key, p.value);
		Play.Start("PreparationState", keepPrefs: true);
		Play.Run("wait 0.1");
		return Object.FindObjectOfType<PreparationController>();
	}

	static string SpriteOf(string path)
	{
		// A missing object or sprite ends in a NullReferenceException rather than a failed
		// assertion.
		return Host.Resolve(path).GetComponent<SpriteRenderer>().sprite.name;
	}

	[Fact]
	public void Job11_PreparationParty()
	{
		var ctrl = Prepare(("GoldCoins", 25), ("PartyCusto", 1), ("Profile0", 1), ("Profile1", 1), ("Profile2", 1),
			("Profile3", 1), ("Profile4", 1), ("Profile5", 1), ("Alchemist", 1), ("Healer", 1), ("Sage", 1));
		// Without a Merchant level the Shoppe object is absent.
		Assert.Null(Host.Resolve("Shoppe"));
		// Three distinct tokens means no hero appears twice.
		Assert.Equal(3, ctrl.currentAdvs.Select(a => a.Token).Distinct().Count());
		Assert.All(ctrl.currentAdvs, a => Assert.InRange(a.Token, 0, 5));
		for (int i = 0; i < 3; i++)
		{
			Assert.Equal(ctrl.currentAdvs[i].Sheet.STRENGTH.ToString(), Play.Text("HeroSheet" + i + "/HeroSkills/Texts/STR"));
			Assert.Equal(ctrl.currentAdvs[i].PreparationPic.name, SpriteOf("HeroSheet" + i + "/HeroPic"));
		}

		// Pets: three owned, the first two of the shuffle shown.
		Assert.Equal(new[] { "Alchemist", "Healer", "Sage" }, PlayerInfos.PICKED_PETS.OrderBy(p => p));
		var loc = Object.FindObjectOfType<LocDatabase>();
		Assert.Equal(loc.GetLocalizedEntry(PlayerInfos.PICKED_PETS[0]), Play.Text("PetItem0/petName"));
		Assert.Equal(loc.GetLocalizedEntry(PlayerInfos.PICKED_PETS[1]), Play.Text("PetItem1/petName"));
		Assert.NotNull(Host.Resolve("PetItem1/Picture"));

		// Next steps to the following free unlocked token.
		int[] others = { ctrl.currentAdvs[1].Token, ctrl.currentAdvs[2].Token };
		// Traced with tokens 2, 3 and 4: Next on hero 0 skips 3 and 4 and lands on 5. Adding 5 mod
		// 6 steps back by one, so Prev from 5 skips 4 and 3 and returns to 2.
		int t = ctrl.currentAdvs[0].Token;
		do t = (t + 1) % 6; while (others.Contains(t));
		Play.Run("click HeroSheet0/NextCharacter");
		Assert.Equal(t, ctrl.currentAdvs[0].Token);
		do t = (t + 5) % 6; while (others.Contains(t));
		Play.Run("click HeroSheet0/PrevCharacter");
		Assert.Equal(t, ctrl.currentAdvs[0].Token);

		// Profile B of the same token, and back.
		Play.Run("click HeroSheet0/ProfileButton");
		// Switching to profile B keeps the same token.
		Assert.True(ctrl.currentAdvs[0].IsProfileB);
		Assert.Equal(t, ctrl.currentAdvs[0].Token);
		Assert.EndsWith(" B", Play.Text("HeroSheet0/ProfileButton/ProfileText"));
		Play.Run("click HeroSheet0/ProfileButton");
		Assert.False(ctrl.currentAdvs[0].IsProfileB);

		// Hire: 10 gold a new party; the button goes below 10 gold.
		Play.Run("click HireBtn");
		// Traced: 25 − 10 = 15, and the new party still has three distinct tokens. Then 15 − 10 =
		// 5 is under 10, so HireBtn no longer resolves.
		Assert.Equal(15, PlayerPrefs.GetInt("GoldCoins"));
		Assert.Equal("15", Play.Text("GoldText"));
		Assert.Equal(3, ctrl.currentAdvs.Select(a => a.Token).Distinct().Count());
		Play.Run("click HireBtn");
		Assert.Equal(5, PlayerPrefs.GetInt("GoldCoins"));
		Assert.Null(Host.Resolve("HireBtn"));
		Assert.Contains("[sound] Money", Play.Output.ToString());
		Play.NoException();
	}

	[Fact]
	public void Job12_PreparationMerchant()
	{
		var ctrl = Prepare(("GoldCoins", 100), ("Merchant", 1));
		// Merchant level 1 shows the Shoppe1 sprite and offers only LEVEL_1 items, priced by
		// GetItemCost.
		Assert.Equal("Shoppe1", SpriteOf("Shoppe"));
		for (int i = 0; i < 3; i++)
		{
			string item = SpriteOf("ShoppeItem" + i + "/Picture");
			Assert.Contains(item, Shoppe.LEVEL_1);
			Assert.Equal(Shoppe.GetItemCost(item).ToString(), Play.Text("ShoppeItem" + i + "/PriceText"));
		}
		string bought = SpriteOf("ShoppeItem0/Picture");
		int gold = 100 - Shoppe.GetItemCost(bought);
		Play.Run("click ShoppeItem0/buyButton");
		Assert.Equal(gold, PlayerPrefs.GetInt("GoldCoins"));
		Assert.Equal(gold.ToString(), Play.Text("GoldText"));
		// The bought item goes to startingStuff and its shop slot is removed.
		Assert.Equal(new[] { bought }, ctrl.startingStuff);
		Assert.Null(Host.Resolve("ShoppeItem0"));
		// Each remaining buy button exists exactly when its price fits the gold that is left.
		for (int i = 1; i < 3; i++)
			Assert.Equal(int.Parse(Play.Text("ShoppeItem" + i + "/PriceText")) <= gold, Host.Resolve("ShoppeItem" + i + "/buyButton") != null);
		Play.NoException();
	}

	[Fact]
	public void Job13_StartRun()
	{
		var ctrl = Prepare(("GoldCoins", 1000), ("Merchant", 3), ("Smith", 1));
		Play.Run("click ShoppeItem1/buyButton");
		var party = ctrl.currentAdvs.ToArray();
		string bought = ctrl.startingStuff[0];
		// The switch to GameState comes between 1.9 and 2.1 s after Play is clicked.
		Play.Run("click PlayButton", "wait 1.9");
		Assert.DoesNotContain("[scene] GameState", Play.Output.ToString());
		Play.Run("wait 0.2");
		Assert.Contains("[scene] GameState", Play.Output.ToString());
		// The run's statics receive the shown party, the bought item and Smith, the one owned pet.
		Assert.Equal(party, PlayerInfos.PICKED_PARTY);
		Assert.Equal(new[] { bought }, PlayerInfos.STARTING_ITEMS);
		Assert.Equal(new[] { "Smith" }, PlayerInfos.PICKED_PETS);
		Play.NoException();
	}

	[Fact]
	public void Job36_SpriteLookups()
	{
		var ctrl = Prepare();
		var sprites = Object.FindObjectOfType<SpriteCollection>();
		Assert.Equal("SHI_3", sprites.GetAnimatedItemSpriteWithId("SHI_3").name);
		Assert.Equal("GUARD_ON", sprites.GetStance("GUARD_ON").name);
		// An unknown id gives null, and so does a weapon lookup on a shield id, while SpriteData
		// finds SHI_1 by name.
		Assert.Null(sprites.GetItemIconSpriteWithId("nothing"));
		Assert.Equal("MAW_2", Object.FindObjectOfType<Animation_Items>().GetWeaponSpriteWithId("MAW_2").name);
		Assert.Null(Object.FindObjectOfType<Animation_Items>().GetWeaponSpriteWithId("SHI_1"));
		Assert.Equal("SHI_1", Object.FindObjectOfType<SpriteData>().GetSprite("SHI_1").name);
		// The screen's own lookups: special and weapon icons of each hero sheet.
		for (int i = 0; i < 3; i++)
		{
			Assert.Equal(ctrl.currentAdvs[i].Sheet.Special, SpriteOf("HeroSheet" + i + "/HeroSkills/SpecialPic"));
			Assert.Equal(ctrl.currentAdvs[i].Sheet.StartingStuff[0], SpriteOf("HeroSheet" + i + "/HeroStuff/Weapon"));
		}
		Play.NoException();
	}
}
