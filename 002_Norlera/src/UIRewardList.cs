/*
 * Lists the rewards of one room as rows cloned from a "RewardEntry" template, placed OffsetY
 * apart. The first Create after the object is enabled plays a scroll hint: the panel jumps by
 * DragDistance, then a Go tween drives DragY from 0 to DragDistance and the DragY setter moves the
 * panel back step by step. OnDisable re-arms the hint for the next time the list is shown.
 */
using System .Collections .Generic ;
using UnityEngine ;
using Norlera .Controller ;

public class UIRewardList :MonoBehaviour 
{
	// CONSTANTS ================
	public int OffsetY =-105;
	public float DragDistance =400 ;


	// ACCESSORS ================
	public float DragY {
		// The setter moves the panel by old minus new. Going from 0 to 100 moves it by -100, so a
		// full tween to 400 cancels the +400 jump made in Create.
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
	/// <summary>
	/// Y of the next row. It is reloaded from the template at the start of each Create.
	/// </summary>
	int m_StartY ;
	UIDraggablePanel m_DragPanel ;
	bool m_ScrollHint ;



	// UNITY ==================
	void Awake ()
	{
		m_Original =transform .FindChild ("RewardEntry") .gameObject ;
		m_DragPanel =transform .parent .GetComponent <UIDraggablePanel >();
		m_ScrollHint =true ;
	}

	void OnDisable ()
	{
		m_ScrollHint =true ;
	}



	// PUBLIC ==================
	public void Create (RoomId roomId )
	{
		m_StartY =(int )m_Original .transform .localPosition .y ;
		List <RewardController >listRewardController =DataController .Instance .GameData .AccountGlobalController .RoomListController .Room (roomId ) .Rewards ;

		m_Original .SetActive (true );
		foreach (Transform child in transform )
		{
			// Every child except the template is destroyed, so repeated calls don't stack rows.
			if (child .gameObject !=m_Original )
			{
				Destroy (child .gameObject );
			}
		}

		foreach (RewardController cont in listRewardController )
		{
			GameObject itemGameObject =(GameObject )Instantiate (m_Original );
			itemGameObject .transform .parent =transform ;
			itemGameObject .transform .localScale =Vector3 .one ;
			itemGameObject .transform .localPosition =new Vector3 (0 ,m_StartY ,0 );

			UIRewardEntry item =itemGameObject .GetComponent <UIRewardEntry >();
			item .Create (cont );

			m_StartY +=OffsetY ;
		}

		m_Original .SetActive (false );
		m_DragPanel .ResetPosition();

		if (m_ScrollHint )
		{
			m_ScrollHint =false ;

			// Sets the field directly, not the property, so resetting to 0 does not move the
			// panel.
			m_DragY =0 ;
			m_DragPanel .MoveRelative (new Vector3 (0 ,DragDistance ,0 ));
			// The tween finds the property by the name "DragY", so the string must match the
			// property name. It starts after 0.4 s and runs for 2 s.
			Go .to (this ,2f ,new GoTweenConfig ()
			    							.floatProp ("DragY" ,DragDistance )
			                                .setDelay (0.4f )
			                                .setEaseType (GoEaseType .QuintOut )
			                );
		}
	}

}
