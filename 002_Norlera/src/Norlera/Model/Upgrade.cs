namespace Norlera.Model
{
	/// <summary>
	/// Saved state of one upgrade; its id is its position in the game's list.
	/// </summary>
	public class Upgrade
	{
		public bool Purchased;
	}
}
