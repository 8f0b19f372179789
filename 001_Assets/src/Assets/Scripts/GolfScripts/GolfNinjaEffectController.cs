using UnityEngine;

// The golfer's swing effects, one per club
public class GolfNinjaEffectController : MonoBehaviour
{
    [Header("Swing Effects")]
    public GameObject driverSwingEffect;
    public GameObject woodSwingEffect;
    public GameObject ironSwingEffect;
    public GameObject ninjaIronSwingEffect;
    public GameObject wedgeSwingEffect;
    public float effectTime = 2f;

    public void PlayDriverSwingEffect() { Play(driverSwingEffect); }
    public void PlayWoodSwingEffect() { Play(woodSwingEffect); }
    public void PlayIronSwingEffect() { Play(ironSwingEffect); }
    public void PlayNinjaIronSwingEffect() { Play(ninjaIronSwingEffect); }
    public void PlayWedgeSwingEffect() { Play(wedgeSwingEffect); }

    void Play(GameObject effect)
    {
        if (effect)
        {
            Destroy(Instantiate(effect, transform), effectTime);
        }
    }
}
