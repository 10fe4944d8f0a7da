/*
 * Lays out a flat array of daily values for one year as an editable grid, with one row per day and
 * one column per month, and rebuilds such an array from the grid text on request. The constructor
 * converts each number to text in a QDayViewModel row, collects these rows in QDayDataTable, and
 * binds that collection to a DataGrid with a Day column and twelve month columns. Edits made in
 * the grid land in the same QDayViewModel objects, and GetQDay later parses them back into
 * doubles. A BeginningEdit handler flags the row being edited, and the OK and Cancel buttons each
 * record a CloseResult before closing the window.
 */
using Avalonia.Controls;
using Zenravo.Common;
using Zenravo.Common.DataTypes;
using Zenravo.Common.StringHandle;
using Zenravo.Common.UIControls;
using Zenravo.HydroMaster.Avalonia.ViewModels;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Zenravo.HydroMaster.Avalonia.Views
{
    public class Dialog_QDayDataGrid : WindowDLG
    {
        private const double MIN_COLUMN_WIDTH = 65;
        private const double MIN_MONTH_COLUMN_WIDTH = 70;
        /// <summary>
        /// Re-entrance flag for OnQDayBeginningEdit: while it is true, a nested call returns
        /// without doing anything.
        /// </summary>
        private bool DataGridBeginningEditProcessing;
        /// <summary>
        /// Rows shown in the grid, one QDayViewModel per day index. The collection is the grid's
        /// ItemsSource, so grid edits change these objects and GetQDay reads them back.
        /// </summary>
        private ObservableCollection<QDayViewModel> QDayDataTable { get; set;}


        /// <summary>
        /// Builds a fresh array of DateManipulator.Months * DateManipulator.Days doubles from the
        /// current table text. Each call parses the table again, so reading it after the dialog
        /// closes returns the user's edited values, whichever button closed it.
        /// </summary>
        public double[] GetQDay
        {
            get
            {
                double[] _qDay = new double[DateManipulator.Months * DateManipulator.Days];

                // Every slot starts as NaN, so days with no row, empty cells and cells whose
                // LogicDouble has Flag false all come out as NaN rather than zero.
                for (var i = 0; i < _qDay.Length; i++)
                {
                    _qDay[i] = double.NaN;
                }

                // With no table the result is the all-NaN array.
                if (QDayDataTable != null)
                {
                    // The row's position, not its Day property, picks the slot: the table row
                    // index is used as the day offset within each month block.
                    for (int row = 0; row < QDayDataTable.Count; row++)
                    {
                        QDayViewModel qdayviewmodel = QDayDataTable[row];

                        LogicDouble logDbl;

                        // Month blocks sit at fixed offsets that step by 31: QMonth_01 at 0,
                        // QMonth_02 at 31, and so on up to QMonth_12 at 341. For row 4 (day 5), a
                        // valid QMonth_03 cell goes to 62 + 4 = 66.
                        logDbl = Evaluations.GetLogicDouble(qdayviewmodel.QMonth_01);
                        if (logDbl.Flag)
                        {
                            // Only a value whose Flag is set is written; otherwise the slot keeps
                            // its NaN.
                            _qDay[row] = logDbl.Value;
                        }

                        logDbl = Evaluations.GetLogicDouble(qdayviewmodel.QMonth_02);
                        if (logDbl.Flag)
                        {
                            _qDay[31 + row] = logDbl.Value;
                        }

                        logDbl = Evaluations.GetLogicDouble(qdayviewmodel.QMonth_03);
                        if (logDbl.Flag)
                        {
                            _qDay[62 + row] = logDbl.Value;
                        }

                        logDbl = Evaluations.GetLogicDouble(qdayviewmodel.QMonth_04);
                        if (logDbl.Flag)
                        {
                            _qDay[93 + row] = logDbl.Value;
                        }

                        logDbl = Evaluations.GetLogicDouble(qdayviewmodel.QMonth_05);
                        if (logDbl.Flag)
                        {
                            _qDay[124 + row] = logDbl.Value;
                        }

                        logDbl = Evaluations.GetLogicDouble(qdayviewmodel.QMonth_06);
                        if (logDbl.Flag)
                        {
                            _qDay[155 + row] = logDbl.Value;
                        }

                        logDbl = Evaluations.GetLogicDouble(qdayviewmodel.QMonth_07);
                        if (logDbl.Flag)
                        {
                            _qDay[186 + row] = logDbl.Value;
                        }

                        logDbl = Evaluations.GetLogicDouble(qdayviewmodel.QMonth_08);
                        if (logDbl.Flag)
                        {
                            _qDay[217 + row] = logDbl.Value;
                        }

                        logDbl = Evaluations.GetLogicDouble(qdayviewmodel.QMonth_09);
                        if (logDbl.Flag)
                        {
                            _qDay[248 + row] = logDbl.Value;
                        }

                        logDbl = Evaluations.GetLogicDouble(qdayviewmodel.QMonth_10);
                        if (logDbl.Flag)
                        {
                            _qDay[279 + row] = logDbl.Value;
                        }

                        logDbl = Evaluations.GetLogicDouble(qdayviewmodel.QMonth_11);
                        if (logDbl.Flag)
                        {
                            _qDay[310 + row] = logDbl.Value;
                        }

                        logDbl = Evaluations.GetLogicDouble(qdayviewmodel.QMonth_12);
                        if (logDbl.Flag)
                        {
                            _qDay[341 + row] = logDbl.Value;
                        }
                    }
                }
                return _qDay;
            }
        }
        /// <summary>
        /// CurrentYear only feeds the title. QDay is read month by month, with day i of month j at
        /// index (j * DateManipulator.Days) + i.
        /// </summary>
        public Dialog_QDayDataGrid(int CurrentYear, double[] QDay)
        {
            // The title is the resource text followed by the year converted to a string.
            Title = Resource.Text(Resource.Key.Dialog_QDayDataGrid_Title) + Strings.GetStringFromInteger(CurrentYear, true);


            QDayDataTable = new ObservableCollection<QDayViewModel>();

            QDayViewModel qdayViewModel;

            // One row is made per day index whether or not QDay holds values for it. A null QDay
            // still yields the full set of rows, with Day filled in and the month cells left
            // unset.
            for (int i = 0; i < DateManipulator.Days; i++)
            {
                qdayViewModel = new QDayViewModel();

                qdayViewModel.Day = i + 1;

                for (int j = 0; j < DateManipulator.Months; j++)
                {
                    // Example: day 5 of month 3 gives i = 4 and j = 2, so ix = 2 *
                    // DateManipulator.Days + 4.
                    int ix = (j * DateManipulator.Days) + i;
                    // Indexes past the end of a short array leave that month cell unset instead of
                    // throwing. When QDay is null, every index does.
                    if (QDay != null && ix < QDay.Length)
                    {
                        // The switch maps month index j, from 0 to 11, to the matching QMonth
                        // property. Each value is stored as the text that
                        // Strings.GetStringFromDouble produces.
                        switch (j)
                        {
                            case 0:
                                qdayViewModel.QMonth_01 = Strings.GetStringFromDouble(QDay[ix]);
                                break;
                            case 1:
                                qdayViewModel.QMonth_02 = Strings.GetStringFromDouble(QDay[ix]);
                                break;
                            case 2:
                                qdayViewModel.QMonth_03 = Strings.GetStringFromDouble(QDay[ix]);
                                break;
                            case 3:
                                qdayViewModel.QMonth_04 = Strings.GetStringFromDouble(QDay[ix]);
                                break;
                            case 4:
                                qdayViewModel.QMonth_05 = Strings.GetStringFromDouble(QDay[ix]);
                                break;
                            case 5:
                                qdayViewModel.QMonth_06 = Strings.GetStringFromDouble(QDay[ix]);
                                break;
                            case 6:
                                qdayViewModel.QMonth_07 = Strings.GetStringFromDouble(QDay[ix]);
                                break;
                            case 7:
                                qdayViewModel.QMonth_08 = Strings.GetStringFromDouble(QDay[ix]);
                                break;
                            case 8:
                                qdayViewModel.QMonth_09 = Strings.GetStringFromDouble(QDay[ix]);
                                break;
                            case 9:
                                qdayViewModel.QMonth_10 = Strings.GetStringFromDouble(QDay[ix]);
                                break;
                            case 10:
                                qdayViewModel.QMonth_11 = Strings.GetStringFromDouble(QDay[ix]);
                                break;
                            case 11:
                                qdayViewModel.QMonth_12 = Strings.GetStringFromDouble(QDay[ix]);
                                break;
                        }
                    }
                }

                QDayDataTable.Add(qdayViewModel);
            }

            List<DataGridColumn> dataGridColumns = new List<DataGridColumn>();

            // The name strings given to the columns match the QDayViewModel property names filled
            // above. The Day column differs from the month columns only in its last argument, true
            // rather than false. Every column uses SizeToCells with MIN_MONTH_COLUMN_WIDTH.
            dataGridColumns.Add(DataGridColumnConstructor.GetColumn
            (
                DataGridColumnConstructor.DataGridColumnType.Text,
                Resource.Text(Resource.Key.DataGrid_Title_Day),
                "Day",
                global::Avalonia.Controls.DataGridLength.SizeToCells,
                MIN_MONTH_COLUMN_WIDTH,
                true
            ));

            dataGridColumns.Add(DataGridColumnConstructor.GetColumn
            (
                DataGridColumnConstructor.DataGridColumnType.Text,
                Resource.Text(Resource.Key.DataGrid_Title_QMonth_01),
                "QMonth_01",
                global::Avalonia.Controls.DataGridLength.SizeToCells,
                MIN_MONTH_COLUMN_WIDTH,
                false
            ));

            dataGridColumns.Add(DataGridColumnConstructor.GetColumn
            (
                DataGridColumnConstructor.DataGridColumnType.Text,
                Resource.Text(Resource.Key.DataGrid_Title_QMonth_02),
                "QMonth_02",
                global::Avalonia.Controls.DataGridLength.SizeToCells,
                MIN_MONTH_COLUMN_WIDTH,
                false
            ));

            dataGridColumns.Add(DataGridColumnConstructor.GetColumn
            (
                DataGridColumnConstructor.DataGridColumnType.Text,
                Resource.Text(Resource.Key.DataGrid_Title_QMonth_03),
                "QMonth_03",
                global::Avalonia.Controls.DataGridLength.SizeToCells,
                MIN_MONTH_COLUMN_WIDTH,
                false
            ));

            dataGridColumns.Add(DataGridColumnConstructor.GetColumn
            (
                DataGridColumnConstructor.DataGridColumnType.Text,
                Resource.Text(Resource.Key.DataGrid_Title_QMonth_04),
                "QMonth_04",
                global::Avalonia.Controls.DataGridLength.SizeToCells,
                MIN_MONTH_COLUMN_WIDTH,
                false
            ));

            dataGridColumns.Add(DataGridColumnConstructor.GetColumn
            (
                DataGridColumnConstructor.DataGridColumnType.Text,
                Resource.Text(Resource.Key.DataGrid_Title_QMonth_05),
                "QMonth_05",
                global::Avalonia.Controls.DataGridLength.SizeToCells,
                MIN_MONTH_COLUMN_WIDTH,
                false
            ));

            dataGridColumns.Add(DataGridColumnConstructor.GetColumn
            (
                DataGridColumnConstructor.DataGridColumnType.Text,
                Resource.Text(Resource.Key.DataGrid_Title_QMonth_06),
                "QMonth_06",
                global::Avalonia.Controls.DataGridLength.SizeToCells,
                MIN_MONTH_COLUMN_WIDTH,
                false
            ));

            dataGridColumns.Add(DataGridColumnConstructor.GetColumn
            (
                DataGridColumnConstructor.DataGridColumnType.Text,
                Resource.Text(Resource.Key.DataGrid_Title_QMonth_07),
                "QMonth_07",
                global::Avalonia.Controls.DataGridLength.SizeToCells,
                MIN_MONTH_COLUMN_WIDTH,
                false
            ));

            dataGridColumns.Add(DataGridColumnConstructor.GetColumn
            (
                DataGridColumnConstructor.DataGridColumnType.Text,
                Resource.Text(Resource.Key.DataGrid_Title_QMonth_08),
                "QMonth_08",
                global::Avalonia.Controls.DataGridLength.SizeToCells,
                MIN_MONTH_COLUMN_WIDTH,
                false
            ));

            dataGridColumns.Add(DataGridColumnConstructor.GetColumn
            (
                DataGridColumnConstructor.DataGridColumnType.Text,
                Resource.Text(Resource.Key.DataGrid_Title_QMonth_09),
                "QMonth_09",
                global::Avalonia.Controls.DataGridLength.SizeToCells,
                MIN_MONTH_COLUMN_WIDTH,
                false
            ));

            dataGridColumns.Add(DataGridColumnConstructor.GetColumn
            (
                DataGridColumnConstructor.DataGridColumnType.Text,
                Resource.Text(Resource.Key.DataGrid_Title_QMonth_10),
                "QMonth_10",
                global::Avalonia.Controls.DataGridLength.SizeToCells,
                MIN_MONTH_COLUMN_WIDTH,
                false
            ));

            dataGridColumns.Add(DataGridColumnConstructor.GetColumn
            (
                DataGridColumnConstructor.DataGridColumnType.Text,
                Resource.Text(Resource.Key.DataGrid_Title_QMonth_11),
                "QMonth_11",
                global::Avalonia.Controls.DataGridLength.SizeToCells,
                MIN_MONTH_COLUMN_WIDTH,
                false
            ));

            dataGridColumns.Add(DataGridColumnConstructor.GetColumn
            (
                DataGridColumnConstructor.DataGridColumnType.Text,
                Resource.Text(Resource.Key.DataGrid_Title_QMonth_12),
                "QMonth_12",
                global::Avalonia.Controls.DataGridLength.SizeToCells,
                MIN_MONTH_COLUMN_WIDTH,
                false
            ));



            // AutoGenerateColumns is false, so only the thirteen columns added below appear.
            DataGrid qdaydatagrid = new DataGrid
            {
                Name = "QDay",
                VerticalAlignment = global::Avalonia.Layout.VerticalAlignment.Top,
                AutoGenerateColumns = false,
                GridLinesVisibility = DataGridGridLinesVisibility.All,
                CanUserReorderColumns = false,
                CanUserResizeColumns = true,
                CanUserSortColumns = true
            };

            foreach (DataGridColumn column in dataGridColumns)
            { qdaydatagrid.Columns.Add(column); }

            // The handler is attached before ItemsSource is set, so it is already in place for the
            // first edit.
            qdaydatagrid.BeginningEdit += OnQDayBeginningEdit;

            qdaydatagrid.ItemsSource = QDayDataTable;


            SomeButton btnOK = new SomeButton(DialogCloseResult.OK);
            SomeButton btnCancel = new SomeButton(DialogCloseResult.Cancel);
            btnOK.Click += btnOKOnClick;
            btnCancel.Click += btnCancelOnClick;

            // The button row has two slots, OK at slot 0 and Cancel at slot 1. The main layout
            // puts the grid in row 0 and the buttons in row 1.
            HorizontalPanel horpanButtons = new HorizontalPanel(2);
            horpanButtons.Fill(btnOK, 0);
            horpanButtons.Fill(btnCancel, 1);

            VerticalPanel vertpanMainLayout = new VerticalPanel(2);
            vertpanMainLayout.Fill(qdaydatagrid, 0);
            vertpanMainLayout.Fill(horpanButtons, 1);
            // The grid takes the height left above the buttons, at most 90 percent of the primary
            // screen. / Таблица занимает высоту над кнопками, не более 90 процентов основного экрана.
            vertpanMainLayout.RowDefinitions[0].Height = new GridLength(1, GridUnitType.Star);
            // WorkingArea is given in device pixels, and dividing by Scaling turns it into layout
            // units before taking 90 percent. For example, a height of 1080 at scaling 1.5 gives
            // 720, so MaxHeight is 648. Without a primary screen no cap is set.
            if (Screens.Primary != null)
            {
                MaxHeight = Screens.Primary.WorkingArea.Height / Screens.Primary.Scaling * 0.9;
            }

            Content = vertpanMainLayout;
        }

        /// <summary>
        /// Marks the row about to be edited so its QDayViewModel knows the user is typing. The edit
        /// itself is never cancelled here.
        /// </summary>
        private void OnQDayBeginningEdit(object sender, DataGridBeginningEditEventArgs args)
        {
            if (!this.DataGridBeginningEditProcessing)
            {
                // The flag is set before the work and cleared after it, so the guard is released
                // once the row is flagged.
                this.DataGridBeginningEditProcessing = true;

                // The edited QDayViewModel row is flagged, so it keeps the user's raw text.
                // Редактируемая строка QDayViewModel помечается и хранит введённый текст.
                if (args.Row.DataContext is QDayViewModel)
                {
                    // Rows whose DataContext is not a QDayViewModel are left alone.
                    QDayViewModel qDayRow = args.Row.DataContext as QDayViewModel;

                    if (qDayRow != null)
                    {
                        qDayRow.InEditByUser = true;
                    }
                }

                this.DataGridBeginningEditProcessing = false;
            }
        }
        /// <summary>
        /// Records OK as the result and closes; the edits stay in QDayDataTable for GetQDay.
        /// </summary>
        private void btnOKOnClick(object sender, global::Avalonia.Interactivity.RoutedEventArgs args)
        {
            this.CloseResult = DialogCloseResult.OK;
            this.Close();
        }
        /// <summary>
        /// Cancel does not undo the edits in QDayDataTable, so GetQDay still returns them. Callers
        /// must check CloseResult to ignore a cancelled session.
        /// </summary>
        private void btnCancelOnClick(object sender, global::Avalonia.Interactivity.RoutedEventArgs args)
        {
            this.CloseResult = DialogCloseResult.Cancel;
            this.Close();
        }

    }
}
