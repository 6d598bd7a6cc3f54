// The engine's host part: starts the game at scene 0, runs its frames and takes typed commands.
using System;
using System.Globalization;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

namespace Host {

	/// <summary>
	/// Drives the engine one frame at a time from typed commands and writes every result and error
	/// to the writer given at construction.
	/// </summary>
	public class Game {
		readonly TextWriter output;

		public Game(TextWriter output) {
			this.output = output;
			// Invariant culture makes float.Parse and ToString("0.00") use a dot on any machine,
			// and the default thread culture covers threads started later.
			CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
			Scenes.Register(output);
			Engine.Reset();
			Engine.Load(0);
		}

		//One command: wait S, press NAME [N], hold NAME S, axis NAME V, click OBJECT METHOD [ARG], set OBJECT VALUE, show
		public void Run(string line) {
			// Empty entries are dropped, so "press  Shoot   3" still gives the three words press,
			// Shoot and 3.
			string[] word = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (word.Length == 0 || word[0].StartsWith("#")) return;
			// This is everything past the second word, rejoined with single spaces: "set Name Ann
			// Lee" gives "Ann Lee", and "press Shoot" gives null.
			string rest = word.Length > 2 ? string.Join(" ", word, 2, word.Length - 2) : null;
			// A missing word, a bad number or an absent object throws here and is reported as one
			// error line, so the command script goes on.
			try {
				switch (word[0]) {
					case "wait":
						Wait(float.Parse(word[1]));
						break;
					case "press":
						int times = rest == null ? 1 : int.Parse(rest);
						for (int i = 0; i < times; i++) {
							Input.Press(word[1]);
							// The button is down for one frame, then released for the rest of half
							// a second: at deltaTime 0.02 that is 1 + Round(0.48 / 0.02) = 25
							// frames per press.
							Engine.Step();
							Input.Release(word[1]);
							Wait(0.5f - (float)Engine.deltaTime);
						}
						break;
					case "hold":
						Input.Press(word[1]);
						Wait(float.Parse(rest));
						Input.Release(word[1]);
						break;
					case "axis":
						Input.SetAxis(word[1], float.Parse(rest));
						break;
					case "click":
						// The words after the method name are rejoined into one string argument,
						// or "" when there are none.
						Find(word[1]).SendMessage(word[2], word.Length > 3 ? string.Join(" ", word, 3, word.Length - 3) : "");
						break;
					case "set":
						GameObject target = Find(word[1]);
						// The value may hold spaces, and an InputField gets "" when no value is
						// given.
						if (target.GetComponent<Slider>() is Slider slider) slider.value = float.Parse(rest);
						if (target.GetComponent<InputField>() is InputField field) field.text = rest ?? "";
						break;
					case "show":
						Show();
						break;
					default:
						output.WriteLine("error: unknown command: " + line);
						break;
				}
			} catch (Exception e) {
				output.WriteLine("error: " + line + ": " + e.Message);
			}
		}

		public void Wait(float seconds) {
			// Seconds are rounded to whole frames: 1 s at 0.02 gives 50 steps, and zero or
			// negative seconds step nothing.
			for (int frames = (int)Math.Round(seconds / Engine.deltaTime); frames > 0; frames--) Engine.Step();
		}

		static GameObject Find(string name) {
			return GameObject.Find(name) ?? throw new ArgumentException("no active object named " + name);
		}

		//The scene, visible texts, the player, living enemies, bullets, power-ups and music
		void Show() {
			output.WriteLine("scene " + Application.loadedLevel + ", time " + Time.time.ToString("0.00") + " s");
			foreach (Text text in UnityEngine.Object.FindObjectsOfType<Text>()) {
				// A text is listed only when it is enabled, not empty and under no zero-scaled
				// ancestor; newlines become " / " to keep one line per text.
				if (text.enabled && text.text != "" && Shown(text.transform)) output.WriteLine("text " + text.name + ": " + text.text.Replace("\n", " / "));
			}
			GameObject player = GameObject.FindGameObjectWithTag("Player");
			if (player) {
				PlayerController p = player.GetComponent<PlayerController>();
				output.WriteLine("player " + player.transform.position + ": lives " + p.GetHealth() + ", score " + p.GetScore().ToString("N0") + ", parts " + p.GetParts() + ", multiplier " + p.GetMultiplier().ToString("0.00") + ", ship " + p.GetShipType());
			}
			foreach (GameObject enemy in GameObject.FindGameObjectsWithTag("Enemy")) {
				EnemyController controller = enemy.GetComponent<EnemyController>();
				if (controller.GetAlive()) output.WriteLine("enemy " + enemy.name + " " + enemy.transform.position + ": health " + controller.GetHealthPct().ToString("0.0") + "%");
			}
			GameObject gameController = GameObject.FindGameObjectWithTag("GameController");
			BulletManager bullets = gameController.GetComponent<BulletManager>();
			// Only level scenes give the GameController a BulletManager.
			if (bullets) {
				int enemyBullets = 0, playerBullets = 0;
				// Walks all 2000 pool slots, counting types 0 to 2 as the player's and 3 and up as
				// enemies', as BulletManager.ClearScreen does.
				for (int i = 0; i < 2000; i++) {
					Bullet bullet = bullets.GetBullet(i);
					if (bullet.gameObject.activeSelf && bullet.GetBulletType() < 3) playerBullets++;
					if (bullet.gameObject.activeSelf && bullet.GetBulletType() >= 3) enemyBullets++;
				}
				output.WriteLine("bullets: enemy " + enemyBullets + ", player " + playerBullets + "; power-ups " + GameObject.FindGameObjectsWithTag("PowerUp").Length);
			}
			AudioSource music = gameController.GetComponent<SoundManager>().musicSource;
			output.WriteLine("music: " + (music.isPlaying ? music.clip.name : "none"));
		}

		//Not under a panel scaled to nothing
		static bool Shown(Transform t) {
			for (; t != null; t = t.parent) {
				if (t.localScale.x == 0 || t.localScale.y == 0) return false;
			}
			return true;
		}
	}
}
