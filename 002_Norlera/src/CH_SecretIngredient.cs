/*
 * Pooled secret ingredient that scores and grows each time it bounces on a trampoline. Awake wires
 * the kill and collision events, builds a shadow and derives a per-hit scale step. OnEnable resets
 * the hit count, scale and looks for reuse. The final hit in ScoreArray turns off the colliders,
 * grows the ingredient by ten steps while it fades and spins, and then returns it to the pool.
 */
using UnityEngine;

[RequireComponent(typeof(CH_PooledRigidbody))]
public class CH_SecretIngredient : MonoBehaviour
{
	/// <summary>
	/// EndScale only sets the step size: normal hits grow the ingredient from StartScale one step
	/// at a time, and the final burst then adds ten steps.
	/// </summary>
	public float StartScale = 0.1f;
	public float EndScale = 0.5f;
	public int[] ScoreArray;
	private int m_ScoreIndex;
	
	private UISprite m_SprtIcon;
	private Transform m_ColTransform;
	
	private CH_Shadow m_Shadow;
	
	private PoolComponent m_PoolComponent;
	private CH_PooledRigidbody m_PooledRigidbody;
	
	private float m_ScaleStep;
	private Quaternion m_IconRotation;
	
	void Awake()
	{
		m_SprtIcon = base.transform.Find("Grp").Find("SprtIcon").GetComponent<UISprite>();
		m_IconRotation = m_SprtIcon.transform.localRotation;
		m_ColTransform = base.GetComponentInChildren<Collider>().transform;
		
		m_PoolComponent = GetComponent<PoolComponent>();
		
		m_PooledRigidbody = GetComponent<CH_PooledRigidbody>();
		m_PooledRigidbody.RBType = CH_PooledRigidbody.Type.SecretIngredient;
		m_PooledRigidbody.OnKillTriggerEnterEvent += OnKillTriggerEnter;
		m_PooledRigidbody.OnCollisionEnterEvent += HandleCollisionStandard;
		
		GameObject shadowObj = new GameObject();
		shadowObj.name = name + "_SHADOW";
		shadowObj.transform.parent = CH_PoolManager.Instance.Layer02;
		m_Shadow = shadowObj.AddComponent<CH_Shadow>();
		m_Shadow.SetSprite(m_SprtIcon.transform.parent, m_SprtIcon.transform.parent.parent);
		m_Shadow.enabled = false;
		
		m_PooledRigidbody.UpdateColliders();
		
		// For example, StartScale 0.1, EndScale 0.5 and four scores give a step of 0.1. Hits one
		// to three grow the ingredient to 0.2, 0.3 and 0.4, and the fourth bursts it toward 1.4.
		// ScoreArray must not be empty, because a zero length gives an infinite step and the first
		// hit would index past the end.
		m_ScaleStep = (EndScale - StartScale) / ScoreArray.Length;	
	}
	
	/// <summary>
	/// Resets the state a previous use changed: score index, scale, both alphas and the icon
	/// rotation altered by the final spin.
	/// </summary>
	void OnEnable()
	{
		m_ScoreIndex = 0;
		m_Shadow.enabled = true;
		SetScale(StartScale);
		m_Shadow.SprtShadow.alpha = 1f;
		m_SprtIcon.alpha = 1f;
		m_SprtIcon.transform.localRotation = m_IconRotation;
	}
	
	void OnDisable()
	{
		m_Shadow.enabled = false;
	}
	
	void Start()
	{
	}
	
	/// <summary>
	/// Any kill trigger returns the ingredient to the pool, and one tagged CH_Fan also plays the
	/// fan sound.
	/// </summary>
	private void OnKillTriggerEnter(GameObject go)
	{
		if (go.tag == "CH_Fan")
		{
			CH_AudioManager.Instance.FanHit.AS.Play();
		}
		m_PoolComponent.Ditch();
	}
	
	private void HandleCollisionStandard(Collision collision)
	{
		// CH_Trampoline is looked up two levels above the hit collider, so anything this object
		// can touch needs a grandparent transform. Hits without a trampoline there score nothing.
		CH_Trampoline trampoline = collision.collider.transform.parent.parent.GetComponent<CH_Trampoline>();
		if (trampoline)
		{
			CH_Controller.Instance.AddScore(ScoreArray[m_ScoreIndex], transform.localPosition);
			CH_AudioManager.Instance.PowerupTapped.AS.Play();
			
			// m_ScoreIndex counts hits and picks the score for the next one.
			m_ScoreIndex++;
			if (m_ScoreIndex >= ScoreArray.Length)
			{
				// The colliders go off before the burst so the fading ingredient cannot score
				// again.
				m_PooledRigidbody.SetCollidersEnabled(false);
				iTween.ValueTo(gameObject, iTween.Hash(
					"from", m_ColTransform.localScale.x,
					"to", m_ColTransform.localScale.x + m_ScaleStep * 10,
					"time", 0.5f,
					"onupdate", "SetScale",
					"easetype", iTween.EaseType.easeOutCubic
				));
				iTween.ValueTo(gameObject, iTween.Hash(
					"from", 1f,
					"to", 0f,
					"time", 0.5f,
					"onupdate", "SetAlphaAndRotate",
					"easetype", iTween.EaseType.easeOutCubic,
					"oncomplete", "OnEndAnimComplete"
				));
			}
			else
			{
				// Tweens start from the collider's current scale, so a hit that lands mid-tween
				// grows from wherever the previous tween had reached.
				iTween.ValueTo(gameObject, iTween.Hash(
					"from", m_ColTransform.localScale.x,
					"to", m_ColTransform.localScale.x + m_ScaleStep,
					"time", 0.5f,
					"onupdate", "SetScale",
					"easetype", iTween.EaseType.easeOutBack
				));
			}
		}
	}
	
	private void OnEndAnimComplete()
	{
		m_PoolComponent.Ditch();
	}
	
	/// <summary>
	/// One scale is applied to the shadow's first child, the icon's parent and the collider, so
	/// art, shadow and hit area stay the same size.
	/// </summary>
	private void SetScale(float scale)
	{
		Vector3 scaleVec = Vector3.one * scale;
		m_Shadow.transform.GetChild(0).localScale = scaleVec;
		m_SprtIcon.transform.parent.localScale = scaleVec;
		m_ColTransform.localScale = scaleVec;
	}
	
	/// <summary>
	/// Rotates 720 degrees per second of frame time, which makes about one full turn over the 0.5 s
	/// fade.
	/// </summary>
	private void SetAlphaAndRotate(float val)
	{
		m_Shadow.SprtShadow.alpha = val;
		m_SprtIcon.alpha = val;
		m_SprtIcon.transform.Rotate(0, 0, Time.deltaTime * 720);
	}
}
