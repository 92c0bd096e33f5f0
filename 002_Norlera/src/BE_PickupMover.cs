/*
 * Drifts a pickup sideways around the wrapping world while bobbing it up and down, then passes the
 * new position to the BE_TreeSpace on TS. The mover disables itself when the pickup raises
 * MoveTowardsStartedEvent, so Update no longer moves it after that.
 */
using UnityEngine;

[AddComponentMenu("Custom/BE/PickupMover")]
[RequireComponent(typeof(BE_Pickup))]
public class BE_PickupMover: MonoBehaviour {
	
	// Variables
	
	private BE_Pickup m_Pickup;
	private BE_TreeSpace m_TreeSpace;
	private Vector3 m_StartPos;
	
	public float HorizontalSpeed = 1.0f;
	public float Frequency = 1.0f;
	public float Amplitude = 1.0f;
	
	// Lifecycle
	
	void Awake() {
		m_Pickup = GetComponent<BE_Pickup>();
		m_TreeSpace = m_Pickup.TS.GetComponent<BE_TreeSpace>();
		
		// Remove _index
		string name = gameObject.name;
		// The name must contain an underscore, because everything from the last one onwards is cut
		// off; for example "Gear_12" becomes "Gear".
		gameObject.name = name.Substring(0, name.LastIndexOf('_'));
		
		m_Pickup.MoveTowardsStartedEvent += () => {
			enabled = false;
		};
	}
	
	void Start() {
		// The start position is captured once. Its y is the centre of the bob, and its x shifts
		// the sine phase so pickups at different places bob out of step.
		m_StartPos = m_Pickup.CS.position;
	}
	
	void Update() {
		// x
		Vector3 csPos = m_Pickup.CS.transform.position;
		// The x position advances by HorizontalSpeed per second and is passed through
		// MathHelper.WrapFloat with the world circumference.
		float x = MathHelper.WrapFloat(csPos.x + Time.deltaTime * HorizontalSpeed, BE_World.Instance.Circumference, true);
		
		// y
		float y = m_StartPos.y + Mathf.Sin((m_StartPos.x + Time.time) * Frequency) * Amplitude;

		// z stays same
		m_Pickup.CS.transform.position = new Vector3(x, y, csPos.z);
		
		m_TreeSpace.UpdatePosition();
	}
}
