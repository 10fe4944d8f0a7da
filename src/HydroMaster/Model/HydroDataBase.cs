using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

using Zenravo.Common;

namespace Zenravo.HydroMaster
{
    /// <summary>
    /// The database: rivers, posts and the prolongation settings. BinaryFile writes it as .hmdb
    /// (ICustomSerializable), XMLFile as .xml (XmlSerializer); the HCD exchange is in HydroDataBase.Hcd.cs.
    /// База данных: реки, посты и настройки удлинения рядов. BinaryFile пишет её в .hmdb
    /// (ICustomSerializable), XMLFile в .xml (XmlSerializer); обмен HCD в HydroDataBase.Hcd.cs.
    /// </summary>
    public partial class HydroDataBase : ICustomSerializable
    {
        /// <summary>
        /// Number of data types (index 0..49). / Число типов данных (индекс 0..49).
        /// </summary>
        internal const int DataTypeCount = 50;

        /// <summary>
        /// "HMDB" in the first 4 bytes of a binary file. / "HMDB" в первых 4 байтах двоичного файла.
        /// </summary>
        private const int Signature = 0x42444D48;

        /// <summary>
        /// Counts of one HCD import. / Счётчики одного импорта HCD.
        /// </summary>
        public class ImportCounter
        {
            public int NewlyImported { get; set; }
            public int Overwrited { get; set; }
            public int Skipped { get; set; }
            public int Wrong { get; set; }

            public void Reset()
            {
                NewlyImported = 0;
                Overwrited = 0;
                Skipped = 0;
                Wrong = 0;
            }
        }

        public string Name { get; set; } = string.Empty;

        public List<River> Rivers { get; set; } = new List<River>();

        public List<HydroPost> Posts { get; set; } = new List<HydroPost>();

        /// <summary>
        /// Minimum correlation coefficient of an analog. / Минимальный коэффициент корреляции аналога.
        /// </summary>
        public double MinR { get; set; } = 0.7;

        /// <summary>
        /// Minimum number of common years with an analog. / Минимальное число общих лет с аналогом.
        /// </summary>
        public int MinCommonPeriod { get; set; } = 6;

        /// <summary>
        /// Maximum relative error of a prolonged value, percent. / Наибольшая относительная погрешность удлинённого значения, %.
        /// </summary>
        public double MaxRelativeError { get; set; } = 50;

        /// <summary>
        /// False after an import that added or replaced something; true after construction and after
        /// binary reading and writing.
        /// Ложь после импорта, который что-то добавил или заменил; истина после создания, двоичного
        /// чтения и записи.
        /// </summary>
        [XmlIgnore] // XmlSerializer refuses a property with a private setter. / XmlSerializer не принимает свойство с закрытым сеттером.
        public bool IsSaved { get; private set; } = true;

        public ImportCounter RiverImportCounter { get; } = new ImportCounter();

        public ImportCounter PostImportCounter { get; } = new ImportCounter();

        public int GetHydroPostCount
        {
            get => Posts.Count;
        }

        public int GetSelectedHydroPostCount
        {
            get
            {
                int count = 0;
                foreach (HydroPost post in Posts)
                {
                    if (post.Selected) count++;
                }
                return count;
            }
        }

        /// <summary>
        /// The binary layout written by Serialize. / Двоичный формат, который пишет Serialize.
        /// </summary>
        public int GetSerializationVersion
        {
            get => 1;
        }

        public HydroDataBase()
        {
        }

        public HydroDataBase(string Name)
        {
            this.Name = Name;
        }

        /// <summary>
        /// Brings the settings back into range: MinR to [0,1] (NaN gives 0.7), MinCommonPeriod at least 3,
        /// MaxRelativeError positive (else 50).
        /// Возвращает настройки в допустимый диапазон: MinR в [0,1] (NaN даёт 0.7), MinCommonPeriod не менее 3,
        /// MaxRelativeError положительна (иначе 50).
        /// </summary>
        public void CheckUpSettings()
        {
            MinR = double.IsNaN(MinR) ? 0.7 : Math.Clamp(MinR, 0, 1);
            MinCommonPeriod = Math.Max(MinCommonPeriod, 3);
            if (double.IsNaN(MaxRelativeError) || MaxRelativeError <= 0) MaxRelativeError = 50;
        }

        /// <summary>
        /// Sets every empty QDay (null, no slots or all NaN) to null before saving.
        /// Обнуляет каждый пустой QDay (null, без ячеек или весь NaN) перед сохранением.
        /// </summary>
        public void KillEmptyQDay()
        {
            foreach (HydroPost post in Posts)
            {
                foreach (HydroDataSerie serie in post.ObservedData)
                {
                    if (serie.QDay != null && Array.TrueForAll(serie.QDay, double.IsNaN))
                    {
                        serie.QDay = null;
                    }
                }
            }
        }

        /// <summary>
        /// Gives every null or zero-length QDay a new 372-slot NaN array, after saving and loading.
        /// Даёт каждому QDay = null или нулевой длины новый массив из 372 ячеек NaN после сохранения и загрузки.
        /// </summary>
        public void RestoreEmptyQDay()
        {
            foreach (HydroPost post in Posts)
            {
                foreach (HydroDataSerie serie in post.ObservedData)
                {
                    if (serie.QDay == null || serie.QDay.Length == 0)
                    {
                        serie.QDay = HydroDataSerie.GetEmptyQDay();
                    }
                }
            }
        }

        /// <summary>
        /// Writes layout 1 (the only one): signature, version, name, settings, rivers, posts.
        /// Пишет формат 1 (единственный): сигнатура, версия, имя, настройки, реки, посты.
        /// </summary>
        public void Serialize(BinaryWriter Writer, int Version)
        {
            Writer.Write(Signature);
            Writer.Write(GetSerializationVersion);
            Writer.Write(Name ?? string.Empty);
            Writer.Write(MinR);
            Writer.Write(MinCommonPeriod);
            Writer.Write(MaxRelativeError);
            Writer.Write(Rivers.Count);
            foreach (River river in Rivers)
            {
                river.Write(Writer);
            }
            Writer.Write(Posts.Count);
            foreach (HydroPost post in Posts)
            {
                post.Write(Writer);
            }
            IsSaved = true;
        }

        /// <summary>
        /// False for a stream without the signature or of another version; a short stream throws.
        /// Ложь для потока без сигнатуры или другой версии; короткий поток вызывает исключение.
        /// </summary>
        public bool Deserialize(BinaryReader Reader)
        {
            if (Reader.ReadInt32() != Signature || Reader.ReadInt32() != GetSerializationVersion)
            {
                return false;
            }
            Name = Reader.ReadString();
            MinR = Reader.ReadDouble();
            MinCommonPeriod = Reader.ReadInt32();
            MaxRelativeError = Reader.ReadDouble();
            Rivers = new List<River>();
            int count = Reader.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                Rivers.Add(River.Read(Reader));
            }
            Posts = new List<HydroPost>();
            count = Reader.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                Posts.Add(HydroPost.Read(Reader));
            }
            IsSaved = true;
            return true;
        }
    }
}
