/*
 * Maps enum keys to bitmaps in one dictionary. Add throws through Dictionary.Add when a key
 * repeats, and Picture returns null for a key that was never added instead of throwing.
 */
using Avalonia.Media.Imaging;
using System;
using System.Collections.Generic;

namespace Zenravo.Common;

public class ImageDictionary
{
    private readonly Dictionary<Enum, Bitmap> _dictionary;

    public void Add(Enum Key, Bitmap Value)
    {
        _dictionary.Add(Key, Value);
    }

    public Bitmap Picture(Enum Key)
    {
        Bitmap? TmpBitmap;
        _dictionary.TryGetValue(Key, out TmpBitmap);

        return TmpBitmap;
    }

    public ImageDictionary()
    {
        _dictionary = new Dictionary<Enum, Bitmap>();
    }
}
