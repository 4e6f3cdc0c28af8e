/*
 * Pairs a label and a unit with a number for part stats, with an optional formatter and a flag
 * saying lower is better. ToString renders one value. GetComparedString renders this value next to
 * another one, wrapped in a good or bad colour tag chosen by which value is larger and by the
 * flag.
 */
using System;
using UnityEngine;

public struct NamedValue
{
    public string name;
    public float value;
    public string dimension;
    /// <summary>
    /// When true, a lower value counts as the better one in comparisons.
    /// </summary>
    public bool isComparatorReversed;
    /// <summary>
    /// Formats the value when set; otherwise float.ToString is used.
    /// </summary>
    private Func<float, string> toStringDelegate;
    public NamedValue(string _name, float _value) : this(_name, _value, "") { }
    public NamedValue(string _name, float _value, string _dimension) : this(_name, _value, _dimension, false, null) { }
    public NamedValue(string _name, float _value, string _dimension, bool _isComparatorReversed) : this(_name, _value, _dimension, _isComparatorReversed, null) { }
    public NamedValue(string _name, float _value, string _dimension, Func<float, string> _toStringDelegate) : this(_name, _value, _dimension, false, _toStringDelegate) { }
    public NamedValue(string _name, float _value, string _dimension, bool _isComparatorReversed, Func<float, string> _toStringDelegate)
    {
        name = _name;
        value = _value;
        dimension = _dimension;
        isComparatorReversed = _isComparatorReversed;
        toStringDelegate = _toStringDelegate;
    }
    public override string ToString()
    {
        string valueString;
        if(toStringDelegate == null)
            valueString = value.ToString();
        else
            valueString = toStringDelegate(value);
        // The unit follows the value without a space, e.g. "Mass: 2kg".
        return name + ": " + valueString + dimension;
    }
    public string GetComparedString(NamedValue other)
    {
        if (value == other.value)
        {
            return ToString();
        }
        // Compares this value with the other one; e.g. 2 against 5 gives "<", which the flag flips
        // to ">".
        var comparator = value < other.value ? "<" : ">";
        if (isComparatorReversed)
        {
            if (comparator == "<")
                comparator = ">";
            else
                comparator = "<";
        }
        string good = "<color=#005500>";
        string bad = "<color=#8B0000>";
        // A larger other value is marked good, or bad when the flag is set.
        string clr = comparator == "<" ? good : bad;
        string valueString, otherValueString;
        if (toStringDelegate == null)
        {
            valueString = value.ToString();
            otherValueString = other.value.ToString();
        }
        else
        {
            valueString = toStringDelegate(value);
            // The other value goes through its own delegate.
            otherValueString = other.toStringDelegate(other.value);
        }
            // Only the arrow, the other value and the unit sit inside the colour tag.
            return name + ": " + valueString + " " + clr + "► " + otherValueString + dimension + "</color>";
        }
}
