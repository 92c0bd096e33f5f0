namespace Norlera.Model
{
	/// <summary>
	/// Saved state of one Chef level.
	/// </summary>
	public class ChefLevel
	{
		public bool   Unlocked;
		public ushort Highscore;
	}
}
