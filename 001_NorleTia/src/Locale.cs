using System;
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// The texts of one language. A key with no text, or any key while no locale is loaded, reads as itself.
/// </summary>
public class Locale
{
    private readonly Dictionary<string, string> _texts = new Dictionary<string, string>();

    public static event Action OnLocaleSwitch;

    public static Locale currentLocale { get; private set; }

    public string locale { get; private set; }

    /// <summary>
    /// Makes the texts of that locale current, then raises OnLocaleSwitch.
    /// </summary>
    public static void Switch(string locale, IDictionary<string, string> texts)
    {
        currentLocale = new Locale { locale = locale };
        foreach (var text in texts)
        {
            currentLocale._texts[text.Key] = text.Value;
        }

        OnLocaleSwitch.Fire();
    }

    public static string GetText(string key)
    {
        return currentLocale != null ? currentLocale.GetText(key, null) : key;
    }

    /// <summary>
    /// The text with each {name} placeholder replaced by the parameter of that name.
    /// </summary>
    public string GetText(string key, IDictionary<string, object> parameters)
    {
        string text;
        if (key == null || !_texts.TryGetValue(key, out text))
        {
            text = key;
        }

        if (text != null && parameters != null)
        {
            foreach (var p in parameters)
            {
                text = text.Replace("{" + p.Key + "}", Convert.ToString(p.Value, CultureInfo.InvariantCulture));
            }
        }

        return text;
    }
}
