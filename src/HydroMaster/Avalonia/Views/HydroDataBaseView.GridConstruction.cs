/*
 * Rebuilds the four data tables shown on the view's tabs: rivers, posts, observed data and
 * prolonged data. Each method first drops the previous grid from its container, because every call
 * creates a fresh DataGrid. It then binds the new grid's ItemsSource to a table property of the
 * view model, fills its columns from prepared column sets and places it in column 1 of the
 * container. Last, it records each column's width. The IsXxxDataGridFilled flags go false when a
 * grid is removed and true once a new one is added. Every method ends with CheckUpActiveTab, even
 * when no grid was built.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Markup.Xaml;
using Avalonia.Media;
using Zenravo.HydroMaster.Avalonia.ViewModels;
using Zenravo.Common.UIControls;
using Avalonia.Layout;
using System.Collections.Generic;
using System.Linq;

namespace Zenravo.HydroMaster.Avalonia.Views
{
    public partial class HydroDataBaseView : UserControl
    {
        /// <summary>
        /// Контруирование таблицы с данными о реках
        /// </summary>
        public void ConstructRiverDataGrid()
        {
            // A new DataGrid instance is made on every call, so the old one must be taken out
            // first; otherwise both would sit in the same cell. The flag is cleared here so it
            // stays false if the count check below skips rebuilding.
            if (gridRivers.Children.Contains(dgRivers))
            {
                gridRivers.Children.Remove(dgRivers);
                IsRiverDataGridFilled = false;
            }

            // When the count is negative nothing is rebuilt, the tab is left without a river grid,
            // and only CheckUpActiveTab runs.
            if (ActualRiverCount >= 0)
            {
                dgRivers = new DataGrid()
                {
                    VerticalAlignment = VerticalAlignment.Stretch,
                    HorizontalAlignment = HorizontalAlignment.Stretch,
                    Name = string.Empty,
                    AutoGenerateColumns = false,
                    GridLinesVisibility = DataGridGridLinesVisibility.All,
                    CanUserResizeColumns = true,
                    CanUserSortColumns = true,
                    CanUserReorderColumns = false
                };

                // The path is the view model property name. It is resolved against the control's
                // DataContext, so the grid shows whatever RiversDataTable currently holds.
                dgRivers.Bind(DataGrid.ItemsSourceProperty, new Binding(
                    nameof(HydroDataBaseViewModel.RiversDataTable)) { Mode = BindingMode.TwoWay });

                // Columns are added one by one from the prepared set, since AutoGenerateColumns is
                // off and the grid would otherwise have no columns.
                foreach (var column in RiverDataTableColumns)
                {
                    dgRivers.Columns.Add(column);
                }

                dgRivers.Name = "Rivers";
                gridRivers.Children.Add(dgRivers);
                Grid.SetRow(dgRivers, 0);
                Grid.SetColumn(dgRivers, 1);

                // Set only after the grid is actually in the container, so the flag matches what
                // is on screen.
                IsRiverDataGridFilled = true;

                // The button panel is added once and then kept across rebuilds; only the DataGrid
                // itself is replaced.
                if (!gridRivers.Children.Contains(vpRiverButtons))
                {
                    gridRivers.Children.Add(vpRiverButtons);
                    Grid.SetRow(gridRivers, 0);
                    Grid.SetColumn(gridRivers, 0);
                }

                // Handlers are attached to each new instance; the replaced grid's subscriptions go
                // with the old object.
                dgRivers.SelectionChanged += OnRiversSelectionChanged;
                dgRivers.BeginningEdit += OnRiversBeginningEdit;
                dgRivers.CellEditEnding += OnRiversCellEditEnding;

                CheckUpRiverNameColumnMaxWidth();

                // One width per column, in column order. For example, a grid with 5 columns yields
                // a list of 5 ActualWidth values, read after CheckUpRiverNameColumnMaxWidth has
                // run.
                lstRiversColumnMaxWidth = new List<double>();
                {
                    foreach (var col in dgRivers.Columns)
                    {
                        lstRiversColumnMaxWidth.Add(col.ActualWidth);
                    }
                }
            }

            CheckUpActiveTab();
        }

        /// <summary>
        /// Контруирование таблицы с данными о постах
        /// </summary>
        public void ConstructPostDataGrid()
        {
            // Same rebuild pattern as the river grid: remove the old instance and clear the flag
            // before deciding whether to build a new one.
            if (gridPosts.Children.Contains(dgPosts))
            {
                gridPosts.Children.Remove(dgPosts);
                IsPostDataGridFilled = false;
            }

            // A negative post count skips construction and leaves IsPostDataGridFilled false.
            if (ActualPostCount >= 0)
            {
                dgPosts = new DataGrid()
                {
                    VerticalAlignment = VerticalAlignment.Stretch,
                    HorizontalAlignment = HorizontalAlignment.Stretch,
                    Name = string.Empty,
                    AutoGenerateColumns = false,
                    GridLinesVisibility = DataGridGridLinesVisibility.All,
                    CanUserResizeColumns = true,
                    CanUserSortColumns = true,
                    CanUserReorderColumns = false
                };

                // The ItemsSource follows the view model's PostDataTable through the DataContext,
                // with TwoWay mode requested as for the river grid.
                dgPosts.Bind(DataGrid.ItemsSourceProperty, new Binding(
                    nameof(HydroDataBaseViewModel.PostDataTable)) { Mode = BindingMode.TwoWay });

                foreach (var column in PostDataTableColumns)
                {
                    dgPosts.Columns.Add(column);
                }

                dgPosts.Name = "Rivers";
                gridPosts.Children.Add(dgPosts);
                Grid.SetRow(dgPosts, 0);
                Grid.SetColumn(dgPosts, 1);

                // Marks the post grid as present only after it has been added to gridPosts.
                IsPostDataGridFilled = true;

                if (!gridPosts.Children.Contains(vpPostButtons))
                {
                    gridPosts.Children.Add(vpPostButtons);
                    Grid.SetRow(gridPosts, 0);
                    Grid.SetColumn(gridPosts, 0);
                }

                dgPosts.SelectionChanged += OnPostSelectionChanged;
                dgPosts.BeginningEdit += OnPostBeginningEdit;
                dgPosts.CellEditEnding += OnPostCellEditEnding;

                CheckUpPostNameColumnMaxWidth();

                // Rebuilt with one ActualWidth entry per post column, in the same order as
                // dgPosts.Columns.
                lstPostsColumnMaxWidth = new List<double>();
                foreach (var col in dgPosts.Columns)
                {
                    lstPostsColumnMaxWidth.Add(col.ActualWidth);
                }
            }

            CheckUpActiveTab();
        }

        /// <summary>
        /// Контруирование таблицы с данными наблюдений
        /// </summary>
        public void ConstructObservedDataGrid()
        {
            // The old observed-data grid is removed unconditionally before rebuilding; unlike
            // rivers and posts, there is no count check here.
            if (gridObservedData.Children.Contains(dgObservedData))
            {
                gridObservedData.Children.Remove(dgObservedData);
                IsObservedDataGridFilled = false;
            }

            // Name starts empty and is set only by a matching type branch below. The empty name
            // later decides whether the grid is shown at all.
            dgObservedData = new DataGrid()
            {
                VerticalAlignment = VerticalAlignment.Stretch,
                Name = string.Empty,
                AutoGenerateColumns = false,
                GridLinesVisibility = DataGridGridLinesVisibility.All,
                CanUserResizeColumns = true,
                CanUserSortColumns = true,
                CanUserReorderColumns = false
            };

            dgObservedData.Bind(DataGrid.ItemsSourceProperty, new Binding(
                nameof(HydroDataBaseViewModel.ObservedDataTable)) { Mode = BindingMode.TwoWay });

            // The selected index of frbObservedDataType picks one of ten column sets, indices 0 to
            // 9. For example, index 3 loads the spring flood maximum columns and names the grid
            // "QSpringFloodMax". Any other index matches no branch, so Name stays empty.
            if (frbObservedDataType.GetSelectedIndex == 0)
            {
                foreach (var column in ObservedDataTableColumns_QYear)
                {
                    dgObservedData.Columns.Add(column);
                }

                dgObservedData.Name = "QYear";
            }
            else if (frbObservedDataType.GetSelectedIndex == 1)
            {
                foreach (var column in ObservedDataTableColumns_QMonth)
                {
                    dgObservedData.Columns.Add(column);
                }

                dgObservedData.Name = "QMonth";
            }
            else if (frbObservedDataType.GetSelectedIndex == 2)
            {
                foreach (var column in ObservedDataTableColumns_QMinFullForm)
                {
                    dgObservedData.Columns.Add(column);
                }

                dgObservedData.Name = "QMinFullForm";
            }
            else if (frbObservedDataType.GetSelectedIndex == 3)
            {
                foreach (var column in ObservedDataTableColumns_QSpringFloodMax)
                {
                    dgObservedData.Columns.Add(column);
                }

                dgObservedData.Name = "QSpringFloodMax";
            }
            else if (frbObservedDataType.GetSelectedIndex == 4)
            {
                foreach (var column in ObservedDataTableColumns_QRainFloodMax)
                {
                    dgObservedData.Columns.Add(column);
                }

                dgObservedData.Name = "QRainFloodMax";
            }
            else if (frbObservedDataType.GetSelectedIndex == 5)
            {
                foreach (var column in ObservedDataTableColumns_QDays)
                {
                    dgObservedData.Columns.Add(column);
                }

                dgObservedData.Name = "QDay";
            }
            else if (frbObservedDataType.GetSelectedIndex == 6)
            {
                foreach (var column in ObservedDataTableColumns_FloodAndRain)
                {
                    dgObservedData.Columns.Add(column);
                }

                dgObservedData.Name = "FloodAndRain";
            }
            else if (frbObservedDataType.GetSelectedIndex == 7)
            {
                foreach (var column in ObservedDataTableColumns_LevelsYear)
                {
                    dgObservedData.Columns.Add(column);
                }

                dgObservedData.Name = "LevelsYear";
            }
            else if (frbObservedDataType.GetSelectedIndex == 8)
            {
                foreach (var column in ObservedDataTableColumns_LevelsIce)
                {
                    dgObservedData.Columns.Add(column);
                }

                dgObservedData.Name = "LevelsIce";
            }
            else if (frbObservedDataType.GetSelectedIndex == 9)
            {
                foreach (var column in ObservedDataTableColumns_Custom)
                {
                    dgObservedData.Columns.Add(column);
                }

                dgObservedData.Name = "Custom";
            }

            // The handlers are subscribed whichever branch ran, before the name check.
            dgObservedData.SelectionChanged += OnObservedDataSelectionChanged;
            dgObservedData.BeginningEdit += OnObservedDataBeginningEdit;
            dgObservedData.CellEditEnding += OnObservedDataCellEditEnding;


            // A non-empty name means a column set was chosen. Only then is the grid added and the
            // flag set.
            if (dgObservedData.Name != string.Empty)
            {
                gridObservedData.Children.Add(dgObservedData);
                Grid.SetRow(dgObservedData, 0);
                Grid.SetColumn(dgObservedData, 1);

                IsObservedDataGridFilled = true;

                if (!gridObservedData.Children.Contains(vpObservedDataButtons))
                {
                    gridObservedData.Children.Add(vpObservedDataButtons);
                    Grid.SetRow(gridObservedData, 0);
                    Grid.SetColumn(gridObservedData, 0);
                }

                // The resize helpers run after the new grid is already in gridObservedData.
                ResizePostSelector();
                ResizeDataGrid();

                // One captured width per observed-data column; the count follows the chosen type's
                // column set.
                lstObservedDataColumnMaxWidth = new List<double>();
                foreach (var col in dgObservedData.Columns)
                {
                    lstObservedDataColumnMaxWidth.Add(col.ActualWidth);
                }
            }
            else
            {
                // With no recognised type, the button panel is removed too, leaving the tab
                // without a table or its buttons.
                if (gridObservedData.Children.Contains(vpObservedDataButtons))
                {
                    gridObservedData.Children.Remove(vpObservedDataButtons);
                }
            }

            CheckUpActiveTab();
        }

        /// <summary>
        /// Обработчик события изменения рядов отображаемых режимных характеристик
        /// </summary>
        public void OnSelectedObservedDataTypeIndexChanged(object sender, RoutedEventArgs args)
        {
            // Each change of the selected type rebuilds the whole grid, since the column set
            // depends on the index.
            ConstructObservedDataGrid();
        }
        /// <summary>
        /// Контруирование таблицы с данными о продлении рядов данных
        /// </summary>
        public void ConstructProlongedDataGrid()
        {
            // As with the other grids, the previous prolonged-data grid is dropped and its flag
            // cleared before a new one is made.
            if (gridProlongedData.Children.Contains(dgProlongedData))
            {
                gridProlongedData.Children.Remove(dgProlongedData);
                IsProlongedDataGridFilled = false;
            }

            // Only the alignment is set up front; the other grid options are applied later and
            // only when a header exists.
            dgProlongedData = new DataGrid()
            {
                VerticalAlignment = VerticalAlignment.Stretch,
            };

            // The header text for the selected prolonged type drives both whether the grid is
            // built and which columns it gets.
            var tableHeader = HydroDataTypeName.GetDataGridTableHeader(ActualSelectedProlongedDataTypeIndex);

            // An empty header is treated as an undefined type: the grid keeps an empty name and is
            // never added.
            if (tableHeader == string.Empty)
            {
                dgProlongedData.Name = string.Empty;

            }
            else
            {
                dgProlongedData.Name = "ProlongedData";
            }

            if (dgProlongedData.Name != string.Empty)
            {
                // The columns depend on the header text, so different prolonged types produce
                // different column sets from the same factory.
                foreach (var column in ProlongedDataTableColumns(tableHeader))
                {
                    dgProlongedData.Columns.Add(column);
                }

                // These options are set after the columns are added, and only for a grid that will
                // be shown.
                dgProlongedData.AutoGenerateColumns = false;
                dgProlongedData.GridLinesVisibility = DataGridGridLinesVisibility.All;
                dgProlongedData.CanUserResizeColumns = true;
                dgProlongedData.CanUserSortColumns = true;
                dgProlongedData.CanUserReorderColumns = false;

                // Unlike the other three grids, this binding uses BindingMode.Default instead of
                // requesting TwoWay.
                dgProlongedData.Bind(DataGrid.ItemsSourceProperty, new Binding(
                    nameof(HydroDataBaseViewModel.ProlongedDataTable)) { Mode = BindingMode.Default });

                // Placed in column 1 of gridProlongedData, the same slot the removed grid
                // occupied.
                gridProlongedData.Children.Add(dgProlongedData);
                Grid.SetRow(dgProlongedData, 0);
                Grid.SetColumn(dgProlongedData, 1);

                // Set only on the path where the grid is actually added.
                IsProlongedDataGridFilled = true;

                if (!gridProlongedData.Children.Contains(vpProlongedDataButtons))
                {
                    gridProlongedData.Children.Add(vpProlongedDataButtons);
                    Grid.SetRow(gridProlongedData, 0);
                    Grid.SetColumn(gridProlongedData, 0);
                }

                ResizePostSelector();
                ResizeDataGrid();

                // One ActualWidth entry per column produced for this header.
                lstProlongedDataColumnMaxWidth = new List<double>();
                foreach (var col in dgProlongedData.Columns)
                {
                    lstProlongedDataColumnMaxWidth.Add(col.ActualWidth);
                }

                // The caption shows the same header used to build the columns, so the label and the
                // table always agree.
                tbSelectedProlongedDataTypeName.Text = tableHeader;
            }
            else
            {
                // Without a header the button panel is taken away too, so the tab shows neither
                // table nor buttons.
                if (gridProlongedData.Children.Contains(vpProlongedDataButtons))
                {
                    gridProlongedData.Children.Remove(vpProlongedDataButtons);
                }

                // The caption shows the localized data-not-defined message instead of a header.
                tbSelectedProlongedDataTypeName.Text = Resource.Text(Resource.Key.Message_DataNotDefined);
            }

            // Runs on both paths, so the active tab is rechecked whether or not a grid was built.
            CheckUpActiveTab();
        }
    }
}
