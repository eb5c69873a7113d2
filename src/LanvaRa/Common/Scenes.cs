namespace LanvaRa.Common
{
    /// <summary>
    /// Build indexes of the scenes: the splash loads first and then loads the game.
    /// </summary>
    public enum Scenes
    {
        Splash = 0,
        Game = 1
    }
}
