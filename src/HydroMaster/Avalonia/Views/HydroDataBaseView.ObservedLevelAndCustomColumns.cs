/*
 * Defines three column lists for the observed-data grid: yearly levels, ice-period levels and
 * custom user values. Each list is an expression-bodied property, so every read evaluates a new
 * collection expression and calls GetColumn again for each entry, and never hands back a list from
 * an earlier read. Every column passes the same four kinds of input to GetColumn: a text column
 * type, a localized title from Resource.Text, a binding path taken with nameof from
 * ObservedDataViewModel, and a width with a minimum. Each list opens with a Year column sized to
 * its cells, and every later column is sized to its header.
 */
using System.Collections.Generic;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Markup.Xaml;
using Avalonia.Interactivity;
using Avalonia.Input;
using Avalonia.LogicalTree;
using Avalonia.VisualTree;
using Avalonia.Data;
using Avalonia.Media;


using static Zenravo.Common.UIControls.DataGridColumnConstructor;



namespace Zenravo.HydroMaster.Avalonia.Views
{
    public partial class HydroDataBaseView : UserControl
    {
        /// <summary>
        /// Yearly level columns in grid order: year, then average, minimum and maximum level, the
        /// date of that maximum, and a note. The date column is the only one here given
        /// MIN_DATE_COLUMN_WIDTH instead of MIN_COLUMN_WIDTH. The note column takes its title from
        /// the general DataGrid_Title_Note key, but its binding is LevelYearMax_Note, so it shows
        /// the note belonging to the yearly maximum. Because every column after Year is sized to
        /// its header, a long localized title widens that column even when its values are short.
        /// </summary>
        private List<DataGridColumn> ObservedDataTableColumns_LevelsYear => [
            GetColumn(DataGridColumnType.Text, Resource.Text(Resource.Key.DataGrid_Title_Year), 
                      nameof(ViewModels.ObservedDataViewModel.Year), new DataGridLength(1, DataGridLengthUnitType.SizeToCells), 
                      MIN_COLUMN_WIDTH, false),

            GetColumn(DataGridColumnType.Text, Resource.Text(Resource.Key.DataGrid_Title_LevelYearAverage),
                      nameof(ViewModels.ObservedDataViewModel.LevelYearAverage), new DataGridLength(1, DataGridLengthUnitType.SizeToHeader),
                      MIN_COLUMN_WIDTH, false),

            GetColumn(DataGridColumnType.Text, Resource.Text(Resource.Key.DataGrid_Title_LevelYearMin),
                      nameof(ViewModels.ObservedDataViewModel.LevelYearMin), new DataGridLength(1, DataGridLengthUnitType.SizeToHeader),
                      MIN_COLUMN_WIDTH, false),

            GetColumn(DataGridColumnType.Text, Resource.Text(Resource.Key.DataGrid_Title_LevelYearMax),
                      nameof(ViewModels.ObservedDataViewModel.LevelYearMax), new DataGridLength(1, DataGridLengthUnitType.SizeToHeader),
                      MIN_COLUMN_WIDTH, false),

            GetColumn(DataGridColumnType.Text, Resource.Text(Resource.Key.DataGrid_Title_LevelYearMax_Date),
                      nameof(ViewModels.ObservedDataViewModel.LevelYearMax_Date), new DataGridLength(1, DataGridLengthUnitType.SizeToHeader),
                      MIN_DATE_COLUMN_WIDTH, false),

            GetColumn(DataGridColumnType.Text, Resource.Text(Resource.Key.DataGrid_Title_Note), 
                      nameof(ViewModels.ObservedDataViewModel.LevelYearMax_Note), new DataGridLength(1, DataGridLengthUnitType.SizeToHeader),
                      MIN_COLUMN_WIDTH, false)
        ];


        /// <summary>
        /// Built again on each read like the yearly-level list, one column per ObservedDataViewModel
        /// property, and each binding path comes from nameof so renaming a property on that type
        /// breaks the build here instead of leaving an empty column at run time. The spring ice
        /// drift maximum is the only field here with a date column, and that column uses
        /// MIN_DATE_COLUMN_WIDTH. Columns run in the order spring ice drift, open water, ice,
        /// glaciation, autumn ice drift, then ice thickness, and that is the order the grid shows
        /// them.
        /// </summary>
        private List<DataGridColumn> ObservedDataTableColumns_LevelsIce =>  [
            GetColumn(DataGridColumnType.Text, Resource.Text(Resource.Key.DataGrid_Title_Year), 
                      nameof(ViewModels.ObservedDataViewModel.Year), new DataGridLength(1, DataGridLengthUnitType.SizeToCells),
                      MIN_COLUMN_WIDTH, false),

            GetColumn(DataGridColumnType.Text, Resource.Text(Resource.Key.DataGrid_Title_LevelSpringIceDriftMax),
                      nameof(ViewModels.ObservedDataViewModel.LevelSpringIceDriftMax), new DataGridLength(1, DataGridLengthUnitType.SizeToHeader),
                      MIN_COLUMN_WIDTH, false),

            GetColumn(DataGridColumnType.Text, Resource.Text(Resource.Key.DataGrid_Title_LevelSpringIceDriftMax_Date),
                      nameof(ViewModels.ObservedDataViewModel.LevelSpringIceDriftMax_Date), new DataGridLength(1, DataGridLengthUnitType.SizeToHeader),
                      MIN_DATE_COLUMN_WIDTH, false),

            GetColumn(DataGridColumnType.Text, Resource.Text(Resource.Key.DataGrid_Title_LevelSpringIceDriftMin),
                      nameof(ViewModels.ObservedDataViewModel.LevelSpringIceDriftMin), new DataGridLength(1, DataGridLengthUnitType.SizeToHeader),
                      MIN_COLUMN_WIDTH, false),

            GetColumn(DataGridColumnType.Text, Resource.Text(Resource.Key.DataGrid_Title_LevelOpenWaterMax),
                      nameof(ViewModels.ObservedDataViewModel.LevelOpenWaterMax), new DataGridLength(1, DataGridLengthUnitType.SizeToHeader),
                      MIN_COLUMN_WIDTH, false),

            GetColumn(DataGridColumnType.Text, Resource.Text(Resource.Key.DataGrid_Title_LevelOpenWaterMin),
                      nameof(ViewModels.ObservedDataViewModel.LevelOpenWaterMin), new DataGridLength(1, DataGridLengthUnitType.SizeToHeader),
                      MIN_COLUMN_WIDTH, false),

            GetColumn(DataGridColumnType.Text, Resource.Text(Resource.Key.DataGrid_Title_LevelIceHigh),
                      nameof(ViewModels.ObservedDataViewModel.LevelIceHigh), new DataGridLength(1, DataGridLengthUnitType.SizeToHeader),
                      MIN_COLUMN_WIDTH, false),

            GetColumn(DataGridColumnType.Text, Resource.Text(Resource.Key.DataGrid_Title_LevelIceLow),
                      nameof(ViewModels.ObservedDataViewModel.LevelIceLow), new DataGridLength(1, DataGridLengthUnitType.SizeToHeader),
                      MIN_COLUMN_WIDTH, false),

            GetColumn(DataGridColumnType.Text, Resource.Text(Resource.Key.DataGrid_Title_LevelGlaciationMax),
                      nameof(ViewModels.ObservedDataViewModel.LevelGlaciationMax), new DataGridLength(1, DataGridLengthUnitType.SizeToHeader),
                      MIN_COLUMN_WIDTH, false),

            GetColumn(DataGridColumnType.Text, Resource.Text(Resource.Key.DataGrid_Title_LevelGlaciationMin),
                      nameof(ViewModels.ObservedDataViewModel.LevelGlaciationMin), new DataGridLength(1, DataGridLengthUnitType.SizeToHeader),
                      MIN_COLUMN_WIDTH, false),

            GetColumn(DataGridColumnType.Text, Resource.Text(Resource.Key.DataGrid_Title_LevelAutumnIceDriftMax),
                      nameof(ViewModels.ObservedDataViewModel.LevelAutumnIceDriftMax), new DataGridLength(1, DataGridLengthUnitType.SizeToHeader),
                      MIN_COLUMN_WIDTH, false),

            GetColumn(DataGridColumnType.Text, Resource.Text(Resource.Key.DataGrid_Title_LevelAutumnIceDriftMin),
                      nameof(ViewModels.ObservedDataViewModel.LevelAutumnIceDriftMin), new DataGridLength(1, DataGridLengthUnitType.SizeToHeader),
                      MIN_COLUMN_WIDTH, false),

            GetColumn(DataGridColumnType.Text, Resource.Text(Resource.Key.DataGrid_Title_IceThicknessMax),
                      nameof(ViewModels.ObservedDataViewModel.IceThicknessMax), new DataGridLength(1, DataGridLengthUnitType.SizeToHeader),
                      MIN_COLUMN_WIDTH, false)
        ];



        /// <summary>
        /// Columns for the custom data, built again on each read. The five UserValue columns
        /// come before the three UserString columns, and each title key matches the property with
        /// the same number, so adding a sixth value means adding both a resource key and a
        /// property. All columns here use the ordinary minimum width because none of them binds a
        /// date.
        /// </summary>
        private List<DataGridColumn> ObservedDataTableColumns_Custom => [
            GetColumn(DataGridColumnType.Text, Resource.Text(Resource.Key.DataGrid_Title_Year),
                      nameof(ViewModels.ObservedDataViewModel.Year), new DataGridLength(1, DataGridLengthUnitType.SizeToCells),
                      MIN_COLUMN_WIDTH, false),

            GetColumn(DataGridColumnType.Text, Resource.Text(Resource.Key.DataGrid_Title_UserValue_1),
                      nameof(ViewModels.ObservedDataViewModel.UserValue1), new DataGridLength(1, DataGridLengthUnitType.SizeToHeader),
                      MIN_COLUMN_WIDTH, false),

            GetColumn(DataGridColumnType.Text, Resource.Text(Resource.Key.DataGrid_Title_UserValue_2),
                      nameof(ViewModels.ObservedDataViewModel.UserValue2), new DataGridLength(1, DataGridLengthUnitType.SizeToHeader),
                      MIN_COLUMN_WIDTH, false),

            GetColumn(DataGridColumnType.Text, Resource.Text(Resource.Key.DataGrid_Title_UserValue_3),
                      nameof(ViewModels.ObservedDataViewModel.UserValue3), new DataGridLength(1, DataGridLengthUnitType.SizeToHeader),
                      MIN_COLUMN_WIDTH, false),

            GetColumn(DataGridColumnType.Text, Resource.Text(Resource.Key.DataGrid_Title_UserValue_4),
                      nameof(ViewModels.ObservedDataViewModel.UserValue4), new DataGridLength(1, DataGridLengthUnitType.SizeToHeader),
                      MIN_COLUMN_WIDTH, false),

            GetColumn(DataGridColumnType.Text, Resource.Text(Resource.Key.DataGrid_Title_UserValue_5),
                      nameof(ViewModels.ObservedDataViewModel.UserValue5), new DataGridLength(1, DataGridLengthUnitType.SizeToHeader),
                      MIN_COLUMN_WIDTH, false),

            GetColumn(DataGridColumnType.Text, Resource.Text(Resource.Key.DataGrid_Title_UserString_1),
                      nameof(ViewModels.ObservedDataViewModel.UserString1), new DataGridLength(1, DataGridLengthUnitType.SizeToHeader),
                      MIN_COLUMN_WIDTH, false),

            GetColumn(DataGridColumnType.Text, Resource.Text(Resource.Key.DataGrid_Title_UserString_2),
                      nameof(ViewModels.ObservedDataViewModel.UserString2), new DataGridLength(1, DataGridLengthUnitType.SizeToHeader),
                      MIN_COLUMN_WIDTH, false),

            GetColumn(DataGridColumnType.Text, Resource.Text(Resource.Key.DataGrid_Title_UserString_3),
                      nameof(ViewModels.ObservedDataViewModel.UserString3), new DataGridLength(1, DataGridLengthUnitType.SizeToHeader),
                      MIN_COLUMN_WIDTH, false)

        ];


    }
}
