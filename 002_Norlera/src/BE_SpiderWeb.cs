/*
 * A web that catches the body, wobbles its bone while being shaken, and can be destroyed with
 * counters, achievement check, sound and particle feedback. Trigger children pass the web to
 * BE_Twiggy.StartSpiderweb, while UpdateAnimation, GetCSCenter and Destroy are public for other
 * code to call.
 */
using UnityEngine;

[AddComponentMenu("Custom/BE/SpiderWeb")]
public class BE_SpiderWeb: MonoBehaviour {
	
	// Variables

	public Transform TS;
	public Transform CS;
	public Transform Bone;
	private Transform m_PosHelper;
		
	public float MaxBoneZ = 1.0f;
	
	// Lifecycle
	
	void Awake() {
		m_PosHelper = (new GameObject("PositionHelper")).transform;
		m_PosHelper.parent = transform;
	}

	void Start() {
		foreach(TriggerUpwards child in transform.GetComponentsInChildren<TriggerUpwards>()) {
			child.OnTriggerEnterEvent += OnChildTriggerEnter;
		}
	}
	
	// Helper functions

	private void OnChildTriggerEnter(object sender, Collider collider) {
		if(collider.tag == "Body" && BE_Twiggy.Instance.CurrentState != BE_Twiggy.TwiggyState.Dead) {
			BE_Twiggy.Instance.StartSpiderweb(this);
		}
	}
	
	public void UpdateAnimation(float shakeFactor) {
		// Height of oscillation changes depending on shake factor
		float frequency = 12.0f;
		// The amplitude grows linearly with shakeFactor: 0.1 at rest, and 0.6 with shakeFactor 0.5
		// and MaxBoneZ 1. The bone oscillates about z 0 at 12 rad/s.
		float heightOscillation = 0.1f + shakeFactor * MaxBoneZ;
		float z = Mathf.Sin(Time.time * frequency) * heightOscillation;
		
		// Set bone
		Bone.localPosition = new Vector3(Bone.localPosition.x, Bone.localPosition.y, z);
	}
	
	public void Destroy() {
		BE_SessionDataLevel.NumSpiderwebsDestroyed++;
		DataController.Instance.GameData.BrokenEngineController.CheckRealtimeAchievement(Norlera.Controller.AchievementId.BE_Arachnaphobia);

		BE_AudioManager.Instance.PlayOneShot(BE_Audio_OneShot.SpiderwebBreak);
		BE_PoolManager.Instance.SpawnOneShotParticle(BE_OneShotParticle.SpiderwebBurst, Bone.position);
		// The one-argument call resolves to UnityEngine.Object.Destroy, not to this parameterless
		// method.
		Destroy(gameObject);
	}
	
	public Vector3 GetCSCenter() {
		// The helper child receives the bone's converted position. Only its x and y are returned,
		// with z set to 0.
		BE_CollisionSpace.TSToCSPosition(Bone, m_PosHelper);
		return new Vector3(m_PosHelper.position.x, m_PosHelper.position.y, 0.0f);
	}
}
