namespace Telrotra.Utils.FuzzyString
{
    /// <summary>
    /// The measures ComparisonMetrics.ApproximatelyEquals averages, and whether case counts.
    /// </summary>
    public enum FuzzyStringComparisonOptions
    {
        /// <summary>Compare as written; otherwise both strings are upper-cased first.</summary>
        CaseSensitive,
        /// <summary>Edits needed to turn one string into the other, over the longer length.</summary>
        UseLevenshteinDistance,
        /// <summary>Characters of the shorter string not found in order (gaps allowed) in the longer one.</summary>
        UseLongestCommonSubsequence,
        /// <summary>Characters of the shorter string outside the longest run both strings share.</summary>
        UseLongestCommonSubstring
    }
}
