/*
 * Shows a two-page tutorial as a scaled window. Opening pauses the game through the communicator
 * and always starts on page one. The page buttons swap which page object is active and set the
 * "1/2" or "2/2" label. Closing unpauses.
 */
namespace LanvaRa.Pyramid
{
    using System;
    using LanvaRa.Common;
    using TMPro;
    using LanvaRa.UI;
    using UnityEngine;
    using I2.Loc;

    internal class TutorialWindow : UIScaledWindow
    {
        [SerializeField]
        private TextMeshProUGUI _pageNumberLabel;

        [SerializeField]
        private GameObject _pageOne;

        [SerializeField]
        private GameObject _pageTwo;

        public override void Open(Action done)
        {
            // When _isOpened is already set, nothing runs, so the pause call and the reset to page
            // one are not repeated.
            if (_isOpened)
            {
                return;
            }

            ServiceManager.Communicator.Pause(true);
            base.Open(done);

            _pageOne.SetActive(true);
            _pageTwo.SetActive(false);
            _pageNumberLabel.text = "1/2";
		}

        public override void Close(Action done)
        {
            ServiceManager.Communicator.Pause(false);
            base.Close(done);
        }

        public void OnDoneButtonClicked()
        {
            _uiManager.CloseActiveWindow();
        }

        public void OnPrevPageButtonClicked()
        {
            _pageOne.SetActive(true);
            _pageTwo.SetActive(false);
            _pageNumberLabel.text = "1/2";
        }

        public void OnNextPageButtonClicked()
        {
            _pageOne.SetActive(false);
            _pageTwo.SetActive(true);
            _pageNumberLabel.text = "2/2";
        }
    }
}
