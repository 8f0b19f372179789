/*
 * Shows the previous and new player level. For level 2 it spawns a tour belt prefab under
 * unlockLocation; for any other level it hides the unlock area.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LevelUpPopupController : MonoBehaviour
{
    [Header("References")]
    public Text prevLevel;

    public Text nextLevel;

    public Transform unlockLocation;

    [Header("Prefabs")]
    public GameObject tourPrefab;

    /// <summary>
    /// Keeps every unlock object instantiated by this popup.
    /// </summary>
    private List<GameObject> unlocks = new List<GameObject>();

    public void SetLevelUp(int prevLevel, int nextLevel)
    {
        this.prevLevel.text = prevLevel.ToString();
        this.nextLevel.text = nextLevel.ToString();

        Unlocks(nextLevel);
    }

    private void Unlocks(int level)
    {
        if (level == 2)
        {
            UnlockYellowBelt();
        }
        else
        {
            HideUnlocks();
        }
    }

    private void UnlockYellowBelt()
    {
        // The prefab must carry a TourBeltController, because GetComponent is dereferenced
        // straight away.
        var tour = Instantiate(tourPrefab, unlockLocation).GetComponent<TourBeltController>();
        tour.transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
        unlocks.Add(tour.gameObject);
    }

    private void HideUnlocks()
    {
        // This deactivates the parent of unlockLocation rather than unlockLocation itself, so
        // everything grouped under that parent is hidden too.
        unlockLocation.parent.gameObject.SetActive(false);
    }
}
