/*
 * Holds ingredients that hit the fridge trigger as UI slots laid out on numbered target positions,
 * and spawns a powerup once every target is filled. A rotten ingredient instead costs two seconds,
 * spits out every stored ingredient plus itself from SpawnOrigin, and empties the fridge.
 * m_TargetIndex and m_IngredientsInFridge grow together on each good hit, and EmptyFridge resets
 * both. Awake builds the target list, which sets the fridge capacity, so it must run before any
 * hit.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class CH_Fridge : MonoBehaviour 
{
	#region Vars

	// Singleton method:
	private static CH_Fridge m_Instance;

	public Transform SpawnOrigin;
	public Transform TargetParent;
	
	/// <summary>
	/// Positions for slots, in order Target00, Target01 and so on; their count is how many
	/// ingredients fill the fridge.
	/// </summary>
	private List<Transform> m_Targets;
	/// <summary>
	/// Index of the next free target, equal to the number of slots currently stored.
	/// </summary>
	private int m_TargetIndex;
	
	private List<CH_UIIngredientSlot> m_IngredientsInFridge;	
	
	private Animation m_AnimSprtFridge;
	private ParticleSystem m_PSBonusSmoke;
	private ParticleSystem m_PSBonusSparks;
	
	#endregion
	#region Events

	public event Action ItemInFridgeEvent = () => {};
	public event Action<CH_PooledRigidbody> FridgeFullEvent = (prb) => {};
	
	#endregion
	#region Properties

	public static CH_Fridge Instance
	{
		get
		{
			if(!m_Instance)
			{
				m_Instance = FindObjectOfType(typeof(CH_Fridge)) as CH_Fridge;
			}
			
			return m_Instance;
		}
	}
	
	#endregion
	#region Unity Callbacks
	
	void OnDestroy()
	{
		m_Instance = null;
	}
	
	void Awake()
	{
		m_AnimSprtFridge = transform.FindChild("AnimSprtFridge").GetComponent<Animation>();

		m_Targets = new List<Transform>();
		m_IngredientsInFridge = new List<CH_UIIngredientSlot>();

		m_PSBonusSmoke = transform.FindChild("FridgeBonus").FindChild("PS_Smoke").GetComponent<ParticleSystem>();
		m_PSBonusSparks = transform.FindChild("FridgeBonus").FindChild("PS_Sparks").GetComponent<ParticleSystem>();

		// Advances both bonus systems by 0.2 seconds, then stops and clears them, so they start
		// idle with nothing visible until SpawnPowerup plays them.
		m_PSBonusSmoke.Simulate(0.2f, true);
		m_PSBonusSparks.Simulate(0.2f, true);
		
		m_PSBonusSmoke.Stop();
		m_PSBonusSparks.Stop();
		
		m_PSBonusSmoke.Clear();
		m_PSBonusSparks.Clear();
		
		
		// Collects children named with a two-digit suffix until the first missing one, e.g.
		// Target00 to Target05 gives six targets, but a gap at Target03 stops at three.
		for(int i = 0;;i++)
		{
			var tar = TargetParent.FindChild("Target" + i.ToString("00"));
			
			if(tar)
			{
				m_Targets.Add(tar);
			}
			else
			{
				break;
			}
		}
	}
	#endregion

	#region Public Methods

	public void IngredientHit(CH_Ingredient ingr)
	{
		m_AnimSprtFridge.Play();
		CH_AudioManager.Instance.FridgeEnter.AS.Play();
		
		if (ingr.IngredientData.IsRotten)
		{
			// put all ingredients in the fridge out at origin, spew out the rotten item too, do NOT add to fridge

			CH_Controller.Instance.ChangeTime(-2f, ingr.transform.localPosition);

			CH_AudioManager.Instance.FridgeGiveRotten.AS.Play();

			// The type list is built before EmptyFridge runs, because EmptyFridge clears the slot
			// list it reads from.
			var types = new List<Norlera.Model.Chef.Ingredient>();

			foreach(var ingrSlot in m_IngredientsInFridge)
			{
				types.Add(ingrSlot.IngredientType);
			}

			// The rotten item is appended last, so it is spawned back out together with the stored
			// ingredients.
			types.Add(ingr.IngredientData.IngredientType);

			CH_Spawner.Instance.SpawnFromFridge(types, SpawnOrigin.localPosition);

			EmptyFridge();
		}
		else
		{
			var type = ingr.IngredientData.IngredientType;

			var slot = CH_PoolManager.Instance.Fetch(CH_PoolManager.CH_PoolElement.UIIngredient);
			var ingrSlot = slot.GetComponent<CH_UIIngredientSlot>();
			
			ingrSlot.Setup(m_Targets[m_TargetIndex].localPosition, type, CH_UIIngredientManager.Instance.GetUIScale(type), CH_UIIngredientManager.Instance.GetUIAngle(type));
			ingrSlot.StartCollected(ingr.IngredientData.IsGolden);

			m_IngredientsInFridge.Add(ingrSlot);

			ItemInFridgeEvent();

			// Example with six targets: the sixth good hit raises the index to 6, which empties
			// the fridge and spawns a powerup.
			m_TargetIndex++;

			if(m_TargetIndex >= m_Targets.Count)
			{
				EmptyFridge();
				SpawnPowerup();
			}
		}
	
		// Runs on both branches, so the ingredient body that entered is always handed back through
		// Kill.
		ingr.gameObject.GetComponent<CH_PooledRigidbody>().Kill(this.gameObject);
	}
	
	/// <summary>
	/// Spawns a powerup body at SpawnOrigin, passes it to FridgeFullEvent listeners, plays the
	/// bonus particles, and returns the same body to the caller.
	/// </summary>
	public CH_PooledRigidbody SpawnPowerup()
	{
		CH_AudioManager.Instance.FridgeGiveBonus.AS.Play();
		
		var prb = CH_Spawner.Instance.SpawnPowerup(SpawnOrigin.localPosition);
		
		FridgeFullEvent(prb);
		
		m_PSBonusSmoke.Play();
		m_PSBonusSparks.Play();
		
		return prb;
	}
	
	#endregion
	#region Private Methods
	
	/// <summary>
	/// Ditches each stored slot through its PoolComponent, then clears the list and rewinds the
	/// target index so the next hit uses the first target again.
	/// </summary>
	private void EmptyFridge()
	{
		for(int i = 0; i < m_IngredientsInFridge.Count; i++)
		{
			m_IngredientsInFridge[i].GetComponent<PoolComponent>().Ditch();
		}
		
		m_IngredientsInFridge.Clear();
		
		m_TargetIndex = 0;
	}
	
	#endregion
	#region Collider

	void OnTriggerEnter(Collider collider)
	{
		if(collider.gameObject.tag == "CH_Item")
		{
			// The tagged collider sits on a child object, so the pooled body is read from its
			// parent; only enabled ingredient bodies count as hits.
			var prb = collider.transform.parent.GetComponent<CH_PooledRigidbody>();
			
			if(prb.RBType == CH_PooledRigidbody.Type.Ingredient)
			{
				var ingr = prb.GetComponent<CH_Ingredient>();
				if(ingr.enabled)
					IngredientHit(ingr);
			}
		}
	}
	#endregion
}
