/*
 * Builds flat static cubes that copy the footprint of each active box collider that is solid or
 * tagged NavBake, moving the level's X/Y plane onto X/Z. Build removes the previous run's cubes,
 * sizes the Wrap child to the ED_ZoneBuilder zone, hides Wrap while the colliders are gathered,
 * and parents one cube per match under this object.
 */
using UnityEngine;

public class ED_NavBakeBuilder : MonoBehaviour {
	
	private void Clear(){
		int count = transform.childCount;
		// This loop walks backwards because DestroyImmediate removes each child at once.
		// CreatePrimitive names every cube "Cube", which is the name matched here.
		for (int i= count - 1; i >= 0; i--){
			Transform t = transform.GetChild(i);
			if (t.name == "Cube"){
				DestroyImmediate(t.gameObject);
			}
		}
	}
	
	public void Build(){
		// Clearing first keeps the old cubes' own box colliders from being gathered and copied
		// again.
		Clear();
		
		
		Transform wrap = transform.FindChild("Wrap");
		ED_ZoneBuilder zoneBuilder = (ED_ZoneBuilder)FindObjectOfType(typeof(ED_ZoneBuilder));
		wrap.transform.localScale = new Vector3(zoneBuilder.Width, 1, zoneBuilder.Height);

		// For example, a zone at x 0 with Width 10 gives x = 0 + 5 - 0.5 = 4.5.
		float x = zoneBuilder.transform.position.x + zoneBuilder.Width / 2f - 0.5f;
		
		wrap.transform.position = new Vector3(x, 0, zoneBuilder.transform.position.y);
		
		// Turn the wrap off so it doesn't collide with the other inside
		wrap.gameObject.SetActive(false);
		
		BoxCollider[] colliders = (BoxCollider[])FindObjectsOfType(typeof(BoxCollider));
		
		foreach(BoxCollider bc in colliders){
			if (!bc.isTrigger || bc.tag == "NavBake"){
				Transform cubeT = GameObject.CreatePrimitive(PrimitiveType.Cube).transform;
				cubeT.gameObject.isStatic = true;
				cubeT.parent = transform;
				Vector3 pos = BoxColliderWorldPosition(bc);
				Vector3 scale = BoxColliderWorldScale(bc);
				cubeT.position = new Vector3(pos.x, 0, pos.y);		
				cubeT.localScale = new Vector3(scale.x, 1, scale.y);
			}
		}
		
		// Turn the wrap on again 
		wrap.gameObject.SetActive(true);

	}
	
	Vector3 BoxColliderWorldScale (BoxCollider bc){
		return Vector3.Scale(bc.transform.lossyScale, bc.size); 		
	}
	
	Vector3 BoxColliderWorldPosition (BoxCollider bc){
		return bc.transform.position + Vector3.Scale(bc.transform.lossyScale, bc.center); 	
	}
}
