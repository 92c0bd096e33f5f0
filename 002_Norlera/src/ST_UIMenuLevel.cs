// The game's ST_UIMenuLevel: one level button of a Stomp world page in ST_Menu.
using Norlera.Controller;
using UnityEngine;

/// <summary>
/// Shows the level World/Number (zero-based, set in the scene): its number, best star, highscore and
/// lock. A click on an unlocked level selects it and loads its scene through GL_Loading.
/// </summary>
public class ST_UIMenuLevel : MonoBehaviour
{
	public int World;
	public int Number;
	public UILabel LblLevelNumber;
	public UILabel LblLevelScore;
	public UISprite Lock;
	public UIStar Star;
	public UIButtonEvent Button;
	public UIToggleButton Toggle;

	private StompLevelController m_Controller;

	void Awake()
	{
		Button.OnClickEvent += HandleButton;
	}

	void Start()
	{
		m_Controller = DataController.Instance.GameData.StompController.Level(World, Number);
		LblLevelNumber.text = (m_Controller.Number + 1).ToString();
		Star.SetStar(m_Controller.BestStar);

		// The score shows only for unlocked levels with a positive highscore.
		int bestScore = m_Controller.Highscore;
		LblLevelScore.gameObject.SetActive(bestScore > 0 && m_Controller.Unlocked);
		LblLevelScore.text = bestScore.ToString();

		Lock.enabled = !m_Controller.Unlocked;
		// Clicks on locked buttons are ignored.
		Button.enabled = Toggle.enabled = m_Controller.Unlocked;
	}

	private void HandleButton()
	{
		// The selection is stored before loading: the store's gate and the level read it.
		DataController.Instance.GameData.StompController.SetCurrentSelection(m_Controller.World, m_Controller.Number);
		ST_MenuManager.Instance.StartLoad();
		GL_Loading.Instance.LoadScene(GL_Loading.NameToScene(m_Controller.LevelName));
	}
}
