/*
 * A hanging tire that swings on a hinge and is cut loose when a non-kinematic rigidbody enters its
 * trigger. Start gives it a sideways push, and Update keeps TS in step through BE_TreeSpace. The
 * cut handler detaches the tire, plays the rope particles and a sound, and deactivates the whole
 * object four seconds later.
 */
using UnityEngine;

[AddComponentMenu("Custom/BE/TireSwing")]
public class BE_TireSwing: MonoBehaviour {
	
	// Variables

	public Transform TS;
	public Transform CS;

	public ParticleSystem CutTheRope;
	public Renderer HideMesh;
	public Renderer VisibleMesh;

	public float InitialImpulse = 3.0f;

	private HingeJoint m_Hinge;
	private Collider m_Trigger;
	
	private BE_TreeSpace m_TreeSpace;
	
	// Lifecycle
	
	void Awake() {
		m_Hinge = GetComponentInChildren<HingeJoint>();
		TriggerUpwards trigger = CS.GetComponentInChildren<TriggerUpwards>();
		trigger.OnTriggerEnterEvent += OnChildTriggerEnter;
		m_Trigger = trigger.collider;
		
		m_TreeSpace = TS.GetComponent<BE_TreeSpace>();
	}
	
	void Start() {
		// The impulse is applied at CS.position + (5, 5, 0) instead of the centre, so it adds a
		// torque as well as the push.
		CS.rigidbody.AddForceAtPosition(new Vector3(InitialImpulse, 0.0f, 0.0f), CS.position - new Vector3(-5.0f, -5.0f, 0.0f), ForceMode.Impulse);
	}
	
	void Update() {
		m_TreeSpace.UpdatePosition();
	}
	
	// Helper functions

	private void OnChildTriggerEnter(object sender, Collider collider) {
		Rigidbody rigidbody = collider.attachedRigidbody;
		if(rigidbody != null && !rigidbody.isKinematic) {
			BE_SessionDataLevel.NumTireCuts++;
			DataController.Instance.GameData.BrokenEngineController.CheckRealtimeAchievement(Norlera.Controller.AchievementId.BE_Tired);

			// Layers drop to 0 for CS and its direct children only, and deeper children keep
			// theirs. The trigger is disabled so the tire cannot be cut a second time.
			CS.gameObject.layer = 0;
			for(int i = 0; i < CS.transform.childCount; i++) {
				CS.transform.GetChild(i).gameObject.layer = 0;
			}
			m_Trigger.enabled = false;

			// Removing the hinge releases the tire from its anchor.
			Destroy(m_Hinge);
			
			CutTheRope.transform.parent = transform;
			CutTheRope.Play();
			
			HideMesh.gameObject.SetActive(false);

			BE_AudioManager.Instance.PlayOneShot(BE_Audio_OneShot.SpiderwebBreak);
			
			WaitManager.Instance.WaitAndCall(4.0f, () => {
				gameObject.SetActive(false);
			}, false);
		}
	}
}
