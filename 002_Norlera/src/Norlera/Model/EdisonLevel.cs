namespace Norlera.Model
{
	/// <summary>
	/// Saved state of one Edison level.
	/// </summary>
	public class EdisonLevel
	{
		public bool   Unlocked;
		public ushort Highscore;
		public bool   SecretItemFound;
	}
}
