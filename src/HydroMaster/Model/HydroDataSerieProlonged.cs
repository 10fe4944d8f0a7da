/*
 * Holds restored values with their absolute errors for one year of a post, one slot per data type.
 * Each slot is a ProlongedData object owned by its property. GetSpecifiedValue maps a data type
 * index to that object by reference, so Set, Read and IsEmpty all work through it and any write
 * lands in the serie itself. Set reaches a slot through the HCD code dictionary instead of the
 * index. Write and Read form a matching binary pair: the year, then the value and error of each
 * index in ascending order, so the two must change together.
 */
using System;
using System.IO;

namespace Zenravo.HydroMaster
{
    /// <summary>
    /// One prolonged (restored) value and its absolute error; NaN = none.
    /// Одно удлинённое (восстановленное) значение и его абсолютная погрешность; NaN = нет.
    /// </summary>
    public class ProlongedData
    {
        /// <summary>
        /// NaN is the only "no value" marker, so a freshly constructed object means the value is
        /// absent, not zero.
        /// </summary>
        public double Value { get; set; } = double.NaN;
        /// <summary>
        /// Error is independent of Value. IsEmpty looks only at Value, so a NaN value with a real
        /// error still counts as empty.
        /// </summary>
        public double Error { get; set; } = double.NaN;
    }

    /// <summary>
    /// One prolonged year of a post: a ProlongedData for each of the 50 data types (index 0..49).
    /// Один удлинённый год поста: ProlongedData для каждого из 50 типов данных (индекс 0..49).
    /// </summary>
    public class HydroDataSerieProlonged : IComparable<HydroDataSerieProlonged>
    {
        /// <summary>
        /// Sort key for CompareTo. It is not checked for range or uniqueness here, so two series of
        /// the same year compare equal.
        /// </summary>
        public int Year { get; set; }

        // The 50 values, in data type index order; never null. / 50 значений в порядке индекса типа данных; не null.
        public ProlongedData QYearAverage { get; set; } = new ProlongedData();
        public ProlongedData QMomentYearMax { get; set; } = new ProlongedData();
        public ProlongedData QMomentYearMin { get; set; } = new ProlongedData();
        public ProlongedData QMomentSummerMin { get; set; } = new ProlongedData();
        public ProlongedData QMomentWinterMin { get; set; } = new ProlongedData();
        public ProlongedData QMonthYearMinAverage { get; set; } = new ProlongedData();
        public ProlongedData QMonthSummerMinAverage { get; set; } = new ProlongedData();
        public ProlongedData QMonthWinterMinAverage { get; set; } = new ProlongedData();
        public ProlongedData Q30DaysYearMin { get; set; } = new ProlongedData();
        public ProlongedData Q30DaysSummerMin { get; set; } = new ProlongedData();
        public ProlongedData Q30DaysWinterMin { get; set; } = new ProlongedData();
        public ProlongedData QMonth_01 { get; set; } = new ProlongedData();
        public ProlongedData QMonth_02 { get; set; } = new ProlongedData();
        public ProlongedData QMonth_03 { get; set; } = new ProlongedData();
        public ProlongedData QMonth_04 { get; set; } = new ProlongedData();
        public ProlongedData QMonth_05 { get; set; } = new ProlongedData();
        public ProlongedData QMonth_06 { get; set; } = new ProlongedData();
        public ProlongedData QMonth_07 { get; set; } = new ProlongedData();
        public ProlongedData QMonth_08 { get; set; } = new ProlongedData();
        public ProlongedData QMonth_09 { get; set; } = new ProlongedData();
        public ProlongedData QMonth_10 { get; set; } = new ProlongedData();
        public ProlongedData QMonth_11 { get; set; } = new ProlongedData();
        public ProlongedData QMonth_12 { get; set; } = new ProlongedData();
        public ProlongedData QRainFloodMomentMax { get; set; } = new ProlongedData();
        public ProlongedData QRainFloodMaxAveragePerDay { get; set; } = new ProlongedData();
        public ProlongedData QRainFloodBefore { get; set; } = new ProlongedData();
        public ProlongedData RainFloodRunoffDepth { get; set; } = new ProlongedData();
        public ProlongedData RainFloodRunoffDepthBefore { get; set; } = new ProlongedData();
        public ProlongedData QSpringFloodMomentMax { get; set; } = new ProlongedData();
        public ProlongedData QSpringFloodMaxAveragePerDay { get; set; } = new ProlongedData();
        public ProlongedData SpringFloodRunoffDepth { get; set; } = new ProlongedData();
        public ProlongedData LevelYearAverage { get; set; } = new ProlongedData();
        public ProlongedData LevelYearMax { get; set; } = new ProlongedData();
        public ProlongedData LevelYearMin { get; set; } = new ProlongedData();
        public ProlongedData LevelSpringIceDriftMax { get; set; } = new ProlongedData();
        public ProlongedData LevelSpringIceDriftMin { get; set; } = new ProlongedData();
        public ProlongedData LevelOpenWaterMax { get; set; } = new ProlongedData();
        public ProlongedData LevelOpenWaterMin { get; set; } = new ProlongedData();
        public ProlongedData LevelIceHigh { get; set; } = new ProlongedData();
        public ProlongedData LevelIceLow { get; set; } = new ProlongedData();
        public ProlongedData LevelGlaciationMax { get; set; } = new ProlongedData();
        public ProlongedData LevelGlaciationMin { get; set; } = new ProlongedData();
        public ProlongedData LevelAutumnIceDriftMax { get; set; } = new ProlongedData();
        public ProlongedData LevelAutumnIceDriftMin { get; set; } = new ProlongedData();
        public ProlongedData IceThicknessMax { get; set; } = new ProlongedData();
        public ProlongedData UserValue_1 { get; set; } = new ProlongedData();
        public ProlongedData UserValue_2 { get; set; } = new ProlongedData();
        public ProlongedData UserValue_3 { get; set; } = new ProlongedData();
        public ProlongedData UserValue_4 { get; set; } = new ProlongedData();
        public ProlongedData UserValue_5 { get; set; } = new ProlongedData();

        /// <summary>
        /// Leaves Year at 0, while every slot still starts as its own NaN/NaN object from the
        /// property initializers.
        /// </summary>
        public HydroDataSerieProlonged()
        {
        }

        /// <summary>
        /// Used by Read, which takes the year from the stream before filling the slots.
        /// </summary>
        public HydroDataSerieProlonged(int Year)
        {
            this.Year = Year;
        }

        /// <summary>
        /// True when all 50 values are NaN. / Истина, когда все 50 значений NaN.
        /// </summary>
        public bool IsEmpty
        {
            get
            {
                // Walks the slots through GetSpecifiedValue, and the first non-NaN Value ends the
                // loop with false.
                for (int i = 0; i < HydroDataBase.DataTypeCount; i++)
                {
                    if (!double.IsNaN(GetSpecifiedValue(i).Value)) return false;
                }
                return true;
            }
        }

        /// <summary>
        /// Orders by Year. / Порядок по году.
        /// </summary>
        public int CompareTo(HydroDataSerieProlonged? other)
        {
            // A null other sorts before any instance, since the positive result says this one is
            // greater.
            if (other == null) return 1;
            return Year.CompareTo(other.Year);
        }

        /// <summary>
        /// The stored object of a data type index (0..49); out of range gives a new NaN/NaN object.
        /// Хранимый объект по индексу типа данных (0..49); вне диапазона - новый объект NaN/NaN.
        /// </summary>
        public ProlongedData GetSpecifiedValue(int DataTypeIndex)
        {
            // Returns the stored object itself, not a copy, which is what lets callers assign
            // Value and Error in place. For an index outside the arms, e.g. -1 or 50, a new object
            // is made on each call, so anything written to it is dropped and reads give NaN.
            return DataTypeIndex switch
            {
                0 => QYearAverage,
                1 => QMomentYearMax,
                2 => QMomentYearMin,
                3 => QMomentSummerMin,
                4 => QMomentWinterMin,
                5 => QMonthYearMinAverage,
                6 => QMonthSummerMinAverage,
                7 => QMonthWinterMinAverage,
                8 => Q30DaysYearMin,
                9 => Q30DaysSummerMin,
                10 => Q30DaysWinterMin,
                11 => QMonth_01,
                12 => QMonth_02,
                13 => QMonth_03,
                14 => QMonth_04,
                15 => QMonth_05,
                16 => QMonth_06,
                17 => QMonth_07,
                18 => QMonth_08,
                19 => QMonth_09,
                20 => QMonth_10,
                21 => QMonth_11,
                22 => QMonth_12,
                23 => QRainFloodMomentMax,
                24 => QRainFloodMaxAveragePerDay,
                25 => QRainFloodBefore,
                26 => RainFloodRunoffDepth,
                27 => RainFloodRunoffDepthBefore,
                28 => QSpringFloodMomentMax,
                29 => QSpringFloodMaxAveragePerDay,
                30 => SpringFloodRunoffDepth,
                31 => LevelYearAverage,
                32 => LevelYearMax,
                33 => LevelYearMin,
                34 => LevelSpringIceDriftMax,
                35 => LevelSpringIceDriftMin,
                36 => LevelOpenWaterMax,
                37 => LevelOpenWaterMin,
                38 => LevelIceHigh,
                39 => LevelIceLow,
                40 => LevelGlaciationMax,
                41 => LevelGlaciationMin,
                42 => LevelAutumnIceDriftMax,
                43 => LevelAutumnIceDriftMin,
                44 => IceThicknessMax,
                45 => UserValue_1,
                46 => UserValue_2,
                47 => UserValue_3,
                48 => UserValue_4,
                49 => UserValue_5,
                _ => new ProlongedData()
            };
        }

        /// <summary>
        /// Sets value and error of the data type whose HCD code (a value of HydroDictionaries.HCD_DataTypeIndex)
        /// is given; an unknown code is ignored.
        /// Задаёт значение и погрешность типа данных с данным кодом HCD (значение
        /// HydroDictionaries.HCD_DataTypeIndex); неизвестный код игнорируется.
        /// </summary>
        public void Set(int HcdDataTypeCode, double Value, double Error)
        {
            // Linear search over the dictionary's pairs, where the Key is the data type index and
            // the Value is the HCD code, so this inverts the mapping. Example: if the pair is (0,
            // c), Set(c, 12.5, 0.3) stores 12.5 and 0.3 in QYearAverage.
            foreach (var pair in HydroDictionaries.HCD_DataTypeIndex)
            {
                if (pair.Value == HcdDataTypeCode)
                {
                    ProlongedData data = GetSpecifiedValue(pair.Key);
                    data.Value = Value;
                    data.Error = Error;
                    // Stops at the first matching pair, so if several indices share a code only
                    // the first in dictionary enumeration order is set. With no match the loop
                    // ends and nothing changes.
                    return;
                }
            }
        }

        /// <summary>
        /// Binary layout of version 1. / Двоичный формат версии 1.
        /// </summary>
        internal void Write(BinaryWriter Writer)
        {
            // Layout is an Int32 year, then for each index a Double value followed by a Double
            // error, little-endian as BinaryWriter writes them; for 50 types that is 4 + 50 × 16 =
            // 804 bytes. NaN is written as its bit pattern, so empty slots survive the round trip.
            Writer.Write(Year);
            for (int i = 0; i < HydroDataBase.DataTypeCount; i++)
            {
                ProlongedData data = GetSpecifiedValue(i);
                Writer.Write(data.Value);
                Writer.Write(data.Error);
            }
        }

        internal static HydroDataSerieProlonged Read(BinaryReader Reader)
        {
            // Reads fields in exactly the order Write emits them. A short stream makes
            // BinaryReader throw EndOfStreamException rather than return a partial serie.
            HydroDataSerieProlonged serie = new HydroDataSerieProlonged(Reader.ReadInt32());
            for (int i = 0; i < HydroDataBase.DataTypeCount; i++)
            {
                // The slot object is fetched and mutated in place, which relies on
                // GetSpecifiedValue returning the stored reference.
                ProlongedData data = serie.GetSpecifiedValue(i);
                data.Value = Reader.ReadDouble();
                data.Error = Reader.ReadDouble();
            }
            return serie;
        }
    }
}
