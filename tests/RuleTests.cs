// The rules the jobs rest on: the bullet pool, damage and score, parts, lives, pilots, boss phases
// and the player across scenes.
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Tests {

	/// <summary>
	/// Checks the game's rules by driving real scenes through Play and then reading bullet slots,
	/// health, score and GUI state. Most tests place bullets or enemies directly with SetBullet,
	/// SetEnemy or SetPowerUp, then wait with the "wait" command so the engine steps before the
	/// assertions. Active and Types read the bullet pool by slot index, so each test depends on
	/// which slots its own SetBullet calls fill. Several tests end by asserting that Engine.errors
	/// stayed empty, so any error logged during the run fails them.
	/// </summary>
	public class RuleTests {

		/// <summary>
		/// Returns null both for a slot that was never used and for one whose bullet has been
		/// switched off.
		/// </summary>
		static Bullet Active(BulletManager bullets, int index) {
			Bullet bullet = bullets.GetBullet(index);
			return bullet.gameObject.activeSelf ? bullet : null;
		}

		static int[] Types(BulletManager bullets) {
			List<int> types = new List<int>();
			// Collects the types of active bullets in slot order over the first 2000 slots, so the
			// arrays compared below depend on slot order.
			for (int i = 0; i < 2000; i++) {
				if (Active(bullets, i) != null) types.Add(bullets.GetBullet(i).GetBulletType());
			}
			return types.ToArray();
		}

		[Fact]
		public void BulletPoolMovesReusesClearsPausesAndHomes() {
			Play play = Play.LevelOne();
			Play.Managers(out BulletManager bullets, out EnemyManager enemies);
			// At speed 2 and angle 0 this bullet climbs to y = 1 in 0.5 s, while angle 180 sends
			// the next one down to y = -1.
			bullets.SetBullet(new Vector3(0, 0), 0, 2, 1, 0);
			bullets.SetBullet(new Vector3(3, 0), 180, 2, 1, 4);
			// Starting at y = 5.9, this bullet leaves the top within the half second and its slot
			// 2 is switched off.
			bullets.SetBullet(new Vector3(-2, 5.9f), 0, 2, 1, 0);
			Assert.Equal("PlayerBullet", Active(bullets, 0).tag);
			Assert.Equal("EnemyBullet", Active(bullets, 1).tag);
			Assert.Null(Active(bullets, 3));

			play.Run("wait 0.5");
			Assert.Equal(1, Active(bullets, 0).GetPosition().y, 3);
			Assert.Equal(-1, Active(bullets, 1).GetPosition().y, 3);
			Assert.Null(Active(bullets, 2));

			bullets.PauseBullets(true);
			play.Run("wait 0.5");
			Assert.Equal(1, Active(bullets, 0).GetPosition().y, 3);
			bullets.PauseBullets(false);
			// Clearing the screen removes the enemy bullet in slot 1 but leaves the player bullet
			// in slot 0, and the next SetBullet fills the freed slot 1.
			bullets.ClearScreen();
			play.Run("wait 0.1");
			Assert.NotNull(Active(bullets, 0));
			Assert.Null(Active(bullets, 1));
			bullets.SetBullet(new Vector3(0, 0), 0, 1, 1, 1);
			Assert.Equal(1, Active(bullets, 1).GetBulletType());

			play.Run("wait 0.5");
			Assert.Equal(0, Active(bullets, 1).GetPosition().x, 3);
			// The type 1 bullet flew straight up at x = 0 until this enemy appeared at x = 3, then
			// it bends toward it.
			enemies.SetEnemy(new Vector3(3, 2), 2);
			play.Run("wait 0.5");
			Assert.True(Active(bullets, 1).GetPosition().x > 0.05f);
			Assert.Empty(Engine.errors);
		}

		[Fact]
		public void HitsScoreTimesTheMultiplierPartsUpgradeTheWeaponAndABulletCostsALife() {
			Play play = Play.Fight(0);
			PlayerController player = Play.Player;
			EnemyController boss = Play.Enemy<L1Boss>();
			GameGUI gui = Play.Level<GameGUI>();
			Play.Managers(out BulletManager bullets, out EnemyManager enemies);
			PowerUpManager powerUps = bullets.GetComponent<PowerUpManager>();
			play.Run("wait 5");

			bullets.SetBullet(boss.transform.position + new Vector3(0, -1.5f), 0, 10, 1, 0);
			play.Run("wait 0.3");
			// The first hit takes 1 of the boss's 150 health and the type 1 hit takes 3 more,
			// giving 146/150.
			Assert.Equal(149f / 150 * 100, boss.GetHealthPct(), 3);
			bullets.SetBullet(boss.transform.position + new Vector3(0, -1.5f), 0, 10, 1, 1);
			play.Run("wait 0.3");
			Assert.Equal(146f / 150 * 100, boss.GetHealthPct(), 3);
			Assert.Equal(200, player.GetScore(), 3);

			// With 99 parts nothing changes, and the 100th part brings the upgrade text and a
			// multiplier of 2.
			for (int i = 0; i < 99; i++) powerUps.SetPowerUp(player.transform.position, 0);
			play.Run("wait 0.1");
			Assert.Equal(99, player.GetParts());
			Assert.Equal("", gui.upgradeText.text);
			powerUps.SetPowerUp(player.transform.position, 0);
			play.Run("wait 0.1");
			Assert.Equal("Weapon Upgrade!", gui.upgradeText.text);
			Assert.True(gui.upgradeText.enabled);
			Assert.Equal(2, player.GetMultiplier(), 3);
			bullets.SetBullet(boss.transform.position + new Vector3(0, -1.5f), 0, 10, 1, 0);
			play.Run("wait 0.3");
			// Two hits at multiplier 1 gave 200, and one hit at multiplier 2 adds another 200.
			Assert.Equal(400, player.GetScore(), 2);

			Input.Press("Shoot");
			play.Run("wait 0.05");
			Input.Release("Shoot");
			// After the upgrade one press fires two type 0 bullets and a type 2 bullet, against
			// one type 0 and one type 2 before it.
			Assert.Equal(new[] { 0, 0, 2 }, Types(bullets));

			bullets.SetBullet(new Vector3(4, 4), 0, 0, 1, 3);
			// Only this bullet, placed on the player, hits: health drops from 4 to 3, the co-pilot
			// portrait changes and the multiplier resets to 1.
			bullets.SetBullet(player.transform.position, 0, 0, 1, 3);
			play.Run("wait 0.1");
			Assert.Equal(3, player.GetHealth());
			Assert.Equal("CoPilot2", gui.cpImage.sprite.name);
			Assert.Equal(1, player.GetMultiplier());
			Assert.Null(Active(bullets, 3));
			// The upgrade text is hidden again within these two seconds.
			play.Run("wait 2");
			Assert.False(gui.upgradeText.enabled);
			Assert.Empty(Engine.errors);
		}

		[Theory]
		[InlineData(0, 4)]
		[InlineData(1, 3)]
		public void ThePilotChosenSetsShipArmsLivesAndWeapon(int pilot, int lives) {
			Play play = Play.Fight(pilot);
			PlayerController player = Play.Player;
			EnemyController boss = Play.Enemy<L1Boss>();
			Play.Managers(out BulletManager bullets, out EnemyManager enemies);
			Assert.Equal("Ship" + pilot, player.GetComponent<SpriteRenderer>().sprite.name);
			Assert.Equal(lives, player.GetHealth());
			GameObject pod = GameObject.FindGameObjectWithTag("PlayerPod");
			Assert.Equal(pilot == 0, pod != null);
			if (pod) Assert.True(Vector2.Distance(pod.transform.position, player.transform.position) < 1);

			Input.Press("Shoot");
			play.Run("wait 0.1");
			Assert.Equal(pilot == 1, Play.Shown("Lazer"));
			Assert.Equal(pilot == 1, boss.GetHealthPct() < 100);
			Assert.Equal(pilot == 0 ? new[] { 0, 2 } : new[] { 1 }, Types(bullets));
			Input.Release("Shoot");
			play.Run("wait 0.1");
			Assert.False(Play.Shown("Lazer"));
		}

		[Fact]
		public void TheBossChangesPhaseAtEachHealthThreshold() {
			Play play = Play.At(5);
			Play.Managers(out BulletManager bullets, out EnemyManager enemies);
			EnemyController boss = enemies.SetEnemy(new Vector3(0, 3.5f), 3);
			play.Run("wait 0.5");
			// Each threshold is checked from one point above, which must drop nothing, and then
			// exactly at it, which must drop 25 power-ups.
			foreach (int threshold in new[] { 2082, 1667, 1250, 832, 417 }) {
				int powerUps = GameObject.FindGameObjectsWithTag("PowerUp").Length;
				boss.SetCurrentHealth(threshold + 1);
				play.Run("wait 0.2");
				Assert.Equal(powerUps, GameObject.FindGameObjectsWithTag("PowerUp").Length);
				boss.SetCurrentHealth(threshold);
				play.Run("wait 0.2");
				Assert.Equal(powerUps + 25, GameObject.FindGameObjectsWithTag("PowerUp").Length);
			}
			Assert.Empty(Engine.errors);
		}

		[Fact]
		public void ThePlayerIsKeptAcrossLevelsAndReplacedByANewGame() {
			Play play = Play.Fight(0);
			PlayerController first = Play.Player;
			GameObject pod = GameObject.FindGameObjectWithTag("PlayerPod");
			first.AddScore(500);

			play.Run("click GameController LoadLevel 3", "wait 0.1");
			// The same player object and its pod carry over from level 2 to level 3.
			Assert.Same(first, Play.Player);
			Assert.True(pod);
			Play.Managers(out BulletManager bullets, out EnemyManager enemies);
			bullets.SetBullet(new Vector3(4, 4), 0, 0, 1, 3);
			bullets.SetBullet(first.transform.position, 0, 0, 1, 3);
			play.Run("wait 0.1");
			Assert.Equal(3, first.GetHealth());
			Assert.Equal("CoPilot2", Play.Level<GameGUI>().cpImage.sprite.name);
			Assert.Null(Active(bullets, 0));

			// Going back to scene 1 and on to scene 2 destroys the old player and pod, so Unity
			// compares them equal to null, and the new player starts at a score of 0.
			play.Run("click GameController LoadLevel 1", "wait 0.1", "click GameController LoadLevel 2", "wait 0.1");
			Assert.NotSame(first, Play.Player);
			Assert.True(first == null && pod == null);
			Assert.Equal(0, Play.Player.GetScore());
			Assert.Empty(Engine.errors);
		}
	}
}
