/*
 * Converts a point total into a rank from 20 down to 1 plus leftover pips, and formats a stored
 * rank as tagged text chosen by its band of four ranks.
 */
using MelonLoader;

namespace Competitive
{
	public static class Rank
	{
        #region Variables
        /// <summary>
        /// Indexed by rank, this gives how many pips each rank needs before moving up; ranks 0 and
        /// 1 hold 0.
        /// </summary>
        public static int[] Thresholds = new int[] { 0, 0, 5, 5, 5, 5, 5, 5, 5, 5, 5, 5, 5, 4, 4, 4, 4, 4, 4, 3, 3 };
        #endregion
        #region Methods
        public static string Display(int storedRank)
        {
            // Stored ranks carry a 1000 offset, so 1100 becomes 100 points, which is rank 19 with
            // 1 pip.
            int rank = Rank.Calculate(storedRank - 1000)[0];
            if (rank >= 17 && rank <= 20) return $"[ab713c]Rank {rank}[-]";
            if (rank >= 13 && rank <= 16) return $"[ffd65a]Rank {rank}[-]";
            if (rank >= 9 && rank <= 12) return $"[199b1e]Rank {rank}[-]";
            if (rank >= 5 && rank <= 8) return $"[ac3ee3]Rank {rank}[-]";
            if (rank >= 1 && rank <= 4) return $"[ff0000]Rank {rank}[-]";
            return "Unknown";
        }

        /// <summary>
        /// Rank 20 is the lowest; each full rank's worth of points (pips times 25) lifts one rank.
        /// 250 points clears ranks 20 and 19 (75 each) and rank 18 (100), giving rank 17 with 0 pips.
        /// </summary>
        public static int[] Calculate(int points)
        {
            int rank = 20;
            while (points > 0)
            {
                // Rank 1's threshold is 0, which would always pass the check below and step down
                // to rank 0, so the loop stops here and all remaining points become pips.
                if (rank == 1)
                {
                    break;
                }
                if (points >= (Thresholds[rank] * 25))
                {
                    points -= (Thresholds[rank] * 25);
                    rank--;
                }
                else
                {
                    break;
                }
            }
            return new int[] { rank, points / 25 };
        }
        #endregion
    }
}
