using System;
using System.Globalization;
using System.Text.RegularExpressions;

/// <summary>
/// A text with {name} placeholders, filled from the same-named public properties of an object; a PositionalValue fills every placeholder.
/// A placeholder with no value stays as it is.
/// </summary>
public class StringTemplate
{
    private readonly string _template;

    private StringTemplate(string template)
    {
        _template = template;
    }

    public static implicit operator StringTemplate(string template)
    {
        return new StringTemplate(template);
    }

    public string ToString(object values)
    {
        return Regex.Replace(_template ?? "", @"\{(\w+)\}", m =>
        {
            var positional = values as IPositionalValue;
            var property = values == null || positional != null ? null : values.GetType().GetProperty(m.Groups[1].Value);
            if (positional == null && property == null)
            {
                return m.Value;
            }

            return Convert.ToString(positional != null ? positional.value : property.GetValue(values), CultureInfo.InvariantCulture);
        });
    }
}

internal interface IPositionalValue
{
    object value { get; }
}

/// <summary>
/// One unnamed value for StringTemplate.
/// </summary>
public class PositionalValue<T> : IPositionalValue
{
    private readonly T _value;

    public PositionalValue(T value)
    {
        _value = value;
    }

    object IPositionalValue.value
    {
        get { return _value; }
    }
}

/// <summary>
/// One value sent as positional JSON-RPC params, [value].
/// </summary>
public class PositionalParam<T>
{
    public PositionalParam(T value)
    {
        this.value = value;
    }

    public T value { get; private set; }
}
