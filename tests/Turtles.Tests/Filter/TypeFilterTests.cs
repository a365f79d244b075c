/*
 * Tests of TypeFilter, which matches type names against a query through a string filter and
 * records the matched character ranges. A plain contains filter finds a substring regardless of
 * case. A fuzzy filter finds scattered letters in order only when built with the
 * longest-common-subsequence option, and the Levenshtein tolerances are checked on a known pair.
 */
using System;
using System.Linq;
using NUnit.Framework;
using Telrotra.Utils.Filter;
using Telrotra.Utils.FuzzyString;

namespace Turtles.Tests.Filter
{
    public class TypeFilterTests
    {
        /// <summary>
        /// Uri shares no name fragment with either query, so it serves as the type that must never
        /// match.
        /// </summary>
        private static readonly Type[] Types = { typeof(StringContainsFilter), typeof(TypeFilter), typeof(FuzzyStringMatchFilter), typeof(Uri) };

        [Test]
        public void ContainsFilter_FindsTypesByPartOfTheirName_AndMarksWhere()
        {
            TypeFilter.Match[] matches = new TypeFilter(new StringContainsFilter()).Filter(Types, "typefilter", false);

            Assert.That(matches.Select(m => m.Type), Is.EqualTo(new[] { typeof(TypeFilter) }));
            StringFilterMatch.Match marked = matches[0].StringMatch.Matches.Single();
            // The lowercase query still marks the span covering "TypeFilter", so the contains
            // match ignores case.
            Assert.That(matches[0].StringMatch.String.Substring(marked.MatchStart, marked.MatchEnd - marked.MatchStart), Is.EqualTo("TypeFilter"));
        }

        [Test]
        public void FuzzyFilter_AlsoFindsLettersInOrder_AndNeedsAMeasureToMatchFuzzily()
        {
            var fuzzy = new TypeFilter(new FuzzyStringMatchFilter(FuzzyStringComparisonOptions.UseLongestCommonSubsequence));
            // The letters s,t,r,c,n,t,f,l,t occur in that order within "StringContainsFilter".
            TypeFilter.Match[] matches = fuzzy.Filter(Types, "strcntflt", false);

            Assert.That(matches.Select(m => m.Type), Does.Contain(typeof(StringContainsFilter)).And.Not.Contain(typeof(Uri)));
            TypeFilter.Match found = matches.Single(m => m.Type == typeof(StringContainsFilter));
            Assert.That(found.StringMatch.Matches, Is.Not.Empty, "the letters found are marked");

            // Without a comparison option, the fuzzy filter finds none of these types for the same
            // query.
            Assert.That(new TypeFilter(new FuzzyStringMatchFilter()).Filter(Types, "strcntflt", false), Is.Empty);
            // "kitten" to "sitting" takes three edits; Normal tolerance accepts them and Strong
            // does not.
            Assert.That("kitten".ApproximatelyEquals("sitting", FuzzyStringComparisonTolerance.Normal, FuzzyStringComparisonOptions.UseLevenshteinDistance), Is.True);
            Assert.That("kitten".ApproximatelyEquals("sitting", FuzzyStringComparisonTolerance.Strong, FuzzyStringComparisonOptions.UseLevenshteinDistance), Is.False);
        }
    }
}
