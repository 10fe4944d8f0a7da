/*
 * Fills the gaps in one hydrological data series of a chosen target post. It estimates them by
 * linear regression on other posts used as analogs, and it can write the results into the target
 * post's prolonged data. The constructor copies the correlation limits from the database view
 * model and builds the analog table from that model's posts. It then builds three grids bound by
 * path to a shared context view model and calls FillProlongActionDataGrid. That method compares
 * every post with the target, keeps the selected analogs as comparators and creates one row per
 * year. CalcRegressionEquation then picks an analog for each missing year and refreshes the
 * statistics through FillStatisticDataGrid. Edits in both editable grids are cancelled and applied
 * in code. A new target, new limits or a return to the first tab rebuilds the tables from scratch.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Data;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Threading;
using Zenravo.Common;
using Zenravo.Common.StringHandle;
using Zenravo.Common.UIControls;
using Zenravo.HydroMaster.Avalonia.ViewModels;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Zenravo.HydroMaster.Avalonia.Views
{
    /// <summary>
    /// Класс диалогового окна оператора заполнения пропусков в гидрологических данных указанного поста.
    /// </summary>
    public class Dialog_ProlongDataAction : WindowDLG
    {
        /** Поля элементов оформления диалогового окна*/
        /// <summary>
        /// Поле контейнера группы настроек поста.
        /// </summary>
        private GroupBox gbTargetPostSelector = new GroupBox(); 
        /// <summary>
        /// Поле комбо-бокса выбора поста.
        /// </summary>
        private ComboBox cbTargetPostSelector = new ComboBox();
        /// <summary>
        /// Поле первой таблицы DataGrid со сводкой результатов оформления пропусков.
        /// </summary>
        private DataGrid dgProlongDataAction = new DataGrid();
        /// <summary>
        /// Поле второй таблицы DataGrid - сводки статистических критериев адекватности.
        /// </summary>
        private DataGrid dgStatistic = new DataGrid();
        /// <summary>
        /// Поле третьей таблицы DataGrid информации о корреляции целевого поста и аналогов.
        /// </summary>
        private DataGrid dgAnalogPostList = new DataGrid();
        /// <summary>
        /// Поле кнопки "Закрыть" диалогового окна.
        /// </summary>
        private readonly SomeButton btnClose = new SomeButton(DialogCloseResult.Close, string.Empty);
        /// <summary>
        /// Поле кнопки выбора настроек БД.
        /// </summary>
        private readonly SomeButton btnConditions = new SomeButton(Resource.Text(Resource.Key.Button_Conditions), Resource.Text(Resource.Key.Button_Conditions_ToolTip));
        /// <summary>
        /// Поле кнопки сохранения оформленных пропусков в базу данных.
        /// </summary>
        private readonly SomeButton btnSaveProlongedValues = new SomeButton(Resource.Text(Resource.Key.Button_SaveProlongedValues), Resource.Text(Resource.Key.Button_SaveProlongedValues_ToolTip));
        /// <summary>
        /// Поле панели TabControl с 2 вкладками: одна вкладка - сводка результатов оформления, вторая вкладка - расширение габлицы аналогов.
        /// </summary>
        private TabControl tcMain = new TabControl();

        /** Константы-ограничения*/
        /// <summary>
        /// Константа минимальной ширины колонки таблиц DataGrid.
        /// </summary>
        private const double MIN_COLUMN_WIDTH = 65;
        /// <summary>
        /// Поле флага подтверждения сохранении оформленных пропусков в базу данных.
        /// </summary>
        private bool IsProlongedValuesSavedIntoDataBase = false;
        /// <summary>
        /// Минимальное значение коэффициента корреляции.
        /// </summary>
        private double MinR = 0.7;
        /// <summary>
        /// Минимальный размер общего периода наблюдений поста и целевого поста.
        /// </summary>
        private int MinCommonPeriod = 6;
        /// <summary>
        /// Максимальное допустимое значение относительной среднеквадратичной ошибка оформленных пропусков.
        /// </summary>
        private double MaxRelativeError = 50;

        /** Поля класса диалогового окна*/
        /// <summary>
        /// Поле контекста базы данных гидрологических наблюдений.
        /// </summary>
        private readonly HydroDataBaseViewModel HydroDataBase;
        /// <summary>
        /// Поле контекста представления УИ диалогового окна.
        /// </summary>
        private readonly ProlongDataActionDialogContextViewModel Context;
        /// <summary>
        /// Поле целевой (заполяемой) серии пост.
        /// </summary>
        private HydroDataLine TargetHydroDataLine = new HydroDataLine();
        /// <summary>
        /// Поле "One-Д" индекса типа гидрологических наблюдений кодом значения типа из списка значений набора сервиса HCD.
        /// </summary>
        private readonly int SelectedHydroDataTypeIndex = -1;
        /// <summary>
        /// Поле идентификатора целевого поста.
        /// </summary>
        private Guid TargetPostId = Guid.Empty;

        /**
        * Методы построение DataGrid для трёх вкладок
        * 
        */
        /// <summary>
        /// Построитель первой таблицы DataGrid - оформление пропусков.
        /// </summary>
        /// <param name="DataGridHeader">Заголовок таблицы.</param>
        public void ConstructProlongDataActionDataGrid(string DataGridHeader)
        {
            // The columns are collected first and added in list order, which fixes their
            // left-to-right order in the grid. The third argument of each call is the name of the
            // row property the column shows; these names match the properties of
            // ProlongDataActionViewModel that CalcRegressionEquation fills.
            List<DataGridColumn> columns = new List<DataGridColumn>();

            columns.Add(DataGridColumnConstructor.GetColumn(DataGridColumnConstructor.DataGridColumnType.Template,
                Resource.Text(Resource.Key.DataGrid_Title_Year),
                "Year",
                string.Empty,
                string.Empty,
                string.Empty,
                "FontWeight",
                DataGridLength.SizeToCells,
                MIN_COLUMN_WIDTH,
                true));

            // Unlike most columns, this one gets false as its last argument, as does the
            // ProlongSelected checkbox below. These are the two columns whose edits
            // OnProlongDataActionBeginningEdit intercepts, and it recognises them by the path
            // strings "AnalogPostCode" and "ProlongSelected", so renaming a path here also means
            // changing it there.
            columns.Add(DataGridColumnConstructor.GetColumn(DataGridColumnConstructor.DataGridColumnType.Template,
                Resource.Text(Resource.Key.DataGrid_Title_AnalogPostCode),
                "AnalogPostCode",
                string.Empty,
                string.Empty,
                string.Empty,
                "FontWeight",
                DataGridLength.SizeToCells,
                MIN_COLUMN_WIDTH,
                false));

            // AnalogValue is filled for every missing year that has a usable analog, even when the
            // year is not ticked for prolongation. The ProlongSelected edit check relies on this:
            // a row whose analog value is empty cannot be ticked.
            columns.Add(DataGridColumnConstructor.GetColumn(DataGridColumnConstructor.DataGridColumnType.Template,
                Resource.Text(Resource.Key.DataGrid_Title_AnalogPostValue),
                "AnalogValue",
                string.Empty,
                string.Empty,
                string.Empty,
                "FontWeight",
                DataGridLength.Auto,
                MIN_COLUMN_WIDTH,
                true));

            columns.Add(DataGridColumnConstructor.GetColumn(DataGridColumnConstructor.DataGridColumnType.Template,
                Resource.Text(Resource.Key.DataGrid_Title_TargetPostValue),
                "TargetValue",
                string.Empty,
                string.Empty,
                string.Empty,
                "FontWeight",
                DataGridLength.Auto,
                MIN_COLUMN_WIDTH,
                true));

            // The CheckBox overload takes fewer arguments than the template overload, so this
            // column gets no font-weight binding name.
            columns.Add(DataGridColumnConstructor.GetColumn(DataGridColumnConstructor.DataGridColumnType.CheckBox,
                Resource.Text(Resource.Key.DataGrid_Title_ProlongSelected),
                "ProlongSelected",
                DataGridLength.Auto,
                MIN_COLUMN_WIDTH,
                false));

            // ProlongedValue, ErrorAbs and ErrorPercent stay empty until the row's ProlongSelected
            // flag is set. CalcRegressionEquation writes them only for ticked rows.
            columns.Add(DataGridColumnConstructor.GetColumn(DataGridColumnConstructor.DataGridColumnType.Template,
                Resource.Text(Resource.Key.DataGrid_Title_ProlongedValue),
                "ProlongedValue",
                string.Empty,
                string.Empty,
                string.Empty,
                "FontWeight",
                DataGridLength.Auto,
                MIN_COLUMN_WIDTH,
                true));

            columns.Add(DataGridColumnConstructor.GetColumn(DataGridColumnConstructor.DataGridColumnType.Template,
                Resource.Text(Resource.Key.DataGrid_Title_Error),
                "ErrorAbs",
                string.Empty,
                string.Empty,
                string.Empty,
                "FontWeight",
                DataGridLength.Auto,
                MIN_COLUMN_WIDTH,
                true));

            // The ErrorPercent column alone passes a fourth string,
            // "CellColorErrorPercentForeground", where the other template columns pass an empty
            // string.
            columns.Add(DataGridColumnConstructor.GetColumn(DataGridColumnConstructor.DataGridColumnType.Template,
                Resource.Text(Resource.Key.DataGrid_Title_ErrorPercent),
                "ErrorPercent",
                "CellColorErrorPercentForeground",
                string.Empty,
                string.Empty,
                "FontWeight",
                DataGridLength.Auto,
                MIN_COLUMN_WIDTH,
                true));

            // Columns are appended to the grid's own collection, so this method must run once,
            // after the constructor has created the final DataGrid instance; a second call would
            // add the columns again.
            foreach (DataGridColumn dataGridColumn in columns)
            {
                dgProlongDataAction.Columns.Add(dataGridColumn);
            }

            // The path is resolved against the window's DataContext, which the constructor sets to
            // Context, so the grid shows whichever collection Context.ProlongActionDataTable
            // holds. FillProlongActionDataGrid replaces that collection with a new one on every
            // rebuild rather than clearing it.
            Binding Bind_dgProlongDataActionElements = new Binding
            {
                Path = "ProlongActionDataTable",
                Mode = BindingMode.TwoWay
            };
            dgProlongDataAction.Bind(DataGrid.ItemsSourceProperty, Bind_dgProlongDataActionElements);
        }

        /// <summary>
        /// Построитель второй таблицы DataGrid - сводки статистических критериев адекватности.
        /// </summary>
        public void ConstructStatisticDataGrid()
        {
            // The statistics grid has just two text columns, a name and a value.
            // FillStatisticDataGrid supplies its six rows.
            List<DataGridColumn> columns = new List<DataGridColumn>();

            columns.Add(DataGridColumnConstructor.GetColumn(DataGridColumnConstructor.DataGridColumnType.Text,
                Resource.Text(Resource.Key.DataGrid_Title_PropertyName),
                "PropertyName",
                DataGridLength.Auto,
                MIN_COLUMN_WIDTH,
                true));

            columns.Add(DataGridColumnConstructor.GetColumn(DataGridColumnConstructor.DataGridColumnType.Text,
                Resource.Text(Resource.Key.DataGrid_Title_SimpleValue),
                "SimpleValue",
                DataGridLength.Auto,
                MIN_COLUMN_WIDTH,
                true));

            foreach (DataGridColumn dataGridColumn in columns)
            {
                dgStatistic.Columns.Add(dataGridColumn);
            }

            // StatisticDataTable is replaced as a whole each time FillStatisticDataGrid runs, so
            // the grid is bound to the property path rather than to one collection instance.
            Binding Bind_dgStatisticElements = new Binding
            {
                Path = "StatisticDataTable",
                Mode = BindingMode.TwoWay
            };
            dgStatistic.Bind(DataGrid.ItemsSourceProperty, Bind_dgStatisticElements);
        }

        /// <summary>
        /// Построитель третьей таблицы DataGrid - информации о корреляции целевого поста и аналогов.
        /// </summary>
        public void ConstructAnalogPostDataGrid()
        {
            List<DataGridColumn> columns = new List<DataGridColumn>();

            // The Selected checkbox is the only column here with false as its last argument.
            // OnAnalogPostListBeginningEdit finds it by the path "Selected" and applies the toggle
            // itself after checking the limits.
            columns.Add(DataGridColumnConstructor.GetColumn(DataGridColumnConstructor.DataGridColumnType.CheckBox,
                Resource.Text(Resource.Key.DataGrid_Title_Selected),
                "Selected",
                string.Empty,
                string.Empty,
                string.Empty,
                "FontWeight",
                DataGridLength.SizeToHeader,
                MIN_COLUMN_WIDTH,
                false));

            // The header texts of the PostCode and PostName columns are also compared in
            // OnProlongDataActionBeginningEdit to add up the widths that size the analog picker. A
            // change to these resource keys or header types changes that width.
            columns.Add(DataGridColumnConstructor.GetColumn(DataGridColumnConstructor.DataGridColumnType.Template,
                Resource.Text(Resource.Key.DataGrid_Title_PostCode),
                "Code",
                string.Empty,
                string.Empty,
                string.Empty,
                "FontWeight",
                DataGridLength.SizeToHeader,
                MIN_COLUMN_WIDTH,
                true));

            columns.Add(DataGridColumnConstructor.GetColumn(DataGridColumnConstructor.DataGridColumnType.Template,
                Resource.Text(Resource.Key.DataGrid_Title_PostName),
                "PostName",
                string.Empty,
                string.Empty,
                string.Empty,
                "FontWeight",
                DataGridLength.SizeToCells,
                MIN_COLUMN_WIDTH,
                true));

            columns.Add(DataGridColumnConstructor.GetColumn(DataGridColumnConstructor.DataGridColumnType.Template,
                Resource.Text(Resource.Key.DataGrid_Title_DrainageArea),
                "DrainageArea",
                string.Empty,
                string.Empty,
                string.Empty,
                "FontWeight",
                DataGridLength.Auto,
                MIN_COLUMN_WIDTH,
                true));

            // R is held in the row as formatted text, while the edit handler reads the numeric
            // GetR value of the same row when deciding whether the analog may be ticked.
            columns.Add(DataGridColumnConstructor.GetColumn(DataGridColumnConstructor.DataGridColumnType.Template,
                Resource.Text(Resource.Key.DataGrid_PropertyName_R),
                "R",
                string.Empty,
                string.Empty,
                string.Empty,
                "FontWeight",
                DataGridLength.Auto,
                MIN_COLUMN_WIDTH,
                true));

            columns.Add(DataGridColumnConstructor.GetColumn(DataGridColumnConstructor.DataGridColumnType.Template,
                Resource.Text(Resource.Key.DataGrid_PropertyName_CommonObservationPeriod),
                "CommonObservationPeriod",
                string.Empty,
                string.Empty,
                string.Empty,
                "FontWeight",
                DataGridLength.Auto,
                MIN_COLUMN_WIDTH,
                true));

            columns.Add(DataGridColumnConstructor.GetColumn(DataGridColumnConstructor.DataGridColumnType.Template,
                Resource.Text(Resource.Key.DataGrid_PropertyName_ExtraPeriod),
                "ExtraPeriod",
                string.Empty,
                string.Empty,
                string.Empty,
                "FontWeight",
                DataGridLength.Auto,
                MIN_COLUMN_WIDTH,
                true));

            // The regression equation text comes from SetRegressionEquation, which
            // FillProlongActionDataGrid calls with the comparator's a and b coefficients. It
            // passes NaN for both when the comparison is invalid.
            columns.Add(DataGridColumnConstructor.GetColumn(DataGridColumnConstructor.DataGridColumnType.Template,
                Resource.Text(Resource.Key.DataGrid_PropertyName_RegressionEquation),
                "RegressionEquation",
                string.Empty,
                string.Empty,
                string.Empty,
                "FontWeight",
                DataGridLength.Auto,
                MIN_COLUMN_WIDTH,
                true));

            foreach (DataGridColumn dataGridColumn in columns)
            {
                dgAnalogPostList.Columns.Add(dataGridColumn);
            }

            // AnalogPostList is created once in the constructor and then only updated in place, so
            // the Selected ticks in this grid survive rebuilds of the year table.
            Binding Bind_dgAnalogPostListElements = new Binding
            {
                Path = "AnalogPostList",
                Mode = BindingMode.TwoWay
            };
            dgAnalogPostList.Bind(DataGrid.ItemsSourceProperty, Bind_dgAnalogPostListElements);
        }

        /// <summary>
        /// Конструктор диалогового окна.
        /// </summary>
        /// <param name="HydroDataTypeIndex">"One-Д" индекса типа гидрологических наблюдений кодом значения типа из списка значений набора сервиса HCD.</param>
        /// <param name="PostId">Глобальный идентификатор записи поста в базы данных.</param>
        /// <param name="hydroDataBaseViewModel">Контекст базы данных гидрологических наблюдений.</param>
        public Dialog_ProlongDataAction(int HydroDataTypeIndex, Guid PostId, HydroDataBaseViewModel hydroDataBaseViewModel)
        {
            // The window title joins the dialog caption with the name of the selected data type,
            // so one dialog class serves every data type.
            Title = Resource.Text(Resource.Key.Dialog_ProlongData_Title) + ": " + HydroDataTypeName.GetByIndex(HydroDataTypeIndex);
            TargetPostId = PostId;
            SelectedHydroDataTypeIndex = HydroDataTypeIndex;

            HydroDataBase = hydroDataBaseViewModel;
            // CheckUpPostList runs before the limits are read and before the post lists are used
            // by the loops below.
            HydroDataBase.CheckUpPostList();
            // These three values replace the field defaults of 0.7, 6 and 50. From here on the
            // dialog keeps its own copies, which change only through the Conditions button.
            MinR = HydroDataBase.MinR;
            MinCommonPeriod = HydroDataBase.MinCommonPeriod;
            MaxRelativeError = HydroDataBase.MaxRelativeError;

            // Context must exist and be set as DataContext before the grids are built, because
            // their ItemsSource bindings resolve the path strings against it.
            Context = new ProlongDataActionDialogContextViewModel();
            DataContext = Context;

            int TargetSelectedIndex = -1;
            // The outer loop only repeats the same search, so the result is the last index whose
            // Id matches the target in the model's post list, which PostList is built from. If
            // nothing matches, the index stays at -1 and the combo box starts with no selection.
            foreach (HydroPostViewModel hydroPost in hydroDataBaseViewModel.PostDataTable)
            {
                for (int i = 0; i < hydroDataBaseViewModel.HydroDataBaseInstance.Posts.Count; i++)
                {
                    if (hydroDataBaseViewModel.HydroDataBaseInstance.Posts[i].GetId == TargetPostId)
                    {
                        TargetSelectedIndex = i;
                    }
                }
            }

            // The combo box lists PostList, and its index is read as an index into
            // HydroDataBaseInstance.Posts. The handler is attached before the initial index is
            // set.
            cbTargetPostSelector.ItemsSource = hydroDataBaseViewModel.PostList;
            cbTargetPostSelector.VerticalAlignment = VerticalAlignment.Top;
            cbTargetPostSelector.HorizontalAlignment = HorizontalAlignment.Stretch;
            cbTargetPostSelector.Margin = new Thickness(5);
            cbTargetPostSelector.SelectionChanged += PostSelectionChanged;
            cbTargetPostSelector.SelectedIndex = TargetSelectedIndex;

            // Each post of PostDataTable gets its own analog row, and the row takes that post's
            // Selected flag, so the analogs start out as they are ticked in the main table.
            // Selected is a bool copied by value, so ticking here changes only these rows.
            Context.AnalogPostList = new ObservableCollection<ProlongDataActionAnalogPostListViewModel>();

            foreach (HydroPostViewModel hydroPost in hydroDataBaseViewModel.PostDataTable)
            {
                ProlongDataActionAnalogPostListViewModel prolongDataActionAnalogPostList = new ProlongDataActionAnalogPostListViewModel();
                prolongDataActionAnalogPostList.Selected = hydroPost.Selected;
                prolongDataActionAnalogPostList.Code = hydroPost.Code;
                prolongDataActionAnalogPostList.Id = hydroPost.Id;
                prolongDataActionAnalogPostList.PostName = hydroPost.PostName;
                prolongDataActionAnalogPostList.DrainageArea = hydroPost.DrainageArea;

                Context.AnalogPostList.Add(prolongDataActionAnalogPostList);
            }

            // The three grids are created again here, replacing the instances from the field
            // initialisers. The Construct methods must run after this step, because they add
            // columns to whatever instance the field holds at that moment.
            dgAnalogPostList = new DataGrid();
            dgAnalogPostList.Margin = new Thickness(5);
            dgAnalogPostList.Name = "ProlongDataAction";
            dgAnalogPostList.HorizontalAlignment = HorizontalAlignment.Center;
            dgAnalogPostList.VerticalAlignment = VerticalAlignment.Top;
            dgAnalogPostList.AutoGenerateColumns = false;
            dgAnalogPostList.GridLinesVisibility = DataGridGridLinesVisibility.All;
            dgAnalogPostList.HorizontalScrollBarVisibility = ScrollBarVisibility.Auto;
            dgAnalogPostList.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
            dgAnalogPostList.CanUserReorderColumns = false;
            dgAnalogPostList.CanUserResizeColumns = true;
            dgAnalogPostList.CanUserSortColumns = true;
            // BeginningEdit is where every change to the Selected column is decided. The handler
            // cancels the grid's own edit and toggles the flag in code.
            dgAnalogPostList.BeginningEdit += OnAnalogPostListBeginningEdit;
            ConstructAnalogPostDataGrid();

            dgProlongDataAction = new DataGrid();
            dgProlongDataAction.Margin = new Thickness(5);
            dgProlongDataAction.Name = "ProlongDataAction";
            dgProlongDataAction.HorizontalAlignment = HorizontalAlignment.Center;
            dgProlongDataAction.VerticalAlignment = VerticalAlignment.Top;
            dgProlongDataAction.AutoGenerateColumns = false;
            dgProlongDataAction.GridLinesVisibility = DataGridGridLinesVisibility.All;
            dgProlongDataAction.HorizontalScrollBarVisibility = ScrollBarVisibility.Auto;
            dgProlongDataAction.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
            dgProlongDataAction.CanUserReorderColumns = false;
            dgProlongDataAction.CanUserResizeColumns = true;
            dgProlongDataAction.CanUserSortColumns = true;
            ConstructProlongDataActionDataGrid(HydroDataTypeName.GetDataGridTableHeader(HydroDataTypeIndex));
            // The handler is attached after the columns are built. It intercepts the
            // ProlongSelected and AnalogPostCode cells by their binding paths.
            dgProlongDataAction.BeginningEdit += OnProlongDataActionBeginningEdit;

            dgStatistic = new DataGrid();
            dgStatistic.Name = "StatisticTable";
            dgStatistic.Margin = new Thickness(5);
            dgStatistic.HorizontalAlignment = HorizontalAlignment.Left;
            dgStatistic.VerticalAlignment = VerticalAlignment.Top;
            dgStatistic.AutoGenerateColumns = false;
            dgStatistic.GridLinesVisibility = DataGridGridLinesVisibility.All;
            dgStatistic.HorizontalScrollBarVisibility = ScrollBarVisibility.Auto;
            dgStatistic.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
            dgStatistic.CanUserReorderColumns = false;
            dgStatistic.CanUserResizeColumns = true;
            dgStatistic.CanUserSortColumns = true;
            // Column construction for the statistics grid has to come before the first fill below,
            // which ends by filling this table.
            ConstructStatisticDataGrid();

            // This first fill needs all three grids and the analog rows to exist. It builds the
            // comparators and the year rows, runs the regression and fills the statistics.
            FillProlongActionDataGrid();

            tcMain.VerticalAlignment = VerticalAlignment.Stretch;
            tcMain.HorizontalAlignment = HorizontalAlignment.Center;
            // Tab order matters. OnTabSelectionChanged treats index 0 as the prolongation tab and
            // any other index as the analog tab.
            tcMain.SelectionChanged += OnTabSelectionChanged;

            TabItem tabItemProlongAction = new TabItem();
            TextBlock textBlockProlongAction = new TextBlock();
            textBlockProlongAction.Text = Resource.Text(Resource.Key.Tab_Header_ProlongAction);
            tabItemProlongAction.Header = textBlockProlongAction;

            TabItem tabItemAnalogPostList = new TabItem();
            TextBlock textBlockAnalogPostList = new TextBlock();
            textBlockAnalogPostList.Text = Resource.Text(Resource.Key.Tab_Header_AnalogPostList);
            tabItemAnalogPostList.Header = textBlockAnalogPostList;

            // The prolongation tab is added first, so it has index 0 and is the one shown when the
            // window opens.
            tcMain.Items.Add(tabItemProlongAction);
            tcMain.Items.Add(tabItemAnalogPostList);

            // ConfiguredGrid takes the column count first and the row count second, and Fill takes
            // a column and then a row. Star sizes of 1:98:1 leave a thin border and put the analog
            // grid in the middle cell.
            ConfiguredGrid analogPostListGrid = new ConfiguredGrid(3, 3);
            analogPostListGrid.SetRowHeight(0, new GridLength(1, GridUnitType.Star));
            analogPostListGrid.SetRowHeight(1, new GridLength(98, GridUnitType.Star));
            analogPostListGrid.SetRowHeight(2, new GridLength(1, GridUnitType.Star));

            analogPostListGrid.SetColumnWidth(0, new GridLength(1, GridUnitType.Star));
            analogPostListGrid.SetColumnWidth(1, new GridLength(98, GridUnitType.Star));
            analogPostListGrid.SetColumnWidth(2, new GridLength(1, GridUnitType.Star));

            analogPostListGrid.Fill(dgAnalogPostList, 1, 1);

            tabItemAnalogPostList.Content = analogPostListGrid;

            // The group box is created again before use, replacing the instance from the field
            // initialiser, and it wraps the target post combo box.
            gbTargetPostSelector = new GroupBox();
            gbTargetPostSelector.Header = Resource.Text(Resource.Key.GroupBox_TargetPostSelector_Title);
            gbTargetPostSelector.Margin = new Thickness(5);
            gbTargetPostSelector.HorizontalAlignment = HorizontalAlignment.Stretch;
            gbTargetPostSelector.VerticalAlignment = VerticalAlignment.Top;
            gbTargetPostSelector.Content = cbTargetPostSelector;

            // The bottom panel holds only Save and Close. The Conditions button is placed on the
            // prolongation tab under the statistics instead.
            HorizontalPanel horizontalPanel = new HorizontalPanel(2);
            horizontalPanel.Fill(btnSaveProlongedValues, 0);
            horizontalPanel.Fill(btnClose, 1);

            btnConditions.Click += btnConditionsOnClick;

            // This grid is one auto-width column with four auto rows, stacking the target
            // selector, the statistics table and the Conditions button. The fourth row stays
            // empty.
            ConfiguredGrid postStatisticGrid = new ConfiguredGrid(1, 4);
            postStatisticGrid.SetColumnWidth(0, GridLength.Auto);
            postStatisticGrid.SetRowHeight(0, GridLength.Auto);
            postStatisticGrid.SetRowHeight(1, GridLength.Auto);
            postStatisticGrid.SetRowHeight(2, GridLength.Auto);
            postStatisticGrid.SetRowHeight(3, GridLength.Auto);

            postStatisticGrid.Fill(gbTargetPostSelector, 0, 0);
            postStatisticGrid.Fill(dgStatistic, 0, 1);
            postStatisticGrid.Fill(btnConditions, 0, 2);

            // The year table sits in the middle of three star rows (1:98:1), so it takes nearly
            // all of the height its cell gets.
            ConfiguredGrid prolongDataActionGrid = new ConfiguredGrid(1, 3);
            prolongDataActionGrid.SetColumnWidth(0, GridLength.Auto);
            prolongDataActionGrid.SetRowHeight(0, new GridLength(1, GridUnitType.Star));
            prolongDataActionGrid.SetRowHeight(1, new GridLength(98, GridUnitType.Star));
            prolongDataActionGrid.SetRowHeight(2, new GridLength(1, GridUnitType.Star));

            prolongDataActionGrid.Fill(dgProlongDataAction, 0, 1);

            btnClose.Click += btnCancelOnClick;
            btnSaveProlongedValues.Click += btnSaveProlongedValuesOnClick;

            // The left column holds the selector and statistics stack, and the right column holds
            // the year table, both in the middle row.
            ConfiguredGrid prolongActionTabGrid = new ConfiguredGrid(2, 3);
            prolongActionTabGrid.SetColumnWidth(0, GridLength.Auto);
            prolongActionTabGrid.SetColumnWidth(1, GridLength.Auto);
            prolongActionTabGrid.SetRowHeight(0, GridLength.Auto);
            prolongActionTabGrid.SetRowHeight(0, new GridLength(1, GridUnitType.Star));
            prolongActionTabGrid.SetRowHeight(1, new GridLength(98, GridUnitType.Star));
            prolongActionTabGrid.SetRowHeight(2, new GridLength(1, GridUnitType.Star));

            prolongActionTabGrid.Fill(postStatisticGrid, 0, 1);
            prolongActionTabGrid.Fill(prolongDataActionGrid, 1, 1);
            tabItemProlongAction.Content = prolongActionTabGrid;

            // The tab control takes all the height that is left, and the button panel takes an
            // auto-sized row at the bottom.
            ConfiguredGrid mainGrid = new ConfiguredGrid(1, 2);
            mainGrid.HorizontalAlignment = HorizontalAlignment.Center;
            mainGrid.SetColumnWidth(0, GridLength.Auto);
            mainGrid.SetRowHeight(0, new GridLength(100, GridUnitType.Star));
            mainGrid.SetRowHeight(1, GridLength.Auto);
            mainGrid.Fill(tcMain, 0, 0);
            mainGrid.Fill(horizontalPanel, 0, 1);

            // Without a primary screen the size caps are not set.
            if (Screens.Primary != null)
            {
                // WorkingArea is in device pixels, so dividing by Scaling gives device-independent
                // units before the 90% cap. For example, a work area of 1920×1040 at scaling 1.5
                // gives MaxWidth 1280 × 0.9 = 1152 and MaxHeight about 693.3 × 0.9 = 624.
                MaxHeight = Screens.Primary.WorkingArea.Height / Screens.Primary.Scaling * 0.9;
                MaxWidth = Screens.Primary.WorkingArea.Width / Screens.Primary.Scaling * 0.9;
            }
            Content = mainGrid;

            // The minimum size can only be taken after the first layout, so it is set from the
            // Loaded event rather than here.
            Loaded += OnLoaded;
        }

        /** Методы-обработчики событий объектов диалогового окна*/

        /// <summary>
        /// Загрузчик обработчиков кода выбоара БД настроек оформления пропусков.
        /// </summary>
        /// <param name="sender">Ссылка на кнопку btnConditions</param>
        /// <param name="args">Аргументы события</param>
        private async void btnConditionsOnClick(object? sender, RoutedEventArgs args)
        {
            // The settings dialog opens with the dialog's current limits. Nothing changes unless
            // it closes with OK.
            Dialog_HydroDataBaseSettings dlg = new Dialog_HydroDataBaseSettings(string.Empty, MinR, MinCommonPeriod, MaxRelativeError);
            await dlg.ShowDialog(this);
            if (dlg.CloseResult == DialogCloseResult.OK)
            {
                // The new limits are written into the database instance itself, so they also apply
                // outside this dialog.
                HydroDataBase.HydroDataBaseInstance.MinR = dlg.GetMinR.Value;
                HydroDataBase.HydroDataBaseInstance.MinCommonPeriod = dlg.GetMinCommonPeriod.Value;
                HydroDataBase.HydroDataBaseInstance.MaxRelativeError = dlg.GetMaxRelativeError.Value;
                HydroDataBase.HydroDataBaseInstance.CheckUpSettings();
                // The settings are part of the database, so it now has unsaved changes.
                // Настройки входят в базу данных, поэтому она теперь изменена.
                HydroDataBase.IsChanged = true;
                // The local copies are read back from the instance after CheckUpSettings, not from
                // the dialog, so any adjustment CheckUpSettings makes is what the tables use.
                MinR = HydroDataBase.HydroDataBaseInstance.MinR;
                MinCommonPeriod = HydroDataBase.HydroDataBaseInstance.MinCommonPeriod;
                MaxRelativeError = HydroDataBase.HydroDataBaseInstance.MaxRelativeError;

                // The rebuild applies the new limits. FillProlongActionDataGrid only ever clears
                // the Selected flags of analog rows, so raising a limit can untick analogs, and
                // lowering it again does not tick them back.
                FillProlongActionDataGrid();
            }
        }

        /// <summary>
        /// Обработчик вызываемый во время выбора вкладки панеди TabControl диалогового окна.
        /// </summary>
        /// <param name="sender">Ссылка на панель вкладок tcMain.</param>
        /// <param name="args">Аргументы события</param>
        private void OnTabSelectionChanged(object? sender, SelectionChangedEventArgs args)
        {
            // SelectionChanged is a bubbling routed event in Avalonia, so changes in the nested
            // combo box or grids can reach this handler. Casting the source to TabControl ignores
            // those events. The RemovedItems check skips the first selection, when no tab was
            // selected before.
            TabControl? tabControl = args.Source as TabControl;
            if (args.RemovedItems.Count > 0 && tabControl != null)
            {
                // Coming back to the prolongation tab rebuilds the year table from the analog
                // ticks made on the other tab. For example, ticking one more analog and returning
                // widens the year range if that analog has earlier or later data.
                if (tabControl.SelectedIndex == 0)
                {
                    btnClose.IsEnabled = true;
                    btnSaveProlongedValues.IsEnabled = true;
                    FillProlongActionDataGrid();
                }
                else
                {
                    // While the analog tab is open, Save and Close are disabled, so results are
                    // never saved before the year table has been rebuilt from the current analog
                    // choice.
                    btnClose.IsEnabled = false;
                    btnSaveProlongedValues.IsEnabled = false;
                }
            }
        }

        /// <summary>
        /// Загрузчик кода визуального редактирования ячеек таблицы аналогов.
        /// </summary>
        /// <param name="sender">Ссылка на таблицу dgAnalogPostList</param>
        /// <param name="args">Аргументы события</param>
        private bool AnalogPostListEditProcessing = false;
        /// <summary>
        /// The flag makes a BeginningEdit raised while an earlier call of this handler is still
        /// awaiting a message dialog skip the body. The flag is cleared again at the end of the
        /// body.
        /// </summary>
        private async void OnAnalogPostListBeginningEdit(object? sender, DataGridBeginningEditEventArgs args)
        {
            if (!AnalogPostListEditProcessing)
            {
                AnalogPostListEditProcessing = true;
                if (args.Row.DataContext is ProlongDataActionAnalogPostListViewModel)
                {
                    ProlongDataActionAnalogPostListViewModel? itemRow = args.Row.DataContext as ProlongDataActionAnalogPostListViewModel;
                    if (itemRow != null)
                    {
                        // The column is identified by its binding path, not by its index or
                        // header, so the path must match the "Selected" string given in
                        // ConstructAnalogPostDataGrid.
                        Binding? bind = args.Column.ClipboardContentBinding as Binding;
                        if (bind != null && bind.Path == "Selected")
                        {
                            // The edit is always cancelled, before any await: once the handler
                            // awaits, the grid has already started the edit. The Selected flag is
                            // never changed through the cell itself, only in the else branch below.
                            // Правка всегда отменяется до await; флаг меняется только в коде.
                            args.Cancel = true;
                            // The checks run in a fixed order, and the first one that fails shows
                            // its warning and leaves the flag unchanged. They apply to unticking
                            // as well as to ticking.
                            if (itemRow.Id == TargetPostId)
                            {
                                MessageDLG dlg = new MessageDLG(Resource.Text(Resource.Key.Message_PostIsTargetPost), Zenravo.Common.Resource.Text(Zenravo.Common.Resource.Key.Title_Warning), Zenravo.Common.Resource.Text(Zenravo.Common.Resource.Key.Button_OK));
                                await dlg.ShowDialog(this);
                            }
                            else if (double.IsNaN(itemRow.GetR))
                            {
                                MessageDLG dlg = new MessageDLG(Resource.Text(Resource.Key.Message_NoCommonObservationPeriod), Zenravo.Common.Resource.Text(Zenravo.Common.Resource.Key.Title_Warning), Zenravo.Common.Resource.Text(Zenravo.Common.Resource.Key.Button_OK));
                                await dlg.ShowDialog(this);
                            }
                            else if (itemRow.GetR < MinR)
                            {
                                MessageDLG dlg = new MessageDLG(Resource.Text(Resource.Key.Message_CorrelationCoefficientIsTooLow), Zenravo.Common.Resource.Text(Zenravo.Common.Resource.Key.Title_Warning), Zenravo.Common.Resource.Text(Zenravo.Common.Resource.Key.Button_OK));
                                await dlg.ShowDialog(this);
                            }
                            else if (itemRow.CommonObservationPeriod < MinCommonPeriod)
                            {
                                MessageDLG dlg = new MessageDLG(Resource.Text(Resource.Key.Message_CommonObservationPeriodIsTooShort), Zenravo.Common.Resource.Text(Zenravo.Common.Resource.Key.Title_Warning), Zenravo.Common.Resource.Text(Zenravo.Common.Resource.Key.Button_OK));
                                await dlg.ShowDialog(this);
                            }
                            else if (itemRow.ExtraPeriod < 1)
                            {
                                MessageDLG dlg = new MessageDLG(Resource.Text(Resource.Key.Message_NoExtraPeriod), Zenravo.Common.Resource.Text(Zenravo.Common.Resource.Key.Title_Warning), Zenravo.Common.Resource.Text(Zenravo.Common.Resource.Key.Button_OK));
                                await dlg.ShowDialog(this);
                            }
                            else
                            {
                                // Ticking here only changes the analog row. The year table is
                                // rebuilt from these flags when the prolongation tab is shown
                                // again.
                                if (itemRow.Selected)
                                {
                                    itemRow.Selected = false;
                                }
                                else
                                {
                                    itemRow.Selected = true;
                                }
                                // The checkbox is toggled in code, so a row can change only after
                                // it passes all the checks above.
                            }
                        }
                    }
                }
                AnalogPostListEditProcessing = false;
            }
        }

        /// <summary>
        /// Загрузчик кода визуального редактирования ячеек таблицы операций пролонгации.
        /// </summary>
        /// <param name="sender">Ссылка на таблицу dgProlongDataAction</param>
        /// <param name="args">Аргументы события</param>
        private bool ProlongDataActionEditProcessing = false;
        /// <summary>
        /// This guard works like the one in the analog handler and is reset at the end of the body.
        /// </summary>
        private async void OnProlongDataActionBeginningEdit(object? sender, DataGridBeginningEditEventArgs args)
        {
            if (!ProlongDataActionEditProcessing)
            {
                ProlongDataActionEditProcessing = true;
                if (args.Row.DataContext is ProlongDataActionViewModel)
                {
                    ProlongDataActionViewModel? itemRow = args.Row.DataContext as ProlongDataActionViewModel;
                    if (itemRow != null)
                    {
                        Binding? bind = args.Column.ClipboardContentBinding as Binding;
                        string? path = bind?.Path;
                        if (path != null)
                        {
                            if (path == "ProlongSelected")
                            {
                                // A year can be ticked only when it has an analog value and no
                                // observed target value. Otherwise the edit is cancelled with no
                                // message.
                                if (double.IsNaN(itemRow.GetAnalogValue) || !double.IsNaN(itemRow.GetTargetValue))
                                {
                                    args.Cancel = true;
                                }
                                else
                                {
                                    if (itemRow.ProlongSelected)
                                    {
                                        itemRow.ProlongSelected = false;
                                    }
                                    else
                                    {
                                        itemRow.ProlongSelected = true;
                                    }
                                    // The grid's own edit is cancelled after the manual toggle.
                                    // The recompute then fills or clears the prolonged value, its
                                    // errors and the statistics for the new state.
                                    args.Cancel = true;
                                    CalcRegressionEquation();
                                }
                            }
                            else if (path == "AnalogPostCode")
                            {
                                // The analog picker opens only for years where the target value is
                                // missing. For observed years the edit is simply cancelled.
                                if (double.IsNaN(itemRow.GetTargetValue))
                                {
                                    List<HydroPost> hydroPostList = new List<HydroPost>();
                                    // The picker lists only selected analogs whose regression
                                    // gives a number for this row's year, so every choice offered
                                    // can produce an estimate. Comparators exist only for selected
                                    // analogs, so the Selected test and the Id match both narrow
                                    // the list.
                                    foreach (ProlongDataActionAnalogPostListViewModel analogRow in Context.AnalogPostList)
                                    {
                                        if (analogRow.Selected)
                                        {
                                            double estimate = double.NaN;
                                            foreach (AnalogPostComparator comparator in Context.Comparators)
                                            {
                                                if (comparator.Id == analogRow.Id)
                                                {
                                                    estimate = comparator.Comparator.RegressionEquation(itemRow.Year, true);
                                                }
                                            }
                                            if (!double.IsNaN(estimate))
                                            {
                                                HydroPost hydroPost = new HydroPost(analogRow.Id);
                                                hydroPost.Code = analogRow.Code;
                                                hydroPost.PostName = analogRow.PostName;
                                                hydroPostList.Add(hydroPost);
                                            }
                                        }
                                    }

                                    // The picker width starts at 5 and adds the current widths of
                                    // the code and name columns of the analog grid, skipping NaN
                                    // widths. For example, column widths of 80 and 200 give 285.
                                    double WindowWidth = 5;
                                    foreach (DataGridColumn column in dgAnalogPostList.Columns)
                                    {
                                        // Only headers that are TextBlock instances are compared,
                                        // and they are matched by their text against the same
                                        // resource strings used when the columns were built.
                                        if (column.Header is TextBlock)
                                        {
                                            TextBlock textBlock = (TextBlock)column.Header;
                                            if (textBlock.Text == Resource.Text(Resource.Key.DataGrid_Title_PostCode) || textBlock.Text == Resource.Text(Resource.Key.DataGrid_Title_PostName))
                                            {
                                                if (!double.IsNaN(column.ActualWidth))
                                                {
                                                    WindowWidth += column.ActualWidth;
                                                }
                                            }
                                        }
                                    }

                                    // An empty Guid is passed when the row picks its analog
                                    // automatically. A fixed analog is passed so the picker can
                                    // start on it.
                                    Guid StartPostId = Guid.Empty;
                                    if (!itemRow.AutoAnalogPostDetect)
                                    {
                                        StartPostId = itemRow.AnalogPostId;
                                    }

                                    // The analog comes from the picker only; Cancel is set before
                                    // the await, after which the grid has already opened the editor.
                                    args.Cancel = true;
                                    Dialog_SelectAnalogPost dlg = new Dialog_SelectAnalogPost(hydroPostList, StartPostId, WindowWidth);
                                    await dlg.ShowDialog(this);
                                    if (dlg.CloseResult == DialogCloseResult.OK)
                                    {
                                        // An empty Guid from the picker switches the row back to
                                        // automatic choice. Any other Guid pins the row to that
                                        // analog.
                                        Guid SelectedPostId = dlg.GetSelectedPostId;
                                        if (SelectedPostId == Guid.Empty)
                                        {
                                            itemRow.AutoAnalogPostDetect = true;
                                        }
                                        else
                                        {
                                            itemRow.AutoAnalogPostDetect = false;
                                            itemRow.AnalogPostId = SelectedPostId;
                                        }

                                        // The recompute runs only after OK, so cancelling the
                                        // picker leaves the row's analog and values as they were.
                                        CalcRegressionEquation();
                                    }
                                }
                                else
                                {
                                    args.Cancel = true;
                                }
                            }
                        }
                    }
                }
                ProlongDataActionEditProcessing = false;
            }
        }

        /// <summary>
        /// Метод процедуры вычисления уравнений регрессии для пропорлонгируемых значений выбранного интервала лет.
        /// </summary>
        private void CalcRegressionEquation()
        {
            // Sort followed by Reverse leaves the comparators in descending order of whatever
            // ordering AnalogPostComparator defines. The automatic search below tries them in that
            // order, so order decides which analog fills a year.
            Context.Comparators.Sort();
            Context.Comparators.Reverse();

            foreach (ProlongDataActionViewModel dataAction in Context.ProlongActionDataTable)
            {
                // Each row takes one of three paths: a missing year with automatic analog choice,
                // a missing year with a fixed analog, or an observed year whose derived cells are
                // all cleared.
                if (double.IsNaN(dataAction.GetTargetValue))
                {
                    if (dataAction.AutoAnalogPostDetect)
                    {
                        // The cells are cleared before the search, so a year with no usable analog
                        // ends up blank rather than keeping old values.
                        dataAction.AnalogPostCode = string.Empty;
                        dataAction.AnalogValue = string.Empty;
                        dataAction.ProlongedValue = string.Empty;
                        dataAction.ErrorAbs = string.Empty;
                        dataAction.ErrorPercent = string.Empty;

                        bool IsFilled = false;
                        foreach (AnalogPostComparator comparator in Context.Comparators)
                        {
                            // A comparator is used only if it is valid, gives a number for this
                            // year, and meets the MinR and MinCommonPeriod limits. Otherwise the
                            // next one is tried.
                            if (comparator.Comparator.IsValid)
                            {
                                double y = comparator.Comparator.RegressionEquation(dataAction.Year, true);
                                if (!double.IsNaN(y) && comparator.Comparator.R >= MinR && comparator.Comparator.CommonPeriodCount >= MinCommonPeriod)
                                {
                                    // The relative error is the regression's standard error as a
                                    // percentage of the estimate. For example, Sigma_e = 12 with y
                                    // = 80 gives 15%.
                                    double errorP = comparator.Comparator.Sigma_e * 100 / y;
                                    double analogValue = comparator.Comparator.GetAnalogValue(dataAction.Year);

                                    // The first comparator under MaxRelativeError wins and ends
                                    // the search. For example, with a limit of 50, an analog at
                                    // 15% is taken at once.
                                    if (errorP < MaxRelativeError)
                                    {
                                        IsFilled = true;
                                        dataAction.AnalogPostCode = comparator.Code;
                                        dataAction.AnalogPostId = comparator.Id;
                                        dataAction.AnalogValue = Strings.GetStringFromDouble(analogValue, Evaluations.GetDesiredTolerance(analogValue, Resource.DesiredCapacity));

                                        if (dataAction.ProlongSelected)
                                        {
                                            dataAction.ProlongedValue = Strings.GetStringFromDouble(y, Evaluations.GetDesiredTolerance(y, Resource.DesiredCapacity));
                                            dataAction.ErrorAbs = Strings.GetStringFromDouble(comparator.Comparator.Sigma_e, Evaluations.GetDesiredTolerance(comparator.Comparator.Sigma_e, Resource.DesiredCapacity));
                                            dataAction.ErrorPercent = Strings.GetStringFromDouble(errorP, Evaluations.GetDesiredTolerance(errorP, Resource.DesiredCapacity));
                                        }
                                        break;
                                    }
                                    else
                                    {
                                        // A comparator over the error limit is written only if
                                        // nothing has filled the row yet, and the search goes on.
                                        // For example, if A gives 60% and B gives 30%, A is
                                        // written first and then B overwrites it; if B also
                                        // exceeded 50, A would stay.
                                        if (!IsFilled)
                                        {
                                            IsFilled = true;
                                            dataAction.AnalogPostCode = comparator.Code;
                                            dataAction.AnalogPostId = comparator.Id;
                                            dataAction.AnalogValue = Strings.GetStringFromDouble(analogValue, Evaluations.GetDesiredTolerance(analogValue, Resource.DesiredCapacity));

                                            if (dataAction.ProlongSelected)
                                            {
                                                dataAction.ProlongedValue = Strings.GetStringFromDouble(y, Evaluations.GetDesiredTolerance(y, Resource.DesiredCapacity));
                                                dataAction.ErrorAbs = Strings.GetStringFromDouble(comparator.Comparator.Sigma_e, Evaluations.GetDesiredTolerance(comparator.Comparator.Sigma_e, Resource.DesiredCapacity));
                                                dataAction.ErrorPercent = Strings.GetStringFromDouble(errorP, Evaluations.GetDesiredTolerance(errorP, Resource.DesiredCapacity));
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        // A year with no usable analog loses its tick, so no ticked row ever lacks
                        // a prolonged value after a recompute.
                        if (!IsFilled)
                        {
                            dataAction.ProlongSelected = false;
                        }
                    }
                    else
                    {
                        dataAction.AnalogPostCode = string.Empty;
                        dataAction.AnalogValue = string.Empty;
                        dataAction.ProlongedValue = string.Empty;
                        dataAction.ErrorAbs = string.Empty;
                        dataAction.ErrorPercent = string.Empty;

                        bool IsFilled = false;
                        // A fixed analog is looked up by Id among the comparators. The relative
                        // error limit is not applied here, so a pinned analog is used even above
                        // MaxRelativeError.
                        foreach (AnalogPostComparator comparator in Context.Comparators)
                        {
                            if (comparator.Id == dataAction.AnalogPostId && comparator.Comparator.IsValid)
                            {
                                double y = comparator.Comparator.RegressionEquation(dataAction.Year, true);
                                if (!double.IsNaN(y) && comparator.Comparator.R >= MinR && comparator.Comparator.CommonPeriodCount >= MinCommonPeriod)
                                {
                                    IsFilled = true;
                                    double errorP = comparator.Comparator.Sigma_e * 100 / y;
                                    double analogValue = comparator.Comparator.GetAnalogValue(dataAction.Year);
                                    dataAction.AnalogPostCode = comparator.Code;
                                    dataAction.AnalogPostId = comparator.Id;
                                    dataAction.AnalogValue = Strings.GetStringFromDouble(analogValue, Evaluations.GetDesiredTolerance(analogValue, Resource.DesiredCapacity));

                                    if (dataAction.ProlongSelected)
                                    {
                                        dataAction.ProlongedValue = Strings.GetStringFromDouble(y, Evaluations.GetDesiredTolerance(y, Resource.DesiredCapacity));
                                        dataAction.ErrorAbs = Strings.GetStringFromDouble(comparator.Comparator.Sigma_e, Evaluations.GetDesiredTolerance(comparator.Comparator.Sigma_e, Resource.DesiredCapacity));
                                        dataAction.ErrorPercent = Strings.GetStringFromDouble(errorP, Evaluations.GetDesiredTolerance(errorP, Resource.DesiredCapacity));
                                    }
                                    break;
                                }
                            }
                        }

                        // If the pinned analog is no longer among the comparators, for example
                        // because it was unticked, the row stays blank and loses its tick, though
                        // it remains in fixed mode.
                        if (!IsFilled)
                        {
                            dataAction.ProlongSelected = false;
                        }
                    }
                }
                else
                {
                    // Observed years keep no analog data at all, and their tick is cleared, so the
                    // save step writes their observed value instead.
                    dataAction.AnalogPostCode = string.Empty;
                    dataAction.AnalogPostId = Guid.Empty;
                    dataAction.AnalogValue = string.Empty;
                    dataAction.ErrorAbs = string.Empty;
                    dataAction.ErrorPercent = string.Empty;
                    dataAction.FontWeight = string.Empty;
                    dataAction.ProlongedValue = string.Empty;
                    dataAction.ProlongSelected = false;
                }
            }

            // Any recompute marks the results as not saved. Only a save with no failures sets the
            // flag again.
            IsProlongedValuesSavedIntoDataBase = false;
            // The statistics are refreshed at the end of every recompute, so the summary always
            // follows the current ticks and analogs.
            FillStatisticDataGrid();
        }

        /// <summary>
        /// Метод заполняет данными таблицу статистики.
        /// </summary>
        private void FillStatisticDataGrid()
        {
            // Six rows are built in a fixed order, and they are added to the table in the same
            // order at the end.
            StatisticViewModel targetValueCount = new StatisticViewModel();
            targetValueCount.PropertyName = Resource.Text(Resource.Key.DataGrid_PropertyName_TargetValueCount);

            StatisticViewModel prolongYearCount = new StatisticViewModel();
            prolongYearCount.PropertyName = Resource.Text(Resource.Key.DataGrid_PropertyName_ProlongedValueCount);

            StatisticViewModel observedAverage = new StatisticViewModel();
            observedAverage.PropertyName = Resource.Text(Resource.Key.DataGrid_PropertyName_TargetObservedAverage);

            StatisticViewModel prolongedAverage = new StatisticViewModel();
            prolongedAverage.PropertyName = Resource.Text(Resource.Key.DataGrid_PropertyName_TargetProlongedAverage);

            StatisticViewModel fisher = new StatisticViewModel();
            fisher.PropertyName = Resource.Text(Resource.Key.DataGrid_PropertyName_FisherCoefficient);

            StatisticViewModel student = new StatisticViewModel();
            student.PropertyName = Resource.Text(Resource.Key.DataGrid_PropertyName_StudentCoefficient);

            // With no target selected, every statistic shows " - ".
            if (cbTargetPostSelector.SelectedIndex >= 0 && cbTargetPostSelector.SelectedIndex < HydroDataBase.PostDataTable.Count)
            {
                // One pass counts both ticked years and observed years. For example, a 40-year
                // range with 30 observed years and 7 ticked gaps shows 30 and 7.
                int ProlongSelectedCount = 0;
                int ObservedValueCount = 0;
                foreach (ProlongDataActionViewModel itemRow in Context.ProlongActionDataTable)
                {
                    if (itemRow.ProlongSelected)
                    {
                        ProlongSelectedCount++;
                    }
                    if (!double.IsNaN(itemRow.GetTargetValue))
                    {
                        ObservedValueCount++;
                    }
                }
                prolongYearCount.SimpleValue = ProlongSelectedCount.ToString();
                targetValueCount.SimpleValue = ObservedValueCount.ToString();

                // The combined series takes the observed value where there is one, and otherwise
                // the prolonged value. For example, 2000 observed 12.5, 2001 prolonged 11.0 and
                // 2002 unticked give a line with just 2000 and 2001.
                HydroDataLine hydroDataLine = new HydroDataLine();
                foreach (ProlongDataActionViewModel itemRow in Context.ProlongActionDataTable)
                {
                    int Year = itemRow.Year;
                    double ProlongedValue = itemRow.GetProlongedValue;
                    double TargetValue = itemRow.GetTargetValue;
                    if (!double.IsNaN(TargetValue))
                    {
                        hydroDataLine.Add(Year, TargetValue);
                    }
                    else if (!double.IsNaN(ProlongedValue))
                    {
                        hydroDataLine.Add(Year, ProlongedValue);
                    }
                }

                // Calc must run before IsValid is read, and DefaultDivide before the Fisher and
                // Student coefficients are taken. NaN coefficients are shown as " - ".
                hydroDataLine.Calc();
                if (hydroDataLine.IsValid)
                {
                    hydroDataLine.DefaultDivide();
                    double av = hydroDataLine.Average;
                    double fc = hydroDataLine.FisherCoefficient();
                    double sc = hydroDataLine.StudentCoefficient();

                    prolongedAverage.SimpleValue = Strings.GetStringFromDouble(av, Evaluations.GetDesiredTolerance(av, Resource.DesiredCapacity));
                    if (double.IsNaN(fc))
                    {
                        fisher.SimpleValue = " - ";
                    }
                    else
                    {
                        fisher.SimpleValue = Strings.GetStringFromDouble(fc, Evaluations.GetDesiredTolerance(fc, Resource.DesiredCapacity));
                    }

                    if (double.IsNaN(sc))
                    {
                        student.SimpleValue = " - ";
                    }
                    else
                    {
                        student.SimpleValue = Strings.GetStringFromDouble(sc, Evaluations.GetDesiredTolerance(sc, Resource.DesiredCapacity));
                    }
                }
                else
                {
                    prolongedAverage.SimpleValue = " - ";
                    fisher.SimpleValue = " - ";
                    student.SimpleValue = " - ";
                }
            }
            else
            {
                prolongYearCount.SimpleValue = " - ";
                targetValueCount.SimpleValue = " - ";
                prolongedAverage.SimpleValue = " - ";
                fisher.SimpleValue = " - ";
                student.SimpleValue = " - ";
            }

            // The observed average is a plain mean of observed target values only, with no
            // prolonged values. For example, 12, 14 and 16 give 14; with no observed values it
            // shows " - ".
            if (cbTargetPostSelector.SelectedIndex >= 0 && cbTargetPostSelector.SelectedIndex < HydroDataBase.PostDataTable.Count)
            {
                int counter = 0;
                double sum = 0;
                foreach (ProlongDataActionViewModel itemRow in Context.ProlongActionDataTable)
                {
                    double val = itemRow.GetTargetValue;
                    if (!double.IsNaN(val))
                    {
                        sum += val;
                        counter++;
                    }
                }
                if (counter > 0)
                {
                    double av = sum / counter;
                    observedAverage.SimpleValue = Strings.GetStringFromDouble(av, Evaluations.GetDesiredTolerance(av, Resource.DesiredCapacity));
                }
                else
                {
                    observedAverage.SimpleValue = " - ";
                }
            }
            else
            {
                observedAverage.SimpleValue = " - ";
            }

            // A new collection is assigned rather than the old one cleared, so the grid bound to
            // StatisticDataTable gets the whole table at once.
            Context.StatisticDataTable = new ObservableCollection<StatisticViewModel>();
            Context.StatisticDataTable.Add(targetValueCount);
            Context.StatisticDataTable.Add(prolongYearCount);
            Context.StatisticDataTable.Add(observedAverage);
            Context.StatisticDataTable.Add(prolongedAverage);
            Context.StatisticDataTable.Add(fisher);
            Context.StatisticDataTable.Add(student);
        }

        /// <summary>
        /// Метод процедуры заполнения данных о выполняемых операциях пролонгирования - таблица dgProlongDataAction.
        /// </summary>
        private void FillProlongActionDataGrid()
        {
            // The year rows and the comparators are rebuilt from scratch on every call, so ticks
            // and pinned analogs set in the year table do not survive a rebuild. With no valid
            // target both stay empty, and the later recompute only refreshes the statistics.
            Context.ProlongActionDataTable = new ObservableCollection<ProlongDataActionViewModel>();
            Context.Comparators = new List<AnalogPostComparator>();
            if (HydroDataBase.HydroDataBaseInstance != null &&
                cbTargetPostSelector.SelectedIndex >= 0 &&
                cbTargetPostSelector.SelectedIndex < HydroDataBase.HydroDataBaseInstance.Posts.Count)
            {
                // The combo box lists the model's posts in their order (PostList).
                TargetPostId = HydroDataBase.HydroDataBaseInstance.Posts[cbTargetPostSelector.SelectedIndex].GetId;

                // Every analog row goes back to normal weight. The target's own row is unticked
                // and shown in bold, so the target can never become its own comparator.
                foreach (ProlongDataActionAnalogPostListViewModel hydroPost in Context.AnalogPostList)
                {
                    hydroPost.FontWeight = string.Empty;
                    if (hydroPost.Id == TargetPostId)
                    {
                        hydroPost.Selected = false;
                        hydroPost.FontWeight = "Bold";
                    }
                }

                int YearStart = 3000;
                HydroPost target = new HydroPost();
                // The loop keeps the last post whose Id matches the target. If none matches,
                // target stays a new empty HydroPost.
                foreach (HydroPost post in HydroDataBase.HydroDataBaseInstance.Posts)
                {
                    if (post.GetId == TargetPostId)
                    {
                        target = post;
                    }
                }

                HydroDataLine targetDataLine = target.GetSpecifiedHydroDataLine(SelectedHydroDataTypeIndex);
                // The year range starts as the target's own span and only grows, as selected
                // analogs with earlier or later data are added.
                YearStart = targetDataLine.StartYear;
                int YearEnd = targetDataLine.EndYear;

                int TotalMinYear = YearStart;
                int TotalMaxYear = YearEnd;
                HydroPost analog = new HydroPost();
                foreach (HydroPost post in HydroDataBase.HydroDataBaseInstance.Posts)
                {
                    analog = post;
                    HydroDataLine analogDataLine = analog.GetSpecifiedHydroDataLine(SelectedHydroDataTypeIndex);
                    // Every post, the target included, is compared with the target using the
                    // current MinR and MinCommonPeriod. The comparator is kept only if its analog
                    // row stays selected.
                    HydroDataLineComparator comparator = new HydroDataLineComparator(targetDataLine, analogDataLine, true, MinR, MinCommonPeriod);

                    foreach (ProlongDataActionAnalogPostListViewModel analogRow in Context.AnalogPostList)
                    {
                        if (analogRow.Id == analog.GetId)
                        {
                            // A valid comparison fills the R, period and equation cells for
                            // display, and then unticks the row if any limit fails. For example, R
                            // = 0.82 with a common period of 5 against a minimum of 6 is shown but
                            // unticked.
                            if (comparator.IsValid)
                            {
                                analogRow.R = Strings.GetStringFromDouble(comparator.R, Evaluations.GetDesiredTolerance(comparator.R, Resource.DesiredCapacity));
                                analogRow.CommonObservationPeriod = comparator.CommonPeriodCount;
                                analogRow.ExtraPeriod = comparator.ExtraPeriodCount;
                                analogRow.SetRegressionEquation(comparator.a, comparator.b);

                                if (comparator.R < MinR)
                                {
                                    analogRow.Selected = false;
                                }
                                if (comparator.CommonPeriodCount < MinCommonPeriod)
                                {
                                    analogRow.Selected = false;
                                }
                                if (comparator.ExtraPeriodCount < 1)
                                {
                                    analogRow.Selected = false;
                                }
                            }
                            else
                            {
                                // An invalid comparison leaves R empty, and the edit handler's
                                // GetR check shows this as "no common observation period".
                                analogRow.R = string.Empty;
                                // The cells of an invalid comparison are zeroed and NaN-ed, and
                                // the row is unticked.
                                analogRow.CommonObservationPeriod = 0;
                                analogRow.ExtraPeriod = 0;
                                analogRow.SetRegressionEquation(double.NaN, double.NaN);
                                analogRow.Selected = false;
                            }

                            // Only rows still ticked after the checks widen the year range and
                            // become comparators. For example, a target with 1960–1990 and an
                            // analog with 1950–2000 give the range 1950–2000.
                            if (analogRow.Selected)
                            {
                                int tempYearMin = analogDataLine.StartYear;
                                int tempYearMax = analogDataLine.EndYear;
                                if (TotalMinYear > tempYearMin)
                                {
                                    TotalMinYear = tempYearMin;
                                }
                                if (TotalMaxYear < tempYearMax)
                                {
                                    TotalMaxYear = tempYearMax;
                                }
                                AnalogPostComparator analogPostComparator = new AnalogPostComparator();
                                analogPostComparator.Id = analogRow.Id;
                                analogPostComparator.Code = analogRow.Code;
                                analogPostComparator.PostName = analogRow.PostName;
                                analogPostComparator.Comparator = comparator;
                                Context.Comparators.Add(analogPostComparator);
                            }
                        }
                    }
                }

                // One row is created for every year of the combined range, inclusive, even years
                // where neither post has data. For example, 1950–2000 gives 51 rows.
                for (int year = TotalMinYear; year <= TotalMaxYear; year++)
                {
                    ProlongDataActionViewModel prolongDataAction = new ProlongDataActionViewModel(year, target, SelectedHydroDataTypeIndex, MaxRelativeError);
                    Context.ProlongActionDataTable.Add(prolongDataAction);
                }
            }
            // This runs even when no target is selected, so the statistics table is refreshed to "
            // - " as well.
            CalcRegressionEquation();
        }

        /// <summary>
        /// Обработчик вызываемый при выборе другого поста в указанном ComboBox-е диалогового окна.
        /// </summary>
        /// <param name="sender">Ссылка на ComboBox со списком постов.</param>
        /// <param name="args">Аргументы события</param>
        private void PostSelectionChanged(object? sender, SelectionChangedEventArgs args)
        {
            // Choosing another target rebuilds everything against it, including the bold row and
            // the comparators.
            FillProlongActionDataGrid();
        }

        /// <summary>
        /// Процедура инициализации MinHeight, MinWidth основного контейнера диалогового окна после инициализации всех UI-элементов.
        /// </summary>
        /// <param name="sender">Ссылка на диалоговое окно.</param>
        /// <param name="e">Аргументы события.</param>
        private void OnLoaded(object? sender, RoutedEventArgs e)
        {
            // The first laid-out size becomes the minimum, so the window can grow but not shrink
            // below its initial layout.
            MinHeight = Bounds.Size.Height;
            MinWidth = Bounds.Size.Width;
        }

        /// <summary>
        /// Обработчик вызываемый при нажатии пользователем кнопки "Сохранить результаты пролонгации в базу данных".
        /// </summary>
        /// <param name="sender">Ссылка на кнопку btnSaveProlongedValues.</param>
        /// <param name="args">Аргументы события.</param>
        private async void btnSaveProlongedValuesOnClick(object? sender, RoutedEventArgs args)
        {
            // Without a database instance the click does nothing.
            if (HydroDataBase.HydroDataBaseInstance != null)
            {
                // The range and count describe values already stored for this data type, and they
                // are shown in the overwrite question.
                int MinYear = int.MaxValue;
                // The sentinels are shown in the question only when at least one stored value was
                // found, so int.MaxValue and int.MinValue never reach the text.
                int MaxYear = int.MinValue;
                int HydroPostValueCount = 0;
                string hydroPostInfo = string.Empty;
                foreach (HydroPost post in HydroDataBase.HydroDataBaseInstance.Posts)
                {
                    if (post.GetId == TargetPostId)
                    {
                        hydroPostInfo = post.Code + " | " + post.PostName;
                        foreach (HydroDataSerieProlonged dataSerieProlonged in post.ProlongedData)
                        {
                            // Only non-NaN values of the selected data type count as already
                            // stored. For example, years 1955, 1960 and 1972 give the range
                            // 1955–1972 and a count of 3.
                            if (!double.IsNaN(dataSerieProlonged.GetSpecifiedValue(SelectedHydroDataTypeIndex).Value))
                            {
                                HydroPostValueCount++;
                                if (dataSerieProlonged.Year < MinYear)
                                {
                                    MinYear = dataSerieProlonged.Year;
                                }
                                if (dataSerieProlonged.Year > MaxYear)
                                {
                                    MaxYear = dataSerieProlonged.Year;
                                }
                            }
                        }
                    }
                }

                // Values already stored for this type are overwritten only after the question;
                // with none stored they are written at once.
                // Уже записанные значения этого типа перезаписываются только после вопроса;
                // если их нет, значения записываются сразу.
                DialogCloseResult answer = DialogCloseResult.Yes;
                if (HydroPostValueCount > 0)
                {
                    QuestionDLG dlg = new QuestionDLG(Resource.Text(Resource.Key.Dialog_RewriteProlongedData_Content1) + hydroPostInfo + Resource.Text(Resource.Key.Dialog_RewriteProlongedData_Content2) + Resource.Text(Resource.Key.Dialog_RewriteProlongedData_Content3) + MinYear.ToString() + Resource.Text(Resource.Key.Dialog_RewriteProlongedData_Content4) + MaxYear.ToString() + Resource.Text(Resource.Key.Dialog_RewriteProlongedData_Content5) + HydroPostValueCount.ToString() + Resource.Text(Resource.Key.Dialog_RewriteProlongedData_Content6),
                                Resource.Text(Resource.Key.Dialog_RewriteProlongedData_Title), false);
                    await dlg.ShowDialog(this);
                    // Any answer other than Yes, including closing the question, skips writing.
                    answer = dlg.CloseResult;
                }

                if (answer == DialogCloseResult.Yes)
                {
                    int DataSeriaSavedIntoDataBase = 0;
                    int DataSeriaFailed = 0;

                    int hcdCode = -1;
                    // Stored entries are keyed by an HCD code looked up from the data type index.
                    // If the index has no code, nothing is written and the report shows zero saved
                    // values.
                    if (HydroDictionaries.HCD_DataTypeIndex.TryGetValue(SelectedHydroDataTypeIndex, out hcdCode))
                    {
                        foreach (HydroPost post in HydroDataBase.HydroDataBaseInstance.Posts)
                        {
                            if (post.GetId == TargetPostId)
                            {
                                // Every row of the year range is written, ticked or not. Observed
                                // years store their observed value with error 0, and missing years
                                // store whatever the prolonged value and absolute error getters
                                // return.
                                foreach (ProlongDataActionViewModel dataAction in Context.ProlongActionDataTable)
                                {
                                    double ProlongedValue = double.NaN;
                                    double ErrorValue = double.NaN;
                                    if (double.IsNaN(dataAction.GetTargetValue))
                                    {
                                        ProlongedValue = dataAction.GetProlongedValue;
                                        ErrorValue = dataAction.GetErrorAbs;
                                    }
                                    else
                                    {
                                        ProlongedValue = dataAction.GetTargetValue;
                                        ErrorValue = 0;
                                    }

                                    bool ValueSaved = false;
                                    // An entry for the same year is updated in place (the first
                                    // match). Otherwise a new entry for that year is added to the
                                    // post's prolonged data.
                                    foreach (HydroDataSerieProlonged dataSerie in post.ProlongedData)
                                    {
                                        if (dataSerie.Year == dataAction.Year)
                                        {
                                            dataSerie.Set(hcdCode, ProlongedValue, ErrorValue);
                                            ValueSaved = true;
                                            break;
                                        }
                                    }

                                    if (!ValueSaved)
                                    {
                                        HydroDataSerieProlonged newProlongedValue = new HydroDataSerieProlonged(dataAction.Year);
                                        newProlongedValue.Set(hcdCode, ProlongedValue, ErrorValue);
                                        post.ProlongedData.Add(newProlongedValue);
                                        ValueSaved = true;
                                    }

                                    if (ValueSaved)
                                    {
                                        DataSeriaSavedIntoDataBase++;
                                    }
                                    else
                                    {
                                        DataSeriaFailed++;
                                    }

                                }
                            }
                        }
                        // Flagging the database as changed leaves writing it to storage to its
                        // owner, since this dialog only changes the in-memory posts.
                        HydroDataBase.IsChanged = true;
                    }

                    // The report counts one saved value per row of the year range, and it adds a
                    // failure line only when failures were counted.
                    string InfoValue = Resource.Text(Resource.Key.Message_ProlongedValueSavedCount) + DataSeriaSavedIntoDataBase.ToString();
                    string FailsValue = string.Empty;
                    if (DataSeriaFailed > 0)
                    {
                        FailsValue = Resource.Text(Resource.Key.Message_ProlongedValueFailedCount) + DataSeriaFailed.ToString();
                        InfoValue = InfoValue + "\n" + FailsValue;
                    }
                    else
                    {
                        IsProlongedValuesSavedIntoDataBase = true;
                    }
                    MessageDLG message = new MessageDLG(InfoValue, Zenravo.Common.Resource.Text(Zenravo.Common.Resource.Key.Title_Information), Zenravo.Common.Resource.Text(Zenravo.Common.Resource.Key.Button_OK));
                    await message.ShowDialog(this);
                }
            }
        }

        /// <summary>
        /// Обработчик вызываемый при нажатии пользователем кнопки "Закрыть" диалогового окна Dialog_ProlongDataAction.
        /// </summary>
        /// <param name="sender">Ссылка на кнопку btnClose.</param>
        /// <param name="args">Аргументы события.</param>
        private void btnCancelOnClick(object? sender, RoutedEventArgs args)
        {
            // CloseResult is set before Close so the caller reads Close as the outcome.
            CloseResult = DialogCloseResult.Close;
            Close();
        }
    }
}
