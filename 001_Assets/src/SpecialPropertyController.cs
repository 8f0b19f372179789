using UnityEngine;
using UnityEngine.UI;

// Special property numbers of a club (GolfClub.SpecialProperty), as EquipmentDefs.EquipmentProperties lists them.
public static class SpecialProperty
{
    public const int None = (int)EquipmentDefs.EquipmentProperties.None;
}

// One special property row of the club compare and club info popups (Resources "UI/Prefabs/SpecialProperty").
public class SpecialPropertyController : MonoBehaviour
{
    [Header("References")]
    public Text propertyName;
    public Text propertyValue;

    public void SetSpecialProperty(int property, float value)
    {
        switch ((EquipmentDefs.EquipmentProperties)property)
        {
            case EquipmentDefs.EquipmentProperties.HP_Bonus:
                propertyName.text = "Health Bonus";
                break;
            case EquipmentDefs.EquipmentProperties.BallDamping:
                propertyName.text = "Ball Damping";
                break;
            case EquipmentDefs.EquipmentProperties.SandFocus:
                propertyName.text = "Sand Focus";
                break;
            default:
                propertyName.text = "";
                break;
        }

        propertyValue.text = "+" + value;
    }

    // An empty row, so that both sides of a compare line up
    public void SetBlank()
    {
        propertyName.text = "";
        propertyValue.text = "";
    }
}
