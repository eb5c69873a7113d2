namespace LanvaRa.Spider
{
    /// <summary>
    /// Board access that Spider hints need.
    /// </summary>
    public interface IHints
    {
    }
}
