// One test a job, driven through the host's scenes the way a player plays.
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;
using Xunit;

namespace Tests {

	public class JobTests {

		//Steps until enough new bullets of the type have come; each stands on the boss's ring of the given radii, at its own heading
		static void FiresAlongItsHeading(Play play, EnemyController boss, int type, Vector2 radii) {
			Play.Managers(out BulletManager bullets, out EnemyManager enemies);
			// One slot per bullet index, holding its position on the previous step, or null when
			// it held no bullet of the type.
			Vector2?[] last = new Vector2?[2000];
			int fresh = 0;
			// The first step only records positions, so bullets already in flight when this is
			// called are never counted as new.
			bool primed = false;
			Assert.True(play.Until(() => {
				for (int i = 0; i < 2000; i++) {
					Bullet bullet = bullets.GetBullet(i);
					Vector2? pos = bullet.gameObject.activeSelf && bullet.GetBulletType() == type ? bullet.GetPosition() : null;
					// A slot counts as new when it was empty last step or jumped more than 0.2
					// units, which means it was reused for another bullet.
					if (primed && pos != null && (last[i] == null || Vector2.Distance(pos.Value, last[i].Value) > 0.2f)) {
						float angle = bullet.GetRotation() * Mathf.Deg2Rad;
						// Expected offset is (radii.x cos θ, radii.y sin θ). For radii (1.5,
						// 0.75), a 90° heading gives (0, 0.75) and a 0° heading gives (1.5, 0).
						Assert.True(Vector2.Distance(pos.Value - (Vector2)boss.transform.position, new Vector2(radii.x * Mathf.Cos(angle), radii.y * Mathf.Sin(angle))) < 0.15f);
						fresh++;
					}
					last[i] = pos;
				}
				primed = true;
				return fresh >= 9;
			}, 40));
		}

		[Fact]
		public void SplashLoadsTheTitleAfterOneAndAQuarterSeconds() {
			Play play = new Play();
			// 1.2 s is still the splash and 1.3 s is the title, which puts the load between them.
			play.Run("wait 1.2");
			Assert.Equal(0, Application.loadedLevel);
			play.Run("wait 0.1");
			Assert.Equal(1, Application.loadedLevel);
		}

		[Fact]
		public void TitlePanelsOpenAndCloseVolumeIsSetPortraitsSwitchAndPlayStartsLevelOne() {
			Play play = new Play();
			play.Run("wait 1.5");
			Assert.Equal("Stage", Play.Music());
			Transform menu = GameObject.Find("MainMenu").transform;

			play.Run("click Menu ToggleScorePanel", "wait 1");
			Assert.True(Play.Shown("Scoreboard"));
			// The menu is scaled to zero while a panel covers it.
			Assert.Equal(0, menu.localScale.x);
			play.Run("press Escape", "wait 1");
			Assert.False(Play.Shown("Scoreboard"));
			Assert.Equal(1, menu.localScale.x);
			// Opening and closing within 0.1 s must still leave the menu at full scale.
			play.Run("click Menu ToggleScorePanel", "wait 0.1", "click Menu ToggleScorePanel", "wait 1");
			Assert.Equal(1, menu.localScale.x);

			play.Run("click Menu ToggleSettingsPanel", "wait 1", "set Volume 0.25", "click Menu SetVolumeLevel");
			Assert.Equal(0.25f, AudioListener.volume);
			play.Run("click Menu ToggleSettingsPanel", "wait 1");
			Assert.False(Play.Shown("Volume"));

			Image portrait = GameObject.Find("LeftPlayer").GetComponent<Image>();
			Assert.True(play.Until(() => portrait.sprite != null && portrait.sprite.name != "Pilot0", 30));

			play.Run("click GameController LoadLevel 2", "wait 0.1");
			Assert.Equal(2, Application.loadedLevel);
			Assert.Empty(Engine.errors);
		}

		[Fact]
		public void ScoreboardSeedsFifteenEntriesThenRanksTheSavedScoreOnce() {
			Play play = new Play();
			play.Run("wait 1.5");
			string[] seeded = play.Scoreboard();
			Assert.Equal("1. Nova Pilot ......... 30000000", seeded[0]);
			Assert.Equal("15. Quasar ......... 5000000", seeded[14]);

			PlayerPrefs.SetString("temp_hs", "Zed:26000000");
			// Loading twice checks that the saved score goes in only once. After it, the fifteenth
			// entry is still the old fourteenth.
			play.Run("click GameController LoadLevel 1", "wait 0.1", "click GameController LoadLevel 1", "wait 0.1");
			string[] board = play.Scoreboard();
			Assert.Equal("3. Zed ......... 26000000", board[2]);
			Assert.Equal("4. Tom Quill ......... 25000000", board[3]);
			Assert.Equal("15. Rita J. Lowe ......... 6000000", board[14]);
			// Rank 3 (board[2]) is stored under hs3.
			Assert.Equal("Zed:26000000", PlayerPrefs.GetString("hs3"));
		}

		[Fact]
		public void LevelOnePlaysItsDialoguePilotChoiceAndBossThenLoadsLevelTwo() {
			Play play = Play.LevelOne(0);
			Assert.False(Play.Shown("DialogueBox"));
			play.Run("wait 0.1");
			VisualNovelSystem vn = Play.Level<VisualNovelSystem>();
			Assert.True(Play.Shown("DialogueBox") && !Play.Shown("PilotBox"));
			Assert.Equal("Starting Translocation now.", vn.dialogueText.text);
			Assert.Equal(Color.white, vn.characterImage[1].color);
			Assert.Equal(Color.gray, vn.characterImage[0].color);
			Assert.True(play.Talk(() => Play.Enemy<L1Boss>() != null));
			Assert.Equal("Symbiot0", vn.characterImage[1].sprite.name);
			PlayerController player = Play.Player;
			Assert.Equal(new Vector3(0, 0), player.transform.position);
			Assert.Equal(4, player.GetHealth());
			play.Run("wait 0.1");
			Text tutorial = GameObject.Find("TutorialText").GetComponent<Text>();
			Assert.StartsWith("Arrows: move", tutorial.text);
			Assert.Contains(Play.Sounds(), clip => clip.name == "BossEnters");
			Play.Invulnerable();
			play.Run("wait 24"); //past the medium ships, whose shots fly any way
			FiresAlongItsHeading(play, Play.Enemy<L1Boss>(), 4, new Vector2(1.5f, 0.75f));

			Input.Press("Shoot");
			Assert.True(play.Until(() => Application.loadedLevel == 3, 120));
			// At least 15000 points.
			Assert.True(player.GetScore() >= 150 * 100);
			Assert.Equal("", tutorial.text);
			Assert.Empty(Engine.errors);
		}

		[Fact]
		public void LevelTwoTakesTheNameThenWavesThenTheBossWithItsBarrierShips() {
			Play play = Play.At(3);
			Assert.True(play.Talk(() => Play.Shown("NameBoxContent")));
			// An empty name leaves the box open and the default name in place.
			play.Run("set NameBox", "click Level SetNameString", "press Space", "wait 1");
			Assert.True(Play.Shown("NameBoxContent"));
			Assert.Equal("Pilot", Play.Player.GetMyName());
			play.Run("set NameBox Zed", "click Level SetNameString Zed");
			Assert.True(play.Talk(() => !Play.InDialogue()));
			Assert.Equal("Zed", Play.Player.GetMyName());
			float start = Time.time;

			Assert.True(play.Until(Play.InDialogue, 125));
			// The waves run between 120 and 121 seconds.
			Assert.InRange(Time.time - start, 120, 121);
			Assert.True(play.Talk(() => Play.Enemy<L2Boss>() != null));
			Assert.True(play.Until(() => UnityEngine.Object.FindObjectsOfType<L2BarrierShip>().Length == 20, 20));

			Play.Enemy<L2Boss>().SetCurrentHealth(0);
			Assert.True(play.Until(() => Application.loadedLevel == 4, 20));
			Assert.Empty(Engine.errors);
		}

		[Fact]
		public void LevelThreeHitsTheShipTakesTheWeaponChoiceAndRunsThirtyTurretWaves() {
			Play play = Play.At(4);
			Assert.True(play.Talk(() => Camera.main.GetComponent<NoiseAndScratches>().enabled));
			Assert.True(play.Until(() => Camera.main.transform.position.x != 0, 1));
			Assert.True(play.Talk(() => Play.Shown("WeaponPanelContent")));
			play.Run("click Level SetWeaponChoice 1");
			Assert.True(play.Until(() => !Play.InDialogue(), 1));

			int turrets = 0;
			Assert.True(play.Until(() => {
				// Keeps the most turrets seen at once, since they come and go.
				turrets = Math.Max(turrets, UnityEngine.Object.FindObjectsOfType<L3Turret>().Length);
				return Play.InDialogue();
			}, 100));
			Assert.True(turrets > 5);
			Assert.True(play.Talk(() => Application.loadedLevel == 5));
			Assert.Empty(Engine.errors);
		}

		[Theory]
		[InlineData(5, typeof(L4Boss))]
		[InlineData(6, typeof(L5Boss))]
		[InlineData(7, typeof(L6Boss))]
		public void StagePlaysDialogueThenFiveMinutesOfWavesThenTheBossThenLoadsTheNext(int scene, Type bossType) {
			Play play = Play.At(scene);
			Play.Managers(out BulletManager bullets, out EnemyManager enemies);
			switch (scene) {
				case 5: //A boss shot beyond the side bound that heads back in is not turned out again
					EnemyController l4Boss = enemies.SetEnemy(new Vector3(0, 3.5f), 3);
					play.Run("wait 0.1");
					// 1250 is half of 2500.
					l4Boss.SetCurrentHealth(2500 / 2);
					play.Run("wait 0.1");
					bullets.SetBullet(new Vector3(3.4f, 2), 120, 1.5f, 1, 3);
					play.Run("wait 1");
					Assert.True(bullets.GetBullet(0).GetPosition().x < 3);
					break;
				case 6: //A small ship falls silent after its fifteen shots
					enemies.SetEnemy(new Vector3(-5.9f, 4.5f), 0);
					play.Run("wait 2.3");
					int sounds = Play.Sounds().Count;
					play.Run("wait 0.6");
					Assert.Equal(sounds, Play.Sounds().Count);
					break;
				case 7: //A small ship's fan is aimed at the player; the boss drifts slowly again after its dashes
					enemies.SetEnemy(new Vector3(Play.Player.transform.position.x, 4), 0);
					Assert.True(play.Until(() => bullets.GetBullet(0).gameObject.activeSelf, 2));
					Assert.InRange(bullets.GetBullet(0).GetRotation(), 170, 190);
					EnemyController l6Boss = enemies.SetEnemy(new Vector3(0, 3.5f), 3);
					play.Run("wait 0.1");
					// 2905, which is 83% of 3500. Later 2310, which is 66%.
					l6Boss.SetCurrentHealth(3500 * 83 / 100);
					play.Run("wait 0.1");
					l6Boss.transform.position = new Vector3(0, 6);
					play.Run("wait 0.1");
					l6Boss.SetCurrentHealth(3500 * 66 / 100);
					play.Run("wait 0.1");
					l6Boss.transform.position = new Vector3(0, -5);
					play.Run("wait 2");
					// Still within 1.1 units of where it was put after 2 s, so it is drifting
					// slowly.
					Assert.True(Vector2.Distance(l6Boss.transform.position, new Vector2(0, -5)) < 1.1f);
					break;
			}
			// Clears the case's ships and shots so they don't run into the timed waves.
			enemies.ClearScreen();
			bullets.ClearScreen();
			Assert.True(play.Talk(() => !Play.InDialogue()));
			float start = Time.time;
			Assert.True(play.Until(Play.InDialogue, 305));
			// Five minutes, with one second of slack.
			Assert.InRange(Time.time - start, 300, 301);

			EnemyController boss = null;
			Assert.True(play.Talk(() => (boss = Play.Enemy(bossType)) != null));
			play.Run("wait 1");
			Assert.Equal("Boss", Play.Music());
			Assert.Equal(100, boss.GetHealthPct());
			boss.SetCurrentHealth(0);
			Assert.True(play.Until(() => Application.loadedLevel == scene + 1, 20));
			Assert.Empty(Engine.errors);
		}

		[Fact]
		public void LevelSevenSendsWavesWhileItsBossRetreatsThenSavesTheScore() {
			Play play = Play.At(8);
			Assert.True(play.Talk(() => Play.Enemy<L7Boss>() != null));
			EnemyController boss = Play.Enemy<L7Boss>();
			BoxCollider2D shield = boss.GetComponent<BoxCollider2D>();
			FiresAlongItsHeading(play, boss, 7, new Vector2(1, 1));
			foreach (int pct in new[] { 60, 30 }) {
				// 2700 and then 1350, which are 60% and 30% of 4500.
				boss.SetCurrentHealth(4500 * pct / 100);
				Assert.True(play.Until(() => !shield.enabled, 30));
				Assert.True(play.Until(() => UnityEngine.Object.FindObjectsOfType<L7MediumShip>().Length + UnityEngine.Object.FindObjectsOfType<L6SmallShip>().Length > 0, 5));
				Assert.True(play.Until(() => shield.enabled, 190));
				FiresAlongItsHeading(play, boss, 7, new Vector2(1, 1));
			}
			// 450, which is 10%.
			boss.SetCurrentHealth(4500 / 10);
			play.Run("wait 2");
			Play.Player.AddScore(777);
			boss.SetCurrentHealth(0);

			Assert.True(play.Talk(() => Application.loadedLevel == 9));
			// The name was never set, so the default name is saved with the score truncated to a
			// whole number.
			Assert.Equal("Pilot:" + (int)Play.Player.GetScore(), PlayerPrefs.GetString("temp_hs"));
			Assert.Empty(Engine.errors);
		}

		[Fact]
		public void CreditsShowTheFinalScoreThenTheTitle() {
			Play play = Play.LevelOne();
			Play.Player.AddScore(1234);
			play.Run("click GameController LoadLevel 9", "wait 0.1");
			Assert.Equal("Thanks for Playing!\nFinal Score: 1234", GameObject.Find("FinalScore").GetComponent<Text>().text);
			// 4.8 s is still the credits and 5 s is the title.
			play.Run("wait 4.8");
			Assert.Equal(9, Application.loadedLevel);
			play.Run("wait 0.2");
			Assert.Equal(1, Application.loadedLevel);
		}

		[Fact]
		public void HudKeepsCurrentPausesOutsideDialogueFreezesTheFightAndEndsInGameOver() {
			Play play = Play.Fight(1);
			GameGUI gui = Play.Level<GameGUI>();
			Assert.Equal("Lives\n<size=18>3</size>", gui.livesText.text);
			Assert.Equal("CoPilot6", gui.cpImage.sprite.name);
			play.Run("press Escape");
			Assert.False(gui.GetPaused());

			play.Run("wait 10");
			Play.Managers(out BulletManager bullets, out EnemyManager enemies);
			bullets.SetBullet(new Vector3(-4, 4), 180, 1, 1, 5);
			bullets.GetComponent<PowerUpManager>().SetPowerUp(new Vector3(4, 4), 0);
			Transform[] moving = { Play.Enemy<L1Boss>().transform, bullets.GetBullet(0).transform, GameObject.FindGameObjectWithTag("PowerUp").transform, GameObject.Find("Background").transform };
			play.Run("press Escape");
			Assert.True(gui.GetPaused() && Play.Shown("PausePanelContent") && !Play.Shown("HUD"));
			Vector3[] frozen = Array.ConvertAll(moving, t => t.position);
			play.Run("wait 2");
			// Nothing moves during 2 s of pause.
			Assert.Equal(frozen, Array.ConvertAll(moving, t => t.position));
			Assert.False(Play.Player.enabled);
			play.Run("press Escape");
			Assert.False(gui.GetPaused());
			// Every one of them moves again after unpausing.
			for (int i = 0; i < moving.Length; i++) Assert.NotEqual(frozen[i], moving[i].position);

			Assert.True(play.Until(gui.GetGameOver, 120));
			Assert.Equal("Lives\n<size=18>0</size>", gui.livesText.text);
			Assert.True(Play.Shown("GameOverPanelContent"));
			play.Run("press Escape 2");
			Assert.False(Play.Player.enabled);
		}

		[Fact]
		public void ThePlayerMovesAndFiresKillsAShipWhosePartsFlyToItAndAnEnemyBulletCostsALife() {
			Play play = Play.Fight(0);
			PlayerController player = Play.Player;
			play.Run("axis Horizontal 1", "wait 2", "axis Horizontal 0");
			// Two seconds of full right input leave the ship at x 4.5.
			Assert.Equal(4.5f, player.transform.position.x);
			Play.Managers(out BulletManager bullets, out EnemyManager enemies);
			EnemyController ship = enemies.SetEnemy(player.transform.position + new Vector3(0, 2), 2);

			Input.Press("Shoot");
			Assert.True(play.Until(() => ship.GetHealthPct() <= 0, 2));
			Input.Release("Shoot");
			Assert.True(player.GetScore() >= 300);
			Assert.Contains(Play.Sounds(), clip => clip.name == "PlayerShot");
			Assert.True(play.Until(() => player.GetParts() >= ship.GetPartsToDrop(), 3));

			int lives = player.GetHealth();
			// Heading 180 from one unit above the player, so it must cost a life within a second.
			bullets.SetBullet(player.transform.position + new Vector3(0, 1), 180, 4, 1, 3);
			Assert.True(play.Until(() => player.GetHealth() == lives - 1, 1));
			Assert.Empty(Engine.errors);
		}
	}
}
