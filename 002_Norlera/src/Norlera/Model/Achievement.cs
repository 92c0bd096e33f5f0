namespace Norlera.Model
{
	/// <summary>
	/// Saved state of one achievement; its AchievementId is its position in the list.
	/// </summary>
	public class Achievement
	{
		public bool Achieved;
	}
}
