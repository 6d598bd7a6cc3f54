/*
 * Sinks an enemy toward y -10 while following the player's x, and fires one randomly aimed type-10
 * bullet each second after a first delay of 1 to 2 s.
 */
using UnityEngine;

public class L4SmallShip : MonoBehaviour {

	private Transform myTransform;
	private Transform playerTransform;

	private EnemyController controller;
	private Vector2 movePos;
	private BulletManager bulletMgr;

	private float shootTimer;

	private void Awake() {
		myTransform = transform;
		playerTransform = GameObject.FindGameObjectWithTag("Player").transform;

		controller = GetComponent<EnemyController>();
		bulletMgr = GameObject.FindGameObjectWithTag("GameController").GetComponent<BulletManager>();
	}

	private void Start() {
		controller.SetCurrentHealth(30);
		controller.SetTotalHealth(30);
		// Integer Random.Range excludes its upper bound, so the ship drops 2 or 3 parts.
		controller.SetPartsToDrop(Random.Range(2, 4));

		shootTimer = Random.Range(1.0f, 2.0f);
	}

	private void Update() {
		if (controller.GetAlive() && controller.enabled) {
			// movePos is set after the move, so each frame steers toward the previous frame's
			// target; on the first frame that target is the zero vector.
			myTransform.position = Vector2.MoveTowards(myTransform.position, movePos, Time.deltaTime);

			movePos = new Vector2(playerTransform.position.x, -10.0f);

			shootTimer -= Time.deltaTime;

			if (shootTimer <= 0) {
				controller.ShootSound();

				bulletMgr.SetBullet(myTransform.position, Random.Range(0, 360), 2.0f, 1.0f, 10);

				shootTimer = 1.0f;
			}
		}
	}
}
