// The engine's host part: builds each of the game's scenes in code, as Unity would load them from
// the editor's scene files, with blank placeholder sprites, clips and effects.
using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;

namespace Host {

	/// <summary>
	/// Builds every scene's objects in code each time the engine loads that scene's index, using
	/// blank assets and prefabs made through Engine.Prefab.
	/// </summary>
	public static class Scenes {
		/// <summary>
		/// Each Level call sets this, and LevelTwo reads it right after to wire its enemy prefabs
		/// together.
		/// </summary>
		static EnemyManager enemyMgr;

		public static void Register(TextWriter output) {
			// Array order is the scene index: 0 splash, 1 title, 2 to 8 levels one to seven, 9
			// credits.
			Action[] builders = { Splash, Title, LevelOne, LevelTwo, LevelThree, LevelFour, LevelFive, LevelSix, LevelSeven, Credits };
			for (int i = 0; i < builders.Length; i++) {
				// Each pass takes its own copy, because the lambdas would otherwise share i, which
				// ends at 10 and would index past builders.
				int index = i;
				Engine.scenes[i] = () => {
					output.WriteLine("scene " + index + " loaded");
					builders[index]();
				};
			}
		}

		#region Scenes

		static void Splash() {
			GameController();
			Make<SplashScreenGUI>("Splash");
		}

		static void Title() {
			GameController();
			GameObject menu = Make("Menu");
			TitleGUI title = menu.AddComponent<TitleGUI>();
			// Calls SwitchCharacterSprite on the menu's components every 3 seconds.
			AnimationEvent portraits = menu.AddComponent<AnimationEvent>();
			portraits.message = "SwitchCharacterSprite";
			portraits.interval = 3.0f;
			title.sceneTransform = Make("MainMenu", menu.transform).transform;
			Label("Play", title.sceneTransform, "Play");
			Label("Scores", title.sceneTransform, "Scores");
			Label("Settings", title.sceneTransform, "Settings");
			title.leftPlayer = Make<Image>("LeftPlayer", menu.transform);
			title.rightPlayer = Make<Image>("RightPlayer", menu.transform);
			title.leftPlayerSprite = Sprites("Pilot", 3);
			title.rightPlayerSprite = Sprites("Symbiot", 3);
			// The scoreboard sits in the panel's hidden content, which shows while the animator's
			// isShowing is set.
			title.scoreAnim = Panel("ScorePanel", menu.transform, "isShowing", out Transform scores);
			Make<Text>("Scoreboard", scores).gameObject.AddComponent<Scoreboard>();
			title.settingsAnim = Panel("SettingsPanel", menu.transform, "isShowing", out Transform settings);
			Label("VolumeLabel", settings, "Volume");
			title.volumeSlider = Make<Slider>("Volume", settings);
			title.cursorTexture = new Texture2D();
		}

		static void LevelOne() {
			// Only level one builds the player, and its Awake keeps it across later loads with
			// DontDestroyOnLoad.
			Player();
			// The order of the types is the index EnemyManager.SetEnemy takes: here 0 is the boss,
			// 1 the medium ship and 2 the small ship.
			Level<LevelOneLogic>(typeof(L1Boss), typeof(L1MedShip), typeof(L1SmallShip));
		}

		static void LevelTwo() {
			LevelTwoLogic logic = Level<LevelTwoLogic>(typeof(L2Carrier), typeof(L2Crusier), typeof(L2SmallShip), typeof(L2Boss), typeof(L2BarrierShip));
			GameObject[] enemies = enemyMgr.enemyObject;
			// Index 0 is the carrier and index 2 its small ship, so the carrier's smallShipObject
			// becomes the small ship prefab.
			enemies[0].GetComponent<L2Carrier>().smallShipObject = enemies[2];
			// The barrier is a child of the boss prefab at index 3.
			Make<SpriteRenderer>("Barrier", enemies[3].transform);
			logic.nameBoxAnim = Panel("NameBox", logic.transform, "showTextBox", out Transform nameBox);
			// The InputField sits on the panel object itself, next to its Animator, not in the
			// hidden content.
			logic.nameBox = logic.nameBoxAnim.gameObject.AddComponent<InputField>();
			Label("NamePrompt", nameBox, "Enter your name");
		}

		static void LevelThree() {
			// L1SmallShip is listed twice, so indices 2 and 3 spawn the same ship.
			LevelThreeLogic logic = Level<LevelThreeLogic>(typeof(L3Turret), typeof(L1MedShip), typeof(L1SmallShip), typeof(L1SmallShip));
			logic.selectAnim = Panel("WeaponPanel", logic.transform, "isShowing", out Transform weapons);
			Label("Fight", weapons, "0: wait, then fight with weapons");
			Label("Evade", weapons, "1: evade without weapons");
		}

		static void LevelFour() {
			Level<LevelFourLogic>(typeof(L4SmallShip), typeof(L4MediumShip), typeof(L4RushShip), typeof(L4Boss));
		}

		static void LevelFive() {
			Level<LevelFiveLogic>(typeof(L5SmallShip), typeof(L5MediumShip), typeof(L5RushShip), typeof(L5Boss));
		}

		static void LevelSix() {
			Level<LevelSixLogic>(typeof(L6SmallShip), typeof(L6MediumShip), typeof(L6RushShip), typeof(L6Boss));
		}

		static void LevelSeven() {
			// Level seven reuses level six's small and rush ships at indices 1 and 2.
			Level<LevelSevenLogic>(typeof(L7MediumShip), typeof(L6SmallShip), typeof(L6RushShip), typeof(L7Boss));
		}

		static void Credits() {
			GameController();
			// The final score text has no parent and starts empty.
			Make<CreditLogic>("Credits").finalScoreText = Label("FinalScore", null);
		}

		#endregion

		#region Level parts

		static GameObject GameController() {
			// The tag is how Game.Show and PlayerController find this object.
			GameObject gameController = Make("GameController", null, "GameController");
			gameController.AddComponent<LevelManager>();
			SoundManager sound = gameController.AddComponent<SoundManager>();
			// Two sources sit on one object: the first plays one-shot sounds, the second plays
			// music.
			sound.soundSource = gameController.AddComponent<AudioSource>();
			sound.musicSource = gameController.AddComponent<AudioSource>();
			// Clip order follows SoundManager's indices: 0 open, 1 close, 2 player shot, 3 enemy
			// shot, 4 boss enters.
			sound.soundClip = Assets<AudioClip>("Open", "Close", "PlayerShot", "EnemyShot", "BossEnters");
			sound.musicClip = Assets<AudioClip>("Stage", "Boss");
			return gameController;
		}

		//Managers, cameras, and the level object with its dialogue, HUD and panels
		static T Level<T>(params Type[] enemies) where T : MonoBehaviour {
			GameObject gameController = GameController();
			enemyMgr = gameController.AddComponent<EnemyManager>();
			// Makes one prefab per type, kept in the given order.
			enemyMgr.enemyObject = Array.ConvertAll(enemies, Enemy);
			gameController.AddComponent<BulletManager>().bulletObject = BulletPrefab();
			// This is the only power-up prefab, index 0 for SetPowerUp.
			gameController.AddComponent<PowerUpManager>().powerUpObject = new[] { PowerUpPrefab() };

			GameObject background = Make("BackgroundCamera", null, "BackgroundCamera");
			background.AddComponent<Camera>();
			background.AddComponent<BackgroundMovement>().background = Make<SpriteRenderer>("Background", background.transform).transform;
			// The MainCamera tag is what Camera.main looks up.
			GameObject mainCamera = Make("Main Camera", null, "MainCamera");
			mainCamera.AddComponent<Camera>();
			mainCamera.AddComponent<NoiseAndScratches>().enabled = false;

			GameObject level = Make("Level");
			T logic = level.AddComponent<T>();
			// Fills the level logic's null public GameObject fields with blank effect prefabs.
			Effects(logic);
			VisualNovelSystem vn = level.AddComponent<VisualNovelSystem>();
			GameGUI gui = level.AddComponent<GameGUI>();
			level.AddComponent<Blur>().enabled = false;

			// The dialogue box, pilot box and HUD start inactive, and VisualNovelSystem's toggles
			// show them.
			vn.dialogueBox = Hidden("DialogueBox", level.transform);
			vn.dialogueText = Label("DialogueText", vn.dialogueBox.transform);
			vn.characterImage = new[] { Make<Image>("PilotImage", vn.dialogueBox.transform), Make<Image>("PartnerImage", vn.dialogueBox.transform) };
			// Pilot0 is used for the pilot, and Symbiot0 and Symbiot1 for the partner.
			vn.pilotSprite = Sprites("Pilot", 1);
			vn.symbiotSprite = Sprites("Symbiot", 2);
			vn.pilotBox = Hidden("PilotBox", level.transform);
			// The two choices match PlayerController.SwitchSprite: index 0 brings the pod and 4
			// lives, index 1 the lazer and 3 lives.
			Label("Pilot0", vn.pilotBox.transform, "Symbiot 0: pod, 4 lives");
			Label("Pilot1", vn.pilotBox.transform, "Symbiot 1: lazer, 3 lives, homing shots");

			// The HUD object is both vn.gameHUD and the parent of every HUD element below.
			Transform hud = (vn.gameHUD = Hidden("HUD", level.transform)).transform;
			gui.partsText = Label("Parts", hud);
			gui.scoreText = Label("Score", hud);
			gui.multiplierText = Label("Multiplier", hud);
			gui.livesText = Label("Lives", hud);
			gui.upgradeText = Label("Upgrade", hud);
			gui.upgradeText.gameObject.AddComponent<Animator>();
			// The upgrade text hides itself two seconds after its show flag is set.
			gui.upgradeText.gameObject.AddComponent<UpgradeAnimation>();
			gui.partsBar = Make<Slider>("PartsBar", hud);
			gui.bombTextAnim = Make<Animator>("BombText", hud);
			gui.cpImage = Make<Image>("CoPilot", hud);
			gui.cpSprite = Sprites("CoPilot", 8);
			gui.cpExplodeAnim = gui.cpImage.gameObject.AddComponent<Animator>();
			// Each panel's content shows only while its animator flag is set: isPaused here,
			// isGameOver below.
			gui.pauseAnim = Panel("PausePanel", level.transform, "isPaused", out Transform pause);
			Label("PauseText", pause, "Paused");
			gui.gameOverAnim = Panel("GameOverPanel", level.transform, "isGameOver", out Transform gameOver);
			Label("GameOverText", gameOver, "Game Over");
			gui.cursorTexture = new Texture2D();
			return logic;
		}

		static void Player() {
			GameObject player = Make("Player", null, "Player");
			player.AddComponent<SpriteRenderer>();
			player.AddComponent<BoxCollider2D>().size = new Vector2(0.3f, 0.3f);
			PlayerController controller = player.AddComponent<PlayerController>();
			controller.shipSprite = Sprites("Ship", 2);
			controller.thruster = Make<SpriteRenderer>("Thruster", player.transform).transform;
			Make<Text>("TutorialText", player.transform).gameObject.AddComponent<TutorialText>().enabled = false;
			// The lazer starts inactive, and PlayerController turns it on only while firing with
			// weapon type 1.
			controller.lazerObject = Hidden("Lazer", player.transform, "PlayerLazer");
			controller.lazerObject.AddComponent<Lazer>();
			// The player starts below y -5.5, the lowest point that controlled movement clamps to.
			player.transform.position = new Vector3(0, -6);

			GameObject pod = Make("Pod", null, "PlayerPod");
			pod.AddComponent<SpriteRenderer>();
			pod.AddComponent<PodController>();
			// The pod is kept as a prefab, and SwitchSprite(0) instantiates it beside the player.
			controller.podObject = Engine.Prefab(pod);
		}

		#endregion

		#region Prefabs

		static GameObject Enemy(Type script) {
			GameObject enemy = Make(script.Name, null, "Enemy");
			// A name containing Boss gives 2.5, else Small or Rush gives 0.6, else 1; the box is
			// that wide and 0.6 of it high, so a boss box is 2.5 by 1.5.
			float size = script.Name.Contains("Boss") ? 2.5f : script.Name.Contains("Small") || script.Name.Contains("Rush") ? 0.6f : 1.0f;
			enemy.AddComponent<BoxCollider2D>().size = new Vector2(size, size * 0.6f);
			enemy.AddComponent<SpriteRenderer>();
			Effects(enemy.AddComponent<EnemyController>());
			// Both the shared controller and the type's own script get their empty effect prefabs
			// filled.
			Effects(enemy.AddComponent(script));
			return Engine.Prefab(enemy);
		}

		static GameObject BulletPrefab() {
			GameObject bullet = Make("Bullet");
			bullet.AddComponent<SpriteRenderer>();
			bullet.AddComponent<BoxCollider2D>();
			bullet.AddComponent<CircleCollider2D>();
			bullet.AddComponent<Animator>();
			Bullet script = bullet.AddComponent<Bullet>();
			// Fourteen sprites, Bullet0 to Bullet13.
			script.bulletSprite = Sprites("Bullet", 14);
			Effects(script);
			bullet.AddComponent<BulletAnimation>();
			return Engine.Prefab(bullet);
		}

		static GameObject PowerUpPrefab() {
			GameObject powerUp = Make("PowerUp", null, "PowerUp");
			powerUp.AddComponent<SpriteRenderer>();
			powerUp.AddComponent<CircleCollider2D>().radius = 0.15f;
			powerUp.AddComponent<PowerUp>();
			return Engine.Prefab(powerUp);
		}

		//Every effect prefab a script leaves empty: blank, gone a second after it plays
		static void Effects(Component script) {
			// Every public GameObject field that is still null gets a new blank prefab named after
			// the field, and fields already set are left alone.
			foreach (FieldInfo field in script.GetType().GetFields()) {
				if (field.FieldType == typeof(GameObject) && field.GetValue(script) == null) {
					GameObject effect = Make(field.Name);
					effect.AddComponent<SpriteRenderer>();
					effect.AddComponent<Lifetime>();
					field.SetValue(script, Engine.Prefab(effect));
				}
			}
		}

		#endregion

		#region Helpers

		/// <summary>
		/// A child is placed at its parent's origin, and the tag is set only when one is given.
		/// </summary>
		static GameObject Make(string name, Transform parent = null, string tag = null) {
			GameObject go = new GameObject(name);
			if (parent != null) {
				go.transform.SetParent(parent);
				go.transform.localPosition = new Vector3(0, 0);
			}
			if (tag != null) go.tag = tag;
			return go;
		}

		static T Make<T>(string name, Transform parent = null) where T : Component {
			return Make(name, parent).AddComponent<T>();
		}

		/// <summary>
		/// The object is built and then deactivated, so it and its children start hidden.
		/// </summary>
		static GameObject Hidden(string name, Transform parent, string tag = null) {
			GameObject go = Make(name, parent, tag);
			go.SetActive(false);
			return go;
		}

		static Text Label(string name, Transform parent, string text = "") {
			Text label = Make<Text>(name, parent);
			label.text = text;
			return label;
		}

		//An object whose animator shows its hidden content while the parameter is set
		static Animator Panel(string name, Transform parent, string param, out Transform content) {
			// The panel object stays active, and its AnimatedPanel shows the name + "Content"
			// child while the returned Animator's param is true.
			GameObject panel = Make(name, parent);
			AnimatedPanel animation = panel.AddComponent<AnimatedPanel>();
			animation.param = param;
			animation.content = Hidden(name + "Content", panel.transform);
			content = animation.content.transform;
			return panel.AddComponent<Animator>();
		}

		static T[] Assets<T>(params string[] names) where T : UnityEngine.Object, new() {
			// These are blank assets carrying only their names, and the new() constraint lets each
			// be built without arguments.
			return Array.ConvertAll(names, n => new T { name = n });
		}

		static Sprite[] Sprites(string name, int count) {
			string[] names = new string[count];
			// Names run from name0 to name(count-1), so Sprites("Ship", 2) gives Ship0 and Ship1.
			for (int i = 0; i < count; i++) names[i] = name + i;
			return Assets<Sprite>(names);
		}

		#endregion
	}
}
