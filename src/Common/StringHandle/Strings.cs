using System;
using System.Collections.Generic;
using System.IO;

namespace Zenravo.Common.StringHandle
{
    /// <summary>
    /// Text helpers: numbers to text in the default culture (no group separators, so that
    /// Evaluations reads them back), file name parts and line splitting. NaN and a negative
    /// "no value" integer give an empty text.
    /// Работа со строками: числа в текст в культуре по умолчанию (без разделителей групп, чтобы
    /// Evaluations прочитал их обратно), части имени файла и разбор строк. NaN и отрицательное
    /// "нет значения" дают пустую строку.
    /// </summary>
    public static class Strings
    {
        /// <summary>
        /// Always returns Count parts; missing parts are empty, extra parts are dropped.
        /// Всегда возвращает Count частей; недостающие пустые, лишние отбрасываются.
        /// </summary>
        public static string[] String2Array(string Source, char Delimiter, int Count)
        {
            string[] _result = new string[Count];
            string[] _parts = (Source ?? string.Empty).Split(Delimiter);
            for (int i = 0; i < Count; i++)
            {
                _result[i] = i < _parts.Length ? _parts[i] : string.Empty;
            }
            return _result;
        }

        /// <summary>
        /// Drops the lines at the end that hold only spaces and Delimiter characters.
        /// Отбрасывает строки в конце, состоящие только из пробелов и символов Delimiter.
        /// </summary>
        public static string[] ExcludeEndSpaces(string[] Lines, char Delimiter)
        {
            int _count = Lines.Length;
            while (_count > 0 && Lines[_count - 1].Replace(Delimiter.ToString(), string.Empty).Trim() == string.Empty)
            {
                _count--;
            }
            return Lines[.._count];
        }

        public static string ExcludeSymbol(string Source, char Symbol)
        {
            return Source.Replace(Symbol.ToString(), string.Empty);
        }

        /// <summary>
        /// Extension of the file name without its leading dot, or an empty string.
        /// Расширение имени файла без точки или пустая строка.
        /// </summary>
        public static string GetFileExtension(string FileName)
        {
            return Path.GetExtension(FileName).TrimStart('.');
        }

        /// <summary>
        /// Full precision; NaN gives an empty string.
        /// Полная точность; NaN даёт пустую строку.
        /// </summary>
        public static string GetStringFromDouble(double Value)
        {
            return double.IsNaN(Value) ? string.Empty : Value.ToString("R", CultureManager.DefaultCulture);
        }

        /// <summary>
        /// Exactly Tolerance decimals; a negative Tolerance (no rounding) gives full precision.
        /// Ровно Tolerance знаков после запятой; отрицательное Tolerance - полная точность.
        /// </summary>
        public static string GetStringFromDouble(double Value, int Tolerance)
        {
            if (Tolerance < 0)
            {
                return GetStringFromDouble(Value);
            }
            return double.IsNaN(Value) ? string.Empty : Value.ToString("F" + Tolerance, CultureManager.DefaultCulture);
        }

        public static string GetStringFromDouble(double Value, string Format)
        {
            return double.IsNaN(Value) ? string.Empty : Value.ToString(Format, CultureManager.DefaultCulture);
        }

        /// <summary>
        /// With NegativeAsEmpty a negative value (-1 = no value) gives an empty string.
        /// При NegativeAsEmpty отрицательное значение (-1 = нет значения) даёт пустую строку.
        /// </summary>
        public static string GetStringFromInteger(int Value, bool NegativeAsEmpty)
        {
            return NegativeAsEmpty && Value < 0 ? string.Empty : Value.ToString();
        }
    }
}
