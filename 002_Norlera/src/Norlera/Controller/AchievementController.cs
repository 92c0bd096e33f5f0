/*
 * Wraps one achievement id and takes the game it belongs to from the first two characters of the
 * id's name. Its unlocked state is read and set in the save through SaveDataController.
 */
using System;

namespace Norlera.Controller
{
	public class AchievementController
	{
		private AchievementId m_Id;
		private EnchGameId    m_GameId;

		public AchievementController(AchievementId id)
		{
			// BE_Lucky gives the prefix BE, which parses to EnchGameId.BE; Enum.Parse throws if
			// the first two characters are not an EnchGameId member.
			string prefix = id.ToString().Substring(0, 2);
			EnchGameId gameId = (EnchGameId)Enum.Parse(typeof(EnchGameId), prefix);

			m_Id     = id;
			m_GameId = gameId;
		}

		public AchievementId Id
		{
			get { return m_Id; }
			private set { m_Id = value; }
		}

		public Norlera.Model.Achievement Create()
		{
			Norlera.Model.Achievement data = new Norlera.Model.Achievement();
			return data;
		}

		public EnchGameId GameId
		{
			get
			{
				// A stored NONE is replaced by parsing the prefix again, and the result is cached
				// in m_GameId.
				if (m_GameId == EnchGameId.NONE)
				{
					m_GameId = (EnchGameId)Enum.Parse(typeof(EnchGameId), m_Id.ToString().Substring(0, 2));
				}
				
				return m_GameId;
			}
			private set { m_GameId = value; }
		}

		public string StringId
		{
			get { return m_Id.ToString(); }
		}

		public bool AchievementUnlocked()
		{
			return SaveDataController.Instance.AchievementUnlocked(m_Id);
		}

		public bool TryUnlock(Func<bool> check)
		{
			// The && short-circuits, so check never runs for an achievement that is already
			// unlocked; true means this call did the unlock.
			if (!AchievementUnlocked() && check())
			{
				UnlockAchievement();
				return true;
			}

			return false;
		}

		private void UnlockAchievement()
		{
			SaveDataController.Instance.UnlockAchievement(m_Id);
		}
	}
}
