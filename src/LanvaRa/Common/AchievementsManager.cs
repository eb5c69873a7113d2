/*
 * Keeps achievements keyed by id once the social service delivers them, and pushes count changes
 * back to that service and to analytics. Loading clears the table and fills it only in the social
 * callback, so updates made before that callback arrives find nothing and are dropped.
 */
using System.Collections.Generic;
using UnityEngine;

namespace LanvaRa.Common
{
	public class AchievementsManager : IAchievementsManager
	{
		protected Dictionary<string, Achievement> _categorizedAchievements;

		public void LoadAchievements(List<Achievement> achievements)
		{
			_categorizedAchievements = new Dictionary<string, Achievement>();
			
			ServiceManager.SocialManager.LoadAchievementsFromSocial(HandleLoadAchievementsFromSocial);
		}

		/// <summary>
		/// The count replaces the stored one rather than adding to it, and achievements already
		/// unlocked are left untouched. Incremental ones report their progress percentage, e.g. a
		/// count of 20 toward GreaterOrEqual 50 sends 40; non-incremental ones report nothing until
		/// they unlock.
		/// </summary>
		public void UpdateAchievement(string id, int count)
		{
			if (_categorizedAchievements != null && _categorizedAchievements.TryGetValue(id, out var achievement))
			{
				if (!achievement.Unlocked)
				{
					achievement.CurrentCount = count;
					
					Debug.Log(achievement.Id + " count: " + achievement.CurrentCount + " progress: " + achievement.Progress + " is unlocked: " + achievement.Unlocked);
					
					// Unlock is decided by the achievement's condition, not by Progress reaching 100.
					if (achievement.Unlocked)
					{
						ServiceManager.SocialManager.UpdateAchievementAtSocial(achievement.GsId, 100);  //unlock achievement
						ServiceManager.AnalyticsManager.LogAchievementUnlock(achievement.Id);
					}
					else if (achievement.Incremental)
					{
						ServiceManager.SocialManager.UpdateAchievementAtSocial(achievement.GsId, achievement.Progress); //increment achievement
					}
                }
			}
		}
		
		private void Save(List<Achievement> achievements, string fileName)
		{
			int count = achievements.Count;
			for (int i = 0; i < count; i++)
			{
				Achievement achievement = achievements[i];
				
				// When two entries share an id, the first one kept wins and later ones are skipped
				// instead of throwing.
				if (!_categorizedAchievements.ContainsKey(achievement.Id))
				{
					_categorizedAchievements.Add(achievement.Id, achievement);
				}
			}
		}

		private void HandleLoadAchievementsFromSocial(List<Achievement> achievements)
		{
			Save(achievements, "Achievements.txt");
		}
	}
}
