/*
 * Contract through which the rest of the app drives a card game engine. It covers touch input and
 * touch timing, and game commands such as play, daily or winning deal, hint, undo and redo. It
 * also takes setting changes for orientation, left-handedness, card face and back, auto hints,
 * animation and banner size. UI signals for ready, pause, score, timer and closing the win window
 * complete it, along with a statistics save attempt.
 */
namespace LanvaRa.Common
{
    using Klondike;

    public interface ICardEngine
    {
        void HandleTouchDown();

        void HandleChangeOrientation(bool isLandscape);

        void HandleHint();

        void HandleUndo();

        void HandleCardHighlight();

        void HandlePause(bool isPause);

        void HandlePlay(DealType dealType);

        void HandlePlayDailyDeal(DailyDeal dailyDeal);

        void HandlePlayWinningDeal(DailyData dailyData);

        void HandleRedo();

        void HandleUIReady();

        void HandleChangeScores(int score);

        void HandleTimerUpdated(float value);

        void HandleSetAnimation();

        void HandleLeftHanded();

        void HandleTouchTimePassed();

        void HandleChangeAutoHintsOn();

        void HandleChangeCardFace();

        void HandleChangeCardBack();

        void HandleCloseWinWindow();

        void HandleChangeBannerSize(float bannerSize);

        void TrySaveStatistics();
    }
}
