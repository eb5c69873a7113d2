/*
 * Contract for opening or closing a browser at a URL, customer support, a video tutorial and a
 * share dialog.
 */
namespace LanvaRa.Common
{
    public interface IBrowser
    {
        void OpenBrowser(string url);
        void CloseBrowser();
        void OpenCustomerSupport();
        void ShowVideoTutorial();
        void OpenShareDialog(string subject, string message);
    }
}
