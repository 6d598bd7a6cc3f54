/*
 * A medium enemy that weaves sideways while sinking down the screen and fires a pair of opposite
 * bullets at random intervals. Start sets its health and part drops on EnemyController, and Update
 * recomputes a sway target every frame from the game clock.
 */
using UnityEngine;

public class L6MediumShip : MonoBehaviour
{
    private EnemyController controller;
    private Transform myTransform;
    private BulletManager bulletMgr;
    private Vector2 movePos;
    private float shootTimer, movementCount;
    private int loopCount;

    private void Awake()
    {
        controller = GetComponent<EnemyController>();
        myTransform = transform;
        bulletMgr = GameObject.FindGameObjectWithTag("GameController").GetComponent<BulletManager>();
    }

    void Start()
    {
        controller.SetTotalHealth(10);
        controller.SetCurrentHealth(10);
        controller.SetPartsToDrop(Random.Range(5, 9));
        shootTimer = Random.Range(0.5f, 1f);
        loopCount = 0;
        // A random offset into the sine wave, so ships spawned together sway out of step.
        movementCount = Random.Range(0f, 500f);
        movePos = new Vector2(myTransform.position.x, -6f);
    }

    // Update is called once per frame
    void Update()
    {
        if (controller.GetAlive() && controller.enabled)
        {
            // The target's x follows a sine wave with amplitude 8, while its y always sits 0.75
            // below the ship, so the ship keeps descending at up to 3 units per second and turns
            // to face where it is heading.
            movePos = new Vector2(8 * Mathf.Sin(Time.time + movementCount), myTransform.position.y - 0.75f);
            myTransform.position = Vector2.MoveTowards(myTransform.position, movePos, 3 * Time.deltaTime);
            myTransform.localEulerAngles = new Vector3(0f, 0f, bulletMgr.RotateToPoint(movePos, myTransform.position));
            shootTimer -= Time.deltaTime;

            if(shootTimer <= 0f)
            {
                //Only activates when fully on screen
                if(myTransform.position.y > -2f)
                {
                    controller.ShootSound();

                    for (int i = 0; i < 2; ++i)
                    {
                        // Two type 6 bullets at rotations 0 and 180, speed 3; the timer is reset
                        // only when a pair is fired.
                        bulletMgr.SetBullet(myTransform.position, i * 180f, 3f, 1f, 6);
                    }

                    loopCount++;
                    shootTimer = Random.Range(0.75f, 1.5f);
                }
            }
        }
    }
}
