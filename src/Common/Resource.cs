/*
 * Gives UI texts and file glob patterns by enum key from per-language dictionaries built in
 * memory, choosing the dictionary whose Language equals the public CurrentLanguage field. Text
 * scans the list in order and uses the first match, so if two dictionaries share a language code,
 * only the earlier one is ever used. If none matches, Text returns an empty string. Changing
 * CurrentLanguage affects later Text calls but not values other classes have already cached, such
 * as the static pattern fields of FilePickerFileTypeFactory.
 */
using System.Collections.Generic;

namespace Zenravo.Common
{
    public static class Resource
    {
        /// <summary>
        /// Text looks only in the dictionary for the current language, with no fallback to another
        /// one, so each new key needs an entry in every dictionary below.
        /// </summary>
        public enum Key
        {
            // Buttons
            Button_Browse,
            Button_Cancel,
            Button_Close,
            Button_No,
            Button_OK,
            Button_Return,
            Button_Select,
            Button_Yes,

            // File types filters
            FileFilter_All,
            FileFilter_HydroExchange,
            FileFilter_HydroMasterDataBase,
            FileFilter_CSV,
            FileFilter_Drawing,
            FileFilter_Files,

            // Messages
            Messages_FileHandle_NoData,

            // Files extensions patterns
            Pattern_All,
            /// <summary>
            /// Pattern values must stay lower-case globs of the form "*.ext", because GetFileType
            /// builds "*." plus a lower-cased extension and compares them by exact equality.
            /// </summary>
            Pattern_CSV,
            Pattern_DOC,
            Pattern_DOCX,
            Pattern_DWG,
            Pattern_DXF,
            Pattern_HCD,
            Pattern_HMDB,
            Pattern_MID,
            Pattern_MIF,
            Pattern_XML,
            Pattern_XLS,
            Pattern_XLSX,

            // Titles
            Title_Error,
            Title_Message,
            Title_Information,
            Title_Warning,
            Title_WriteAs
        }

        /// <summary>
        /// Compared with ==, so the match is exact and case-sensitive: "RU" or "ru-RU" matches no
        /// dictionary, and every Text call then returns an empty string.
        /// </summary>
        public static string CurrentLanguage = "ru";

        /// <summary>
        /// The collection initialisers call LanguageDictionary.Add once for each key and text pair.
        /// The Pattern entries are identical in both languages, so file-type matching does not
        /// depend on the language chosen.
        /// </summary>
        private static readonly List<LanguageDictionary> _dictionaries = new()
        {
            new LanguageDictionary("ru")
            {
                { Key.Button_Browse, "Обзор..." },
                { Key.Button_Cancel, "Отмена" },
                { Key.Button_Close, "Закрыть" },
                { Key.Button_No, "Нет" },
                { Key.Button_OK, "OK" },
                { Key.Button_Return, "< Вернуться" },
                { Key.Button_Select, "Выбрать" },
                { Key.Button_Yes, "Да" },
                { Key.FileFilter_All, "Все файлы" },
                { Key.FileFilter_HydroExchange, "Обменный формат базы данных" },
                { Key.FileFilter_HydroMasterDataBase, "База данных формата HydroMaster" },
                { Key.FileFilter_CSV, "Текстовой файл с разделителем" },
                { Key.FileFilter_Drawing, "Чертежи" },
                { Key.FileFilter_Files, "Файлы" },
                { Key.Messages_FileHandle_NoData, "Нет данных для записи" },
                { Key.Pattern_All, "*.*" },
                { Key.Pattern_CSV, "*.csv" },
                { Key.Pattern_DOC, "*.doc" },
                { Key.Pattern_DOCX, "*.docx" },
                { Key.Pattern_DWG, "*.dwg" },
                { Key.Pattern_DXF, "*.dxf" },
                { Key.Pattern_HCD, "*.hcd" },
                { Key.Pattern_HMDB, "*.hmdb" },
                { Key.Pattern_MID, "*.mid" },
                { Key.Pattern_MIF, "*.mif" },
                { Key.Pattern_XML, "*.xml" },
                { Key.Pattern_XLS, "*.xls" },
                { Key.Pattern_XLSX, "*.xlsx" },
                { Key.Title_Error, "Ошибка" },
                { Key.Title_Message, "Сообщение" },
                { Key.Title_Information, "Информация" },
                { Key.Title_Warning, "Предупреждение" },
                { Key.Title_WriteAs, "Сохранить как..." }
            },
            new LanguageDictionary("en")
            {
                { Key.Button_Browse, "Browse..." },
                { Key.Button_Cancel, "Cancel" },
                { Key.Button_Close, "Close" },
                { Key.Button_No, "No" },
                { Key.Button_OK, "OK" },
                { Key.Button_Return, "< Return" },
                { Key.Button_Select, "Select" },
                { Key.Button_Yes, "Yes" },
                { Key.FileFilter_All, "All files" },
                { Key.FileFilter_HydroExchange, "Hydro database exchange" },
                { Key.FileFilter_HydroMasterDataBase, "HydroMaster database" },
                { Key.FileFilter_CSV, "Separated data text files" },
                { Key.FileFilter_Drawing, "Drawings" },
                { Key.FileFilter_Files, "Files" },
                { Key.Messages_FileHandle_NoData, "No data for save" },
                { Key.Pattern_All, "*.*" },
                { Key.Pattern_CSV, "*.csv" },
                { Key.Pattern_DOC, "*.doc" },
                { Key.Pattern_DOCX, "*.docx" },
                { Key.Pattern_DWG, "*.dwg" },
                { Key.Pattern_DXF, "*.dxf" },
                { Key.Pattern_HCD, "*.hcd" },
                { Key.Pattern_HMDB, "*.hmdb" },
                { Key.Pattern_MID, "*.mid" },
                { Key.Pattern_MIF, "*.mif" },
                { Key.Pattern_XML, "*.xml" },
                { Key.Pattern_XLS, "*.xls" },
                { Key.Pattern_XLSX, "*.xlsx" },
                { Key.Title_Error, "Error" },
                { Key.Title_Message, "Message" },
                { Key.Title_Information, "Information" },
                { Key.Title_Warning, "Warning" },
                { Key.Title_WriteAs, "Write as..." }
            }
        };

        /// <summary>
        /// With CurrentLanguage "en", Key.Button_Cancel gives "Cancel"; with "ru" it gives
        /// "Отмена"; with "de" it gives "".
        /// </summary>
        public static string Text(Key Key)
        {
            string Result = string.Empty;
            foreach (LanguageDictionary Item in _dictionaries)
            {
                if (Item.Language == CurrentLanguage)
                {
                    Result = Item.Text(Key);
                    // Stops at the first dictionary whose language matches, so any later
                    // dictionary with the same code is never read.
                    break;
                }
            }
            return Result;
        }
    }
}
