/*
 * Adds score setting by id to the leaderboard collection; it returns false when no leaderboard has
 * that id.
 */
namespace uxLib.GameCenter
{
	public class uxLeaderboardsCollection : uxGameCenterObjectsCollection<uxLeaderboard>
	{			
        /// <summary>
        /// The int is widened to long, and a score lower than the current one is ignored by the
        /// Score setter.
        /// </summary>
        public bool SetScore(string id, int score)
        {
            uxLeaderboard lb = Find(id);
            if (lb == null)
                return false;
            lb.Score = score;
            return true;
        }
	}
}
