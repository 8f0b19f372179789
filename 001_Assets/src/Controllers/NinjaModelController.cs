/*
 * Swaps what the ninja holds between a golf club, a weapon and nothing, and cross-fades the
 * Animator to a matching state each time. SetClub and SetWeapon each cross-fade the animator and
 * re-enable their socket. They then destroy the previously spawned models and instantiate a prefab
 * loaded from Resources as a child of that socket. SetIdle hides both sockets without destroying
 * what they hold, then returns to Idle. Prefabs are looked up by item id, so Resources is queried
 * on every call.
 */
using UnityEngine;
using NGCore.Data;

public class NinjaModelController : MonoBehaviour
{
    [Header("References")]
    public Transform clubSocket;
    public Transform weaponSocket;
    public Animator anim;

    private GameObject currentClubModel;
    private GameObject currentWeaponModel;

    private void Start()
    {
    }
    
    public void SetClub(GolfClub clubInfo)
    {
        anim.CrossFade("Waggle", 0.01f);
        clubSocket.gameObject.SetActive(true);
        if (currentClubModel)
        {
            Destroy(currentClubModel);
        }
        if (currentWeaponModel)
        {
            Destroy(currentWeaponModel);
        }

        if (clubSocket)
        {
            // Club prefabs are named by item id under ClubModels. If none exists, a per-type
            // default is tried, then DefaultClub when the type has no case or its default is
            // missing.
            GameObject clubModel = Resources.Load<GameObject>("ClubModels/" + clubInfo.ItemId);
            if (!clubModel)
            {
                switch (clubInfo.ClubType)
                {
                    case ClubType.Driver:
                        clubModel = Resources.Load<GameObject>("ClubModels/DefaultDriver");
                        break;
                    case ClubType.Wood:
                        clubModel = Resources.Load<GameObject>("ClubModels/DefaultWood");
                        break;
                    case ClubType.Iron:
                        clubModel = Resources.Load<GameObject>("ClubModels/DefaultIron");
                        break;
                    case ClubType.NinjaIron:
                        clubModel = Resources.Load<GameObject>("ClubModels/DefaultNinjaIron");
                        break;
                    case ClubType.Wedge:
                        clubModel = Resources.Load<GameObject>("ClubModels/DefaultWedge");
                        break;
                    case ClubType.Putter:
                        clubModel = Resources.Load<GameObject>("ClubModels/DefaultPutter");
                        break;
                }

                if (!clubModel)
                {
                    clubModel = Resources.Load<GameObject>("ClubModels/DefaultClub");
                }
            }

            // With worldPositionStays false, the model takes the socket's local pose instead of
            // keeping its prefab world transform.
            currentClubModel = Instantiate(clubModel, clubSocket, false);
        }
    }
    public void SetWeapon(Weapon weapon)
    {
        anim.CrossFade("Idle", 0.01f);
        weaponSocket.gameObject.SetActive(true);
        if (currentClubModel)
        {
            Destroy(currentClubModel);
        }
        if (currentWeaponModel)
        {
            Destroy(currentWeaponModel);
        }
        if (weaponSocket)
        {
            // Weapons have no fallback: only WeaponModels plus the item id is tried.
            GameObject weaponModel = Resources.Load<GameObject>("WeaponModels/" + weapon.ItemId);
            currentClubModel = Instantiate(weaponModel, weaponSocket, false);
        }
    }

    public void SetIdle()
    {
        // Deactivating the sockets only hides the held models. The next SetClub or SetWeapon
        // destroys them.
        if (clubSocket)
        {
            clubSocket.gameObject.SetActive(false);
        }
        if (weaponSocket)
        {
            weaponSocket.gameObject.SetActive(false);
        }
        anim.CrossFade("Idle", 0.01f);
    }
}
