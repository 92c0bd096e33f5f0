/*
 * Fills one row of the score table: the level number, the player's score and star, and the other
 * player's score, name and star. A score of 0 or less counts as no score. The player then shows
 * "-" with no star, and the other side shows empty text with no star. The higher score is tinted
 * ClrWinScore, and a tie goes to the player.
 */
using UnityEngine ;

using Norlera .Controller ;

public class UIScoreEntry :MonoBehaviour 
{
	// CONSTANTS ================
	public const float DisabledAlpha =0.6f ;


	// MEMBERS FROM UNITY3D =======
	public Color ClrWinScore =Color .yellow ;


	// MEMBERS AUTOMATIC ==========
	UILabel m_LblLevelNum ;
	UILabel m_LblPlayerScore ;
	UILabel m_LblOtherScore ;
	UILabel m_LblOtherName ;
	UIStar m_StarPlayer ;
	UIStar m_StarOther ;


	// UNITY ==================
	void Awake ()
	{
		m_LblLevelNum =transform .FindChild ("LblLevelNum") .GetComponent <UILabel >();
		m_LblPlayerScore =transform .FindChild ("LblPlayerScore") .GetComponent <UILabel >();
		m_LblOtherScore =transform .FindChild ("LblOtherScore") .GetComponent <UILabel >();
		m_LblOtherName =transform .FindChild ("LblOtherName") .GetComponent <UILabel >();
		m_StarPlayer =transform .FindChild ("UIStarPlayer") .GetComponent <UIStar >();
		m_StarOther =transform .FindChild ("GrpStarOther") .FindChild ("UIStarOther") .GetComponent <UIStar >();
	}


	// PUBLIC ==================
	public void Create (ScoreEntryController controller )
	{
		m_StarPlayer .SetGameId (controller .GameId );
		
		m_LblLevelNum .text =controller .NumLevel .ToString ();

		// This is computed before the no-score checks. Player 0 against other 500 tints the other
		// score. Player 300 against other 0 tints the player. Both 0 tints nothing, because the
		// player branch shows "-".
		bool playerWins =controller .PlayerScore >=controller .OtherScore ;

		if (controller .PlayerScore <=0 )
		{
			m_LblPlayerScore .text ="-";
			ShowStar (StarType .None ,m_StarPlayer ,controller );
		}
		else 
		{
			m_LblPlayerScore .text =controller .FormatScore (controller .PlayerScore );

			if (playerWins )
			{
				m_LblPlayerScore .color =ClrWinScore;
			}

			ShowStar (controller .PlayerStar ,m_StarPlayer ,controller );
		}

		// The other side's name is shown only when it has a score.
		if (controller .OtherScore >0 )
		{
			m_LblOtherScore .text =controller .FormatScore (controller .OtherScore );
			m_LblOtherName .text =controller .OtherName ;

			if (!playerWins )
			{
				m_LblOtherScore .color =ClrWinScore;
			}

			ShowStar (controller .OtherStar ,m_StarOther ,controller );
		}
		else 
		{
			ShowStar (StarType .None ,m_StarOther ,controller );
			m_LblOtherName .text =string.Empty ;
			m_LblOtherScore .text =string.Empty ;
		}
	}

	void ShowStar (StarType star ,UIStar uiStar ,ScoreEntryController controller )
	{
		uiStar .SetStar (star );
	}
}
