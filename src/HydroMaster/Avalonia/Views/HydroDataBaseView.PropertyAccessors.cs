/*
 * Holds the view's private state, the CLR accessors for its Avalonia properties, and the static
 * change handlers that turn new property values into actions on the view and its grids. Every
 * accessor goes through GetValue and SetValue, so bindings, styles and code share one stored
 * value. The handlers call SetDataTolerance, Collapse or Expand, focus a grid, commit a post edit,
 * or copy a selected index into dgRivers or dgPosts. Two measuring methods add up the widths of
 * the name and code columns into the max-width properties. The column list members build new
 * column definitions for the river, post and prolonged-data tables on every call.
 */
#region Usings

using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime;
using System.Security.Cryptography;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Data;
using Avalonia.Data.Converters;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Media.Immutable;
using Avalonia.Media.TextFormatting;
using Avalonia.Platform;
using Avalonia.Rendering;
using Avalonia.Threading;
using DynamicData;
using Zenravo.Common.UIControls;

#endregion

namespace Zenravo.HydroMaster.Avalonia.Views
{
	public partial class HydroDataBaseView : UserControl
	{
		#region private fields

		/// <summary>
		/// Supplies GetFlag(index), which CheckSelectedProlongedDataTypeIndexAccordance uses to
		/// test whether a prolonged data type index may stay selected; it must be set before that
		/// method runs.
		/// </summary>
		private HydroDataBaseDataContext ContextHelper;

		private bool IsObservedDataGridFilled;

		private bool IsProlongedDataGridFilled;

		private bool IsRiverDataGridFilled;

		private bool IsPostDataGridFilled;

		/// <summary>
		/// Passed as the minimum width for every column built by the column lists at the end of
		/// this class.
		/// </summary>
		private const double MIN_COLUMN_WIDTH = 65.0;
		private const double MIN_MONTH_COLUMN_WIDTH = 70.0;
		private const double MIN_DATE_COLUMN_WIDTH = 75.0;

		private bool bPostSelectionChanging;

		private bool DataGridBeginningEditProcessing;

		private bool DataGridCellEditEndingProcessing;

		private bool bHydroDatabaseTabControlSizeChanging;

		#endregion

		#region attached properties

		#region DataToleranceValue
		/// <summary>
		/// Runs on each change of DataToleranceValue. A null new value is ignored, and so is a
		/// sender that is not a HydroDataBaseView; otherwise the int goes to SetDataTolerance.
		/// </summary>
		private static void OnDataToleranceValuePropertyChanged(Control obj, AvaloniaPropertyChangedEventArgs e)
		{
			if (e.NewValue != null)
			{
				// The new value is unboxed straight to int, so the property must hold an int here.
				int value = (int)e.NewValue;

				HydroDataBaseView view = obj as HydroDataBaseView;

				if (view != null)
				{
					view.SetDataTolerance(value);
				}
			}
		}

		/// <summary>
		/// Setting this from code or a binding stores the value in the property system, where
		/// change notifications come from.
		/// </summary>
		public int DataToleranceValue
		{
			get { return GetValue<int>(DataToleranceValueProperty); }
			set { SetValue(DataToleranceValueProperty, value); }
		}
		#endregion

		#region IsCollapsedProperty
		/// <summary>
		/// Only a true value acts and calls Collapse. Setting the flag back to false does nothing,
		/// so it does not undo the collapse.
		/// </summary>
		private static void OnIsCollapsedPropertyChanged(Control obj, AvaloniaPropertyChangedEventArgs e)
		{
			if (e.NewValue != null)
			{
				bool value = (bool)e.NewValue;

				HydroDataBaseView view = obj as HydroDataBaseView;

				if (view != null)
				{
					if (value)
					{
						view.Collapse();
					}
				}
			}
		}

		public bool IsCollapsed
		{
			get { return GetValue<bool>(IsCollapsedProperty); }
			set { SetValue(IsCollapsedProperty, value); }
		}
		#endregion

		#region IsExpandedProperty
		/// <summary>
		/// Mirrors the collapse handler: only true calls Expand, and false leaves the layout as it
		/// is.
		/// </summary>
		private static void OnIsExpandedPropertyChanged(Control obj, AvaloniaPropertyChangedEventArgs e)
		{
			if (e.NewValue != null)
			{
				bool value = (bool)e.NewValue;

				HydroDataBaseView view = obj as HydroDataBaseView;

				if (view != null)
				{
					if (value)
					{
						view.Expand();
					}
				}
			}
		}

		public bool IsExpanded
		{
			get { return GetValue<bool>(IsExpandedProperty); }
			set { SetValue(IsExpandedProperty, value); }
		}
		#endregion

		#region ActualSelectedObservedDataItemsProperty
		public IList ActualSelectedObservedDataItems
		{
			get { return GetValue<IList>(ActualSelectedObservedDataItemsProperty); }
			set { SetValue(ActualSelectedObservedDataItemsProperty, value); }
		}
		#endregion

		#region ActualSelectedObservedDataIndexProperty
		public int ActualSelectedObservedDataIndex
		{
			get { return GetValue<int>(ActualSelectedObservedDataIndexProperty); }
			set { SetValue(ActualSelectedObservedDataIndexProperty, value); }
		}
		#endregion

		#region IsObservedDataGridVisibleProperty
		public bool IsObservedDataGridVisible
		{
			get { return GetValue<bool>(IsObservedDataGridVisibleProperty); }
			set { SetValue(IsObservedDataGridVisibleProperty, value); }
		}
		#endregion

		#region IsProlongedDataGridVisibleProperty
		public bool IsProlongedDataGridVisible
		{
			get { return GetValue<bool>(IsProlongedDataGridVisibleProperty); }
			set { SetValue(IsProlongedDataGridVisibleProperty, value); }
		}
		#endregion

		#region IsRiverDataGridVisibleProperty
		public bool IsRiverDataGridVisible
		{
			get { return GetValue<bool>(IsRiverDataGridVisibleProperty); }
			set { SetValue(IsRiverDataGridVisibleProperty, value); }
		}
		#endregion

		#region IsAnyDataGridVisibleProperty
		public bool IsAnyDataGridVisible
		{
			get { return GetValue<bool>(IsAnyDataGridVisibleProperty); }
			set { SetValue(IsAnyDataGridVisibleProperty, value); }
		}
		#endregion

		#region IsPostDataGridVisibleProperty
		public bool IsPostDataGridVisible
		{
			get { return GetValue<bool>(IsPostDataGridVisibleProperty); }
			set { SetValue(IsPostDataGridVisibleProperty, value); }
		}
		#endregion

		#region IsRiverDataTableChangedProperty
		public bool IsRiverDataTableChanged
		{
			get { return GetValue<bool>(IsRiverDataTableChangedProperty); }
			set { SetValue(IsRiverDataTableChangedProperty, value); }
		}
		#endregion

		#region IsRiverDataGridFocusedProperty
		/// <summary>
		/// Gives dgRivers keyboard focus when the flag turns true, but only if the grid exists and
		/// IsRiverDataGridVisible is set. Any exception while focusing is swallowed, so a failed
		/// focus never reaches the property system.
		/// </summary>
		private static void OnIsRiverDataGridFocusedPropertyChanged(Control obj, AvaloniaPropertyChangedEventArgs e)
		{
			try
			{
				if (e.NewValue != null)
				{
					bool value = (bool)e.NewValue;

					HydroDataBaseView view = obj as HydroDataBaseView;

					// The visibility check stops focus from moving to a river grid that is
					// currently hidden.
					if (value && view != null && view.dgRivers != null && view.IsRiverDataGridVisible)
					{
						view.dgRivers.Focus();
					}
				}
			}
			catch
			{
			}
		}
		#endregion

		#region IsPostDataGridFocusedProperty
		/// <summary>
		/// Same pattern as the river handler, for dgPosts guarded by IsPostDataGridVisible; false
		/// does nothing and exceptions are swallowed.
		/// </summary>
		private static void OnIsPostDataGridFocusedPropertyChanged(Control obj, AvaloniaPropertyChangedEventArgs e)
		{
			try
			{
				if (e.NewValue != null)
				{
					bool value = (bool)e.NewValue;

					HydroDataBaseView view = obj as HydroDataBaseView;

					if (value && view != null && view.dgPosts != null && view.IsPostDataGridVisible)
					{
						view.dgPosts.Focus();
					}
				}
			}
			catch
			{
			}
		}
		#endregion

		#region IsObservedDataGridFocusedProperty
		/// <summary>
		/// Same pattern again for dgObservedData, guarded by IsObservedDataGridVisible.
		/// </summary>
		private static void OnIsObservedDataGridFocusedPropertyChanged(Control obj, AvaloniaPropertyChangedEventArgs e)
		{
			try
			{
				if (e.NewValue != null)
				{
					bool value = (bool)e.NewValue;

					HydroDataBaseView view = obj as HydroDataBaseView;

					if (value && view != null && view.dgObservedData != null && view.IsObservedDataGridVisible)
					{
						view.dgObservedData.Focus();
					}
				}
			}
			catch
			{
			}
		}
		#endregion

		#region IsPostDataTableEditCancelledProperty
		/// <summary>
		/// A true value calls CommitEdit on dgPosts, so whatever edit is in progress is committed.
		/// There is no null or visibility check and no try block here, so dgPosts must already
		/// exist when the flag turns true.
		/// </summary>
		private static void OnIsPostDataTableEditCancelledPropertyChanged(Control obj, AvaloniaPropertyChangedEventArgs e)
		{
			if (e.NewValue != null)
			{
				bool value = (bool)e.NewValue;

				HydroDataBaseView view = obj as HydroDataBaseView;

				if (view != null)
				{
					if (value)
					{
						view.dgPosts.CommitEdit();
					}
				}
			}
		}

		public bool IsPostDataTableEditCancelled
		{
			get { return GetValue<bool>(IsPostDataTableEditCancelledProperty); }
			set { SetValue(IsPostDataTableEditCancelledProperty, value); }
		}
		#endregion

		#region IsPostDataTableChangedProperty
		public bool IsPostDataTableChanged
		{
			get { return GetValue<bool>(IsPostDataTableChangedProperty); }
			set { SetValue(IsPostDataTableChangedProperty, value); }
		}
		#endregion

		#region IsObservedDataTableChangedProperty
		public bool IsObservedDataTableChanged
		{
			get { return GetValue<bool>(IsObservedDataTableChangedProperty); }
			set { SetValue(IsObservedDataTableChangedProperty, value); }
		}
		#endregion

		#region SelectedHydroDataBaseTabItemProperty
		/// <summary>
		/// Typed with the enumHydroDatabaseTabItems enum, so callers pick a tab by enum member, not
		/// by a raw index.
		/// </summary>
		public enumHydroDatabaseTabItems SelectedHydroDataBaseTabItem
		{
			get { return GetValue<enumHydroDatabaseTabItems>(SelectedHydroDataBaseTabItemProperty); }
			set { SetValue(SelectedHydroDataBaseTabItemProperty, value); }
		}
		#endregion

		#region ActualSelectedRiverItemsProperty
		public IList ActualSelectedRiverItems
		{
			get { return GetValue<IList>(ActualSelectedRiverItemsProperty); }
			set { SetValue(ActualSelectedRiverItemsProperty, value); }
		}
		#endregion

		#region ActualSelectedRiverIndexProperty
		public int ActualSelectedRiverIndex
		{
			get { return GetValue<int>(ActualSelectedRiverIndexProperty); }
			set { SetValue(ActualSelectedRiverIndexProperty, value); }
		}

		/// <summary>
		/// Copies the new index into dgRivers.SelectedIndex when the grid exists and is visible.
		/// The inequality check means an index that already matches the grid, for example one that
		/// came from the grid's own selection, is not written back again. Exceptions are swallowed.
		/// </summary>
		public static void OnActualSelectedRiverIndexPropertyChanged(Control obj, AvaloniaPropertyChangedEventArgs e)
		{
			try
			{
				if (e.NewValue != null)
				{
					int value = (int)e.NewValue;

					HydroDataBaseView view = obj as HydroDataBaseView;

					if (view != null && view.dgRivers != null && view.IsRiverDataGridVisible && view.dgRivers.SelectedIndex != value)
					{
						view.dgRivers.SelectedIndex = value;
					}
				}
			}
			catch
			{
			}
		}
		#endregion

		#region ActualRiverCountProperty
		public int ActualRiverCount
		{
			get { return GetValue<int>(ActualRiverCountProperty); }
			set { SetValue(ActualRiverCountProperty, value); }
		}
		#endregion

		#region ActualSelectedPostItemsProperty
		public IList ActualSelectedPostItems
		{
			get { return GetValue<IList>(ActualSelectedPostItemsProperty); }
			set { SetValue(ActualSelectedPostItemsProperty, value); }
		}
		#endregion

		#region ActualSelectedPostIndexProperty
		public int ActualSelectedPostIndex
		{
			get { return GetValue<int>(ActualSelectedPostIndexProperty); }
			set { SetValue(ActualSelectedPostIndexProperty, value); }
		}

		/// <summary>
		/// Post counterpart of the river index handler: writes into dgPosts.SelectedIndex only when
		/// the grid exists, IsPostDataGridVisible is true and the index differs. Errors are
		/// swallowed.
		/// </summary>
		public static void OnActualSelectedPostIndexPropertyChanged(Control obj, AvaloniaPropertyChangedEventArgs e)
		{
			try
			{
				if (e.NewValue != null)
				{
					int value = (int)e.NewValue;

					HydroDataBaseView view = obj as HydroDataBaseView;

					// If the post grid is hidden the index is not applied, so the grid can differ
					// from this property until the index changes again while it is visible.
					if (view != null && view.dgPosts != null && view.IsPostDataGridVisible && view.dgPosts.SelectedIndex != value)
					{
						view.dgPosts.SelectedIndex = value;
					}
				}
			}
			catch
			{
			}
		}
		#endregion

		#region ActualPostCountProperty
		public int ActualPostCount
		{
			get { return GetValue<int>(ActualPostCountProperty); }
			set { SetValue(ActualPostCountProperty, value); }
		}
		#endregion

		#region ActualSelectedProlongedDataTypeIndexProperty
		public int ActualSelectedProlongedDataTypeIndex
		{
			get { return GetValue<int>(ActualSelectedProlongedDataTypeIndexProperty); }
			set { SetValue(ActualSelectedProlongedDataTypeIndexProperty, value); }
		}
		#endregion

		#region RiverNameColumnMaxWidth
		public double RiverNameColumnMaxWidth
		{
			get { return GetValue<double>(RiverNameColumnMaxWidthProperty); }
			set { SetValue(RiverNameColumnMaxWidthProperty, value); }
		}

		/// <summary>
		/// Works out the combined width of the river code and river name columns and stores it in
		/// RiverNameColumnMaxWidth. It starts from 10.0, forces a layout pass, and adds the
		/// ActualWidth of each column whose TextBlock header text equals the localized RiverName or
		/// Code title. Columns with any other kind of header are skipped. Example: Code 80 and
		/// RiverName 150 give 10 + 80 + 150 = 240. If neither column is found, the result stays 10.
		/// </summary>
		public void CheckUpRiverNameColumnMaxWidth()
		{
			double width = 10.0;

			// UpdateLayout measures and arranges the grid first, so ActualWidth reflects the
			// current content and not an earlier layout.
			dgRivers.UpdateLayout();

			foreach (DataGridColumn column in dgRivers.Columns)
			{
				if (column.Header is TextBlock)
				{
					TextBlock block = (TextBlock)column.Header;

					// Headers are matched by their localized text, so the titles here must stay
					// the same resource keys used in RiverDataTableColumns.
					if (block.Text == Zenravo.HydroMaster.Resource.Text(Zenravo.HydroMaster.Resource.Key.DataGrid_Title_RiverName) ||
						block.Text == Zenravo.HydroMaster.Resource.Text(Zenravo.HydroMaster.Resource.Key.DataGrid_Title_Code))
					{
						// A column that has not been measured reports NaN; adding it would turn
						// the whole sum into NaN, so it is skipped.
						if (!double.IsNaN(column.ActualWidth))
						{
							width += column.ActualWidth;
						}
					}
				}
			}

			RiverNameColumnMaxWidth = width;

		}
		#endregion

		#region PostNameColumnMaxWidth
		public double PostNameColumnMaxWidth
		{
			get { return GetValue<double>(PostNameColumnMaxWidthProperty); }
			set { SetValue(PostNameColumnMaxWidthProperty, value); }
		}

		/// <summary>
		/// Same measuring as for rivers over dgPosts: 10.0 plus the widths of the columns titled
		/// PostName and PostCode, stored in PostNameColumnMaxWidth. The header keys must match
		/// those in PostDataTableColumns.
		/// </summary>
		public void CheckUpPostNameColumnMaxWidth()
		{
			double width = 10.0;

			dgPosts.UpdateLayout();

			foreach (DataGridColumn column in dgPosts.Columns)
			{
				if (column.Header is TextBlock)
				{
					TextBlock block = (TextBlock)column.Header;

					if (block.Text == Zenravo.HydroMaster.Resource.Text(Zenravo.HydroMaster.Resource.Key.DataGrid_Title_PostName) ||
						block.Text == Zenravo.HydroMaster.Resource.Text(Zenravo.HydroMaster.Resource.Key.DataGrid_Title_PostCode))
					{
						// As for rivers, an unmeasured column (NaN) is skipped.
						if (!double.IsNaN(column.ActualWidth))
						{
							width += column.ActualWidth;
						}
					}
				}
			}

			PostNameColumnMaxWidth = width;

		}
		#endregion

		#endregion

		/// <summary>
		/// Keeps the selected prolonged data type index in line with ContextHelper.GetFlag. With
		/// nothing selected (-1), it falls back to LastUserSelectedProlongedDataTypeIndex if that
		/// index is flagged. If the current index is not flagged, it tries the last user index and
		/// otherwise clears to -1. Examples: current -1, last 2 flagged gives 2; current 3
		/// unflagged, last 2 unflagged gives -1; current 3 unflagged, last -1 gives -1.
		/// </summary>
		private void CheckSelectedProlongedDataTypeIndexAccordance()
		{
			if (ActualSelectedProlongedDataTypeIndex < 0)
			{
				// A negative last index means there is nothing to restore, so the selection stays
				// at -1.
				if (LastUserSelectedProlongedDataTypeIndex >= 0)
				{
					if (ContextHelper.GetFlag(LastUserSelectedProlongedDataTypeIndex))
					{
						ActualSelectedProlongedDataTypeIndex = LastUserSelectedProlongedDataTypeIndex;
					}
				}
			}
			else
			{
				if (!ContextHelper.GetFlag(ActualSelectedProlongedDataTypeIndex))
				{
					if (LastUserSelectedProlongedDataTypeIndex >= 0)
					{
						if (ContextHelper.GetFlag(LastUserSelectedProlongedDataTypeIndex))
						{
							ActualSelectedProlongedDataTypeIndex = LastUserSelectedProlongedDataTypeIndex;
						}
						else
						{
							ActualSelectedProlongedDataTypeIndex = -1;
						}
					}
					else
					{
						ActualSelectedProlongedDataTypeIndex = -1;
					}
				}
				else
				{
					// The current index is valid, yet it is set to -1 and then back. Writing the
					// same value would raise no change, so this round trip makes listeners see two
					// changes and act on the index again.
					int index = ActualSelectedProlongedDataTypeIndex;

					ActualSelectedProlongedDataTypeIndex = -1;

					ActualSelectedProlongedDataTypeIndex = index;
				}
			}
		}

		/// <summary>
		/// Builds new column objects on every read, so each use gets its own instances, which a
		/// grid can own without sharing. Each entry gives the column kind, a localized header, a
		/// data property name, a sizing mode, MIN_COLUMN_WIDTH and a flag. Code and RiverName size
		/// to their cells and the rest to their headers; those two headers are the ones
		/// CheckUpRiverNameColumnMaxWidth matches.
		/// </summary>
		private List<DataGridColumn> RiverDataTableColumns
		{
			get
			{
				return new List<DataGridColumn>()
				{
					DataGridColumnConstructor.GetColumn(DataGridColumnConstructor.DataGridColumnType.CheckBox, Zenravo.HydroMaster.Resource.Text(Zenravo.HydroMaster.Resource.Key.DataGrid_Title_Selected), "Selected", DataGridLength.SizeToHeader, MIN_COLUMN_WIDTH, false),
					DataGridColumnConstructor.GetColumn(DataGridColumnConstructor.DataGridColumnType.Text, Zenravo.HydroMaster.Resource.Text(Zenravo.HydroMaster.Resource.Key.DataGrid_Title_ChildrenPostCount), "ChildrenPostCount", DataGridLength.SizeToHeader, MIN_COLUMN_WIDTH, true),
					DataGridColumnConstructor.GetColumn(DataGridColumnConstructor.DataGridColumnType.Text, Zenravo.HydroMaster.Resource.Text(Zenravo.HydroMaster.Resource.Key.DataGrid_Title_ChildrenRiverCount), "ChildrenRiverCount", DataGridLength.SizeToHeader, MIN_COLUMN_WIDTH, true),
					DataGridColumnConstructor.GetColumn(DataGridColumnConstructor.DataGridColumnType.Text, Zenravo.HydroMaster.Resource.Text(Zenravo.HydroMaster.Resource.Key.DataGrid_Title_Code), "Code", DataGridLength.SizeToCells, MIN_COLUMN_WIDTH, false),
					DataGridColumnConstructor.GetColumn(DataGridColumnConstructor.DataGridColumnType.Text, Zenravo.HydroMaster.Resource.Text(Zenravo.HydroMaster.Resource.Key.DataGrid_Title_RiverName), "RiverName", DataGridLength.SizeToCells, MIN_COLUMN_WIDTH, false),
					DataGridColumnConstructor.GetColumn(DataGridColumnConstructor.DataGridColumnType.Text, Zenravo.HydroMaster.Resource.Text(Zenravo.HydroMaster.Resource.Key.DataGrid_Title_Type), "Type", DataGridLength.SizeToHeader, MIN_COLUMN_WIDTH, false),
					DataGridColumnConstructor.GetColumn(DataGridColumnConstructor.DataGridColumnType.Text, Zenravo.HydroMaster.Resource.Text(Zenravo.HydroMaster.Resource.Key.DataGrid_Title_AreaTotal), "AreaTotal", DataGridLength.SizeToHeader, MIN_COLUMN_WIDTH, false),
					DataGridColumnConstructor.GetColumn(DataGridColumnConstructor.DataGridColumnType.Text, Zenravo.HydroMaster.Resource.Text(Zenravo.HydroMaster.Resource.Key.DataGrid_Title_LengthTotal), "LengthTotal", DataGridLength.SizeToHeader, MIN_COLUMN_WIDTH, false),
					DataGridColumnConstructor.GetColumn(DataGridColumnConstructor.DataGridColumnType.Text, Zenravo.HydroMaster.Resource.Text(Zenravo.HydroMaster.Resource.Key.DataGrid_Title_OwnerCode), "OwnerCode", DataGridLength.SizeToHeader, MIN_COLUMN_WIDTH, false),
					DataGridColumnConstructor.GetColumn(DataGridColumnConstructor.DataGridColumnType.Text, Zenravo.HydroMaster.Resource.Text(Zenravo.HydroMaster.Resource.Key.DataGrid_Title_MouthDistance), "MouthDistance", DataGridLength.SizeToHeader, MIN_COLUMN_WIDTH, false),
					DataGridColumnConstructor.GetColumn(DataGridColumnConstructor.DataGridColumnType.Text, Zenravo.HydroMaster.Resource.Text(Zenravo.HydroMaster.Resource.Key.DataGrid_Title_ParentRiverCount), "ParentRiverCount", DataGridLength.SizeToHeader, MIN_COLUMN_WIDTH, false),
					DataGridColumnConstructor.GetColumn(DataGridColumnConstructor.DataGridColumnType.Text, Zenravo.HydroMaster.Resource.Text(Zenravo.HydroMaster.Resource.Key.DataGrid_Title_ParentRiverLength), "ParentRiverLength", DataGridLength.SizeToHeader, MIN_COLUMN_WIDTH, false),
					DataGridColumnConstructor.GetColumn(DataGridColumnConstructor.DataGridColumnType.Text, Zenravo.HydroMaster.Resource.Text(Zenravo.HydroMaster.Resource.Key.DataGrid_Title_LakeCount), "LakeCount", DataGridLength.SizeToHeader, MIN_COLUMN_WIDTH, false),
					DataGridColumnConstructor.GetColumn(DataGridColumnConstructor.DataGridColumnType.Text, Zenravo.HydroMaster.Resource.Text(Zenravo.HydroMaster.Resource.Key.DataGrid_Title_LakeArea), "LakeArea", DataGridLength.SizeToHeader, MIN_COLUMN_WIDTH, false)
				};
			}
		}

		/// <summary>
		/// Post columns are built fresh on each read, like the river list, but all use
		/// DataGridLength.Auto. The PostCode and PostName titles must stay as they are for
		/// CheckUpPostNameColumnMaxWidth to find them. The Code column binds "Code" while its
		/// header uses the PostCode key.
		/// </summary>
		private List<DataGridColumn> PostDataTableColumns
		{
			get
			{
				return new List<DataGridColumn>()
				{
					DataGridColumnConstructor.GetColumn(DataGridColumnConstructor.DataGridColumnType.CheckBox, Zenravo.HydroMaster.Resource.Text(Zenravo.HydroMaster.Resource.Key.DataGrid_Title_Selected), "Selected", DataGridLength.Auto, MIN_COLUMN_WIDTH, false),
					DataGridColumnConstructor.GetColumn(DataGridColumnConstructor.DataGridColumnType.Text, Zenravo.HydroMaster.Resource.Text(Zenravo.HydroMaster.Resource.Key.DataGrid_Title_PostCode), "Code", DataGridLength.Auto, MIN_COLUMN_WIDTH, false),
					DataGridColumnConstructor.GetColumn(DataGridColumnConstructor.DataGridColumnType.Text, Zenravo.HydroMaster.Resource.Text(Zenravo.HydroMaster.Resource.Key.DataGrid_Title_PostName), "PostName", DataGridLength.Auto, MIN_COLUMN_WIDTH, false),
					DataGridColumnConstructor.GetColumn(DataGridColumnConstructor.DataGridColumnType.Text, Zenravo.HydroMaster.Resource.Text(Zenravo.HydroMaster.Resource.Key.DataGrid_Title_RiverOwnerCode), "OwnerCode", DataGridLength.Auto, MIN_COLUMN_WIDTH, false),
					DataGridColumnConstructor.GetColumn(DataGridColumnConstructor.DataGridColumnType.Text, Zenravo.HydroMaster.Resource.Text(Zenravo.HydroMaster.Resource.Key.DataGrid_Title_OpenDate), "OpenDate", DataGridLength.Auto, MIN_COLUMN_WIDTH, false),
					DataGridColumnConstructor.GetColumn(DataGridColumnConstructor.DataGridColumnType.Text, Zenravo.HydroMaster.Resource.Text(Zenravo.HydroMaster.Resource.Key.DataGrid_Title_CloseDate), "CloseDate", DataGridLength.Auto, MIN_COLUMN_WIDTH, false),
					DataGridColumnConstructor.GetColumn(DataGridColumnConstructor.DataGridColumnType.Text, Zenravo.HydroMaster.Resource.Text(Zenravo.HydroMaster.Resource.Key.DataGrid_Title_ObservedDataRecordCount), "ObservedDataRecordCount", DataGridLength.Auto, MIN_COLUMN_WIDTH, true),
					DataGridColumnConstructor.GetColumn(DataGridColumnConstructor.DataGridColumnType.Text, Zenravo.HydroMaster.Resource.Text(Zenravo.HydroMaster.Resource.Key.DataGrid_Title_NullHeight), "NullHeight", DataGridLength.Auto, MIN_COLUMN_WIDTH, false),
					DataGridColumnConstructor.GetColumn(DataGridColumnConstructor.DataGridColumnType.Text, Zenravo.HydroMaster.Resource.Text(Zenravo.HydroMaster.Resource.Key.DataGrid_Title_MouthDistanceToPost), "MouthDistance", DataGridLength.Auto, MIN_COLUMN_WIDTH, false),
					DataGridColumnConstructor.GetColumn(DataGridColumnConstructor.DataGridColumnType.Text, Zenravo.HydroMaster.Resource.Text(Zenravo.HydroMaster.Resource.Key.DataGrid_Title_SourceDistanceToPost), "SourceDistance", DataGridLength.Auto, MIN_COLUMN_WIDTH, false),
					DataGridColumnConstructor.GetColumn(DataGridColumnConstructor.DataGridColumnType.Text, Zenravo.HydroMaster.Resource.Text(Zenravo.HydroMaster.Resource.Key.DataGrid_Title_DrainageArea), "DrainageArea", DataGridLength.Auto, MIN_COLUMN_WIDTH, false),
					DataGridColumnConstructor.GetColumn(DataGridColumnConstructor.DataGridColumnType.Text, Zenravo.HydroMaster.Resource.Text(Zenravo.HydroMaster.Resource.Key.DataGrid_Title_AverageWatershedHeight), "AverageWatershedHeight", DataGridLength.Auto, MIN_COLUMN_WIDTH, false),
					DataGridColumnConstructor.GetColumn(DataGridColumnConstructor.DataGridColumnType.Text, Zenravo.HydroMaster.Resource.Text(Zenravo.HydroMaster.Resource.Key.DataGrid_Title_AverageWatershedSlope), "AverageWatershedSlope", DataGridLength.Auto, MIN_COLUMN_WIDTH, false)
				};
			}
		}

		/// <summary>
		/// The caller supplies the header of the value column, so one builder serves every
		/// prolonged data type. Year sizes to its cells and the other three columns to their
		/// headers. The last argument is true for all four, unlike most river and post columns.
		/// </summary>
		private List<DataGridColumn> ProlongedDataTableColumns(string ValueHeader)
		{
			return new List<DataGridColumn>()
			{
				DataGridColumnConstructor.GetColumn(DataGridColumnConstructor.DataGridColumnType.Text, Zenravo.HydroMaster.Resource.Text(Zenravo.HydroMaster.Resource.Key.DataGrid_Title_Year), "Year", DataGridLength.SizeToCells, MIN_COLUMN_WIDTH, true),
				DataGridColumnConstructor.GetColumn(DataGridColumnConstructor.DataGridColumnType.Text, ValueHeader, "ProlongedValue", DataGridLength.SizeToHeader, MIN_COLUMN_WIDTH, true),
				DataGridColumnConstructor.GetColumn(DataGridColumnConstructor.DataGridColumnType.Text, Zenravo.HydroMaster.Resource.Text(Zenravo.HydroMaster.Resource.Key.DataGrid_Title_Error), "ErrorAbs", DataGridLength.SizeToHeader, MIN_COLUMN_WIDTH, true),
				DataGridColumnConstructor.GetColumn(DataGridColumnConstructor.DataGridColumnType.Text, Zenravo.HydroMaster.Resource.Text(Zenravo.HydroMaster.Resource.Key.DataGrid_Title_ErrorPercent), "ErrorPercent", DataGridLength.SizeToHeader, MIN_COLUMN_WIDTH, true)
			};
		}
	}
}
