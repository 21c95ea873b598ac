using System;
using UnityEngine;
using Xunit;

// GameState with the two dungeons: Peasant (quest with a boss) and Crypt (preparation, totems).
public class BattleJobs
{
	static void Start(string dungeon)
	{
		PlayerInfos.CHOSEN_DUNGEON = dungeon;
		PlayerInfos.CHOSEN_TOTEM = -1;
		PlayerInfos.STARTING_ITEMS = null;
		PlayerInfos.PICKED_PETS = new string[0];
		AdventurerInfos[] heroes = Resources.Load<GameObject>("AdventurerCollection").GetComponent<AdventurerCollection>().Adventurers;
		PlayerInfos.PICKED_PARTY = new[] { heroes[0], heroes[1], heroes[2] };
		Variables.SPECIAL_MAX = 5;
		Play.Start("GameState");
	}

	// Lets the battle run, picking a shrine or a peril (never "death") whenever one opens.
	static void PlayOut(int seconds)
	{
		for (int i = 0; i < seconds && Application.loadedLevelName == "GameState"; i++)
		{
			foreach (string g in new[] { "Event", "Peril" })
				if (Host.Resolve(g) != null)
					Play.Run("click " + g + (Host.Show(g + "/choice1").Contains("Death") ? "/choice2" : "/choice1"));
			if (Application.loadedLevelName != "GameState")
				break;
			// A dead hero leaves its lane to its monster: a player moves a free living hero there.
			for (int l = 0; l < 3; l++)
			{
				int j = Array.FindIndex(new[] { 0, 1, 2 }, k => Hero(k).alive && !Foe(k).alive);
				if (!Hero(l).alive && Foe(l).alive && j >= 0)
					Play.Run("drag " + Hero(j).name + "/Collision " + Hero(l).name + "/Collision");
			}
			Play.Run("wait 1");
		}
	}

	static Monster Foe(int i)
	{
		return GameObject.FindGameObjectWithTag("monster" + i).GetComponent<Monster>();
	}

	static Adventurer Hero(int i)
	{
		return GameObject.FindGameObjectWithTag("adventurer" + i).GetComponent<Adventurer>();
	}

	[Fact]
	public void Job14_Totems()
	{
		string[] texts = { "Cat: no effect", "Snake", "Goose", "Turtle" };
		for (int t = 0; t < 4; t++)
		{
			Start("Crypt");
			Play.Run("wait 1");
			Assert.Equal(0f, Time.timeScale);
			Assert.Contains(texts[t], Host.Show("Totems/Totem" + t));
			Play.Run("click Totems/Totem" + t);
			Assert.Equal(1f, Time.timeScale);
			Assert.Null(Host.Resolve("Totems"));
			Assert.Equal(t, PlayerInfos.CHOSEN_TOTEM);
			Assert.Contains("sprite=Totem" + t, Host.Show("TotemIcon"));
			// Knight: strength 6 and a +0 sword.
			Assert.Equal(t == PlayerInfos.TOTEM_SNAKE ? 4.5f : 6f, Hero(0).GetAttack().Power);
			Assert.Equal(t == PlayerInfos.TOTEM_TURTLE ? 6 : 5, Variables.SPECIAL_MAX);
			Assert.Equal(t == PlayerInfos.TOTEM_TURTLE ? 6 : 5, Hero(0)._info.RESISTANCE);
			Play.Run("key N");
			bool healed = true;
			for (int i = 0; i < 3; i++)
				healed &= Host.Show("Hero" + i + "/HUD_Status").Contains("text=\"7\"");
			Assert.Equal(t == PlayerInfos.TOTEM_SNAKE, healed);
			Play.NoException();
		}
	}

	[Fact]
	public void Job15_Battle()
	{
		Start("Peasant");
		Play.Run("wait 0.5");
		// The quest brings its own party, stock and pet; the next pack is shown in advance.
		Assert.Equal("Farmer", Hero(0)._info.Id);
		Assert.Contains("sprite=POT", Host.Show("StockBar"));
		Assert.NotNull(Host.Resolve("Pet0"));
		Assert.Contains("MonsterName", Host.Show("Monster0") + Host.Show("Monster1") + Host.Show("Monster2"));
		Assert.Contains("sprite=", Host.Show("MonsterIcon0") + Host.Show("MonsterIcon1") + Host.Show("MonsterIcon2"));
		Play.Run("key A");
		PlayOut(900);
		Assert.Contains("[music] BossMusic", Play.Output.ToString());
		Assert.Contains("[scene] QuestVictoryState", Play.Output.ToString());
		Assert.True(PlayerInfos.GAME_WON);
		Assert.Equal(5, PlayerInfos.GAME_ENCOUNTERS);
		Assert.Equal("Peasant", PlayerInfos.GAME_QUEST_ID);
		Play.NoException();

		// All heroes dead ends the run.
		Start("Peasant");
		Play.Run("wait 0.5", "key D", "key D");
		Assert.Equal(1, GameObject.FindObjectOfType<GameController>().CurrentAdventurerCount);
		Play.Run("key D", "wait 2.5");
		Assert.Contains("[scene] GameOverState", Play.Output.ToString());
		Assert.False(PlayerInfos.GAME_WON);
		Play.NoException();
	}

	[Fact]
	public void Job30_Music()
	{
		Start("Peasant");
		Play.Run("wait 1");
		string[] first = Play.Output.ToString().Split("[music] ");
		Assert.Equal(2, first.Length);
		Assert.StartsWith("Music", first[1]);
		// A blank clip lasts 60 s; the next track is never the same one.
		Play.Run("wait 61");
		string[] tracks = Play.Output.ToString().Split("[music] ");
		Assert.True(tracks.Length >= 3);
		Assert.NotEqual(tracks[1].Substring(0, 6), tracks[2].Substring(0, 6));
		// Play on to the boss: the music fades out from the player's volume into the looping boss track.
		SoundManager.MusicVolume = 0.2f;
		Play.Run("key A");
		for (int i = 0; i < 600 && !GameObject.FindObjectOfType<DungeonInfos>().IsBossBattle(); i++)
			PlayOut(1);
		Play.Run("wait 0.1");
		Assert.True(Camera.main.GetComponent<AudioSource>().volume <= 0.2f);
		Play.Run("wait 2");
		SoundManager.MusicVolume = 1f;
		string[] lines = Play.Output.ToString().Split('\n');
		Assert.Equal("[music] BossMusic", System.Array.FindLast(lines, l => l.StartsWith("[music]")));
		Assert.True(Camera.main.GetComponent<AudioSource>().loop);
		Play.NoException();
	}

	[Fact]
	public void Job31_Progress()
	{
		Start("Crypt");
		Play.Run("wait 0.5", "click Totems/Totem0");
		// Three chapters without a boss: two tickets, no boss icon.
		Assert.Contains("ChapterNumber text=\"2\"", Host.Show("ProgressBar"));
		Assert.False(Host.Resolve("ProgressBar/BossIcon").GetComponent<Renderer>().enabled);
		Play.NoException();

		Start("Peasant");
		Play.Run("wait 0.5");
		Assert.Contains("ChapterNumber text=\"1\"", Host.Show("ProgressBar"));
		Assert.DoesNotContain("ChapterNumber text=\"2\"", Host.Show("ProgressBar"));
		Assert.True(Host.Resolve("ProgressBar/BossIcon").GetComponent<Renderer>().enabled);
		Assert.Contains("ProgressJauge scale=(0, 1, 1)", Host.Show("ProgressBar"));
		GameObject background = Host.Resolve("BACKGROUND");
		Play.Run("key N");
		// Two chapters of two encounters count: one encounter is a quarter.
		Assert.Contains("ProgressJauge scale=(0.25, 1, 1)", Host.Show("ProgressBar"));
		Assert.Contains("anim=InterBattleAnimation", Host.Show("InterBattleScreen"));
		Play.Run("wait 1");
		Assert.True(background == Host.Resolve("BACKGROUND"));
		Play.Run("wait 1");
		Assert.False(background == Host.Resolve("BACKGROUND"));
		Assert.NotNull(Host.Resolve("BACKGROUND"));
		Play.NoException();
	}
}
