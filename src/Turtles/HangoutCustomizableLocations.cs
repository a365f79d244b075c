/*
 * Holds fourteen location keys, each string equal to its constant name. HangoutConfigurable's
 * location field refers to this class through its ConstantTag attribute.
 */
namespace Turtles
{
    public class HangoutCustomizableLocations
    {
        public const string LOCATION_01 = "LOCATION_01";
        public const string LOCATION_02 = "LOCATION_02";
        public const string LOCATION_03 = "LOCATION_03";
        public const string LOCATION_04 = "LOCATION_04";
        public const string LOCATION_05 = "LOCATION_05";
        public const string LOCATION_06 = "LOCATION_06";
        public const string LOCATION_07 = "LOCATION_07";
        public const string LOCATION_08 = "LOCATION_08";
        public const string LOCATION_09 = "LOCATION_09";
        public const string LOCATION_10 = "LOCATION_10";
        public const string LOCATION_11 = "LOCATION_11";
        public const string LOCATION_12 = "LOCATION_12";
        public const string LOCATION_13 = "LOCATION_13";
        public const string LOCATION_14 = "LOCATION_14";
    }
}
