/*
 * Defines part of the database view: enums for the tab items and data columns, a static
 * construction flag, and attached properties that store the view's grid state, selections,
 * visibility and change flags. Each property has HydroDataBaseView as owner and Control as host
 * type, so it can be attached to any control. ExpandPosts widens the post grid's columns back to
 * their recorded maximum widths. OnClickSelectProlongedDataType opens a modal dialog to choose the
 * prolonged data type, stores the choice and rebuilds the prolonged data grid.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.LogicalTree;
using Avalonia.Styling;
using Avalonia.VisualTree;
using Zenravo.Common.UIControls;
using Zenravo.HydroMaster.Avalonia.ViewModels;
using System;
using static Zenravo.HydroMaster.Resource;
using Key = Zenravo.HydroMaster.Resource.Key;

namespace Zenravo.HydroMaster.Avalonia.Views
{

    public partial class HydroDataBaseView : UserControl
    {
        private enum enumHydroDatabaseTabItemDataColumns
        {
            Buttons,
            DataGrid,
            Empty,
            Post
        }

        /// <summary>
        /// Rivers to ProlongedData take the values 0 to 3 in declaration order. None is set
        /// explicitly to -1, which keeps it outside that range.
        /// </summary>
        public enum enumHydroDatabaseTabItems
        {
            Rivers,
            Posts,
            ObservedData,
            ProlongedData,
            None = -1
        }

        /// <summary>
        /// The field is static, so one value is shared by every instance of the view, not held per
        /// instance.
        /// </summary>
        private static bool _isConstructed = false;

        #region Attached Properties

        /// <summary>
        /// Unless set, each attached property returns its type's default: 0, false, null or 0.0.
        /// </summary>
        public static readonly AttachedProperty<int> DataToleranceValueProperty =
            AvaloniaProperty.RegisterAttached<HydroDataBaseView, Control, int>(
                nameof(DataToleranceValue));

        public static readonly AttachedProperty<bool> IsCollapsedProperty =
            AvaloniaProperty.RegisterAttached<HydroDataBaseView, Control, bool>(
                nameof(IsCollapsed));

        public static readonly AttachedProperty<bool> IsExpandedProperty =
            AvaloniaProperty.RegisterAttached<HydroDataBaseView, Control, bool>(
                nameof(IsExpanded));

        public static readonly AttachedProperty<System.Collections.IList> ActualSelectedObservedDataItemsProperty =
            AvaloniaProperty.RegisterAttached<HydroDataBaseView, Control, System.Collections.IList>(
                nameof(ActualSelectedObservedDataItems));

        public static readonly AttachedProperty<int> ActualSelectedObservedDataIndexProperty =
            AvaloniaProperty.RegisterAttached<HydroDataBaseView, Control, int>(
                nameof(ActualSelectedObservedDataIndex));

        public static readonly AttachedProperty<bool> IsObservedDataGridVisibleProperty =
            AvaloniaProperty.RegisterAttached<HydroDataBaseView, Control, bool>(
                nameof(IsObservedDataGridVisible));

        public static readonly AttachedProperty<bool> IsProlongedDataGridVisibleProperty =
            AvaloniaProperty.RegisterAttached<HydroDataBaseView, Control, bool>(
                nameof(IsProlongedDataGridVisible));

        public static readonly AttachedProperty<bool> IsRiverDataGridVisibleProperty =
            AvaloniaProperty.RegisterAttached<HydroDataBaseView, Control, bool>(
                nameof(IsRiverDataGridVisible));

        public static readonly AttachedProperty<bool> IsAnyDataGridVisibleProperty =
            AvaloniaProperty.RegisterAttached<HydroDataBaseView, Control, bool>(
                nameof(IsAnyDataGridVisible));

        public static readonly AttachedProperty<bool> IsPostDataGridVisibleProperty =
            AvaloniaProperty.RegisterAttached<HydroDataBaseView, Control, bool>(
                nameof(IsPostDataGridVisible));

        public static readonly AttachedProperty<bool> IsRiverDataTableChangedProperty =
            AvaloniaProperty.RegisterAttached<HydroDataBaseView, Control, bool>(
                nameof(IsRiverDataTableChanged));

        /// <summary>
        /// These three focus properties are registered with literal names instead of nameof. The
        /// literal is the name under which markup and bindings find the property.
        /// </summary>
        public static readonly AttachedProperty<bool> IsRiverDataGridFocusedProperty =
            AvaloniaProperty.RegisterAttached<HydroDataBaseView, Control, bool>(
                "IsRiverDataGridFocused");

        public static readonly AttachedProperty<bool> IsPostDataGridFocusedProperty =
            AvaloniaProperty.RegisterAttached<HydroDataBaseView, Control, bool>(
                "IsPostDataGridFocused");

        public static readonly AttachedProperty<bool> IsObservedDataGridFocusedProperty =
            AvaloniaProperty.RegisterAttached<HydroDataBaseView, Control, bool>(
                "IsObservedDataGridFocused");

        public static readonly AttachedProperty<bool> IsPostDataTableEditCancelledProperty =
            AvaloniaProperty.RegisterAttached<HydroDataBaseView, Control, bool>(
                nameof(IsPostDataTableEditCancelled));

        public static readonly AttachedProperty<bool> IsPostDataTableChangedProperty =
            AvaloniaProperty.RegisterAttached<HydroDataBaseView, Control, bool>(
                nameof(IsPostDataTableChanged));

        public static readonly AttachedProperty<bool> IsObservedDataTableChangedProperty =
            AvaloniaProperty.RegisterAttached<HydroDataBaseView, Control, bool>(
                nameof(IsObservedDataTableChanged));

        /// <summary>
        /// default(enumHydroDatabaseTabItems) is 0, so an unset value reads as Rivers, not None.
        /// </summary>
        public static readonly AttachedProperty<enumHydroDatabaseTabItems> SelectedHydroDataBaseTabItemProperty =
            AvaloniaProperty.RegisterAttached<HydroDataBaseView, Control, enumHydroDatabaseTabItems>(
                nameof(SelectedHydroDataBaseTabItem));

        public static readonly AttachedProperty<System.Collections.IList> ActualSelectedRiverItemsProperty =
            AvaloniaProperty.RegisterAttached<HydroDataBaseView, Control, System.Collections.IList>(
                nameof(ActualSelectedRiverItems));

        public static readonly AttachedProperty<int> ActualSelectedRiverIndexProperty =
            AvaloniaProperty.RegisterAttached<HydroDataBaseView, Control, int>(
                nameof(ActualSelectedRiverIndex));

        public static readonly AttachedProperty<int> ActualRiverCountProperty =
            AvaloniaProperty.RegisterAttached<HydroDataBaseView, Control, int>(
                nameof(ActualRiverCount));

        public static readonly AttachedProperty<System.Collections.IList> ActualSelectedPostItemsProperty =
            AvaloniaProperty.RegisterAttached<HydroDataBaseView, Control, System.Collections.IList>(
                nameof(ActualSelectedPostItems));

        public static readonly AttachedProperty<int> ActualSelectedPostIndexProperty =
            AvaloniaProperty.RegisterAttached<HydroDataBaseView, Control, int>(
                nameof(ActualSelectedPostIndex));

        public static readonly AttachedProperty<int> ActualPostCountProperty =
            AvaloniaProperty.RegisterAttached<HydroDataBaseView, Control, int>(
                nameof(ActualPostCount));

        public static readonly AttachedProperty<int> ActualSelectedProlongedDataTypeIndexProperty =
            AvaloniaProperty.RegisterAttached<HydroDataBaseView, Control, int>(
                nameof(ActualSelectedProlongedDataTypeIndex));

        public static readonly AttachedProperty<double> RiverNameColumnMaxWidthProperty =
            AvaloniaProperty.RegisterAttached<HydroDataBaseView, Control, double>(
                nameof(RiverNameColumnMaxWidth));

        public static readonly AttachedProperty<double> PostNameColumnMaxWidthProperty =
            AvaloniaProperty.RegisterAttached<HydroDataBaseView, Control, double>(
                nameof(PostNameColumnMaxWidth));

        #endregion

        #region Property Changes

        /// <summary>
        /// Расширяет столбцы DataGrid постов до сохранённой максимальной ширины каждого из них
        /// </summary>
        public void ExpandPosts()
        {
            // The widths are applied only when one stored width exists per column. If the counts
            // differ, nothing changes.
            if (this.lstPostsColumnMaxWidth.Count == dgPosts.Columns.Count)
            {
                for (int i = 0; i < this.lstPostsColumnMaxWidth.Count; i++)
                {
                    // Columns are only widened, never narrowed. With a stored 120 and a displayed
                    // 80 the column becomes 120; with a stored 60 and a displayed 80 it stays at
                    // 80.
                    if (this.lstPostsColumnMaxWidth[i] > dgPosts.Columns[i].Width.DisplayValue)
                    {
                        dgPosts.Columns[i].Width = new DataGridLength(this.lstPostsColumnMaxWidth[i]);
                    }
                }
            }
        }

        /// <summary>
        /// The handler is async void because it is an event handler. Code after the await runs once
        /// the modal dialog closes.
        /// </summary>
        private async void OnClickSelectProlongedDataType(object sender, RoutedEventArgs args)
        {
            // The current index is passed in so the dialog opens with the active data type
            // preselected.
            Dialog_SelectHydroDataType dlg = new Dialog_SelectHydroDataType(
                ContextHelper, ActualSelectedProlongedDataTypeIndex);

            // The dialog is shown only under a classic desktop lifetime that has a main window. In
            // any other case the result check below still runs, without the dialog having been
            // shown.
            if (Application.Current?.ApplicationLifetime is IClassicDesktopStyleApplicationLifetime
                    desktop && desktop.MainWindow != null)
            {
                await dlg.ShowDialog(desktop.MainWindow);
            }

            // Both indexes are assigned before ConstructProlongedDataGrid, so the grid is rebuilt
            // with the new selection already in place.
            if (dlg.CloseResult == DialogCloseResult.OK)
            {
                ActualSelectedProlongedDataTypeIndex = dlg.GetSelectedHydroDataTypeIndex;
                LastUserSelectedProlongedDataTypeIndex = ActualSelectedProlongedDataTypeIndex;
                this.ConstructProlongedDataGrid();
            }
        }

        #endregion

    }

}
