/*
 * Scores collected pickups and tracks a combo for each fruit. OnPickup receives the pickup's name.
 * The three fruit names are keys to PickupData entries that hold a combo count and a tiled-texture
 * animator, and a switch handles the other names. Picking the same fruit within ComboTimeout
 * raises its multiplier up to MaxScoreCombo, while a different fruit resets the combo. Update
 * counts the timeout down, speeds up the fruit's animation meanwhile, and ends the combo when time
 * runs out; StopCombo is the only place a combo count is reset.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Combo state of one fruit type: its current multiplier and the animator created for it in
/// AddPickupData.
/// </summary>
public class PickupData
{
	public int combo = 0;
	public AnimateTiledTexture att;
}

[AddComponentMenu("Custom/BE/PickupManager")]
public class BE_PickupManager : MonoBehaviour 
{
	public Material MatApple;
	public Material MatCherry;
	public Material MatOrange;

	public int ScoreBase = 10;
	public int MaxScoreCombo = 3;
	public float ComboTimeout = 1.0f;

	public float WrenchEnergy = 20.0f;
	public float FruitEnergy = 2.0f;

	public int AnimationColumns = 4;
	public int AnimationRows = 4;
	public float AnimationFramesPerSecond = 24.0f;
	
	public event Action ComboTimeoutEvent = () => {};

	private string[] m_KeysScoreCombo;
	private BE_TwiggyAnimations m_TwiggyAnimations;

	private Dictionary<string, PickupData> m_DictScoreCombo = new Dictionary<string, PickupData>();
	/// <summary>
	/// Set to string.Empty by StopCombo; OnPickup and StopCombo check it with ContainsKey before
	/// using it.
	/// </summary>
	private string m_CurrentMultiplier = string.Empty;
	/// <summary>
	/// Seconds left in the running combo; zero or less means no timer is running.
	/// </summary>
	private float m_ComboTime = 0.0f;

	private static BE_PickupManager m_Instance;

	public static BE_PickupManager Instance
	{
		get
		{
			if ( ! m_Instance)
			{
				// Search for existing instance.
				m_Instance = (BE_PickupManager)FindObjectOfType(typeof(BE_PickupManager));
				
				// Create new instance if one doesn't already exist.
				if ( ! m_Instance)
				{
					// Need to create a new GameObject to attach the singleton to.
					var singletonObject = new GameObject();
					m_Instance = (BE_PickupManager)singletonObject.AddComponent(typeof(BE_PickupManager));
					singletonObject.name = "PickupManager";
				}
			}
			
			return m_Instance;
		}
	}

//--------------------------------------------------
	void OnDestroy()
	{
		Destroy(m_Instance);
		m_Instance = null;
	}

//--------------------------------------------------
	void Awake()
	{
		// The inspector value is overwritten: 4 with the FourCombo upgrade, otherwise 3.
		MaxScoreCombo = DataController.Instance.GameData.BrokenEngineController.IsUpgradeActive(Norlera.Controller.UpgradeId.FourCombo) ? 4 : 3;

		m_TwiggyAnimations = BE_Twiggy.Instance.GetComponent<BE_TwiggyAnimations>();

		m_KeysScoreCombo = new string[m_DictScoreCombo.Count];
		m_DictScoreCombo.Keys.CopyTo(m_KeysScoreCombo, 0);

		AddPickupData("Pickup_Apple", MatApple);
		AddPickupData("Pickup_Cherry", MatCherry);
		AddPickupData("Pickup_Orange", MatOrange);
	}

//--------------------------------------------------
	private void AddPickupData(string key, Material material)
	{
		PickupData pd = new PickupData();
		// Each fruit gets its own animator on this object, held at 0 frames per second until a
		// combo runs.
		pd.att = gameObject.AddComponent<AnimateTiledTexture>();
		pd.att.Mat = material;
		pd.att.Rows = AnimationRows;
		pd.att.Columns = AnimationColumns;
		pd.att.FramesPerSecond = 0.0f;
		
		m_DictScoreCombo.Add(key, pd);
	}

//--------------------------------------------------
	void Update()
	{
		if (m_ComboTime > 0.0f)
		{
			m_ComboTime -= Time.deltaTime;
			// The animation speeds up as the timeout runs out; e.g. with ComboTimeout 1 and 24
			// fps, 0.5 seconds left gives 12 fps.
			m_DictScoreCombo[m_CurrentMultiplier].att.FramesPerSecond = (1.0f - (m_ComboTime / ComboTimeout)) * AnimationFramesPerSecond;

			if (m_ComboTime <= 0.0f)
			{
				// A timed-out combo raises ComboTimeoutEvent; a combo ended by reaching the cap or
				// by switching fruit does not.
				StopCombo();
				ComboTimeoutEvent();
			}
		}
	}
	
//--------------------------------------------------
	public void OnPickup(string name, Vector3 pos)
	{
		if (m_DictScoreCombo.ContainsKey(name))
		{
			switch (name)
			{
			case "Pickup_Apple":
				BE_SessionDataLevel.NumApples++;
				break;
			case "Pickup_Orange":
				BE_SessionDataLevel.NumOranges++;
				break;
			case "Pickup_Cherry":
				BE_SessionDataLevel.NumCherries++;
				break;
			}

			DataController.Instance.GameData.BrokenEngineController.CheckRealtimeAchievement(Norlera.Controller.AchievementId.BE_FruitSalad);

			BE_SessionDataLevel.EnergyMeter += FruitEnergy;

			// A different fruit ends the previous fruit's combo, so that fruit's next pickup
			// starts again at 1.
			if (m_CurrentMultiplier != name)
			{
				if (m_DictScoreCombo.ContainsKey(m_CurrentMultiplier))
					StopCombo();

				m_CurrentMultiplier = name;
				m_DictScoreCombo[m_CurrentMultiplier].att.Play();
			}
				 
			// Every fruit pickup restarts the full timeout.
			m_ComboTime = ComboTimeout;

			// The count is capped at MaxScoreCombo; e.g. with ScoreBase 10 and a cap of 3, three
			// apples in a row give 10, 20 and 30 points.
			ushort comboCount = (ushort)Mathf.Min(m_DictScoreCombo[name].combo + 1, MaxScoreCombo);
			ushort points = (ushort)(comboCount * ScoreBase);
			m_DictScoreCombo[name].combo = comboCount;
			BE_SessionDataLevel.PickupScore += points;

			BE_UIManager.Instance.AddScore(points);
			BE_AudioManager.Instance.PlayPickup(comboCount);
			m_TwiggyAnimations.PlayPickup(comboCount);
			BE_PoolManager.Instance.SpawnComboFeedback(points, GetOffsetPos(pos, 4.0f));

			if (comboCount >= 2)
				BE_PoolManager.Instance.SpawnOneShotParticle(BE_OneShotParticle.ComboStars, pos);

            if (comboCount == 3)
                BE_SessionDataLevel.NumCombo3++;
			if (comboCount == 4)
				BE_SessionDataLevel.NumCombo4++;

			// Reaching the cap ends the combo right away, so a fourth apple scores 10 again.
			if (comboCount >= MaxScoreCombo)
			{
				StopCombo();
			}
		}
		else
		{
			// Names that are neither fruits nor listed here are ignored.
			switch (name)
			{
			case "Pickup_Wrench":
				BE_SessionDataLevel.EnergyMeter += WrenchEnergy;
				DataController.Instance.GameData.BrokenEngineController.CheckRealtimeAchievement(Norlera.Controller.AchievementId.BE_Survive);

				BE_AudioManager.Instance.PlayOneShot(BE_Audio_OneShot.Repair);
				// A wrench uses the third pickup sound and the top animation level, whatever the
				// combo state.
				BE_AudioManager.Instance.PlayPickup(3);
				m_TwiggyAnimations.PlayPickup(MaxScoreCombo);
				BE_PoolManager.Instance.SpawnEnergyFeedback(GetOffsetPos(pos, 4.0f));
				break;
			case "Pickup_Gear":
				BE_SessionDataLevel.GearsCollected++;
				BE_UIManager.Instance.AddGears(1);
				BE_AudioManager.Instance.PlayOneShot(BE_Audio_OneShot.GearCollected);
				m_TwiggyAnimations.PlayPickup(MaxScoreCombo);
				break;
			}
		}
	}

//--------------------------------------------------
	private Vector3 GetOffsetPos(Vector3 pos, float offset)
	{
		// Projects onto the X-Z plane and scales to the given radius from the Y axis while keeping
		// the height; e.g. (3, 7, 4) with offset 4 gives (2.4, 7, 3.2). A point on the axis
		// normalizes to zero and stays at (0, y, 0).
		Vector3 temp = new Vector3(pos.x, 0.0f, pos.z);
		temp = temp.normalized * offset;
		return new Vector3(temp.x, pos.y, temp.z);
	}

//--------------------------------------------------
	public void StopCombo()
	{
		// Does nothing when no fruit combo is active.
		if ( ! m_DictScoreCombo.ContainsKey(m_CurrentMultiplier))
			return;

		m_ComboTime = 0.0f;

		m_DictScoreCombo[m_CurrentMultiplier].combo = 0;
		m_DictScoreCombo[m_CurrentMultiplier].att.FramesPerSecond = 0.0f;
		m_DictScoreCombo[m_CurrentMultiplier].att.Stop();
		m_CurrentMultiplier = string.Empty;
	}
}
