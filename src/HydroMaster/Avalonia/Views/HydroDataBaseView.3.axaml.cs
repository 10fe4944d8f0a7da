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
        /// Expression-bodied property: each read runs GetColumn again and returns a new list of new
        /// column objects, so a grid that keeps its columns should read this once rather than on
        /// every refresh. Column order in the list is the display order, so a new column goes where
        /// it should appear. Only the Year column sizes to its cells; the rest size to their
        /// headers, so long localized titles set their width. Every column passes false as its last
        /// argument, and all of them are text columns bound by property name. The maximum date uses
        /// MIN_DATE_COLUMN_WIDTH instead of MIN_COLUMN_WIDTH as its floor, and a new date column
        /// should do the same. The Note column binds to LevelYearMax_Note while taking its title
        /// from the general DataGrid_Title_Note key.
        /// </summary>
        private List<DataGridColumn> ObservedDataTableColumns_LevelsYear => [
            GetColumn(DataGridColumnType.Text, Resource.Text(Resource.Key.DataGrid_Title_Year), 
                      nameof(GECO_System.GECO_Integration.HydroPostDay.Year), new DataGridLength(1, DataGridLengthUnitType.SizeToCells), 
                      MIN_COLUMN_WIDTH, false),

            GetColumn(DataGridColumnType.Text, Resource.Text(Resource.Key.DataGrid_Title_LevelYearAverage),
                      nameof(GECO_System.GECO_Integration.HydroPostDay.LevelYearAverage), new DataGridLength(1, DataGridLengthUnitType.SizeToHeader),
                      MIN_COLUMN_WIDTH, false),

            GetColumn(DataGridColumnType.Text, Resource.Text(Resource.Key.DataGrid_Title_LevelYearMin),
                      nameof(GECO_System.GECO_Integration.HydroPostDay.LevelYearMin), new DataGridLength(1, DataGridLengthUnitType.SizeToHeader),
                      MIN_COLUMN_WIDTH, false),

            GetColumn(DataGridColumnType.Text, Resource.Text(Resource.Key.DataGrid_Title_LevelYearMax),
                      nameof(GECO_System.GECO_Integration.HydroPostDay.LevelYearMax), new DataGridLength(1, DataGridLengthUnitType.SizeToHeader),
                      MIN_COLUMN_WIDTH, false),

            GetColumn(DataGridColumnType.Text, Resource.Text(Resource.Key.DataGrid_Title_LevelYearMax_Date),
                      nameof(GECO_System.GECO_Integration.HydroPostDay.LevelYearMax_Date), new DataGridLength(1, DataGridLengthUnitType.SizeToHeader),
                      MIN_DATE_COLUMN_WIDTH, false),

            GetColumn(DataGridColumnType.Text, Resource.Text(Resource.Key.DataGrid_Title_Note), 
                      nameof(GECO_System.GECO_Integration.HydroPostDay.LevelYearMax_Note), new DataGridLength(1, DataGridLengthUnitType.SizeToHeader),
                      MIN_COLUMN_WIDTH, false)
        ];


        /// <summary>
        /// Built again on each read like the yearly-level list, one column per HydroPostLevelsNSMP
        /// property, and each binding path comes from nameof so renaming a property on that type
        /// breaks the build here instead of leaving an empty column at run time. The spring ice
        /// drift maximum is the only field here with a date column, and that column uses
        /// MIN_DATE_COLUMN_WIDTH. Columns run in the order spring ice drift, open water, ice,
        /// glaciation, autumn ice drift, then ice thickness, and that is the order the grid shows
        /// them.
        /// </summary>
        private List<DataGridColumn> ObservedDataTableColumns_LevelsIce =>  [
            GetColumn(DataGridColumnType.Text, Resource.Text(Resource.Key.DataGrid_Title_Year), 
                      nameof(GECO_System.GECO_Integration.HydroPostLevelsNSMP.Year), new DataGridLength(1, DataGridLengthUnitType.SizeToCells),
                      MIN_COLUMN_WIDTH, false),

            GetColumn(DataGridColumnType.Text, Resource.Text(Resource.Key.DataGrid_Title_LevelSpringIceDriftMax),
                      nameof(GECO_System.GECO_Integration.HydroPostLevelsNSMP.LevelSpringIceDriftMax), new DataGridLength(1, DataGridLengthUnitType.SizeToHeader),
                      MIN_COLUMN_WIDTH, false),

            GetColumn(DataGridColumnType.Text, Resource.Text(Resource.Key.DataGrid_Title_LevelSpringIceDriftMax_Date),
                      nameof(GECO_System.GECO_Integration.HydroPostLevelsNSMP.LevelSpringIceDriftMax_Date), new DataGridLength(1, DataGridLengthUnitType.SizeToHeader),
                      MIN_DATE_COLUMN_WIDTH, false),

            GetColumn(DataGridColumnType.Text, Resource.Text(Resource.Key.DataGrid_Title_LevelSpringIceDriftMin),
                      nameof(GECO_System.GECO_Integration.HydroPostLevelsNSMP.LevelSpringIceDriftMin), new DataGridLength(1, DataGridLengthUnitType.SizeToHeader),
                      MIN_COLUMN_WIDTH, false),

            GetColumn(DataGridColumnType.Text, Resource.Text(Resource.Key.DataGrid_Title_LevelOpenWaterMax),
                      nameof(GECO_System.GECO_Integration.HydroPostLevelsNSMP.LevelOpenWaterMax), new DataGridLength(1, DataGridLengthUnitType.SizeToHeader),
                      MIN_COLUMN_WIDTH, false),

            GetColumn(DataGridColumnType.Text, Resource.Text(Resource.Key.DataGrid_Title_LevelOpenWaterMin),
                      nameof(GECO_System.GECO_Integration.HydroPostLevelsNSMP.LevelOpenWaterMin), new DataGridLength(1, DataGridLengthUnitType.SizeToHeader),
                      MIN_COLUMN_WIDTH, false),

            GetColumn(DataGridColumnType.Text, Resource.Text(Resource.Key.DataGrid_Title_LevelIceHigh),
                      nameof(GECO_System.GECO_Integration.HydroPostLevelsNSMP.LevelIceHigh), new DataGridLength(1, DataGridLengthUnitType.SizeToHeader),
                      MIN_COLUMN_WIDTH, false),

            GetColumn(DataGridColumnType.Text, Resource.Text(Resource.Key.DataGrid_Title_LevelIceLow),
                      nameof(GECO_System.GECO_Integration.HydroPostLevelsNSMP.LevelIceLow), new DataGridLength(1, DataGridLengthUnitType.SizeToHeader),
                      MIN_COLUMN_WIDTH, false),

            GetColumn(DataGridColumnType.Text, Resource.Text(Resource.Key.DataGrid_Title_LevelGlaciationMax),
                      nameof(GECO_System.GECO_Integration.HydroPostLevelsNSMP.LevelGlaciationMax), new DataGridLength(1, DataGridLengthUnitType.SizeToHeader),
                      MIN_COLUMN_WIDTH, false),

            GetColumn(DataGridColumnType.Text, Resource.Text(Resource.Key.DataGrid_Title_LevelGlaciationMin),
                      nameof(GECO_System.GECO_Integration.HydroPostLevelsNSMP.LevelGlaciationMin), new DataGridLength(1, DataGridLengthUnitType.SizeToHeader),
                      MIN_COLUMN_WIDTH, false),

            GetColumn(DataGridColumnType.Text, Resource.Text(Resource.Key.DataGrid_Title_LevelAutumnIceDriftMax),
                      nameof(GECO_System.GECO_Integration.HydroPostLevelsNSMP.LevelAutumnIceDriftMax), new DataGridLength(1, DataGridLengthUnitType.SizeToHeader),
                      MIN_COLUMN_WIDTH, false),

            GetColumn(DataGridColumnType.Text, Resource.Text(Resource.Key.DataGrid_Title_LevelAutumnIceDriftMin),
                      nameof(GECO_System.GECO_Integration.HydroPostLevelsNSMP.LevelAutumnIceDriftMin), new DataGridLength(1, DataGridLengthUnitType.SizeToHeader),
                      MIN_COLUMN_WIDTH, false),

            GetColumn(DataGridColumnType.Text, Resource.Text(Resource.Key.DataGrid_Title_IceThicknessMax),
                      nameof(GECO_System.GECO_Integration.HydroPostLevelsNSMP.IceThicknessMax), new DataGridLength(1, DataGridLengthUnitType.SizeToHeader),
                      MIN_COLUMN_WIDTH, false)
        ];



        /// <summary>
        /// Columns for HydroPostCustomData, built again on each read. The five UserValue columns
        /// come before the three UserString columns, and each title key matches the property with
        /// the same number, so adding a sixth value means adding both a resource key and a
        /// property. All columns here use the ordinary minimum width because none of them binds a
        /// date.
        /// </summary>
        private List<DataGridColumn> ObservedDataTableColumns_Custom => [
            GetColumn(DataGridColumnType.Text, Resource.Text(Resource.Key.DataGrid_Title_Year),
                      nameof(GECO_System.GECO_Integration.HydroPostCustomData.Year), new DataGridLength(1, DataGridLengthUnitType.SizeToCells),
                      MIN_COLUMN_WIDTH, false),

            GetColumn(DataGridColumnType.Text, Resource.Text(Resource.Key.DataGrid_Title_UserValue_1),
                      nameof(GECO_System.GECO_Integration.HydroPostCustomData.UserValue_1), new DataGridLength(1, DataGridLengthUnitType.SizeToHeader),
                      MIN_COLUMN_WIDTH, false),

            GetColumn(DataGridColumnType.Text, Resource.Text(Resource.Key.DataGrid_Title_UserValue_2),
                      nameof(GECO_System.GECO_Integration.HydroPostCustomData.UserValue_2), new DataGridLength(1, DataGridLengthUnitType.SizeToHeader),
                      MIN_COLUMN_WIDTH, false),

            GetColumn(DataGridColumnType.Text, Resource.Text(Resource.Key.DataGrid_Title_UserValue_3),
                      nameof(GECO_System.GECO_Integration.HydroPostCustomData.UserValue_3), new DataGridLength(1, DataGridLengthUnitType.SizeToHeader),
                      MIN_COLUMN_WIDTH, false),

            GetColumn(DataGridColumnType.Text, Resource.Text(Resource.Key.DataGrid_Title_UserValue_4),
                      nameof(GECO_System.GECO_Integration.HydroPostCustomData.UserValue_4), new DataGridLength(1, DataGridLengthUnitType.SizeToHeader),
                      MIN_COLUMN_WIDTH, false),

            GetColumn(DataGridColumnType.Text, Resource.Text(Resource.Key.DataGrid_Title_UserValue_5),
                      nameof(GECO_System.GECO_Integration.HydroPostCustomData.UserValue_5), new DataGridLength(1, DataGridLengthUnitType.SizeToHeader),
                      MIN_COLUMN_WIDTH, false),

            GetColumn(DataGridColumnType.Text, Resource.Text(Resource.Key.DataGrid_Title_UserString_1),
                      nameof(GECO_System.GECO_Integration.HydroPostCustomData.UserString_1), new DataGridLength(1, DataGridLengthUnitType.SizeToHeader),
                      MIN_COLUMN_WIDTH, false),

            GetColumn(DataGridColumnType.Text, Resource.Text(Resource.Key.DataGrid_Title_UserString_2),
                      nameof(GECO_System.GECO_Integration.HydroPostCustomData.UserString_2), new DataGridLength(1, DataGridLengthUnitType.SizeToHeader),
                      MIN_COLUMN_WIDTH, false),

            GetColumn(DataGridColumnType.Text, Resource.Text(Resource.Key.DataGrid_Title_UserString_3),
                      nameof(GECO_System.GECO_Integration.HydroPostCustomData.UserString_3), new DataGridLength(1, DataGridLengthUnitType.SizeToHeader),
                      MIN_COLUMN_WIDTH, false)

        ];


    }
}
