using LanvaRa.UI;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace LanvaRa.FreeCell.UI
{
    /// <summary>
    /// Represents an in-game scoring window.
    /// </summary>
    internal class ScoringWindow : UICompressedWindow
    {
        [SerializeField]
        private ContentSizeFitter _sizeFitter = null;

        /// <summary>
        /// Describes the anim opening of the window.
        /// </summary>
        /// <param name="done"> Action that is triggered when the openings animation is complete. </param>
        public override void Open(System.Action done)
        {
            base.Open(done);
            StartCoroutine(UpdateSizeFitter());
        }

        private IEnumerator UpdateSizeFitter()
        {
            // The fitter is turned off and back on over two frame ends so the layout is measured
            // again after the opening and after the content has settled.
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
    }
}
