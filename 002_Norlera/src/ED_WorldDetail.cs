/*
 * Shows one world's detail panel. Awake instantiates five level buttons under this transform. Show
 * sets the title, reactivates the buttons and sets each one up from the world's first five level
 * controllers, placing them by the matching target array. Hide hides the title and either
 * deactivates the buttons or, when loading, only disables their widgets.
 */
using UnityEngine;
using System.Collections.Generic;
using Norlera.Controller;

public class ED_WorldDetail : MonoBehaviour
{
	public string[] WorldTitles;
	public Transform[] ButtonTargets;
	public Transform[] ButtonTargetsW1;
	public GameObject BtnTutorial;
	public GameObject MenuLevelButtonPrefab;

	private ED_WorldTitle m_WorldTitle;
	private List<ED_UIMenuLevel> m_UIMenuLevelItems;

	void Awake()
	{
		m_WorldTitle = GetComponentInChildren<ED_WorldTitle>();
		m_UIMenuLevelItems = new List<ED_UIMenuLevel>();

		BtnTutorial.SetActive(false);
		
		for(int i = 0; i < 5; i++)
		{
			GameObject item = (GameObject) Instantiate(MenuLevelButtonPrefab);
			item.transform.parent = transform;
			// Reparenting keeps world scale, so the prefab's local scale is restored here.
			item.transform.localScale = MenuLevelButtonPrefab.transform.localScale;
			m_UIMenuLevelItems.Add(item.GetComponent<ED_UIMenuLevel>());
		}
	}

	public void Hide(bool forLoading = false)
	{
		BtnTutorial.SetActive(false);
		
		m_WorldTitle.Hide();
		
		foreach(ED_UIMenuLevel item in m_UIMenuLevelItems)
		{
			if(forLoading)
			{
				item.Hide();
			}
			else
			{
				item.gameObject.SetActive(false);
			}
		}
	}

	public void Show(int worldNumber, bool isLeft)
	{
		// World numbers are one-based: world 1 uses WorldTitles[0], the W1 positions and the
		// tutorial button.
		bool isW1 = worldNumber == 1;
		BtnTutorial.SetActive(isW1);
		
		m_WorldTitle.SetTitle(WorldTitles[worldNumber-1]);
		m_WorldTitle.SetSide(isLeft);
		m_WorldTitle.Show();
		
		foreach(ED_UIMenuLevel item in m_UIMenuLevelItems)
		{
			item.gameObject.SetActive(true);
		}
		
		List<EdisonLevelController> worldController = DataController.Instance.GameData.EdisonController.LevelsOfWorld(worldNumber-1);
		
		for(int i = 0; i < 5; i++)
		{
			m_UIMenuLevelItems[i].Setup(worldController[i], isW1 ? ButtonTargetsW1[i].localPosition : ButtonTargets[i].localPosition);
		}
	}
}
