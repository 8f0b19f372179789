using UnityEngine;

// An enemy's effects: spawn dirt, attacks, hit and death
public class EnemyNinjaEffectController : MonoBehaviour
{
    [Header("Effects")]
    public GameObject dirtEffect;
    public GameObject defaultAttackEffect;
    public GameObject giantAttackEffect;
    public GameObject hitEffect;
    public GameObject dieEffect;
    public float effectTime = 2f;

    public void PlayDirtEffect() { Play(dirtEffect); }
    public void PlayDefaultAttackEffect() { Play(defaultAttackEffect); }
    public void PlayGiantAttackEffect() { Play(giantAttackEffect); }
    public void PlayHitEffect() { Play(hitEffect); }
    public void PlayDieEffect() { Play(dieEffect); }

    void Play(GameObject effect)
    {
        if (effect)
        {
            Destroy(Instantiate(effect, transform.position, transform.rotation), effectTime);
        }
    }
}
