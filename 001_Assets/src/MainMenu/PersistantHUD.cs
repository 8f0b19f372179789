/*
 * Opens a settings popup as a sibling of this HUD under its parent; each call spawns a new copy,
 * and nothing happens without an assigned prefab.
 */
using UnityEngine;

public class PersistantHUD : MonoBehaviour
{
    [SerializeField]
    [Header("Prefabs")]
    private GameObject settingsPrefab = null;

    private GameObject currentPopup;

    public void OpenSettings()
    {
        if (settingsPrefab)
        {
            Instantiate(settingsPrefab, transform.parent.transform);
        }
    }

}
