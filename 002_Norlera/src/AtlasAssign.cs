/*
 * On Awake, points each reference atlas at its replacement. On destroy, it clears every link and
 * then asks Unity to unload assets that are no longer referenced.
 */
using UnityEngine;

[System.Serializable]
public class AtlasData {
	public UIAtlas reference;
	public UIAtlas replacement;

	public AtlasData() {}
}

public class AtlasAssign : MonoBehaviour {
	public AtlasData[] atlasses;

	void Awake () {
		foreach (AtlasData ad in atlasses) {
			ad.reference.replacement = ad.replacement;
		}
	}

	void OnDestroy() {
		foreach (AtlasData ad in atlasses) {
			ad.reference.replacement = null;
		}

		Resources.UnloadUnusedAssets();
	}
}
