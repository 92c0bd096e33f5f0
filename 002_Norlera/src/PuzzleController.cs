/*
 * Manages the jigsaw pieces of NumPuzzles puzzles with NumPieces pieces each, one
 * PuzzlePieceController per global piece index, with all state held in
 * SaveDataController.Instance. Pieces move out of the pool at random, either when earned or when
 * bought with gears at an escalating price. Puzzles are linked to display slots through the save
 * data. CanPlacePiece checks a piece against both the slot and its own puzzle's existing link.
 */
using Norlera.Model;
using System.Collections.Generic;
using UnityEngine;
using Norlera.Controller;

public class PuzzleController {
	/// <summary>
	/// Price of the next bought piece, indexed by the count already bought; twelve entries.
	/// </summary>
	public readonly int[] PiecePrices = { 1, 2, 5, 10, 15, 20, 30, 40, 50, 60, 80, 100 };

	public const int NumPuzzles = 10;
	public const int NumPieces = 6;

	protected List<PuzzlePieceController> m_Pieces;

	/// <summary>
	/// Creates 10 × 6 = 60 pieces, each global index i belonging to puzzle i / 6 at position i % 6.
	/// </summary>
	public PuzzleController () {
        m_Pieces = new List<PuzzlePieceController>();
        for ( ushort i = 0; i < (NumPuzzles * NumPieces); ++i ) {
            m_Pieces.Add( new PuzzlePieceController( i ) );
        }
	}

	public List<PuzzlePieceController> Pieces {
		get {
			return m_Pieces;
		}
		private set {
			m_Pieces = value;
		}
	}

    /// <summary>
    /// One zero entry per piece, the blank per-account piece-state list.
    /// </summary>
    public List<ushort> Create() {
        List<ushort> pzl = new List<ushort>();
        for ( int i = 0; i < m_Pieces.Count; ++i ) {
            pzl.Add( (ushort)0 );
        }
        return pzl;
    }

	/// <summary>
	/// Returns null when no piece is left in the pool; otherwise one pool piece chosen at random is
	/// marked AvailableNew and returned.
	/// </summary>
	public PuzzlePieceController PuzzlePieceAchieved() {
        List<PuzzlePieceController> piecesInPool =
            GetPiecesByState( PuzzlePieceState.InPool );
		PuzzlePieceController pc = null;
		if ( piecesInPool.Count == 0 ) {
			// All scored already.
		}
		else {
			// The int overload of Random.Range excludes the upper bound, so every pool position
			// can be picked.
			pc = piecesInPool[Random.Range( 0, piecesInPool.Count )];
			pc.State = PuzzlePieceState.AvailableNew;
		}
		return pc;
	}

	public List<PuzzlePieceController> GetPiecesByState( PuzzlePieceState state ) {
		List<PuzzlePieceController> pcs = new List<PuzzlePieceController>();
		foreach ( PuzzlePieceController pc in m_Pieces ) {
			if ( pc.State == state ) {
				pcs.Add( pc );
			}
		}
		return pcs;
	}

	/// <summary>
	/// Gets the pieces that aren't in pool or shelf.
	/// </summary>
	/// <returns>The pieces available.</returns>
	public List<PuzzlePieceController> GetPiecesAvailable() {
        List<PuzzlePieceController> pcs = new List<PuzzlePieceController>();
        // The save data supplies global piece indices, used straight as positions in m_Pieces.
        foreach ( ushort i in SaveDataController.Instance.PuzzlePiecesAvailable() ) {
            pcs.Add( m_Pieces[i] );
        }
		return pcs;
	}

	public List<PuzzlePieceController> GetPiecesFromPuzzle( int puzzleIndex ) {
		List<PuzzlePieceController> pcs = new List<PuzzlePieceController>();
		// Puzzle 3 starts at 3 × 6 = 18 and covers pieces 18 through 23.
		int offset = puzzleIndex * NumPieces;
		for ( int i = offset; i < offset + NumPieces; ++i ) {
			pcs.Add( m_Pieces[i] );
		}
		return pcs;
	}

	/// <summary>
	/// Returns -1 if puzzle slot is empty.
	/// </summary>
	/// <param name="puzzleSlot">Puzzle slot.</param>
	/// <returns>Piece index assigned, -1 if none.</returns>
	public int GetPuzzleIndexFromSlot( int puzzleSlot ) {
        return SaveDataController.Instance.GetPuzzleIndexFromSlot( puzzleSlot );
	}

	public void LinkPuzzleIndexWithSlot( int puzzleIndex, int puzzleSlot ) {
        SaveDataController.Instance.LinkPuzzleIndexWithSlot( puzzleIndex, puzzleSlot );
    }
	
	/// <summary>
	/// The piece must sit at the requested position within its puzzle before slots are considered.
	/// </summary>
	public bool CanPlacePiece ( PuzzlePieceController piece, int puzzleSlot, int pieceIndex ) {
		if ( piece.PieceIndex != pieceIndex ) {
			return false;
		}
		int pi = GetPuzzleIndexFromSlot( puzzleSlot );
		// The slot already shows this piece's puzzle.
		if ( piece.PuzzleIndex == pi ) {
			// Piece is already on that slot.
			return true;
		}
		else if ( pi == -1 &&
            SaveDataController.Instance.GetSlotFromPuzzleIndex( piece.PuzzleIndex ) == -1 ) {
			// Piece is not on any puzzle, and neither the slot.
			return true;
		}
		// The slot holds a different puzzle, or this piece's puzzle is already linked to another
		// slot.
		return false;
	}

    /// <summary>
    /// With 3 pieces already bought the price is PiecePrices[3], that is 10; after all 12 are
    /// bought it returns -1.
    /// </summary>
    public int PiecePrice () {
		int index = SaveDataController.Instance.PuzzlePiecesBought;
		if ( index == 12 ) { return -1; }
        return PiecePrices[index];
    }
    public void BuyPiece () {
        GameDataController gdc = DataController.Instance.GameData;
        // The price is read before the bought count is increased, so the piece costs the current
        // step.
        gdc.AccountGlobalController.RemoveGears( PiecePrice() );
        SaveDataController.Instance.PuzzlePiecesBought++;
        // Awards the piece as if earned, drawing it at random from the pool.
        PuzzlePieceAchieved();
        // Saved at once, as a bought upgrade is, so the spent gears and the piece survive a restart.
        gdc.SaveData();
    }
}
