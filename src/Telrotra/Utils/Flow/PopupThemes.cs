/*
 * Theme identifiers; PopupService treats ANY as matching every theme.
 */
namespace Telrotra.Utils.Flow
{
    public class PopupThemes
    {
        public const string ANY = "ANY";
        public const string DEFAULT = "DEFAULT";
    }
}
