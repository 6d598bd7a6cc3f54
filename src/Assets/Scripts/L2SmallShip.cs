/*
 * Drives a small ship that either starts free or waits as a carrier's child until SetPhase is
 * called. Phase 0 plays a pop effect, a short dip and then a rise. Phase 1 shoots one bullet at
 * 180 every 1 to 3 seconds and eases through three waypoints: start, attack point, exit. The ship
 * destroys itself after reaching the last waypoint. Start sets 5 health and 1 or 2 parts.
 */
using UnityEngine;

public class L2SmallShip : MonoBehaviour {

	private Transform myTransform;
	private BulletManager bulletMgr;
	private EnemyController controller;

	private Vector2[] movePos;
	private float shootTimer, upwardThrust;
	private int moveCounter, phase;

	// Use this for initialization
	void Awake () {
		myTransform = this.transform;
		bulletMgr = GameObject.FindGameObjectWithTag ("GameController").GetComponent<BulletManager> ();
		controller = this.GetComponent<EnemyController> ();
	}

	// Use this for initialization
	void Start () {
		shootTimer = Random.Range (1f, 3f);
		upwardThrust = -0.01f;
		movePos = new Vector2[3];
		movePos [0] = new Vector2 (myTransform.position.x, myTransform.position.y);
		movePos[1] = new Vector2(Random.Range(-5f, 5f), myTransform.position.y - 1.5f);
		movePos[2] = new Vector2(Random.Range(-5f, 5f), myTransform.position.y + 10f);
		controller.SetTotalHealth (5);
		controller.SetCurrentHealth (5);
		controller.SetPartsToDrop (Random.Range (1, 3));
		moveCounter = 0;

		if (myTransform.parent != null) {
			// Phase -1 matches no branch in Update, so a parented ship stays idle until SetPhase.
			phase = -1;
		} else {
			phase = 0;
		}
	}
	
	// Update is called once per frame
	void Update () {
		if (controller.GetAlive () == true && controller.enabled == true) {
			// Initial popping effect
			if (phase == 0) {
				// The move is applied per frame without deltaTime. Thrust starts at -0.01 and
				// grows by 0.02 per second, so the ship dips for 0.5 seconds, then rises. Phase 1
				// starts after 1.75 seconds, once thrust passes 0.025.
				myTransform.position += new Vector3 (0f, upwardThrust, 0f);
				myTransform.localEulerAngles = new Vector3 (0f, 0f, 0f);
				upwardThrust += (0.02f) * Time.deltaTime;
				if (upwardThrust > (0.2f * 0.125f)) {
					phase = 1;
				}
			}

			if (phase == 1) {
				shootTimer -= Time.deltaTime;
				if (shootTimer <= 0) {
					controller.ShootSound ();
					bulletMgr.SetBullet (myTransform.position, 180f, 4f, 1f, 5);
					shootTimer = Random.Range (1f, 3f);
				}
				this.Movement ();
			}
		}
	}

	void Movement () {
		float dist = Vector2.Distance (myTransform.position, movePos[moveCounter]);
		// The Lerp closes a fraction of about 0.5 * deltaTime of the gap each frame. The waypoint
		// counts as reached within 0.5 units.
		myTransform.position = Vector2.Lerp (myTransform.position, movePos [moveCounter], 0.5f * Time.deltaTime);
		if(dist < 0.5f) {
			moveCounter++;
			// After the third waypoint (index 2) is reached, the ship is destroyed instead of
			// indexing past the array.
			if (moveCounter > 2) {
				Destroy (this.gameObject);
			}
		}
	}

	/// <summary>
	/// Only index 0 rebuilds the waypoints; other values just set the phase. This writes into the
	/// array that Start allocates, so Start must have run first. The pop effect reuses upwardThrust
	/// from Start, since it is not reset here.
	/// </summary>
	public void SetPhase (int index) {
		phase = index;
		if (index == 0) {
			movePos [0] = new Vector2 (myTransform.position.x, myTransform.position.y);
			movePos [1] = new Vector2 (Random.Range (-5f, 5f), Random.Range (-1f, 5f));		// Attack
			// The exit point is at y 6, unlike the y + 10 that Start uses.
			movePos [2] = new Vector2(Random.Range(-5f, 5f), 6f);
		}
	}
}
