using System.Collections.Generic;

namespace Zenravo.HydroMaster
{
    /// <summary>
    /// Code lists shown by the dialogs and the grid editors, each mapping a stored code to the
    /// resource key of its name. Callers map a list position back to a code by enumerating a
    /// dictionary again, so every dictionary is built once, in ascending key order, and never
    /// changed. The real code lists are not in the repository: these are short plain lists.
    /// Справочники кодов: код -> ключ ресурса с его названием. Вызывающий код переводит позицию в
    /// списке обратно в код повторным перебором словаря, поэтому каждый словарь строится один раз,
    /// по возрастанию ключей, и не изменяется. Настоящих справочников в репозитории нет: здесь
    /// короткие условные списки.
    /// </summary>
    public static class HydroDictionaries
    {
        /// <summary>
        /// River (watercourse) types. Keys run 1, 2, 3... without gaps, because
        /// Dialog_SelectRiverType preselects position Type - 1.
        /// Типы водотоков. Ключи идут 1, 2, 3... без пропусков: Dialog_SelectRiverType выбирает
        /// позицию Type - 1.
        /// </summary>
        public static readonly Dictionary<int, Resource.Key> RiverType = new()
        {
            { 1, Resource.Key.Dictionary_RiverType_1 },
            { 2, Resource.Key.Dictionary_RiverType_2 },
            { 3, Resource.Key.Dictionary_RiverType_3 },
            { 4, Resource.Key.Dictionary_RiverType_4 },
            { 5, Resource.Key.Dictionary_RiverType_5 },
            { 6, Resource.Key.Dictionary_RiverType_6 }
        };

        /// <summary>
        /// Remarks on observed values (the *_Note codes). The first entry, 0, is the neutral
        /// "no remark", which is also the note of a new row and is preselected for an unknown
        /// code. 1000 is never a key: the grid editor uses it for "the value is empty".
        /// Примечания к наблюдённым значениям. Первый ключ 0 - "без примечания" (так же, как у новой
        /// строки). 1000 не используется: редактор таблицы обозначает им пустое значение.
        /// </summary>
        public static readonly Dictionary<int, Resource.Key> HydroDataNote = new()
        {
            { 0, Resource.Key.Dictionary_HydroDataNote_0 },
            { 1, Resource.Key.Dictionary_HydroDataNote_1 },
            { 2, Resource.Key.Dictionary_HydroDataNote_2 },
            { 3, Resource.Key.Dictionary_HydroDataNote_3 },
            { 4, Resource.Key.Dictionary_HydroDataNote_4 },
            { 5, Resource.Key.Dictionary_HydroDataNote_5 }
        };

        /// <summary>
        /// Hydrometeorological departments (UGMS). Dialog_PostProperties shows an unknown code as
        /// the first entry and saves it on OK, so the first entry, -1, means "not set".
        /// Управления по гидрометеорологии (УГМС). Неизвестный код показывается первой строкой и
        /// сохраняется по OK, поэтому первая строка -1 означает "не задано".
        /// </summary>
        public static readonly Dictionary<int, Resource.Key> UGMSCode = new()
        {
            { -1, Resource.Key.Dictionary_UGMSCode_NotSet },
            { 1, Resource.Key.Dictionary_UGMSCode_1 },
            { 2, Resource.Key.Dictionary_UGMSCode_2 },
            { 3, Resource.Key.Dictionary_UGMSCode_3 },
            { 4, Resource.Key.Dictionary_UGMSCode_4 },
            { 5, Resource.Key.Dictionary_UGMSCode_5 }
        };

        /// <summary>
        /// Height systems of the post zero. First entry -1 "not set", for the same reason as
        /// UGMSCode.
        /// Системы высот нуля поста. Первая строка -1 "не задано", как в UGMSCode.
        /// </summary>
        public static readonly Dictionary<int, Resource.Key> HeightSystemCode = new()
        {
            { -1, Resource.Key.Dictionary_HeightSystemCode_NotSet },
            { 1, Resource.Key.Dictionary_HeightSystemCode_1 },
            { 2, Resource.Key.Dictionary_HeightSystemCode_2 },
            { 3, Resource.Key.Dictionary_HeightSystemCode_3 },
            { 4, Resource.Key.Dictionary_HeightSystemCode_4 }
        };

        /// <summary>
        /// Data type index 0..49 (HydroDataTypeName) to the HCD data type code used for prolonged
        /// data. The real HCD codes are unknown, so the code equals the index; only this table
        /// changes if real codes appear.
        /// Индекс типа данных 0..49 -> код типа данных HCD для продлённых данных. Настоящие коды
        /// неизвестны, поэтому код равен индексу.
        /// </summary>
        public static readonly Dictionary<int, int> HCD_DataTypeIndex = BuildHCD_DataTypeIndex();

        private static Dictionary<int, int> BuildHCD_DataTypeIndex()
        {
            Dictionary<int, int> Result = new Dictionary<int, int>();
            for (int i = 0; i < HydroDataBase.DataTypeCount; i++)
            {
                Result.Add(i, i);
            }
            return Result;
        }

        /// <summary>
        /// The grid editor's rule: a post code is exactly five decimal digits, e.g. "12345".
        /// Surrounding spaces are trimmed; NormalizedCode is the trimmed code when valid and Code
        /// unchanged otherwise.
        /// Правило редактора таблицы: код поста - ровно пять десятичных цифр. Пробелы по краям
        /// отбрасываются; NormalizedCode - очищенный код или, если код неверен, Code без изменений.
        /// </summary>
        public static bool HydroPostCodeIsValid(string Code, out string NormalizedCode)
        {
            NormalizedCode = Code;
            string Trimmed = Code.Trim();
            if (Trimmed.Length != 5)
            {
                return false;
            }
            foreach (char Symbol in Trimmed)
            {
                if (Symbol < '0' || Symbol > '9')
                {
                    return false;
                }
            }
            NormalizedCode = Trimmed;
            return true;
        }
    }
}
