// Stand-in of the I2 Localization plug-in (I2.Loc): the script-side access to translations.
namespace I2.Loc
{
    public static class ScriptLocalization
    {
        /// <summary>The translation of the term (see LocalizationManager.GetTranslation).</summary>
        public static string Get(string term)
        {
            return LocalizationManager.GetTranslation(term);
        }
    }
}
