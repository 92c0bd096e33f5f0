/*
 * Pooled powerup that grants a random bonus when tapped. Awake wires the pooled rigidbody's kill
 * event and the tappable's tap event and builds a shadow. On a tap, a type is drawn from
 * ChanceEntries and run either as a one-shot effect (shake, apply, fade out, return to pool) or as
 * a timed effect (fly to a corner, start, drain the icon fill as a countdown, end, return to pool
 * after 5 s). iTween invokes the handlers here by name, so renaming OnShakeComplete,
 * OnMaskFinished or the others drops those steps.
 */
using UnityEngine;
using System;

/// <summary>
/// Each Chance is the width of one band on the range 0 to 1, and the bands are laid end to end in
/// ChanceEntries order.
/// </summary>
[System.Serializable]
public class CH_PowerupChanceEntry
{
	public CH_PowerupType PUType;
	public float Chance;
}

[RequireComponent(typeof(CH_PooledRigidbody))]
public class CH_Powerup : MonoBehaviour
{
	public CH_PowerupChanceEntry[] ChanceEntries;
	public event System.Action<CH_PooledRigidbody> TappedEvent = (prb) => {};
	
	private CH_Shadow m_Shadow;
	
	private PoolComponent m_PoolComponent;
	private CH_PooledRigidbody m_PooledRigidbody;
	private CH_Tappable m_Tappable;
	
	private UIFilledSprite m_SprtIcon;
	private UISpriteAnimation m_AnimIcon;
	
	/// <summary>
	/// The timed and one-shot flows share these fields, and m_StartEffect also holds the one-shot
	/// action. One flow at a time is kept because tapping is turned off after the first tap.
	/// </summary>
	private float m_EffectDuration;
	private System.Action m_StartEffect;
	private System.Action m_EndEffect;
	
	void Awake()
	{
		m_SprtIcon = base.transform.Find("Grp").Find("SprtIcon").GetComponent<UIFilledSprite>();
		m_AnimIcon = m_SprtIcon.GetComponent<UISpriteAnimation>();
		
		m_PoolComponent = GetComponent<PoolComponent>();
		
		m_PooledRigidbody = GetComponent<CH_PooledRigidbody>();
		m_PooledRigidbody.RBType = CH_PooledRigidbody.Type.Powerup;
		m_PooledRigidbody.OnKillTriggerEnterEvent += OnKillTriggerEnter;
		
		m_Tappable = GetComponent<CH_Tappable>();
		// The tappable may sit on this object or on a child.
		if (!m_Tappable)
		{
			m_Tappable = GetComponentInChildren<CH_Tappable>();
		}
		m_Tappable.enabled = false;
		
		// The shadow lives under the pool manager's Layer02 rather than under this object, so
		// OnEnable and OnDisable toggle it explicitly.
		GameObject shadowObj = new GameObject();
		shadowObj.name = name + "_SHADOW";
		shadowObj.transform.parent = CH_PoolManager.Instance.Layer02;
		m_Shadow = shadowObj.AddComponent<CH_Shadow>();
		m_Shadow.SetSprite(m_SprtIcon.transform, m_SprtIcon.transform.parent);
		m_Shadow.enabled = false;
		
		m_PooledRigidbody.UpdateColliders();
		
		m_Tappable.TapEvent += TapHandler;
	}
	
	/// <summary>
	/// Restores the full alpha and fill that a previous use faded or drained, so a reused instance
	/// starts whole.
	/// </summary>
	void OnEnable()
	{
		m_SprtIcon.enabled = true;
		m_SprtIcon.alpha = 1;
		m_SprtIcon.fillAmount = 1;
		m_Shadow.enabled = true;
		m_Tappable.enabled = true;
		
		m_AnimIcon.enabled = true;
	}
	
	void OnDisable()
	{
		m_SprtIcon.alpha = 1;
		m_SprtIcon.fillAmount = 1;
		m_SprtIcon.enabled = false;
		m_Shadow.enabled = false;
		m_Tappable.enabled = false;
	}
	
	void Start()
	{
	}
	
	/// <summary>
	/// Every kill trigger except one named CutTrigger sends the powerup back to the pool.
	/// </summary>
	private void OnKillTriggerEnter(GameObject go)
	{
		if (go.name != "CutTrigger")
		{
			m_PoolComponent.Ditch();
		}
	}
	
	/// <summary>
	/// TappedEvent fires first, then tapping is turned off so a second tap cannot start another
	/// powerup. Manual mode stops physics so the iTween motion controls the position, and the icon
	/// switches to the sprite named after the drawn type.
	/// </summary>
	private void TapHandler()
	{
		TappedEvent(m_PooledRigidbody);
		m_Tappable.enabled = false;
		
		CH_AudioManager.Instance.PowerupTapped.AS.Play();
		CH_PowerupType puType = GetRandomPowerup();
		
		m_AnimIcon.enabled = false;
		m_PooledRigidbody.SetManualMode(true);
		m_SprtIcon.spriteName = "CH_BONUS_" + puType.ToString();
		
		CH_SessionDataLevel.BonusUsed++;
		DataController.Instance.GameData.ChefController.CheckRealtimeAchievement(Norlera.Controller.AchievementId.CH_Bonus);
		ExecutePowerup(puType);
	}
	
	/// <summary>
	/// Walks the entries, adds each Chance to a running total and returns the first entry whose
	/// total passes the roll. For chances 0.2 and 0.5, a roll of 0.6 fails 0.2, passes 0.7 and
	/// gives the second type. A roll at or above the sum of all chances, or an empty array, falls
	/// through to GoldLine5.
	/// </summary>
	private CH_PowerupType GetRandomPowerup()
	{
		float chance = UnityEngine.Random.Range(0f, 1f);
		float min = 0f;
		foreach (CH_PowerupChanceEntry entry in ChanceEntries)
		{
			min += entry.Chance;
			if (chance < min)
			{
				return entry.PUType;
			}
		}
		return CH_PowerupType.GoldLine5;
	}
	
	private void ExecutePowerup(CH_PowerupType puType)
	{
		switch(puType)
		{
			case CH_PowerupType.ScorePlus5:
				OneShotPowerupAnimation(
					()=>{ CH_Controller.Instance.AddScore(5, transform.localPosition); }
				);
				break;
			
			case CH_PowerupType.ScorePlus10:
				OneShotPowerupAnimation(
					()=>{ CH_Controller.Instance.AddScore(10, transform.localPosition); }
				);
				break;
			
			case CH_PowerupType.FliesAttack:
				OneShotPowerupAnimation(
					()=>{
						int quantity = 4;
						for(int i = 0; i < quantity; i++)
						{
							CH_Spawner.Instance.SpawnPrbAt(CH_PooledRigidbody.Type.Fly, transform.localPosition, Vector3.zero);
						}
					}
				);
				break;
			
			case CH_PowerupType.TimePlus5:
				OneShotPowerupAnimation(
					()=>{ CH_Controller.Instance.ChangeTime(5, transform.localPosition); }
				);
				break;
			
			case CH_PowerupType.TimePlus10:
				OneShotPowerupAnimation(
					()=>{ CH_Controller.Instance.ChangeTime(10, transform.localPosition); }
				);
				break;
			
			case CH_PowerupType.TurnIngIntoGear:
				OneShotPowerupAnimation(
					()=>{ CH_Spawner.Instance.TurnEverythingInto(CH_PooledRigidbody.Type.Gear); }
				);
				break;
			
			case CH_PowerupType.TurnIngIntoUnique:
				OneShotPowerupAnimation(
					()=>{ CH_Spawner.Instance.TurnEverythingInto(CH_PooledRigidbody.Type.Ingredient); }
				);
				break;
			
			// Slow motion eases the time scale to 0.5 over 0.6 s and back to 1 when the effect
			// ends. Each fade starts from the current time scale.
			case CH_PowerupType.SlowMotion:
				StartTimedPowerup(5f,
					()=>{  FadeTimescale(Time.timeScale, 0.5f, 0.6f); },
					()=>{ FadeTimescale(Time.timeScale, 1f, 0.6f); }
				);
				break;
			
			case CH_PowerupType.GoldLine5:
				StartTimedPowerup(5f, 
					()=>{ CH_Controller.Instance.SetTrampolineGold(true); },
					()=>{ CH_Controller.Instance.SetTrampolineGold(false); }
				);
				break;
			
			case CH_PowerupType.GoldLine10:
				StartTimedPowerup(10f, 
					()=>{ CH_Controller.Instance.SetTrampolineGold(true); },
					()=>{ CH_Controller.Instance.SetTrampolineGold(false); }
				);
				break;
			
			default:
				OneShotPowerupAnimation(
					()=>{ }
				);
				break;
		}
	}
	
	/// <summary>
	/// The fade ignores the time scale, so it keeps a steady real-time pace while changing that
	/// scale. The mask drain in OnArrivedInCorner has no such flag, so during slow motion it runs
	/// at the slowed rate.
	/// </summary>
	private void FadeTimescale(float start, float end, float duration)
	{
		iTween.ValueTo(gameObject, iTween.Hash(
			"from", start,
			"to", end,
			"time", duration,
			"ignoretimescale", true,
			"onupdate", "OnFadeUpdate"
		));
	}
	
	/// <summary>
	/// Music pitch follows the time scale, so at a scale of 0.5 the music plays at half pitch.
	/// </summary>
	private void OnFadeUpdate(float val)
	{
		Time.timeScale = val;
		CH_AudioManager.Instance.Music.AS.pitch = val;
	}
	
	/// <summary>
	/// Moves the icon to local (SceneWidth - 200, SceneHeight - 200) over 0.5 s; in a 1024 by 768
	/// scene that is (824, 568). The effect only starts on arrival.
	/// </summary>
	private void StartTimedPowerup(float duration, System.Action startEffect, System.Action endEffect)
	{
		m_StartEffect = startEffect;
		m_EndEffect = endEffect;
		m_EffectDuration = duration;
		iTween.MoveTo(gameObject, iTween.Hash(
			"x", (CH_ScaleInfo.SceneWidth - 200), 
			"y", (CH_ScaleInfo.SceneHeight - 200),
			"islocal", true,
			"time", 0.5f,
			"oncomplete", "OnArrivedInCorner",
			"easetype", iTween.EaseType.easeOutBack
		));
	}
	
	/// <summary>
	/// The fill drains from its current value, which is 1 after OnEnable, down to 0 across the
	/// effect duration, so the icon works as a countdown.
	/// </summary>
	private void OnArrivedInCorner()
	{
		m_StartEffect();
		iTween.ValueTo(gameObject, iTween.Hash(
			"from", m_SprtIcon.fillAmount,
			"to", 0,
			"time", m_EffectDuration,
			"oncomplete", "OnMaskFinished",
			"onupdate", "OnMaskUpdate"
		));
	}
	
	private void OnMaskUpdate(float val)
	{
		m_SprtIcon.fillAmount = val;
	}
	
	/// <summary>
	/// The end effect runs as soon as the fill is empty. The return to the pool waits a further 5
	/// s.
	/// </summary>
	private void OnMaskFinished()
	{
		m_EndEffect();
		WaitManager.Instance.WaitAndCall(5f, () => { m_PoolComponent.Ditch(); }, false);
	}
	
	/// <summary>
	/// The shake and the fade overlap. The effect runs when the 0.5 s shake completes, and the fade
	/// begins after a 0.5 s delay and lasts 0.5 s, so the powerup returns to the pool about 1 s
	/// after the tap.
	/// </summary>
	private void OneShotPowerupAnimation(System.Action execute)
	{
		m_StartEffect = execute;
		iTween.ShakePosition(gameObject, iTween.Hash(
			"amount", new Vector3(0.05f, 0.05f, 0f),
			"islocal", false,
			"time", 0.5f,
			"oncomplete", "OnShakeComplete",
			"easetype", iTween.EaseType.easeInCubic
		));
		iTween.ValueTo(gameObject, iTween.Hash(
			"from", m_SprtIcon.alpha,
			"to", 0,
			"delay", 0.5f,
			"time", 0.5f,
			"onupdate", "OnAlphaUpdate",
			"oncomplete", "OnAlphaComplete"
		));
	}
	
	private void OnShakeComplete()
	{
		m_StartEffect();
	}
	
	private void OnAlphaUpdate(float val)
	{
		m_SprtIcon.alpha = val;
	}
	
	private void OnAlphaComplete()
	{
		m_PoolComponent.Ditch();
	}
}
