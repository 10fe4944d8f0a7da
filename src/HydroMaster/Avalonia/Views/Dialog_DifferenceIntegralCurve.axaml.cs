/*
 * Shows, for one post and one data type, a table of yearly values with Ki, Ki minus 1, their
 * running sum and that sum divided by Cv, beside a four-row statistics table. The constructor
 * builds the controls, binds both grids to the Context view model by property path and fills them.
 * Changing the post rebuilds the rows from that post's ObservedData. Toggling a row's Selected
 * cell rebuilds ActualHydroDataLine from the selected rows and then the statistics.
 * ActualHydroDataLine is written by RefreshHydroDataLine and read by FillStatisticDataGrid, so the
 * refresh has to come first.
 */
using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Zenravo.Common;
using Zenravo.Common.StringHandle;
using Zenravo.Common.UIControls;
using Zenravo.HydroMaster.Avalonia.ViewModels;
using System;
using System.Collections.Generic;

namespace Zenravo.HydroMaster.Avalonia.Views
{
  public class Dialog_DifferenceIntegralCurve : WindowDLG
  {
    private const double MIN_COLUMN_WIDTH = 65.0;
    /// <summary>
    /// HydroDataBase supplies both the combo box items (PostList) and the post records whose
    /// ObservedData fill the table. Context is the DataContext that both grids bind to.
    /// </summary>
    private readonly HydroDataBaseViewModel HydroDataBase = null;
    private readonly DifferenceIntegralCurveDialogContextViewModel Context = null;
    /// <summary>
    /// Holds only rows that are selected and have a value. RefreshHydroDataLine replaces it, and
    /// FillStatisticDataGrid reads its count, Average and Cv.
    /// </summary>
    private HydroDataLine ActualHydroDataLine = new HydroDataLine();
    /// <summary>
    /// Set once in the constructor and passed to every row model created in
    /// FillDifferenceIntegralCurve.
    /// </summary>
    private readonly int SelectedHydroDataTypeIndex = -1;
    /// <summary>
    /// Starts as the post passed to the constructor. Each fill with a valid combo selection
    /// overwrites it with the Id of the chosen post.
    /// </summary>
    private Guid SelectedPostId = Guid.Empty;
    private GroupBox gbPostSelector = new GroupBox();
    private ComboBox cbPostSelector = new ComboBox();
    private DataGrid dgDifferenceIntegralCurve = new DataGrid();
    private DataGrid dgStatistic = new DataGrid();

    /// <summary>
    /// True while OnDifferenceIntegralCurveBeginningEdit runs, so a BeginningEdit raised during
    /// that time returns without doing anything.
    /// </summary>
    private bool DifferenceIntegralCurveEditProcessing = false;

    private void RefreshHydroDataLine()
    {
      // First pass: the line is rebuilt from scratch with one point per row that is both selected
      // and has a value (not NaN). Rows lacking either are left out.
      ActualHydroDataLine = new HydroDataLine();
      foreach (DifferenceIntegralCurveViewModel item in Context.DifferenceIntegralCurveDataTable)
        if (!Double.IsNaN(item.GetActualValue) && item.Selected)
          ActualHydroDataLine.Add(item.Year, item.GetActualValue);
      // The second pass reads each entry's Ki and the line's Cv, so it only runs after Calc on the
      // filled line.
      ActualHydroDataLine.Calc();
      // The second pass walks rows in table order, so the running sum follows that order. Example:
      // Ki of 1.2, 0.9 and 1.1 give Ki-1 of 0.2, -0.1 and 0.1, running sums of 0.2, 0.1 and 0.2,
      // and with Cv 0.5 a last column of 0.4, 0.2 and 0.4.
      double SumKiMinus1 = 0.0, SumKiMinus1Cv = 0.0;
      foreach (DifferenceIntegralCurveViewModel item in Context.DifferenceIntegralCurveDataTable)
        if (!Double.IsNaN(item.GetActualValue) && item.Selected)
        {
          // A row is matched to its line entry by year, and every matching entry adds to the
          // running sum.
          foreach (HydroData Data in ActualHydroDataLine.DataLine)
            if (item.Year == Data.Year)
            {
              item.Ki = Strings.GetStringFromDouble(Data.Ki, Evaluations.GetDesiredTolerance(Data.Ki, Resource.DesiredCapacity));
              double KiMinus1 = Data.Ki - 1.0;
              item.KiMinus1 = Strings.GetStringFromDouble(KiMinus1, Evaluations.GetDesiredTolerance(KiMinus1, Resource.DesiredCapacity));
              SumKiMinus1 += KiMinus1;
              item.SumKiMinus1 = Strings.GetStringFromDouble(SumKiMinus1, Evaluations.GetDesiredTolerance(SumKiMinus1, Resource.DesiredCapacity));
              // This is double division, so a Cv of zero gives infinity or NaN instead of
              // throwing.
              SumKiMinus1Cv = SumKiMinus1 / ActualHydroDataLine.Cv;
              item.SumKiMinus1Cv = Strings.GetStringFromDouble(SumKiMinus1Cv, Evaluations.GetDesiredTolerance(SumKiMinus1Cv, Resource.DesiredCapacity));
            }
        }
        else
        {
          // Skipped rows show empty cells and add nothing, so the running sum carries straight
          // over them to the next selected row.
          item.Ki = String.Empty;
          item.KiMinus1 = String.Empty;
          item.SumKiMinus1 = String.Empty;
          item.SumKiMinus1Cv = String.Empty;
        }
    }

    /// <summary>
    /// Формирование DataGrid для кривой интегральной разностей
    /// </summary>
    public void ConstructDifferenceIntegralCurveDataGrid(String DataGridHeader)
    {
      // Собираем колонки DataGrid
      List<DataGridColumn> DataGridColumns = new List<DataGridColumn>();
      // Выделенность
      DataGridColumns.Add(DataGridColumnConstructor.GetColumn(DataGridColumnConstructor.DataGridColumnType.CheckBox, Resource.Text(Resource.Key.DataGrid_Title_Selected), "Selected", DataGridLength.Auto, MIN_COLUMN_WIDTH, false));
      // Год
      DataGridColumns.Add(DataGridColumnConstructor.GetColumn(DataGridColumnConstructor.DataGridColumnType.Text, Resource.Text(Resource.Key.DataGrid_Title_Year), "Year", DataGridLength.SizeToCells, MIN_COLUMN_WIDTH, true));
      // Среднее значение
      DataGridColumns.Add(DataGridColumnConstructor.GetColumn(DataGridColumnConstructor.DataGridColumnType.Text, DataGridHeader, "ActualValue", DataGridLength.Auto, MIN_COLUMN_WIDTH, true));
      // КИ
      DataGridColumns.Add(DataGridColumnConstructor.GetColumn(DataGridColumnConstructor.DataGridColumnType.Text, Resource.Text(Resource.Key.DataGrid_Title_Ki), "Ki", DataGridLength.Auto, MIN_COLUMN_WIDTH, true));
      // КИ-1
      DataGridColumns.Add(DataGridColumnConstructor.GetColumn(DataGridColumnConstructor.DataGridColumnType.Text, Resource.Text(Resource.Key.DataGrid_Title_KiMinus1), "KiMinus1", DataGridLength.Auto, MIN_COLUMN_WIDTH, true));
      // Сумма КИ-1 нарастающим итогом
      DataGridColumns.Add(DataGridColumnConstructor.GetColumn(DataGridColumnConstructor.DataGridColumnType.Text, Resource.Text(Resource.Key.DataGrid_Title_SumKiMinus1), "SumKiMinus1", DataGridLength.Auto, MIN_COLUMN_WIDTH, true));
      // (Сумма КИ-1)/Cv
      DataGridColumns.Add(DataGridColumnConstructor.GetColumn(DataGridColumnConstructor.DataGridColumnType.Text, Resource.Text(Resource.Key.DataGrid_Title_SumKiMinus1Cv), "SumKiMinus1Cv", DataGridLength.Auto, MIN_COLUMN_WIDTH, true));
      // Each column's binding path must match a property name of the row model for its cells to
      // show values.
      foreach (DataGridColumn Column in DataGridColumns)
        dgDifferenceIntegralCurve.Columns.Add(Column);
      // The grid reads rows through this DataContext path. FillDifferenceIntegralCurve assigns a
      // new collection to that property on every refill rather than clearing the old one.
      dgDifferenceIntegralCurve.Bind(DataGrid.ItemsSourceProperty, new global::Avalonia.Data.Binding()
      {
        Mode = global::Avalonia.Data.BindingMode.TwoWay,
        Path = "DifferenceIntegralCurveDataTable"
      });
    }

    /// <summary>
    /// Формирование DataGrid для статистики
    /// </summary>
    public void ConstructStatisticDataGrid()
    {
      // Собираем колонки DataGrid
      List<DataGridColumn> DataGridColumns = new List<DataGridColumn>();
      // Наименование свойства
      DataGridColumns.Add(DataGridColumnConstructor.GetColumn(DataGridColumnConstructor.DataGridColumnType.Text, Resource.Text(Resource.Key.DataGrid_Title_PropertyName), "PropertyName", DataGridLength.Auto, MIN_COLUMN_WIDTH, true));
      // Значение
      DataGridColumns.Add(DataGridColumnConstructor.GetColumn(DataGridColumnConstructor.DataGridColumnType.Text, Resource.Text(Resource.Key.DataGrid_Title_SimpleValue), "SimpleValue", DataGridLength.Auto, MIN_COLUMN_WIDTH, true));
      foreach (DataGridColumn Column in DataGridColumns)
        dgStatistic.Columns.Add(Column);
      // Same scheme for StatisticDataTable, which FillStatisticDataGrid replaces with a new
      // four-row collection on each call.
      dgStatistic.Bind(DataGrid.ItemsSourceProperty, new global::Avalonia.Data.Binding()
      {
        Mode = global::Avalonia.Data.BindingMode.TwoWay,
        Path = "StatisticDataTable"
      });
    }

    /// <summary>
    /// The data type index chooses the title suffix, the value column header and the row models'
    /// type. PostId chooses the post preselected in the combo box.
    /// </summary>
    public Dialog_DifferenceIntegralCurve(int HydroDataTypeIndex, Guid PostId, HydroDataBaseViewModel hydroDataBaseViewModel) : base()
    {
      this.Title = Resource.Text(Resource.Key.Dialog_DifferenceIntegralCurve_Title) + ": " + HydroDataTypeName.GetByIndex(HydroDataTypeIndex);
      SelectedPostId = PostId;
      SelectedHydroDataTypeIndex = HydroDataTypeIndex;
      this.HydroDataBase = hydroDataBaseViewModel;
      this.Context = new DifferenceIntegralCurveDialogContextViewModel();
      this.DataContext = this.Context;
      int PostSelectedIndex = -1;
      // The outer loop only repeats the same search; the last post of the model (the order of
      // PostList) whose Id matches gives the index, and -1 stays when the station is absent.
      foreach (HydroPostViewModel post in hydroDataBaseViewModel.PostDataTable)
        for (int i = 0; i < hydroDataBaseViewModel.HydroDataBaseInstance.Posts.Count; i++)
          if (hydroDataBaseViewModel.HydroDataBaseInstance.Posts[i].GetId == SelectedPostId)
            PostSelectedIndex = i;
      // FillDifferenceIntegralCurve uses the combo box index directly as an index into
      // HydroDataBaseInstance.Posts, so PostList must list posts in that same order.
      cbPostSelector.ItemsSource = hydroDataBaseViewModel.PostList;
      cbPostSelector.VerticalAlignment = VerticalAlignment.Top;
      cbPostSelector.HorizontalAlignment = HorizontalAlignment.Stretch;
      cbPostSelector.Margin = new global::Avalonia.Thickness(5);
      cbPostSelector.SelectionChanged += PostSelectionChanged;
      // Assigning SelectedIndex the value it already holds raises no SelectionChanged, so in that
      // case (for instance both -1 when the post is not found) the fill is called directly.
      // Otherwise the assignment fills through PostSelectionChanged.
      if (cbPostSelector.SelectedIndex == PostSelectedIndex)
        FillDataGrids();
      else
        cbPostSelector.SelectedIndex = PostSelectedIndex;
      // Fresh grid instances are created here and placed in the layout. The row data lives in
      // Context, so these grids show it through their bindings.
      dgDifferenceIntegralCurve = new DataGrid();
      dgDifferenceIntegralCurve.Margin = new global::Avalonia.Thickness(5);
      dgDifferenceIntegralCurve.Name = "DataTypeTable";
      dgDifferenceIntegralCurve.HorizontalAlignment = HorizontalAlignment.Center;
      dgDifferenceIntegralCurve.VerticalAlignment = VerticalAlignment.Top;
      dgDifferenceIntegralCurve.AutoGenerateColumns = false;
      dgDifferenceIntegralCurve.GridLinesVisibility = DataGridGridLinesVisibility.All;
      dgDifferenceIntegralCurve.HorizontalScrollBarVisibility = global::Avalonia.Controls.Primitives.ScrollBarVisibility.Auto;
      dgDifferenceIntegralCurve.VerticalScrollBarVisibility = global::Avalonia.Controls.Primitives.ScrollBarVisibility.Auto;
      dgDifferenceIntegralCurve.CanUserReorderColumns = false;
      dgDifferenceIntegralCurve.CanUserResizeColumns = true;
      dgDifferenceIntegralCurve.CanUserSortColumns = true;
      ConstructDifferenceIntegralCurveDataGrid(HydroDataTypeName.GetDataGridTableHeader(HydroDataTypeIndex));
      dgDifferenceIntegralCurve.BeginningEdit += OnDifferenceIntegralCurveBeginningEdit;
      dgStatistic = new DataGrid();
      dgStatistic.Name = "StatisticTable";
      dgStatistic.Margin = new global::Avalonia.Thickness(5);
      dgStatistic.HorizontalAlignment = HorizontalAlignment.Left;
      dgStatistic.VerticalAlignment = VerticalAlignment.Top;
      dgStatistic.AutoGenerateColumns = false;
      dgStatistic.GridLinesVisibility = DataGridGridLinesVisibility.All;
      dgStatistic.HorizontalScrollBarVisibility = global::Avalonia.Controls.Primitives.ScrollBarVisibility.Auto;
      dgStatistic.VerticalScrollBarVisibility = global::Avalonia.Controls.Primitives.ScrollBarVisibility.Auto;
      dgStatistic.CanUserReorderColumns = false;
      dgStatistic.CanUserResizeColumns = true;
      dgStatistic.CanUserSortColumns = true;
      ConstructStatisticDataGrid();
      // Both tables are filled again once both grids are configured and bound.
      FillDifferenceIntegralCurve();
      FillStatisticDataGrid();
      gbPostSelector = new GroupBox();
      gbPostSelector.Header = Resource.Text(Resource.Key.GroupBox_PostSelector_Title);
      gbPostSelector.Margin = new global::Avalonia.Thickness(5);
      gbPostSelector.HorizontalAlignment = HorizontalAlignment.Stretch;
      gbPostSelector.VerticalAlignment = VerticalAlignment.Top;
      gbPostSelector.Content = cbPostSelector;
      // Two equal star columns hold the post selector on the left and the statistics grid on the
      // right. ConfiguredGrid takes columns then rows, and Fill takes the control, then column,
      // then row.
      ConfiguredGrid StatisticPanel = new ConfiguredGrid(2, 1);
      StatisticPanel.SetColumnWidth(0, new GridLength(50, GridUnitType.Star));
      StatisticPanel.SetColumnWidth(1, new GridLength(50, GridUnitType.Star));
      ConfiguredGrid SelectPostPanel = new ConfiguredGrid(1, 1);
      SelectPostPanel.HorizontalAlignment = HorizontalAlignment.Stretch;
      SelectPostPanel.Fill(gbPostSelector, 0, 0);
      StatisticPanel.Fill(SelectPostPanel, 0, 0);
      StatisticPanel.Fill(dgStatistic, 1, 0);
      SomeButton btnCancel = new SomeButton(DialogCloseResult.Close, "");
      btnCancel.Click += btnCancelOnClick;
      // Основная конструкция
      ConfiguredGrid octContent = new ConfiguredGrid(3, 5);
      // Колонки
      octContent.SetColumnWidth(0, new GridLength(1, GridUnitType.Star));
      // The middle column gets 98 of 100 star parts, leaving thin side margins. Rows split the
      // same way, 1/98/1, around the curve table, with auto rows for the top panel and the close
      // button.
      octContent.SetColumnWidth(1, new GridLength(98, GridUnitType.Star));
      octContent.SetColumnWidth(2, new GridLength(1, GridUnitType.Star));
      // Строки
      octContent.SetRowHeight(0, GridLength.Auto);
      octContent.SetRowHeight(1, new GridLength(1, GridUnitType.Star));
      octContent.SetRowHeight(2, new GridLength(98, GridUnitType.Star));
      octContent.SetRowHeight(3, new GridLength(1, GridUnitType.Star));
      octContent.SetRowHeight(4, GridLength.Auto);
      // StatisticPanel
      octContent.Fill(StatisticPanel, 1, 0);
      // Таблица кривой
      octContent.Fill(dgDifferenceIntegralCurve, 1, 2);
      // Кнопка закрытия
      octContent.Fill(btnCancel, 1, 4);
      if (this.Screens.Primary != null)
      {
        // WorkingArea is in physical pixels, so dividing by Scaling gives device-independent
        // units, and 90% of that is kept. Example: a working area 1080 pixels high at scaling 1.5
        // gives 720, and so a MaxHeight of 648.
        this.MaxHeight = this.Screens.Primary.WorkingArea.Height / this.Screens.Primary.Scaling * 0.9;
        this.MaxWidth = this.Screens.Primary.WorkingArea.Width / this.Screens.Primary.Scaling * 0.9;
      }
      this.Content = octContent;
    }

    /// <summary>
    /// Обработчик начала редактирования таблицы кривой
    /// </summary>
    private void OnDifferenceIntegralCurveBeginningEdit(object sender, global::Avalonia.Controls.DataGridBeginningEditEventArgs args)
    {
      // Only the Selected column is handled here. The value is toggled in code and the edit is
      // cancelled, so the checkbox cell never enters edit mode and every selection change goes
      // through the recalculation. Rows without a value (NaN) cannot be toggled, and edits in
      // other columns are left to proceed.
      if (!DifferenceIntegralCurveEditProcessing)
      {
        DifferenceIntegralCurveEditProcessing = true;
        if (args.Row.DataContext is DifferenceIntegralCurveViewModel)
        {
          DifferenceIntegralCurveViewModel Datarow = args.Row.DataContext as DifferenceIntegralCurveViewModel;
          // Переключение выбранности года
          if (Datarow != null && ((global::Avalonia.Data.Binding)args.Column.ClipboardContentBinding).Path == "Selected")
          {
            // Нельзя изменить, если нет данных
            if (Double.IsNaN(Datarow.GetActualValue))
              args.Cancel = true;
            else
            {
              // Снять выделенность
              if (Datarow.Selected)
                Datarow.Selected = false;
              // Установить
              else
                Datarow.Selected = true;
              args.Cancel = true;
              // The line is recomputed before the statistics because FillStatisticDataGrid reads
              // ActualHydroDataLine.
              RefreshHydroDataLine();
              FillStatisticDataGrid();
            }
          }
        }
        // Cleared on every path through the handler, so the next BeginningEdit is processed again.
        DifferenceIntegralCurveEditProcessing = false;
      }
    }

    /// <summary>
    /// Заполнение статистики
    /// </summary>
    private void FillStatisticDataGrid()
    {
      // The statistics table always gets the same four rows in the same order. Only their values
      // depend on whether a post is selected.
      StatisticViewModel NumberOfRecord = new StatisticViewModel();
      NumberOfRecord.PropertyName = Resource.Text(Resource.Key.DataGrid_PropertyName_TotalCount);
      StatisticViewModel StatisticViewModelEvaluationCount = new StatisticViewModel();
      StatisticViewModelEvaluationCount.PropertyName = Resource.Text(Resource.Key.DataGrid_PropertyName_EvaluationCount);
      StatisticViewModel StatisticViewModelAverage = new StatisticViewModel();
      StatisticViewModelAverage.PropertyName = Resource.Text(Resource.Key.DataGrid_PropertyName_Average);
      StatisticViewModel StatisticViewModelCv = new StatisticViewModel();
      StatisticViewModelCv.PropertyName = Resource.Text(Resource.Key.DataGrid_PropertyName_Cv);
      if (cbPostSelector.SelectedIndex < 0)
      {
        NumberOfRecord.SimpleValue = String.Empty;
        StatisticViewModelEvaluationCount.SimpleValue = String.Empty;
        StatisticViewModelAverage.SimpleValue = String.Empty;
        StatisticViewModelCv.SimpleValue = String.Empty;
      }
      else
      {
        int NumberOfRecordValue = 0;
        // The total counts every row with a value, selected or not. The evaluation count comes
        // from ActualHydroDataLine, which was built only from selected rows.
        foreach (DifferenceIntegralCurveViewModel item in Context.DifferenceIntegralCurveDataTable)
          if (!Double.IsNaN(item.GetActualValue))
            NumberOfRecordValue++;
        NumberOfRecord.SimpleValue = NumberOfRecordValue.ToString();
        StatisticViewModelEvaluationCount.SimpleValue = ActualHydroDataLine.ActualDataCount.ToString();
        StatisticViewModelAverage.SimpleValue = Strings.GetStringFromDouble(ActualHydroDataLine.Average, Evaluations.GetDesiredTolerance(ActualHydroDataLine.Average, Resource.DesiredCapacity));
        StatisticViewModelCv.SimpleValue = Strings.GetStringFromDouble(ActualHydroDataLine.Cv, Evaluations.GetDesiredTolerance(ActualHydroDataLine.Cv, Resource.DesiredCapacity));
      }
      Context.StatisticDataTable = new System.Collections.ObjectModel.ObservableCollection<StatisticViewModel>();
      Context.StatisticDataTable.Add(NumberOfRecord);
      Context.StatisticDataTable.Add(StatisticViewModelEvaluationCount);
      Context.StatisticDataTable.Add(StatisticViewModelAverage);
      Context.StatisticDataTable.Add(StatisticViewModelCv);
    }

    /// <summary>
    /// Заполнение таблицы кривой интегральных разниц
    /// </summary>
    private void FillDifferenceIntegralCurve()
    {
      Context.DifferenceIntegralCurveDataTable = new System.Collections.ObjectModel.ObservableCollection<DifferenceIntegralCurveViewModel>();
      // The table stays empty when there is no database instance or the combo index falls outside
      // Posts. In that case RefreshHydroDataLine is not called, so ActualHydroDataLine keeps its
      // previous content.
      if (HydroDataBase.HydroDataBaseInstance != null && cbPostSelector.SelectedIndex >= 0 && cbPostSelector.SelectedIndex < HydroDataBase.HydroDataBaseInstance.Posts.Count)
      {
        SelectedPostId = HydroDataBase.HydroDataBaseInstance.Posts[cbPostSelector.SelectedIndex].GetId;
        // The Id taken by index is looked up again across all posts. Every post carrying that Id
        // contributes one row per entry of its ObservedData.
        foreach (HydroPost post in HydroDataBase.HydroDataBaseInstance.Posts)
          if (post.GetId == SelectedPostId)
            foreach (HydroDataSerie data in post.ObservedData)
            {
              DifferenceIntegralCurveViewModel Model = new DifferenceIntegralCurveViewModel(data, SelectedHydroDataTypeIndex);
              Context.DifferenceIntegralCurveDataTable.Add(Model);
            }
        // Recomputes Ki and the derived columns for the new rows, using each row model's own
        // Selected state.
        RefreshHydroDataLine();
      }
    }

    // Заполнить выходные таблицы
    private void FillDataGrids()
    {
      // The curve table goes first because it refreshes ActualHydroDataLine, which the statistics
      // then read.
      FillDifferenceIntegralCurve();
      FillStatisticDataGrid();
    }

    // Для замены таблиц при смене пункта наблюдений
    private void PostSelectionChanged(object sender, SelectionChangedEventArgs args) => FillDataGrids();

    // Закрыть без сохранения данных
    private void btnCancelOnClick(object sender, RoutedEventArgs args)
    {
      // CloseResult is set before Close so that the caller reads Close as the outcome.
      this.CloseResult = DialogCloseResult.Close;
      this.Close();
    }
  }
}
