using UnityEngine;

using Norlera.Controller;

/// <summary>
/// One achievement row: logo, title and info come from the achievement's StringId; locked rows
/// hide the check and are dimmed to DisabledAlpha.
/// </summary>
public class UIAchievement : MonoBehaviour
{
	// CONSTANTS ================
	public const float DisabledAlpha = 0.6f;


	// MEMBERS AUTOMATIC ==========
	UISprite m_SprtCheck;
	UISprite m_SprtLogo;
	UILabel m_LblTitle;
	UILocalize m_LclTitle;
	UILabel m_LblInfo;
	UILocalize m_LclInfo;


	// UNITY ==================
	void Awake()
	{
		Transform check = transform.FindChild("SprtCheck");
		m_SprtCheck = check != null ? check.GetComponent<UISprite>() : null;
		m_SprtLogo = transform.FindChild("SprtLogo").GetComponent<UISprite>();
		m_LblTitle = transform.FindChild("LblTitle").GetComponent<UILabel>();
		m_LclTitle = m_LblTitle.GetComponent<UILocalize>();
		Transform info = transform.FindChild("LblInfo");
		m_LblInfo = info != null ? info.GetComponent<UILabel>() : null;
		m_LclInfo = m_LblInfo != null ? m_LblInfo.GetComponent<UILocalize>() : null;
	}


	// PUBLIC ==================
	/// <summary>
	/// For StringId "X": sprite "HUD_ACH_X", title key "ACH_X", info key "ACH_X_INFO".
	/// </summary>
	public void Create(AchievementController achieve)
	{
		m_SprtLogo.spriteName = "HUD_ACH_" + achieve.StringId;
		m_LclTitle.key = "ACH_" + achieve.StringId;
		m_LclTitle.Localize();

		bool isUnlocked = achieve.AchievementUnlocked();
		float alpha = isUnlocked ? 1f : DisabledAlpha;
		m_LblTitle.alpha = alpha;

		if (m_LblInfo != null)
		{
			m_LclInfo.key = "ACH_" + achieve.StringId + "_INFO";
			m_LclInfo.Localize();
			m_LblInfo.alpha = alpha;
		}

		if (m_SprtCheck != null)
		{
			m_SprtCheck.enabled = isUnlocked;
		}
	}
}
