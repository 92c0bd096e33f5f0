/*
 * Owns the scene's object pools. Awake maps each CH_PoolElement to its inspector PoolData, gives
 * every pool a post-instantiate reset and initializes it under a layer transform chosen by kind.
 * On each new recipe, GenerateIngredients discards the ingredient pools and builds one per needed
 * ingredient from IngredientBase. Fetch and FetchIngredient hand out pooled objects, or null for
 * kinds with no pool, and the Spawn helpers fetch and set up feedback and impact effects.
 */
using UnityEngine;
using System.Collections.Generic;
using static Norlera.Model.Chef;

[AddComponentMenu("Custom/CH/PoolManager")]
public class CH_PoolManager : MonoBehaviour
{
	public enum CH_PoolElement : int
	{
		Trampoline = 0,
		Splat,
		FeedbackTime,
		FeedbackScore,
		Powerup,
		Cutter,
        Fly,
		Gear,
		Impact,
		SecretIngredient,
		UIIngredient,
        Package,
        Stars,
        Smoke,
        BoxParts
	}
	
	public bool NoFishRot = false;
	public UIAtlas ItemsAtlas;

	public Transform Layer00;
	public Transform Layer01;
	public Transform Layer02;
	public Transform Layer03;
	public Transform Layer04;
    public Transform Layer05;
    public Transform Layer06;
    public Transform Layer07;
    public Transform Layer08;
    public Transform Layer09;
    public Transform Layer10;
	public Transform SplatParent;
	
	public PoolData PDTrampoline;
	public PoolData PDSplat;
	public PoolData PDFeedbackTime;
	public PoolData PDFeedbackScore;
	public PoolData PDPowerup;
	public PoolData PDCutter;
	public PoolData PDGear;
	public PoolData PDFly;
	public PoolData PDImpact;
	public PoolData PDSecretIngredient;
	public PoolData PDUIIngredient;
    public PoolData PDPackage;
    public PoolData PDStars;
    public PoolData PDSmoke;
    public PoolData PDBoxParts;

	public GameObject IngredientBase;
	public List<CH_IngredientPrefab> IngredientPrefabs;
	
	//Dictionary
	private Dictionary<CH_PoolElement, PoolData> m_PoolTypeDict = new Dictionary<CH_PoolElement, PoolData>();
	
	//Ingredients Pool
	public int IngredientPoolBase = 5;
	private Dictionary<Ingredient, PoolData> m_PoolIngredients = new Dictionary<Ingredient, PoolData>();
	
	//Ingredients Needed
	private List<CH_IngredientPoolEntry> m_IngredientsNeeded;
	
	//Instance
	private static CH_PoolManager m_Instance;
	
    /// <summary>
    /// Found lazily with FindObjectOfType; a destroyed instance tests false, so the search runs
    /// again, and OnDestroy clears the field.
    /// </summary>
    public static CH_PoolManager Instance
    {
        get
        {
            if (!m_Instance)
			{
                m_Instance = (CH_PoolManager)FindObjectOfType(typeof(CH_PoolManager));
			}
            return m_Instance;
        }
    }
	
	//Deep Clean First
	private void OnDestroy()
	{
		// Only the fixed pools in m_PoolTypeDict release references here, before unused assets are
		// unloaded.
		foreach(PoolData pd in m_PoolTypeDict.Values)
			pd.ClearReferences();
		
		Resources.UnloadUnusedAssets();

		m_Instance = null;
	}
	
	//Initialization
	private void Awake() 
	{
		m_IngredientsNeeded = new List<CH_IngredientPoolEntry>();
		// Ingredient pools are rebuilt each time CH_Recipe loads a new recipe; CH_Recipe.Instance
		// must resolve during this Awake.
		CH_Recipe.Instance.NewRecipeLoadedEvent += GenerateIngredients;
			
		m_PoolTypeDict.Add(CH_PoolElement.Trampoline, PDTrampoline);
		m_PoolTypeDict.Add(CH_PoolElement.Splat, PDSplat);
		m_PoolTypeDict.Add(CH_PoolElement.FeedbackTime, PDFeedbackTime);
		m_PoolTypeDict.Add(CH_PoolElement.FeedbackScore, PDFeedbackScore);
		m_PoolTypeDict.Add(CH_PoolElement.Powerup, PDPowerup);
		m_PoolTypeDict.Add(CH_PoolElement.Cutter, PDCutter);
		m_PoolTypeDict.Add(CH_PoolElement.Gear, PDGear);
		m_PoolTypeDict.Add(CH_PoolElement.Fly, PDFly);
		m_PoolTypeDict.Add(CH_PoolElement.Impact, PDImpact);
		m_PoolTypeDict.Add(CH_PoolElement.SecretIngredient, PDSecretIngredient);
		m_PoolTypeDict.Add(CH_PoolElement.UIIngredient, PDUIIngredient);
        m_PoolTypeDict.Add(CH_PoolElement.Package, PDPackage);
        m_PoolTypeDict.Add(CH_PoolElement.Stars, PDStars);
        m_PoolTypeDict.Add(CH_PoolElement.Smoke, PDSmoke);
        m_PoolTypeDict.Add(CH_PoolElement.BoxParts, PDBoxParts);

		
		//create actions for the sub-pool-datas
		foreach (var v in m_PoolTypeDict)
		{
			// Subscribed before Init, so the reset is in place for any items Init creates.
			v.Value.PostInstantiateEvent += PostInstantiatePoolItem;
			
			// Every enum value has a case: splats go under SplatParent, the seven powerup-style
			// kinds under Layer04, UI ingredients under Layer07, and effects and trampolines under
			// Layer08.
			switch (v.Key)
			{
			case CH_PoolElement.Splat:
				v.Value.Init(SplatParent);
				break;
			case CH_PoolElement.Powerup:
			case CH_PoolElement.Cutter:
			case CH_PoolElement.Fly:
			case CH_PoolElement.Gear:
			case CH_PoolElement.SecretIngredient:
            case CH_PoolElement.Package:
            case CH_PoolElement.BoxParts:
				v.Value.Init(Layer04); //All powerups;
				break;
			case CH_PoolElement.UIIngredient:
				v.Value.Init(Layer07);
				break;
			case CH_PoolElement.Trampoline:
			case CH_PoolElement.FeedbackTime:
			case CH_PoolElement.FeedbackScore:
			case CH_PoolElement.Impact:
            case CH_PoolElement.Stars:
            case CH_PoolElement.Smoke:
				v.Value.Init(Layer08);
				break;
			default:
				break;
			}
		}
	}

	private static void PostInstantiatePoolItem(PoolComponent pc)
	{
		// Pooled copies start at unit scale and local z 0, and a UIPanel on the root is removed;
		// Fetch restores the template's scale afterwards.
		pc.gameObject.transform.localScale = Vector3.one;
		pc.gameObject.transform.SetLocalZ(0f);
		
		UIPanel panel = pc.gameObject.GetComponent<UIPanel>();
		if (panel)
			Destroy(panel);
	}

	private void GenerateIngredients()
	{
		// The previous recipe's pool items are destroyed and both collections emptied before
		// rebuilding.
		foreach (var pair in m_PoolIngredients)
		{
			pair.Value.DestroyItems();
		}
		m_PoolIngredients.Clear();
		m_IngredientsNeeded.Clear();

		foreach (var item in CH_Recipe.Instance.GetIngredientsNeeded())
		{
			// Every needed ingredient gets IngredientPoolBase as its size, 5 by default; a type
			// listed twice would make the Add below throw.
			m_IngredientsNeeded.Add(new CH_IngredientPoolEntry(item, IngredientPoolBase));
		}

		//Ingredient pools GameObjects
		foreach (CH_IngredientPoolEntry ipe in m_IngredientsNeeded)
		{
			GameObject go = Instantiate(IngredientBase) as GameObject;

			// Named from the template and the type, so a base named Base with type FISH gives
			// Base_FISH.
			go.name = IngredientBase.name + "_" + ipe.IngredientType.ToString();
			
			go.GetComponent<CH_Ingredient>().Create(ipe.IngredientType);
			
			PoolData pd = new PoolData();
			pd.BasePoolSize = ipe.Amount;
			pd.PooledObject = go.GetComponent<PoolComponent>();
			m_PoolIngredients.Add(ipe.IngredientType, pd);
			
			go.transform.parent = Layer01;
			Destroy(go.GetComponentInChildren<UIPanel>());
			// The template stays kinematic and inactive under Layer01; copies of an inactive
			// object start inactive, which is why the handler below activates them.
			go.rigidbody.isKinematic = true;
			go.SetActive(false);
		}
		
		//create actions for the sub-pool-datas
		foreach (var v in m_PoolIngredients)
		{
			v.Value.PostInstantiateEvent += (PoolComponent pc) => 
			{
				pc.gameObject.SetActive(true);
				pc.gameObject.transform.localScale = Vector3.one;

				CH_Ingredient cho = pc.gameObject.GetComponent<CH_Ingredient>();
				cho.Initialize();

				// Fish skip their rot timeout only while NoFishRot is set.
				if (cho.IngredientData.IngredientType == Ingredient.FISH
					&& NoFishRot)
				{
					cho.RemoveRotTimeout();
				}

				Destroy(pc.gameObject.GetComponentInChildren<UIPanel>());
			};
			
			// Ingredient pools are initialized under Layer03, apart from their templates under
			// Layer01.
			v.Value.Init(Layer03);
		}
	}
	
	//Item Fetching
	public GameObject Fetch(CH_PoolElement id)
	{
		if(m_PoolTypeDict.ContainsKey(id))
		{
			PoolComponent retValue = m_PoolTypeDict[id].Fetch();
			// Copies the template's local scale onto the item, undoing the unit scale set in
			// PostInstantiatePoolItem.
			retValue.transform.localScale = m_PoolTypeDict[id].PooledObject.transform.localScale;
		
			return retValue.gameObject;
		}
		return null;
	}
	/// <summary>
	/// Unlike Fetch, leaves scale as the ingredient handler set it; returns null for an ingredient
	/// the current recipe does not need.
	/// </summary>
	public GameObject FetchIngredient(Ingredient id)
	{
		if(m_PoolIngredients.ContainsKey(id))
		{
			PoolComponent retValue = m_PoolIngredients[id].Fetch();
			return retValue.gameObject;
		}
		return null;
	}
	//EZ spawners
	public void SpawnFeedbackTime(Vector3 targetPos, int seconds)
	{
		GameObject go = Fetch(CH_PoolElement.FeedbackTime);
		go.GetComponent<CH_FeedbackTime>().SetValues(targetPos, seconds);
	}
	public void SpawnFeedbackScore(Vector3 targetPos, int score)
	{
		GameObject go = Fetch(CH_PoolElement.FeedbackScore);
		go.GetComponent<CH_FeedbackScore>().SetValues(targetPos, score);
	}
	public void SpawnImpact(Vector3 targetPos)
	{
		GameObject go = Fetch(CH_PoolElement.Impact);
		// Set as local position, so targetPos is read relative to the item's parent layer.
		go.transform.localPosition = targetPos;
		ParticleSystem p = go.GetComponent<ParticleSystem>();
		p.Play();
	}
}
