/*
 * Represents one row of the piece list: a piece mesh, its shadow, a "new" label and a cursor
 * component. Create gives the row its own copy of the mesh and records its home Y. OnGrab and
 * OnSnapBack are mirror operations: they shift the piece and shadow 10 units in local z, tween
 * both between GrabScale and RegularScale over 0.15 s, and play a sound.
 */
using System .Collections .Generic ;
using UnityEngine ;
using Norlera .Controller ;

public class UIPuzzlePieceListItem :MonoBehaviour 
{
	// CONST =========
	const float RegularScale =16.5f ;
	/// <summary>
	/// Resting and grabbed uniform scales. The tweens move between these two values.
	/// </summary>
	const float GrabScale =20f ;

	// MEMBERS AUTOMATIC ==========
	Transform m_TfPiece ;
	Transform m_TfShadow ;
	float m_OriginalY ;
	UICursorNoSprite m_UICursor ;
	UILabel m_LblNew ;

	[HideInInspector ]
	public PuzzlePieceController Controller ;


	// ACCESSORS ================
	public float OriginalY {
		get
		{
			return m_OriginalY ;
		}
	}

	public bool CursorEnabled {
		get 
		{
			return m_UICursor .enabled ;
		}
		set 
		{
			m_UICursor .enabled =value ;
		}
	}


	void Awake ()
	{
		m_TfPiece =transform .FindChild ("Piece");
		m_TfShadow =transform .FindChild ("PieceShadow");
		m_UICursor =GetComponent <UICursorNoSprite >();
		m_LblNew =GetComponentInChildren <UILabel >();
	}



	// PUBLIC ====================
	public void Create (PuzzlePieceController controller ,Mesh mesh ,Material mat ,float originalY)
	{
		Controller =controller ;

		// A single cloned mesh drives the piece filter, the shadow filter and the MeshCollider, so
		// the collider matches what is drawn.
		Mesh clonemesh =(Mesh )Instantiate (mesh );
		m_TfPiece .GetComponent <MeshFilter >().mesh =clonemesh ;
		m_TfShadow .GetComponent <MeshFilter >().mesh =clonemesh ;
		(m_TfPiece .collider as MeshCollider ) .sharedMesh =clonemesh ;
		m_TfPiece .renderer .material =mat ;
		m_OriginalY =originalY ;

		// The label is shown only when the state was AvailableNew. The state is then overwritten
		// below, so the next rebuild hides the label.
		m_LblNew .enabled =controller .State ==PuzzlePieceState .AvailableNew ;

		controller .State =PuzzlePieceState .AvailableStandard ;
	}

	public void OnGrab ()
	{
		m_LblNew .enabled =false ;

		// The cursor is turned off again by OnSnapBack and by ReturnDraggingPiece.
		m_UICursor .enabled =true ;

		// lift up piece in z
		m_TfPiece .SetLocalZ (m_TfPiece .localPosition .z -10 );
		m_TfPiece .scaleTo (0.15f ,GrabScale );

		m_TfShadow .SetLocalZ (m_TfShadow .localPosition .z -10 );
		m_TfShadow .scaleTo (0.15f ,GrabScale );

		TR_AudioManager .Instance .PuzzlePick .AS .Play ();
	}

	/// <summary>
	/// Undoes OnGrab. Calls must stay paired, because an unpaired call leaves the piece 10 units
	/// off its resting z.
	/// </summary>
	public void OnSnapBack ()
	{
		m_UICursor .enabled =false ;

		// put piece back down in z
		m_TfPiece .SetLocalZ (m_TfPiece .localPosition .z +10 );
		m_TfPiece .scaleTo (0.15f ,RegularScale );

		m_TfShadow .SetLocalZ (m_TfShadow .localPosition .z +10 );
		m_TfShadow .scaleTo (0.15f ,RegularScale );

		MenuAudioManager .Instance .Return .AS .Play ();
	}
}
