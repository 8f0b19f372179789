using UnityEngine;

/// <summary>
/// Allows controlling club animation on Animation Events
/// </summary>
public class GolfClubController : MonoBehaviour
{
	public GameObject clubTrail;

	/// <summary>
	/// Called by animation events, so the method names must match the events.
	/// </summary>
	public void ShowClubTrail()
	{
		clubTrail.SetActive(true);
	}

	public void HideClubTrail()
	{
		clubTrail.SetActive(false);
	}
}
