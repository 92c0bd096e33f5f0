using UnityEngine;

/// <summary>
/// This script is used to make objects that have a BE_FixedDistance
/// keep distance with their parent object. The distances are calculated considering
/// BE_World.HeroDistance values and the polar-cartesian conversion math.  
/// </summary>
[AddComponentMenu("Custom/BE/TreeLogic/Target")]
public class BE_Target : MonoBehaviour
{
	public Transform TS;
	
	void Awake()
	{
		if (TS == null)
		{
			TS = transform;
		}
		
		// Sets the radius before BE_FixedDistance snaps, so the snap uses the hero ring.
		BE_FixedDistance fixDisScript = TS.gameObject.GetComponent<BE_FixedDistance>();
		if (fixDisScript != null)
		{
			fixDisScript.Distance = BE_World.Instance.HeroDistance;
		}
		
		if (Application.isPlaying)
			Destroy(this);
	}

	public void AlignWithParent()
	{
		GetComponent<BE_FixedDistance>().Distance = BE_World.Instance.HeroDistance;
		// Starts from the parent position, so the snap keeps the parent's direction on the ring.
		TS.position = TS.parent.position;
		GetComponent<BE_FixedDistance>().SnapToDistance();

		
	}
}
