// Stand-in of the I2 Localization plug-in (I2.Loc): the game ships no translations, so a term translates to itself;
// parameters written as {[NAME]} in a text are filled in from the registered parameter managers.
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace I2.Loc
{
    public static class LocalizationManager
    {
        /// <summary>Asked in order for parameter values; the first non-null answer is used.</summary>
        public static readonly List<ILocalizationParamsManager> ParamManagers = new List<ILocalizationParamsManager>();

        /// <summary>The translation of the term in the current language: the term itself, as no translations are present.</summary>
        public static string GetTranslation(string term)
        {
            return term;
        }

        /// <summary>
        /// The translation of the term; with applyParameters its {[NAME]} parameters are filled in. The right-to-left
        /// fixes and the language override have nothing to act on while texts are the terms themselves.
        /// </summary>
        public static string GetTermTranslation(string term, bool fixForRTL, int maxLineLengthForRTL, bool ignoreRTLnumbers,
            bool applyParameters, GameObject localParametersRoot, string overrideLanguage)
        {
            string translation = GetTranslation(term);
            return applyParameters ? ApplyLocalizationParams(translation, localParametersRoot) : translation;
        }

        /// <summary>
        /// Replaces each {[NAME]} in the text with the value that the parameter managers on localParametersRoot, then the
        /// registered ones, give for NAME. A parameter that none of them knows is left as it is.
        /// </summary>
        static string ApplyLocalizationParams(string text, GameObject localParametersRoot)
        {
            if (string.IsNullOrEmpty(text) || !text.Contains("{["))
            {
                return text;
            }

            var result = new StringBuilder(text.Length);
            int position = 0;
            while (position < text.Length)
            {
                int start = text.IndexOf("{[", position, System.StringComparison.Ordinal);
                int end = start < 0 ? -1 : text.IndexOf("]}", start + 2, System.StringComparison.Ordinal);
                if (end < 0)
                {
                    result.Append(text, position, text.Length - position);
                    break;
                }

                result.Append(text, position, start - position);
                string name = text.Substring(start + 2, end - start - 2);
                string value = GetParameterValue(name, localParametersRoot);
                result.Append(value ?? text.Substring(start, end + 2 - start));
                position = end + 2;
            }
            return result.ToString();
        }

        static string GetParameterValue(string name, GameObject localParametersRoot)
        {
            if (localParametersRoot != null)
            {
                foreach (ILocalizationParamsManager manager in localParametersRoot.GetComponents<ILocalizationParamsManager>())
                {
                    string value = manager.GetParameterValue(name);
                    if (value != null)
                    {
                        return value;
                    }
                }
            }

            foreach (ILocalizationParamsManager manager in ParamManagers.ToArray())
            {
                string value = manager.GetParameterValue(name);
                if (value != null)
                {
                    return value;
                }
            }
            return null;
        }
    }
}
