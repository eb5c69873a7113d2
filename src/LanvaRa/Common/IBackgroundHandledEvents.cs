/*
 * Callbacks a background receives for orientation and background type changes; stopping the splash
 * animation takes a done action.
 */
using System;

namespace LanvaRa.Common
{
    public interface IBackgroundHandledEvents
    {
        void HandleChangeOrientation();
        void HandleChangeBackgroundType();
        void HandleStopSplashAnim(Action done);
    }
}
