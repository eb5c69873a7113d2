/*
 * Events the HUD handles: game state changes and updates to score, moves, timer and time moves.
 * Hint, daily deal hint and win window displays take loose object parameters. The remaining events
 * cover background and dealer clicks, the left-handed switch and starting a previous game. The
 * autocomplete prompt returns its answer through a bool callback.
 */
using System;

namespace LanvaRa.Common
{
    public interface IHUDHandledEvents
    {
        void HandleGameStateChanged(GameState state);

        void HandleBackgroundClicked();

        void HandleShowHintText(params object[] parameters);

        void HandleShowDailyDealHint(params object[] parameters);

        void HandleScoreValueChanged(int score);

        void HandleMovesCountChanged(int moves);

        void HandleTimerValueChanged(float value);

        void HandleTimeMovesChanged();

        void HandleShowWinWindow(params object[] parameters);

        void HandleShowAutocompletePrompt(Action<bool> done);

        void HandleClickOnDealerInIdle();

        void HandleLeftHanded();

        void HandleStartPreviousGame();
    }
}
