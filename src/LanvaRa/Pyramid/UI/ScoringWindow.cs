/*
 * Compressed window that pauses the game while open, resumes it on close, and closes itself from
 * its done button.
 */
namespace LanvaRa.Pyramid.UI
{
	using Common;
	using LanvaRa.UI;

	internal class ScoringWindow : UICompressedWindow
	{
		public override void Open(System.Action done)
		{
			ServiceManager.Communicator.Pause(true);
			base.Open(done);
		}

		public override void Close(System.Action done)
		{
			ServiceManager.Communicator.Pause(false);
			base.Close(done);
		}

		public void OnDoneButtonClicked()
		{
			_uiManager.CloseActiveWindow();
		}
	}
}
