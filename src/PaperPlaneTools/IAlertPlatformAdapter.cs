/*
 * Platform alert contract for setting a dismiss callback, showing or dismissing an alert and
 * receiving named events with string values.
 */
using System;

namespace PaperPlaneTools
{
    public interface IAlertPlatformAdapter
    {
        void SetOnDismiss(Action action);
        void Show(Alert alert);
        void Dismiss();

        void HandleEvent(string name, string value);
    }
}
