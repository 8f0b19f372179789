using UnityEngine;

public class NinjaSelectController : MonoBehaviour
{
    #region Enums

    //Ninja select type
    public enum NinjaType
    {
        Male,
        Female
    }

    #endregion

    [SerializeField]
    private NinjaType type;

    //Called when the level is initialized.
    private void Start()
    {

    }

    //Called every frame.
    private void Update()
    {

    }

    //For Select
    private void OnMouseUp()
    {
        // OnMouseUp needs a collider on this object. Passes true for Male and false for Female,
        // and requires an FtueController in the scene.
        FindObjectOfType<FtueController>().SelectNinja(type == NinjaType.Male);
    }
}
