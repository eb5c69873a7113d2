/*
 * Plain settings object; its one option, UseIOSReview, starts false and stays writable.
 */
using UnityEngine;

namespace PaperPlaneTools
{
    public class RateBoxSettings
    {
        public RateBoxSettings()
        {
            UseIOSReview = false;
        }

        public bool UseIOSReview { get; set; }
    }
}
