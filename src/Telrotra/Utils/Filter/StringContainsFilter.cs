/*
 * Keeps the candidates that contain the input as a substring, using ordinal comparison with
 * optional case-insensitivity, and marks the rightmost occurrence as the match range; a null or
 * empty input returns every candidate without ranges.
 */
using System;
using System.Collections.Generic;

namespace Telrotra.Utils.Filter
{
    public class StringContainsFilter : IStringFilter
    {
        public StringFilterMatch[] Filter(string[] match, string input, bool caseSensitive)
        {
            if (match == null) { throw new ArgumentNullException("match"); }
            // An empty candidate array returns an empty result before the input is looked at; a
            // null array throws.
            if (match.Length == 0) { return new StringFilterMatch[0]; }

            if (String.IsNullOrEmpty(input))
            {
                StringFilterMatch[] all = new StringFilterMatch[match.Length];

                for (int i = 0; i < match.Length; i++)
                {
                    all[i] = new StringFilterMatch(match[i]);
                }

                return all;
            }

            List<StringFilterMatch> inputMatches = new List<StringFilterMatch>(match.Length);

            //match patterns
            for (int i = 0; i < match.Length; i++)
            {
                StringComparison comparison = caseSensitive ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase;
                // Rightmost occurrence: candidate "abcabc" with input "bc" gives the range 4 to 6.
                int index = match[i].LastIndexOf(input, comparison);
                if (index != -1)
                {
                    StringFilterMatch filterMatch = new StringFilterMatch(match[i]);
                    filterMatch.AddMatch(index, index + input.Length);
                    inputMatches.Add(filterMatch);
                }
            }

            return inputMatches.ToArray();
        }
    }
}
