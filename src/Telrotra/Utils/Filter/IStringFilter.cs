namespace Telrotra.Utils.Filter
{
    /// <summary>
    /// Picks the strings of match that fit input, and marks where in each string they fit.
    /// An empty input lets every string through unmarked.
    /// </summary>
    public interface IStringFilter
    {
        StringFilterMatch[] Filter(string[] match, string input, bool caseSensitive);
    }
}
