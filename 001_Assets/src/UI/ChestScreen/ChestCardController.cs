/*
 * Fills a chest reward card with a name, an icon chosen by reward type and an "x" amount. When its
 * animation ends, it tells the ChestScreenController to show the collect button.
 */
using UnityEngine;
using UnityEngine.UI;
using NGCore.Data;

public class ChestCardController : MonoBehaviour
{
    public Text nameText;
    public Text amountText;
    public Image icon;

    public void SetReward(string text, string id, int amount, ChestReward.RewardType type)
    {
        nameText.text = text;
        // CLUB and SHARD both load from ClubIcons by id, and SKIN loads the Avatar sprite inside
        // that skin's folder. A type with no branch keeps whatever sprite the prefab already had.
        if (type == ChestReward.RewardType.GOLD)
        {
            icon.sprite = Resources.Load<Sprite>("UI/Icons_GoldCoin");
        }
        else if (type == ChestReward.RewardType.GEM)
        {
            icon.sprite = Resources.Load<Sprite>("UI/Icons_Gems");
        }
        else if (type == ChestReward.RewardType.CLUB)
        {
            icon.sprite = Resources.Load<Sprite>("ClubIcons/" + id);
        }
        else if (type == ChestReward.RewardType.SHARD)
        {
            icon.sprite = Resources.Load<Sprite>("ClubIcons/" + id);
        }
        else if (type == ChestReward.RewardType.WEAPON)
        {
            icon.sprite = Resources.Load<Sprite>("WeaponIcons/" + id);
        }
        else if (type == ChestReward.RewardType.SKIN)
        {
            icon.sprite = Resources.Load<Sprite>("NinjaSkins/" + id + "/Avatar");
        }
        // An amount of 3 shows as "x3".
        amountText.text = "x" + amount;
    }

    public void SetRewardDebug()
    {
        nameText.text = "DEBUG";
        amountText.text = "x912";
    }

    public void EndAnimation()
    {
        // Searches the scene each time, so the ChestScreenController must be present when this
        // runs.
        FindObjectOfType<ChestScreenController>().ShowCollectButton();
    }
}
