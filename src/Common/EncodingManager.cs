using System.Text;

namespace Zenravo.Common
{
    /// <summary>
    /// Chooses the text encoding used for output, with UTF-8 as the fallback.
    /// </summary>
    public static class EncodingManager
    {
        /// <summary>
        /// Обеспечивает стандартную установку кодовой страницы
        /// 1251 ANSI Кириллица
        /// 1252 ANSI Использование стандартной таблицы символов Windows ANSI
        /// 20866 ASCII-кодировка советской базы знаний также известная как ГОСТ 19768-87, не является исходной, имеются изменения в ковычках.
        /// 65000 ASCII UTF-7
        /// 65001 ASCII UTF-8
        /// </summary>
        public static readonly int DefaultCodePage = 1251;

        private static Encoding _defaultEncoding = Encoding.UTF8;

        public static Encoding DefaultEncoding
        {
            get
            {
                return _defaultEncoding;
            }
        }

        public static void SetOutputEncoding(int CodePage)
        {
            try
            {
                // Code pages like 1251 are only available on .NET after this provider is
                // registered; registering again is harmless.
                Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
                _defaultEncoding = Encoding.GetEncoding(CodePage);
            }
            catch
            {
                // An unknown or unsupported code page leaves UTF-8 in place instead of throwing.
                _defaultEncoding = Encoding.UTF8;
            }
        }

        public static void InitialDefaultEncoding()
        {
            SetOutputEncoding(DefaultCodePage);
        }

        // инициализация диспетчера кодировок
        static EncodingManager() => InitialDefaultEncoding();
    }
}
