/*
 * Switches a hazard gate on and off on a repeating timetable, and starts BE_Twiggy's shock when
 * the body enters while the gate is live. After StartDelay an update handler runs, and each time
 * an IntervalSequence entry elapses it flips the trigger, the particle objects and the audio,
 * cycling through the list. If the gate switches off after having caught the body, the shock is
 * stopped.
 */
using UnityEngine;

[AddComponentMenu("Custom/BE/ShockGate")]
public class BE_ShockGate: MonoBehaviour {
	
	// Variables

	public Transform TS;
	public Transform CS;
	public Transform[] Particles;
	
	public float StartDelay;
	public float[] IntervalSequence;
	
	public static float LifeDrain = 50.0f;
	public static float EjectSpeed = 10.0f;

	[HideInInspector]
	public static float DirectionSign;
	/// <summary>
	/// This field is static, so only the first gate to run Awake adds the texture animator. It
	/// animates the shared material of that gate's first particle as 2 rows by 6 columns at 50 fps.
	/// </summary>
	private static AnimateTiledTexture m_AnimatedTiledTexture;
	
	/// <summary>
	/// Gates start live, and the first elapsed interval switches them off. With IntervalSequence
	/// {1, 2} the gate goes off at 1 s, back on at 3 s, off again at 4 s, and so on.
	/// </summary>
	private bool m_Active = true;
	private Collider m_Trigger;
	private int m_IntervalIndex;
	private float m_IntervalTime;
	private UpdateHandler m_UpdateHandler;
	private bool m_Caught;
	private AudioSource m_AS;
	
	// Lifecycle
	
	void Awake() {
		m_UpdateHandler = new UpdateHandler();
		m_AS = TS.GetComponentInChildren<AudioSource>();

		if(m_AnimatedTiledTexture == null) {
			m_AnimatedTiledTexture = gameObject.AddComponent<AnimateTiledTexture>();
			m_AnimatedTiledTexture.Rows = 2;
			m_AnimatedTiledTexture.Columns = 6;
			m_AnimatedTiledTexture.FramesPerSecond = 50.0f;
			m_AnimatedTiledTexture.Mat = Particles[0].renderer.sharedMaterial;
			m_AnimatedTiledTexture.PlayOnAwake = true;
		}
	}
	
	void Start() {
		TriggerUpwards trigger = CS.GetComponentInChildren<TriggerUpwards>();
		trigger.OnTriggerEnterEvent += OnChildTriggerEnter;
		m_Trigger = trigger.collider;
				
		WaitManager.Instance.WaitAndCall(StartDelay, () => {
			m_UpdateHandler.SetHandler(0,
			                           () => {
				m_IntervalTime += Time.deltaTime;
	
				if(m_IntervalTime > IntervalSequence[m_IntervalIndex]) {
					m_IntervalTime -= IntervalSequence[m_IntervalIndex];
					m_IntervalIndex++;
					m_IntervalIndex = m_IntervalIndex >= IntervalSequence.Length ? 0 : m_IntervalIndex;

					m_Active = !m_Active;
					m_Trigger.enabled = m_Active;
					
					foreach(Transform child in Particles) {
						child.gameObject.SetActive(m_Active);
					}
					
					if(m_Active) {
						m_AS.Play();
					} else {
						m_AS.Stop();
					}

					if(!m_Active && m_Caught) {
						BE_Twiggy.Instance.StopShockGate();
					}
				}
			}
			);
		}, false);
	}

	void Update() {
		m_UpdateHandler.Update();
	}

	// Helper functions
	
	private void OnChildTriggerEnter(object sender, Collider collider) {
		if(collider.tag == "Body" && BE_Twiggy.Instance.CurrentState != BE_Twiggy.TwiggyState.Dead) {
			// Only a collider tagged "Body" counts, and only while Twiggy is not dead.
			m_Caught = true;
			BE_Twiggy.Instance.StartShockGate();
		}
	}
}
