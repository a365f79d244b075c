/*
 * Matches types by name through an injected IStringFilter and returns each surviving type with its
 * highlight ranges. Each name gets a backslash and its array position appended, and the string
 * filter always runs case-insensitively. The position is then parsed back from each result, so the
 * right Type is recovered even when two names are the same.
 */
using System;
using System.Reflection;

namespace Telrotra.Utils.Filter
{
    public class TypeFilter
    {
        /// <summary>
        /// Pairs a matched type with ranges measured on its name, with the appended suffix removed.
        /// </summary>
        public struct Match
        {
            public Type Type;
            public StringFilterMatch StringMatch;

            public Match(Type type, StringFilterMatch stringMatch)
            {
                Type = type;
                StringMatch = stringMatch;
            }
        }

        private readonly IStringFilter stringFilter;

        public TypeFilter(IStringFilter stringFilter)
        {
            this.stringFilter = stringFilter;
        }

        public Match[] Filter(Type[] source, string match, bool includeNamespaces = true)
        {
            string[] matchString = new string[source.Length];
            for (int i = 0; i < source.Length; i++)
            {
                Type type = source[i];
                // FullName includes the namespace and Name does not; the third type,
                // System.String, is passed on as "System.String\2".
                string s = includeNamespaces ? type.FullName : type.Name;

                //also add the make sure when we get back the result we get the type
                matchString[i] = s + "\\" + i;
            }

            StringFilterMatch[] matches = stringFilter.Filter(matchString, match, false);
            Match[] filteredTypes = new Match[matches.Length];

            for (int i = 0; i < matches.Length; i++)
            {
                //get the type back
                int index = Int32.Parse(matches[i].String.Split('\\')[1]);

                // The suffix is cut at the first backslash, and the ranges are copied unchanged
                // because the name still starts at offset 0.
                StringFilterMatch typeMatch = new StringFilterMatch(matches[i].String.Substring(0, matches[i].String.IndexOf("\\")));

                for (int j = 0; j < matches[i].Matches.Length; j++)
                {
                    typeMatch.AddMatch(matches[i].Matches[j].MatchStart, matches[i].Matches[j].MatchEnd);
                }

                filteredTypes[i] = new Match(source[index], typeMatch);
            }

            return filteredTypes;
        }
    }
}
