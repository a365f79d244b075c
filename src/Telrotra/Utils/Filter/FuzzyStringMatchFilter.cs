/*
 * Filters an array of candidate strings against typed input and records the character ranges that
 * matched in each surviving candidate. Each candidate is first tried as a plain substring. If that
 * fails and ComparisonMetrics judges it approximately equal at Strong tolerance with the stored
 * options, the input's characters are located one by one, left to right, and each hit is added as
 * a one-character range. Results keep the order of the candidates, and candidates that pass
 * neither test are dropped.
 */
using System;
using System.Collections.Generic;
using Telrotra.Utils.FuzzyString;

namespace Telrotra.Utils.Filter
{
    public class FuzzyStringMatchFilter : IStringFilter
    {
        /// <summary>
        /// Passed to every fuzzy comparison; it is an empty array when the constructor gets no
        /// arguments.
        /// </summary>
        private readonly FuzzyStringComparisonOptions[] options;

        public FuzzyStringMatchFilter(params FuzzyStringComparisonOptions[] options)
        {
            this.options = options;
        }

        public StringFilterMatch[] Filter(string[] match, string input, bool caseSensitive)
        {
            if (match == null) { throw new ArgumentNullException("match"); }
            if (match.Length == 0) { return new StringFilterMatch[0]; }

            // A null or empty input keeps every candidate, with no ranges marked.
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
                // LastIndexOf picks the rightmost occurrence, so candidate "abab" with input "ab"
                // gets the range 2 to 4.
                int index = match[i].LastIndexOf(input, comparison);
                if (index != -1)
                {
                    StringFilterMatch filterMatch = new StringFilterMatch(match[i]);
                    filterMatch.AddMatch(index, index + input.Length);
                    inputMatches.Add(filterMatch);
                }
                else if (ComparisonMetrics.ApproximatelyEquals(match[i], input, FuzzyStringComparisonTolerance.Strong, options))
                {
                    // Only reached when the input is not a substring but the fuzzy comparison
                    // still accepts the candidate.
                    StringFilterMatch filterMatch = new StringFilterMatch(match[i]);

                    //do the backwards progression
                    int lastIndexMatched = 0;
                    // Each input character is searched from just after the previous hit, so marked
                    // ranges only move forward. This character search is ordinal and case
                    // sensitive whatever caseSensitive says.
                    for (int j = 0; j < input.Length; j++)
                    {
                        char inputChar = input[j];
                        int matchIndex = match[i].IndexOf(inputChar, lastIndexMatched);

                        //logic check : if the one in front of us appear earlier then break out
                        if (matchIndex != -1)
                        {
                            if (j < input.Length - 1)
                            {
                                char lookAheadInputChar = input[j + 1];
                                int lookAheadMatchIndex = match[i].IndexOf(lookAheadInputChar, lastIndexMatched);
                                // Skips the current character when the next input character occurs
                                // earlier from the same start, or not at all (index -1). For
                                // candidate "bab" and input "ab", 'a' is at 1 but 'b' is at 0, so
                                // 'a' is skipped and only 0 to 1 is marked.
                                if (matchIndex > lookAheadMatchIndex)
                                {
                                    continue;
                                }
                            }
                            
                            filterMatch.AddMatch(matchIndex, matchIndex + 1);
                            lastIndexMatched = matchIndex + 1;
                        }      
                    }

                    // Added even when no single character could be located.
                    inputMatches.Add(filterMatch);
                }
            }

            return inputMatches.ToArray();
        }
    }
}
