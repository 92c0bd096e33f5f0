/*
 * Debug GUI that survives scene loads. It shows one button per entry in all that destroys that
 * entry. A CLEANUP button destroys a fixed set of objects found by name, plus every entry. Each
 * destroy is followed by unloading unused assets.
 */
using UnityEngine;


public class TEST_Memory : MonoBehaviour {
	public GameObject[] all;

	private void Awake() {
		DontDestroyOnLoad(gameObject);
	}

	void OnGUI() {
		for (int i = 0; i < all.Length; i++) {
			// Entries set to null after destruction lose their button on the next OnGUI pass.
			if (all[i] != null) {
				if (GUILayout.Button("DESTROY: " + all[i].name)) {
					Destroy(all[i].gameObject);
					all[i] = null;
					Resources.UnloadUnusedAssets();
				}
			}
		}

		if (GUILayout.Button("CLEANUP")) {
			Destroy(GameObject.Find("WaitManager"));
			Destroy(GameObject.Find("CH_SpawnManager_D1_5(Clone)"));
			Destroy(GameObject.Find("Mouse Gestures"));
			Destroy(GameObject.Find("_ManageResources"));
			Destroy(GameObject.Find("_Localization"));
			Destroy(GameObject.Find("DataController"));
			Destroy(GameObject.Find("CH_UIIngredientManager"));
			Destroy(GameObject.Find("CH_Dish"));
			Destroy(GameObject.Find("CH_InputManager"));
			Destroy(GameObject.Find("CH_Recipe"));

			for (int i = 0; i < all.Length; i++) {
				Destroy(all[i]);
				all[i] = null;
			}

			Resources.UnloadUnusedAssets();
		}
	}
}
