namespace LanvaRa.Klondike
{
    /// <summary>
    /// Board access that Klondike hints need.
    /// </summary>
    public interface IHints
    {
    }
}
