using UnityEngine;

public class L3Turret : MonoBehaviour {

	private Transform myTransform;
	private EnemyController controller;
	private BulletManager bulletMgr;

	private int turretType, loopCount;
	private float shootTimer;

	// Use this for initialization
	void Awake () {
		myTransform = this.transform;
		controller = this.GetComponent<EnemyController> ();
		bulletMgr = GameObject.FindGameObjectWithTag ("GameController").GetComponent<BulletManager> ();
	}

	// Use this for initialization
	void Start () {
		controller.SetCurrentHealth (20);
		controller.SetTotalHealth (20);
		controller.SetPartsToDrop (Random.Range (5, 7));
		// An exact float match of x = ±3.5 gives the spiral gun; any other x gives the spray gun.
		turretType = Mathf.Abs(myTransform.position.x) == 3.5f ? 0 : 1;
		loopCount = 0;
		shootTimer = Random.Range (2f, 4f);
	}
	
	// Update is called once per frame
	void Update () {
		if (controller.GetAlive () == true && controller.enabled == true) {
			// What movement asset to use
			if (turretType == 0) {
				// Falling from top to bottom movement
				myTransform.position += new Vector3 (0f, -1f * Time.deltaTime);
				// Shooting
				shootTimer -= Time.deltaTime;
				if (shootTimer < 0f) {
					controller.ShootSound ();
					for (int i = 0; i < 2; i++) {
						// Two opposite bullets per shot, turning 20 degrees and speeding up 0.25
						// per shot. Six shots go 0.1 seconds apart, then a 2 to 4 second pause.
						bulletMgr.SetBullet (myTransform.position, (loopCount * 20f) + (i * 180f), 0.5f + loopCount * 0.25f, 1f, 9);
					}
					shootTimer = 0.1f;
					loopCount++;
					if (loopCount >= 6) {
						shootTimer = Random.Range (2f, 4f);
						loopCount = 0;
					}
				}
			}
			// Moving swivel gun
			if (turretType == 1) {
				// Falling from top to bottom movement
				myTransform.position += new Vector3 (0f, -0.25f * Time.deltaTime);
				// Random spray
				shootTimer -= Time.deltaTime;
				if (shootTimer < 0f) {
					controller.ShootSound ();
					// 25 random shots at rising speed, from 0.25 up to 2.65, then a 4 to 6 second
					// pause.
					bulletMgr.SetBullet (myTransform.position, Random.Range (0, 360), 0.25f + loopCount * 0.1f, 1f, 4);
					shootTimer = 0.1f;
					loopCount++;
					if (loopCount >= 25) {
						shootTimer = Random.Range (4f, 6f);
						loopCount = 0;
					}
				}
			}
		}
	}
}
