namespace Norlera.Model
{
	/// <summary>
	/// Saved state of one Stomp level.
	/// </summary>
	public class StompLevel
	{
		public bool   Unlocked;
		public ushort Highscore;
		public bool[] BigCandyCollected;
		public bool[] SecretsFound;

		public StompLevel()
		{
			BigCandyCollected = new bool[0];
			SecretsFound      = new bool[0];
		}
	}
}
