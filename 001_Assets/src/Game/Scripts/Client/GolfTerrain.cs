using UnityEngine;

/// <summary>
/// Terrain piece the ball can land on; its type picks bounce damping, rolling friction, speed
/// change, sound and impact effect.
/// </summary>
public class GolfTerrain : MonoBehaviour
{
    public enum TerrainType { FAIRWAY, ROUGH, GREEN, SAND, OB, MUSHROOM, DEEP_ROUGH, TEE, WATER, BRIDGE, ROCK }
    public TerrainType terrainType;

    public float dampOverride;

    // To know when a ball has hit this piece of terrain (use animation)
    public bool reactToBall;
    public float grab;

    private float fxTriggerVelocity;

    private void Awake()
    {
        // Set in Awake so the layer is in place before any Start runs.
        gameObject.layer = 8;
    }

    void Start()
    {
        if (FindObjectOfType<GolfController>())
        {
            fxTriggerVelocity = FindObjectOfType<GolfController>().golfFxTriggerVelocity;
        }
        else
        {
            // Fallback threshold when the scene has no GolfController.
            fxTriggerVelocity = 20;
        }   
    }

    void Update()
    {
    
    }

    public bool IsOB()
    {
        return terrainType == TerrainType.OB || terrainType == TerrainType.WATER;
    }

    // Get amount of velocity to keep after the ball bounces on this terrain
    public float GetTerrainDamp()
    {
        // Only a positive override wins; zero or negative falls through to the per-type values.
        if (dampOverride > 0)
            return dampOverride;
        
        if (terrainType == TerrainType.OB || terrainType == TerrainType.WATER)
            return 0.0f;

        if (terrainType == TerrainType.SAND) // Sand
            return 0.1f;

        if (terrainType == TerrainType.ROUGH || terrainType == TerrainType.DEEP_ROUGH) // Rough
            return 0.25f;

        // TEE, BRIDGE and ROCK also land here.
        return 0.4f; // Fairway, Green, Mushroom
    }

    // Get how much slow down effect this terrain has on a ball
    public float GetTerrainFriction()
    {
        if (terrainType == TerrainType.FAIRWAY)                                         // Fairway, everything default as baseline
            return 7.5f;

        if (terrainType == TerrainType.ROUGH)                                           // Rough
            return 20.0f;

        if (terrainType == TerrainType.SAND)                                            // Sand
            return 90.0f;

        if (terrainType == TerrainType.GREEN)                                           // Green, roll of greens should be a bit more fluid than others
            return 3.8f;

        // Also covers TEE, OB, WATER, BRIDGE and ROCK.
        return 30.0f;                                                                   // Deep rough, mushroom (soft terrain)
    }

    // Get how much this terrain should influence the speed of the ball
    public float GetTerrainSpeedModifier()
    {
        if (terrainType == TerrainType.ROUGH)                                               // Rough, slows down ball a bit
            return 0.90f;

        if (terrainType == TerrainType.DEEP_ROUGH)                                          // Deep rough, lots more
            return 0.75f;

        if (terrainType == TerrainType.SAND)                                                // Sand, very slow
            return 0.50f;

        // Every type not listed above keeps full speed.
        return 1.0f;
    }

    // Call when a golfBall is colliding with this piece of terrain
    public void OnTerrainCollision(GamePlayer player, Vector3 pos, float vel)
    {
        if (reactToBall)
        {
            Debug.Log("Col");
            GetComponent<Animator>().SetTrigger("BallHit");
        }

        GolfSoundController soundCtrl = player.GolfController.GetComponent<GolfSoundController>();
        if (soundCtrl)
        {
            soundCtrl.PlayTerrainHit(terrainType);
        }

        // OB and WATER enter even without a particle controller or a fast ball. The water case
        // checks pc itself, and OB has no case, so nothing plays for it.
        if ((player.GolfController.GetComponent<GolfParticleController>() && vel > fxTriggerVelocity) || (terrainType == TerrainType.OB || terrainType == TerrainType.WATER))
        {
            var pc = player.GolfController.GetComponent<GolfParticleController>();
            switch (terrainType)
            {
                case TerrainType.GREEN:         pc.PlayImpactGreen(pos); break;
                case TerrainType.FAIRWAY:       pc.PlayImpactFairway(pos); break;
                case TerrainType.ROUGH:         pc.PlayImpactRough(pos); break;
                case TerrainType.DEEP_ROUGH:    pc.PlayImpactRough(pos); break;
                case TerrainType.SAND:          pc.PlayImpactBallSand(pos); break;
                case TerrainType.ROCK:          pc.PlayImpactRock(pos); break;
                case TerrainType.BRIDGE:        pc.PlayImpactBuilding(pos); break;
                case TerrainType.WATER:         if (pc) pc.PlayImpactWater(pos);
                    // The ball is hidden on water unless it is a bouncy ball.
                    if (!player.Ball.BouncyBall)
                        player.Ball.gameObject.SetActive(false);
                    break;
            }
        }
    }

    // Play the hit animation when landing on a mushroom
    public void NinjaLandOnMushroom()
    {
        if (terrainType == TerrainType.MUSHROOM)
            GetComponent<Animator>().SetTrigger("BallHit");
    }
}
