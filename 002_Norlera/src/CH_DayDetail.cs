/*
 * Shows the title and level buttons for one menu day. Awake caches the child CH_DayTitle and an
 * empty button list. Start builds the buttons and hides them, and Show then fills them with that
 * day's levels from the ChefController. Show relies on Start having filled the list first.
 */
using UnityEngine;
using System.Collections.Generic;

public class CH_DayDetail : MonoBehaviour
{
	public string[] DayTitles;
	public Transform[] ButtonTargets;
	public GameObject MenuLevelButtonPrefab;
	public GameObject TutorialButton;
	
	private CH_DayTitle m_DayTitle;
	private List<CH_UIMenuLevel>m_UIMenuLevelItems;
	
	void Awake()
	{
		m_DayTitle = GetComponentInChildren<CH_DayTitle>();
		m_UIMenuLevelItems = new List<CH_UIMenuLevel>();
	}
	
	void Start()
	{
		// Five buttons are built, so ButtonTargets needs at least five entries and Show expects no
		// day to return more than five levels.
		for(int i = 0; i < 5; i++)
		{
			GameObject obj = (GameObject)Instantiate(MenuLevelButtonPrefab);
			obj.transform.position = ButtonTargets[i].position;
			
			obj.transform.parent = transform;
			obj.transform.localScale = MenuLevelButtonPrefab.transform.localScale;
			obj.GetComponent<CH_UIMenuLevel>().SetOriginalPosition(); // para nao bugar o TweenPos
			m_UIMenuLevelItems.Add(obj.GetComponent<CH_UIMenuLevel>());
		}
		
		Hide(false);
	}
	
	/// <summary>
	/// With forLoading true, each button runs its own Hide instead of being deactivated outright.
	/// The tutorial button and the title are hidden either way.
	/// </summary>
	public void Hide(bool forLoading = false)
	{
		TutorialButton.SetActive(false);
		
		m_DayTitle.Hide();
		foreach(CH_UIMenuLevel uiml in m_UIMenuLevelItems)
		{
			if (forLoading)
			{
				uiml.Hide();
			}
			else
			{
				uiml.gameObject.SetActive(false);
			}
		}
	}
	
	public void Show(int dayNumber, bool isLeft)
	{
		m_DayTitle.SetTitle(DayTitles[dayNumber]);
		m_DayTitle.SetSide(isLeft);
		m_DayTitle.Show();
		
		switch (dayNumber)
		{
			// Day 7 is the Tutorial slot of CH_DaySelect.DayId, where Day1 to Day7 are 0 to 6.
			// Here only the tutorial button is shown, and the level buttons stay as Hide left
			// them.
			case 7:
				TutorialButton.SetActive(true);
				break;
				
			default:
				foreach(CH_UIMenuLevel uiml in m_UIMenuLevelItems)
				{
					uiml.gameObject.SetActive(true);
				}
				
				List<Norlera.Controller.ChefLevelController> lvlControllers = DataController.Instance.GameData.ChefController.LevelsOfDay(dayNumber);
                int i=0;
				
				// Through Setup, buttons on a left-side day get x 0 and buttons on a right-side
				// day get x 320.
				int buttonX = isLeft? 0 : 320;

				foreach(Norlera.Controller.ChefLevelController level in lvlControllers)
				{
					m_UIMenuLevelItems[i].Setup(level, buttonX);
                    i++;
				}
				break;
		}
		
	}
}
