/*
 * Defines, for HydroDataBaseView, seven private read-only properties. Each one builds the column
 * set of one observed-discharge table as a list of DataGridColumn objects made by
 * DataGridColumnConstructor.GetColumn. Every column gets its header text from Resource.Text with a
 * Resource.Key value. It also passes a path string, a DataGridLength sizing mode and one of
 * MIN_COLUMN_WIDTH, MIN_DATE_COLUMN_WIDTH or MIN_MONTH_COLUMN_WIDTH as its minimum width. The
 * properties keep no backing field, and none of them reads another, so they can be read in any
 * order.
 */
using Avalonia.Controls;
using Zenravo.Common.UIControls;
using System.Collections.Generic;
using Avalonia.Interactivity;
using Avalonia.Media;
using Avalonia.Data;
using Avalonia.Data.Converters;
using Zenravo.Common;
using Avalonia.Platform.Storage;
using Zenravo.HydroMaster.Avalonia.Views;

namespace Zenravo.HydroMaster.Avalonia.Views
{
    public partial class HydroDataBaseView : UserControl
    {
        #region PROPERTIES

        /// <summary>
        /// Список колонок таблицы для таблицы среднегодового, максимального и минимального годового расхода воды.
        /// </summary>
        private List<DataGridColumn> ObservedDataTableColumns_QYear
        {
            // Builds eight columns: Year, then one group each for QYearAverage, QMomentYearMax and
            // QMomentYearMin, each value followed by its Note column. The QMomentYearMin group
            // also has a Date column between the value and its note. Year is the only column here
            // sized by SizeToCells; all the rest size to their header.
            get
            {
                // A new list is built on every read, so Resource.Text runs again for each header,
                // and a caller that keeps the list holds the header texts as they were at that
                // read. Three columns share the DataGrid_Title_Note header and differ only by
                // their path strings QYearAverage_Note, QMomentYearMax_Note and
                // QMomentYearMin_Note. That means the header alone does not show which value a
                // note column belongs to; only the path string does.
                return new List<DataGridColumn>()
                {
                    DataGridColumnConstructor.GetColumn(DataGridColumnConstructor.DataGridColumnType.Text, Resource.Text(Resource.Key.DataGrid_Title_Year), "Year", DataGridLength.SizeToCells, MIN_COLUMN_WIDTH),

                    DataGridColumnConstructor.GetColumn(DataGridColumnConstructor.DataGridColumnType.Text, Resource.Text(Resource.Key.DataGrid_Title_QYearAverage), "QYearAverage", DataGridLength.SizeToHeader, MIN_COLUMN_WIDTH),
                    DataGridColumnConstructor.GetColumn(DataGridColumnConstructor.DataGridColumnType.Text, Resource.Text(Resource.Key.DataGrid_Title_Note), "QYearAverage_Note", DataGridLength.SizeToHeader, MIN_COLUMN_WIDTH),

                    DataGridColumnConstructor.GetColumn(DataGridColumnConstructor.DataGridColumnType.Text, Resource.Text(Resource.Key.DataGrid_Title_QMomentYearMax), "QMomentYearMax", DataGridLength.SizeToHeader, MIN_COLUMN_WIDTH),
                    DataGridColumnConstructor.GetColumn(DataGridColumnConstructor.DataGridColumnType.Text, Resource.Text(Resource.Key.DataGrid_Title_Note), "QMomentYearMax_Note", DataGridLength.SizeToHeader, MIN_COLUMN_WIDTH),

                    DataGridColumnConstructor.GetColumn(DataGridColumnConstructor.DataGridColumnType.Text, Resource.Text(Resource.Key.DataGrid_Title_QMomentYearMin), "QMomentYearMin", DataGridLength.SizeToHeader, MIN_COLUMN_WIDTH),
                    DataGridColumnConstructor.GetColumn(DataGridColumnConstructor.DataGridColumnType.Text, Resource.Text(Resource.Key.DataGrid_Title_Date), "QMomentYearMin_Date", DataGridLength.SizeToHeader, MIN_DATE_COLUMN_WIDTH),
                    DataGridColumnConstructor.GetColumn(DataGridColumnConstructor.DataGridColumnType.Text, Resource.Text(Resource.Key.DataGrid_Title_Note), "QMomentYearMin_Note", DataGridLength.SizeToHeader, MIN_COLUMN_WIDTH),
                };
            }
        }
        /// <summary>
        /// Список колонок таблицы для таблицы среднемесячного расхода воды.
        /// </summary>
        private List<DataGridColumn> ObservedDataTableColumns_QMonth
        {
            // Builds thirteen columns: Year and twelve monthly columns. Their path strings
            // QMonth_01 to QMonth_12 and header keys DataGrid_Title_QMonth_01 to
            // DataGrid_Title_QMonth_12 follow the same two-digit numbering, so if you edit one
            // month, keep its header key and path in step.
            get
            {
                // Unlike every other list in this file, all thirteen columns here use
                // MIN_MONTH_COLUMN_WIDTH, size to cells rather than header, and pass an extra
                // trailing false to GetColumn. Changing one column's arguments without the others
                // would make the monthly grid uneven. The Year column shares these arguments too,
                // so it is built differently from the Year columns of the other six tables.
                return new List<DataGridColumn>()
                {
                    DataGridColumnConstructor.GetColumn(DataGridColumnConstructor.DataGridColumnType.Text, Resource.Text(Resource.Key.DataGrid_Title_Year), "Year", DataGridLength.SizeToCells, MIN_MONTH_COLUMN_WIDTH, false),

                    DataGridColumnConstructor.GetColumn(DataGridColumnConstructor.DataGridColumnType.Text, Resource.Text(Resource.Key.DataGrid_Title_QMonth_01), "QMonth_01", DataGridLength.SizeToCells, MIN_MONTH_COLUMN_WIDTH, false),
                    DataGridColumnConstructor.GetColumn(DataGridColumnConstructor.DataGridColumnType.Text, Resource.Text(Resource.Key.DataGrid_Title_QMonth_02), "QMonth_02", DataGridLength.SizeToCells, MIN_MONTH_COLUMN_WIDTH, false),
                    DataGridColumnConstructor.GetColumn(DataGridColumnConstructor.DataGridColumnType.Text, Resource.Text(Resource.Key.DataGrid_Title_QMonth_03), "QMonth_03", DataGridLength.SizeToCells, MIN_MONTH_COLUMN_WIDTH, false),
                    DataGridColumnConstructor.GetColumn(DataGridColumnConstructor.DataGridColumnType.Text, Resource.Text(Resource.Key.DataGrid_Title_QMonth_04), "QMonth_04", DataGridLength.SizeToCells, MIN_MONTH_COLUMN_WIDTH, false),
                    DataGridColumnConstructor.GetColumn(DataGridColumnConstructor.DataGridColumnType.Text, Resource.Text(Resource.Key.DataGrid_Title_QMonth_05), "QMonth_05", DataGridLength.SizeToCells, MIN_MONTH_COLUMN_WIDTH, false),
                    DataGridColumnConstructor.GetColumn(DataGridColumnConstructor.DataGridColumnType.Text, Resource.Text(Resource.Key.DataGrid_Title_QMonth_06), "QMonth_06", DataGridLength.SizeToCells, MIN_MONTH_COLUMN_WIDTH, false),
                    DataGridColumnConstructor.GetColumn(DataGridColumnConstructor.DataGridColumnType.Text, Resource.Text(Resource.Key.DataGrid_Title_QMonth_07), "QMonth_07", DataGridLength.SizeToCells, MIN_MONTH_COLUMN_WIDTH, false),
                    DataGridColumnConstructor.GetColumn(DataGridColumnConstructor.DataGridColumnType.Text, Resource.Text(Resource.Key.DataGrid_Title_QMonth_08), "QMonth_08", DataGridLength.SizeToCells, MIN_MONTH_COLUMN_WIDTH, false),
                    DataGridColumnConstructor.GetColumn(DataGridColumnConstructor.DataGridColumnType.Text, Resource.Text(Resource.Key.DataGrid_Title_QMonth_09), "QMonth_09", DataGridLength.SizeToCells, MIN_MONTH_COLUMN_WIDTH, false),
                    DataGridColumnConstructor.GetColumn(DataGridColumnConstructor.DataGridColumnType.Text, Resource.Text(Resource.Key.DataGrid_Title_QMonth_10), "QMonth_10", DataGridLength.SizeToCells, MIN_MONTH_COLUMN_WIDTH, false),
                    DataGridColumnConstructor.GetColumn(DataGridColumnConstructor.DataGridColumnType.Text, Resource.Text(Resource.Key.DataGrid_Title_QMonth_11), "QMonth_11", DataGridLength.SizeToCells, MIN_MONTH_COLUMN_WIDTH, false),
                    DataGridColumnConstructor.GetColumn(DataGridColumnConstructor.DataGridColumnType.Text, Resource.Text(Resource.Key.DataGrid_Title_QMonth_12), "QMonth_12", DataGridLength.SizeToCells, MIN_MONTH_COLUMN_WIDTH, false),
                };
            }
        }
        /// <summary>
        /// Список колонок таблицы для таблицы максимального расхода, срок половодья.
        /// </summary>
        private List<DataGridColumn> ObservedDataTableColumns_QSpringFloodMax
        {
            // Builds nine columns for the spring flood table. They are Year, then
            // QSpringFloodMomentMax and QSpringFloodMaxAveragePerDay, each followed by its own
            // DataGrid_Title_Date column. These are followed by SpringFloodRunoffDepth, the start
            // and end dates and the duration. The two date columns after the values size to cells,
            // while SpringFloodStart_Date and SpringFloodEnd_Date size to header, though all four
            // use MIN_DATE_COLUMN_WIDTH.
            get
            {
                // SpringFloodDuration is built as DataGridColumnType.Template rather than Text and
                // uses a longer GetColumn overload. That overload takes four extra strings before
                // the length: CellColorSpringFloodDurationForeground and
                // CellColorSpringFloodDurationTooltip, each followed by string.Empty. The same
                // duration column, with the same arguments, is written out again in
                // ObservedDataTableColumns_FloodAndRain, so an edit made here leaves that copy
                // unchanged unless it is repeated there.
                return new List<DataGridColumn>()
                {
                    DataGridColumnConstructor.GetColumn(DataGridColumnConstructor.DataGridColumnType.Text, Resource.Text(Resource.Key.DataGrid_Title_Year), "Year", DataGridLength.SizeToCells, MIN_COLUMN_WIDTH),

                    DataGridColumnConstructor.GetColumn(DataGridColumnConstructor.DataGridColumnType.Text, Resource.Text(Resource.Key.DataGrid_Title_QSpringFloodMomentMax), "QSpringFloodMomentMax", DataGridLength.SizeToHeader, MIN_COLUMN_WIDTH),
                    DataGridColumnConstructor.GetColumn(DataGridColumnConstructor.DataGridColumnType.Text, Resource.Text(Resource.Key.DataGrid_Title_Date), "QSpringFloodMomentMax_Date", DataGridLength.SizeToCells, MIN_DATE_COLUMN_WIDTH),
                    DataGridColumnConstructor.GetColumn(DataGridColumnConstructor.DataGridColumnType.Text, Resource.Text(Resource.Key.DataGrid_Title_QSpringFloodMaxAveragePerDay), "QSpringFloodMaxAveragePerDay", DataGridLength.SizeToHeader, MIN_COLUMN_WIDTH),
                    DataGridColumnConstructor.GetColumn(DataGridColumnConstructor.DataGridColumnType.Text, Resource.Text(Resource.Key.DataGrid_Title_Date), "QSpringFloodMaxAveragePerDay_Date", DataGridLength.SizeToCells, MIN_DATE_COLUMN_WIDTH),
                    DataGridColumnConstructor.GetColumn(DataGridColumnConstructor.DataGridColumnType.Text, Resource.Text(Resource.Key.DataGrid_Title_SpringFloodRunoffDepth), "SpringFloodRunoffDepth", DataGridLength.SizeToHeader, MIN_COLUMN_WIDTH),

                    DataGridColumnConstructor.GetColumn(DataGridColumnConstructor.DataGridColumnType.Text, Resource.Text(Resource.Key.DataGrid_Title_SpringFloodStart_Date), "SpringFloodStart_Date", DataGridLength.SizeToHeader, MIN_DATE_COLUMN_WIDTH),
                    DataGridColumnConstructor.GetColumn(DataGridColumnConstructor.DataGridColumnType.Text, Resource.Text(Resource.Key.DataGrid_Title_SpringFloodEnd_Date), "SpringFloodEnd_Date", DataGridLength.SizeToHeader, MIN_DATE_COLUMN_WIDTH),
                    DataGridColumnConstructor.GetColumn(DataGridColumnConstructor.DataGridColumnType.Template, Resource.Text(Resource.Key.DataGrid_Title_SpringFloodDuration), "SpringFloodDuration",
                        "CellColorSpringFloodDurationForeground", string.Empty, "CellColorSpringFloodDurationTooltip", string.Empty,
                        DataGridLength.SizeToHeader, MIN_COLUMN_WIDTH),
                };
            }
        }
        /// <summary>
        /// Список колонок таблицы для таблицы максимального расхода, дождевая паводка.
        /// </summary>
        private List<DataGridColumn> ObservedDataTableColumns_QRainFloodMax
        {
            // Builds eleven columns for the rain flood table. They are Year, QRainFloodMomentMax
            // with its date, QRainFloodMaxAveragePerDay, RainFloodRunoffDepth and
            // RainFloodRunoffDepth_Before, then QRainFlood_Before with its date,
            // QRainFlood_End_Date, and the raise and fading durations. Among the date columns only
            // QRainFloodMomentMax_Date sizes to cells; QRainFlood_Before_Date and
            // QRainFlood_End_Date size to header.
            get
            {
                // RainFloodRaiseDuration and RainFloodFadingDuration are both Template columns and
                // pass the same pair of names, CellColorRainFloodDurationForeground and
                // CellColorRainFloodDurationTooltip. Renaming either name therefore changes both
                // columns at once. The last four columns, from QRainFlood_Before_Date on, are
                // built with the same arguments as the matching columns of
                // ObservedDataTableColumns_FloodAndRain.
                return new List<DataGridColumn>()
                {
                    DataGridColumnConstructor.GetColumn(DataGridColumnConstructor.DataGridColumnType.Text, Resource.Text(Resource.Key.DataGrid_Title_Year), "Year", DataGridLength.SizeToCells, MIN_COLUMN_WIDTH),

                    DataGridColumnConstructor.GetColumn(DataGridColumnConstructor.DataGridColumnType.Text, Resource.Text(Resource.Key.DataGrid_Title_QRainFloodMomentMax), "QRainFloodMomentMax", DataGridLength.SizeToHeader, MIN_COLUMN_WIDTH),
                    DataGridColumnConstructor.GetColumn(DataGridColumnConstructor.DataGridColumnType.Text, Resource.Text(Resource.Key.DataGrid_Title_Date), "QRainFloodMomentMax_Date", DataGridLength.SizeToCells, MIN_DATE_COLUMN_WIDTH),
                    DataGridColumnConstructor.GetColumn(DataGridColumnConstructor.DataGridColumnType.Text, Resource.Text(Resource.Key.DataGrid_Title_QRainFloodMaxAveragePerDay), "QRainFloodMaxAveragePerDay", DataGridLength.SizeToHeader, MIN_COLUMN_WIDTH),

                    DataGridColumnConstructor.GetColumn(DataGridColumnConstructor.DataGridColumnType.Text, Resource.Text(Resource.Key.DataGrid_Title_RainFloodRunoffDepth), "RainFloodRunoffDepth", DataGridLength.SizeToHeader, MIN_COLUMN_WIDTH),
                    DataGridColumnConstructor.GetColumn(DataGridColumnConstructor.DataGridColumnType.Text, Resource.Text(Resource.Key.DataGrid_Title_RainFloodRunoffDepthBefore), "RainFloodRunoffDepth_Before", DataGridLength.SizeToHeader, MIN_COLUMN_WIDTH),
                    DataGridColumnConstructor.GetColumn(DataGridColumnConstructor.DataGridColumnType.Text, Resource.Text(Resource.Key.DataGrid_Title_QRainFloodBefore), "QRainFlood_Before", DataGridLength.SizeToHeader, MIN_COLUMN_WIDTH),
                    DataGridColumnConstructor.GetColumn(DataGridColumnConstructor.DataGridColumnType.Text, Resource.Text(Resource.Key.DataGrid_Title_QRainFloodBefore_Date), "QRainFlood_Before_Date", DataGridLength.SizeToHeader, MIN_DATE_COLUMN_WIDTH),
                    DataGridColumnConstructor.GetColumn(DataGridColumnConstructor.DataGridColumnType.Text, Resource.Text(Resource.Key.DataGrid_Title_QRainFlood_End_Date), "QRainFlood_End_Date", DataGridLength.SizeToHeader, MIN_DATE_COLUMN_WIDTH),
                    DataGridColumnConstructor.GetColumn(DataGridColumnConstructor.DataGridColumnType.Template, Resource.Text(Resource.Key.DataGrid_Title_RainFloodRaiseDuration), "RainFloodRaiseDuration",
                        "CellColorRainFloodDurationForeground", string.Empty, "CellColorRainFloodDurationTooltip", string.Empty,
                        DataGridLength.SizeToHeader, MIN_COLUMN_WIDTH),
                    DataGridColumnConstructor.GetColumn(DataGridColumnConstructor.DataGridColumnType.Template, Resource.Text(Resource.Key.DataGrid_Title_RainFloodFadingDuration), "RainFloodFadingDuration",
                        "CellColorRainFloodDurationForeground", string.Empty, "CellColorRainFloodDurationTooltip", string.Empty,
                        DataGridLength.SizeToHeader, MIN_COLUMN_WIDTH),
                };
            }
        }
        /// <summary>
        /// Список колонок таблицы для таблицы минимального расхода, минимального в общей форме.
        /// </summary>
        private List<DataGridColumn> ObservedDataTableColumns_QMinFullForm
        {
            // Builds nineteen columns: Year, then a summer group and a winter group of five
            // columns each. Each of those groups follows the pattern QMoment…Min, its date,
            // QMonth…MinAverage, its month-only date and Q30Days…Min. A yearly group of eight
            // follows, which adds a Note column after QMomentYearMin's date, after
            // QMonthYearMinAverage's date and after Q30DaysYearMin. Only the yearly group carries
            // Note columns.
            get
            {
                // Columns holding monthly averages use the DataGrid_Title_DateMonthOnly header
                // instead of DataGrid_Title_Date. The header key is the only argument that
                // separates the two kinds of date column, since both use SizeToHeader and
                // MIN_DATE_COLUMN_WIDTH. The QMomentYearMin, QMomentYearMin_Date and
                // QMomentYearMin_Note columns repeat the last three columns of
                // ObservedDataTableColumns_QYear argument for argument.
                return new List<DataGridColumn>()
                {
                    DataGridColumnConstructor.GetColumn(DataGridColumnConstructor.DataGridColumnType.Text, Resource.Text(Resource.Key.DataGrid_Title_Year), "Year", DataGridLength.SizeToCells, MIN_COLUMN_WIDTH),

                    DataGridColumnConstructor.GetColumn(DataGridColumnConstructor.DataGridColumnType.Text, Resource.Text(Resource.Key.DataGrid_Title_QMomentSummerMin), "QMomentSummerMin", DataGridLength.SizeToHeader, MIN_COLUMN_WIDTH),
                    DataGridColumnConstructor.GetColumn(DataGridColumnConstructor.DataGridColumnType.Text, Resource.Text(Resource.Key.DataGrid_Title_Date), "QMomentSummerMin_Date", DataGridLength.SizeToHeader, MIN_DATE_COLUMN_WIDTH),
                    DataGridColumnConstructor.GetColumn(DataGridColumnConstructor.DataGridColumnType.Text, Resource.Text(Resource.Key.DataGrid_Title_QMonthSummerMinAverage), "QMonthSummerMinAverage", DataGridLength.SizeToHeader, MIN_COLUMN_WIDTH),
                    DataGridColumnConstructor.GetColumn(DataGridColumnConstructor.DataGridColumnType.Text, Resource.Text(Resource.Key.DataGrid_Title_DateMonthOnly), "QMonthSummerMinAverage_Date", DataGridLength.SizeToHeader, MIN_DATE_COLUMN_WIDTH),
                    DataGridColumnConstructor.GetColumn(DataGridColumnConstructor.DataGridColumnType.Text, Resource.Text(Resource.Key.DataGrid_Title_Q30DaysSummerMin), "Q30DaysSummerMin", DataGridLength.SizeToHeader, MIN_COLUMN_WIDTH),

                    DataGridColumnConstructor.GetColumn(DataGridColumnConstructor.DataGridColumnType.Text, Resource.Text(Resource.Key.DataGrid_Title_QMomentWinterMin), "QMomentWinterMin", DataGridLength.SizeToHeader, MIN_COLUMN_WIDTH),
                    DataGridColumnConstructor.GetColumn(DataGridColumnConstructor.DataGridColumnType.Text, Resource.Text(Resource.Key.DataGrid_Title_Date), "QMomentWinterMin_Date", DataGridLength.SizeToHeader, MIN_DATE_COLUMN_WIDTH),
                    DataGridColumnConstructor.GetColumn(DataGridColumnConstructor.DataGridColumnType.Text, Resource.Text(Resource.Key.DataGrid_Title_QMonthWinterMinAverage), "QMonthWinterMinAverage", DataGridLength.SizeToHeader, MIN_COLUMN_WIDTH),
                    DataGridColumnConstructor.GetColumn(DataGridColumnConstructor.DataGridColumnType.Text, Resource.Text(Resource.Key.DataGrid_Title_DateMonthOnly), "QMonthWinterMinAverage_Date", DataGridLength.SizeToHeader, MIN_DATE_COLUMN_WIDTH),
                    DataGridColumnConstructor.GetColumn(DataGridColumnConstructor.DataGridColumnType.Text, Resource.Text(Resource.Key.DataGrid_Title_Q30DaysWinterMin), "Q30DaysWinterMin", DataGridLength.SizeToHeader, MIN_COLUMN_WIDTH),

                    DataGridColumnConstructor.GetColumn(DataGridColumnConstructor.DataGridColumnType.Text, Resource.Text(Resource.Key.DataGrid_Title_QMomentYearMin), "QMomentYearMin", DataGridLength.SizeToHeader, MIN_COLUMN_WIDTH),
                    DataGridColumnConstructor.GetColumn(DataGridColumnConstructor.DataGridColumnType.Text, Resource.Text(Resource.Key.DataGrid_Title_Date), "QMomentYearMin_Date", DataGridLength.SizeToHeader, MIN_DATE_COLUMN_WIDTH),
                    DataGridColumnConstructor.GetColumn(DataGridColumnConstructor.DataGridColumnType.Text, Resource.Text(Resource.Key.DataGrid_Title_Note), "QMomentYearMin_Note", DataGridLength.SizeToHeader, MIN_COLUMN_WIDTH),

                    DataGridColumnConstructor.GetColumn(DataGridColumnConstructor.DataGridColumnType.Text, Resource.Text(Resource.Key.DataGrid_Title_QMonthYearMinAverage), "QMonthYearMinAverage", DataGridLength.SizeToHeader, MIN_COLUMN_WIDTH),
                    DataGridColumnConstructor.GetColumn(DataGridColumnConstructor.DataGridColumnType.Text, Resource.Text(Resource.Key.DataGrid_Title_DateMonthOnly), "QMonthYearMinAverage_Date", DataGridLength.SizeToHeader, MIN_DATE_COLUMN_WIDTH),
                    DataGridColumnConstructor.GetColumn(DataGridColumnConstructor.DataGridColumnType.Text, Resource.Text(Resource.Key.DataGrid_Title_Note), "QMonthYearMinAverage_Note", DataGridLength.SizeToHeader, MIN_COLUMN_WIDTH),
                    DataGridColumnConstructor.GetColumn(DataGridColumnConstructor.DataGridColumnType.Text, Resource.Text(Resource.Key.DataGrid_Title_Q30DaysYearMin), "Q30DaysYearMin", DataGridLength.SizeToHeader, MIN_COLUMN_WIDTH),
                    DataGridColumnConstructor.GetColumn(DataGridColumnConstructor.DataGridColumnType.Text, Resource.Text(Resource.Key.DataGrid_Title_Note), "Q30DaysYearMin_Note", DataGridLength.SizeToHeader, MIN_COLUMN_WIDTH),
                };
            }
        }
        /// <summary>
        /// Список колонок таблицы для таблицы расхода воды низкой обеспеченности.
        /// </summary>
        private List<DataGridColumn> ObservedDataTableColumns_QDays
        {
            // Builds the smallest set, two columns: Year and QDaysCount, both with
            // MIN_COLUMN_WIDTH. Year sizes to cells and QDaysCount sizes to its header.
            get
            {
                // This Year column uses the same arguments as the Year columns of the QYear,
                // QSpringFloodMax, QRainFloodMax, QMinFullForm and FloodAndRain lists. Only the
                // monthly list builds its Year column with other arguments.
                return new List<DataGridColumn>()
                {
                    DataGridColumnConstructor.GetColumn(DataGridColumnConstructor.DataGridColumnType.Text, Resource.Text(Resource.Key.DataGrid_Title_Year), "Year", DataGridLength.SizeToCells, MIN_COLUMN_WIDTH),
                    DataGridColumnConstructor.GetColumn(DataGridColumnConstructor.DataGridColumnType.Text, Resource.Text(Resource.Key.DataGrid_Title_QDaysCount), "QDaysCount", DataGridLength.SizeToHeader, MIN_COLUMN_WIDTH),
                };
            }
        }
        /// <summary>
        /// Список колонок таблицы для таблицы ливневых и снеговых подъемов, кривые спада половодья ...
        /// </summary>
        private List<DataGridColumn> ObservedDataTableColumns_FloodAndRain
        {
            // Builds eight columns holding only dates and durations, with no discharge value
            // columns. First come Year and the spring flood start date, end date and duration.
            // Then come QRainFlood_Before_Date, QRainFlood_End_Date and the rain flood raise and
            // fading durations.
            get
            {
                // Every column after Year repeats, with identical arguments, a column defined in
                // another property of this file. The first three match
                // ObservedDataTableColumns_QSpringFloodMax and the last four match
                // ObservedDataTableColumns_QRainFloodMax. The arguments are written out again here
                // rather than taken from those properties, so a change to one definition has to be
                // repeated in the other by hand.
                return new List<DataGridColumn>()
                {
                    DataGridColumnConstructor.GetColumn(DataGridColumnConstructor.DataGridColumnType.Text, Resource.Text(Resource.Key.DataGrid_Title_Year), "Year", DataGridLength.SizeToCells, MIN_COLUMN_WIDTH),

                    DataGridColumnConstructor.GetColumn(DataGridColumnConstructor.DataGridColumnType.Text, Resource.Text(Resource.Key.DataGrid_Title_SpringFloodStart_Date), "SpringFloodStart_Date", DataGridLength.SizeToHeader, MIN_DATE_COLUMN_WIDTH),
                    DataGridColumnConstructor.GetColumn(DataGridColumnConstructor.DataGridColumnType.Text, Resource.Text(Resource.Key.DataGrid_Title_SpringFloodEnd_Date), "SpringFloodEnd_Date", DataGridLength.SizeToHeader, MIN_DATE_COLUMN_WIDTH),
                    DataGridColumnConstructor.GetColumn(DataGridColumnConstructor.DataGridColumnType.Template, Resource.Text(Resource.Key.DataGrid_Title_SpringFloodDuration), "SpringFloodDuration",
                        "CellColorSpringFloodDurationForeground", string.Empty, "CellColorSpringFloodDurationTooltip", string.Empty,
                        DataGridLength.SizeToHeader, MIN_COLUMN_WIDTH),
                    DataGridColumnConstructor.GetColumn(DataGridColumnConstructor.DataGridColumnType.Text, Resource.Text(Resource.Key.DataGrid_Title_QRainFloodBefore_Date), "QRainFlood_Before_Date", DataGridLength.SizeToHeader, MIN_DATE_COLUMN_WIDTH),
                    DataGridColumnConstructor.GetColumn(DataGridColumnConstructor.DataGridColumnType.Text, Resource.Text(Resource.Key.DataGrid_Title_QRainFlood_End_Date), "QRainFlood_End_Date", DataGridLength.SizeToHeader, MIN_DATE_COLUMN_WIDTH),
                    DataGridColumnConstructor.GetColumn(DataGridColumnConstructor.DataGridColumnType.Template, Resource.Text(Resource.Key.DataGrid_Title_RainFloodRaiseDuration), "RainFloodRaiseDuration",
                        "CellColorRainFloodDurationForeground", string.Empty, "CellColorRainFloodDurationTooltip", string.Empty,
                        DataGridLength.SizeToHeader, MIN_COLUMN_WIDTH),
                    DataGridColumnConstructor.GetColumn(DataGridColumnConstructor.DataGridColumnType.Template, Resource.Text(Resource.Key.DataGrid_Title_RainFloodFadingDuration), "RainFloodFadingDuration",
                        "CellColorRainFloodDurationForeground", string.Empty, "CellColorRainFloodDurationTooltip", string.Empty,
                        DataGridLength.SizeToHeader, MIN_COLUMN_WIDTH),
                };
            }
        }

        #endregion
    }
}
