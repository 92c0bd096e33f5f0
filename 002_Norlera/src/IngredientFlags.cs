using System;

/// <summary>
/// Marks on an ingredient's data (CH_IngredientData): golden and rotten, combined as bits.
/// </summary>
[Flags]
public enum IngredientFlags
{
	None = 0,
	Gold = 1,
	Rotten = 2
}
