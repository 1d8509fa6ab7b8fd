using System.Collections.Generic;

public class PlayerData
{
    public string playerName = "You";
    public int money = 0;
    public int highLevel = 0;
    public List<Constants.Achievements.AchievementId> achievements = new List<Constants.Achievements.AchievementId>();
    /// <summary>
    /// Null when there is no game to continue.
    /// </summary>
    public SavedState savedState = null;
}
