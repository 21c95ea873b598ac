/*
 * Drives the menu and end-of-run scenes through Play and checks what Host reports: the scene and
 * sound lines printed, the objects shown with their sprites and texts, and the values saved to
 * PlayerPrefs. A test starts a scene, then advances time or sends hover and click commands with
 * Play.Run, then asserts on what was printed, shown or saved. Some jobs need saved values. They
 * either set PlayerPrefs between two starts with StartWith, or run one scene and restart with
 * keepPrefs true so the second scene reads what the first wrote. PlayerInfos and SoundManager
 * statics outlive a scene, so tests set them first.
 */
using System;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class MenuJobs
{
	/// <summary>
	/// Reads the whole captured output each time, so it holds every line printed since the last
	/// Play.Start replaced the writer.
	/// </summary>
	static string Out { get { return Play.Output.ToString(); } }

	// Loads the scene once to get a fresh PlayerPrefs file, sets the prefs, then loads it again keeping them.
	static void StartWith(string scene, params (string, int)[] prefs)
	{
		// Starting without keepPrefs deletes the prefs file, so saved values from earlier tests do
		// not leak in.
		Play.Start(scene);
		foreach (var p in prefs) PlayerPrefs.SetInt(p.Item1, p.Item2);
		Play.Start(scene, true);
	}

	// The statics a run leaves for the end screens.
	static void NewRun()
	{
		// Totals are zeroed so the end screens compute gains only from what each test sets
		// afterwards. CHOSEN_TOTEM -1 is the value Job33 uses to drop the goose bonus.
		PlayerInfos.GAME_ENCOUNTERS = PlayerInfos.GAME_SPECIALS = PlayerInfos.GAME_ITEMS = 0;
		PlayerInfos.CHOSEN_TOTEM = -1;
		PlayerInfos.TOTAL_TIME_SPENT = PlayerInfos.TOTAL_TIME_SPENT_IN_STANCE = 0f;
		PlayerInfos.TOTAL_USED_SPECIAL = PlayerInfos.TOTAL_ITEMS_EQUIPPED = PlayerInfos.TOTAL_MONSTER_KILLED = 0;
		PlayerInfos.TOTAL_ENCOUNTERS = PlayerInfos.TOTAL_LOST_PV = PlayerInfos.MAX_LEVEL_CHARACTER = 0;
		// The end screens place this picture; Job34 and Job35 find its instance as End(Clone).
		PlayerInfos.GAME_END_PICTURE = Resources.Load<GameObject>("Endings/End").transform;
	}

	[Fact]
	public void Job01_Splash()
	{
		Play.Start("SplashState");
		// Two waits bracket the switch. At 3.9 s the main menu is not loaded yet, and by 4.1 s it
		// is.
		Play.Run("wait 3.9");
		Assert.DoesNotContain("[scene] MainMenuState", Play.Output.ToString());
		Play.Run("wait 0.2");
		Assert.Contains("[scene] MainMenuState", Play.Output.ToString());
	}

	[Fact]
	public void Job02_Navigation()
	{
		Play.Start("MainMenuState");
		// The first wait lets one step of the scene run before any input is sent.
		Play.Run("wait 0.1", "hover ShopButton");
		// Hovering swaps the button to its On sprite, and hovering another button restores Off.
		Assert.Equal("ShopButton sprite=ShopOn", Host.Show("ShopButton"));
		Play.Run("hover PlayMenuButton");
		Assert.Equal("ShopButton sprite=ShopOff", Host.Show("ShopButton"));
		// The click sound plays at once. The Metashop scene appears only after more than 1.5 s,
		// and the single match below shows that two clicks still load it once.
		Play.Run("click ShopButton", "click ShopButton", "wait 1.5");
		Assert.Contains("[sound] Clic", Out);
		Assert.DoesNotContain("[scene] MetashopState", Out);
		Play.Run("wait 1");
		Assert.Single(Regex.Matches(Out, @"\[scene\] MetashopState"));
		Play.Run("wait 0.1");
		// A CameraFade object exists just after the load and is gone two seconds later.
		Assert.NotNull(Host.Resolve("CameraFade"));
		Play.Run("wait 2");
		Assert.Null(Host.Resolve("CameraFade"));
		Play.Run("click BackButton", "wait 2.1");
		Assert.Contains("[scene] MainMenuState", Out);
		Play.NoException();
	}

	[Fact]
	public void Job03_Quit()
	{
		Play.Start("MainMenuState");
		Play.Run("wait 0.1", "click QuitButton");
		// The quit request is read back from Host.Quitting.
		Assert.True(Host.Quitting);
		Play.NoException();
	}

	[Fact]
	public void Job04_SoundSettings()
	{
		// Volumes are static and survive scenes, so they are set before the scene starts.
		SoundManager.MusicVolume = 1f;
		SoundManager.SFXVolume = 0.05f;
		Play.Start("MainMenuState");
		// Traced with a step of 0.1: music at 1 stays 1 on plus and drops to 0.9 on minus, and
		// sound at 0.05 goes to 0 on minus and back up to 0.1 on plus, so both ends are clamped.
		Play.Run("wait 0.1", "click MusicPlus", "click MusicMinus", "click SoundMinus", "click SoundPlus");
		Assert.Equal(0.9f, SoundManager.MusicVolume, 4);
		Assert.Equal(0.1f, SoundManager.SFXVolume, 4);
		// The camera's AudioSource volume follows MusicVolume.
		Assert.Equal(0.9f, Host.Resolve("Main Camera").GetComponent<AudioSource>().volume, 4);
		Assert.Contains("musicJauge scale=(0.9, 0.9, 1)", Host.Show("SoundPopup"));
		Assert.Contains("soundJauge scale=(0.1, 0.1, 1)", Host.Show("SoundPopup"));
		// Four clicks give only two CheckSound lines, so not every click plays it.
		Assert.Equal(2, Regex.Matches(Out, @"\[sound\] CheckSound").Count);
		Play.NoException();
	}

	[Fact]
	public void Job05_Achievements()
	{
		StartWith("MainMenuState", ("achievement3", 1));
		Play.Run("wait 0.1");
		// Host.Show lists the object, then each child indented two spaces, adding sprite and text
		// only when they are set. achievement0 has no saved flag, so its CrownPic has no sprite.
		Assert.Equal("achievement3\n  CrownPic sprite=Crown\n  achText text=\"Equip 100 items\"", Host.Show("achievement3"));
		Assert.Equal("achievement0\n  CrownPic\n  achText text=\"Play for one hour\"", Host.Show("achievement0"));
		Play.NoException();
	}

	[Fact]
	public void Job06_SavedTotals()
	{
		NewRun();
		PlayerInfos.TOTAL_MONSTER_KILLED = 42;
		PlayerInfos.TOTAL_TIME_SPENT = 10f;
		// GameOverState saves the run's totals to PlayerPrefs. NewRun then clears the statics, so
		// the next load must read the totals back.
		Play.Start("GameOverState");
		Play.Run("wait 0.1");
		NewRun();
		// MainMenuState, started on the kept file, restores 42 kills and 10 s into the statics.
		Play.Start("MainMenuState", true);
		Play.Run("wait 0.1");
		Assert.Equal(42, PlayerInfos.TOTAL_MONSTER_KILLED);
		Assert.Equal(10f, PlayerInfos.TOTAL_TIME_SPENT);
		// Setting DoReset makes the next frame clear the saved totals, which the following load
		// shows as 0.
		GameObject.FindObjectOfType<Resetter>().DoReset = true;
		Play.Run("wait 0.1");
		Play.Start("MainMenuState", true);
		Play.Run("wait 0.1");
		Assert.Equal(0, PlayerInfos.TOTAL_MONSTER_KILLED);
		Play.NoException();
	}

	[Fact]
	public void Job07_TextsAndTips()
	{
		// LANG picks the text language. The old value is restored in finally so later tests get
		// their usual texts.
		string lang = Environment.GetEnvironmentVariable("LANG");
		try
		{
			Environment.SetEnvironmentVariable("LANG", "fr_FR.UTF-8");
			Play.Start("MainMenuState");
			Play.Run("wait 0.1");
			Assert.Contains("text=\"Jouer une heure\"", Host.Show("achievement0"));
			string tip = Host.Resolve("Tip").GetComponent<TextMesh>().text;
			// Tips are split onto lines. Turning the breaks back into spaces must give the French
			// text of one entry in TipsLoc.
			Assert.Contains("\n", tip);
			Assert.Contains(GameObject.FindObjectOfType<LocDatabase>().TipsLoc, e => e.FR == tip.Replace("\n", " "));
			// An unknown key is shown as the key itself.
			Host.Resolve("Tip").GetComponent<LocText>().UpdateText("noSuchText");
			Assert.Equal("Tip text=\"noSuchText\"", Host.Show("Tip"));
		}
		finally
		{
			Environment.SetEnvironmentVariable("LANG", lang);
		}
		Play.NoException();
	}

	[Fact]
	public void Job08_ScreenLayout()
	{
		// Each case is width, height, expected Title x, banner suffix and background suffix.
		// Narrower ratios move the Title further: 16:9 gives 0, 16:10 gives 0.3, 3:2 gives 0.5 and
		// 4:3 gives 1.3. Only 4:3 uses the 43 background.
		foreach (var (w, h, x, banner, back) in new[] { (1920, 1080, 0f, " sprite=Banner", ""), (1280, 800, 0.3f, "", ""),
			(1440, 960, 0.5f, " sprite=Banner", ""), (1024, 768, 1.3f, "", "43") })
		{
			Play.Start("MainMenuState", false, w, h);
			Play.Run("wait 0.1");
			Assert.Equal(x, Host.Resolve("Title").transform.localPosition.x, 3);
			Assert.Equal("Banner" + banner, Host.Show("Banner"));
			Assert.Equal("Background sprite=MenuBackground" + back, Host.Show("Background"));
			Assert.NotNull(Host.Resolve("Options"));
			Play.NoException();
		}
		// The last scene, 1024x768, is still running. Hovering Title moves the drawn cursor to x
		// 1.3 while the system cursor stays hidden.
		Play.Run("hover Title", "wait 0.1");
		Assert.Equal(1.3f, Host.Resolve("Cursor").transform.position.x, 2);
		Assert.Equal("Cursor sprite=Cursor", Host.Show("Cursor"));
		Assert.False(Screen.showCursor);
	}

	[Fact]
	public void Job09_DungeonSelection()
	{
		// Cleared so that only the click can set it.
		PlayerInfos.CHOSEN_DUNGEON = "";
		Play.Start("LevelSelectorState");
		Play.Run("wait 0.1", "click CryptTile");
		// With no Fame or Crypt saved, the tile shows locked with a fame cost of 1. Clicking it
		// selects the Peasant quest and points Play at GameState.
		Assert.Equal("CryptTile sprite=CryptLocked\n  CrownPic\n  FamePic\n    FameText text=\"1\"", Host.Show("CryptTile"));
		Assert.Equal("Peasant", PlayerInfos.CHOSEN_DUNGEON);
		Assert.Equal("GameState", Host.Resolve("PlayButton").GetComponent<NavigationButton>().StateToStartOnClick);
		Assert.Equal("TitleText text=\"The Peasant's Quest\"", Host.Show("TitleText"));
		// With one Fame and the Crypt flag saved, the tile is on and crowned, and Play leads to
		// PreparationState.
		StartWith("LevelSelectorState", ("Fame", 1), ("Crypt", 1));
		Play.Run("wait 0.1", "click CryptTile");
		Assert.Equal("CryptTile sprite=CryptOn\n  CrownPic sprite=Crown", Host.Show("CryptTile"));
		Assert.Equal("Crypt", PlayerInfos.CHOSEN_DUNGEON);
		Assert.Equal("PreparationState", Host.Resolve("PlayButton").GetComponent<NavigationButton>().StateToStartOnClick);
		Assert.Equal("TitleText text=\"The Crypt\"", Host.Show("TitleText"));
		Assert.Equal("Pic sprite=CryptPic", Host.Show("Pic"));
		Play.NoException();
	}

	[Fact]
	public void Job10_Metashop()
	{
		// Traced: 1500 gold, the Alchemist costs 300 and leaves 1200, the first Merchant level
		// takes those 1200 and shows its next price of 500, and the Rogue is paid with the one
		// crystal.
		StartWith("MetashopState", ("GoldCoins", 1500), ("Crystals", 1));
		Play.Run("wait 0.1", "click Vampire");
		// Selecting the Vampire leaves the buy button bare, with neither sprite nor text.
		Assert.Equal("BuyButton\n  Buytext", Host.Show("BuyButton"));
		Play.Run("click Alchemist");
		Assert.Equal("SelectedTitle text=\"Alchemist\"", Host.Show("SelectedTitle"));
		Assert.Equal("big_picture sprite=AlchemistBig", Host.Show("big_picture"));
		Play.Run("click BuyButton");
		// An owned pet shows no price bar sprite or price text.
		Assert.Equal("Alchemist\n  priceBar\n    PriceText", Host.Show("Alchemist"));
		Assert.Equal("MoneyText text=\"1200\"", Host.Show("MoneyText"));
		Assert.Contains("Alchemist", PlayerInfos.GetPets());
		Play.Run("click Merchant", "click BuyButton");
		Assert.Equal("Merchant sprite=Merchant2\n  priceBar sprite=priceBar\n    PriceText text=\"500\"", Host.Show("Merchant"));
		Play.Run("click Rogue", "click BuyButton");
		Assert.Equal("CrystalText text=\"0\"", Host.Show("CrystalText"));
		Assert.Equal(0, PlayerPrefs.GetInt("GoldCoins"));
		Assert.Equal(1, PlayerPrefs.GetInt("Merchant"));
		Assert.Equal(1, PlayerPrefs.GetInt("Rogue"));
		Play.NoException();
	}

	[Fact]
	public void Job33_GameOver()
	{
		// Traced: the same run gives +1060 with the goose totem and +20 without it. The second
		// start adds to the kept file, so GoldCoins is 1060 + 20 = 1080. 3600 s of play sets
		// achievement0.
		NewRun();
		PlayerInfos.GAME_ENCOUNTERS = 2;
		PlayerInfos.GAME_SPECIALS = PlayerInfos.GAME_ITEMS = 1;
		PlayerInfos.CHOSEN_TOTEM = PlayerInfos.TOTEM_GOOSE;
		PlayerInfos.TOTAL_TIME_SPENT = 3600f;
		Play.Start("GameOverState");
		Play.Run("wait 0.1");
		Assert.Equal("GoldGain text=\"+1060\"", Host.Show("GoldGain"));
		Assert.Equal(1, PlayerPrefs.GetInt("achievement0"));
		PlayerInfos.CHOSEN_TOTEM = -1;
		Play.Start("GameOverState", true);
		Play.Run("wait 0.1");
		Assert.Equal("GoldGain text=\"+20\"", Host.Show("GoldGain"));
		Assert.Equal(1080, PlayerPrefs.GetInt("GoldCoins"));
		Assert.Equal(3600f, PlayerPrefs.GetFloat("totalTimeSpent"));
		Play.NoException();
	}

	[Fact]
	public void Job34_Victory()
	{
		// A dungeon win with four encounters pays 1 crystal, 5 fame and 20 gold. After the restart
		// on the kept file, Crystals counts both wins while Fame reads 5.
		NewRun();
		PlayerInfos.GAME_IS_DUNGEON = true;
		PlayerInfos.GAME_QUEST_ID = "Crypt";
		PlayerInfos.GAME_ENCOUNTERS = 4;
		Play.Start("VictoryState");
		Play.Run("wait 0.1");
		Assert.Equal("CrystalGain text=\"+1\"", Host.Show("CrystalGain"));
		Assert.Equal("FameGain text=\"+5\"", Host.Show("FameGain"));
		Assert.Equal("GoldGain text=\"+20\"", Host.Show("GoldGain"));
		Assert.NotNull(Host.Resolve("End(Clone)"));
		Play.Start("VictoryState", true);
		Play.Run("wait 0.1");
		Assert.Equal(2, PlayerPrefs.GetInt("Crystals"));
		Assert.Equal(5, PlayerPrefs.GetInt("Fame"));
		Assert.Equal(1, PlayerPrefs.GetInt("Crypt"));
		Play.NoException();
	}

	[Fact]
	public void Job35_QuestVictory()
	{
		// Reward 2 shows hero 2 of AdventurersB and saves Profile2. On the second start that
		// profile is already saved, so the picture and name come out empty.
		NewRun();
		PlayerInfos.GAME_IS_DUNGEON = false;
		PlayerInfos.GAME_QUEST_ID = "Peasant";
		PlayerInfos.GAME_REWARD = 2;
		Play.Start("QuestVictoryState");
		Play.Run("wait 0.1");
		AdventurerInfos hero = GameObject.FindObjectOfType<AdventurerCollection>().AdventurersB[2];
		Assert.Equal("HeroPic sprite=" + hero.PreparationPic.name, Host.Show("HeroPic"));
		Assert.NotEqual("HeroName text=\"\"", Host.Show("HeroName"));
		Assert.Equal("FameGain text=\"+1\"", Host.Show("FameGain"));
		Assert.Equal(1, PlayerPrefs.GetInt("Profile2"));
		Play.Start("QuestVictoryState", true);
		Play.Run("wait 0.1");
		Assert.Equal("HeroPic", Host.Show("HeroPic"));
		Assert.Equal("HeroName", Host.Show("HeroName"));
		Assert.Equal(1, PlayerPrefs.GetInt("Fame"));
		Assert.NotNull(Host.Resolve("End(Clone)"));
		Play.NoException();
	}
}
