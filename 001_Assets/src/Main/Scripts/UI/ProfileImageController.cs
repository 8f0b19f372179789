using System.Collections;
using UnityEngine;
using UnityEngine.UI;

// The menu header: the player's avatar, name, level and exp bar on the home screen, the screen's title elsewhere.
public class ProfileImageController : MonoBehaviour
{
    [Header("Profile")]
    public GameObject profile;
    public Image avatar;
    public Text nameText;
    public Text levelText;
    public Slider expSlider;

    [Header("Screen Title")]
    public GameObject screenTitle;
    public Text screenTitleText;

    public float expGainTime = 1f;
    private Coroutine expGain;

    public void GoToHome()
    {
        profile.SetActive(true);
        screenTitle.SetActive(false);
        nameText.text = PlayFabManager.DisplayName;
        UpdateAvatar();
    }

    public void GoToScreen(string screenName)
    {
        profile.SetActive(false);
        screenTitle.SetActive(true);
        screenTitleText.text = screenName;
    }

    public void SetExp(int exp, bool updateVisual)
    {
        if (updateVisual)
        {
            ShowExp(exp);
        }
    }

    public void AnimateExpGain(int prevExp, int currExp)
    {
        if (expGain != null)
        {
            StopCoroutine(expGain);
        }

        expGain = StartCoroutine(ExpGain(prevExp, currExp));
    }

    public void UpdateAvatar()
    {
        var skin = DataStore.LocalPlayerData.Inventory.CurrentSkin;
        if (skin != null)
        {
            avatar.sprite = NinjaSkinLoader.GetAvatar(skin.CatalogData.ItemId);
        }
    }

    private void ShowExp(int exp)
    {
        int level = Leveling.GetLevelFromExp(exp);
        levelText.text = level.ToString();
        expSlider.value = (exp - Leveling.GetExpForLevel(level)) / (float)Leveling.GetExpForLevelUp(level);
    }

    private IEnumerator ExpGain(int prevExp, int currExp)
    {
        for (float t = 0; t < expGainTime; t += Time.deltaTime)
        {
            ShowExp((int)Mathf.Lerp(prevExp, currExp, t / expGainTime));
            yield return null;
        }

        ShowExp(currExp);

        int prevLevel = Leveling.GetLevelFromExp(prevExp);
        int currLevel = Leveling.GetLevelFromExp(currExp);
        if (currLevel > prevLevel)
        {
            FindObjectOfType<MainMenuController>().OpenLevelUpPopup(prevLevel, currLevel);
        }
    }
}
