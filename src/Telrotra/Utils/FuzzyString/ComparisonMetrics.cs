using System;
using System.Collections.Generic;

namespace Telrotra.Utils.FuzzyString
{
    /// <summary>
    /// Approximate string comparison, ignoring case: each measure chosen in the options gives a
    /// distance from 0 (same) to 1 (nothing shared), and the strings are approximately equal while
    /// the average distance stays below the tolerance's limit. Without any measure nothing is equal.
    /// </summary>
    public static class ComparisonMetrics
    {
        public static bool ApproximatelyEquals(this string source, string target, FuzzyStringComparisonTolerance tolerance, params FuzzyStringComparisonOptions[] options)
        {
            source = source.ToUpperInvariant();
            target = target.ToUpperInvariant();

            List<double> distances = new List<double>();
            if (Array.IndexOf(options, FuzzyStringComparisonOptions.UseLevenshteinDistance) >= 0)
            {
                distances.Add(Distance(LevenshteinDistance(source, target), Math.Max(source.Length, target.Length), source, target));
            }
            if (Array.IndexOf(options, FuzzyStringComparisonOptions.UseLongestCommonSubsequence) >= 0)
            {
                int shorter = Math.Min(source.Length, target.Length);
                distances.Add(Distance(shorter - LongestCommonSubsequence(source, target), shorter, source, target));
            }

            if (distances.Count == 0) { return false; }

            double sum = 0;
            foreach (double distance in distances) { sum += distance; }
            return sum / distances.Count < Limit(tolerance);
        }

        /// <summary>
        /// The fewest insertions, deletions and substitutions that turn source into target.
        /// </summary>
        private static int LevenshteinDistance(string source, string target)
        {
            int[] previous = new int[target.Length + 1];
            int[] current = new int[target.Length + 1];
            for (int j = 0; j <= target.Length; j++) { previous[j] = j; }

            for (int i = 1; i <= source.Length; i++)
            {
                current[0] = i;
                for (int j = 1; j <= target.Length; j++)
                {
                    int substitution = previous[j - 1] + (source[i - 1] == target[j - 1] ? 0 : 1);
                    current[j] = Math.Min(substitution, Math.Min(previous[j] + 1, current[j - 1] + 1));
                }
                int[] swap = previous;
                previous = current;
                current = swap;
            }
            return previous[target.Length];
        }

        /// <summary>
        /// The length of the longest sequence of characters found in both strings in the same
        /// order, gaps allowed.
        /// </summary>
        private static int LongestCommonSubsequence(string source, string target)
        {
            int[] previous = new int[target.Length + 1];
            int[] current = new int[target.Length + 1];

            for (int i = 1; i <= source.Length; i++)
            {
                for (int j = 1; j <= target.Length; j++)
                {
                    current[j] = source[i - 1] == target[j - 1] ? previous[j - 1] + 1 : Math.Max(previous[j], current[j - 1]);
                }
                int[] swap = previous;
                previous = current;
                current = swap;
            }
            return previous[target.Length];
        }

        /// <summary>
        /// difference over length. With no length to measure against, two empty strings are the
        /// same and an empty string shares nothing with a full one.
        /// </summary>
        private static double Distance(int difference, int length, string source, string target)
        {
            if (length == 0) { return source.Length == target.Length ? 0 : 1; }
            return (double)difference / length;
        }

        private static double Limit(FuzzyStringComparisonTolerance tolerance)
        {
            return tolerance == FuzzyStringComparisonTolerance.Strong ? 0.25 : 0.5;
        }
    }
}
