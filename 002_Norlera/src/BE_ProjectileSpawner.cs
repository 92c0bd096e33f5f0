/*
 * Fires pooled projectiles on a repeating timetable and plays an opening animation shortly before
 * each shot. After StartDelay, a two-state loop in update slot 0 alternates between waiting for
 * the animation cue and waiting for the shot. Both states add to the same time accumulator and
 * step through IntervalSequence in a cycle.
 */
using UnityEngine;

[AddComponentMenu("Custom/BE/ProjectileSpawner")]
public class BE_ProjectileSpawner : MonoBehaviour {
	
	// Variables

	public Transform TS;
	public Transform CS;

	public float Angle = 45.0f;
	public float Force = 100.0f;
	public float SpawnHeight = 0.5f;
	public float StartDelay;
	public float[] IntervalSequence;
	public float AnimationDelay;
	public bool ResetAnimation = true;

	public AudioSource ASOpen;
	public AudioSource ASClose;
	
	private UpdateHandler m_UpdateHandler;
	private int m_IntervalIndex;
	private float m_IntervalTime;
	
	private Vector3 m_ImpulseVector;
	
	private Animation m_Animation;
	private Collider m_Collider;
	
	// Lifecycle
		
	void Awake() {
		m_UpdateHandler = new UpdateHandler();
		
		m_Collider = CS.GetComponentInChildren<Collider>();
	}
	
	void Start() {
		// Angle is measured from +x in the x-y plane. Angle 45 and Force 100 give about (70.7,
		// 70.7, 0).
		m_ImpulseVector = new Vector3(Mathf.Cos(Angle * Mathf.Deg2Rad) * Force, Mathf.Sin(Angle * Mathf.Deg2Rad) * Force, 0.0f);
		
		m_Animation = TS.GetComponentInChildren<Animation>();
		m_Animation.wrapMode = WrapMode.Once;
		m_Animation.Stop();
		
		WaitManager.Instance.WaitAndCall(StartDelay, () => {
			m_UpdateHandler.SetHandler(0, UpdateWait1);
		}, false);
	}
	
	void Update() {
		m_UpdateHandler.Update();
	}
	
	private void UpdateWait1() {
		m_IntervalTime += Time.deltaTime;
		// The cue fires AnimationDelay before the interval ends; for example, interval 2 with
		// delay 0.5 starts the animation at 1.5 s. With ResetAnimation the clip restarts each time
		// and no sound plays. Otherwise the clip starts only if "Take 001" is idle, with the open
		// sound now and the close sound 1.3 s later.
		if(m_IntervalTime > IntervalSequence[m_IntervalIndex] - AnimationDelay) {
			if(ResetAnimation) {
				m_Animation.Stop();
				m_Animation.Play();
			} else if (!m_Animation.IsPlaying("Take 001")) {
				m_Animation.Play();
	
				ASOpen.Play();
				WaitManager.Instance.WaitAndCall(1.3f, () =>{
					ASClose.Play();
				}, false);
			}
			m_UpdateHandler.SetHandler(0, UpdateWait2);
		}
	}

	private void UpdateWait2() {
		m_IntervalTime += Time.deltaTime;
		if(m_IntervalTime > IntervalSequence[m_IntervalIndex]) {
			// Subtracting the interval instead of zeroing it keeps the overshoot, so the timetable
			// does not drift, and the index wraps to 0 after the last entry. The shot starts
			// SpawnHeight above CS and ignores the spawner's own collider.
			m_IntervalTime -= IntervalSequence[m_IntervalIndex];
			m_IntervalIndex++;
			m_IntervalIndex = m_IntervalIndex >= IntervalSequence.Length ? 0 : m_IntervalIndex;
			BE_PoolManager.Instance.SpawnProjectile(CS.position + Vector3.up * SpawnHeight, m_ImpulseVector, m_Collider);
			
			m_UpdateHandler.SetHandler(0, UpdateWait1);
		}
	}
}
