/*
 * Lets inspector or animation events unlock an achievement or add 1 to its cached progress, using
 * a serialized stat name; a goal of zero or less becomes 50.
 */
using UnityEngine;

public class Achievement_Shortcut : MonoBehaviour {
    [Header("Optional")]
    [SerializeField] string progressID;
    [SerializeField] int progressGoal;

    public void Achievement_Unlock(string id) {
        AchievementManager.Achievement_Unlock(id);
    }

    public void Achievement_CachedProgress_Increase(string id) {
        if (progressGoal <= 0) {
            progressGoal = 50;
        }

        AchievementManager.Achievement_CachedProgress_Increase(id,progressID,progressGoal,1);
    }
}
