/*
 * A Button that tints every Graphic under it, not only its target graphic, for each selection
 * state. Awake records each child Graphic with its color at that moment, in matching arrays.
 * DoStateTransition then sets every recorded graphic to its recorded color multiplied by the state
 * color. Graphics added after Awake are never tinted.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace LanvaRa.UI
{
    public class UIColorTintButton : Button
    {
        private Graphic[] _graphics;

        private Color[] _colors;

        protected override void Awake()
        {
            base.Awake();
            _graphics = this.GetComponentsInChildren<Graphic>();
            _colors = _graphics.Select(graphic => graphic.color).ToArray();
        }

        /// <summary>
        /// The base transition is not called, so colors change at once; the ColorBlock's
        /// fadeDuration and colorMultiplier are not read here.
        /// </summary>
        protected override void DoStateTransition(SelectionState state, bool instant)
        {
            // While the object is inactive in the hierarchy, the graphics keep whatever colors
            // they last had.
            if (!this.gameObject.activeInHierarchy)
            {
                return;
            }

            if (this.transition != Transition.ColorTint)
            {
                return;
            }

            Color color;
            switch (state)
            {
                case SelectionState.Normal:
                    color = this.colors.normalColor;
                    break;
                case SelectionState.Highlighted:
                    color = this.colors.highlightedColor;
                    break;
                case SelectionState.Pressed:
                    color = this.colors.pressedColor;
                    break;
                case SelectionState.Disabled:
                    color = this.colors.disabledColor;
                    break;
                default:
                    // Any state not listed above gets black, which zeroes RGB and keeps each
                    // graphic's own alpha.
                    color = Color.black;
                    break;
            }

            // The state color multiplies each graphic's own color, as it was at Awake.
            for (int i = 0; i < _graphics.Length; i++)
            {
                // Example: a recorded (1, 0.5, 0.5, 1) times a pressed color of (0.8, 0.8, 0.8, 1)
                // gives (0.8, 0.4, 0.4, 1).
                _graphics[i].color = _colors[i] * color;
            }
        }
    }
}
