/*
 * A row with a value text and a property name set in the inspector.
 */
using UnityEngine;
using TMPro;

public class UIRow : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI _valueLabel;
    /// <summary>
    /// Read-only in code.
    /// </summary>
    [SerializeField] private string _propertyName;

    public string Value
    {
        get { return _valueLabel.text; }
        set { _valueLabel.text = value; }
    }

    public string PropertyName
    {
        get { return _propertyName; }
    }

}
