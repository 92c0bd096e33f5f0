using System;
using System.Collections.Generic;
using UnityEngine;
using Norlera.Controller;

/// <summary>
/// The puzzle board of one slot: its six UIPuzzlePiece slots (numbered by child order) show the
/// placed pieces of the puzzle linked to the slot, and their drag events are passed on.
/// </summary>
public class UIPuzzle : MonoBehaviour
{
	// EVENTS ================
	public event Action<UIPuzzlePiece> PieceEntersSlotEvent = ((UIPuzzlePiece uiPiece) => {});
	public event Action HighlightStoppedEvent = (() => {});

	// MEMBERS AUTOMATIC ==========
	UIPuzzlePiece[] m_Slots;
	int m_PuzzleIndex = -1;

	// ACCESSORS ================
	/// <summary>The puzzle shown, -1 while the slot has none.</summary>
	public int PuzzleIndex {
		get { return m_PuzzleIndex; }
	}

	void Awake()
	{
		m_Slots = GetComponentsInChildren<UIPuzzlePiece>();
		for (int i = 0; i < m_Slots.Length; ++i)
		{
			m_Slots[i].PieceIndex = i;
			m_Slots[i].PieceEntersSlotEvent += (UIPuzzlePiece uiPiece) => PieceEntersSlotEvent(uiPiece);
			m_Slots[i].HighlightStoppedEvent += () => HighlightStoppedEvent();
		}
	}

	// PUBLIC ====================
	public void Create(int puzzleSlot)
	{
		PuzzleController puzzles = DataController.Instance.GameData.AccountGlobalController.PuzzleController;
		m_PuzzleIndex = puzzles.GetPuzzleIndexFromSlot(puzzleSlot);

		List<PuzzlePieceController> pieces = m_PuzzleIndex == -1 ? null : puzzles.GetPiecesFromPuzzle(m_PuzzleIndex);
		foreach (UIPuzzlePiece slot in m_Slots)
		{
			if (pieces == null)
			{
				slot.Reset();
			}
			else
			{
				slot.Create(pieces[slot.PieceIndex]);
			}
		}
	}
}
