using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Zenravo.Common.UIControls;
using Zenravo.HydroMaster.Avalonia.ViewModels;
using System;
using System.Collections.ObjectModel;

namespace Zenravo.HydroMaster.Avalonia.Views
{
    /// <summary>
    /// Dialog listing, for each post, the observation period and the number of values of one data
    /// type; only the Selected ticks can be changed, and the caller copies them back after closing.
    /// Диалоговое окно: Количество данных по постам для одного типа данных; изменяется только
    /// выделенность постов, которую вызывающий код переносит в модель после закрытия.
    /// </summary>
    internal class Dialog_DataLineCount : WindowDLG
    {
        private const double MIN_COLUMN_WIDTH = 65.0;
        private DataGrid dgDataType = new DataGrid();

        /// <summary>
        /// Rows in the order of Add calls. / Строки в порядке вызовов Add.
        /// </summary>
        public ObservableCollection<FindDataTypeViewModel> DataTypeDataTable { get; } = new ObservableCollection<FindDataTypeViewModel>();

        /// <summary>
        /// Adds one post's row. / Добавление строки поста.
        /// </summary>
        public void Add(string Code, string PostName, Guid Id, bool Selected, int StartYear, int EndYear, int ActualDataCount)
        {
            FindDataTypeViewModel row = new FindDataTypeViewModel();
            row.Id = Id;
            row.Selected = Selected;
            row.Code = Code;
            row.PostName = PostName;
            // StartYear before EndYear: the EndYear setter derives the period and the record count.
            // A post without values of the type (years 3000 - 0) keeps an empty period and 0.
            // StartYear до EndYear: сеттер EndYear вычисляет период и число лет. Пост без значений
            // этого типа (годы 3000 - 0) оставляет пустой период и 0.
            if (ActualDataCount > 0)
            {
                row.StartYear = StartYear;
                row.EndYear = EndYear;
            }
            row.DataLineCount = ActualDataCount;
            DataTypeDataTable.Add(row);
        }

        /// <summary>
        /// Формирование DataGrid; called once, after all Add calls.
        /// </summary>
        public void ConstructDataTypeDataGrid()
        {
            // Выделенность - the only editable column / единственная редактируемая колонка
            dgDataType.Columns.Add(DataGridColumnConstructor.GetColumn(DataGridColumnConstructor.DataGridColumnType.CheckBox, Resource.Text(Resource.Key.DataGrid_Title_Selected), "Selected", DataGridLength.Auto, MIN_COLUMN_WIDTH, false));
            dgDataType.Columns.Add(DataGridColumnConstructor.GetColumn(DataGridColumnConstructor.DataGridColumnType.Text, Resource.Text(Resource.Key.DataGrid_Title_PostCode), "Code", DataGridLength.Auto, MIN_COLUMN_WIDTH, true));
            dgDataType.Columns.Add(DataGridColumnConstructor.GetColumn(DataGridColumnConstructor.DataGridColumnType.Text, Resource.Text(Resource.Key.DataGrid_Title_PostName), "PostName", DataGridLength.Auto, MIN_COLUMN_WIDTH, true));
            dgDataType.Columns.Add(DataGridColumnConstructor.GetColumn(DataGridColumnConstructor.DataGridColumnType.Text, Resource.Text(Resource.Key.DataGrid_Title_ObservationPeriod), "ObservationPeriod", DataGridLength.Auto, MIN_COLUMN_WIDTH, true));
            dgDataType.Columns.Add(DataGridColumnConstructor.GetColumn(DataGridColumnConstructor.DataGridColumnType.Text, Resource.Text(Resource.Key.DataGrid_Title_ObservedDataRecordCount), "ObservedDataRecordCount", DataGridLength.Auto, MIN_COLUMN_WIDTH, true));
            dgDataType.Columns.Add(DataGridColumnConstructor.GetColumn(DataGridColumnConstructor.DataGridColumnType.Text, Resource.Text(Resource.Key.DataGrid_Title_DataLineCount), "DataLineCount", DataGridLength.Auto, MIN_COLUMN_WIDTH, true));
            dgDataType.ItemsSource = DataTypeDataTable;
        }

        /// <summary>
        /// диалоговое окно: Количество данных
        /// </summary>
        /// <param name="HydroDataTypeIndex">Индекс типа данных</param>
        public Dialog_DataLineCount(int HydroDataTypeIndex)
        {
            Title = Resource.Text(Resource.Key.Dialog_DataLineCount_Title) + ": " + HydroDataTypeName.GetByIndex(HydroDataTypeIndex);

            dgDataType.Margin = new global::Avalonia.Thickness(5);
            dgDataType.HorizontalAlignment = HorizontalAlignment.Center;
            dgDataType.VerticalAlignment = VerticalAlignment.Top;
            dgDataType.AutoGenerateColumns = false;
            dgDataType.GridLinesVisibility = DataGridGridLinesVisibility.All;
            dgDataType.HorizontalScrollBarVisibility = global::Avalonia.Controls.Primitives.ScrollBarVisibility.Auto;
            dgDataType.VerticalScrollBarVisibility = global::Avalonia.Controls.Primitives.ScrollBarVisibility.Auto;
            dgDataType.CanUserReorderColumns = false;
            dgDataType.CanUserResizeColumns = true;
            dgDataType.CanUserSortColumns = true;

            SomeButton btnClose = new SomeButton(DialogCloseResult.Close, string.Empty);
            btnClose.Click += btnCloseOnClick;

            // Table on top, Close button below. / Таблица сверху, кнопка закрытия снизу.
            ConfiguredGrid octContent = new ConfiguredGrid(1, 2);
            octContent.SetRowHeight(0, new GridLength(1, GridUnitType.Star));
            octContent.SetRowHeight(1, GridLength.Auto);
            octContent.Fill(dgDataType, 0, 0);
            octContent.Fill(btnClose, 0, 1);

            // At most 90 percent of the primary screen. / Не более 90 процентов основного экрана.
            if (Screens.Primary != null)
            {
                MaxHeight = Screens.Primary.WorkingArea.Height / Screens.Primary.Scaling * 0.9;
                MaxWidth = Screens.Primary.WorkingArea.Width / Screens.Primary.Scaling * 0.9;
            }
            Content = octContent;
        }

        private void btnCloseOnClick(object? sender, RoutedEventArgs args)
        {
            CloseResult = DialogCloseResult.Close;
            Close();
        }
    }
}
