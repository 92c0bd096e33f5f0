/*
 * Fills one row of a room's reward list from a RewardController. The linked achievement supplies
 * the logo sprite name and localisation keys built from its StringId. Whether it is unlocked
 * decides if the real reward name is shown or a placeholder key is used with dimmed labels. Awake
 * finds the child widgets by name and, for Russian, applies fixed label scales and wrap widths.
 */
using UnityEngine ;

using Norlera .Controller ;

public class UIRewardEntry :MonoBehaviour 
{
	// CONSTANTS ================
	public const float DisabledAlpha =0.6f ;


	// MEMBERS AUTOMATIC ==========
	UISprite m_SprtCheck ;
	UILabel m_LblRewardName ;
	UILocalize m_LclRewardName ;
	UISprite m_SprtLogo ;
	UILabel m_LblTitle ;
	UILocalize m_LclTitle ;
	UILabel m_LblInfo ;
	UILocalize m_LclInfo ;


	// UNITY ==================
	void Awake ()
	{
		m_SprtCheck =transform .FindChild ("SprtCheck") .GetComponent <UISprite >();
		m_LblRewardName =transform .FindChild ("LblRewardName") .GetComponent <UILabel >();
		m_LclRewardName =m_LblRewardName .GetComponent <UILocalize >();
		m_SprtLogo =transform .FindChild ("SprtLogo") .GetComponent <UISprite >();
		m_LblTitle =transform .FindChild ("LblTitle") .GetComponent <UILabel >();
		m_LclTitle =m_LblTitle .GetComponent <UILocalize >();
		m_LclTitle =m_LblTitle .gameObject .GetComponent <UILocalize >();
		m_LblInfo =transform .FindChild ("LblInfo") .GetComponent <UILabel >();
		m_LclInfo =m_LblInfo .GetComponent <UILocalize >();
		m_LclInfo =m_LblInfo .gameObject .GetComponent <UILocalize >();

		// Only Russian gets these fixed scales and line widths; other languages keep the prefab
		// values.
		if (Localization .instance .currentLanguage =="Russian" )
		{
			m_LblTitle .transform .localScale =new Vector3 (30 ,30 ,1 );
			m_LblTitle .lineWidth =500 ;
			m_LblRewardName .transform .localScale =new Vector3 (50 ,50 ,1 );
			m_LblInfo .transform .localScale =new Vector3 (20 ,20 ,1 );
			m_LblInfo .lineWidth =380 ;
		}
	}


	// PUBLIC ==================
	public void Create (RewardController controller )
	{
		GameDataController gameData =DataController .Instance .GameData ;

		AchievementController achieve =gameData .AccountGlobalController .AchievementListController .Achievement (controller .LinkedAchievement );

		// The names are derived from StringId. For an id "X" they are sprite "HUD_ACH_X", title
		// key "ACH_X" and info key "ACH_X_INFO".
		m_SprtLogo .spriteName ="HUD_ACH_"+achieve .StringId ;
		m_LclTitle .key ="ACH_"+achieve .StringId ;
		m_LclTitle .Localize ();

		if (m_LblInfo !=null )
		{
			m_LclInfo .key ="ACH_"+achieve .StringId +"_INFO";
			m_LclInfo .Localize ();
		}


		bool isUnlocked =achieve .AchievementUnlocked ();

		// The check mark is shown only for unlocked achievements.
		m_SprtCheck .enabled =isUnlocked ;

		if (isUnlocked )
		{
			m_LclRewardName .key =controller .LclId ;
			m_LblInfo .alpha =1;
			m_LblTitle .alpha =1;
		}
		else if (!isUnlocked )
		{
			// A locked reward gets the key "??????" in place of its LclId, so its real name is not
			// looked up.
			m_LclRewardName .key ="??????";
			m_LblInfo .alpha =DisabledAlpha ;
			m_LblTitle .alpha =DisabledAlpha ;
			m_LblRewardName .alpha =DisabledAlpha ;
		}


		// Runs after either branch has set the key, so the label shows whichever key was chosen.
		m_LclRewardName .Localize ();
	}

}
