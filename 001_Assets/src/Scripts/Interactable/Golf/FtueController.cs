using System.Linq;
using UnityEngine;
using MasterText = MasterPopupController.MasterText;

// First-time setup: the master popup walks a new player through choosing a ninja and a name, then on to the tutorial hole.
public class FtueController : MonoBehaviour
{
    private MasterPopupController _masterPopup;
    private MasterText _step;

    private void Start()
    {
        _masterPopup = FindObjectOfType<MasterPopupController>();
        ShowStep(MasterText.Intro);
    }

    //Called by NinjaSelectController when a ninja is tapped
    public void SelectNinja(bool isMale)
    {
        if (_step != MasterText.CharacterSelect)
        {
            return;
        }

        string skinId = isMale ? "NinjaMale" : "NinjaFemale";
        var skin = DataStore.LocalPlayerData.Inventory.Skins.FirstOrDefault(s => s.CatalogData.ItemId == skinId);
        if (skin != null)
        {
            FindObjectOfType<PlayFabManager>().SaveCurrentSkin(skin);
        }
        else
        {
            Debug.LogError("The player doesn't own the skin " + skinId);
        }

        ShowStep(MasterText.NameCharacter);
    }

    //Called by the master popup once the name is long enough
    public void SetUserName(string userName)
    {
        FindObjectOfType<PlayFabManager>().UpdateUserName(userName);
        ShowStep(MasterText.EndSetup);
    }

    public void Continue()
    {
        switch (_step)
        {
            case MasterText.Intro:
                ShowStep(MasterText.CharacterSelect);
                break;
            case MasterText.EndSetup:
                FindObjectOfType<MainController>().ReloadTutorial();
                break;
        }
    }

    public void Back()
    {
        if (_step > MasterText.Intro && _step <= MasterText.EndSetup)
        {
            ShowStep(_step - 1);
        }
    }

    private void ShowStep(MasterText step)
    {
        _step = step;

        switch (step)
        {
            case MasterText.CharacterSelect:
                _masterPopup.SetMaster(MasterPopupController.MasterAnchor.top, MasterPopupController.MasterScale.Normal, step, false);
                break;
            case MasterText.NameCharacter:
                _masterPopup.SetMaster(MasterPopupController.MasterAnchor.center, MasterPopupController.MasterScale.Normal, step, true, true);
                break;
            default:
                _masterPopup.SetMaster(MasterPopupController.MasterAnchor.center, MasterPopupController.MasterScale.Normal, step, true);
                break;
        }
    }
}
