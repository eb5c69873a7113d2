/*
 * Extends the shared background with a leaves decoration, shown only for Back_4, and with a saved
 * renderer size. An instance with _needSaveSize set saves the size after each orientation change,
 * starting one frame after Start. Any other instance loads that size at Start, with 27 by 27 as
 * the default.
 */
using System.Collections;
using LanvaRa.Common;
using UnityEngine;

namespace LanvaRa.Pyramid
{
    public class PyramidBackgroundBehaviour : BackgroundBehaviour
    {
        [SerializeField] private GameObject _leaves;
        [SerializeField] private bool _needSaveSize;

        protected override void Start()
        {
            base.Start();
            SetUpLeaves();

            if (!_needSaveSize)
                _renderer.size = ES3.Load<Vector2>("BackgroundSize", new Vector2(27, 27));
            else
                StartCoroutine(WaitAndHandleChangeOrientation());
        }

        public override void HandleChangeBackgroundType()
        {
            base.HandleChangeBackgroundType();
            SetUpLeaves();
        }

        public override void HandleChangeOrientation()
        {
            base.HandleChangeOrientation();
            SaveBackgroundSize();
        }

        private IEnumerator WaitAndHandleChangeOrientation()
        {
            // Waits one frame before the first orientation handling and save.
            yield return null;
            
            HandleChangeOrientation();
        }

        private void SaveBackgroundSize()
        {
            if (_needSaveSize)
                ES3.Save("BackgroundSize", _renderer.size);
        }
        
        private void SetUpLeaves()
        {
            _leaves.SetActive(GameSettings.Background == BackgroundType.Back_4);
        }
    }
}
