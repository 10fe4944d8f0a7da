/*
 * Holds text strings under enum keys, tagged with one language name. Text returns an empty string
 * for a missing key, Add throws on a duplicate key, and enumeration yields the underlying
 * key/value pairs.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Zenravo.Common;

public class LanguageDictionary : IEnumerable
{
    public readonly string Language;

    private readonly Dictionary<Enum, string> _dictionary;

    public string Text(Enum Key)
    {
        string TmpString;
        _dictionary.TryGetValue(Key, out TmpString);

        if (TmpString == null )
        {
            return string.Empty;
        }

        return TmpString;
    }

    public void Add(Enum Key, string Value)
    {
        _dictionary.Add(Key, Value);
    }

    public IEnumerator GetEnumerator() => _dictionary.GetEnumerator();

    public LanguageDictionary(string Language)
    {
        this.Language = Language;

        _dictionary = new Dictionary<Enum, string>();
    }
}
