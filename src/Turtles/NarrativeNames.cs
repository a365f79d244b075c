/*
 * Localization keys for character display names under a "Characters/" prefix; CharacterData's
 * localizedName field is tagged with this class.
 */
namespace Turtles
{
    public class NarrativeNames
    {
        public const string Name_Leo = "Characters/Name_Leo";
        public const string Name_Raph = "Characters/Name_Raph";
        public const string Name_Mikey = "Characters/Name_Mikey";
        public const string Name_Donnie = "Characters/Name_Donnie";
        public const string Name_Splinter = "Characters/Name_Splinter";
        public const string Name_April = "Characters/Name_April";
    }
}
