/*
 * ScriptableObject holding the settings of one figure animation: how long the path takes, the
 * scale the cards take and the waypoints they follow. New assets can be made from the Create menu,
 * and WinAnimationFigures picks one of its assets at random for each play.
 */
using UnityEngine;

namespace LanvaRa.Klondike
{
    [CreateAssetMenu(menuName = "Win Animation/Empty")]
    public class WinAnimation : ScriptableObject
    {
        /// <summary>
        /// Seconds for one pass of the path. WinAnimationFigures also spreads the card start times
        /// over it, so with N cards each one starts Duration / (N - 1) after the one before.
        /// </summary>
        [SerializeField]
        private float _duration;
        public float Duration => _duration;

        /// <summary>
        /// The scale each card tweens to before it moves to the last waypoint; in a new asset it
        /// stays zero unless it is set.
        /// </summary>
        [SerializeField]
        private Vector3 _cardScale;
        public Vector3 CardScale => _cardScale;

        /// <summary>
        /// The default path for new assets; an asset's saved serialized array replaces it.
        /// WinAnimationFigures scales and raises these points and sets z to 0, and the last point
        /// is where the cards gather before they set off.
        /// </summary>
        [SerializeField]
        private Vector3[] _waypoints = new Vector3[]
        {
            new Vector3(0.09f, -2.17f, 0.0f),
            new Vector3(0.58f, -2.96f, 0.0f),
            new Vector3(1.06f, -3.55f, 0.0f),
            new Vector3(1.38f, -3.86f, 0.0f),
            new Vector3(1.80f, -4.14f, 0.0f),
            new Vector3(2.33f, -4.32f, 0.0f),
            new Vector3(2.92f, -4.36f, 0.0f),
            new Vector3(3.39f, -4.31f, 0.0f),
            new Vector3(3.92f, -4.11f, 0.0f),
            new Vector3(4.41f, -3.76f, 0.0f),
            new Vector3(4.82f, -3.27f, 0.0f),
            new Vector3(5.15f, -2.62f, 0.0f),
            new Vector3(5.34f, -1.85f, 0.0f),
            new Vector3(5.40f, -0.90f, 0.0f),
            new Vector3(5.33f, -0.24f, 0.0f),
            new Vector3(5.10f, 0.56f, 0.0f),
            new Vector3(4.78f, 1.10f, 0.0f),
            new Vector3(4.33f, 1.62f, 0.0f),
            new Vector3(3.69f, 2.07f, 0.0f),
            new Vector3(3.02f, 2.29f, 0.0f),
            new Vector3(2.25f, 2.28f, 0.0f),
            new Vector3(1.55f, 2.02f, 0.0f),
            new Vector3(0.97f, 1.60f, 0.0f),
            new Vector3(0.33f, 0.79f, 0.0f),
            new Vector3(0.10f, 0.07f, 0.0f),
            new Vector3(-0.09f, -0.74f, 0.0f),
            new Vector3(-0.22f, -1.94f, 0.0f),
            new Vector3(-0.30f, -2.84f, 0.0f),
            new Vector3(-0.79f, -3.50f, 0.0f),
            new Vector3(-1.42f, -4.05f, 0.0f),
            new Vector3(-2.02f, -4.32f, 0.0f),
            new Vector3(-2.60f, -4.41f, 0.0f),
            new Vector3(-3.43f, -4.30f, 0.0f),
            new Vector3(-4.23f, -3.87f, 0.0f),
            new Vector3(-4.89f, -3.10f, 0.0f),
            new Vector3(-5.24f, -2.33f, 0.0f),
            new Vector3(-5.41f, -1.24f, 0.0f),
            new Vector3(-5.30f, 0.04f, 0.0f),
            new Vector3(-5.00f, 0.88f, 0.0f),
            new Vector3(-4.50f, 1.59f, 0.0f),
            new Vector3(-3.87f, 2.04f, 0.0f),
            new Vector3(-3.01f, 2.27f, 0.0f),
            new Vector3(-2.37f, 2.22f, 0.0f),
            new Vector3(-1.75f, 2.00f, 0.0f),
            new Vector3(-1.22f, 1.60f, 0.0f),
            new Vector3(-0.37f, 0.00f, 0.0f),
            new Vector3(-0.14f, -1.18f, 0.0f),

        };
        public Vector3[] Waypoints => _waypoints;
    }
}
