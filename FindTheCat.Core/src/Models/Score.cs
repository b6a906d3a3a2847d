/*
 * Plain data holder for one leaderboard entry. The country is an integer, not a name.
 */
namespace FindTheCat.Core.Models
{
    public class Score
    {
        public int no { get; set; }

        public string deviceid { get; set; }

        public string name { get; set; }

        public int score { get; set; }

        public int country { get; set; }
    }
}
