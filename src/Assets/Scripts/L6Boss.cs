/*
 * Runs a six-stage boss fight in which one phase counter drives movement, bullet volleys and
 * bullet behaviour. Update moves the boss toward movePos, counts down shootTimer and switches on
 * phaseCount. Most stages fire on a 0.05-second cadence through NextLoop, then scan the
 * BulletManager pool each frame to slow, convert, curve or burst bullets by their type number.
 * NextPhase moves to the next stage once the controller's health percentage falls to that stage's
 * threshold. Stage 5 calls no NextPhase, so it lasts until the boss dies.
 */
using UnityEngine;

public class L6Boss : MonoBehaviour
{
    private EnemyController controller;
    private Transform myTransform, playerTransform;
    private BulletManager bulletMgr;
    private PowerUpManager powerUpMgr;
    /// <summary>
    /// Target point the boss glides toward every frame; each stage rewrites it, and moveSpeed sets
    /// how fast the boss closes the gap.
    /// </summary>
    private Vector2 movePos;
    private float shootTimer, moveSpeed;
    /// <summary>
    /// loopCount counts volleys fired in the current stage and drives the spin angles and periodic
    /// repositioning; phaseCount runs from -1 (entry) up to 5.
    /// </summary>
    private int loopCount, phaseCount;

    private void Awake()
    {
        controller = GetComponent<EnemyController>();
        myTransform = transform;
        playerTransform = GameObject.FindGameObjectWithTag("Player").transform;
        bulletMgr = GameObject.FindGameObjectWithTag("GameController").GetComponent<BulletManager>();
        powerUpMgr = GameObject.FindGameObjectWithTag("GameController").GetComponent<PowerUpManager>();
    }

    void Start()
    {
        // Total and current health are set to the same value so the fight starts at full health.
        controller.SetTotalHealth(3500);
        controller.SetCurrentHealth(3500);
        loopCount = 0;
        // Stage -1 is the entry glide: the boss moves at 0.5 units per second to y = 3.5 above its
        // spawn x and fires nothing until it arrives.
        phaseCount = -1; 
        moveSpeed = 0.5f;
        movePos = new Vector2(myTransform.position.x, 3.5f);
        controller.BossEnterSound();
    }

    // Update is called once per frame
    void Update()
    {
        if (controller.GetAlive() && controller.enabled)
        {
            // MoveTowards caps each frame's step at moveSpeed times the frame time, so the boss
            // never overshoots movePos.
            myTransform.position = Vector2.MoveTowards(myTransform.position, movePos, moveSpeed * Time.deltaTime);
            shootTimer -= Time.deltaTime;

            switch (phaseCount)
            {
                case -1:
                    float movePosDistance = Vector2.Distance(myTransform.position, movePos);

                    // Arrival is accepted within 0.25 units rather than requiring an exact match.
                    if(movePosDistance <= 0.25f)
                    {
                        phaseCount = 0;
                    }
                    break;
                case 0:
                    if (shootTimer <= 0f)
                    {
                        controller.ShootSound();
                        for (int i = 0; i < 4; ++i)
                        {
                            // Four bullets 90 degrees apart whose base angle turns 12 degrees per
                            // volley; at loopCount 3 they leave at 36, 126, 216 and 306.
                            bulletMgr.SetBullet(myTransform.position, (loopCount * 12) + (i * 90f), 3.0f, 1f, 3);
                        }

                        // Because loopCount starts at 0, the stage's first volley also picks a new
                        // spot, and so does every twentieth volley after it.
                        if (loopCount % 20 == 0)
                        {
                            movePos = new Vector2(Random.Range(-3.5f, 3.5f), Random.Range(3f, 4f));
                        }

                        NextLoop(0.05f);
                    }

                    //Set the bullet type 3 bullets to spawn bullets
                    for (int i = 0; i < 2000; ++i)
                    {
                        // The scan visits pool slots 0 to 1999 every frame, whatever shootTimer
                        // holds, so bullet behaviour keeps updating between volleys.
                        Bullet tempBullet = bulletMgr.GetBullet(i);

                        if (tempBullet.gameObject.activeSelf)
                        {
                            if (tempBullet.GetBulletType() == 3)
                            {
                                tempBullet.AddSpeed(-1.5f * Time.deltaTime); //Decelerate

                                if (tempBullet.GetSpeed() <= 0f)
                                {
                                    // A type 3 bullet launched at speed 3 and slowed by 1.5 per
                                    // second stops after about 2 seconds; it is then swapped for a
                                    // stationary type 4 bullet keeping the same heading.
                                    bulletMgr.SetBullet(tempBullet.GetPosition(), tempBullet.GetRotation(), 0f, 1f, 4);

                                    tempBullet.gameObject.SetActive(false);
                                }
                            }
                            //makes a curved bullet path
                            if (tempBullet.GetBulletType() == 4)
                            {
                                tempBullet.AddSpeed(Time.deltaTime);
                                // Type 4 bullets gain 1 speed per second while turning 25 degrees
                                // per second; the turn direction depends on whether their pool
                                // slot index is even or odd, so bullets in neighbouring slots bend
                                // opposite ways.
                                tempBullet.AddRotation(Time.deltaTime * (i % 2 == 0 ? -25f : 25f));
                            }
                        }
                    }

                    // On the frame the threshold is crossed the boss is sent to (0, 6), the high
                    // point stage 1 starts its dives from; moveSpeed is still 0.5 at this point.
                    if(NextPhase(83.4f))
                    {
                        movePos = new Vector2(0f, 6f);
                    }
                    break;
                case 1:
                    float movePosDist = Vector2.Distance(myTransform.position, movePos);

                    if(movePosDist <= 0.25f)
                    {
                        // Stage 1 has no timer: each arrival at movePos starts the next leg. Above
                        // y = 0 the boss dives to y = -7 at speed 20; at the bottom it climbs back
                        // to a random x at y = 4 at speed 10, so the two legs alternate.
                        if(myTransform.position.y > 0f)
                        {
                            movePos = new Vector2(myTransform.position.x, -7f);
                            moveSpeed = 20f;
                            controller.ShootSound();

                            // 25 type 4 bullets spawn 1.5 units above the boss in random headings
                            // between 90 and 270 at speeds 2 to 4; this stage runs no scan, so
                            // they keep that speed.
                            for (int i = 0; i < 25; ++i)
                            {
                                bulletMgr.SetBullet(myTransform.position + new Vector3(0f, 1.5f), Random.Range(90f, 270f), Random.Range(2f, 4f), 1f, 4);
                            }
                        }
                        else
                        {
                            movePos = new Vector2(Random.Range(-3.5f, 3.5f), 4f);
                            moveSpeed = 10f;
                            controller.ShootSound();

                            for (int i = 0; i < 25; ++i)
                            {
                                // From the bottom of the dive the spread flips to headings between
                                // -90 and 90.
                                bulletMgr.SetBullet(myTransform.position + new Vector3(0f, 1.5f), Random.Range(-90f, 90f), Random.Range(2f, 4f), 1f, 4);
                            }
                        }
                    }

                    if(NextPhase(66.8f))
                    {
                        // The dives leave moveSpeed at 20 or 10, so it is put back to 0.5 for
                        // stage 2's slow repositioning.
                        moveSpeed = 0.5f;
                    }
                    break;
                case 2:
                    if (shootTimer <= 0f)
                    {
                        controller.ShootSound();

                        for (int i = 0; i < 6; ++i)
                        {
                            // Six bullets 60 degrees apart, with the base angle advancing 25
                            // degrees per volley.
                            bulletMgr.SetBullet(myTransform.position, (loopCount * 25) + (i * 60f), 3f, 1f, 3);
                        }

                        if (loopCount % 20 == 0)
                        {
                            movePos = new Vector2(Random.Range(-3.5f, 3.5f), Random.Range(3f, 4f));
                        }

                        NextLoop(0.05f);
                    }

                    //Set the bullet type 3 bullets to spawn bullets
                    for (int i = 0; i < 2000; ++i)
                    {
                        Bullet tempBullet = bulletMgr.GetBullet(i);

                        if (tempBullet.gameObject.activeSelf)
                        {
                            if (tempBullet.GetBulletType() == 3)
                            {
                                tempBullet.AddSpeed(-1.5f * Time.deltaTime); //Decelerate

                                if (tempBullet.GetSpeed() <= 0f)
                                {
                                    // Unlike stage 0, a stopped type 3 bullet becomes a type 4 in
                                    // a random whole-degree heading from 0 to 359 instead of
                                    // keeping its own.
                                    bulletMgr.SetBullet(tempBullet.GetPosition(), Random.Range(0, 360), 0f, 1f, 4);

                                    tempBullet.gameObject.SetActive(false);
                                }
                            }
                            if (tempBullet.GetBulletType() == 4)
                            {
                                // Type 4 bullets in this stage only accelerate and do not curve.
                                tempBullet.AddSpeed(Time.deltaTime);
                            }
                        }
                    }

                    NextPhase(50f);
                    break;
                case 3:
                    // Each volley drops two type 6 bullets at (4, 5) and (-4, 5) with rotation 180
                    // and speed 5, wherever the boss is.
                    if (shootTimer <= 0f)
                    {
                        //Moving fast bullets from side
                        bulletMgr.SetBullet(new Vector3(4f, 5f), 180f, 5f, 1f, 6);
                        bulletMgr.SetBullet(new Vector3(-4f, 5f), 180f, 5f, 1f, 6);

                        controller.ShootSound();
                        // Every 15 volleys, starting with the first, three type 3 bullets leave
                        // the boss in random whole-degree headings at speeds 1 to 4; in this stage
                        // they are not slowed.
                        if(loopCount % 15 == 0)
                        {
                            for (int i = 0; i < 3; ++i)
                            {
                                bulletMgr.SetBullet(myTransform.position, Random.Range(0, 360), Random.Range(1f, 4f), 1f, 3);
                            }
                            
                        }

                        if (loopCount % 20 == 0)
                        {
                            movePos = new Vector2(Random.Range(-3.5f, 3.5f), Random.Range(3f, 4f));
                        }
                        NextLoop(0.05f);
                    }

                    for (int i = 0; i < 2000; ++i)
                    {
                        Bullet tempBullet = bulletMgr.GetBullet(i);

                        if (tempBullet.gameObject.activeSelf && tempBullet.GetBulletType() == 3)
                        {
                            // A type 3 bullet reaching x <= -4 or x >= 4 bursts into 15 type 13
                            // bullets and is deactivated; the left edge sprays headings from 180
                            // to 360 and the right edge from 0 to 180. Both conditions cannot hold
                            // at once, so a bullet bursts at most once.
                            if (tempBullet.GetPosition().x <= -4f)
                            {
                                for(int j = 0; j < 15; ++j)
                                {
                                    bulletMgr.SetBullet(tempBullet.GetPosition(), Random.Range(180f, 360f), Random.Range(1f, 5f), 1f, 13);
                                }

                                tempBullet.gameObject.SetActive(false);
                            }

                            if (tempBullet.GetPosition().x >= 4f)
                            {
                                for (int j = 0; j < 15; ++j)
                                {
                                    bulletMgr.SetBullet(tempBullet.GetPosition(), Random.Range(0f, 180f), Random.Range(1f, 5f), 1f, 13);
                                }

                                tempBullet.gameObject.SetActive(false);
                            }
                        }
                    }

                    NextPhase(33.6f);
                    break;
                case 4:
                    if (shootTimer <= 0f)
                    {
                        controller.ShootSound();

                        for (int i = 0; i < 8; ++i)
                        {
                            // Eight bullets 45 degrees apart, turning only 5 degrees per volley.
                            bulletMgr.SetBullet(myTransform.position, (loopCount * 5) + (i * 45f), 3f, 1f, 3);
                        }

                        if (loopCount % 20 == 0)
                        {
                            movePos = new Vector2(Random.Range(-3.5f, 3.5f), Random.Range(3f, 4f));
                        }

                        NextLoop(0.05f);
                    }

                    //Set the bullet type 3 bullets to spawn bullets
                    for (int i = 0; i < 2000; ++i)
                    {
                        Bullet tempBullet = bulletMgr.GetBullet(i);

                        if (tempBullet.gameObject.activeSelf)
                        {
                            if (tempBullet.GetBulletType() == 3)
                            {
                                tempBullet.AddSpeed(-1.5f * Time.deltaTime); //Decelerate

                                if (tempBullet.GetSpeed() <= 0f)
                                {
                                    // When a type 3 bullet stops, a slot index that is a multiple
                                    // of 10 (0, 10, 20, ...) yields a type 13 bullet aimed at the
                                    // player's current position, and every other slot yields a
                                    // type 4 in a random heading.
                                    bulletMgr.SetBullet(tempBullet.GetPosition(), (i % 10 == 0 ? bulletMgr.RotateToPoint(playerTransform.position, tempBullet.GetPosition()) : Random.Range(0, 360)), 0f, 1f, (i % 10 == 0 ? 13 : 4));

                                    tempBullet.gameObject.SetActive(false);
                                }
                            }
                            // Both kinds of replacement start at speed 0 and gain 1 per second.
                            if (tempBullet.GetBulletType() == 4 || tempBullet.GetBulletType() == 13)
                            {
                                tempBullet.AddSpeed(Time.deltaTime);
                            }
                        }
                    }

                    // Stage 4 ends at 17 percent and leads into the final stage.
                    NextPhase(17f);
                    break;
                case 5:
                    if(shootTimer <= 0f)
                    {
                        controller.ShootSound();

                        for (int i = 0; i < 3; ++i)
                        {
                            // Three type 13 bullets at 135, 180 and 225 degrees plus 10 degrees
                            // per volley, at speed 4.
                            bulletMgr.SetBullet(myTransform.position, (loopCount * 10) + 135 + (i * 45f), 4f, 1f, 13);
                        }

                        // The loopCount > 50 test skips volley 0, so side waves first come at
                        // volley 100 and then every 100 volleys.
                        if(loopCount % 100 == 0 && loopCount > 50)
                        {
                            //bullets from side of screen
                            for(int i = 0; i < 12; ++i)
                            {
                                // Even indices start at x = -5 with rotation 270 and odd ones at x
                                // = 5 with rotation 90, each at a random y between -5 and 5 and
                                // speed 2.5 to 4, giving six from each side.
                                bulletMgr.SetBullet((i % 2 == 0 ? new Vector3(-5f, Random.Range(-5f,5f)) : new Vector3(5f, Random.Range(-5f, 5f))), i % 2 == 0 ? 270 : 90f, Random.Range(2.5f, 4f), 1f, 12);
                            }
                        }

                        if (loopCount % 20 == 0)
                        {
                            movePos = new Vector2(Random.Range(-3.5f, 3.5f), Random.Range(4f, 5f));
                        }

                        NextLoop(0.05f);
                    }

                    for (int i = 0; i < 2000; ++i)
                    {
                        Bullet tempBullet = bulletMgr.GetBullet(i);

                        if (tempBullet.gameObject.activeSelf)
                        {
                            if (tempBullet.GetBulletType() == 13)
                            {
                                tempBullet.AddSpeed(-5f * Time.deltaTime); //Decelerate

                                if (tempBullet.GetSpeed() <= 0f)
                                {
                                    // Type 13 bullets lose 5 speed per second, so from speed 4
                                    // they stop after 0.8 seconds; each is then replaced by a type
                                    // 11 bullet aimed at a point 4 units below the boss, again at
                                    // speed 4.
                                    bulletMgr.SetBullet(tempBullet.GetPosition(), bulletMgr.RotateToPoint(myTransform.position + new Vector3(0f, -4f), tempBullet.GetPosition()), 4f, 1f, 11);

                                    tempBullet.gameObject.SetActive(false);
                                }
                            }

                            if (tempBullet.GetBulletType() == 11)
                            {
                                tempBullet.AddSpeed(-5f * Time.deltaTime); //Decelerate

                                if (tempBullet.GetSpeed() <= 0f)
                                {
                                    // Type 11 bullets stop the same way and become type 10 bullets
                                    // aimed at the player with up to 90 degrees of random offset;
                                    // this scan does not change type 10 bullets further.
                                    bulletMgr.SetBullet(tempBullet.GetPosition(), bulletMgr.RotateToPoint(playerTransform.position, tempBullet.GetPosition()) + Random.Range(-90f, 90f), 4f, 1f, 10);

                                    tempBullet.gameObject.SetActive(false);
                                }
                            }
                        }
                    }
                    break;
            }

            
        }
    }

    /// <summary>
    /// Returns true only on the frame the stage advances, so the caller can run one-time setup such
    /// as a new movePos; it also resets loopCount so each stage's volley pattern starts from 0.
    /// </summary>
    bool NextPhase(float healthPct)
    {
        if(controller.GetHealthPct() <= healthPct)
        {
            phaseCount++;
            loopCount = 0;
            // Gives a 1-second pause after the clear before the next stage's first volley.
            shootTimer = 1f;
            bulletMgr.ClearScreen();

            for (int i = 0; i < 25; ++i)
            {
                // Scatters 25 power-ups of type 0 within 2 units of the boss on each axis.
                powerUpMgr.SetPowerUp(myTransform.position + new Vector3(Random.Range(-2f, 2f), Random.Range(-2f, 2f)), 0);
            }

            return true;
        }

        return false;
    }

    /// <summary>
    /// Counts a volley and sets the delay until the next one; since the timer is reset rather than
    /// carried over, a 0.05 delay allows at most 20 volleys per second.
    /// </summary>
    void NextLoop(float time)
    {
        loopCount++;
        shootTimer = time;
    }
}
