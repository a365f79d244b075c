namespace Telrotra.Utils.FuzzyString
{
    /// <summary>
    /// The measures ComparisonMetrics.ApproximatelyEquals averages.
    /// </summary>
    public enum FuzzyStringComparisonOptions
    {
        /// <summary>Edits needed to turn one string into the other, over the longer length.</summary>
        UseLevenshteinDistance,
        /// <summary>Characters of the shorter string not found in order (gaps allowed) in the longer one.</summary>
        UseLongestCommonSubsequence
    }
}
