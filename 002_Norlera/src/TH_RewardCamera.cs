/*
 * Finds the sibling named like this object minus its last four characters and returns that
 * reward's achievement.
 */
using UnityEngine;

public class TH_RewardCamera : MonoBehaviour {
    public Norlera.Controller.AchievementId LinkedAchievement {
        get {
            Transform reward = transform.parent.FindChild(name.Substring(0, name.Length - 4));
            return reward.GetComponent<TH_Reward>().LinkedAchievement;
        } 
    }
}
