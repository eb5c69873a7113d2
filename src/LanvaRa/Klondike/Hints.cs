using UnityEngine;

namespace LanvaRa.Klondike
{
    /// <summary>
    /// Hint search for the Klondike engine.
    /// </summary>
    public class Hints
    {
    }
}
