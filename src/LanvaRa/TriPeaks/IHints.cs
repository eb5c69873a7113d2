namespace LanvaRa.TriPeaks
{
    /// <summary>
    /// Board access that TriPeaks hints need.
    /// </summary>
    public interface IHints
    {
    }
}
