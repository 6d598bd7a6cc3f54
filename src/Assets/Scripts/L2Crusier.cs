/*
 * Drives a cruiser enemy that moves to a random point in the upper field, then heads off the top
 * and destroys itself above y 7.5. It repeatedly fires bursts of 11 fast bullets at the spot where
 * the player stood when each burst began. Start sets 20 health and 4 or 5 parts.
 */
using UnityEngine;

public class L2Crusier : MonoBehaviour {

	private Transform myTransform, playerTransform;
	private BulletManager bulletMgr;
	private EnemyController controller;

	private Vector2 movePos, attackPos;
	private float shootTimer;
	private int loopCount;

	// Use this for initialization
	void Awake () {
		myTransform = this.transform;
		playerTransform = GameObject.FindGameObjectWithTag ("Player").transform;
		bulletMgr = GameObject.FindGameObjectWithTag ("GameController").GetComponent<BulletManager> ();
		controller = this.GetComponent<EnemyController> ();
	}

	// Use this for initialization
	void Start () {
		shootTimer = Random.Range (0f, 3f);
		loopCount = 0;
		controller.SetTotalHealth (20);
		controller.SetCurrentHealth (20);
		controller.SetPartsToDrop (Random.Range (4, 6));
		movePos = new Vector2 (Random.Range (-3f, 3f), Random.Range (0f, 3f));
	}
	
	// Update is called once per frame
	void Update () {
		if (controller.GetAlive () == true && controller.enabled == true) {
			// Movement
			float dist = Vector2.Distance (myTransform.position, movePos);
			myTransform.position = Vector2.MoveTowards (myTransform.position, movePos, 0.5f * Time.deltaTime);
			if (dist < 0.5f) {
				// Once the ship is within 0.5 of its first point, the target becomes y 10, past
				// the 7.5 destroy line.
				movePos = new Vector2 (Random.Range (-5f, 5f), 10f);
			}

			if (myTransform.position.y > 7.5f) {
				Destroy (this.gameObject);
			}

			// Bullets
			shootTimer -= Time.deltaTime;
			if (shootTimer <= 0f && loopCount <= 10) {
				controller.ShootSound ();
				if (loopCount == 0) {
					// The aim point is taken only at the first shot of a burst. The later shots go
					// to where the player was, not where the player is.
					attackPos = playerTransform.position;
				}
				// The first bullet of a burst uses type 6 and the other 10 use type 7. Each burst
				// is 11 shots 0.05 seconds apart.
				bulletMgr.SetBullet (myTransform.position, bulletMgr.RotateToPoint (attackPos, myTransform.position), 5f, 1f, loopCount == 0 ?  6 : 7);
				loopCount++;
				shootTimer = 0.05f;
			}
			// After a burst the timer keeps falling until it reaches -5, so bursts are roughly 5
			// seconds apart.
			if (shootTimer <= -5f) {
				loopCount = 0;
			}
		}
	}
}
