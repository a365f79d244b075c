// Stand-in of the I2 Localization plug-in (I2.Loc): a source of values for the parameters in translated texts.
namespace I2.Loc
{
    public interface ILocalizationParamsManager
    {
        /// <summary>The value of the parameter, or null when this manager does not handle it, so the next one is asked.</summary>
        string GetParameterValue(string param);
    }
}
