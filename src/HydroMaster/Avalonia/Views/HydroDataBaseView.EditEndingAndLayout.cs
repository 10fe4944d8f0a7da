/*
 * Handles the end of cell edits in the observed-data and rivers grids, keeps the two post
 * selectors in step, and sizes the grids and selectors to the tab control. The edit handlers read
 * the typed text from the cell's TextBox and check it. On bad input they show a modal error over
 * the desktop main window and ask the row view model to restore its previous value. A processing
 * flag shared by both handlers stays set while a dialog is open, so other edit endings are
 * skipped. Tab and size events work out the visible grid first, then resize the post selectors and
 * grid columns. Collapse and Expand remember each column's widest width and put it back later.
 */
using Avalonia.Controls;
using Avalonia.Interactivity;
using System;
using System.Linq;
using System.Numerics;
using System.Reactive;
using System.Runtime.CompilerServices;
using Zenravo.HydroMaster.Avalonia.ViewModels;
using Zenravo.Common.DataTypes;
using DynamicData;
using static System.Net.Mime.MediaTypeNames;
using Avalonia.Media;
using Avalonia.Platform;
using Avalonia.Threading;
using Zenravo.Common;
using static Zenravo.HydroMaster.Avalonia.ViewModels.HydroDataBaseViewModel;
using Avalonia;
using Avalonia.Controls.ApplicationLifetimes;
using Zenravo.Common.UIControls;
using Avalonia.Data;
using Avalonia.Media.Imaging;
using Avalonia.Rendering.Utilities;
using Avalonia.Controls.Primitives;


namespace Zenravo.HydroMaster.Avalonia.Views
{
    public partial class HydroDataBaseView : UserControl
    {
        /// <summary>
        /// Завершение редактирования в таблице наблюденных данных
        /// </summary>
        /// <param name="sender">Объект, вызвавший событие</param>
        /// <param name="args">Аргумент события</param>
        private async void OnObservedDataCellEditEnding(object? sender, DataGridCellEditEndingEventArgs args)
        {
            // The flag is shared with OnRiversCellEditEnding and stays set across the awaited
            // dialogs. While a message is open, any edit-ending event from either grid returns
            // here at once without validation.
            if (DataGridCellEditEndingProcessing == false)
            {
                DataGridCellEditEndingProcessing = true;

                // Строка
                if (args.Row.DataContext is ObservedDataViewModel)
                {
                    ObservedDataViewModel itemRow = args.Row.DataContext as ObservedDataViewModel;
                    if (itemRow != null)
                    {
                        // Commit and cancel both clear InEditByUser before the edit action is
                        // checked.
                        itemRow.InEditByUser = false;

                        // Only a commit is validated. A cancelled edit leaves the handler after
                        // clearing InEditByUser.
                        if (args.EditAction == DataGridEditAction.Commit)
                        {
                            // The changed flag is raised for every committed cell, including cells
                            // whose value is restored further down.
                            IsObservedDataTableChanged = true;
                            // Columns are told apart by the path of their clipboard binding, which
                            // is cast to Binding. The path is compared with row property names
                            // such as "Year" and the fifteen date names below.
                            string sColumnName = ((Binding)args.Column.ClipboardContentBinding).Path;
                            if (sColumnName == "Year")
                            {
                                string sData = string.Empty;
                                // The typed text comes from the cell's editing TextBox. If the
                                // content is not a TextBox, or its Text is null, sData stays empty
                                // and is parsed as it is.
                                Control? controlColumn = args.Column.GetCellContent(args.Row);
                                if (controlColumn != null && controlColumn as TextBox != null)
                                {
                                    TextBox tb = (TextBox)controlColumn;
                                    if (tb.Text != null)
                                    {
                                        sData = tb.Text;
                                    }
                                }

                                // A Flag of false from the parse is treated as a year that cannot
                                // be converted and is refused. Otherwise Value holds the year used
                                // by the duplicate check.
                                LogicInteger liCheck = Evaluations.GetLogicInteger(sData);
                                if (liCheck.Flag == false)
                                {
                                    // Cancel is set before the await: once the handler awaits, the
                                    // grid has already committed the edit. / Отмена ставится до await.
                                    args.Cancel = true;
                                    // Неверное значение года
                                    IClassicDesktopStyleApplicationLifetime? desktop =
                                        global::Avalonia.Application.Current?.ApplicationLifetime
                                            as IClassicDesktopStyleApplicationLifetime;
                                    // The message is shown only under a classic desktop lifetime
                                    // that has a main window. Without one, the edit is still
                                    // cancelled and the year restored, but no message appears.
                                    if (desktop != null)
                                    {
                                        if (desktop.MainWindow != null)
                                        {
                                            // Awaiting ShowDialog keeps the processing flag set
                                            // until the user closes the message. The restore below
                                            // runs only after that.
                                            await new MessageDLG(Resource.Text(Resource.Key.Message_UnableConvertValue),
                                                            Common.Resource.Text(Common.Resource.Key.Title_Error),
                                                            Common.Resource.Text(Common.Resource.Key.Button_OK))
                                                .ShowDialog(desktop.MainWindow);
                                        }
                                    }
                                    // The row gets its previous year back; the refused editor stays
                                    // open until the year is corrected or the edit is left (Esc).
                                    itemRow.RestorePreviousYear();
                                }
                                else if (liCheck.Value != itemRow.GetPreviousYear())
                                {
                                    // Проверим на существование в таблице - приведём к целому
                                    int iYear = 0;
                                    // The scan runs only when the parsed year differs from the
                                    // row's previous year, so committing the same year again never
                                    // clashes with the row itself. Every item in the grid's source
                                    // is visited in turn.
                                    foreach (Object o in dgObservedData.ItemsSource)
                                    {
                                        if (o is ObservedDataViewModel)
                                        {
                                            ObservedDataViewModel? tempRow = o as ObservedDataViewModel;
                                            // The edited row is skipped: its binding has already
                                            // written the typed year into it, so it would always
                                            // match itself. / Редактируемая строка пропускается:
                                            // введённый год в ней уже записан привязкой.
                                            if (tempRow != null && tempRow != itemRow)
                                            {
                                                iYear = tempRow.Year;
                                            }
                                        }
                                        // Example: the rows hold 1990 and 1991, and the user types
                                        // 1991 into the 1990 row. The scan reaches the 1991 row
                                        // and the years match. The edit is cancelled, the message
                                        // is shown and the row goes back to 1990.
                                        if (iYear == liCheck.Value)
                                        {
                                            // As with the invalid year, Cancel is set before the
                                            // await so the grid sees it while the event is still
                                            // being raised.
                                            args.Cancel = true;
                                            // Такой год уже есть
                                            IClassicDesktopStyleApplicationLifetime? desktop =
                                                    global::Avalonia.Application.Current?.ApplicationLifetime
                                                        as IClassicDesktopStyleApplicationLifetime;
                                            if (desktop != null)
                                            {
                                                if (desktop.MainWindow != null)
                                                {
                                                    await new MessageDLG(Resource.Text(Resource.Key.Message_YearAlreadyExists),
                                                                    Common.Resource.Text(Common.Resource.Key.Title_Error),
                                                                    Common.Resource.Text(Common.Resource.Key.Button_OK))
                                                        .ShowDialog(desktop.MainWindow);
                                                }
                                            }
                                            itemRow.RestorePreviousYear();
                                            // One clash is enough, and the row no longer holds the
                                            // typed year, so the scan stops here.
                                            break;
                                        }
                                    }
                                }
                            }
                            else if (sColumnName == "QSpringFloodMomentMax_Date"
                                || sColumnName == "QSpringFloodMaxAveragePerDay_Date"
                                || sColumnName == "SpringFloodStart_Date"
                                || sColumnName == "SpringFloodEnd_Date"
                                || sColumnName == "QRainFloodMomentMax_Date"
                                || sColumnName == "QRainFlood_Before_Date"
                                || sColumnName == "QRainFlood_End_Date"
                                || sColumnName == "QMomentSummerMin_Date"
                                || sColumnName == "QMomentWinterMin_Date"
                                || sColumnName == "QMomentYearMin_Date"
                                || sColumnName == "QMonthSummerMinAverage_Date"
                                || sColumnName == "QMonthWinterMinAverage_Date"
                                || sColumnName == "QMonthYearMinAverage_Date"
                                || sColumnName == "LevelYearMax_Date"
                                || sColumnName == "LevelSpringIceDriftMax_Date"
                                  )
                            {
                                // All fifteen date columns share one path. The handler reads the
                                // typed text, then clears, stores or restores the single field
                                // that the column name picks.
                                string sData = string.Empty;
                                Control? controlColumn = args.Column.GetCellContent(args.Row);
                                if (controlColumn != null && controlColumn as TextBox != null)
                                {
                                    TextBox tb = (TextBox)controlColumn;
                                    if (tb.Text != null)
                                    {
                                        sData = tb.Text;
                                    }
                                }

                                // An empty cell clears the date. The field gets
                                // DateManipulator.FakeDate, whose year the parse branch below also
                                // treats as a failed conversion.
                                if (sData == string.Empty)
                                {
                                    // Each column name maps to exactly one setter. A name added to
                                    // the condition above also needs a case here and in both
                                    // chains below; otherwise its edit leaves the row untouched.
                                    if (sColumnName == "QSpringFloodMomentMax_Date")
                                    {
                                        itemRow.SetQSpringFloodMomentMax_Date(DateManipulator.FakeDate);
                                    }
                                    else if (sColumnName == "QSpringFloodMaxAveragePerDay_Date")
                                    {
                                        itemRow.SetQSpringFloodMaxAveragePerDay_Date(DateManipulator.FakeDate);
                                    }
                                    else if (sColumnName == "SpringFloodStart_Date")
                                    {
                                        itemRow.SetSpringFloodStart_Date(DateManipulator.FakeDate);
                                    }
                                    else if (sColumnName == "SpringFloodEnd_Date")
                                    {
                                        itemRow.SetSpringFloodEnd_Date(DateManipulator.FakeDate);
                                    }
                                    else if (sColumnName == "QRainFloodMomentMax_Date")
                                    {
                                        itemRow.SetQRainFloodMomentMax_Date(DateManipulator.FakeDate);
                                    }
                                    else if (sColumnName == "QRainFlood_Before_Date")
                                    {
                                        itemRow.SetQRainFlood_Before_Date(DateManipulator.FakeDate);
                                    }
                                    else if (sColumnName == "QRainFlood_End_Date")
                                    {
                                        itemRow.SetQRainFlood_End_Date(DateManipulator.FakeDate);
                                    }
                                    else if (sColumnName == "QMomentSummerMin_Date")
                                    {
                                        itemRow.SetQMomentSummerMin_Date(DateManipulator.FakeDate);
                                    }
                                    else if (sColumnName == "QMomentWinterMin_Date")
                                    {
                                        itemRow.SetQMomentWinterMin_Date(DateManipulator.FakeDate);
                                    }
                                    else if (sColumnName == "QMomentYearMin_Date")
                                    {
                                        itemRow.SetQMomentYearMin_Date(DateManipulator.FakeDate);
                                    }
                                    else if (sColumnName == "QMonthSummerMinAverage_Date")
                                    {
                                        itemRow.SetQMonthSummerMinAverage_Date(DateManipulator.FakeDate);
                                    }
                                    else if (sColumnName == "QMonthWinterMinAverage_Date")
                                    {
                                        itemRow.SetQMonthWinterMinAverage_Date(DateManipulator.FakeDate);
                                    }
                                    else if (sColumnName == "QMonthYearMinAverage_Date")
                                    {
                                        itemRow.SetQMonthYearMinAverage_Date(DateManipulator.FakeDate);
                                    }
                                    else if (sColumnName == "LevelYearMax_Date")
                                    {
                                        itemRow.SetLevelYearMax_Date(DateManipulator.FakeDate);
                                    }
                                    else if (sColumnName == "LevelSpringIceDriftMax_Date")
                                    {
                                        itemRow.SetLevelSpringIceDriftMax_Date(DateManipulator.FakeDate);
                                    }
                                }
                                else
                                {
                                    // dtConvert starts at FakeDate, so it reads as failed until
                                    // one of the two parse calls assigns a result.
                                    DateTime dtConvert = DateManipulator.FakeDate;
                                    if (sColumnName == "QMonthYearMinAverage_Date"
                                        || sColumnName == "QMonthSummerMinAverage_Date"
                                        || sColumnName == "QMonthWinterMinAverage_Date"
                                        )
                                    {
                                        // The three month-average columns pass the text together
                                        // with the row's Year and the constant 1. Every other date
                                        // column is parsed from the text alone.
                                        dtConvert = DateManipulator.GetDateFromMonth(sData, itemRow.Year, 1);
                                    }
                                    else
                                    {
                                        dtConvert = DateManipulator.GetDateFromYearAndMonthAndDay(sData);
                                    }
                                    // A conversion counts as failed when the result's year equals
                                    // FakeDate's year. Only the year is compared, so any result in
                                    // that year takes the restore branch.
                                    if (dtConvert.Year != DateManipulator.FakeDate.Year)
                                    {
                                        if (sColumnName == "QSpringFloodMomentMax_Date")
                                        {
                                            // On success the matching setter stores the parsed
                                            // date in the row.
                                            itemRow.SetQSpringFloodMomentMax_Date(dtConvert);
                                        }
                                        else if (sColumnName == "QSpringFloodMaxAveragePerDay_Date")
                                        {
                                            itemRow.SetQSpringFloodMaxAveragePerDay_Date(dtConvert);
                                        }
                                        else if (sColumnName == "SpringFloodStart_Date")
                                        {
                                            itemRow.SetSpringFloodStart_Date(dtConvert);
                                        }
                                        else if (sColumnName == "SpringFloodEnd_Date")
                                        {
                                            itemRow.SetSpringFloodEnd_Date(dtConvert);
                                        }
                                        else if (sColumnName == "QRainFloodMomentMax_Date")
                                        {
                                            itemRow.SetQRainFloodMomentMax_Date(dtConvert);
                                        }
                                        else if (sColumnName == "QRainFlood_Before_Date")
                                        {
                                            itemRow.SetQRainFlood_Before_Date(dtConvert);
                                        }
                                        else if (sColumnName == "QRainFlood_End_Date")
                                        {
                                            itemRow.SetQRainFlood_End_Date(dtConvert);
                                        }
                                        else if (sColumnName == "QMomentSummerMin_Date")
                                        {
                                            itemRow.SetQMomentSummerMin_Date(dtConvert);
                                        }
                                        else if (sColumnName == "QMomentWinterMin_Date")
                                        {
                                            itemRow.SetQMomentWinterMin_Date(dtConvert);
                                        }
                                        else if (sColumnName == "QMomentYearMin_Date")
                                        {
                                            itemRow.SetQMomentYearMin_Date(dtConvert);
                                        }
                                        else if (sColumnName == "QMonthSummerMinAverage_Date")
                                        {
                                            itemRow.SetQMonthSummerMinAverage_Date(dtConvert);
                                        }
                                        else if (sColumnName == "QMonthWinterMinAverage_Date")
                                        {
                                            itemRow.SetQMonthWinterMinAverage_Date(dtConvert);
                                        }
                                        else if (sColumnName == "QMonthYearMinAverage_Date")
                                        {
                                            itemRow.SetQMonthYearMinAverage_Date(dtConvert);
                                        }
                                        else if (sColumnName == "LevelYearMax_Date")
                                        {
                                            itemRow.SetLevelYearMax_Date(dtConvert);
                                        }
                                        else if (sColumnName == "LevelSpringIceDriftMax_Date")
                                        {
                                            itemRow.SetLevelSpringIceDriftMax_Date(dtConvert);
                                        }
                                    }
                                    else
                                    {
                                        if (sColumnName == "QSpringFloodMomentMax_Date")
                                        {
                                            // On failure the column's Restore method is called on
                                            // the row. Unlike the year and code columns, no
                                            // message is shown and args.Cancel stays false, so the
                                            // grid's commit itself goes through.
                                            itemRow.RestoreQSpringFloodMomentMax_Date();
                                        }
                                        else if (sColumnName == "QSpringFloodMaxAveragePerDay_Date")
                                        {
                                            itemRow.RestoreQSpringFloodMaxAveragePerDay_Date();
                                        }
                                        else if (sColumnName == "SpringFloodStart_Date")
                                        {
                                            itemRow.RestoreSpringFloodStart_Date();
                                        }
                                        else if (sColumnName == "SpringFloodEnd_Date")
                                        {
                                            itemRow.RestoreSpringFloodEnd_Date();
                                        }
                                        else if (sColumnName == "QRainFloodMomentMax_Date")
                                        {
                                            itemRow.RestoreQRainFloodMomentMax_Date();
                                        }
                                        else if (sColumnName == "QRainFlood_Before_Date")
                                        {
                                            itemRow.RestoreQRainFlood_Before_Date();
                                        }
                                        else if (sColumnName == "QRainFlood_End_Date")
                                        {
                                            itemRow.RestoreQRainFlood_End_Date();
                                        }
                                        else if (sColumnName == "QMomentSummerMin_Date")
                                        {
                                            itemRow.RestoreQMomentSummerMin_Date();
                                        }
                                        else if (sColumnName == "QMomentWinterMin_Date")
                                        {
                                            itemRow.RestoreQMomentWinterMin_Date();
                                        }
                                        else if (sColumnName == "QMomentYearMin_Date")
                                        {
                                            itemRow.RestoreQMomentYearMin_Date();
                                        }
                                        else if (sColumnName == "QMonthSummerMinAverage_Date")
                                        {
                                            itemRow.RestoreQMonthSummerMinAverage_Date();
                                        }
                                        else if (sColumnName == "QMonthWinterMinAverage_Date")
                                        {
                                            itemRow.RestoreQMonthWinterMinAverage_Date();
                                        }
                                        else if (sColumnName == "QMonthYearMinAverage_Date")
                                        {
                                            itemRow.RestoreQMonthYearMinAverage_Date();
                                        }
                                        else if (sColumnName == "LevelYearMax_Date")
                                        {
                                            itemRow.RestoreLevelYearMax_Date();
                                        }
                                        else if (sColumnName == "LevelSpringIceDriftMax_Date")
                                        {
                                            itemRow.RestoreLevelSpringIceDriftMax_Date();
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                // Reset only after any awaited dialog has closed. Edit endings raised in the
                // meantime are skipped, not queued.
                DataGridCellEditEndingProcessing = false;
            }
        }

        /// <summary>
        /// Завершение редактирования в таблице рек
        /// </summary>
        /// <param name="sender">Объект, вызвавший событие</param>
        /// <param name="args">Аргумент события</param>
        private async void OnRiversCellEditEnding(object? sender, DataGridCellEditEndingEventArgs args)
        {
            // The processing flag is shared with the observed-data handler. An open message from
            // either grid suppresses validation in both.
            if (DataGridCellEditEndingProcessing == false)
            {
                DataGridCellEditEndingProcessing = true;

                // Строка
                if (args.Row.DataContext is RiversViewModel)
                {
                    RiversViewModel itemRow = args.Row.DataContext as RiversViewModel;
                    if (itemRow != null)
                    {
                        // Cleared on both commit and cancel, as in the observed-data handler.
                        itemRow.InEditByUser = false;

                        if (args.EditAction == DataGridEditAction.Commit)
                        {
                            // Marks the river table as changed. The tab-switch handler reads this
                            // flag and refreshes the view model's river list.
                            IsRiverDataTableChanged = true;
                            // Columns are found by binding path as for observed data. Only Code is
                            // validated, and RiverName only triggers a width check.
                            string sColumnName = ((Binding)args.Column.ClipboardContentBinding).Path;
                            if (sColumnName == "Code")
                            {
                                string sData = string.Empty;
                                Control? controlColumn = args.Column.GetCellContent(args.Row);
                                if (controlColumn != null && controlColumn as TextBox != null)
                                {
                                    TextBox tb = (TextBox)controlColumn;
                                    if (tb.Text != null)
                                    {
                                        sData = tb.Text;
                                    }
                                }

                                string sErrorMessage = string.Empty;
                                // A code must be exactly nine characters before it is parsed. For
                                // example, "12345678" (eight characters) goes straight to the
                                // error message. "123456789" is parsed and, if its Flag is set,
                                // checked for duplicates.
                                if (sData.Length == 9)
                                {
                                    LogicInteger liRiverCode = Evaluations.GetLogicInteger(sData);
                                    if (liRiverCode.Flag == false)
                                    {
                                        // Nine characters that fail the parse set the error text.
                                        // That text is shown once, in the block after these
                                        // checks.
                                        sErrorMessage = Resource.Text(Resource.Key.Message_IncorrectRiverCode);
                                    }
                                    else if (sData != itemRow.GetPreviousCode()) // Проверим а нет ли такого кода для другой реки
                                    {
                                        // The duplicate scan runs only when the text differs from
                                        // the row's previous code. Codes are compared as strings,
                                        // not as parsed integers, so leading zeros count.
                                        string tempValue = string.Empty;
                                        // Every item in the grid's source is read. tempValue keeps
                                        // the code of the last river row seen.
                                        foreach (Object o in dgRivers.ItemsSource)
                                        {
                                            if (o is RiversViewModel)
                                            {
                                                var tempRow = o as RiversViewModel;
                                                if (tempRow != null)
                                                {
                                                    tempValue = tempRow.Code;
                                                }
                                            }
                                            // The grid's editor writes straight into the row, so the
                                            // edited row already holds the typed code and is skipped.
                                            // Редактор таблицы пишет прямо в строку: правимую строку пропускаем.
                                            if (sData == tempValue && o != itemRow)
                                            {
                                                // A duplicate sets Cancel and shows its own message
                                                // here. sErrorMessage stays empty, so the error
                                                // block below does not show a second message.
                                                args.Cancel = true;
                                                // Такой код уже есть
                                                MessageDLG mdlg = new MessageDLG(Resource.Text(Resource.Key.Message_CodeAlreadyExists),
                                                                Common.Resource.Text(Common.Resource.Key.Title_Error),
                                                                Common.Resource.Text(Common.Resource.Key.Button_OK));
                                                IClassicDesktopStyleApplicationLifetime? desktop =
                                                        global::Avalonia.Application.Current?.ApplicationLifetime
                                                            as IClassicDesktopStyleApplicationLifetime;
                                                if (desktop != null)
                                                {
                                                    if (desktop.MainWindow != null)
                                                    {
                                                        // Awaited before RestorePreviousCode, so the row
                                                        // keeps the typed code while the message is open.
                                                        await mdlg.ShowDialog(desktop.MainWindow);
                                                    }
                                                }
                                                itemRow.RestorePreviousCode();
                                                // The first duplicate found ends the scan.
                                                break;
                                            }
                                        }
                                    }
                                }
                                else // Неверный код
                                {
                                    sErrorMessage = Resource.Text(Resource.Key.Message_IncorrectRiverCode);
                                }
                                // Reached for a wrong length or a code that fails the parse. Both
                                // cases show the same incorrect-code message.
                                if (sErrorMessage != string.Empty)
                                {
                                    // Cancel is set before the await, as for the year.
                                    args.Cancel = true;
                                    // Выдаём сообщение о неверном коде
                                    IClassicDesktopStyleApplicationLifetime? desktop =
                                                    global::Avalonia.Application.Current?.ApplicationLifetime
                                                        as IClassicDesktopStyleApplicationLifetime;
                                    if (desktop != null)
                                    {
                                        if (desktop.MainWindow != null)
                                        {
                                            await new MessageDLG(sErrorMessage,
                                                            Zenravo.Common.Resource.Text(Zenravo.Common.Resource.Key.Title_Error),
                                                            Zenravo.Common.Resource.Text(Zenravo.Common.Resource.Key.Button_OK))
                                                .ShowDialog(desktop.MainWindow);
                                        }
                                    }
                                    // Puts the previous code back after the user has closed the
                                    // message.
                                    itemRow.RestorePreviousCode();
                                }
                            }
                            else if (sColumnName == "RiverName")
                            {
                                // An edited river name can change the widest name, so the river
                                // name column width is checked again.
                                CheckUpRiverNameColumnMaxWidth();
                            }
                        }
                    }
                }

                // Reset after any awaited dialog has closed, as in the observed-data handler.
                DataGridCellEditEndingProcessing = false;
            }
        }

        /// <summary>
        /// Изменился элемент сравнительного списка постов на вкладке наблюдаемых и суммарных данных
        /// </summary>
        /// <param name="sender">Объект, вызвавший событие</param>
        /// <param name="args">Аргумент события</param>
        public void OnPostSelectionIndexChanged(object? sender, SelectionChangedEventArgs args)
        {
            // Setting SelectedIndex on the other selector raises this handler again for that
            // selector. The flag makes that nested call return at once, so the two lists stay
            // paired without bouncing back and forth.
            if (bPostSelectionChanging == false)
            {
                bPostSelectionChanging = true;

                // The sender tells which selector changed. Any sender not named
                // ObservedDataPostSelector is treated as the prolonged-data selector.
                ComboBox? cbPosts = sender as ComboBox;
                if (cbPosts != null)
                {
                    // Выставим в другом списке
                    if (cbPosts.Name == "ObservedDataPostSelector")
                    {
                        // Example: picking the third post in the observed selector sets the
                        // prolonged selector to index 2 as well, so both tabs work with the same
                        // post.
                        cbProlongedDataPostSelector.SelectedIndex = cbPosts.SelectedIndex;
                    }
                    else
                    {
                        cbObservedDataPostSelector.SelectedIndex = cbPosts.SelectedIndex;
                    }

                    // Both type-accordance checks run before the two grids are rebuilt, so each
                    // Construct call runs after those checks for the new post.
                    frbObservedDataType.CheckSelectAccordance();
                    CheckSelectedProlongedDataTypeIndexAccordance();
                    ConstructObservedDataGrid();
                    ConstructProlongedDataGrid();
                }

                bPostSelectionChanging = false;
            }
        }

        /// <summary>
        /// Подогнать таблицу под размер вкладки
        /// </summary>
        public void ResizeDataGrid()
        {
            // Only the observed and prolonged tabs are handled. On other tabs, or while the tab
            // control does not exist yet, nothing changes.
            if (tbHydroDatabase != null)
            {
                if (tbHydroDatabase.SelectedIndex == (int)enumHydroDatabaseTabItems.ObservedData) // Наблюдённые уровни
                {
                    // Если все колонки влезают, то последнюю будем растягивать
                    gridObservedData.UpdateLayout();
                    // The UpdateLayout call just before runs a layout pass, so the ActualWidth and
                    // Bounds values read below reflect the current content.
                    double dblLen = 0;
                    foreach (DataGridColumn column in dgObservedData.Columns)
                    {
                        dblLen += column.ActualWidth;
                    }
                    dblLen += gridObservedData.ColumnDefinitions[0].ActualWidth; // Selector Header Ширина соответствует CellsHeaders
                    dblLen += gridObservedDataSelector.Bounds.Size.Width; // Селектор даты
                    // The total is the data grid's columns plus grid column 0 plus the selector's
                    // width. It is compared with the tab control's full width.
                    double dblWidth = tbHydroDatabase.Bounds.Size.Width;
                    // Example: columns summing to 700, column 0 at 40 and a selector of 150 give
                    // 890. In an 800-wide tab, 890 > 800, so grid column 1 changes from Auto to a
                    // star width and takes only the space left instead of growing to its content.
                    if (dblLen > dblWidth)
                    {
                        // Only an Auto column is switched, so repeated calls leave an existing
                        // star width alone. The weight 99 only matters relative to other star
                        // columns of this grid.
                        if (gridObservedData.GetColumnWidth(1) == GridLength.Auto) // Последняя колонка изначально Auto
                        {
                            gridObservedData.SetColumnWidth(1, new GridLength(99, GridUnitType.Star));
                        }
                    }
                    else
                    {
                        // When everything fits, a non-Auto column 1 goes back to Auto and sizes to
                        // its content again.
                        if (gridObservedData.GetColumnWidth(1) is GridLength observedColumnWidth && observedColumnWidth != GridLength.Auto) // Последняя колонка изначально Auto
                        {
                            gridObservedData.SetColumnWidth(1, GridLength.Auto);
                        }
                    }
                }
                else if (tbHydroDatabase.SelectedIndex == (int)enumHydroDatabaseTabItems.ProlongedData) // Суммарные данные
                {
                    // Если все колонки влезают, то последнюю будем растягивать
                    gridProlongedData.UpdateLayout();
                    // Same measure and switch as on the observed tab, applied to the
                    // prolonged-data grid and its selector.
                    double dblLen = 0;
                    foreach (DataGridColumn column in dgProlongedData.Columns)
                    {
                        dblLen += column.ActualWidth;
                    }
                    dblLen += gridProlongedData.ColumnDefinitions[0].ActualWidth; // Selector Header Ширина соответствует CellsHeaders
                    dblLen += gridProlongedDataSelector.Bounds.Size.Width;
                    double dblWidth = tbHydroDatabase.Bounds.Size.Width;
                    // Example: columns summing to 500, column 0 at 40 and a selector of 150 give
                    // 690. In an 800-wide tab this fits, so column 1 returns to Auto if an earlier
                    // call had switched it.
                    if (dblLen > dblWidth)
                    {
                        if (gridProlongedData.GetColumnWidth(1) == GridLength.Auto) // Последняя колонка изначально Auto
                        {
                            gridProlongedData.SetColumnWidth(1, new GridLength(99, GridUnitType.Star));
                        }
                    }
                    else
                    {
                        if (gridProlongedData.GetColumnWidth(1) is GridLength prolongedColumnWidth && prolongedColumnWidth != GridLength.Auto) // Последняя колонка изначально Auto
                        {
                            gridProlongedData.SetColumnWidth(1, GridLength.Auto);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Подогнать списки постов под размер экрана
        /// </summary>
        public void ResizePostSelector()
        {
            if (tbHydroDatabase != null)
            {
                // The tab control's width is the reference. A selector's MinWidth is adjusted only
                // while no post is selected in it.
                double tabFullWidth = tbHydroDatabase.Bounds.Size.Width;
                if (tbHydroDatabase.SelectedIndex == (int)enumHydroDatabaseTabItems.ObservedData) // Наблюдённые уровни
                {
                    // Проверим, может необходимо будет расширить список постов
                    if (cbObservedDataPostSelector.SelectedIndex < 0)
                    {
                        // A SelectedIndex below zero means nothing is chosen yet. A layout pass
                        // first makes the selector's Bounds current.
                        gridObservedData.UpdateLayout();
                        double postSelectorWidth = cbObservedDataPostSelector.Bounds.Size.Width;
                        // Ширина выпадающего списка зависит от размера селектора
                        if (postSelectorWidth * 4 < tabFullWidth)
                        {
                            // A selector narrower than a quarter of the tab gets a quarter as its
                            // MinWidth. Example: tab 1200 and selector 250 give 250*4 = 1000 <
                            // 1200, so MinWidth becomes 300.
                            cbObservedDataPostSelector.MinWidth = tabFullWidth / 4;
                            return;
                        }
                        else if (postSelectorWidth * 3 > tabFullWidth)
                        {
                            // A selector wider than a third also gets a quarter: tab 1200 and
                            // selector 450 give 1350 > 1200, so MinWidth is 300. Between a quarter
                            // and a third, say 350, MinWidth is left as it is. The returns end the
                            // method just as falling through would.
                            cbObservedDataPostSelector.MinWidth = tabFullWidth / 4;
                            return;
                        }
                    }
                }
                else if (tbHydroDatabase.SelectedIndex == (int)enumHydroDatabaseTabItems.ProlongedData) // Суммарные данные
                {
                    // Проверим, может необходимо будет расширить список постов
                    if (cbProlongedDataPostSelector.SelectedIndex < 0)
                    {
                        // The same quarter and third rule applies to the prolonged-data selector.
                        gridProlongedData.UpdateLayout();
                        double postSelectorWidth = cbProlongedDataPostSelector.Bounds.Size.Width;
                        // Ширина выпадающего списка зависит от размера селектора
                        if (postSelectorWidth * 4 < tabFullWidth)
                        {
                            cbProlongedDataPostSelector.MinWidth = tabFullWidth / 4;
                            return;
                        }
                        else if (postSelectorWidth * 3 > tabFullWidth)
                        {
                            cbProlongedDataPostSelector.MinWidth = tabFullWidth / 4;
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Определить активную вкладку
        /// </summary>
        private void CheckUpActiveTab()
        {
            // Starts from None with every visibility flag false. If the tab control is missing, or
            // another tab is selected, nothing is reported as visible.
            enumHydroDatabaseTabItems curItem = enumHydroDatabaseTabItems.None;

            IsRiverDataGridVisible = false;
            IsPostDataGridVisible = false;
            IsObservedDataGridVisible = false;
            IsProlongedDataGridVisible = false;
            IsAnyDataGridVisible = false;

            if (tbHydroDatabase != null)
            {
                // Tab indexes are compared with the enum's integer values, so the enum members
                // must follow the tab order of tbHydroDatabase.
                if (tbHydroDatabase.SelectedIndex == (int)enumHydroDatabaseTabItems.Rivers) // Рек
                {
                    curItem = enumHydroDatabaseTabItems.Rivers;
                    // A grid counts as visible only when its tab is selected and its Filled flag
                    // is set. At most one of the four flags can become true here.
                    IsRiverDataGridVisible = IsRiverDataGridFilled;
                }
                else if (tbHydroDatabase.SelectedIndex == (int)enumHydroDatabaseTabItems.Posts) // Постов
                {
                    curItem = enumHydroDatabaseTabItems.Posts;
                    IsPostDataGridVisible = IsPostDataGridFilled;
                }
                else if (tbHydroDatabase.SelectedIndex == (int)enumHydroDatabaseTabItems.ObservedData) // Наблюдённые данные
                {
                    curItem = enumHydroDatabaseTabItems.ObservedData;
                    IsObservedDataGridVisible = IsObservedDataGridFilled;
                }
                else if (tbHydroDatabase.SelectedIndex == (int)enumHydroDatabaseTabItems.ProlongedData) // Суммарные данные
                {
                    curItem = enumHydroDatabaseTabItems.ProlongedData;
                    IsProlongedDataGridVisible = IsProlongedDataGridFilled;
                }

                // True exactly when the selected tab's grid is filled.
                IsAnyDataGridVisible = IsRiverDataGridVisible || IsPostDataGridVisible || IsObservedDataGridVisible || IsProlongedDataGridVisible;
            }

            // Assigned after the visibility flags, so both agree once this method returns.
            SelectedHydroDataBaseTabItem = curItem;
        }

        /// <summary>
        /// Вкладка стабильного значения SelectedIndex
        /// </summary>
        /// <param name="sender">Объект, вызвавший событие</param>
        /// <param name="args">Аргумент события</param>
        private void OnHydroDatabaseTabControlSelectionChanged(object? sender, SelectionChangedEventArgs args)
        {
            // Runs first so that SelectedHydroDataBaseTabItem and the visibility flags reflect the
            // newly selected tab before the checks below.
            CheckUpActiveTab();

            if (SelectedHydroDataBaseTabItem == enumHydroDatabaseTabItems.Rivers)
            {
                // Entering the rivers tab rechecks the river name column's maximum width.
                CheckUpRiverNameColumnMaxWidth();
            }
            else if (SelectedHydroDataBaseTabItem == enumHydroDatabaseTabItems.Posts)
            {
                CheckUpPostNameColumnMaxWidth();
                // On the posts tab, both post selectors take PostNameColumnMaxWidth as their
                // minimum width, after CheckUpPostNameColumnMaxWidth has run.
                cbObservedDataPostSelector.MinWidth = PostNameColumnMaxWidth;
                cbProlongedDataPostSelector.MinWidth = PostNameColumnMaxWidth;
            }

            // On the observed and prolonged tabs this may set the selector's MinWidth again. On
            // the rivers and posts tabs it changes nothing.
            ResizePostSelector();

            // While a changed flag is set, a tab switch passes edits to the river or post tables
            // on to the view model's lists.
            if (IsRiverDataTableChanged || IsPostDataTableChanged)
            {
                var curDataCont = DataContext;
                // DataContext is type-checked before the cast. Without a HydroDataBaseViewModel,
                // nothing is refreshed.
                if (curDataCont != null && curDataCont as HydroDataBaseViewModel != null)
                {
                    HydroDataBaseViewModel? hydroDataBaseVM = (HydroDataBaseViewModel)curDataCont;
                    if (hydroDataBaseVM != null)
                    {
                        if (IsRiverDataTableChanged)
                        {
                            hydroDataBaseVM.RefreshRiverList();
                        }
                        if (IsPostDataTableChanged)
                        {
                            hydroDataBaseVM.RefreshHydroPostList();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Изменился размер вкладки основных данных ГМБД
        /// </summary>
        /// <param name="sender">Объект, вызвавший событие</param>
        /// <param name="args">Аргумент события</param>
        public void OnHydroDatabaseTabControlSizeChanged(object? sender, SizeChangedEventArgs args)
        {
            // The flag stops a nested call if resizing the selector or grid raises SizeChanged
            // again while this call runs.
            if (bHydroDatabaseTabControlSizeChanging == false)
            {
                bHydroDatabaseTabControlSizeChanging = true;

                // The post selector is sized first, then the grid columns. Both calls do nothing
                // on tabs other than observed and prolonged.
                ResizePostSelector();
                ResizeDataGrid();

                bHydroDatabaseTabControlSizeChanging = false;
            }
        }

        /// <summary>
        /// Stores the new value in Resource.DesiredCapacity. The four grids are rebuilt only once
        /// the view has been constructed; before that, only the value is stored.
        /// </summary>
        public void SetDataTolerance(int NewDataTolerance)
        {
            Resource.DesiredCapacity = NewDataTolerance;
            if (_isConstructed == true)
            {
                ConstructRiverDataGrid();
                ConstructPostDataGrid();
                ConstructObservedDataGrid();
                ConstructProlongedDataGrid();
            }
        }

        /// <summary>
        /// Acts on the first visible grid in the order rivers, posts, observed, prolonged.
        /// CheckUpActiveTab leaves at most one of these visible, and with none visible nothing
        /// happens.
        /// </summary>
        public void Collapse()
        {
            if (IsRiverDataGridVisible == true)
            {
                CollapseRivers();
            }
            else if (IsPostDataGridVisible == true)
            {
                CollapsePosts();
            }
            else if (IsObservedDataGridVisible == true)
            {
                CollapseObserved();
            }
            else if (IsProlongedDataGridVisible == true)
            {
                CollapseProlonged();
            }
        }

        /// <summary>
        /// Mirrors Collapse: remembered widths are restored on the visible grid only.
        /// </summary>
        public void Expand()
        {
            if (IsRiverDataGridVisible == true)
            {
                ExpandRivers();
            }
            else if (IsPostDataGridVisible == true)
            {
                ExpandPosts();
            }
            else if (IsObservedDataGridVisible == true)
            {
                ExpandObserved();
            }
            else if (IsProlongedDataGridVisible == true)
            {
                ExpandProlonged();
            }
        }

        public void CollapseProlonged()
        {
            // Before each column shrinks to its cells, its current width replaces the remembered
            // one if it is at least as wide. The list needs an entry for every column, because the
            // index follows the columns. Example: remembered 80 and actual 120 stores 120; actual
            // 60 keeps 80.
            int iColumnIndex = 0;
            foreach (DataGridColumn column in dgProlongedData.Columns)
            {
                if (column.ActualWidth >= lstProlongedDataColumnMaxWidth[iColumnIndex])
                {
                    lstProlongedDataColumnMaxWidth[iColumnIndex] = column.ActualWidth;
                }
                // SizeToCells sizes the column to its cell content rather than its header.
                column.Width = DataGridLength.SizeToCells;

                iColumnIndex++;
            }

            // Rechecks whether the shrunken columns still overflow the tab and sets column 1's
            // sizing to match.
            ResizeDataGrid();
        }

        public void ExpandProlonged()
        {
            // Widths are restored only when the remembered list and the column count match.
            // Otherwise the widths stay as they are, but the grid is still refitted below.
            if (lstProlongedDataColumnMaxWidth.Count == dgProlongedData.Columns.Count)
            {
                for (int i = 0; i < lstProlongedDataColumnMaxWidth.Count; i++)
                {
                    // A column is widened back only if its remembered width exceeds its current
                    // DisplayValue. Example: remembered 120 against 70 sets a fixed width of 120,
                    // while a column already at 150 is left alone.
                    if (lstProlongedDataColumnMaxWidth[i] > dgProlongedData.Columns[i].Width.DisplayValue)
                    {
                        dgProlongedData.Columns[i].Width = new DataGridLength(lstProlongedDataColumnMaxWidth[i]);
                    }
                }
            }

            // Refits grid column 1, since the restored columns may now be wider than the tab.
            ResizeDataGrid();
        }

        public void CollapseObserved()
        {
            // Same remember-then-shrink loop as for the prolonged grid, using the observed grid's
            // own remembered list.
            int iColumnIndex = 0;
            foreach (DataGridColumn column in dgObservedData.Columns)
            {
                if (column.ActualWidth >= lstObservedDataColumnMaxWidth[iColumnIndex])
                {
                    lstObservedDataColumnMaxWidth[iColumnIndex] = column.ActualWidth;
                }
                column.Width = DataGridLength.SizeToCells;

                iColumnIndex++;
            }

            ResizeDataGrid();
        }

        public void ExpandObserved()
        {
            // Same restore rule as ExpandProlonged, applied to the observed grid and its
            // remembered list.
            if (lstObservedDataColumnMaxWidth.Count == dgObservedData.Columns.Count)
            {
                for (int i = 0; i < lstObservedDataColumnMaxWidth.Count; i++)
                {
                    if (lstObservedDataColumnMaxWidth[i] > dgObservedData.Columns[i].Width.DisplayValue)
                    {
                        dgObservedData.Columns[i].Width = new DataGridLength(lstObservedDataColumnMaxWidth[i]);
                    }
                }
            }

            // Refits after restoring, as for the prolonged grid.
            ResizeDataGrid();
        }

        public void CollapseRivers()
        {
            // Rivers and posts collapse without calling ResizeDataGrid, because ResizeDataGrid
            // only handles the observed and prolonged tabs.
            int iColumnIndex = 0;
            // The index moves along with each column, so each column keeps its own remembered
            // width.
            foreach (DataGridColumn column in dgRivers.Columns)
            {
                if (column.ActualWidth >= lstRiversColumnMaxWidth[iColumnIndex])
                {
                    lstRiversColumnMaxWidth[iColumnIndex] = column.ActualWidth;
                }
                column.Width = DataGridLength.SizeToCells;

                iColumnIndex++;
            }
        }

        public void CollapsePosts()
        {
            // Same remember-then-shrink loop for the posts grid, using lstPostsColumnMaxWidth,
            // which needs an entry for every column.
            int iColumnIndex = 0;
            foreach (DataGridColumn column in dgPosts.Columns)
            {
                if (column.ActualWidth >= lstPostsColumnMaxWidth[iColumnIndex])
                {
                    lstPostsColumnMaxWidth[iColumnIndex] = column.ActualWidth;
                }
                column.Width = DataGridLength.SizeToCells;

                iColumnIndex++;
            }
        }

        public void ExpandRivers()
        {
            // Restores the remembered river column widths when the list length matches the column
            // count. As with collapse, no refit follows.
            if (lstRiversColumnMaxWidth.Count == dgRivers.Columns.Count)
            {
                for (int i = 0; i < lstRiversColumnMaxWidth.Count; i++)
                {
                    // A column is widened only if its remembered width exceeds its current
                    // displayed width, never narrowed.
                    if (lstRiversColumnMaxWidth[i] > dgRivers.Columns[i].Width.DisplayValue)
                    {
                        dgRivers.Columns[i].Width = new DataGridLength(lstRiversColumnMaxWidth[i]);
                    }
                }
            }
        }
    }
}
