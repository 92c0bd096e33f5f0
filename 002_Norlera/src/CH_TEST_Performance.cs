/*
 * Load test: on Awake it instantiates Amount active copies of the Ingredient prefab under
 * IngParent and keeps them in a list.
 */
using System.Collections.Generic;
using UnityEngine;

public class CH_TEST_Performance : MonoBehaviour {
	
	/// <summary>
	/// Read once in Awake; later changes spawn nothing.
	/// </summary>
	public int Amount = 200;
	
	public Transform IngParent;
	public GameObject Ingredient;
	
	List<GameObject> m_Ingredients;

	void Awake () {
		m_Ingredients = new List<GameObject>();
		for ( int i = 0 ; i < Amount ; ++i ){
			GameObject ing = (GameObject)GameObject.Instantiate( Ingredient );
			ing.SetActive( true );
			ing.transform.parent = IngParent;
			m_Ingredients.Add( ing );
		}	
	}
}
