using System;

namespace Telrotra.Utils.Filter
{
    /// <summary>
    /// A string that passed a filter, with the character ranges that matched the input, in the
    /// order they were added. Ranges are [MatchStart, MatchEnd), so they can be used to highlight
    /// the string.
    /// </summary>
    public class StringFilterMatch
    {
        public struct Match
        {
            public readonly int MatchStart;
            public readonly int MatchEnd;

            public Match(int matchStart, int matchEnd)
            {
                MatchStart = matchStart;
                MatchEnd = matchEnd;
            }
        }

        public string String { get; private set; }
        public Match[] Matches { get; private set; }

        public StringFilterMatch(string str)
        {
            String = str;
            Matches = new Match[0];
        }

        public void AddMatch(int start, int end)
        {
            Match[] grown = Matches;
            Array.Resize(ref grown, grown.Length + 1);
            grown[grown.Length - 1] = new Match(start, end);
            Matches = grown;
        }
    }
}
