/*
 * Maps each hydrological data type index, 0 through 49, to two localized texts: a radio-button
 * caption kept in a cached array, and a data grid column title looked up on demand. The static
 * constructor fills the array once from Resource.Text the first time the class is used. GetAll,
 * GetByIndex and GetGroupByIndex read from that cache, while GetDataGridTableHeader calls
 * Resource.Text on every call. Out-of-range lookups in the cache return the localized not-defined
 * message, but the grid header returns an empty string instead. For any index, both tables use the
 * same key suffix, such as QRainFloodMaxAveragePerDay for index 24.
 */
using System;

namespace Zenravo.HydroMaster.Avalonia.ViewModels
{
    public static class HydroDataTypeName
    {
        /// <summary>
        /// Static field initializers run before this body, so Names is already allocated here.
        /// Indices 0 to 49 are written directly, so HydroDataBase.DataTypeCount must be at least
        /// 50, or type initialization fails with an IndexOutOfRangeException wrapped in a
        /// TypeInitializationException. Any slots above 49 stay null.
        /// </summary>
        static HydroDataTypeName()
        {
            // Keys with Q or RunoffDepth fill indices 0 to 30, Level keys fill 31 to 43,
            // IceThicknessMax is at 44 and UserValue_1 to UserValue_5 fill 45 to 49.
            Names[00] = Resource.Text(Resource.Key.RadioButton_QYearAverage);
            Names[01] = Resource.Text(Resource.Key.RadioButton_QMomentYearMax);
            Names[02] = Resource.Text(Resource.Key.RadioButton_QMomentYearMin);
            Names[03] = Resource.Text(Resource.Key.RadioButton_QMomentSummerMin);
            Names[04] = Resource.Text(Resource.Key.RadioButton_QMomentWinterMin);
            Names[05] = Resource.Text(Resource.Key.RadioButton_QMonthYearMinAverage);
            Names[06] = Resource.Text(Resource.Key.RadioButton_QMonthSummerMinAverage);
            Names[07] = Resource.Text(Resource.Key.RadioButton_QMonthWinterMinAverage);
            Names[08] = Resource.Text(Resource.Key.RadioButton_Q30DaysYearMin);
            Names[09] = Resource.Text(Resource.Key.RadioButton_Q30DaysSummerMin);
            Names[10] = Resource.Text(Resource.Key.RadioButton_Q30DaysWinterMin);
            // Months 1 to 12 map to indices 11 to 22, so month m sits at index m + 10; for
            // example, month 7 is at 17.
            Names[11] = Resource.Text(Resource.Key.RadioButton_QMonth_01);
            Names[12] = Resource.Text(Resource.Key.RadioButton_QMonth_02);
            Names[13] = Resource.Text(Resource.Key.RadioButton_QMonth_03);
            Names[14] = Resource.Text(Resource.Key.RadioButton_QMonth_04);
            Names[15] = Resource.Text(Resource.Key.RadioButton_QMonth_05);
            Names[16] = Resource.Text(Resource.Key.RadioButton_QMonth_06);
            Names[17] = Resource.Text(Resource.Key.RadioButton_QMonth_07);
            Names[18] = Resource.Text(Resource.Key.RadioButton_QMonth_08);
            Names[19] = Resource.Text(Resource.Key.RadioButton_QMonth_09);
            Names[20] = Resource.Text(Resource.Key.RadioButton_QMonth_10);
            Names[21] = Resource.Text(Resource.Key.RadioButton_QMonth_11);
            Names[22] = Resource.Text(Resource.Key.RadioButton_QMonth_12);
            Names[23] = Resource.Text(Resource.Key.RadioButton_QRainFloodMomentMax);
            Names[24] = Resource.Text(Resource.Key.RadioButton_QRainFloodMaxAveragePerDay);
            Names[25] = Resource.Text(Resource.Key.RadioButton_QRainFloodBefore);
            Names[26] = Resource.Text(Resource.Key.RadioButton_RainFloodRunoffDepth);
            Names[27] = Resource.Text(Resource.Key.RadioButton_RainFloodRunoffDepthBefore);
            Names[28] = Resource.Text(Resource.Key.RadioButton_QSpringFloodMomentMax);
            Names[29] = Resource.Text(Resource.Key.RadioButton_QSpringFloodMaxAveragePerDay);
            Names[30] = Resource.Text(Resource.Key.RadioButton_SpringFloodRunoffDepth);
            Names[31] = Resource.Text(Resource.Key.RadioButton_LevelYearAverage);
            Names[32] = Resource.Text(Resource.Key.RadioButton_LevelYearMax);
            Names[33] = Resource.Text(Resource.Key.RadioButton_LevelYearMin);
            Names[34] = Resource.Text(Resource.Key.RadioButton_LevelSpringIceDriftMax);
            Names[35] = Resource.Text(Resource.Key.RadioButton_LevelSpringIceDriftMin);
            Names[36] = Resource.Text(Resource.Key.RadioButton_LevelOpenWaterMax);
            Names[37] = Resource.Text(Resource.Key.RadioButton_LevelOpenWaterMin);
            Names[38] = Resource.Text(Resource.Key.RadioButton_LevelIceHigh);
            Names[39] = Resource.Text(Resource.Key.RadioButton_LevelIceLow);
            Names[40] = Resource.Text(Resource.Key.RadioButton_LevelGlaciationMax);
            Names[41] = Resource.Text(Resource.Key.RadioButton_LevelGlaciationMin);
            Names[42] = Resource.Text(Resource.Key.RadioButton_LevelAutumnIceDriftMax);
            Names[43] = Resource.Text(Resource.Key.RadioButton_LevelAutumnIceDriftMin);
            Names[44] = Resource.Text(Resource.Key.RadioButton_IceThicknessMax);
            // UserValue_n sits at index 44 + n.
            Names[45] = Resource.Text(Resource.Key.RadioButton_UserValue_1);
            Names[46] = Resource.Text(Resource.Key.RadioButton_UserValue_2);
            Names[47] = Resource.Text(Resource.Key.RadioButton_UserValue_3);
            Names[48] = Resource.Text(Resource.Key.RadioButton_UserValue_4);
            Names[49] = Resource.Text(Resource.Key.RadioButton_UserValue_5);
        }


        /// <summary>
        /// The length comes from HydroDataBase.DataTypeCount, not from the 50 entries written
        /// above, and the bounds checks below use Names.Length.
        /// </summary>
        private static string[] Names = new string[HydroDataBase.DataTypeCount];
        /// <summary>
        /// Returns the cached array itself, not a copy, so writing into it changes what GetByIndex
        /// and GetGroupByIndex return for every caller.
        /// </summary>
        public static string[] GetAll { get { return Names; } }

        /// <summary>
        /// Returns the caption for one index. An index of -1, or of Names.Length or more, yields
        /// the not-defined message instead of throwing.
        /// </summary>
        public static string GetByIndex(int Index)
        {
            var Result = Resource.Text(Resource.Key.Message_DataNotDefined);
            if (Index >= 0 && Index < Names.Length)
            {
                Result = Names[Index];
            }
            return Result;
        }

        /// <summary>
        /// Returns Count consecutive captions starting at StartIndex, filling any position outside
        /// the array with the not-defined message, so the result length always equals Count.
        /// Example with 50 names: StartIndex 48 and Count 4 give the captions for 48 and 49,
        /// followed by two not-defined messages. A Count of 0 gives an empty array, and a negative
        /// Count throws OverflowException when the array is created.
        /// </summary>
        public static string[] GetGroupByIndex(int StartIndex, int Count)
        {
            var Result = new string[Count];
            var Index = StartIndex;
            // i walks the result and Index walks Names in step. With a negative StartIndex, the
            // entries are not-defined messages until Index reaches 0.
            for (int i = 0; i < Count; i++, Index++)
            {
                var DataName = Resource.Text(Resource.Key.Message_DataNotDefined);
                if (Index >= 0 && Index < Names.Length)
                {
                    DataName = Names[Index];
                }
                Result[i] = DataName;
            }
            return Result;
        }



        /// <summary>
        /// Maps an index to its grid column title. Unlike GetByIndex, it reads Resource.Text on
        /// each call, and it returns an empty string for any index outside 0 to 49. Each index from
        /// 0 to 49 has exactly one branch, so the order of the branches does not change the result.
        /// </summary>
        public static string GetDataGridTableHeader(int DataTypeIndex)
        {
            var Result = string.Empty;
            // The branches are not in index order. Each one uses the DataGrid_Title key with the
            // same suffix as the RadioButton key stored in Names at that index; for example, 44
            // maps to IceThicknessMax in both.
            if (DataTypeIndex == 44) { Result = Resource.Text(Resource.Key.DataGrid_Title_IceThicknessMax); }
            else if (DataTypeIndex == 42) { Result = Resource.Text(Resource.Key.DataGrid_Title_LevelAutumnIceDriftMax); }
            else if (DataTypeIndex == 43) { Result = Resource.Text(Resource.Key.DataGrid_Title_LevelAutumnIceDriftMin); }
            else if (DataTypeIndex == 40) { Result = Resource.Text(Resource.Key.DataGrid_Title_LevelGlaciationMax); }
            else if (DataTypeIndex == 41) { Result = Resource.Text(Resource.Key.DataGrid_Title_LevelGlaciationMin); }
            else if (DataTypeIndex == 38) { Result = Resource.Text(Resource.Key.DataGrid_Title_LevelIceHigh); }
            else if (DataTypeIndex == 39) { Result = Resource.Text(Resource.Key.DataGrid_Title_LevelIceLow); }
            else if (DataTypeIndex == 36) { Result = Resource.Text(Resource.Key.DataGrid_Title_LevelOpenWaterMax); }
            else if (DataTypeIndex == 37) { Result = Resource.Text(Resource.Key.DataGrid_Title_LevelOpenWaterMin); }
            else if (DataTypeIndex == 34) { Result = Resource.Text(Resource.Key.DataGrid_Title_LevelSpringIceDriftMax); }
            else if (DataTypeIndex == 35) { Result = Resource.Text(Resource.Key.DataGrid_Title_LevelSpringIceDriftMin); }
            else if (DataTypeIndex == 31) { Result = Resource.Text(Resource.Key.DataGrid_Title_LevelYearAverage); }
            else if (DataTypeIndex == 32) { Result = Resource.Text(Resource.Key.DataGrid_Title_LevelYearMax); }
            else if (DataTypeIndex == 33) { Result = Resource.Text(Resource.Key.DataGrid_Title_LevelYearMin); }
            else if (DataTypeIndex == 09) { Result = Resource.Text(Resource.Key.DataGrid_Title_Q30DaysSummerMin); }
            else if (DataTypeIndex == 10) { Result = Resource.Text(Resource.Key.DataGrid_Title_Q30DaysWinterMin); }
            else if (DataTypeIndex == 08) { Result = Resource.Text(Resource.Key.DataGrid_Title_Q30DaysYearMin); }
            else if (DataTypeIndex == 03) { Result = Resource.Text(Resource.Key.DataGrid_Title_QMomentSummerMin); }
            else if (DataTypeIndex == 04) { Result = Resource.Text(Resource.Key.DataGrid_Title_QMomentWinterMin); }
            else if (DataTypeIndex == 01) { Result = Resource.Text(Resource.Key.DataGrid_Title_QMomentYearMax); }
            else if (DataTypeIndex == 02) { Result = Resource.Text(Resource.Key.DataGrid_Title_QMomentYearMin); }
            else if (DataTypeIndex == 06) { Result = Resource.Text(Resource.Key.DataGrid_Title_QMonthSummerMinAverage); }
            else if (DataTypeIndex == 07) { Result = Resource.Text(Resource.Key.DataGrid_Title_QMonthWinterMinAverage); }
            else if (DataTypeIndex == 05) { Result = Resource.Text(Resource.Key.DataGrid_Title_QMonthYearMinAverage); }
            else if (DataTypeIndex == 11) { Result = Resource.Text(Resource.Key.DataGrid_Title_QMonth_01); }
            else if (DataTypeIndex == 12) { Result = Resource.Text(Resource.Key.DataGrid_Title_QMonth_02); }
            else if (DataTypeIndex == 13) { Result = Resource.Text(Resource.Key.DataGrid_Title_QMonth_03); }
            else if (DataTypeIndex == 14) { Result = Resource.Text(Resource.Key.DataGrid_Title_QMonth_04); }
            else if (DataTypeIndex == 15) { Result = Resource.Text(Resource.Key.DataGrid_Title_QMonth_05); }
            else if (DataTypeIndex == 16) { Result = Resource.Text(Resource.Key.DataGrid_Title_QMonth_06); }
            else if (DataTypeIndex == 17) { Result = Resource.Text(Resource.Key.DataGrid_Title_QMonth_07); }
            else if (DataTypeIndex == 18) { Result = Resource.Text(Resource.Key.DataGrid_Title_QMonth_08); }
            else if (DataTypeIndex == 19) { Result = Resource.Text(Resource.Key.DataGrid_Title_QMonth_09); }
            else if (DataTypeIndex == 20) { Result = Resource.Text(Resource.Key.DataGrid_Title_QMonth_10); }
            else if (DataTypeIndex == 21) { Result = Resource.Text(Resource.Key.DataGrid_Title_QMonth_11); }
            else if (DataTypeIndex == 22) { Result = Resource.Text(Resource.Key.DataGrid_Title_QMonth_12); }
            else if (DataTypeIndex == 25) { Result = Resource.Text(Resource.Key.DataGrid_Title_QRainFloodBefore); }
            else if (DataTypeIndex == 24) { Result = Resource.Text(Resource.Key.DataGrid_Title_QRainFloodMaxAveragePerDay); }
            else if (DataTypeIndex == 23) { Result = Resource.Text(Resource.Key.DataGrid_Title_QRainFloodMomentMax); }
            else if (DataTypeIndex == 29) { Result = Resource.Text(Resource.Key.DataGrid_Title_QSpringFloodMaxAveragePerDay); }
            else if (DataTypeIndex == 28) { Result = Resource.Text(Resource.Key.DataGrid_Title_QSpringFloodMomentMax); }
            else if (DataTypeIndex == 00) { Result = Resource.Text(Resource.Key.DataGrid_Title_QYearAverage); }
            else if (DataTypeIndex == 26) { Result = Resource.Text(Resource.Key.DataGrid_Title_RainFloodRunoffDepth); }
            else if (DataTypeIndex == 27) { Result = Resource.Text(Resource.Key.DataGrid_Title_RainFloodRunoffDepthBefore); }
            else if (DataTypeIndex == 30) { Result = Resource.Text(Resource.Key.DataGrid_Title_SpringFloodRunoffDepth); }
            else if (DataTypeIndex == 45) { Result = Resource.Text(Resource.Key.DataGrid_Title_UserValue_1); }
            else if (DataTypeIndex == 46) { Result = Resource.Text(Resource.Key.DataGrid_Title_UserValue_2); }
            else if (DataTypeIndex == 47) { Result = Resource.Text(Resource.Key.DataGrid_Title_UserValue_3); }
            else if (DataTypeIndex == 48) { Result = Resource.Text(Resource.Key.DataGrid_Title_UserValue_4); }
            else if (DataTypeIndex == 49) { Result = Resource.Text(Resource.Key.DataGrid_Title_UserValue_5); }
            // The result is still empty when no branch matched, for example for -1 or 50.
            return Result;
        }


    }
}
