/*
 * Choices for merging: server data, local data, or both combined, with UseServerData at 0.
 */
namespace LanvaRa.Klondike
{
    public enum MergeType
    {
        UseServerData,
        UseLocalData,
        Merge
    }
}
