/*
 * Holds SortBy and FilterBy choices, an int Limit, a nullable Offset that may be left unset, and
 * an array of friend ids.
 */
namespace RaceCentral.Azure.Models
{
    public class ResponseScoreFilter
    {
        public ResponseScoreFilter()
        {
        }

        public SortBy SortBy { get; set; }

        public FilterBy FilterBy { get; set; }

        public int Limit { get; set; }

        public int? Offset { get; set; }

        public string[] FriendIds { get; set; }
    }
}
