/*
 * Runs the puzzle screen. The player moves through ten puzzle slots, drags pieces from a list onto
 * slots of the shown puzzle, and can buy pieces through a confirm dialog. Awake wires the button,
 * puzzle and list events, and Start builds the list and the first puzzle. Entering a slot during a
 * drag highlights it if PuzzleController accepts the piece. Releasing then places that piece,
 * rebuilds the puzzle and saves; without a highlight, the piece goes back to the list.
 */
using UnityEngine;

using Norlera.Controller;
using Norlera.Model;

public class TR_Puzzle : MonoBehaviour {
	public UIButtonEvent BtnPrevPuzzle;
	public UIButtonEvent BtnNextPuzzle;
	public UILabel       LblPuzzle;
	public UIButtonEvent BtnBuyConfirm;
	public UIButtonEvent BtnBuyCancel;
	public GameObject    ScrnBuy;
	public UILabel       LblBuyAmount;

	private int                    m_PuzzleSlot;
	private UIPuzzleList           m_PuzzleList;
	private UIPuzzle               m_Puzzle;
	/// <summary>
	/// Set only while a slot that accepts the current drag is highlighted. It is cleared when the
	/// highlight stops or after placement, and DragReleaseHandler uses it to choose between placing
	/// and returning the piece.
	/// </summary>
	private PuzzlePieceController  m_HighlightedPiece;

	private GameDataController     m_Data;

	
	private void Awake() {
		m_Data = DataController.Instance.GameData;
		
		m_Puzzle = GetComponentInChildren<UIPuzzle>();
		m_PuzzleSlot  = 0;

		m_PuzzleList = GetComponentInChildren<UIPuzzleList>();
		m_PuzzleList.gameObject.SetActive(true);

		BtnNextPuzzle.OnClickEvent += NextPuzzleHandler;
		BtnPrevPuzzle.OnClickEvent += PrevPuzzleHandler;

		m_Puzzle.PieceEntersSlotEvent += PieceEntersSlotHandler;
		m_Puzzle.HighlightStoppedEvent += HighlightStoppedHandler;

		m_PuzzleList.DragReleaseEvent += DragReleaseHandler;

		BtnBuyConfirm.OnClickEvent += BuyConfirmHandler;
		BtnBuyCancel.OnClickEvent  += BuyCancelHandler;
	}

	private void Start() {
		// The list's Awake, which finds its buy item, has run by now (Awake order across objects is not set).
		m_PuzzleList.BuyPieceItem.StartBuyEvent += StartBuyHandler;
		m_PuzzleList.Create();
		CreatePuzzle();
	}

	private void StartBuyHandler() {
		ScrnBuy.SetActive(true);
		// The price shown is read from PuzzleController when the dialog opens.
		LblBuyAmount.text = m_Data.AccountGlobalController.PuzzleController.PiecePrice().ToString();
	}

	private void BuyConfirmHandler() {
		ScrnBuy.SetActive(false);
		// The dialog closes first, then the piece is bought, and only then is the list told
		// through OnBuyComplete.
		m_Data.AccountGlobalController.PuzzleController.BuyPiece();
		m_PuzzleList.OnBuyComplete();
	}

	private void BuyCancelHandler() {
		ScrnBuy.SetActive(false);
	}

	private void NextPuzzleHandler() {
		// Slots run from 0 to 9, and the label shows slot + 1.
		if (m_PuzzleSlot + 1 < 10) {
			m_PuzzleSlot++;
			CreatePuzzle();
		}
	}

	private void PrevPuzzleHandler() {
		if (m_PuzzleSlot - 1 >= 0) {
			m_PuzzleSlot--;
			CreatePuzzle();
		}
	}

	private void CreatePuzzle() {
		LblPuzzle.text = Localization.Localize("Puzzle") + " " + (m_PuzzleSlot + 1);
		m_Puzzle.Create(m_PuzzleSlot);
	}

	private void PieceEntersSlotHandler(UIPuzzlePiece uiPuzzleSlot) {
		// Slot entries that happen outside a drag are ignored.
		if (!m_PuzzleList.IsDragging) {
			return;
		}

		if (IsSlotAcceptingDrag(uiPuzzleSlot)) {
			uiPuzzleSlot.HighLight();
			TR_AudioManager.Instance.PuzzleHighlight.AS.Play();
			m_HighlightedPiece = m_PuzzleList.DraggingPiece.Controller;
		}
	}

	private void HighlightStoppedHandler() {
		m_HighlightedPiece = null;
	}

	private bool IsSlotAcceptingDrag(UIPuzzlePiece uiPuzzleSlot) {
		return m_Data.AccountGlobalController.PuzzleController.CanPlacePiece(m_PuzzleList.DraggingPiece.Controller, m_PuzzleSlot, uiPuzzleSlot.PieceIndex);
	}

	private void DragReleaseHandler() {
		if (m_HighlightedPiece != null) {
			m_HighlightedPiece.State = PuzzlePieceState.Placed;

			// When the shown puzzle's index is -1, the placed piece's puzzle is linked to this
			// slot before the rebuild.
			if (m_Puzzle.PuzzleIndex == -1) {
				m_Data.AccountGlobalController.PuzzleController.LinkPuzzleIndexWithSlot(m_HighlightedPiece.PuzzleIndex, m_PuzzleSlot);
			}

			m_Puzzle.Create(m_PuzzleSlot);
			// Clearing the piece here keeps a later release without a new highlight from placing
			// it again.
			m_HighlightedPiece = null;
			m_PuzzleList.DraggingPiecePlaced();
			TR_AudioManager.Instance.PuzzlePlace.AS.Play();
			m_Data.SaveData();
		}
		else {
			m_PuzzleList.ReturnDraggingPiece();
		}
	}
}
