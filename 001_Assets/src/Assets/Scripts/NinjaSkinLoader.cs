/*
 * Shows the local player's current ninja skin by loading its model from Resources under
 * NinjaSkins/<id>/Model and parenting an instance to this object. Start waits until a
 * MainMenuController exists and then loads the skin once. ReloadSkin can be called again later to
 * swap the model. Static helpers load a skin's avatar sprite or model prefab by id, logging an
 * error and returning null when nothing is found.
 */
using System.Collections;
using System.Linq;
using NGCore.Data;
using UnityEngine;

public class NinjaSkinLoader : MonoBehaviour {
	const string NinjaSkinResourcePath = "NinjaSkins/";
	const string ModelPath = "Model";
	const string AvatarPath = "Avatar";
	
	GameObject skinInstance;

	MainMenuController mainMenuController;

	IEnumerator Start() {
		// Find the main menu controller and wait (if not found initially) in case other scripts run before
		while (mainMenuController == null) {
			mainMenuController = FindObjectOfType<MainMenuController>();
			// Checks again each frame until the controller appears.
			yield return null;
		}
		
		ReloadSkin();
	}

	static string GetFullModelPath(string skinId) {
		// Joins the folder, skin id and file name, for example "NinjaSkins/", "abc" and "Model"
		// give a path to abc's Model under NinjaSkins.
		return System.IO.Path.Combine(NinjaSkinResourcePath, skinId, ModelPath);
	}
	
	static string GetFullAvatarPath(string skinId) {
		return System.IO.Path.Combine(NinjaSkinResourcePath, skinId, AvatarPath);
	}
	
	public void ReloadSkin() {
		InventoryItem<NinjaSkin> current = DataStore.LocalPlayerData.Inventory.CurrentSkin;
		
		if (current == null) {
			Debug.LogError("CurrentSkin is null");
			return;
		}
		
		string currentSkinId = current.CatalogData.ItemId;
		var skinResource = Resources.Load<GameObject>(GetFullModelPath(currentSkinId));
		
		if (skinResource == null) {
			Debug.LogError("No ninja skin found for skin id " + currentSkinId);
			return;
		}

		// The old instance is destroyed only after the new prefab has loaded, so a missing
		// resource leaves the current skin in place.
		if (skinInstance != null) {
			Destroy(skinInstance);
		}

		skinInstance = Instantiate(skinResource, transform);
		skinInstance.GetComponentInChildren<Animator>().CrossFade("Idle", 0.01f);

		// Both sockets are looked up by name and deactivated on the new instance.
		GeneralFunctions.SearchHierarchy(skinInstance.transform, "ClubSocket").gameObject.SetActive(false);
		GeneralFunctions.SearchHierarchy(skinInstance.transform, "WeaponSocket").gameObject.SetActive(false);

		// Uses the controller found in Start, so this path depends on Start having run first. The
		// profile avatar is refreshed only on the home screen.
		if (mainMenuController.Screen == MainMenuController.MenuScreen.home) {
			ProfileImageController controller = FindObjectOfType<ProfileImageController>();
			
			if (controller != null) {
				controller.UpdateAvatar();
			}
		}
	}

	public static Sprite GetAvatar(string skinName) {
		var sprite = Resources.Load<Sprite>(GetFullAvatarPath(skinName));

		if (sprite == null) {
			Debug.LogError("No skin avatar found with name " + skinName);
			return null;
		}

		return sprite;
	}

	public static GameObject LoadSkinResource(string skinName) {
		// A skin must exist in the catalog before its model is loaded.
		if (DataStore.SkinCatalog.GetItems().FirstOrDefault(skin => skin.ItemId == skinName) == null) {
			Debug.LogError("No skin found with name " + skinName);
			return null;
		}
		
		var skinResource = Resources.Load<GameObject>(GetFullModelPath(skinName));

		if (skinResource == null) {
			Debug.LogError("No ninja skin found for skin id " + skinName);
			return null;
		}

		return skinResource;
	}
}
