/*
 * An immutable record of one user's score and rank on a leaderboard, compared by value;
 * ScoreService builds one with rank -1 when a score was stored only locally.
 */
using Telrotra.Utils.Users;

namespace Telrotra.Utils.Score
{
    public class UserScore 
    {
        private IUser user;
        public IUser User { get { return user; } }

        private int score;
        public int Score { get { return score; } }

        private int rank;
        public int Rank { get { return rank; } }

        public UserScore (IUser user, int score, int rank)
        {
            this.user = user;
            this.score = score;
            this.rank = rank;
        }

        // Debug.Log friendly print.
        public override string ToString()
        {
            return string.Format ("[UserScore: User={0}, Score={1}, Rank={2}]", User.FullName, Score, Rank);
        }

        public override bool Equals(object obj)
        {
            var item = obj as UserScore;
            if (item == null)
            {
                return false;
            }
            // The user is compared with == on the IUser interface, which is reference equality, so
            // two separate user objects never match here.
            return item.score == score && item.user == user && item.rank == rank;
        }

        public override int GetHashCode()
        {
            // The three hashes are combined by XOR, so score 3 rank 1 and score 1 rank 3 for one
            // user hash alike, while Equals still tells them apart.
            return score.GetHashCode() ^ user.GetHashCode() ^ rank.GetHashCode();
        }
    }
}
