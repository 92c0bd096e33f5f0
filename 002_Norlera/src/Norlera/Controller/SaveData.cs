/*
 * Holds a fixed number of account slots, each filled with a new Account.
 */
using Norlera.Model;
using UnityEngine;

namespace Norlera.Controller
{
	public class SaveData
	{
		public Account[] Accounts;
		public int ActiveAccountIndex;

		public SaveData(int maxAccounts)
		{
			Accounts = new Account[maxAccounts];
			for(int i = 0; i < maxAccounts; i++)
			{
				Account account = new Account();
				Accounts[i] = account;
			}
			// -1 means no active account; ActiveAccount throws until an index is set.
			ActiveAccountIndex = -1;
		}

		public Account ActiveAccount { get { return Accounts[ActiveAccountIndex]; } }
	}
}
