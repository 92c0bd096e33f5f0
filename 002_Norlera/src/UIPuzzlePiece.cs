/*
 * Represents one slot on the puzzle board. Its renderer stays hidden until the slot is highlighted
 * or holds a placed piece. A TriggerUpwards child reports colliders tagged "Draggable": an entry
 * raises PieceEntersSlotEvent, and an exit removes the highlight and raises HighlightStoppedEvent,
 * but only if HighLight was called. Create shows the puzzle's material when the piece is Placed,
 * and otherwise resets the slot to the hidden highlight material.
 */
using System ;
using System .Collections .Generic ;
using Norlera .Controller ;
using UnityEngine ;

public class UIPuzzlePiece :MonoBehaviour 
{
	// EVENTS ================
	public event Action <UIPuzzlePiece >PieceEntersSlotEvent =((UIPuzzlePiece uiPiece ) =>{});
	/// <summary>
	/// Both events start with empty handlers, so raising them needs no null check.
	/// </summary>
	public event Action HighlightStoppedEvent =(() =>{});



	// CODED MEMBERS ==============
	public int PieceIndex ;



	// MEMBERS AUTOMATIC ==========
	PuzzlePieceController m_Controller ;
	bool m_IsHighlighted ;


	// UNITY ======================
	void Awake ()
	{
		renderer .enabled =false ;
		GetComponentInChildren <TriggerUpwards >() .OnTriggerEnterEvent +=TriggerEnterHandler ;
		GetComponentInChildren <TriggerUpwards >() .OnTriggerExitEvent +=TriggerExitHandler ;
	}

	void TriggerEnterHandler (object sender ,Collider other )
	{
		if (other .tag =="Draggable" )
		{
			// Entering does not highlight the slot by itself; a listener decides whether to call
			// HighLight.
			PieceEntersSlotEvent (this );
		}
	}

	void TriggerExitHandler (object sender ,Collider other )
	{
		if (other .tag =="Draggable" )
		{
			// Exits that were not preceded by HighLight change nothing, so a placed slot stays
			// visible.
			if (m_IsHighlighted )
			{
				renderer .enabled =false ;
				m_IsHighlighted =false ;
				HighlightStoppedEvent ();
			}
		}
	}


	// PUBLIC ====================
	public void Create (PuzzlePieceController controller )
	{
		m_Controller =controller ;

		if (controller .State ==PuzzlePieceState .Placed )
		{
			ShowPlaced ();
		} else
		{
			Reset ();
		}
	}

	public void Reset ()
	{
		renderer .enabled =false ;
		// Restores the highlight material so that a later HighLight shows the highlight and not
		// the puzzle texture.
		renderer .material =UIPuzzleHelper .Instance .HighlightMaterial ;
	}

	void ShowPlaced ()
	{
		// Clearing the flag keeps a later trigger exit from hiding the placed piece.
		m_IsHighlighted =false ;
		renderer .enabled =true ;
		renderer .material =UIPuzzleHelper .Instance .PuzzleMaterials [m_Controller .PuzzleIndex ];

	}

	public void HighLight ()
	{
		renderer .enabled =true ;
		m_IsHighlighted =true ;
	}
}
