/*
 * Makes a group of TextMesh Pro texts share one font size: the smallest size any of them reaches
 * when auto-sized up to _fontSizeMax. SetUp resets every cap, rebuilds each text to measure its
 * fitted size, then writes the minimum back as every text's fontSizeMax. Texts under a hidden
 * parent are briefly shown so they can be measured too.
 */
using UnityEngine;
using TMPro;

namespace LanvaRa.UI
{
    public class UIMinTextSize : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI[] _texts;
        [SerializeField] private float _fontSizeMax = 100;
        
        public void SetUp()
        {
            for (int i = 0; i < _texts.Length; i++)
            {
                if (_texts[i] != null)
                {
                    // Resetting the cap first stops a smaller minimum from an earlier SetUp from
                    // holding every text down.
                    _texts[i].fontSizeMax = _fontSizeMax;
                    _texts[i].ForceMeshUpdate();
                }
            }
            // Starting value for the minimum; with no non-null texts it stays 10000 and becomes
            // every cap.
            float size = 10000;
            for (int i = 0; i < _texts.Length; i++)
            {
                if (_texts[i] != null)
                {
                    // Only the direct parent's activeSelf is checked, not the text's own object or
                    // higher ancestors.
                    if (_texts[i].transform.parent.gameObject.activeSelf)
                    {
                        if (_texts[i].fontSize < size)
                        {
                            size = _texts[i].fontSize;
                        }
                    }
                    else
                    {
                        // The parent is shown just for the rebuild and measurement, then hidden
                        // again.
                        _texts[i].transform.parent.gameObject.SetActive(true);
                        _texts[i].ForceMeshUpdate();
                        if (_texts[i].fontSize < size)
                        {
                            size = _texts[i].fontSize;
                        }
                        _texts[i].transform.parent.gameObject.SetActive(false);
                    }
                }
            }
           
            for (int i = 0; i < _texts.Length; i++)
            {
                if (_texts[i] != null)
                {
                    // Example: fitted sizes of 36, 28 and 40 give every text a cap of 28.
                    _texts[i].fontSizeMax = size;
                    _texts[i].ForceMeshUpdate();
                }
            }
        }

        public void SetTextsScale(float scale)
        {
            for (int i = 0; i < _texts.Length; i++)
            {
                if (_texts[i] != null)
                {
                    // Scales x and y evenly and keeps z at 1.
                    _texts[i].transform.localScale = 
                        new Vector3(scale, scale, 1);
                }
            }
        }

        public float GetTextHeight(int index)
        {
            float height = 0;
            // An index out of range or a null entry gives 0.
            if (index >= 0 && index < _texts.Length)
            {
                if (_texts[index] != null)
                {
                    height = _texts[index].rectTransform.rect.height;
                }
            }

            return height;
        }

        [ContextMenu("Get texts")]
        private void GetTexts()
        {
            // Without includeInactive, texts on inactive objects are left out.
            _texts = GetComponentsInChildren<TextMeshProUGUI>();
        }
    }
}
