/*
 * Records integer stat adjustments keyed by name in four separate registries: monsters, monster
 * clothing, survivors and survivor clothing. Each Rebalance call creates the inner per-name
 * dictionary on first use. It then stores the difference for that stat only if no difference is
 * stored yet.
 */
using System.Collections.Generic;

namespace Competitive
{
    public static class Balance
    {
        public static class Monsters
        {
            /// <summary>
            /// For example, Rebalance("x", s, 5) followed by Rebalance("x", s, -2) keeps 5, because
            /// the second call is skipped rather than overwriting or summing.
            /// </summary>
            public static void Rebalance(string monster, MonsterStats stat, int difference)
            {
                if (!Differences.ContainsKey(monster)) Differences.Add(monster, new Dictionary<MonsterStats, int>());
                if (!Differences[monster].ContainsKey(stat)) Differences[monster].Add(stat, difference);
            }

            /// <summary>
            /// The outer key is the name, the inner key the stat, and the value the first
            /// difference registered.
            /// </summary>
            public static Dictionary<string, Dictionary<MonsterStats, int>> Differences = new Dictionary<string, Dictionary<MonsterStats, int>>();

            public static class Clothing
            {
                /// <summary>
                /// Here Differences resolves to Clothing's own field, so clothing entries never mix
                /// with monster entries of the same name.
                /// </summary>
                public static void Rebalance(string clothing, MonsterStats stat, int difference)
                {
                    if (!Differences.ContainsKey(clothing)) Differences.Add(clothing, new Dictionary<MonsterStats, int>());
                    if (!Differences[clothing].ContainsKey(stat)) Differences[clothing].Add(stat, difference);
                }

                public static Dictionary<string, Dictionary<MonsterStats, int>> Differences = new Dictionary<string, Dictionary<MonsterStats, int>>();
            }
        }
        
        public static class Survivors
        {
            /// <summary>
            /// Same first-value-wins rule as the monster registry, with SurvivorStats keys.
            /// </summary>
            public static void Rebalance(string survivor, SurvivorStats stat, int difference)
            {
                if (!Differences.ContainsKey(survivor)) Differences.Add(survivor, new Dictionary<SurvivorStats, int>());
                if (!Differences[survivor].ContainsKey(stat)) Differences[survivor].Add(stat, difference);
            }

            public static Dictionary<string, Dictionary<SurvivorStats, int>> Differences = new Dictionary<string, Dictionary<SurvivorStats, int>>();

            public static class Clothing
            {
                /// <summary>
                /// Writes to Survivors.Clothing.Differences, not Survivors.Differences.
                /// </summary>
                public static void Rebalance(string clothing, SurvivorStats stat, int difference)
                {
                    if (!Differences.ContainsKey(clothing)) Differences.Add(clothing, new Dictionary<SurvivorStats, int>());
                    if (!Differences[clothing].ContainsKey(stat)) Differences[clothing].Add(stat, difference);
                }

                public static Dictionary<string, Dictionary<SurvivorStats, int>> Differences = new Dictionary<string, Dictionary<SurvivorStats, int>>();
            }
        }
    }
}
