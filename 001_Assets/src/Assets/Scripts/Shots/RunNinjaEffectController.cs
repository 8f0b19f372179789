using System.Collections.Generic;
using UnityEngine;

// The runner's effects: attack combo slashes, jump, landing and footstep dust
public class RunNinjaEffectController : MonoBehaviour
{
    [Header("Effects")]
    public GameObject[] attackComboEffects;
    public GameObject jumpEffect;
    public GameObject landEffect;
    public GameObject runEffect;
    public float effectTime = 1f;

    private List<GameObject> playing = new List<GameObject>();

    public void PlayerNinjaAttackCombo(int combo)
    {
        if (attackComboEffects != null && combo < attackComboEffects.Length)
        {
            Play(attackComboEffects[combo]);
        }
    }

    public void PlayNinjaJumpEffect() { Play(jumpEffect); }
    public void PlayNinjaLandEffect() { Play(landEffect); }
    public void PlayNinjaRunEffect() { Play(runEffect); }

    // Stops what is playing (on knockback)
    public void ClearEffects()
    {
        foreach (GameObject fx in playing)
        {
            if (fx)
            {
                Destroy(fx);
            }
        }
        playing.Clear();
    }

    void Play(GameObject effect)
    {
        if (effect)
        {
            playing.RemoveAll(fx => !fx);
            GameObject fx = Instantiate(effect, transform.position, transform.rotation);
            playing.Add(fx);
            Destroy(fx, effectTime);
        }
    }
}
