/*
 * Rating prompt contract with a prompt flag, a custom event count, event logging, prompting and
 * rating calls.
 */
namespace LanvaRa.Common
{
    public interface IRateController
    {
        bool RateShouldPromtForRating { get; }

        int CustomEventCount { get; }

        void LogRateEvent();

        void PromtUniRate();

        void Rate();
    }
}
