/*
 * Builds two fixed cultures once, from the static constructor, and derives decimal separators from
 * them or from the thread's current culture. If a culture cannot be created, its field falls back
 * to CultureInfo.CurrentCulture, and each separator getter returns "." on any failure. The
 * antipode getters are built on the decimal getters and always return whichever of "." and "," the
 * decimal separator is not.
 */
using System.Globalization;

namespace Zenravo.Common
{
    public static class CultureManager
    {
        public const string DefaultCultureName = "en-US";
        public const string AltCultureName = "ru-RU";

        /// <summary>
        /// Public and writable; read by the separator getters and by Evaluations.GetLogicDouble,
        /// which skips parsing when DefaultCulture is null.
        /// </summary>
        public static CultureInfo? DefaultCulture;
        public static CultureInfo? AltCulture;

        public static void SetDefaultCultures()
        {
            try
            {
                DefaultCulture = new CultureInfo(DefaultCultureName);
            }
            catch
            {
                DefaultCulture = CultureInfo.CurrentCulture;
            }
            try
            {
                AltCulture = new CultureInfo(AltCultureName);
            }
            catch
            {
                AltCulture = CultureInfo.CurrentCulture;
            }
        }

        /// <summary>
        /// Fills both fields before any member is first used, so they are non-null unless other
        /// code assigns null later.
        /// </summary>
        static CultureManager() => SetDefaultCultures();

        public static string GetDefaultCultureNumberDecimalSeparator
        {
            get
            {
                string _Default = ".";
                // A null DefaultCulture returns "." without trying to read a separator.
                if (DefaultCulture != null)
                {
                    try
                    {
                        _Default = DefaultCulture.NumberFormat.NumberDecimalSeparator;
                    }
                    catch
                    {
                        _Default = ".";
                    }
                }
                return _Default;
            }
        }

        public static string GetCurrentNumberDecimalSeparator
        {
            get
            {
                string _Default = ".";
                try
                {
                    _Default = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
                }
                catch
                {
                    _Default = ".";
                }
                return _Default;
            }
        }

        public static string GetDefaultCultureNumberAntipodeSeparator
        {
            get
            {
                // Any separator other than "." maps to "."; for example "," gives ".".
                if (GetDefaultCultureNumberDecimalSeparator == ".")
                {
                    return ",";
                }
                return ".";
            }
        }

        public static string GetCurrentNumberAntipodeSeparator
        {
            get
            {
                if (GetCurrentNumberDecimalSeparator == ".")
                {
                    return ",";
                }
                return ".";
            }
        }
    }
}
