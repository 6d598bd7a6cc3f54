/*
 * Runs a ship that the boss spawns and places on its ring. It eases toward whatever point
 * SetMovePos last gave it, which is the zero vector until the first call. It fires on a fixed
 * interval of 2.5 to 5 seconds chosen per ship. Start sets 30 health and 4 or 5 parts.
 */
using UnityEngine;

public class L2BarrierShip : MonoBehaviour {

	private EnemyManager enemyMgr;
	private BulletManager bulletMgr;
	private EnemyController controller;
	private Transform myTransform;

	private Vector2 movePos;
	private float timer, spawnInterval;
	private int loopCount;

	// Use this for initialization
	void Awake () {
		controller = this.GetComponent<EnemyController> ();
		enemyMgr = GameObject.FindGameObjectWithTag ("GameController").GetComponent<EnemyManager> ();
		bulletMgr = GameObject.FindGameObjectWithTag ("GameController").GetComponent<BulletManager> ();
		myTransform = this.transform;
	}

	void Start () {
		controller.SetCurrentHealth (30);
		controller.SetTotalHealth (30);
		controller.SetPartsToDrop (Random.Range (4, 6));
		timer = 0f;
		spawnInterval = Random.Range (2.5f, 5f);
		loopCount = 0;
	}
	
	// Update is called once per frame
	void Update () {
		if (controller.GetAlive () == true && controller.enabled == true) {
			myTransform.position = Vector2.Lerp (myTransform.position, movePos, 1f * Time.deltaTime);

			timer += Time.deltaTime;
			// Each tick fires one random bullet, plus a second on even ticks (0, 2, 4...). From
			// tick 8 on, every eighth tick also spawns an enemy of type 2. Resetting timer to 0
			// drops any overshoot.
			if (timer > spawnInterval) {
				if (loopCount % 8 == 0 && loopCount != 0) {
					enemyMgr.SetEnemy (myTransform.position, 2);
				}
				if (loopCount % 2 == 0) {
					bulletMgr.SetBullet (myTransform.position, Random.Range (90, 270), Random.Range (2f, 4f), 1f, 3);
				}
				// Random bullets
				controller.ShootSound ();
				bulletMgr.SetBullet (myTransform.position, Random.Range (90, 270), Random.Range (2f, 4f), 1f, 3);
				timer = 0;
				loopCount++;
			}
		}
	}

	public void SetMovePos (Vector2 loc) {
		movePos = loc;
	}
}
