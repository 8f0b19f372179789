using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Each frame this collects pickups near the main ninja and spawns enemies as the running ninja
/// nears them. It also pushes spawned enemies apart from each other and from the ninja.
/// </summary>
public class RunningController : MonoBehaviour
{
    public GameObject ninjaRef;
    private RunningBehavior runNinja;

    public float rotationInc;

    private List<PickupController> pickups;
    public List<EnemyNinjaBehavior> enemies;

    public GameController gameController;
    private float rotationSeed;

    private MainController mainController;
    private string currentSubLevel;

    private bool waitingForCallback;

    // Start is called before the first frame update
    void Start()
    {
        mainController = FindObjectOfType<MainController>();
        gameController = FindObjectOfType<GameController>();
    }

    public void SetRunNinja(RunningBehavior b)
    {
        runNinja = b;
    }

    // Update is called once per frame
    void Update()
    {
        if (ninjaRef)
        {
            // This handles Pickup Proximity and Timer
            if (pickups != null)
            {
                // Removals are collected here and applied after the loop, because removing from a
                // List while foreach walks it throws.
                List<PickupController> removePickups = new List<PickupController>();
                foreach(PickupController p in pickups)
                {
                    // If our pickup has been destroyed for whatever reason, then we remove it from our list of pickups
                    if(p == null)
                    {
                        // Destroyed pickups are dropped from the list instead of being read.
                        removePickups.Add(p);
                        continue;
                    }
                    // Only pickups between 6 units below and 12 units above the ninja are
                    // considered. The radius test below is done on the flattened vector.
                    Vector3 dif = p.transform.position - ninjaRef.transform.position;
                    // This makes sure we pickup anything that is around our ninja, for whatever reason
                    if(dif.y < 12f && dif.y > -6f)
                    {
                        // Flattening makes the 12-unit radius a horizontal circle, so height only
                        // matters through the band check above.
                        dif.y = 0f;
                        // Pick up anything within 12 units of our ninja
                        if(dif.magnitude < 12f)
                        {
                            GetPickup(p);
                            removePickups.Add(p);
                        }
                    }
                }

                foreach(PickupController p in removePickups)
                {
                    pickups.Remove(p);
                }
            }
        }

        if(runNinja)
        {
            Vector3 dif;
            // This handles spawning enemies
            foreach(EnemyNinjaBehavior e in enemies)
            {
                // Spawn our enemy if we're within range and they're not already spawned
                if(!e.IsSpawned())
                {
                    dif = e.startingPos - runNinja.transform.position;
                    dif.y = 0f;
                    // BombGopher enemies appear from 600 horizontal units away. All other types
                    // appear at 200.
                    if(dif.magnitude < 600f && e.type == EnemyNinjaBehavior.EnemyType.BombGopher)
                    {
                        e.PoofSpawn();
                    } else if (dif.magnitude < 200f)
                    {
                        e.PoofSpawn();
                    }
                } 
            }

            // This part will move our enemies
            foreach(EnemyNinjaBehavior e in enemies)
            {
                // We're trying to find all of our spawned enemies so we can handle their proximity and movement
                if(e.IsSpawned())
                {
                    // This makes sure our spawned enemies aren't overlapping one another
                    foreach(EnemyNinjaBehavior e2 in enemies)
                    {
                        // Each pair is visited from both sides, so an overlapping pair can be
                        // pushed twice in one frame.
                        if(e2.IsSpawned() && e != e2)
                        {
                            dif = e2.transform.position - e.transform.position;
                            dif.y = 0f;
                            // Move them both away from each other if we're too close together.
                            if(dif.magnitude < 16f)
                            {
                                // Each enemy moves by the full overlap plus 0.1. At 10 units apart
                                // each moves 6.1, leaving them 22.2 apart. Enemies at exactly the
                                // same spot have a zero normalized vector and are not separated.
                                float move = 16f - dif.magnitude + 0.1f;
                                e.transform.position -= dif.normalized * move;
                                e2.transform.position += dif.normalized * move;
                            }
                        }
                    }
                    // This makes sure our enemies aren't stepping on top of our ninja simultaneously
                    dif = runNinja.transform.position - e.transform.position;
                    dif.y = 0f;
                    if(dif.magnitude < 8f)
                    {
                        // The ninja is pushed as well as the enemy. At 5 units apart each moves
                        // 3.1, ending 11.2 apart.
                        float move = 8f - dif.magnitude + 0.1f;
                        e.transform.position -= dif.normalized * move;
                        runNinja.transform.position += dif.normalized * move;
                    }
                }
            }
        }
    }

    // Grabs the position of our closest enemy relative to pos p, can be used to check if an enemy is
    // nearby our ninja, or if an enemy is in front of our ninja.
    public Vector3 GetClosestEnemyPos(Vector3 p)
    {
        float minDistance = 999999f;
        Vector3 dif;
        Vector3 curEnemyPos = Vector3.zero;
        foreach(EnemyNinjaBehavior e in enemies)
        {
            dif = e.transform.position - p;
            if(dif.magnitude < minDistance && !e.IsDead())
            {
                minDistance = dif.magnitude;
                curEnemyPos = e.transform.position;
            }
        }
        return curEnemyPos;
    }

    // A more advanced version of GetClosestEnemyPos - specifically made for attack logic. Instead of providing
    // a position to know what enemy to look at, we also provide a vector which represents what direction our ninja
    // is attacking in. This will act as a cone whose angle is based on our passed in threshold, this way we can better
    // see if our ninja is attacking in the direction of our enemy and can thus deal damage.
    public Vector3 GetClosestEnemyPosWithinCone(Vector3 p, Vector3 t, float threshold)
    {
        float minDistance = 999999f;
        Vector3 dif;
        Vector3 curPos = Vector3.zero;
        foreach(EnemyNinjaBehavior e in enemies)
        {
            dif = e.transform.position - p;
            // With t of unit length, the dot product is the cosine of the angle to the target. A
            // threshold of 0.5 therefore accepts targets within 60 degrees of t.
            if(dif.magnitude < minDistance && !e.IsDead() && Vector3.Dot(dif.normalized, t) > threshold)
            {
                minDistance = dif.magnitude;
                curPos = e.transform.position;
            }
        }
        // Pickups not yet picked up compete with enemies, so the closest thing in the cone may be
        // a pickup.
        if(pickups != null)
        {
            foreach(PickupController pup in pickups)
            {
                dif = pup.transform.position - p;
                if(dif.magnitude < minDistance && !pup.pickedUp && Vector3.Dot(dif.normalized, t) > threshold)
                {
                    minDistance = dif.magnitude;
                    curPos = pup.transform.position;
                }
            }
        }
        return curPos;
    }

    // This will make sure our pickup is randomized rotating and to make sure it's contained within our list of pickups
    public void RegisterPickup(PickupController p)
    {
        // The list is created on the first registration. Update skips pickup handling while it is
        // still null.
        if (pickups == null) { pickups = new List<PickupController>(); }

        // Duplicate registrations are ignored, so the seed advances only once per pickup.
        if (!pickups.Contains(p))
        {
            pickups.Add(p);
            p.SeedRotation(rotationSeed);
            p.SeedBobbing(rotationSeed);
            // Each new pickup gets a seed rotationInc larger than the last. With an increment of
            // 30 the seeds run 0, 30, 60, which keeps pickups out of phase.
            rotationSeed += rotationInc;
        }
    }

    // These handle registering our enemies, and then placing them in as well.
    public void RegisterEnemy(EnemyNinjaBehavior e)
    {
        if (enemies == null) { enemies = new List<EnemyNinjaBehavior>(); }
        if (!enemies.Contains(e))
        {
            enemies.Add(e);
            // Registered enemies stay below the map until Update spawns them by proximity.
            e.PlaceBelowMap();
        }
        
    }

    public GameObject GetMainNinja()
    {
        return ninjaRef;
    }

    // This handles checking if our ninja has hit our object, so we can handle how to collide with it
    public void HitObject(Collider col)
    {
        // Tags are compared as plain strings. Colliders with any other tag are ignored.
        string colTag = col.tag;

        // For if we hit a pickup
        if(colTag == "Pickup")
        {
            // Unlike the proximity path in Update, this leaves the pickup in the list.
            GetPickup(col.GetComponent<PickupController>());
        }
        // For if we hit a coin
        else if(colTag == "Coin")
        {
            PickupCoin();
            // Coins are destroyed here directly, while pickups are handled by their own Pickup
            // call.
            Destroy(col.gameObject);
        }
    }

    private void GetPickup(PickupController pickup)
    {
        pickup.Pickup();
    }

    public void PickupCoin()
    {
        this.GetGamePlayer().GameStats.IncCoinsCollected();
    }

}
