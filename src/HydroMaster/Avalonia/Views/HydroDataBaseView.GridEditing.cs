/*
 * Handles editing and selection events for the observed-data, rivers and posts grids of this view.
 * Several columns never open an in-cell editor: the begin-edit handlers cancel the edit, show a
 * modal dialog over the desktop main window, write the dialog's result into the row's view model
 * and set that table's changed flag. The three begin-edit handlers share the
 * DataGridBeginningEditProcessing guard, and the commit handler has its own
 * DataGridCellEditEndingProcessing guard; each guard stays set until its dialogs close. Begin-edit
 * saves the row's previous Year or Code, so that the post commit handler can compare the new code
 * with it or restore it.
 */
using Avalonia.Controls;
using Avalonia;
using Avalonia.Markup.Xaml;
using System;
using System.Collections.Generic;
using Zenravo.HydroMaster.Avalonia.ViewModels;
using Zenravo.Common.UIControls;
using Zenravo.Common.StringHandle;
using Zenravo.Common;
using Zenravo.Common.DataTypes;
using Zenravo.HydroMaster.Avalonia.Views;

namespace Zenravo.HydroMaster.Avalonia.Views;
public partial class HydroDataBaseView : UserControl
{
	/// <summary>
	/// Runs when a cell of the observed-data grid is about to enter edit mode. The column is chosen
	/// by its binding path. Year columns keep their prior value, date columns are refused while
	/// their value is empty, and note and daily-discharge columns are edited only through dialogs.
	/// </summary>
	private async void OnObservedDataBeginningEdit(object sender, DataGridBeginningEditEventArgs args)
	{
		// While a begin-edit dialog from any of the three grids is awaited, the guard stays true,
		// so begin-edit events arriving meanwhile skip this body and go ahead unhandled.
		if (!DataGridBeginningEditProcessing)
		{
			DataGridBeginningEditProcessing = true;
			if (args.Row.DataContext is ObservedDataViewModel)
			{
				ObservedDataViewModel? itemRow = args.Row.DataContext as ObservedDataViewModel;
				if (itemRow != null)
				{
					// Set before the column is examined; it stays true where the edit goes ahead,
					// and the branches that cancel reset it.
					itemRow.InEditByUser = true;
					// The cast assumes each column's clipboard binding is a Binding whose Path
					// names the view-model property. Every branch below compares against that
					// path.
					global::Avalonia.Data.Binding cellContentBinding = (global::Avalonia.Data.Binding)args.Column.ClipboardContentBinding;
					String columnName = cellContentBinding.Path;
					if (columnName == "Year")
					{
						// Stores the year before the editor changes it, so the row can still refer
						// to the prior value after the commit.
						itemRow.SavePreviousYear();
					}
					else if (columnName == "QSpringFloodMomentMax_Date"
						    || columnName == "QSpringFloodMaxAveragePerDay_Date"
						    || columnName == "QRainFloodMomentMax_Date"
						    || columnName == "QRainFlood_Before_Date"
						    || columnName == "QMomentSummerMin_Date"
						    || columnName == "QMonthSummerMinAverage_Date"
						    || columnName == "QMomentWinterMin_Date"
						    || columnName == "QMonthWinterMinAverage_Date"
						    || columnName == "QMomentYearMin_Date"
						    || columnName == "QMonthYearMinAverage_Date"
						    || columnName == "LevelYearMax_Date"
						    || columnName == "LevelSpringIceDriftMax_Date"
						    )
					{
						// Each date column is checked against its own value field only. For
						// example, editing QRainFloodMomentMax_Date while QRainFloodMomentMax is
						// "" sets the flag, but an empty QMomentYearMin has no effect on that
						// column.
						Boolean needShowDialog = false;
						if (columnName == "QSpringFloodMomentMax_Date" && String.IsNullOrEmpty(itemRow.QSpringFloodMomentMax))
						{
							needShowDialog = true;
						}
						else if (columnName == "QSpringFloodMaxAveragePerDay_Date" && String.IsNullOrEmpty(itemRow.QSpringFloodMaxAveragePerDay))
						{
							needShowDialog = true;
						}
						else if (columnName == "QRainFloodMomentMax_Date" && String.IsNullOrEmpty(itemRow.QRainFloodMomentMax))
						{
							needShowDialog = true;
						}
						else if (columnName == "QRainFlood_Before_Date" && String.IsNullOrEmpty(itemRow.QRainFlood_Before))
						{
							needShowDialog = true;
						}
						else if (columnName == "QMomentSummerMin_Date" && String.IsNullOrEmpty(itemRow.QMomentSummerMin))
						{
							needShowDialog = true;
						}
						else if (columnName == "QMonthSummerMinAverage_Date" && String.IsNullOrEmpty(itemRow.QMonthSummerMinAverage))
						{
							needShowDialog = true;
						}
						else if (columnName == "QMomentWinterMin_Date" && String.IsNullOrEmpty(itemRow.QMomentWinterMin))
						{
							needShowDialog = true;
						}
						else if (columnName == "QMonthWinterMinAverage_Date" && String.IsNullOrEmpty(itemRow.QMonthWinterMinAverage))
						{
							needShowDialog = true;
						}
						else if (columnName == "QMomentYearMin_Date" && String.IsNullOrEmpty(itemRow.QMomentYearMin))
						{
							needShowDialog = true;
						}
						else if (columnName == "QMonthYearMinAverage_Date" && String.IsNullOrEmpty(itemRow.QMonthYearMinAverage))
						{
							needShowDialog = true;
						}
						else if (columnName == "LevelYearMax_Date" && String.IsNullOrEmpty(itemRow.LevelYearMax))
						{
							needShowDialog = true;
						}
						else if (columnName == "LevelSpringIceDriftMax_Date" && String.IsNullOrEmpty(itemRow.LevelSpringIceDriftMax))
						{
							needShowDialog = true;
						}
						// A date may only be edited once its matching value is filled in;
						// otherwise the user is warned and the edit is cancelled. Cancel is set
						// before the await: once the handler awaits, the grid has already opened
						// the editor.
						// Отмена ставится до await: после него редактор уже открыт.
						if (needShowDialog == true)
						{
							args.Cancel = true;
							itemRow.InEditByUser = false;
							MessageDLG dlg = new MessageDLG(Resource.Text(Resource.Key.Message_TargetValueIsEmpty_Date), Zenravo.Common.Resource.Text(Zenravo.Common.Resource.Key.Title_Warning), Zenravo.Common.Resource.Text(Zenravo.Common.Resource.Key.Button_OK));
							// Without a classic desktop lifetime or a main window, no warning
							// appears, but the edit is still cancelled.
							if (global::Avalonia.Application.Current?.ApplicationLifetime is global::Avalonia.Controls.ApplicationLifetimes.IClassicDesktopStyleApplicationLifetime desktop)
							{
								if (desktop.MainWindow != null)
								{
									await dlg.ShowDialog(desktop.MainWindow);
								}
							}
						}
					}
					else if(columnName == "QYearAverage_Note"
						    || columnName == "QMomentYearMax_Note"
						    || columnName == "LevelYearMax_Note"
						    || columnName == "QMomentYearMin_Note"
						    || columnName == "QMonthYearMinAverage_Note"
						    || columnName == "Q30DaysYearMin_Note")
					{
						// Starts as (false, -1). Every branch below overwrites it, so these values
						// only matter if no branch runs.
						LogicInteger yearNoteIndex;
						yearNoteIndex.Flag = false;
						yearNoteIndex.Value = -1;
						if (columnName == "QYearAverage_Note")
						{
							if (String.IsNullOrEmpty(itemRow.QYearAverage))
							{
								// 1000 is the marker for an empty target value: the check below
								// routes it to the warning instead of the note dialog.
								yearNoteIndex = new LogicInteger(true, 1000);
							}
							else
							{
								// With a value present, the stored note text is parsed into an
								// integer that preselects the dialog.
								yearNoteIndex = Evaluations.GetLogicInteger(itemRow.QYearAverage_Note);
							}

						}
						else if (columnName == "QMomentYearMax_Note")
						{
							if (String.IsNullOrEmpty(itemRow.QMomentYearMax))
							{
								yearNoteIndex = new LogicInteger(true, 1000);
							}
							else
							{
								yearNoteIndex = Evaluations.GetLogicInteger(itemRow.QMomentYearMax_Note);
							}
						}
						else if (columnName == "LevelYearMax_Note")
						{
							if (String.IsNullOrEmpty(itemRow.LevelYearMax))
							{
								yearNoteIndex = new LogicInteger(true, 1000);
							}
							else
							{
								yearNoteIndex = Evaluations.GetLogicInteger(itemRow.LevelYearMax_Note);
							}
						}
						else if (columnName == "QMomentYearMin_Note")
						{
							if (String.IsNullOrEmpty(itemRow.QMomentYearMin))
							{
								yearNoteIndex = new LogicInteger(true, 1000);
							}
							else
							{
								yearNoteIndex = Evaluations.GetLogicInteger(itemRow.QMomentYearMin_Note);
							}
						}
						else if (columnName == "QMonthYearMinAverage_Note")
						{
							if (String.IsNullOrEmpty(itemRow.QMonthYearMinAverage))
							{
								yearNoteIndex = new LogicInteger(true, 1000);
							}
							else
							{
								yearNoteIndex = Evaluations.GetLogicInteger(itemRow.QMonthYearMinAverage_Note);
							}
						}
						else if (columnName == "Q30DaysYearMin_Note")
						{
							if (String.IsNullOrEmpty(itemRow.Q30DaysYearMin))
							{
								yearNoteIndex = new LogicInteger(true, 1000);
							}
							else
							{
								yearNoteIndex = Evaluations.GetLogicInteger(itemRow.Q30DaysYearMin_Note);
							}
						}
						// A failed parse becomes (false, -1), and the dialog then receives -1 as
						// its initial index.
						if (yearNoteIndex.Flag == false)
						{
							yearNoteIndex = new LogicInteger(false, -1);
						}
						// The cell is never edited in place: the note comes from the dialog. Cancel
						// is set before the awaits, after which the grid would already have opened
						// an editor. / Ячейка не редактируется напрямую; отмена ставится до await.
						args.Cancel = true;
						itemRow.InEditByUser = false;
						// Only the empty-value marker reaches this warning. Any other index,
						// including -1, opens the note dialog.
						if (yearNoteIndex.Value == 1000)
						{
							MessageDLG dlg = new MessageDLG(Resource.Text(Resource.Key.Message_TargetValueIsEmpty_Note), Zenravo.Common.Resource.Text(Zenravo.Common.Resource.Key.Title_Warning), Zenravo.Common.Resource.Text(Zenravo.Common.Resource.Key.Button_OK));
							if (global::Avalonia.Application.Current?.ApplicationLifetime is global::Avalonia.Controls.ApplicationLifetimes.IClassicDesktopStyleApplicationLifetime desktop)
							{
								if (desktop.MainWindow != null)
								{
									await dlg.ShowDialog(desktop.MainWindow);
								}
							}
						}
						else
						{
							// Keeps -1 if the dialog's index matches no position in the
							// dictionary. That -1 is then written to the note.
							int selectedNoteValue = -1;
							Dialog_SelectNote dlg = new Dialog_SelectNote(yearNoteIndex.Value);
							if (global::Avalonia.Application.Current?.ApplicationLifetime is global::Avalonia.Controls.ApplicationLifetimes.IClassicDesktopStyleApplicationLifetime desktop)
							{
								if (desktop.MainWindow != null)
								{
									await dlg.ShowDialog(desktop.MainWindow);
								}
							}
							if (dlg.CloseResult == DialogCloseResult.OK)
							{
								// The dialog returns a list position, not a note code. The loop
								// counts entries in the dictionary's enumeration order and takes
								// the key at that position. For example, with keys enumerating as
								// 5, 7, 9 and index 2, the note value is 9.
								int selectedNoteIndex = dlg.GetSelectedNoteIndex;
								int position = 0;
								foreach (KeyValuePair<int, Resource.Key> keyValue in HydroDictionaries.HydroDataNote)
								{
									if (position == selectedNoteIndex)
									{
										selectedNoteValue = keyValue.Key;
									}
									position++;
								}
								// The note is written only to the column that opened the dialog,
								// converted from the integer key by Strings.GetStringFromInteger.
								if (columnName == "QYearAverage_Note")
								{
									itemRow.QYearAverage_Note = Strings.GetStringFromInteger(selectedNoteValue, true);
								}
								else if (columnName == "QMomentYearMax_Note")
								{
									itemRow.QMomentYearMax_Note = Strings.GetStringFromInteger(selectedNoteValue, true);
								}
								else if (columnName == "LevelYearMax_Note")
								{
									itemRow.LevelYearMax_Note = Strings.GetStringFromInteger(selectedNoteValue, true);
								}
								else if (columnName == "QMomentYearMin_Note")
								{
									itemRow.QMomentYearMin_Note = Strings.GetStringFromInteger(selectedNoteValue, true);
								}
								else if (columnName == "QMonthYearMinAverage_Note")
								{
									itemRow.QMonthYearMinAverage_Note = Strings.GetStringFromInteger(selectedNoteValue, true);
								}
								else if (columnName == "Q30DaysYearMin_Note")
								{
									itemRow.Q30DaysYearMin_Note = Strings.GetStringFromInteger(selectedNoteValue, true);
								}
								// Only an OK close marks the table as changed; a dialog closed any
								// other way leaves the row and the flag untouched.
								IsObservedDataTableChanged = true;
							}
						}
					}
					else if (columnName == "QDaysCount")
					{
						// Daily discharge is edited only through the dialog; on OK the day count
						// is recalculated from the new data before the table is marked as changed.
						// Cancel is set before the await, as for the notes. / Отмена до await.
						args.Cancel = true;
						itemRow.InEditByUser = false;
						// The dialog receives the row's year and its current daily series; the
						// row's QDay is replaced only on OK.
						Dialog_QDayDataGrid dlg = new Dialog_QDayDataGrid(itemRow.Year, itemRow.QDay);
						if (global::Avalonia.Application.Current?.ApplicationLifetime is global::Avalonia.Controls.ApplicationLifetimes.IClassicDesktopStyleApplicationLifetime desktop)
						{
							if (desktop.MainWindow != null)
							{
								await dlg.ShowDialog(desktop.MainWindow);
							}
						}
						// CloseResult is read even when no dialog was shown. The outcome then
						// depends on the dialog's initial CloseResult.
						if (dlg.CloseResult == DialogCloseResult.OK)
						{
							itemRow.QDay = dlg.GetQDay;
							itemRow.CalcQDaysCount();
							IsObservedDataTableChanged = true;
						}
					}
				}
			}
			DataGridBeginningEditProcessing = false;
		}
	}

	
	/// <summary>
	/// Caches the observed-data grid's selected index and item collection in view properties, so
	/// that other code reads the selection from them rather than from the grid.
	/// </summary>
	private void OnObservedDataSelectionChanged(object sender, SelectionChangedEventArgs arg)
	{
		ActualSelectedObservedDataIndex = dgObservedData.SelectedIndex;
		ActualSelectedObservedDataItems = dgObservedData.SelectedItems;
	}
	
	/// <summary>
	/// Caches the posts grid's selection in the same way.
	/// </summary>
	private void OnPostSelectionChanged(object sender, SelectionChangedEventArgs arg)
	{
		ActualSelectedPostIndex = dgPosts.SelectedIndex;
		ActualSelectedPostItems = dgPosts.SelectedItems;
	}

	/// <summary>
	/// Caches the rivers grid's selection in the same way.
	/// </summary>
	private void OnRiversSelectionChanged(object sender, SelectionChangedEventArgs arg)
	{
		ActualSelectedRiverIndex = dgRivers.SelectedIndex;
		ActualSelectedRiverItems = dgRivers.SelectedItems;
	}
	
	/// <summary>
	/// Runs when a rivers-grid cell is about to enter edit mode. Type and OwnerCode are chosen
	/// through dialogs instead of being typed in, and Code keeps its prior value before a normal
	/// edit.
	/// </summary>
	private async void OnRiversBeginningEdit(object sender, DataGridBeginningEditEventArgs args)
	{
		if (!DataGridBeginningEditProcessing)
		{
			DataGridBeginningEditProcessing = true;
			if (args.Row.DataContext is RiversViewModel)
			{
				RiversViewModel? itemRow = args.Row.DataContext as RiversViewModel;
				if (itemRow != null)
				{
					itemRow.InEditByUser = true;
					global::Avalonia.Data.Binding cellContentBinding = (global::Avalonia.Data.Binding)args.Column.ClipboardContentBinding;
					String columnName = cellContentBinding.Path;
					if (columnName == "Type")
					{
						// показываем диалоговое окно выбора типа реки
						LogicInteger typeIndex = Evaluations.GetLogicInteger(itemRow.Type);
						// An unparsable stored type is normalised to (false, -1), and its -1 is
						// passed to the dialog as the starting index.
						if (typeIndex.Flag == false)
						{
							typeIndex = new LogicInteger(false, -1);
						}
						// The type comes from the dialog, never from the cell. Cancel is set before the
						// await, after which the grid has already opened the editor; the row is left
						// unmarked, as no edit begins. / Отмена до await: тип задаётся только диалогом.
						args.Cancel = true;
						itemRow.InEditByUser = false;
						Dialog_SelectRiverType dlg = new Dialog_SelectRiverType(typeIndex.Value);
						if (global::Avalonia.Application.Current?.ApplicationLifetime is global::Avalonia.Controls.ApplicationLifetimes.IClassicDesktopStyleApplicationLifetime desktop)
						{
							if (desktop.MainWindow != null)
							{
								await dlg.ShowDialog(desktop.MainWindow);
							}
						}
						if (dlg.CloseResult == DialogCloseResult.OK)
						{
							// текущий индекс выбранного вида реки (обратите внимание, что индекс имеет значение типа int, а НЕ стиля string)
							int selectedRiverTypeIndex = dlg.GetSelectedRiverTypeIndex;
							// Converts the dialog's list position into a dictionary key by
							// counting entries in enumeration order. An index beyond the last
							// entry leaves -1.
							int position = 0;
							int selectedRiverTypeValue = -1;
							foreach (KeyValuePair<int, Resource.Key> keyValue in HydroDictionaries.RiverType)
							{
								if (position == selectedRiverTypeIndex)
								{
									selectedRiverTypeValue = keyValue.Key;
								}
								position++;
							}
							// The key is stored back as text, because the row's Type property is a
							// string.
							itemRow.Type = Strings.GetStringFromInteger(selectedRiverTypeValue, true);
							IsRiverDataTableChanged = true;
						}
					}
					else if (columnName == "OwnerCode")
					{
						// показываем диалоговое окно выбора речной системы
						if (DataContext is HydroDataBaseViewModel)
						{
							// This branch runs only when the view's DataContext is a
							// HydroDataBaseViewModel. Otherwise nothing is cancelled, and the cell
							// opens a normal editor with InEditByUser still true.
							List<River> rivers = ((HydroDataBaseViewModel)DataContext).GetRiverList;
							// The river-name column width is refreshed before it is read, and the
							// dialog is sized from that width.
							CheckUpRiverNameColumnMaxWidth();
							double columnMaxWidth = RiverNameColumnMaxWidth;
							// Cancel is set before the await, as for the river type: the owner comes
							// from the dialog only. / Отмена до await: владелец задаётся диалогом.
							args.Cancel = true;
							itemRow.InEditByUser = false;
							// Gets the full river list, the row's current owner and the row's own
							// code, which lets the dialog relate the choices to the river being
							// edited.
							Dialog_SelectOwnerRiver dlg = new Dialog_SelectOwnerRiver(rivers, itemRow.OwnerCode, itemRow.Code, columnMaxWidth);
							if (global::Avalonia.Application.Current?.ApplicationLifetime is global::Avalonia.Controls.ApplicationLifetimes.IClassicDesktopStyleApplicationLifetime desktop)
							{
								if (desktop.MainWindow != null)
								{
									await dlg.ShowDialog(desktop.MainWindow);
								}
							}
							if (dlg.CloseResult == DialogCloseResult.OK)
							{
								String selectedRiverCode = dlg.GetSelectedRiverCode;
								// The code returned by the dialog is stored as it is, with no
								// further check here.
								itemRow.OwnerCode = selectedRiverCode;
								IsRiverDataTableChanged = true;
								var context = this.DataContext;
								if ((context != null) && (context is HydroDataBaseViewModel))
								{
									HydroDataBaseViewModel? hydroDataContext;
									hydroDataContext = (HydroDataBaseViewModel)context;
									// Fields that depend on owner codes are recalculated only when
									// the rivers table exists, so a new owner is reflected in the
									// other rows.
									if ((hydroDataContext != null) && (hydroDataContext.RiversDataTable != null))
									{
										hydroDataContext.RecalcDependencyRiversDataTableFields();
									}
								}
							}
						}
					}
					else if (columnName == "Code")
					{
						// Keeps the code from before the edit, so that it can be compared or
						// restored after the edit.
						itemRow.SavePreviousCode();
					}
				}
			}
			DataGridBeginningEditProcessing = false;
		}
	}

	/// <summary>
	/// Runs when a posts-grid cell leaves edit mode. On commit it validates a new Code for length,
	/// numeric form and uniqueness, refreshes the name column width, and turns date text into
	/// dates. A rejected code is undone with RestorePreviousCode, which depends on the
	/// SavePreviousCode call made by OnPostBeginningEdit.
	/// </summary>
	private async void OnPostCellEditEnding(object sender, DataGridCellEditEndingEventArgs args)
	{
		// This guard is separate from the begin-edit guard. It stays set while an error dialog is
		// awaited, so further edit-ending events are ignored meanwhile.
		if (!DataGridCellEditEndingProcessing)
		{
			DataGridCellEditEndingProcessing = true;
			if (args.Row.DataContext is HydroPostViewModel)
			{
				HydroPostViewModel? itemRow = args.Row.DataContext as HydroPostViewModel;
				if (itemRow != null)
				{
					// Cleared for both commit and cancel, since the row leaves edit mode either
					// way.
					itemRow.InEditByUser = false;
					if (args.EditAction == DataGridEditAction.Commit)
					{
						// Set on every commit, including a code that is later rejected and
						// restored.
						IsPostDataTableChanged = true;
						global::Avalonia.Data.Binding cellContentBinding = (global::Avalonia.Data.Binding)args.Column.ClipboardContentBinding;
						String columnName = cellContentBinding.Path;
						if (columnName == "Code")
						{
							// The new text is read from the cell's TextBox. Any other content, or
							// null text, leaves it empty, which then fails the five-character
							// check.
							String sNewValue = String.Empty;
							global::Avalonia.Controls.Control? control;
							control = args.Column.GetCellContent(args.Row);
							if (control != null)
							{
								if (control is global::Avalonia.Controls.TextBox)
								{
									global::Avalonia.Controls.TextBox? textBox = (global::Avalonia.Controls.TextBox)control;
									if (textBox != null)
									{
										if (textBox.Text != null)
										{
											sNewValue = textBox.Text;
										}
									}
								}
							}
							String sErrorMessage = String.Empty;
							// A code must be exactly five characters and parse as an integer. For
							// example, "01234" continues, while "1234" or "12345 " gets the
							// incorrect-code error.
							if (sNewValue.Length == 5)
							{
								LogicInteger intCode = Evaluations.GetLogicInteger(sNewValue);
								if (intCode.Flag == false)
								{
									sErrorMessage = Resource.Text(Resource.Key.Message_IncorrectPostCode);
								}
								else
								{
									// A code equal to the saved previous code skips the duplicate
									// scan.
									if (sNewValue != itemRow.GetPreviousCode())
									{
										String pstCode = String.Empty;
										Boolean codeAlreadyExists = false;
										// The edited row is also in ItemsSource, and the grid's
										// editor has already written the new code into it, so that
										// row is skipped.
										// Редактор таблицы уже записал новый код в правимую строку: её пропускаем.
										foreach (Object viewModelObject in dgPosts.ItemsSource)
										{
											if (viewModelObject is HydroPostViewModel)
											{
												HydroPostViewModel? viewModel = viewModelObject as HydroPostViewModel;
												if (viewModel != null)
												{
													pstCode = viewModel.Code;
												}
											}
											// A match in any row other than the edited one counts
											// as a duplicate. The scan stops at the first match.
											if (sNewValue == pstCode && viewModelObject != itemRow)
											{
												// Cancel is set before the await, after which the grid
												// has already committed. / Отмена ставится до await.
												args.Cancel = true;
												MessageDLG dlg = new MessageDLG(Resource.Text(Resource.Key.Message_PostCodeAlreadyExists), Zenravo.Common.Resource.Text(Zenravo.Common.Resource.Key.Title_Error), Zenravo.Common.Resource.Text(Zenravo.Common.Resource.Key.Button_OK));
												if (global::Avalonia.Application.Current?.ApplicationLifetime is global::Avalonia.Controls.ApplicationLifetimes.IClassicDesktopStyleApplicationLifetime desktop)
												{
													if (desktop.MainWindow != null)
													{
														await dlg.ShowDialog(desktop.MainWindow);
													}
												}
												// Puts the saved code back into the row after the
												// duplicate is rejected.
												itemRow.RestorePreviousCode();
												codeAlreadyExists = true;
												break;
											}
										}
										if (codeAlreadyExists == false)
										{
											// Sets the code explicitly on the row once no other
											// row holds it.
											itemRow.Code = sNewValue;
										}
										// An accepted code is not cancelled: the cell text equals the
										// row's code, and a cancelled commit keeps the cell in edit mode.
										// Принятый код не отменяем: иначе ячейка остаётся в режиме правки.
									}
								}
							}
							else
							{
								sErrorMessage = Resource.Text(Resource.Key.Message_IncorrectPostCode);
							}
							if (sErrorMessage != String.Empty)
							{
								// Cancels the commit for a wrong length or a non-numeric code,
								// then shows the error text gathered above.
								args.Cancel = true;
								MessageDLG dlg = new MessageDLG(sErrorMessage, Zenravo.Common.Resource.Text(Zenravo.Common.Resource.Key.Title_Error), Zenravo.Common.Resource.Text(Zenravo.Common.Resource.Key.Button_OK));
								if (global::Avalonia.Application.Current?.ApplicationLifetime is global::Avalonia.Controls.ApplicationLifetimes.IClassicDesktopStyleApplicationLifetime desktop)
								{
									if (desktop.MainWindow != null)
									{
										await dlg.ShowDialog(desktop.MainWindow);
									}
								}
								// Restores the code saved when editing began, undoing the invalid
								// value.
								itemRow.RestorePreviousCode();
							}
						}
						else if (columnName == "PostName")
						{
							// After a committed name change, the name column's maximum width is
							// rechecked.
							CheckUpPostNameColumnMaxWidth();
						}
						else if (columnName == "OpenDate" || columnName == "CloseDate" || columnName == "ReopeningDate")
						{
							String sNewValue = String.Empty;
							global::Avalonia.Controls.Control? control;
							control = args.Column.GetCellContent(args.Row);
							if (control != null)
							{
								if (control is global::Avalonia.Controls.TextBox)
								{
									global::Avalonia.Controls.TextBox? textBox = (global::Avalonia.Controls.TextBox)control;
									if (textBox != null)
									{
										if (textBox.Text != null)
										{
											sNewValue = textBox.Text;
										}
									}
								}
							}
							// Empty text clears the date by setting DateManipulator.FakeDate
							// through the column's setter.
							if (sNewValue == String.Empty)
							{
								if (columnName == "OpenDate")
								{
									itemRow.SetOpenDate(DateManipulator.FakeDate);
								}
								else if (columnName == "CloseDate")
								{
									itemRow.SetCloseDate(DateManipulator.FakeDate);
								}
								else if (columnName == "ReopeningDate")
								{
									itemRow.SetReopeningDate(DateManipulator.FakeDate);
								}
							}
							else
							{
								// A result whose year equals FakeDate's year is treated as a
								// failed parse. For dates, no args.Cancel is set: the row's
								// previous date is restored instead.
								DateTime dateFromTextField = DateManipulator.GetDateFromYearAndMonthAndDay(sNewValue);
								if (dateFromTextField.Year != DateManipulator.FakeDate.Year)
								{
									if (columnName == "OpenDate")
									{
										itemRow.SetOpenDate(dateFromTextField);
									}
									else if (columnName == "CloseDate")
									{
										itemRow.SetCloseDate(dateFromTextField);
									}
									else if (columnName == "ReopeningDate")
									{
										itemRow.SetReopeningDate(dateFromTextField);
									}
								}
								else
								{
									// пользователь ввел неверный формат даты!
									if (columnName == "OpenDate")
									{
										// The Restore methods bring back the row's stored date, so
										// the badly formatted text is dropped.
										itemRow.RestoreOpenDate();
									}
									else if (columnName == "CloseDate")
									{
										itemRow.RestoreCloseDate();
									}
									else if (columnName == "ReopeningDate")
									{
										itemRow.RestoreReopeningDate();
									}
								}
							}
						}
					}
				}
			}
			// Released only after any awaited error dialog has closed.
			DataGridCellEditEndingProcessing = false;
		}
	}

	/// <summary>
	/// Runs when a posts-grid cell is about to enter edit mode. OwnerCode is chosen through the
	/// river dialog, Code keeps its prior value for the commit handler, and Selected marks the
	/// table as changed.
	/// </summary>
	private async void OnPostBeginningEdit(object sender, DataGridBeginningEditEventArgs args)
	{
		if (!DataGridBeginningEditProcessing)
		{
			DataGridBeginningEditProcessing = true;
			if (args.Row.DataContext is HydroPostViewModel)
			{
				HydroPostViewModel? itemRow = args.Row.DataContext as HydroPostViewModel;
				if (itemRow != null)
				{
					itemRow.InEditByUser = true;
					global::Avalonia.Data.Binding cellContentBinding = (global::Avalonia.Data.Binding)args.Column.ClipboardContentBinding;
					String columnName = cellContentBinding.Path;
					if (columnName == "OwnerCode")
					{
						// показываем диалоговое окно выбора речной системы
						if (DataContext is HydroDataBaseViewModel)
						{
							// Uses the same river list and width as the rivers grid, with the
							// post's own code passed as the dialog's third argument.
							List<River> rivers = ((HydroDataBaseViewModel)DataContext).GetRiverList;
							CheckUpRiverNameColumnMaxWidth();
							double columnMaxWidth = RiverNameColumnMaxWidth;
							// Cancel is set before the await, as for the river type: the owner comes
							// from the dialog only. / Отмена до await: владелец задаётся диалогом.
							args.Cancel = true;
							itemRow.InEditByUser = false;
							Dialog_SelectOwnerRiver dlg = new Dialog_SelectOwnerRiver(rivers, itemRow.OwnerCode, itemRow.Code, columnMaxWidth);
							if (global::Avalonia.Application.Current?.ApplicationLifetime is global::Avalonia.Controls.ApplicationLifetimes.IClassicDesktopStyleApplicationLifetime desktop)
							{
								if (desktop.MainWindow != null)
								{
									await dlg.ShowDialog(desktop.MainWindow);
								}
							}
							if (dlg.CloseResult == DialogCloseResult.OK)
							{
								String selectedRiverCode = dlg.GetSelectedRiverCode;
								itemRow.OwnerCode = selectedRiverCode;
								// Marks the posts table as changed. The dependent-field
								// recalculation below still runs on the rivers table.
								IsPostDataTableChanged = true;
								var context = this.DataContext;
								if ((context != null) && (context is HydroDataBaseViewModel))
								{
									HydroDataBaseViewModel? hydroDataContext;
									hydroDataContext = (HydroDataBaseViewModel)context;
									if ((hydroDataContext != null) && (hydroDataContext.RiversDataTable != null))
									{
										hydroDataContext.RecalcDependencyRiversDataTableFields();
									}
								}
							}
						}
					}
					else if (columnName == "Code")
					{
						// Required by OnPostCellEditEnding, which compares against this value and
						// restores it through RestorePreviousCode.
						itemRow.SavePreviousCode();
					}
					else if (columnName == "Selected")
					{
						// The flag is raised when editing of the checkbox begins, before its value
						// has changed, and the edit itself is not cancelled.
						IsPostDataTableChanged = true;
					}
				}
			}
			DataGridBeginningEditProcessing = false;
		}
	}
}
