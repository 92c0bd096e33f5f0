/*
 * Holds per-ingredient display settings and outline colours for the chef HUD, and builds outline
 * sprites for ingredient slots.
 */
using UnityEngine;
using static Norlera.Model.Chef;

[System.Serializable]
public class CH_UIIngredientSettings {
    public Ingredient IngredientType;
    public float Angle;
    public float Scale = 0.3f;
}

public class CH_UIIngredientManager : MonoBehaviour {
	static CH_UIIngredientManager m_Instance;
	public static CH_UIIngredientManager Instance {
		get {
			if (m_Instance == null) {
				m_Instance = FindObjectOfType(typeof(CH_UIIngredientManager)) as CH_UIIngredientManager;
			}
			return m_Instance;
		}
	}
	
	void OnDestroy() {
		m_Instance = null;
	}
	
    public GameObject UIIngredientSlotPrefab;
    public CH_UIIngredientSettings[] UIIngredientSettings;
    
    public Color ClrOutlineGold = new Color(1, 1, 1, 1);
    public Color ClrOutlineStandard = new Color(0, 0, 1, 1);
    public Color ClrOutlineCombo = new Color(1, 0, 0, 1);
    
    /// <summary>
    /// Returns the scale of the first entry matching the ingredient, or 0.6 when none matches;
    /// entries themselves default to 0.3.
    /// </summary>
    public float GetUIScale(Ingredient ingrType) {
        foreach (CH_UIIngredientSettings ia in UIIngredientSettings){
            if (ia.IngredientType == ingrType)
                return ia.Scale;
        }
        
        return 0.6f;
    }
    
    /// <summary>
    /// Same first-match lookup for rotation, falling back to 0 degrees.
    /// </summary>
    public float GetUIAngle(Ingredient ingrType) {
        foreach (CH_UIIngredientSettings ia in UIIngredientSettings){
            if (ia.IngredientType == ingrType)
                return ia.Angle;
        }
        
        return 0.0f;
    }
    
    /// <summary>
    /// Clones the base sprite under the same parent and swaps its last two characters for _O, so
    /// ING_X_N becomes ING_X_O; the base sprite name must be at least two characters long.
    /// </summary>
    public static void GenerateOutline(UISprite sprtBase, string name, out UISprite outline, out TweenAlpha tweenAlpha) {
        GameObject go = (GameObject)Instantiate(sprtBase.gameObject);
        go.transform.parent = sprtBase.transform.parent;
        go.name = name;
        outline = go.GetComponent<UISprite>();
        outline.spriteName = sprtBase.spriteName.Substring(0, sprtBase.spriteName.Length-2) + "_O";
        // One depth lower so the outline draws behind the ingredient.
        outline.depth = sprtBase.depth-1;
        outline.transform.localPosition = sprtBase.transform.localPosition;
        outline.transform.localRotation = sprtBase.transform.localRotation;
        outline.MakePixelPerfect();
        tweenAlpha = outline.gameObject.AddComponent<TweenAlpha>();
        // A disabled ping-pong fade from 0.1 to 1 over 0.5 seconds, left for the caller to play as
        // the combo pulse.
        tweenAlpha.from = 0.1f;
        tweenAlpha.to = 1f;
        tweenAlpha.duration = 0.5f;
        tweenAlpha.ignoreTimeScale = false;
        tweenAlpha.method = UITweener.Method.EaseInOut;
        tweenAlpha.style = UITweener.Style.PingPong;
        tweenAlpha.enabled = false;
    }
}
