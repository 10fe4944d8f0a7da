/*
 * Holds one observed year of a post and turns it to and from a binary record. GetSpecifiedValue
 * and SetSpecifiedValue map a data type index to its value. Write and Read walk indices 0 to 49
 * through them, so the switch numbering is also the order of the 50 doubles on disk. Write and
 * Read then handle notes, dates, durations, strings and daily discharges in the same fixed order.
 * A QDay that is null or zero-length is written as length 0, and Read turns length 0 into null, so
 * HydroDataBase.RestoreEmptyQDay has to run before code indexes QDay again. CompareTo orders
 * series by Year.
 */
using System;
using System.IO;

using Zenravo.Common;

namespace Zenravo.HydroMaster
{
    /// <summary>
    /// One observed year of a post: the 50 values of the data types (index 0..49), notes, dates,
    /// durations, user strings and the daily discharges.
    /// Один наблюдённый год поста: 50 значений типов данных (индекс 0..49), примечания, даты,
    /// продолжительности, строки пользователя и ежедневные расходы.
    /// </summary>
    public class HydroDataSerie : IComparable<HydroDataSerie>
    {
        /// <summary>
        /// Written as the first Int32 of a record; Read passes it to the Year constructor.
        /// CompareTo compares series only by this value.
        /// </summary>
        public int Year { get; set; }

        // The 50 values, in data type index order. / 50 значений в порядке индекса типа данных.
        public double QYearAverage { get; set; } = double.NaN;
        public double QMomentYearMax { get; set; } = double.NaN;
        public double QMomentYearMin { get; set; } = double.NaN;
        public double QMomentSummerMin { get; set; } = double.NaN;
        public double QMomentWinterMin { get; set; } = double.NaN;
        public double QMonthYearMinAverage { get; set; } = double.NaN;
        public double QMonthSummerMinAverage { get; set; } = double.NaN;
        public double QMonthWinterMinAverage { get; set; } = double.NaN;
        public double Q30DaysYearMin { get; set; } = double.NaN;
        public double Q30DaysSummerMin { get; set; } = double.NaN;
        public double Q30DaysWinterMin { get; set; } = double.NaN;
        /// <summary>
        /// QMonth_01 to QMonth_12 hold indices 11 to 22, so month m is index 10 + m; March, for
        /// example, is index 13.
        /// </summary>
        public double QMonth_01 { get; set; } = double.NaN;
        public double QMonth_02 { get; set; } = double.NaN;
        public double QMonth_03 { get; set; } = double.NaN;
        public double QMonth_04 { get; set; } = double.NaN;
        public double QMonth_05 { get; set; } = double.NaN;
        public double QMonth_06 { get; set; } = double.NaN;
        public double QMonth_07 { get; set; } = double.NaN;
        public double QMonth_08 { get; set; } = double.NaN;
        public double QMonth_09 { get; set; } = double.NaN;
        public double QMonth_10 { get; set; } = double.NaN;
        public double QMonth_11 { get; set; } = double.NaN;
        public double QMonth_12 { get; set; } = double.NaN;
        public double QRainFloodMomentMax { get; set; } = double.NaN;
        public double QRainFloodMaxAveragePerDay { get; set; } = double.NaN;
        public double QRainFlood_Before { get; set; } = double.NaN;
        public double RainFloodRunoffDepth { get; set; } = double.NaN;
        public double RainFloodRunoffDepth_Before { get; set; } = double.NaN;
        public double QSpringFloodMomentMax { get; set; } = double.NaN;
        public double QSpringFloodMaxAveragePerDay { get; set; } = double.NaN;
        public double SpringFloodRunoffDepth { get; set; } = double.NaN;
        public double LevelYearAverage { get; set; } = double.NaN;
        public double LevelYearMax { get; set; } = double.NaN;
        public double LevelYearMin { get; set; } = double.NaN;
        public double LevelSpringIceDriftMax { get; set; } = double.NaN;
        public double LevelSpringIceDriftMin { get; set; } = double.NaN;
        public double LevelOpenWaterMax { get; set; } = double.NaN;
        public double LevelOpenWaterMin { get; set; } = double.NaN;
        public double LevelIceHigh { get; set; } = double.NaN;
        public double LevelIceLow { get; set; } = double.NaN;
        public double LevelGlaciationMax { get; set; } = double.NaN;
        public double LevelGlaciationMin { get; set; } = double.NaN;
        public double LevelAutumnIceDriftMax { get; set; } = double.NaN;
        public double LevelAutumnIceDriftMin { get; set; } = double.NaN;
        public double IceThicknessMax { get; set; } = double.NaN;
        /// <summary>
        /// UserValue1 to UserValue5 take indices 45 to 49, the last five of the 50 doubles in a
        /// record.
        /// </summary>
        public double UserValue1 { get; set; } = double.NaN;
        public double UserValue2 { get; set; } = double.NaN;
        public double UserValue3 { get; set; } = double.NaN;
        public double UserValue4 { get; set; } = double.NaN;
        public double UserValue5 { get; set; } = double.NaN;

        // Notes: keys of HydroDictionaries.HydroDataNote, -1 = none. / Примечания: ключи HydroDictionaries.HydroDataNote, -1 = нет.
        public int QYearAverage_Note { get; set; } = -1;
        /// <summary>
        /// Write writes these six notes in this order and Read reads them back in the same order,
        /// so any change here must be made in both methods.
        /// </summary>
        public int QMomentYearMax_Note { get; set; } = -1;
        public int QMomentYearMin_Note { get; set; } = -1;
        public int QMonthYearMinAverage_Note { get; set; } = -1;
        public int Q30DaysYearMin_Note { get; set; } = -1;
        public int LevelYearMax_Note { get; set; } = -1;

        // Dates, DateManipulator.FakeDate = none. / Даты, DateManipulator.FakeDate = нет.
        public DateTime QSpringFloodMomentMax_Date { get; set; } = DateManipulator.FakeDate;
        /// <summary>
        /// Stored as DateTime.Ticks. Read rebuilds each date with new DateTime(long), so a
        /// DateTimeKind set on a date here comes back as Unspecified.
        /// </summary>
        public DateTime QSpringFloodMaxAveragePerDay_Date { get; set; } = DateManipulator.FakeDate;
        public DateTime SpringFloodStart_Date { get; set; } = DateManipulator.FakeDate;
        public DateTime SpringFloodEnd_Date { get; set; } = DateManipulator.FakeDate;
        public DateTime QRainFloodMomentMax_Date { get; set; } = DateManipulator.FakeDate;
        public DateTime QRainFlood_Before_Date { get; set; } = DateManipulator.FakeDate;
        public DateTime QRainFlood_End_Date { get; set; } = DateManipulator.FakeDate;
        public DateTime LevelYearMax_Date { get; set; } = DateManipulator.FakeDate;
        public DateTime LevelSpringIceDriftMax_Date { get; set; } = DateManipulator.FakeDate;
        public DateTime QMomentSummerMin_Date { get; set; } = DateManipulator.FakeDate;
        public DateTime QMonthSummerMinAverage_Date { get; set; } = DateManipulator.FakeDate;
        public DateTime QMomentWinterMin_Date { get; set; } = DateManipulator.FakeDate;
        public DateTime QMonthWinterMinAverage_Date { get; set; } = DateManipulator.FakeDate;
        public DateTime QMomentYearMin_Date { get; set; } = DateManipulator.FakeDate;
        public DateTime QMonthYearMinAverage_Date { get; set; } = DateManipulator.FakeDate;

        // Durations in days, -1 = none. / Продолжительности в сутках, -1 = нет.
        public int SpringFloodDuration { get; set; } = -1;
        /// <summary>
        /// Written and read as Int32 right after the 15 dates.
        /// </summary>
        public int RainFloodRaiseDuration { get; set; } = -1;
        public int RainFloodFadingDuration { get; set; } = -1;

        /// <summary>
        /// Write turns a null user string into an empty one, so null comes back from Read as
        /// string.Empty.
        /// </summary>
        public string UserString1 { get; set; } = string.Empty;
        public string UserString2 { get; set; } = string.Empty;
        public string UserString3 { get; set; } = string.Empty;

        /// <summary>
        /// Daily discharges, 372 slots month-major: month m, day d at (m-1)*31+d-1; NaN = none. Null
        /// between HydroDataBase.KillEmptyQDay and RestoreEmptyQDay.
        /// Ежедневные расходы, 372 ячейки по месяцам: месяц m, день d в (m-1)*31+d-1; NaN = нет. Null
        /// между HydroDataBase.KillEmptyQDay и RestoreEmptyQDay.
        /// </summary>
        public double[] QDay { get; set; } = GetEmptyQDay();

        /// <summary>
        /// Leaves Year at 0 and every other member at the default declared above.
        /// </summary>
        public HydroDataSerie()
        {
        }

        /// <summary>
        /// Read uses this constructor with the record's first Int32. Its field initializers still
        /// create a NaN QDay, which Read then replaces.
        /// </summary>
        public HydroDataSerie(int Year)
        {
            this.Year = Year;
        }

        /// <summary>
        /// Orders by Year. / Порядок по году.
        /// </summary>
        public int CompareTo(HydroDataSerie? other)
        {
            // Any instance sorts after null, so an ascending sort puts null entries first.
            if (other == null) return 1;
            // Two series with the same Year compare as 0, so a sort that is not stable may swap
            // them.
            return Year.CompareTo(other.Year);
        }

        /// <summary>
        /// A new 372-slot array of NaN. / Новый массив из 372 ячеек NaN.
        /// </summary>
        internal static double[] GetEmptyQDay()
        {
            // One slot for every month and day pair, including days a month lacks. For example, 15
            // February is at (2−1)*31+15−1 = 45, and 31 April at 3*31+30 = 123, which stays NaN
            // unless written.
            double[] qDay = new double[DateManipulator.Months * DateManipulator.Days];
            // new double[] starts at 0.0, which would read as a real zero discharge. KillEmptyQDay
            // would then also keep the array, because Array.TrueForAll(IsNaN) would fail.
            Array.Fill(qDay, double.NaN);
            // A fresh array on each call, so two series never share one QDay.
            return qDay;
        }

        /// <summary>
        /// The value of a data type index (0..49); NaN out of range.
        /// Значение по индексу типа данных (0..49); NaN вне диапазона.
        /// </summary>
        public double GetSpecifiedValue(int DataTypeIndex)
        {
            // These arm numbers are the data type index and also the order of the doubles in a
            // binary record, because Write loops i from 0 to 49 through this switch. Inserting or
            // reordering an arm changes the file layout. An index such as −1 or 50 falls to the
            // NaN arm.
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
                25 => QRainFlood_Before,
                26 => RainFloodRunoffDepth,
                27 => RainFloodRunoffDepth_Before,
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
                45 => UserValue1,
                46 => UserValue2,
                47 => UserValue3,
                48 => UserValue4,
                49 => UserValue5,
                _ => double.NaN
            };
        }

        /// <summary>
        /// Sets the value of a data type index (0..49); out of range is ignored.
        /// Задаёт значение по индексу типа данных (0..49); вне диапазона игнорируется.
        /// </summary>
        public void SetSpecifiedValue(int DataTypeIndex, double Value)
        {
            // Must match GetSpecifiedValue arm for arm. Read puts each stored double back through
            // this switch at the index Write took it from, so a mismatched case would silently
            // move a value to another property.
            switch (DataTypeIndex)
            {
                case 0: QYearAverage = Value; break;
                case 1: QMomentYearMax = Value; break;
                case 2: QMomentYearMin = Value; break;
                case 3: QMomentSummerMin = Value; break;
                case 4: QMomentWinterMin = Value; break;
                case 5: QMonthYearMinAverage = Value; break;
                case 6: QMonthSummerMinAverage = Value; break;
                case 7: QMonthWinterMinAverage = Value; break;
                case 8: Q30DaysYearMin = Value; break;
                case 9: Q30DaysSummerMin = Value; break;
                case 10: Q30DaysWinterMin = Value; break;
                // Cases 11 to 22 are the twelve monthly values, month m at 10 + m, the same as in
                // GetSpecifiedValue.
                case 11: QMonth_01 = Value; break;
                case 12: QMonth_02 = Value; break;
                case 13: QMonth_03 = Value; break;
                case 14: QMonth_04 = Value; break;
                case 15: QMonth_05 = Value; break;
                case 16: QMonth_06 = Value; break;
                case 17: QMonth_07 = Value; break;
                case 18: QMonth_08 = Value; break;
                case 19: QMonth_09 = Value; break;
                case 20: QMonth_10 = Value; break;
                case 21: QMonth_11 = Value; break;
                case 22: QMonth_12 = Value; break;
                case 23: QRainFloodMomentMax = Value; break;
                case 24: QRainFloodMaxAveragePerDay = Value; break;
                case 25: QRainFlood_Before = Value; break;
                case 26: RainFloodRunoffDepth = Value; break;
                case 27: RainFloodRunoffDepth_Before = Value; break;
                case 28: QSpringFloodMomentMax = Value; break;
                case 29: QSpringFloodMaxAveragePerDay = Value; break;
                case 30: SpringFloodRunoffDepth = Value; break;
                case 31: LevelYearAverage = Value; break;
                case 32: LevelYearMax = Value; break;
                case 33: LevelYearMin = Value; break;
                case 34: LevelSpringIceDriftMax = Value; break;
                case 35: LevelSpringIceDriftMin = Value; break;
                case 36: LevelOpenWaterMax = Value; break;
                case 37: LevelOpenWaterMin = Value; break;
                case 38: LevelIceHigh = Value; break;
                case 39: LevelIceLow = Value; break;
                case 40: LevelGlaciationMax = Value; break;
                case 41: LevelGlaciationMin = Value; break;
                case 42: LevelAutumnIceDriftMax = Value; break;
                case 43: LevelAutumnIceDriftMin = Value; break;
                case 44: IceThicknessMax = Value; break;
                case 45: UserValue1 = Value; break;
                case 46: UserValue2 = Value; break;
                case 47: UserValue3 = Value; break;
                case 48: UserValue4 = Value; break;
                case 49: UserValue5 = Value; break;
            }
        }

        /// <summary>
        /// Binary layout of version 1; a null QDay is written as length 0.
        /// Двоичный формат версии 1; QDay = null записывается как длина 0.
        /// </summary>
        internal void Write(BinaryWriter Writer)
        {
            // Record size with three empty user strings and a 372-slot QDay: Year 4 bytes, 50
            // doubles 400, six notes 24, fifteen dates 120, three durations 12, three one-byte
            // string lengths 3, QDay length 4 and 372 doubles 2976, a total of 3543 bytes.
            Writer.Write(Year);
            // Each value is written with BinaryWriter.Write(double), so NaN keeps its meaning of
            // "no value" through Write and Read.
            for (int i = 0; i < HydroDataBase.DataTypeCount; i++)
            {
                Writer.Write(GetSpecifiedValue(i));
            }
            // Notes follow the 50 doubles, so Read finds them only after consuming exactly
            // DataTypeCount doubles.
            Writer.Write(QYearAverage_Note);
            Writer.Write(QMomentYearMax_Note);
            Writer.Write(QMomentYearMin_Note);
            Writer.Write(QMonthYearMinAverage_Note);
            Writer.Write(Q30DaysYearMin_Note);
            Writer.Write(LevelYearMax_Note);
            // Each date takes eight bytes as its tick count, in the order the properties are
            // declared above.
            Writer.Write(QSpringFloodMomentMax_Date.Ticks);
            Writer.Write(QSpringFloodMaxAveragePerDay_Date.Ticks);
            Writer.Write(SpringFloodStart_Date.Ticks);
            Writer.Write(SpringFloodEnd_Date.Ticks);
            Writer.Write(QRainFloodMomentMax_Date.Ticks);
            Writer.Write(QRainFlood_Before_Date.Ticks);
            Writer.Write(QRainFlood_End_Date.Ticks);
            Writer.Write(LevelYearMax_Date.Ticks);
            Writer.Write(LevelSpringIceDriftMax_Date.Ticks);
            Writer.Write(QMomentSummerMin_Date.Ticks);
            Writer.Write(QMonthSummerMinAverage_Date.Ticks);
            Writer.Write(QMomentWinterMin_Date.Ticks);
            Writer.Write(QMonthWinterMinAverage_Date.Ticks);
            Writer.Write(QMomentYearMin_Date.Ticks);
            Writer.Write(QMonthYearMinAverage_Date.Ticks);
            // Durations are written as Int32, with −1 kept as "none".
            Writer.Write(SpringFloodDuration);
            Writer.Write(RainFloodRaiseDuration);
            Writer.Write(RainFloodFadingDuration);
            // BinaryWriter writes a length-prefixed string; an empty one takes a single byte.
            Writer.Write(UserString1 ?? string.Empty);
            Writer.Write(UserString2 ?? string.Empty);
            Writer.Write(UserString3 ?? string.Empty);
            // A null QDay and a zero-length QDay both give 0, and Read turns 0 back into null.
            int length = QDay == null ? 0 : QDay.Length;
            Writer.Write(length);
            // The stored length is the array's own length rather than 372, so Read allocates
            // whatever size was written.
            for (int i = 0; i < length; i++)
            {
                Writer.Write(QDay[i]);
            }
        }

        /// <summary>
        /// Consumes fields in exactly the order Write produced them. A stream that ends inside a
        /// record makes BinaryReader throw EndOfStreamException, which reaches
        /// HydroDataBase.Deserialize's caller.
        /// </summary>
        internal static HydroDataSerie Read(BinaryReader Reader)
        {
            // The Year comes first, so it is read before any other field and passed to the
            // constructor.
            HydroDataSerie serie = new HydroDataSerie(Reader.ReadInt32());
            for (int i = 0; i < HydroDataBase.DataTypeCount; i++)
            {
                // Index i matches the i Write used, so each double returns to the property it came
                // from.
                serie.SetSpecifiedValue(i, Reader.ReadDouble());
            }
            serie.QYearAverage_Note = Reader.ReadInt32();
            serie.QMomentYearMax_Note = Reader.ReadInt32();
            serie.QMomentYearMin_Note = Reader.ReadInt32();
            serie.QMonthYearMinAverage_Note = Reader.ReadInt32();
            serie.Q30DaysYearMin_Note = Reader.ReadInt32();
            serie.LevelYearMax_Note = Reader.ReadInt32();
            // new DateTime(long) throws ArgumentOutOfRangeException for a tick count outside the
            // DateTime range.
            serie.QSpringFloodMomentMax_Date = new DateTime(Reader.ReadInt64());
            serie.QSpringFloodMaxAveragePerDay_Date = new DateTime(Reader.ReadInt64());
            serie.SpringFloodStart_Date = new DateTime(Reader.ReadInt64());
            serie.SpringFloodEnd_Date = new DateTime(Reader.ReadInt64());
            serie.QRainFloodMomentMax_Date = new DateTime(Reader.ReadInt64());
            serie.QRainFlood_Before_Date = new DateTime(Reader.ReadInt64());
            serie.QRainFlood_End_Date = new DateTime(Reader.ReadInt64());
            serie.LevelYearMax_Date = new DateTime(Reader.ReadInt64());
            serie.LevelSpringIceDriftMax_Date = new DateTime(Reader.ReadInt64());
            serie.QMomentSummerMin_Date = new DateTime(Reader.ReadInt64());
            serie.QMonthSummerMinAverage_Date = new DateTime(Reader.ReadInt64());
            serie.QMomentWinterMin_Date = new DateTime(Reader.ReadInt64());
            serie.QMonthWinterMinAverage_Date = new DateTime(Reader.ReadInt64());
            serie.QMomentYearMin_Date = new DateTime(Reader.ReadInt64());
            serie.QMonthYearMinAverage_Date = new DateTime(Reader.ReadInt64());
            // Durations are read as Int32 after the fifteen dates, matching Write.
            serie.SpringFloodDuration = Reader.ReadInt32();
            serie.RainFloodRaiseDuration = Reader.ReadInt32();
            serie.RainFloodFadingDuration = Reader.ReadInt32();
            // ReadString reads the length prefix that BinaryWriter.Write(string) produced.
            serie.UserString1 = Reader.ReadString();
            serie.UserString2 = Reader.ReadString();
            serie.UserString3 = Reader.ReadString();
            // Replaces the 372-slot array made by the constructor with the stored one.
            int length = Reader.ReadInt32();
            // Length 0 gives null, as after KillEmptyQDay; HydroDataBase.RestoreEmptyQDay then
            // refills it with NaN slots.
            serie.QDay = length == 0 ? null : new double[length];
            for (int i = 0; i < length; i++)
            {
                // Slots are filled in stored order, so the month-major positions are kept.
                serie.QDay[i] = Reader.ReadDouble();
            }
            // The caller receives a new instance, fully populated from the record.
            return serie;
        }
    }
}
