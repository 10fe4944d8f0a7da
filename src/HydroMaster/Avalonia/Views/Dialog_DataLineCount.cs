using Avalonia.Controls;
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
    internal class Dialog_DataLineCount : Dialog_DataGridClose
    {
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
            dgTable.Columns.Add(DataGridColumnConstructor.GetColumn(DataGridColumnConstructor.DataGridColumnType.CheckBox, Resource.Text(Resource.Key.DataGrid_Title_Selected), "Selected", DataGridLength.Auto, MIN_COLUMN_WIDTH, false));
            dgTable.Columns.Add(DataGridColumnConstructor.GetColumn(DataGridColumnConstructor.DataGridColumnType.Text, Resource.Text(Resource.Key.DataGrid_Title_PostCode), "Code", DataGridLength.Auto, MIN_COLUMN_WIDTH, true));
            dgTable.Columns.Add(DataGridColumnConstructor.GetColumn(DataGridColumnConstructor.DataGridColumnType.Text, Resource.Text(Resource.Key.DataGrid_Title_PostName), "PostName", DataGridLength.Auto, MIN_COLUMN_WIDTH, true));
            dgTable.Columns.Add(DataGridColumnConstructor.GetColumn(DataGridColumnConstructor.DataGridColumnType.Text, Resource.Text(Resource.Key.DataGrid_Title_ObservationPeriod), "ObservationPeriod", DataGridLength.Auto, MIN_COLUMN_WIDTH, true));
            dgTable.Columns.Add(DataGridColumnConstructor.GetColumn(DataGridColumnConstructor.DataGridColumnType.Text, Resource.Text(Resource.Key.DataGrid_Title_ObservedDataRecordCount), "ObservedDataRecordCount", DataGridLength.Auto, MIN_COLUMN_WIDTH, true));
            dgTable.Columns.Add(DataGridColumnConstructor.GetColumn(DataGridColumnConstructor.DataGridColumnType.Text, Resource.Text(Resource.Key.DataGrid_Title_DataLineCount), "DataLineCount", DataGridLength.Auto, MIN_COLUMN_WIDTH, true));
            dgTable.ItemsSource = DataTypeDataTable;
        }

        /// <summary>
        /// диалоговое окно: Количество данных
        /// </summary>
        /// <param name="HydroDataTypeIndex">Индекс типа данных</param>
        public Dialog_DataLineCount(int HydroDataTypeIndex)
            : base(Resource.Text(Resource.Key.Dialog_DataLineCount_Title) + ": " + HydroDataTypeName.GetByIndex(HydroDataTypeIndex))
        {
        }
    }
}
