using UnityEngine;

// A gold or gems counter button: opens the store on that tab.
public class StoreButton : MonoBehaviour
{
    public enum StoreButtonTarget
    {
        Gold,
        Gems
    }

    [SerializeField] private StoreButtonTarget target;

    public void OpenStore()
    {
        FindObjectOfType<MainMenuController>().GoToStoreScreen(target);
    }
}
