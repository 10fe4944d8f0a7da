using Avalonia.Controls;
using Zenravo.Common.StringHandle;
using Zenravo.Common.UIControls;
using Zenravo.HydroMaster.Avalonia.ViewModels;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Zenravo.HydroMaster.Avalonia.Views
{
    /// <summary>
    /// Dialog showing the correlation matrix of the included posts for one data type: row i,
    /// column j holds "R / common period" of posts i and j; only the Selected ticks can be changed,
    /// and the caller copies them back after closing.
    /// Диалоговое окно: Матрица корреляции постов для одного типа данных; изменяется только
    /// выделенность постов, которую вызывающий код переносит в модель после закрытия.
    /// </summary>
    internal class Dialog_CorrelationMatrix : Dialog_DataGridClose
    {
        /// <summary>
        /// Rows in the order of Add calls; row j also gives matrix column j.
        /// Строки в порядке вызовов Add; строка j задаёт и столбец матрицы j.
        /// </summary>
        public ObservableCollection<CorrelationMatrixViewModel> MatrixDataTable { get; } = new ObservableCollection<CorrelationMatrixViewModel>();

        /// <summary>
        /// Adds one post's row; R[j] and CommonPeriodCount[j] refer to the j-th added post.
        /// Добавление строки поста; R[j] и CommonPeriodCount[j] относятся к j-му добавленному посту.
        /// </summary>
        public void Add(string Code, string PostName, Guid Id, bool Selected, double DrainageArea, List<double> R, List<int> CommonPeriodCount)
        {
            CorrelationMatrixViewModel row = new CorrelationMatrixViewModel();
            row.Id = Id;
            row.Code = Code;
            row.Selected = Selected;
            row.PostName = PostName;
            // The view model takes text; NaN gives "", which it keeps as NaN.
            // Модель принимает текст; NaN даёт "", что сохраняется как NaN.
            row.DrainageArea = Strings.GetStringFromDouble(DrainageArea);
            row.CorrelationCoefficient = R;
            row.CommonObservationPeriod = CommonPeriodCount;
            row.SetCellContent();
            MatrixDataTable.Add(row);
        }

        /// <summary>
        /// Формирование DataGrid; called once, after all Add calls, so that there is one matrix
        /// column per row.
        /// </summary>
        public void ConstructMatrixDataGrid()
        {
            // Выделенность - the only editable column / единственная редактируемая колонка
            dgTable.Columns.Add(DataGridColumnConstructor.GetColumn(DataGridColumnConstructor.DataGridColumnType.CheckBox, Resource.Text(Resource.Key.DataGrid_Title_Selected), "Selected", DataGridLength.Auto, MIN_COLUMN_WIDTH, false));
            dgTable.Columns.Add(DataGridColumnConstructor.GetColumn(DataGridColumnConstructor.DataGridColumnType.Text, Resource.Text(Resource.Key.DataGrid_Title_PostCode), "Code", DataGridLength.Auto, MIN_COLUMN_WIDTH, true));
            dgTable.Columns.Add(DataGridColumnConstructor.GetColumn(DataGridColumnConstructor.DataGridColumnType.Text, Resource.Text(Resource.Key.DataGrid_Title_PostName), "PostName", DataGridLength.Auto, MIN_COLUMN_WIDTH, true));
            dgTable.Columns.Add(DataGridColumnConstructor.GetColumn(DataGridColumnConstructor.DataGridColumnType.Text, Resource.Text(Resource.Key.DataGrid_Title_DrainageArea), "DrainageArea", DataGridLength.Auto, MIN_COLUMN_WIDTH, true));
            // One column per post, headed by its code. / По колонке на пост, заголовок - код поста.
            for (int j = 0; j < MatrixDataTable.Count; j++)
            {
                dgTable.Columns.Add(DataGridColumnConstructor.GetColumn(DataGridColumnConstructor.DataGridColumnType.Template, MatrixDataTable[j].Code,
                    "CellContent[" + j + "]", "ForegroundColor[" + j + "]", "BackgroundColor[" + j + "]", "ToolTip[" + j + "]", string.Empty,
                    DataGridLength.Auto, MIN_COLUMN_WIDTH, true));
            }
            dgTable.ItemsSource = MatrixDataTable;
        }

        /// <summary>
        /// диалоговое окно: Матрица корреляции
        /// </summary>
        /// <param name="HydroDataTypeIndex">Индекс типа данных</param>
        public Dialog_CorrelationMatrix(int HydroDataTypeIndex)
            : base(Resource.Text(Resource.Key.Dialog_CorrelationMatrix_Title) + ": " + HydroDataTypeName.GetByIndex(HydroDataTypeIndex))
        {
        }
    }
}
