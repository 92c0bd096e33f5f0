/*
 * Builds a vertical list of the puzzle pieces the account has available, cloning each row from a
 * template child, and tracks which row the player is dragging. Create rebuilds every row from the
 * data layer, puts the buy-piece row one step below the last piece, and routes each row's press
 * event into PuzzlePressHandler. A press stores the row in DraggingPiece. A release only clears
 * IsDragging and raises DragReleaseEvent, so a listener has to finish the drag with
 * ReturnDraggingPiece or DraggingPiecePlaced.
 */
using System ;
using System .Collections ;
using System .Collections .Generic ;
using Norlera .Controller ;
using UnityEngine ;

public class UIPuzzleList :MonoBehaviour 
{
	// CONSTANTS ==================
	public int OffsetY =-105;


	// MEMBERS FROM UNITY3D =======
	public UILabel LblTotalGears ;


	// CODED MEMBERS ==============
	[HideInInspector ]
	public UIPuzzlePieceListItem DraggingPiece ;

	[HideInInspector ]
	public bool IsDragging ;

	[HideInInspector ]
	public UIBuyPieceListItem BuyPieceItem ;


	// MEMBERS AUTOMATIC ==========
	GameObject m_Original ;
	UIDraggablePanel m_DragPanel ;
	List <UIPuzzlePieceListItem >m_UIPieces ;



	// EVENTS ================

	public event System .Action DragReleaseEvent =( () =>{});



	// UNITY3D =================
	void Awake ()
	{
		BuyPieceItem =GetComponentInChildren <UIBuyPieceListItem >();

		// Template row. It is kept inactive between rebuilds and is skipped when old rows are
		// destroyed.
		m_Original =transform .FindChild ("Piece") .gameObject ;
		m_DragPanel =transform .parent .GetComponent <UIDraggablePanel >();

		DraggingPiece =null ;
		IsDragging =false ;

		UpdateGearCount ();
	}

	void OnDisable ()
	{
	}

	// PRIVATE ==================
	void UpdateGearCount ()
	{
		LblTotalGears .text =DataController .Instance .GameData .AccountGlobalController .Gears () .ToString ();
	}

	// PUBLIC ==================
	public void Create ()
	{
		// Rows start at the template's y and step by OffsetY. With the template at 0, three pieces
		// land at 0, -105 and -210, and the buy row lands at -315.
		int startY =(int )m_Original .transform .localPosition .y ;
		List <PuzzlePieceController >listPuzzlePieceController =DataController .Instance .GameData .AccountGlobalController .PuzzleController .GetPiecesAvailable ();

		// Reverses the returned list in place, so the rows are shown in the opposite order to the
		// controller's list.
		listPuzzlePieceController .Reverse ();


		// The template is active while it is cloned so that the copies come out active. It is
		// switched off again after the loop.
		m_Original .SetActive (true );
		foreach (Transform child in transform )
		{
			// Clears the previous rows but keeps the template and the buy row, which are reused.
			if (child .gameObject !=m_Original &&child .gameObject !=BuyPieceItem .gameObject )
			{
				Destroy (child .gameObject );
			}
		}

		foreach (PuzzlePieceController cont in listPuzzlePieceController )
		{
			GameObject itemGameObject =(GameObject )Instantiate (m_Original );
			itemGameObject .transform .parent =transform ;
			itemGameObject .transform .localScale =Vector3 .one ;
			itemGameObject .transform .localPosition =new Vector3 (0 , startY , 0 );

			UIPuzzlePieceListItem uiPiece =itemGameObject .GetComponent <UIPuzzlePieceListItem >();
			// Mesh and material are looked up by the piece's own indices. startY becomes the row's
			// home Y, which ReturnDraggingPiece tweens back to.
			uiPiece .Create (cont ,UIPuzzleHelper .Instance .PuzzlePieceMeshes [cont .PieceIndex ],UIPuzzleHelper .Instance .PuzzleMaterials [cont .PuzzleIndex ], startY );
			// uiPiece is declared inside the loop, so each lambda captures its own row.
			uiPiece .GetComponentInChildren <UIButtonEvent >() .OnPressEvent +=(bool isPressed ) =>
			{
				PuzzlePressHandler (uiPiece ,isPressed );
			};

			startY +=OffsetY ;
		}

		BuyPieceItem .transform .localPosition =new Vector3 (0 , startY , 0 );

		BuyPieceItem .UpdateState ();


		m_Original .SetActive (false );
		// The panel is reset after the rows change so that scrolling fits the new content.
		m_DragPanel .ResetPosition ();
	}

	// PUBLIC ==================
	public void OnBuyComplete ()
	{
		// Rebuilds the list so the bought piece appears, then refreshes the gear total.
		Create ();
		UpdateGearCount ();
	}

	// EVENTS ==================
	void PuzzlePressHandler (UIPuzzlePieceListItem uiItem ,bool isPressed )
	{
		if (isPressed )
		{
			// While a piece is held, presses on other rows are ignored.
			if (DraggingPiece ==null )
			{
				uiItem .OnGrab ();

				DraggingPiece =uiItem ;
				IsDragging =true ;
			}
		}
		else 
		{
			// Release leaves DraggingPiece set so the release listener can still decide what
			// happens to it.
			IsDragging =false ;
			DragReleaseEvent ();
		}
	}

	/// <summary>
	/// Requires DraggingPiece to be set. It stops cursor following, slides the row to its home Y
	/// over 0.2 s, and after the same delay undoes the grab lift and clears DraggingPiece, which
	/// allows a new grab.
	/// </summary>
	public void ReturnDraggingPiece ()
	{
		DraggingPiece .CursorEnabled =false ;
		DraggingPiece .transform .localPositionTo (0.2f ,new Vector3 (0 ,DraggingPiece .OriginalY ,0 ));
		StartCoroutine (WaitAndCallCR (0.2f ,() =>
		                               
		{
			DraggingPiece .OnSnapBack ();
			DraggingPiece =null ;
		}
		                               )
		                );
	}

	public void DraggingPiecePlaced ()
	{
		// The row is hidden at once, then the list is rebuilt from the data.
		DraggingPiece .gameObject .SetActive (false );

		Create ();
	}

	// COROUTINES ================
	IEnumerator WaitAndCallCR (float delay ,Action action )
	{
		// Scaled game time is used, so the delay stretches if timeScale is reduced.
		yield return new WaitForSeconds (delay );
		action ();
	}

}
