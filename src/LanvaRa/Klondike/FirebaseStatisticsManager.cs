using LanvaRa.Common;

namespace LanvaRa.Klondike
{
    /// <summary>
    /// Singleton holder; all shown members come from the base class.
    /// </summary>
    public class FirebaseStatisticsManager : SingletonMonoBehaviour<FirebaseStatisticsManager>
    {
        
    }
}
