/*
 * A slow enemy that dives toward where the player was when it spawned and fires twelve-bullet fans
 * aimed at the player's current position.
 */
using UnityEngine;

public class L6SmallShip : MonoBehaviour
{
    private EnemyController controller;
    private Transform myTransform, playerTransform;
    private BulletManager bulletMgr;
    private Vector2 movePos;
    private float shootTimer;
    private int loopCount;

    private void Awake()
    {
        controller = GetComponent<EnemyController>();
        myTransform = transform;
        playerTransform = GameObject.FindGameObjectWithTag("Player").transform;
        bulletMgr = GameObject.FindGameObjectWithTag("GameController").GetComponent<BulletManager>();
    }

    void Start()
    {
        controller.SetTotalHealth(25);
        controller.SetCurrentHealth(25);
        // Random.Range with integer bounds excludes the upper one, so 5 to 8 parts drop.
        controller.SetPartsToDrop(Random.Range(5, 9));
        shootTimer = Random.Range(0.5f, 1.5f);
        loopCount = 0;
        // The target x is captured once at Start, so the ship does not follow later player
        // movement.
        movePos = new Vector2(playerTransform.position.x, -7f);
    }

    // Update is called once per frame
    void Update()
    {
        if (controller.GetAlive() && controller.enabled)
        {
            myTransform.position = Vector2.MoveTowards(myTransform.position, movePos, 2 * Time.deltaTime);
            shootTimer -= Time.deltaTime;

            if (shootTimer <= 0f)
            {
                //Only activates when fully on screen
                if (myTransform.position.y > -2.5f)
                {
                    controller.ShootSound();

                    for (int i = 0; i < 6; ++i)
                    {
                        for(int j = 0; j < 2; ++j)
                        {
                            // For each i, the pair j = 0 and j = 1 mirrors an offset of i times
                            // 22.5 degrees around the aim line while speed drops by 0.5 per step:
                            // i = 0 gives two identical bullets straight at the player at speed
                            // 3.5, and i = 5 gives bullets at plus and minus 112.5 degrees at
                            // speed 1.
                            bulletMgr.SetBullet(myTransform.position, bulletMgr.RotateToPoint(playerTransform.position, myTransform.position) + i * 22.5f * (j == 0 ? -1f : 1f), 3.5f - (i * 0.5f), 1f, 3);

                        }
                    }

                    loopCount++;
                    shootTimer = Random.Range(0.5f, 1.5f);
                }
            }
        }
    }
}
