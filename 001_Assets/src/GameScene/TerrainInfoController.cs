/*
 * Shows the terrain under a guide transform as a label and an icon. Each frame it casts a ray
 * straight down from the guide onto the Terrain layer, reads the GolfTerrain component of the
 * collider it hits, and passes that type to SetTerrain, which picks the text and sprite. Start
 * sets the display to Tee before the first raycast.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class TerrainInfoController : MonoBehaviour
{
    /// <summary>
    /// Position of the guide at the last successful hit; the raycast runs only after the guide
    /// moves away from it, so a still guide costs no raycast. Because it starts at zero, a guide
    /// resting exactly at the origin is not checked until it moves.
    /// </summary>
    Vector3 lastSetPos = Vector3.zero;


    private GolfController golfController;

    [Header("Object References")]
    public Transform guidePos;

    [Header("References")]
    public Image terrainTypeImage;
    public TextMeshProUGUI terrainTypeText;

    [Header("Terrain Images")]
    public Sprite fairwaySprite;
    public Sprite greenSprite;
    public Sprite roughSprite;
    public Sprite sandSprite;
    public Sprite waterSprite;

    GolfTerrain.TerrainType terrain = GolfTerrain.TerrainType.TEE;

    private float range;

    Image fairwayImage;
    Image roughImage;
    Image sandImage;

    // Start is called before the first frame update
    private void Start()
    {
        golfController = GamePlayerManager.LocalPlayer.GolfController;
        SetTerrain(GolfTerrain.TerrainType.TEE);
        CheckTerrain();
    }

    // Update is called once per frame
    void Update()
    {
        CheckTerrain();
    }

    // Only the terrain layer is raycast against, so other colliders such as
    // the home decorator layer in the home scene are not picked up.
    void CheckTerrain()
    {
        RaycastHit hit;
        if (lastSetPos != guidePos.position)
        {
            if (Physics.Raycast(guidePos.position, Vector3.down, out hit, Mathf.Infinity, LayerMask.GetMask("Terrain")))
            {
                GolfTerrain golfTerrain = hit.collider.GetComponent<GolfTerrain>();
                SetTerrain(golfTerrain.terrainType);
                // Recorded only on a hit, so a guide over empty space keeps raycasting every frame
                // until it finds terrain.
                lastSetPos = guidePos.position;
            }
        }
    }

    /// <summary>
    /// DEEP_ROUGH shares the rough label and sprite, and TEE shows the fairway sprite under its own
    /// label; a type with no case leaves the display unchanged but is still stored in terrain.
    /// </summary>
    public void SetTerrain(GolfTerrain.TerrainType type)
    {
        switch (type)
        {
            case GolfTerrain.TerrainType.FAIRWAY:
                SetTerrainFairway();
                break;
            case GolfTerrain.TerrainType.ROUGH:
                SetTerrainRough();
                break;
            case GolfTerrain.TerrainType.DEEP_ROUGH:
                SetTerrainRough();
                break;
            case GolfTerrain.TerrainType.SAND:
                SetTerrainSand();
                break;
            case GolfTerrain.TerrainType.TEE:
                SetTerrainTee();
                break;
            case GolfTerrain.TerrainType.WATER:
                SetTerrainWater();
                break;
            case GolfTerrain.TerrainType.GREEN:
                SetTerrainGreen();
                break;
        }

        terrain = type;
    }

    void SetTerrainFairway()
    {
        terrainTypeText.text = "Fairway";
        terrainTypeImage.sprite = fairwaySprite;
    }

    void SetTerrainRough()
    {
        terrainTypeText.text = "Rough";
        terrainTypeImage.sprite = roughSprite;
    }

    void SetTerrainSand()
    {
        terrainTypeText.text = "Sand";
        terrainTypeImage.sprite = sandSprite;
    }

    void SetTerrainTee()
    {
        terrainTypeText.text = "Tee";
        terrainTypeImage.sprite = fairwaySprite;
    }

    void SetTerrainWater()
    {
        terrainTypeText.text = "Water";
        terrainTypeImage.sprite = waterSprite;
    }

    void SetTerrainGreen()
    {
        terrainTypeText.text = "Green";
        terrainTypeImage.sprite = greenSprite;
    }

}
