/*
 * Spawns effect prefabs at world positions for club strikes and for ball impacts on different
 * surfaces. Start fills most prefab fields from Resources paths. Each Play method then clones one
 * prefab under this object's transform, moves the clone to the given world position and stores it
 * in currentEffect. Callers such as GolfTerrain pick the method that matches the surface or club,
 * and each call creates a new object because there is no pooling.
 */
using UnityEngine;

public class GolfParticleController : MonoBehaviour
{
    // Club effects

    [Header("Club Effects")]
    GameObject impactDriverEffect;
    /// <summary>
    /// This iron prefab and the driver prefab above are private fields with no serialization
    /// attribute, so Start is the only place they get a value.
    /// </summary>
    GameObject impactIronEffect;
    /// <summary>
    /// Public prefabs can be set in the Inspector, but Start replaces wood, ninja iron and wedge
    /// with loaded assets; the putter prefab is not loaded and keeps whatever was assigned.
    /// </summary>
    public GameObject impactWoodEffect;
    public GameObject impactNinjaIronEffect;
    public GameObject impactWedgeEffect;
    public GameObject impactPutterEffect;

    // Ball impact effects

    [Header("Ball Impact Effects")]
    public GameObject impactBallGreenEffect;
    /// <summary>
    /// Start is the only source for the fairway, rough and sand prefabs. It also loads green, hole,
    /// water and rock over any Inspector values, but it does not load the building prefab.
    /// </summary>
    GameObject impactBallFairwayEffect;
    GameObject impactBallRoughEffect;
    GameObject impactBallSandEffect;
    public GameObject impactBallRockEffect;
    public GameObject impactBallBuildingEffect;
    public GameObject impactBallWaterEffect;
    public GameObject impactBallHoleEffect;


    /// <summary>
    /// Only the most recently spawned clone is kept; each Play call replaces this reference, and
    /// this class does not destroy earlier clones.
    /// </summary>
    GameObject currentEffect;
    
    /// <summary>
    /// Resources.Load returns null when no asset is at a path, and the matching Play method then
    /// fails inside Instantiate.
    /// </summary>
    private void Start()
    {
        impactDriverEffect = Resources.Load<GameObject>("Effects/Clubs/PRT_Impact_Driver");
        impactIronEffect = Resources.Load<GameObject>("Effects/Clubs/PRT_Impact_Iron");
        impactNinjaIronEffect = Resources.Load<GameObject>("Effects/Clubs/PRT_Impact_NinjaIron");

        impactWoodEffect = Resources.Load<GameObject>("Effects/Clubs/PRT_Impact_Wood");
        impactWedgeEffect = Resources.Load<GameObject>("Effects/Clubs/PRT_Impact_Wedge");

        impactBallFairwayEffect = Resources.Load<GameObject>("Effects/Terrain/PRT_Impact_Fairway");
        impactBallSandEffect = Resources.Load<GameObject>("Effects/Terrain/PRT_Impact_Sand");
        impactBallRoughEffect = Resources.Load<GameObject>("Effects/Terrain/PRT_Impact_Rough");
        impactBallGreenEffect = Resources.Load<GameObject>("Effects/Terrain/PRT_Impact_Green");
        impactBallHoleEffect = Resources.Load<GameObject>("Effects/Terrain/PRT_Impact_Hole");
        impactBallWaterEffect = Resources.Load<GameObject>("Effects/Terrain/PRT_Impact_Water");
        impactBallRockEffect = Resources.Load<GameObject>("Effects/Terrain/PRT_Impact_Rock");
    }

    // Play a given effect instead of one of the preset ones
    public void PlayOverwriteEffect(Vector3 effectPosition, GameObject overwriteEffect)
    {
        // Instantiate with a parent places the clone relative to this transform using the prefab's
        // local position, so the next line is what moves it to the requested world point; rotation
        // stays the prefab's, relative to the parent.
        currentEffect = Instantiate(overwriteEffect, transform);
        currentEffect.transform.position = effectPosition;
    }

    // Impacts on club hit per club type
    public void PlayImpactDriver(Vector3 effectPosition)
    {
        currentEffect = Instantiate(impactDriverEffect, transform);
        currentEffect.transform.position = effectPosition;
    }

    public void PlayImpactIron(Vector3 effectPosition)
    {
        currentEffect = Instantiate(impactIronEffect, transform);
        currentEffect.transform.position = effectPosition;
    }

    public void PlayImpactWood(Vector3 effectPosition)
    {
        currentEffect = Instantiate(impactWoodEffect, transform);
        currentEffect.transform.position = effectPosition;
    }

    public void PlayImpactNinjaIron(Vector3 effectPosition)
    {
        currentEffect = Instantiate(impactNinjaIronEffect, transform);
        currentEffect.transform.position = effectPosition;
    }

    public void PlayImpactWedge(Vector3 effectPosition)
    {
        currentEffect = Instantiate(impactWedgeEffect, transform);
        currentEffect.transform.position = effectPosition;
    }

    public void PlayImpactPutter(Vector3 effectPosition)
    {
        // Relies on impactPutterEffect as set on the component, because Start loads no putter
        // prefab.
        currentEffect = Instantiate(impactPutterEffect, transform);
        currentEffect.transform.position = effectPosition;
    }

    // Impacts on ball hit per ball type

    public void PlayImpactGreen(Vector3 effectPosition)
    {
        currentEffect = Instantiate(impactBallGreenEffect, transform);
        currentEffect.transform.position = effectPosition;
    }

    public void PlayImpactFairway(Vector3 effectPosition)
    {
        currentEffect = Instantiate(impactBallFairwayEffect, transform);
        currentEffect.transform.position = effectPosition;
    }

    public void PlayImpactRough(Vector3 effectPosition)
    {
        currentEffect = Instantiate(impactBallRoughEffect, transform);
        currentEffect.transform.position = effectPosition;
    }

    public void PlayImpactBallSand(Vector3 effectPosition)
    {
        currentEffect = Instantiate(impactBallSandEffect, transform);
        currentEffect.transform.position = effectPosition;
    }

    public void PlayImpactRock(Vector3 effectPosition)
    {
        currentEffect = Instantiate(impactBallRockEffect, transform);
        currentEffect.transform.position = effectPosition;
    }

    /// <summary>
    /// GolfTerrain calls this for BRIDGE hits, using the building prefab assigned on the component.
    /// </summary>
    public void PlayImpactBuilding(Vector3 effectPosition)
    {
        currentEffect = Instantiate(impactBallBuildingEffect, transform);
        currentEffect.transform.position = effectPosition;
    }

    public void PlayImpactWater(Vector3 effectPosition)
    {
        currentEffect = Instantiate(impactBallWaterEffect, transform);
        currentEffect.transform.position = effectPosition;
    }

    public void PlayImpactHole(Vector3 effectPosition)
    {
        currentEffect = Instantiate(impactBallHoleEffect, transform);
        currentEffect.transform.position = effectPosition;
    }
}
