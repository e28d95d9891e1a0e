/*
 * Sums amounts per achievement name in one shared instance; a new name starts from zero, so two
 * Add(name, 1) calls give 2.
 */
using System.Collections.Generic;

public class AchievementUpdater
{
    public static readonly AchievementUpdater Instance = new AchievementUpdater();
    public readonly Dictionary<string, int> counts = new Dictionary<string, int>();

    public void Add(string achievement, int amount)
    {
        int count;
        counts.TryGetValue(achievement, out count);
        counts[achievement] = count + amount;
    }
}
