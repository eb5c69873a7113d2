/*
 * Maps a ScreenEdge value to layout values for a panel attached to that side of the screen: a
 * normalized pivot, an off-screen displacement, the screen dimension along that edge's axis, and
 * the matching RectTransform.Edge. Each method is an independent extension on ScreenEdge, and none
 * of them share state. None, and any value that isn't listed, falls back to a centre pivot, a zero
 * displacement, a size of 0 and Bottom respectively.
 */
using UnityEngine;

namespace LanvaRa.Extensions
{
    public static class RectTransformExtension
    {
        public static Vector2 PivotForScreenEdge(this ScreenEdge edge)
        {
            switch (edge)
            {
                case ScreenEdge.Bottom:
                    // Molded toward the bottom
                    return new Vector2(0.5f, 0f);

                case ScreenEdge.Top:
                    // Molded toward the top
                    return new Vector2(0.5f, 1f);

                case ScreenEdge.Left:
                    // Molded toward the left side
                    return new Vector2(0f, 0.5f);

                case ScreenEdge.Right:
                    // Molded toward the right side
                    return new Vector2(1f, 0.5f);

                case ScreenEdge.None:
                default:
                    // Molded in the center
                    return new Vector2(0.5f, 0.5f);
            }
        }

        /// <summary>
        /// The result is a direction scaled by one full screen dimension, not an absolute position.
        /// For example, Bottom on a 1080x1920 screen gives (0, -1920), which is far enough to move
        /// a bottom-pivoted panel fully out of view.
        /// </summary>
        public static Vector2 OffScreenPointForEdge(this ScreenEdge edge, Vector2 screenSize)
        {
            switch (edge)
            {
                case ScreenEdge.Bottom:
                    // Off the bottom of the screen
                    return Vector2.down * screenSize.y;

                case ScreenEdge.Top:
                    // Off the top of the screen.
                    return Vector2.up * screenSize.y;

                case ScreenEdge.Left:
                    // Off left of the screen.
                    return Vector2.left * screenSize.x;

                case ScreenEdge.Right:
                    // Off the right of the screen
                    return Vector2.right * screenSize.x;

                case ScreenEdge.None:
                default:
                    return Vector2.zero;
            }
        }

        /// <summary>
        /// Top and Bottom measure along the height, and Left and Right along the width. For
        /// example, Left on (1080, 1920) returns 1080. None is not listed here and reaches the
        /// default, which returns 0.
        /// </summary>
        public static float SizeForEdge(this ScreenEdge edge, Vector2 screenSize)
        {
            switch (edge)
            {
                case ScreenEdge.Bottom:
                case ScreenEdge.Top:
                    return screenSize.y;

                case ScreenEdge.Left:
                case ScreenEdge.Right:
                    return screenSize.x;

                default:
                    return 0f;
            }
        }

        public static RectTransform.Edge ScreenEdgeToRectTransformEdge(this ScreenEdge edge)
        {
            switch (edge)
            {
                case ScreenEdge.Bottom:
                    return RectTransform.Edge.Bottom;

                case ScreenEdge.Top:
                    return RectTransform.Edge.Top;

                case ScreenEdge.Left:
                    return RectTransform.Edge.Left;

                case ScreenEdge.Right:
                    return RectTransform.Edge.Right;

                // None shares the Bottom result, so the returned edge alone does not show which of
                // the two was passed.
                case ScreenEdge.None:
                default:
                    return RectTransform.Edge.Bottom;
            }
        }
    }
}
