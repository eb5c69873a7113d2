using System.Collections;
using LanvaRa.Common;
using LanvaRa.UI;
using UnityEngine;
using UnityEngine.UI;

namespace LanvaRa.FreeCell.UI
{
    /// <summary>
    /// Represents an in-game tutorial window.
    /// </summary>
    public class TutorialWindow : UICompressedWindow
    {
        /// <summary>
        /// Describes the anim opening of the window.
        /// </summary>
        /// <param name="done"> Action that is triggered when the openings animation is complete. </param>
        public override void Open(System.Action done)
        {
            base.Open(done);
            StartCoroutine(UpdateSizeFitter());
            // On the first load the tutorial shows a "let's play" button in place of OK.
            if (GameSettings.IsFirstLoad)
            {
                _letsPlayButton.gameObject.SetActive(true);
                _okButton.gameObject.SetActive(false);
            }
            else
            {
                _letsPlayButton.gameObject.SetActive(false);
                _okButton.gameObject.SetActive(true);
            }
        }

        private IEnumerator UpdateSizeFitter()
        {
            yield return new WaitForEndOfFrame();
            _sizeFitter.enabled = false;
            yield return new WaitForEndOfFrame();
            _sizeFitter.enabled = true;
        }

        #region BUTTON_EVENT_HANDLERS
        /// <summary>
        /// Handles the done button click.
        /// </summary>
        public void OnDoneButtonClicked()
        {
            _uiManager.CloseActiveWindow();
        }
        #endregion

        #region SERIALIZE_FIELD
        [SerializeField]
        private ContentSizeFitter _sizeFitter = null;
        [SerializeField]
        private Button _letsPlayButton = null;
        [SerializeField]
        private Button _okButton = null;
        #endregion
    }
}
