using System.Collections.Generic;

namespace Norlera.Model
{
	/// <summary>
	/// Saved state of one Broken Engine world and its levels.
	/// </summary>
	public class BrokenEngineWorld
	{
		public bool Unlocked;
		public List<BrokenEngineLevel> Levels;

		public BrokenEngineWorld()
		{
			Levels = new List<BrokenEngineLevel>();
		}
	}
}
