/*
 * Views one puzzle piece by its global index, with its state read from and written to
 * SaveDataController.Instance. Index 13 splits into puzzle 13 / 6 = 2 and position 13 % 6 = 1.
 */
using UnityEngine;
using Norlera.Controller;

public class PuzzlePieceController {
	private ushort m_Index;
	
	public PuzzlePieceController (ushort index) {
		m_Index = index;
    }

    /// <summary>
    /// Stored as a ushort in the save data and cast to PuzzlePieceState on every access.
    /// </summary>
    public PuzzlePieceState State {
		get {
            return (PuzzlePieceState)SaveDataController.Instance.PuzzlePieceState( m_Index );
		}
		set {
            SaveDataController.Instance.SetPuzzlePieceState( m_Index, (ushort)value );
        }
    }
	public int PuzzleIndex {
		get {
			return m_Index / PuzzleController.NumPieces;
		}
	}
	public int PieceIndex {
		get {
			return m_Index % PuzzleController.NumPieces;
		}
	}
}
