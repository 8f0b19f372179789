/*
 * Only holds a serialized reference to a club impact effect object.
 */
using UnityEngine;

public class ClubEffectController : MonoBehaviour
{
    public GameObject clubImpactEffect;
}
