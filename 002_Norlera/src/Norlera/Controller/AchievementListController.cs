/*
 * Holds one AchievementController per AchievementId, in the order Enum.GetValues returns them, and
 * answers lookups, unlock attempts and per-game counts over that list. Lookup by id uses the id's
 * numeric value as its list position.
 */
using System;
using System.Collections.Generic;

namespace Norlera.Controller
{
	public class AchievementListController
	{
		protected List<AchievementController> m_Achievements;
		
		public AchievementListController()
		{
			m_Achievements             = new List<AchievementController>();
			foreach (AchievementId id in Enum.GetValues(typeof(AchievementId)))
			{
				m_Achievements.Add(new AchievementController(id));
			}
		}

		public List<AchievementController> Achievements
		{
			get { return m_Achievements; }
			private set { m_Achievements = value; }
		}

		public List<Norlera.Model.Achievement> Create()
		{
			// The capacity argument only reserves space; each Insert at the id's numeric value
			// needs that value to be no more than the count so far, or List.Insert throws.
			List<Norlera.Model.Achievement> data = new List<Norlera.Model.Achievement>(Enum.GetValues(typeof(AchievementId)).Length);
			foreach (AchievementController achievementController in m_Achievements)
			{
				data.Insert(Convert.ToInt16(achievementController.Id), achievementController.Create());
			}
			return data;
		}

		public AchievementController Achievement(AchievementId id)
		{
			// The list position equals the numeric value only when the enum's values run
			// consecutively from zero.
			return m_Achievements[Convert.ToInt16(id)];
		}

		public bool TryUnlock(AchievementId id, Func<bool> check)
		{
			return Achievement(id).TryUnlock(check);
		}

		public List<AchievementController> AchievementsForGame(EnchGameId gameId)
		{
			List<AchievementController> achievementsForGame = new List<AchievementController>();
			foreach (AchievementController achievementController in m_Achievements)
			{
				if (achievementController.GameId == gameId)
				{
					achievementsForGame.Add(achievementController);
				}
			}
			
			return achievementsForGame;
		}

		/// <summary>
		/// Adds to the caller's counters instead of resetting them, so pass zeroes to get one
		/// game's figures; three BE achievements with one unlocked add 1 and 3.
		/// </summary>
		public void FetchAchievementCountForGame(EnchGameId gameId, ref int numAchieved, ref int numTotal)
		{
			foreach (AchievementController achievementController in m_Achievements)
			{
				if (achievementController.GameId == gameId)
				{
					++numTotal;

					if (achievementController.AchievementUnlocked())
					{
						++numAchieved;
					}
				}
			}
		}
	}
}
