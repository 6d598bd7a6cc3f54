// Drives the game as a player would, through the host's scenes and commands, on a seeded Random.
using System;
using System.IO;
using Host;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests {

	/// <summary>
	/// Every helper works on global engine state (the seeded Random, PlayerPrefs and the loaded
	/// scene), which is why test parallelization is off for the assembly.
	/// </summary>
	public class Play {
		readonly Game game;

		/// <summary>
		/// Seeding and wiping saved prefs before the game is built makes each test start from the
		/// same state; the tests rely on seed 1.
		/// </summary>
		public Play(int seed = 1) {
			UnityEngine.Random.InitState(seed);
			PlayerPrefs.DeleteAll();
			game = new Game(TextWriter.Null);
		}

		public void Run(params string[] lines) {
			foreach (string line in lines) game.Run(line);
		}

		//Steps frames until done, for at most the given game time
		public bool Until(Func<bool> done, float seconds) {
			// Counts 60 steps per game second, so 0.5 seconds is 30 steps. done is checked before
			// each step and once more after the last one.
			for (int frames = (int)(seconds * 60); frames > 0; frames--) {
				if (done()) return true;
				Engine.Step();
			}
			return done();
		}

		//Presses Space every half second until done
		public bool Talk(Func<bool> done, float seconds = 120) {
			// Space is held for a single step so each loop is a fresh press. A loop runs one step
			// plus up to 30 more, and seconds counts loops at 0.5 each.
			for (float t = 0; t < seconds; t += 0.5f) {
				Input.Press("Space");
				Engine.Step();
				Input.Release("Space");
				if (Until(done, 0.5f)) return true;
			}
			return false;
		}

		//A new game at level one, with the pilot chosen
		public static Play LevelOne(int pilot = 0) {
			Play play = new Play();
			play.Run("wait 1.5", "click GameController LoadLevel 2");
			Assert.True(play.Talk(() => Shown("PilotBox")));
			play.Run("click Level SelectPilot " + pilot);
			return play;
		}

		//A new game at level one, its dialogue played to the boss's entrance
		public static Play Fight(int pilot) {
			Play play = LevelOne(pilot);
			Assert.True(play.Talk(() => Enemy<L1Boss>() != null));
			return play;
		}

		//A new game, then the given scene, with no collider on the player for the long waves
		public static Play At(int scene) {
			Play play = LevelOne();
			// The collider is disabled only after the new scene has had 0.1 seconds to load.
			play.Run("click GameController LoadLevel " + scene, "wait 0.1");
			Invulnerable();
			return play;
		}

		public string[] Scoreboard() {
			// Toggles only when hidden, since the same command would hide a board already shown.
			if (!Shown("Scoreboard")) Run("click Menu ToggleScorePanel", "wait 0.1");
			return GameObject.Find("Scoreboard").GetComponent<Text>().text.Split('\n');
		}

		/// <summary>
		/// GameObject.Find skips inactive objects, so a hidden object counts as not shown.
		/// </summary>
		public static bool Shown(string name) { return GameObject.Find(name) != null; }

		public static bool InDialogue() { return Level<VisualNovelSystem>().GetInDialogue(); }

		public static void Invulnerable() { Player.GetComponent<BoxCollider2D>().enabled = false; }

		public static PlayerController Player { get { return GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerController>(); } }

		public static T Level<T>() { return GameObject.Find("Level").GetComponent<T>(); }

		public static void Managers(out BulletManager bullets, out EnemyManager enemies) {
			GameObject gameController = GameObject.FindGameObjectWithTag("GameController");
			bullets = gameController.GetComponent<BulletManager>();
			enemies = gameController.GetComponent<EnemyManager>();
		}

		public static string Music() {
			AudioSource music = GameObject.FindGameObjectWithTag("GameController").GetComponent<SoundManager>().musicSource;
			// Null whenever nothing is playing, even if a clip is assigned.
			return music.isPlaying ? music.clip.name : null;
		}

		public static System.Collections.Generic.List<AudioClip> Sounds() {
			return GameObject.FindGameObjectWithTag("GameController").GetComponent<SoundManager>().soundSource.played;
		}

		public static EnemyController Enemy<T>() where T : MonoBehaviour { return Enemy(typeof(T)); }

		public static EnemyController Enemy(Type ship) {
			// Dead enemies are skipped. The first living one that carries the component is
			// returned, or null if there is none.
			foreach (GameObject enemy in GameObject.FindGameObjectsWithTag("Enemy")) {
				if (enemy.GetComponent<EnemyController>().GetAlive() && enemy.GetComponent(ship)) return enemy.GetComponent<EnemyController>();
			}
			return null;
		}
	}
}
