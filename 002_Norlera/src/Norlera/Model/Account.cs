namespace Norlera.Model
{
	/// <summary>
	/// One profile slot of the save data: the global part and one part per game. All five stay
	/// null until the account is created, so a free slot is one whose AccountGlobalData is null.
	/// </summary>
	public class Account
	{
		public AccountGlobal AccountGlobalData;
		public BrokenEngine  BrokenEngineData;
		public Chef          ChefData;
		public Stomp         StompData;
		public Edison        EdisonData;
	}
}
