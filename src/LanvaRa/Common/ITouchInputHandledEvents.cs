/*
 * Events for touch input: pause toggling, and starting or stopping a timed touch check.
 */
namespace LanvaRa.Common
{
    public interface ITouchInputHandledEvents
    {
        void HandlePause(bool isPause);

        void HandleStartCheckTouchTime(float waitTime);

        void HandleStopCheckTouchTime();
    }
}
