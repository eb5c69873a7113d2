using UnityEngine;
using PaperPlaneTools;

namespace LanvaRa.Common
{
    /// <summary>
    /// Wraps the RateBox singleton. It reports whether RateBox's prompt conditions are met, counts
    /// custom events, and shows a rating dialog with localized texts. It keeps no state of its own,
    /// so every instance reads and writes the same RateBox data.
    /// </summary>
    public class RateController : IRateController
    {

        #region Constructors

        public RateController()
        {

        }

        #endregion


        #region IRateController implementation

        public bool RateShouldPromtForRating
        {
            get
            {
                // Every read asks RateBox again; the result is not cached.
                return RateBox.Instance.CheckConditionsAreMet();
            }
        }

        public int CustomEventCount
        {
            get
            {
                return RateBox.Instance.Statistics.CustomEventCount;
            }
        }

        public void LogRateEvent()
        {
            // Each call adds one to RateBox's custom counter, which CustomEventCount reads back.
            RateBox.Instance.IncrementCustomCounter(1);
        }

        public void PromtUniRate()
        {
            // Shows the dialog straight away, without checking RateShouldPromtForRating first.
            Rate();
        }

        #endregion IRateController implementation

        public void Rate()
        {
            // The title and body are format strings, and BANNER_TEXT fills their {0} slot.
            string title = string.Format(I2.Loc.ScriptLocalization.RATE_WINDOW_TITLE, I2.Loc.ScriptLocalization.BANNER_TEXT);
            string message = string.Format(I2.Loc.ScriptLocalization.RATE_WINDOW_BODY, I2.Loc.ScriptLocalization.BANNER_TEXT);
            string rate = I2.Loc.ScriptLocalization.RATE_WINDOW_RATE;
            string remind = I2.Loc.ScriptLocalization.RATE_WINDOW_REMIND;
            string decline = I2.Loc.ScriptLocalization.RATE_WINDOW_CANCEL;

            // The button labels are passed in this order: rate, remind, decline.
            RateBox.Instance.Show(title, message, rate, remind, decline);
        }
    }
}
