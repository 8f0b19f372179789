/*
 * Shows health as a row of heart icons under this object and changes single hearts as health
 * changes. SetHealth rebuilds the whole row, filled hearts first and then outlines. Heal and
 * Damage only swap the sprite of one existing heart, so they need an earlier SetHealth call with a
 * large enough maximum.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HealthController : MonoBehaviour
{
    [Header("Hearts")]
    public GameObject heartPrefab;
    public GameObject heartOutlinePrefab;

    List<GameObject> hearts;

    #region Sprites
    [Header("Sprites")]
    public Sprite heart;
    public Sprite heartOutline;
    #endregion

    private void Start()
    {
        // SetHealth relies on this list, so it must not run before Start.
        hearts = new List<GameObject>();
    }

    public void SetHealth(int currentHealth, int maxHealth)
    {
        //Clear health nodes
        if(hearts.Count > 0)
        {
            foreach(GameObject heart in hearts)
            {
                Destroy(heart);
            }
            hearts.Clear();
        }

        for(int i = 0; i < currentHealth; i ++)
        {
            hearts.Add(Instantiate(heartPrefab, transform));
        }

        if(currentHealth < maxHealth)
        {
            int remainingHearts = maxHealth - currentHealth;

            for (int i = 0; i < remainingHearts; i ++)
                hearts.Add(Instantiate(heartOutlinePrefab, transform));
        }
    }

    /// <summary>
    /// Takes the health after healing. The heart at that count minus one becomes full, so going
    /// from 2 to 3 fills hearts[2].
    /// </summary>
    public void Heal(int currentHealth)
    {
        hearts[currentHealth - 1].GetComponent<Image>().sprite = heart;
    }

    /// <summary>
    /// Takes the health after damage, which is the index of the heart just lost: dropping from 3 to
    /// 2 outlines hearts[2].
    /// </summary>
    public void Damage(int currentHealth)
    {
        hearts[currentHealth].GetComponent<Image>().sprite = heartOutline;
    }
}
