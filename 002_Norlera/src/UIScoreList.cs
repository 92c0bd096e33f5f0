/*
 * Lists score entries for a game and world, cloned from a "ScoreEntry" template and placed OffsetY
 * apart. Start fills world 1 of the selected game unless no game or GL is selected. The first
 * Create after enabling plays a scroll hint: the panel jumps by DragDistance, and a 2 s tween of
 * DragY to DragDistance moves it back. OnDisable re-arms the hint.
 */
using System .Collections .Generic ;
using UnityEngine ;
using Norlera .Controller ;

public class UIScoreList :MonoBehaviour 
{
	// CONSTANTS ================
	public int OffsetY =-105;
	public float DragDistance =400 ;


	// ACCESSORS ================
	public float DragY {
		// The setter moves the panel by old minus new, so tweening from 0 to 400 undoes the +400
		// jump made in Create.
		get
		{
			return m_DragY;
		}
		set 
		{
			var delta =m_DragY -value;
			m_DragY =value;
			m_DragPanel .MoveRelative (new Vector3 (0 ,delta ,0 ));
		}
	}

	// MEMBERS AUTOMATIC ==========
	float m_DragY ;

	GameObject m_Original ;
	int m_StartY ;
	UIDraggablePanel m_DragPanel ;
	bool m_ScrollHint ;



	// UNITY ==================
	void Awake ()
	{
		m_Original =transform .FindChild ("ScoreEntry") .gameObject ;
		m_DragPanel =transform .parent .GetComponent <UIDraggablePanel >();
		m_ScrollHint =true ;
	}

	void Start ()
	{
		// NONE and GL get no automatic list; another caller must invoke Create for them.
		if (GameDataController .SelectedGame !=EnchGameId .NONE 
		    &&GameDataController .SelectedGame !=EnchGameId .GL )
		{
			Create (GameDataController .SelectedGame ,1 );
		}
	}

	void OnDisable ()
	{
		m_ScrollHint =true ;
	}



	// PUBLIC ==================
	public void Create (EnchGameId gameId ,int nWorld )
	{
		m_StartY =(int )m_Original .transform .localPosition .y ;
		List <ScoreEntryController >listScores =DataController .Instance .GameData .GetScoreEntries (gameId ,nWorld );

		m_Original .SetActive (true );
		foreach (Transform child in transform )
		{
			// Only the template survives the clear, so calling Create again replaces the rows.
			if (child .gameObject !=m_Original )
			{
				Destroy (child .gameObject );
			}
		}

		foreach (ScoreEntryController score in listScores )
		{
			GameObject itemGameObject =(GameObject )Instantiate (m_Original );
			itemGameObject .transform .parent =transform ;
			itemGameObject .transform .localScale =Vector3 .one ;
			itemGameObject .transform .localPosition =new Vector3 (0 ,m_StartY ,0 );

			UIScoreEntry item =itemGameObject .GetComponent <UIScoreEntry >();
			item .Create (score );

			m_StartY +=OffsetY ;
		}

		m_Original .SetActive (false );
		m_DragPanel .ResetPosition();

		if (m_ScrollHint )
		{
			m_ScrollHint =false ;

			// Writing the field, not the property, resets the tween start without moving the
			// panel.
			m_DragY =0 ;
			m_DragPanel .MoveRelative (new Vector3 (0 ,DragDistance ,0 ));
			// The tween finds the property by the name "DragY", so renaming the property breaks
			// the hint.
			Go .to (this ,2f ,new GoTweenConfig ()
			    							.floatProp ("DragY" ,DragDistance )
			                                .setDelay (0.4f )
			                                .setEaseType (GoEaseType .QuintOut )
			                );
		}
	}

}
