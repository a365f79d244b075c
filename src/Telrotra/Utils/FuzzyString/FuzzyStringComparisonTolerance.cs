namespace Telrotra.Utils.FuzzyString
{
    /// <summary>
    /// How far apart two strings may be and still count as equal: the average of the chosen
    /// distances (each from 0, same, to 1, nothing shared) must stay below 0.25 (Strong) or
    /// 0.5 (Normal).
    /// </summary>
    public enum FuzzyStringComparisonTolerance
    {
        Strong,
        Normal
    }
}
