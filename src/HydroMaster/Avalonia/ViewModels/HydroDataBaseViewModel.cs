/*
 * Backs the view of one hydrological database. It wraps a HydroDataBase model and exposes its
 * rivers, posts, observed years and prolonged years as bindable grid tables. Edits in the river,
 * post and observed grids stay in those tables until RefreshRiverList, RefreshHydroPostList or
 * RefreshObservedData copy them back into the model. RefreshChangedData runs that write-back at
 * the start of the correlation, count, curve and prolongation actions, which then open modal
 * dialogs over the desktop main window. Each kind of grid edit raises its own changed flag, and
 * that flag marks the whole database changed, which adds an asterisk to Title. Command
 * availability follows boolean properties whose setters recompute combined flags such as "tab
 * shown and row selected", watched through WhenAnyValue.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Collections.ObjectModel;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.ApplicationLifetimes;
using ReactiveUI;
using Zenravo.HydroMaster.Avalonia.Views;
using Zenravo.Common.UIControls;
using Zenravo.Common.StringHandle;

namespace Zenravo.HydroMaster.Avalonia.ViewModels {
    public class HydroDataBaseViewModel : ViewModelBase {
        private string _name = string.Empty;
        //Чистое имя, без звёдочки
        public string Name {
            get => _name;
            set {
                this.RaiseAndSetIfChanged(ref _name, value);
                // RefreshTitle runs after the new name is stored, so Title is rebuilt from it. The
                // IsChanged setter calls RefreshTitle too, so a change to either value keeps Title
                // in step with both.
                RefreshTitle();
            }
        }

        private string _title = string.Empty;
        public string Title {
            get => _title;
            set => this.RaiseAndSetIfChanged(ref _title, value);
        }

        /// <summary>
        /// Title is derived from Name and IsChanged. For example, the name "Basin" with IsChanged
        /// true gives "Basin*", and the same name with IsChanged false gives "Basin". Title has its
        /// own setter, but in this class only this method writes it.
        /// </summary>
        private void RefreshTitle() {
            if (IsChanged) {
                Title = Name + "*";
            } else {
                Title = Name;
            }
        }

        /// <summary>
        /// The full path is stored and raised for bindings only; no method in this class reads it.
        /// </summary>
        private string _fullFileName = string.Empty;
        public string FullFileName {
            get => _fullFileName;
            set => this.RaiseAndSetIfChanged(ref _fullFileName, value);
        }

        private bool _isChanged;
        /// <summary>
        /// The changed flags for observed data, posts and rivers set this to true, and so does
        /// DeleteProlonged. No method in this class sets it back to false, so clearing it, and with
        /// it the asterisk, is left to whoever assigns the property.
        /// </summary>
        public bool IsChanged {
            get => _isChanged;
            set {
                this.RaiseAndSetIfChanged(ref _isChanged, value);
                RefreshTitle();
            }
        }

        /// <summary>
        /// No method in this class writes this value. The Collapse_CanExecute and Expand_CanExecute
        /// streams built in BindCommands follow it.
        /// </summary>
        private bool _isAnyDataGridVisible;

        /// <summary>
        /// Holds the data type picked in the last type dialog. It is passed to the next
        /// Dialog_SelectHydroDataType, so the correlation, count and prolongation actions share one
        /// remembered choice. It starts at 0, and DifferenceIntegralCurve resets it to 0.
        /// </summary>
        private int LastSelectedDataTypeIndex;

        private bool _isCollapsed;
        private bool _isExpanded;
        private bool _isObservedDataGridFocused;
        private bool _isObservedDataGridVisible;
        private bool _isSelectedTabItemObservedDataAndObservedRecordSelected;
        private bool _isTabItemObservedDataSelectedAndGridVisible;
        private bool _isTabItemObservedDataSelected;
        private bool _isObservedDataRecordSelected;
        private IList _selectedObservedDataItems;
        private bool _observedDataTypeFlag_All;
        private int _selectedObservedDataTypeIndex;
        private int _observedDataPostSelectorIndex;
        private bool _isObservedDataChanged;
        /// <summary>
        /// This is the starting width handed to Dialog_RiverLinks. Both column widths start at 10
        /// and can only change through their properties.
        /// </summary>
        private int _postNameColumnMaxWidth = 10;
        private bool _isPostDataGridVisible;
        private bool _isPostDataGridFocused;
        private ObservableCollection<string> _postList;
        private bool _isSelectedTabItemPostsAndPostRecordSelected;
        private bool _isTabItemPostsSelected;
        private bool _isPostRecordSelected;
        private IList _selectedPostItems;
        private int _postCount;
        /// <summary>
        /// The table starts as an empty collection so bindings have something to show. The
        /// constructor replaces it from the model when it sets PostCount.
        /// </summary>
        private ObservableCollection<HydroPostViewModel> _postDataTable = new ObservableCollection<HydroPostViewModel>();
        private bool _isHydroPostListChanged;
        private bool _isPostDataTableEditCancelled;
        private bool _isTabItemProlongedDataSelectedAndGridVisible;
        private bool _isProlongedDataGridVisible;
        private bool _isTabItemProlongedDataSelected;
        private bool _prolongedDataTypeFlag_All;
        private bool _prolongedDataTypeFlag_QYearAverage;
        private bool _prolongedDataTypeFlag_QMomentYearMax;
        private bool _prolongedDataTypeFlag_QMomentYearMin;
        private bool _prolongedDataTypeFlag_QMomentSummerMin;
        private bool _prolongedDataTypeFlag_QMomentWinterMin;
        private bool _prolongedDataTypeFlag_QMonthYearMinAverage;
        private bool _prolongedDataTypeFlag_QMonthSummerMinAverage;
        private bool _prolongedDataTypeFlag_QMonthWinterMinAverage;
        private bool _prolongedDataTypeFlag_Q30DaysYearMin;
        private bool _prolongedDataTypeFlag_Q30DaysSummerMin;
        private bool _prolongedDataTypeFlag_Q30DaysWinterMin;
        private bool _prolongedDataTypeFlag_QMonth_01;
        private bool _prolongedDataTypeFlag_QMonth_02;
        private bool _prolongedDataTypeFlag_QMonth_03;
        private bool _prolongedDataTypeFlag_QMonth_04;
        private bool _prolongedDataTypeFlag_QMonth_05;
        private bool _prolongedDataTypeFlag_QMonth_06;
        private bool _prolongedDataTypeFlag_QMonth_07;
        private bool _prolongedDataTypeFlag_QMonth_08;
        private bool _prolongedDataTypeFlag_QMonth_09;
        private bool _prolongedDataTypeFlag_QMonth_10;
        private bool _prolongedDataTypeFlag_QMonth_11;
        private bool _prolongedDataTypeFlag_QMonth_12;
        private bool _prolongedDataTypeFlag_QRainFloodMomentMax;
        private bool _prolongedDataTypeFlag_QRainFloodMaxAveragePerDay;
        private bool _prolongedDataTypeFlag_QRainFloodBefore;
        private bool _prolongedDataTypeFlag_RainFloodRunoffDepth;
        private bool _prolongedDataTypeFlag_RainFloodRunoffDepthBefore;
        private bool _prolongedDataTypeFlag_QSpringFloodMomentMax;
        private bool _prolongedDataTypeFlag_QSpringFloodMaxAveragePerDay;
        private bool _prolongedDataTypeFlag_SpringFloodRunoffDepth;
        private bool _prolongedDataTypeFlag_LevelYearAverage;
        private bool _prolongedDataTypeFlag_LevelYearMax;
        private bool _prolongedDataTypeFlag_LevelYearMin;
        private bool _prolongedDataTypeFlag_LevelSpringIceDriftMax;
        private bool _prolongedDataTypeFlag_LevelSpringIceDriftMin;
        private bool _prolongedDataTypeFlag_LevelOpenWaterMax;
        private bool _prolongedDataTypeFlag_LevelOpenWaterMin;
        private bool _prolongedDataTypeFlag_LevelIceHigh;
        private bool _prolongedDataTypeFlag_LevelIceLow;
        private bool _prolongedDataTypeFlag_LevelGlaciationMax;
        private bool _prolongedDataTypeFlag_LevelGlaciationMin;
        private bool _prolongedDataTypeFlag_LevelAutumnIceDriftMax;
        private bool _prolongedDataTypeFlag_LevelAutumnIceDriftMin;
        private bool _prolongedDataTypeFlag_IceThicknessMax;
        private bool _prolongedDataTypeFlag_UserValue_1;
        private bool _prolongedDataTypeFlag_UserValue_2;
        private bool _prolongedDataTypeFlag_UserValue_3;
        private bool _prolongedDataTypeFlag_UserValue_4;
        private bool _prolongedDataTypeFlag_UserValue_5;
        private int _selectedProlongedDataTypeIndex;
        private int _prolongedDataPostSelectorIndex;
        private bool _isRiverDataGridFocused;
        private bool _isRiverDataGridVisible;
        private bool _isSelectedTabItemRiversAndRiverRecordSelected;
        private bool _isTabItemRiversSelected;
        private bool _isRiverRecordSelected;
        private IList _selectedRiverItems;
        private int _riverNameColumnMaxWidth = 10;
        private int _riversCount;
        private bool _isRiverListChanged;
        /// <summary>
        /// This copy of the shared Resource.DesiredCapacity is taken when the object is created.
        /// DataTolerance later updates the shared value and this copy together.
        /// </summary>
        private int _dataToleranceValue = Resource.DesiredCapacity;
        /// <summary>
        /// Holds the Id of the post whose observed years are loaded into ObservedDataTable.
        /// Guid.Empty means no post is loaded, and RefreshObservedData and DeleteProlonged then do
        /// nothing. Only ConstructObservedDataBindTable sets it. DeleteProlonged and the curve and
        /// prolongation dialogs therefore act on the post last loaded in the observed tab.
        /// </summary>
        private Guid SelectedPostId = Guid.Empty;
        /// <summary>
        /// The constructor replaces this empty table with null. Afterwards
        /// ConstructProlongedDataBindTable is the only method that fills it.
        /// </summary>
        private ObservableCollection<ProlongedDataViewModel> _prolongedDataTable = new ObservableCollection<ProlongedDataViewModel>();
        /// <summary>
        /// SelectedProlongedDataTypeIndex stores its old value here each time it is set.
        /// </summary>
        private int _previousSelectedProlongedDataTypeIndex = -1;

        /// <summary>
        /// The correlation thresholds live in the model, not here. Each setter writes the value
        /// through and then calls CheckUpSettings on the model. None of the three raises a property
        /// change. CorrelationMatrix reads MinR and MinCommonPeriod back for every
        /// HydroDataLineComparator it builds.
        /// </summary>
        public double MinR { 
            get => HydroDataBaseInstance.MinR;
            set { 
                HydroDataBaseInstance.MinR = value;
                HydroDataBaseInstance.CheckUpSettings();
            }
        }
        public int MinCommonPeriod { 
            get => HydroDataBaseInstance.MinCommonPeriod;
            set { 
                HydroDataBaseInstance.MinCommonPeriod = value;
                HydroDataBaseInstance.CheckUpSettings();
            }
        }
        /// <summary>
        /// This is written through to the model in the same way as MinR. No method in this class
        /// reads it.
        /// </summary>
        public double MaxRelativeError { 
            get => HydroDataBaseInstance.MaxRelativeError;
            set { 
                HydroDataBaseInstance.MaxRelativeError = value;
                HydroDataBaseInstance.CheckUpSettings();
            }
        }

        /// <summary>
        /// The empty HydroDataBase is only a placeholder. The constructor assigns the instance it
        /// is given, and the sorting and table building that follow work on that instance.
        /// </summary>
        private HydroDataBase _hydroDataBaseInstance = new HydroDataBase();
        public HydroDataBase HydroDataBaseInstance {
            get => _hydroDataBaseInstance;
            set => this.RaiseAndSetIfChanged(ref _hydroDataBaseInstance, value);
        }

        private Views.HydroDataBaseView.enumHydroDatabaseTabItems _selectedHydroDataBaseTabItem
            = Views.HydroDataBaseView.enumHydroDatabaseTabItems.None;
        /// <summary>
        /// One tab value is spread over four booleans. The matching flag becomes true and the
        /// others false, and None leaves all four false. Each boolean's setter recomputes its
        /// combined flag. That drives the Add, Erase and Properties commands, so switching tabs
        /// disables row commands that belong to the other tabs.
        /// </summary>
        public Views.HydroDataBaseView.enumHydroDatabaseTabItems SelectedHydroDataBaseTabItem {
            get => _selectedHydroDataBaseTabItem;
            set {
                //Устанавливаем значение
                this.RaiseAndSetIfChanged(ref _selectedHydroDataBaseTabItem, value);
                //Количество СЛПВ и Позиция меню "Гидрологическая база данных" - СЛПВ
                if (_selectedHydroDataBaseTabItem == Views.HydroDataBaseView.enumHydroDatabaseTabItems.Rivers) {
                    IsTabItemRiversSelected = true;
                } else {
                    IsTabItemRiversSelected = false;
                }
                //Количество и перечень Постов и Позиция меню "Гидрологическая база данных" - Посты
                if (_selectedHydroDataBaseTabItem == Views.HydroDataBaseView.enumHydroDatabaseTabItems.Posts) {
                    IsTabItemPostsSelected = true;
                } else {
                    IsTabItemPostsSelected = false;
                }
                //Наблюдённые данные - Позиция меню "Гидрологическая база данных"
                if (_selectedHydroDataBaseTabItem == Views.HydroDataBaseView.enumHydroDatabaseTabItems.ObservedData) {
                    IsTabItemObservedDataSelected = true;
                } else {
                    IsTabItemObservedDataSelected = false;
                }
                //Пролонгированные данные - Позиция меню "Гидрологическая база данных"
                if (_selectedHydroDataBaseTabItem == Views.HydroDataBaseView.enumHydroDatabaseTabItems.ProlongedData) {
                    IsTabItemProlongedDataSelected = true;
                } else {
                    IsTabItemProlongedDataSelected = false;
                }
            }
        }

        /// <summary>
        /// BindCommands watches this flag for the Collapse_CanExecute and Expand_CanExecute
        /// streams.
        /// </summary>
        public bool IsAnyDataGridVisible {
            get => _isAnyDataGridVisible;
            set => this.RaiseAndSetIfChanged(ref _isAnyDataGridVisible, value);
        }

        /// <summary>
        /// These observables are placeholders until BindCommands replaces them with WhenAnyValue
        /// streams. ReactiveCommand.Create subscribes to whichever observable it is given at
        /// creation, so a field must hold its final stream before its command is created.
        /// Reassigning a field later does not change the command.
        /// </summary>
        public IObservable<bool> DataTolerance_CanExecute = Observable.Return(true);
        public IObservable<bool> CollapseRivers_CanExecute = Observable.Return(false);
        public IObservable<bool> CollapsePosts_CanExecute = Observable.Return(false);
        public IObservable<bool> CollapseObserved_CanExecute = Observable.Return(false);
        public IObservable<bool> CollapseProlonged_CanExecute = Observable.Return(false);
        public IObservable<bool> Collapse_CanExecute = Observable.Return(false);
        public IObservable<bool> ExpandRivers_CanExecute = Observable.Return(false);
        public IObservable<bool> ExpandPosts_CanExecute = Observable.Return(false);
        public IObservable<bool> ExpandObserved_CanExecute = Observable.Return(false);
        public IObservable<bool> ExpandProlonged_CanExecute = Observable.Return(false);
        public IObservable<bool> Expand_CanExecute = Observable.Return(false);
        public IObservable<bool> AddRiver_CanExecute = Observable.Return(false);
        public IObservable<bool> EraseRivers_CanExecute = Observable.Return(false);
        public IObservable<bool> ShowRiverLinks_CanExecute = Observable.Return(false);
        public IObservable<bool> RiverProperties_CanExecute = Observable.Return(false);
        public IObservable<bool> AddPost_CanExecute = Observable.Return(false);
        public IObservable<bool> ErasePosts_CanExecute = Observable.Return(false);
        public IObservable<bool> PostProperties_CanExecute = Observable.Return(false);
        public IObservable<bool> AddObserved_CanExecute = Observable.Return(false);
        public IObservable<bool> EraseObserved_CanExecute = Observable.Return(false);
        public IObservable<bool> DeleteProlonged_CanExecute = Observable.Return(false);

        /// <summary>
        /// The command properties are null until BindCommands runs. It runs first in the
        /// constructor, so bindings see them from the start.
        /// </summary>
        public ReactiveCommand<Unit, Unit> Command_DataTolerance { get; set; }
        public ReactiveCommand<Unit, Unit> Command_CollapseRivers { get; set; }
        public ReactiveCommand<Unit, Unit> Command_CollapsePosts { get; set; }
        public ReactiveCommand<Unit, Unit> Command_CollapseObserved { get; set; }
        public ReactiveCommand<Unit, Unit> Command_CollapseProlonged { get; set; }
        public ReactiveCommand<Unit, Unit> Command_ExpandRivers { get; set; }
        public ReactiveCommand<Unit, Unit> Command_ExpandPosts { get; set; }
        public ReactiveCommand<Unit, Unit> Command_ExpandObserved { get; set; }
        public ReactiveCommand<Unit, Unit> Command_ExpandProlonged { get; set; }
        public ReactiveCommand<Unit, Unit> Command_AddRiver { get; set; }
        public ReactiveCommand<Unit, Unit> Command_EraseRivers { get; set; }
        public ReactiveCommand<Unit, Unit> Command_ShowRiverLinks { get; set; }
        public ReactiveCommand<Unit, Unit> Command_RiverProperties { get; set; }
        public ReactiveCommand<Unit, Unit> Command_AddPost { get; set; }
        public ReactiveCommand<Unit, Unit> Command_ErasePosts { get; set; }
        public ReactiveCommand<Unit, Unit> Command_PostProperties { get; set; }
        public ReactiveCommand<Unit, Unit> Command_AddObserved { get; set; }
        public ReactiveCommand<Unit, Unit> Command_EraseObserved { get; set; }
        public ReactiveCommand<Unit, Unit> Command_DeleteProlonged { get; set; }

        /// <summary>
        /// The CanExecute streams are built first and the commands second, because each command
        /// captures its stream when it is created. The four collapse commands share
        /// Collapse_Execute, and the four expand commands share Expand_Execute. They differ only in
        /// the visibility flag that enables them.
        /// </summary>
        private void BindCommands() {
            DataTolerance_CanExecute = Observable.Return(true);
            CollapseRivers_CanExecute = this.WhenAnyValue(vm => vm.IsRiverDataGridVisible);
            CollapsePosts_CanExecute = this.WhenAnyValue(vm => vm.IsPostDataGridVisible);
            CollapseObserved_CanExecute = this.WhenAnyValue(vm => vm.IsObservedDataGridVisible);
            CollapseProlonged_CanExecute = this.WhenAnyValue(vm => vm.IsProlongedDataGridVisible);
            Collapse_CanExecute = this.WhenAnyValue(vm => vm.IsAnyDataGridVisible);
            ExpandRivers_CanExecute = this.WhenAnyValue(vm => vm.IsRiverDataGridVisible);
            ExpandPosts_CanExecute = this.WhenAnyValue(vm => vm.IsPostDataGridVisible);
            ExpandObserved_CanExecute = this.WhenAnyValue(vm => vm.IsObservedDataGridVisible);
            ExpandProlonged_CanExecute = this.WhenAnyValue(vm => vm.IsProlongedDataGridVisible);
            Expand_CanExecute = this.WhenAnyValue(vm => vm.IsAnyDataGridVisible);
            // An Add command needs only its tab to be shown. Commands that act on existing rows
            // use the combined "tab shown and row selected" flag, so they stay disabled while
            // nothing is selected.
            AddRiver_CanExecute = this.WhenAnyValue(vm => vm.IsTabItemRiversSelected);
            EraseRivers_CanExecute = this.WhenAnyValue(vm => vm.IsSelectedTabItemRiversAndRiverRecordSelected);
            ShowRiverLinks_CanExecute = this.WhenAnyValue(vm => vm.IsSelectedTabItemRiversAndRiverRecordSelected);
            RiverProperties_CanExecute = this.WhenAnyValue(vm => vm.IsSelectedTabItemRiversAndRiverRecordSelected);
            AddPost_CanExecute = this.WhenAnyValue(vm => vm.IsTabItemPostsSelected);
            ErasePosts_CanExecute = this.WhenAnyValue(vm => vm.IsSelectedTabItemPostsAndPostRecordSelected);
            PostProperties_CanExecute = this.WhenAnyValue(vm => vm.IsSelectedTabItemPostsAndPostRecordSelected);
            // Adding an observed year needs the observed tab shown and its grid visible. Erasing
            // additionally needs a selected row, through the two-link flag chain in the observed
            // section.
            AddObserved_CanExecute = this.WhenAnyValue(vm => vm.IsTabItemObservedDataSelectedAndGridVisible);
            EraseObserved_CanExecute = this.WhenAnyValue(vm => vm.IsSelectedTabItemObservedDataAndObservedRecordSelected);
            // Deleting a prolonged type is gated only on the tab and grid. DeleteProlonged itself
            // checks the post Id and the type index.
            DeleteProlonged_CanExecute = this.WhenAnyValue(vm => vm.IsTabItemProlongedDataSelectedAndGridVisible);

            // The order matters: every command here receives the stream assigned a few lines
            // above. Command_DataTolerance is enabled from the start by its constant true stream.
            Command_DataTolerance = ReactiveCommand.Create(DataTolerance_Execute, DataTolerance_CanExecute);
            Command_CollapseRivers = ReactiveCommand.Create(Collapse_Execute, CollapseRivers_CanExecute);
            Command_CollapsePosts = ReactiveCommand.Create(Collapse_Execute, CollapsePosts_CanExecute);
            Command_CollapseObserved = ReactiveCommand.Create(Collapse_Execute, CollapseObserved_CanExecute);
            Command_CollapseProlonged = ReactiveCommand.Create(Collapse_Execute, CollapseProlonged_CanExecute);
            Command_ExpandRivers = ReactiveCommand.Create(Expand_Execute, ExpandRivers_CanExecute);
            Command_ExpandPosts = ReactiveCommand.Create(Expand_Execute, ExpandPosts_CanExecute);
            Command_ExpandObserved = ReactiveCommand.Create(Expand_Execute, ExpandObserved_CanExecute);
            Command_ExpandProlonged = ReactiveCommand.Create(Expand_Execute, ExpandProlonged_CanExecute);
            Command_AddRiver = ReactiveCommand.Create(AddRiver_Execute, AddRiver_CanExecute);
            Command_EraseRivers = ReactiveCommand.Create(EraseRivers_Execute, EraseRivers_CanExecute);
            Command_ShowRiverLinks = ReactiveCommand.Create(ShowRiverLinks_Execute, ShowRiverLinks_CanExecute);
            Command_RiverProperties = ReactiveCommand.Create(RiverProperties_Execute, RiverProperties_CanExecute);
            Command_AddPost = ReactiveCommand.Create(AddPost_Execute, AddPost_CanExecute);
            Command_ErasePosts = ReactiveCommand.Create(ErasePosts_Execute, ErasePosts_CanExecute);
            Command_PostProperties = ReactiveCommand.Create(PostProperties_Execute, PostProperties_CanExecute);
            Command_AddObserved = ReactiveCommand.Create(AddObserved_Execute, AddObserved_CanExecute);
            Command_EraseObserved = ReactiveCommand.Create(EraseObserved_Execute, EraseObserved_CanExecute);
            Command_DeleteProlonged = ReactiveCommand.Create(DeleteProlonged_Execute, DeleteProlonged_CanExecute);
        }

        public void DataTolerance_Execute() {
            DataTolerance();
        }

        public void Collapse_Execute() {
            Collapse();
        }

        public void Expand_Execute() {
            Expand();
        }

        /// <summary>
        /// The river commands hand the current river name column width to their dialogs.
        /// </summary>
        public void AddRiver_Execute() {
            AddRiver(RiverNameColumnMaxWidth);
        }

        public void EraseRivers_Execute() {
            EraseRivers();
        }

        public void ShowRiverLinks_Execute() {
            ShowSelectedRiverLinks();
        }

        public void RiverProperties_Execute() {
            RiverProperties(RiverNameColumnMaxWidth);
        }

        public void AddPost_Execute() {
            AddPost(RiverNameColumnMaxWidth);
        }

        public void ErasePosts_Execute() {
            ErasePosts();
        }

        public void PostProperties_Execute() {
            PostProperties(RiverNameColumnMaxWidth);
        }

        public void AddObserved_Execute() {
            AddObserved();
        }

        public void EraseObserved_Execute() {
            EraseObserved();
        }

        public void DeleteProlonged_Execute() {
            DeleteProlonged();
        }

        /// <summary>
        /// The four Execute methods below only forward calls. BindCommands creates no commands for
        /// them.
        /// </summary>
        public void DataLineCount_Execute() {
            DataLineCount();
        }

        public void CorrelationMatrix_Execute() {
            CorrelationMatrix();
        }

        public void DifferenceIntegralCurve_Execute() {
            DifferenceIntegralCurve();
        }

        public void ProlongData_Execute() {
            ProlongData();
        }

        /// <summary>
        /// Runs four steps, and each continues only on OK: write back pending grid edits, ask for a
        /// data type, ask for the post scope, then build and show one matrix row per included post.
        /// Afterwards the post ticks changed in the matrix are copied back into the model by Id. An
        /// async void method cannot be awaited, so callers continue while the dialogs are open.
        /// </summary>
        public async void CorrelationMatrix() {
            // The pending grid edits are written into the model first because the rows below are
            // built from HydroDataBaseInstance.Posts, not from the grids.
            RefreshChangedData();
            Zenravo.HydroMaster.Avalonia.Views.Dialog_SelectHydroDataType dlgDataType
                = new Zenravo.HydroMaster.Avalonia.Views.Dialog_SelectHydroDataType(null, LastSelectedDataTypeIndex);
            // Without a classic desktop lifetime and a main window, the dialog is not shown. The
            // next line still reads CloseResult from the dialog as it stood after construction.
            if (global::Avalonia.Application.Current?.ApplicationLifetime
                is IClassicDesktopStyleApplicationLifetime desktop
                && desktop.MainWindow != null) {
                await dlgDataType.ShowDialog(desktop.MainWindow);
            }
            if (dlgDataType.CloseResult == DialogCloseResult.OK) {
                // The chosen index is remembered for the next type dialog. It also selects which
                // HydroDataLine of each post is compared.
                int SelectedDataTypeIndex = dlgDataType.GetSelectedHydroDataTypeIndex;
                LastSelectedDataTypeIndex = SelectedDataTypeIndex;
                if (HydroDataBaseInstance != null) {
                    Zenravo.HydroMaster.Avalonia.Views.Dialog_SelectPost dlgSelectPost
                        = new Zenravo.HydroMaster.Avalonia.Views.Dialog_SelectPost(
                            HydroDataBaseInstance.GetHydroPostCount, HydroDataBaseInstance.GetSelectedHydroPostCount);
                    if (global::Avalonia.Application.Current?.ApplicationLifetime
                        is IClassicDesktopStyleApplicationLifetime desktop_1
                        && desktop_1.MainWindow != null) {
                        await dlgSelectPost.ShowDialog(desktop_1.MainWindow);
                    }
                    if (dlgSelectPost.CloseResult == DialogCloseResult.OK) {
                        // Index 1 limits the matrix to posts whose Selected flag is set. Any other
                        // index includes every post.
                        int intPostSelection = dlgSelectPost.GetSelectedIndex;
                        Zenravo.HydroMaster.Avalonia.Views.Dialog_CorrelationMatrix dlgCorrelationMatrix
                            = new Zenravo.HydroMaster.Avalonia.Views.Dialog_CorrelationMatrix(SelectedDataTypeIndex);
                        foreach (HydroPost post in HydroDataBaseInstance.Posts) {
                            bool bEnable = true;
                            if (intPostSelection == 1 && !post.Selected) {
                                bEnable = false;
                            }
                            if (bEnable) {
                                HydroDataLine postDataLine = post.GetSpecifiedHydroDataLine(SelectedDataTypeIndex);
                                List<double> lstR = new List<double>();
                                List<int> lstCommonPeriodCount = new List<int>();
                                // The inner loop uses the same filter and the same Posts order as
                                // the outer loop, so each row's two lists line up with the row
                                // order. For example, if posts A, B and C are all included, row B
                                // gets R values for A, NaN for itself, and C.
                                foreach (HydroPost otherPost in HydroDataBaseInstance.Posts) {
                                    bEnable = true;
                                    if (intPostSelection == 1 && !otherPost.Selected) {
                                        bEnable = false;
                                    }
                                    if (bEnable) {
                                        // A post compared with itself gets NaN for R and -1 for
                                        // the common period. The -1 marks the diagonal apart from
                                        // every real overlap count.
                                        if (post.GetId == otherPost.GetId) {
                                            lstR.Add(double.NaN);
                                            lstCommonPeriodCount.Add(-1);
                                        } else {
                                            HydroDataLine otherDataLine = otherPost.GetSpecifiedHydroDataLine(SelectedDataTypeIndex);
                                            // The comparator receives both data lines, a true flag
                                            // and the two thresholds read from the model. Its
                                            // IsValid result decides whether R is shown.
                                            HydroDataLineComparator comparator
                                                = new HydroDataLineComparator(postDataLine, otherDataLine, true, MinR, MinCommonPeriod);
                                            if (comparator.IsValid) {
                                                lstR.Add(comparator.R);
                                                lstCommonPeriodCount.Add(comparator.CommonPeriodCount);
                                            } else {
                                                // When the comparator is not valid, R is NaN, but
                                                // the comparator's CommonPeriodCount is still
                                                // recorded for that cell.
                                                lstR.Add(double.NaN);
                                                lstCommonPeriodCount.Add(comparator.CommonPeriodCount);
                                            }
                                        }
                                    }
                                }
                                dlgCorrelationMatrix.Add(post.Code, post.PostName, post.GetId, post.Selected
                                    , post.DrainageArea, lstR, lstCommonPeriodCount);
                            }
                        }
                        // The matrix grid is built only after every Add call, so it sees all rows
                        // and columns at once.
                        dlgCorrelationMatrix.ConstructMatrixDataGrid();
                        if (global::Avalonia.Application.Current?.ApplicationLifetime
                            is IClassicDesktopStyleApplicationLifetime desktop_2
                            && desktop_2.MainWindow != null) {
                            await dlgCorrelationMatrix.ShowDialog(desktop_2.MainWindow);
                        }
                        //Переносим отметки выбора Постов в модель
                        foreach (CorrelationMatrixViewModel row in dlgCorrelationMatrix.MatrixDataTable) {
                            foreach (HydroPost post in HydroDataBaseInstance.Posts) {
                                if (post.GetId == row.Id) {
                                    post.Selected = row.Selected;
                                }
                            }
                        }
                        // Setting PostCount rebuilds PostDataTable from the model, so the post
                        // grid shows the ticks copied above. The rebuild happens even when the
                        // count is unchanged, because the setter builds the table before
                        // RaiseAndSetIfChanged.
                        PostCount = HydroDataBaseInstance.Posts.Count;
                    }
                }
            }
        }

        /// <summary>
        /// Follows the same dialog chain and post-scope rule as CorrelationMatrix. For each
        /// included post it adds one row with the start year, end year and actual value count of
        /// that post's line for the chosen type.
        /// </summary>
        public async void DataLineCount() {
            RefreshChangedData();
            Zenravo.HydroMaster.Avalonia.Views.Dialog_SelectHydroDataType dlgDataType
                = new Zenravo.HydroMaster.Avalonia.Views.Dialog_SelectHydroDataType(null, LastSelectedDataTypeIndex);
            if (global::Avalonia.Application.Current?.ApplicationLifetime
                is IClassicDesktopStyleApplicationLifetime desktop
                && desktop.MainWindow != null) {
                await dlgDataType.ShowDialog(desktop.MainWindow);
            }
            if (dlgDataType.CloseResult == DialogCloseResult.OK) {
                int SelectedDataTypeIndex = dlgDataType.GetSelectedHydroDataTypeIndex;
                LastSelectedDataTypeIndex = SelectedDataTypeIndex;
                if (HydroDataBaseInstance != null) {
                    Zenravo.HydroMaster.Avalonia.Views.Dialog_SelectPost dlgSelectPost
                        = new Zenravo.HydroMaster.Avalonia.Views.Dialog_SelectPost(
                            HydroDataBaseInstance.GetHydroPostCount, HydroDataBaseInstance.GetSelectedHydroPostCount);
                    if (global::Avalonia.Application.Current?.ApplicationLifetime
                        is IClassicDesktopStyleApplicationLifetime desktop_1
                        && desktop_1.MainWindow != null) {
                        await dlgSelectPost.ShowDialog(desktop_1.MainWindow);
                    }
                    if (dlgSelectPost.CloseResult == DialogCloseResult.OK) {
                        int intPostSelection = dlgSelectPost.GetSelectedIndex;
                        Zenravo.HydroMaster.Avalonia.Views.Dialog_DataLineCount dlgDataLineCount
                            = new Zenravo.HydroMaster.Avalonia.Views.Dialog_DataLineCount(SelectedDataTypeIndex);
                        foreach (HydroPost post in HydroDataBaseInstance.Posts) {
                            bool bEnable = true;
                            if (intPostSelection == 1 && !post.Selected) {
                                bEnable = false;
                            }
                            if (bEnable) {
                                HydroDataLine postDataLine = post.GetSpecifiedHydroDataLine(SelectedDataTypeIndex);
                                // Every included post is read through GetSpecifiedHydroDataLine,
                                // and its StartYear, EndYear and ActualDataCount are read without
                                // a null check on the line.
                                dlgDataLineCount.Add(post.Code, post.PostName, post.GetId, post.Selected
                                    , postDataLine.StartYear, postDataLine.EndYear, postDataLine.ActualDataCount);
                            }
                        }
                        dlgDataLineCount.ConstructDataTypeDataGrid();
                        if (global::Avalonia.Application.Current?.ApplicationLifetime
                            is IClassicDesktopStyleApplicationLifetime desktop_2
                            && desktop_2.MainWindow != null) {
                            await dlgDataLineCount.ShowDialog(desktop_2.MainWindow);
                        }
                        //Переносим отметки выбора Постов в модель
                        foreach (FindDataTypeViewModel row in dlgDataLineCount.DataTypeDataTable) {
                            foreach (HydroPost post in HydroDataBaseInstance.Posts) {
                                if (post.GetId == row.Id) {
                                    post.Selected = row.Selected;
                                }
                            }
                        }
                        PostCount = HydroDataBaseInstance.Posts.Count;
                    }
                }
            }
        }

        /// <summary>
        /// Skips the type dialog. The type index is fixed at 0, and LastSelectedDataTypeIndex is
        /// reset to 0 as well. The dialog receives SelectedPostId and this view model, so it can
        /// read and change the data through it.
        /// </summary>
        public async void DifferenceIntegralCurve() {
            RefreshChangedData();
            int SelectedDataTypeIndex = 0;
            LastSelectedDataTypeIndex = SelectedDataTypeIndex;
            Zenravo.HydroMaster.Avalonia.Views.Dialog_DifferenceIntegralCurve dlg
                = new Zenravo.HydroMaster.Avalonia.Views.Dialog_DifferenceIntegralCurve(SelectedDataTypeIndex, SelectedPostId, this);
            if (global::Avalonia.Application.Current?.ApplicationLifetime
                is IClassicDesktopStyleApplicationLifetime desktop
                && desktop.MainWindow != null) {
                await dlg.ShowDialog(desktop.MainWindow);
            }
        }

        /// <summary>
        /// Writes pending grid edits back, asks for a data type, and passes the type,
        /// SelectedPostId and this view model to the prolongation dialog.
        /// </summary>
        public async void ProlongData() {
            RefreshChangedData();
            Zenravo.HydroMaster.Avalonia.Views.Dialog_SelectHydroDataType dlgDataType
                = new Zenravo.HydroMaster.Avalonia.Views.Dialog_SelectHydroDataType(null, LastSelectedDataTypeIndex);
            if (global::Avalonia.Application.Current?.ApplicationLifetime
                is IClassicDesktopStyleApplicationLifetime desktop
                && desktop.MainWindow != null) {
                await dlgDataType.ShowDialog(desktop.MainWindow);
            }
            if (dlgDataType.CloseResult == DialogCloseResult.OK) {
                int SelectedDataTypeIndex = dlgDataType.GetSelectedHydroDataTypeIndex;
                LastSelectedDataTypeIndex = SelectedDataTypeIndex;
                // The prolongation dialog's CloseResult is not checked. Once the type dialog
                // returned OK, the refresh below runs whether the prolongation was confirmed or
                // not.
                Zenravo.HydroMaster.Avalonia.Views.Dialog_ProlongDataAction dlgProlong
                    = new Zenravo.HydroMaster.Avalonia.Views.Dialog_ProlongDataAction(SelectedDataTypeIndex, SelectedPostId, this);
                if (global::Avalonia.Application.Current?.ApplicationLifetime
                    is IClassicDesktopStyleApplicationLifetime desktop_1
                    && desktop_1.MainWindow != null) {
                    await dlgProlong.ShowDialog(desktop_1.MainWindow);
                }
                // The type flags of the extended tab's post are refreshed, so a type just saved can
                // be chosen there; the rebuild uses the data type currently selected in the
                // extended tab, not the type just prolonged.
                // Флаги типов поста вкладки удлинённых данных обновляются, чтобы только что
                // записанный тип можно было выбрать.
                ProlongedDataTypeFlag_Refresh(ProlongedDataPostSelectorIndex);
                ConstructProlongedDataBindTable(SelectedProlongedDataTypeIndex);
            }
        }

        //Constructor
        public HydroDataBaseViewModel(string Name, string FullFileName, HydroDataBase HydroDataBaseInstance) {
            // BindCommands runs before any property is assigned. WhenAnyValue streams start from
            // the current values and then follow every change, so the assignments below reach the
            // command states through them.
            BindCommands();

            this.Name = Name;
            this.FullFileName = FullFileName;
            // The parameters share the property names, so this. is required. Without it each line
            // would assign a parameter to itself.
            this.HydroDataBaseInstance = HydroDataBaseInstance;

            //Сортируем ГП и СЛПВ
            this.HydroDataBaseInstance.Posts.Sort();
            // The model lists are sorted in place before any table is built. PostList,
            // PostDataTable and RiversDataTable therefore follow the sorted order, and a post
            // selector index equals a position in Posts.
            this.HydroDataBaseInstance.Rivers.Sort();

            //List of posts
            CheckUpPostList();
            // Setting the observed selector to -1 runs ConstructObservedDataBindTable, which
            // empties the observed table, clears SelectedPostId and turns ObservedDataTypeFlag_All
            // off. Setting the prolonged selector to -1 changes no type flags, because
            // ProlongedDataTypeFlag_Refresh rejects negative indices.
            ObservedDataPostSelectorIndex = -1;
            ProlongedDataPostSelectorIndex = -1;

            //Количество и перечень Постов и Позиция меню "Гидрологическая база данных" - Посты
            PostCount = this.HydroDataBaseInstance.Posts.Count;

            //Количество СЛПВ и Позиция меню "Гидрологическая база данных" - СЛПВ
            RiverCount = this.HydroDataBaseInstance.Rivers.Count;

            // ProlongedDataTypeFlag_Set(false) goes through every type flag setter. Each setter
            // recomputes ProlongedDataTypeFlag_All, so All ends false.
            ObservedDataTypeFlag_All = false;
            ProlongedDataTypeFlag_Set(false);
            SelectedObservedDataTypeIndex = -1;
            // The setter rebuilds the prolonged table with index -1. The prolonged selector is -1
            // at this point, so the rebuild yields an empty table.
            SelectedProlongedDataTypeIndex = -1;
            // Both indices already start at -1, so no change is raised. The setters still run and
            // set the record-selected flags to false, which disables the row commands.
            SelectedRiverIndex = -1;
            SelectedPostIndex = -1;
            // The tables built empty above are dropped to null here. AddObserved, EraseObserved,
            // RefreshObservedData and the write-back methods check for null before using a table.
            ProlongedDataTable = null;
            ObservedDataTable = null;
        }

        public int DataToleranceValue {
            get => _dataToleranceValue;
            set => this.RaiseAndSetIfChanged(ref _dataToleranceValue, value);
        }

        public bool IsCollapsed {
            get => _isCollapsed;
            set { this.RaiseAndSetIfChanged(ref _isCollapsed, value); }
        }

        public bool IsExpanded {
            get => _isExpanded;
            set { this.RaiseAndSetIfChanged(ref _isExpanded, value); }
        }

        /// <summary>
        /// The tolerance dialog opens with the shared Resource.DesiredCapacity. On OK with a result
        /// whose Flag is true, the shared capacity, the prolonged table and DataToleranceValue are
        /// updated in that order. A result with Flag false, or any other close result, leaves all
        /// three unchanged.
        /// </summary>
        public async void DataTolerance() {
            Zenravo.HydroMaster.Avalonia.Views.Dialog_DataTolerance dlg
                = new Dialog_DataTolerance(Resource.DesiredCapacity);
            // This is the same desktop-lifetime guard used before every dialog in this class.
            // Without a main window the dialog is skipped, and the code continues with the
            // dialog's unchanged CloseResult.
            if (global::Avalonia.Application.Current?.ApplicationLifetime
                is IClassicDesktopStyleApplicationLifetime desktop
                && desktop.MainWindow != null) {
                await dlg.ShowDialog(desktop.MainWindow);
            }
            if (dlg.CloseResult == DialogCloseResult.OK) {
                Zenravo.Common.DataTypes.LogicInteger res = dlg.GetDesiredCapacity;
                if (res.Flag) {
                    Resource.DesiredCapacity = res.Value;
                    // Prolonged rows hold formatted text, so they are built again with the new digits.
                    // Строки продлённых данных хранят готовый текст, поэтому строятся заново.
                    ConstructProlongedDataBindTable(SelectedProlongedDataTypeIndex);
                    DataToleranceValue = res.Value;
                }
            }
        }

        /// <summary>
        /// Setting false and then true makes IsCollapsed pass through a real change on every call.
        /// A listener therefore sees a change each time, even when the value was already true.
        /// </summary>
        public void Collapse() {
            IsCollapsed = false;
            IsCollapsed = true;
        }

        /// <summary>
        /// This uses the same false-then-true pulse as Collapse, applied to IsExpanded.
        /// </summary>
        public void Expand() {
            IsExpanded = false;
            IsExpanded = true;
        }

        /// <summary>
        /// The grid focus flags are pulsed false then true in the same way by the post and river
        /// actions. The observed actions shown here do not pulse this one.
        /// </summary>
        public bool IsObservedDataGridFocused {
            get => _isObservedDataGridFocused;
            set => this.RaiseAndSetIfChanged(ref _isObservedDataGridFocused, value);
        }

        /// <summary>
        /// The observed flags form a two-link chain. Tab selected and grid visible give
        /// IsTabItemObservedDataSelectedAndGridVisible, and that flag together with
        /// IsObservedDataRecordSelected gives the Erase flag. Each input's setter recomputes the
        /// next link, so a change to any input updates both derived flags.
        /// </summary>
        public bool IsObservedDataGridVisible {
            get => _isObservedDataGridVisible;
            set {
                this.RaiseAndSetIfChanged(ref _isObservedDataGridVisible, value);
                IsTabItemObservedDataSelectedAndGridVisible
                    = IsTabItemObservedDataSelected && IsObservedDataGridVisible;
            }
        }

        /// <summary>
        /// Only the chain setters write this flag. Its value enables Command_EraseObserved.
        /// </summary>
        public bool IsSelectedTabItemObservedDataAndObservedRecordSelected {
            get => _isSelectedTabItemObservedDataAndObservedRecordSelected;
            set => this.RaiseAndSetIfChanged(ref _isSelectedTabItemObservedDataAndObservedRecordSelected, value);
        }

        public bool IsTabItemObservedDataSelectedAndGridVisible {
            get => _isTabItemObservedDataSelectedAndGridVisible;
            set {
                this.RaiseAndSetIfChanged(ref _isTabItemObservedDataSelectedAndGridVisible, value);
                IsSelectedTabItemObservedDataAndObservedRecordSelected
                    = IsTabItemObservedDataSelectedAndGridVisible && IsObservedDataRecordSelected;
            }
        }

        public bool IsTabItemObservedDataSelected {
            get => _isTabItemObservedDataSelected;
            set {
                this.RaiseAndSetIfChanged(ref _isTabItemObservedDataSelected, value);
                IsTabItemObservedDataSelectedAndGridVisible
                    = IsTabItemObservedDataSelected && IsObservedDataGridVisible;
            }
        }

        public bool IsObservedDataRecordSelected {
            get => _isObservedDataRecordSelected;
            set {
                this.RaiseAndSetIfChanged(ref _isObservedDataRecordSelected, value);
                IsSelectedTabItemObservedDataAndObservedRecordSelected
                    = IsTabItemObservedDataSelectedAndGridVisible && IsObservedDataRecordSelected;
            }
        }

        private int _selectedObservedDataIndex = -1;
        /// <summary>
        /// Any index of 0 or more counts as a selected record. An index of -1, which a grid reports
        /// when nothing is selected, clears the flag and with it the Erase command.
        /// </summary>
        public int SelectedObservedDataIndex {
            get => _selectedObservedDataIndex;
            set {
                this.RaiseAndSetIfChanged(ref _selectedObservedDataIndex, value);
                if (_selectedObservedDataIndex >= 0) {
                    IsObservedDataRecordSelected = true;
                } else {
                    IsObservedDataRecordSelected = false;
                }
            }
        }

        public IList SelectedObservedDataItems {
            get => _selectedObservedDataItems;
            set => this.RaiseAndSetIfChanged(ref _selectedObservedDataItems, value);
        }

        /// <summary>
        /// The observed selector setter sets this to true for any index of 0 or more, even an index
        /// past the end of Posts.
        /// </summary>
        public bool ObservedDataTypeFlag_All {
            get => _observedDataTypeFlag_All;
            set => this.RaiseAndSetIfChanged(ref _observedDataTypeFlag_All, value);
        }

        public int SelectedObservedDataTypeIndex {
            get => _selectedObservedDataTypeIndex;
            set => this.RaiseAndSetIfChanged(ref _selectedObservedDataTypeIndex, value);
        }

        /// <summary>
        /// The index is a position in HydroDataBaseInstance.Posts, and PostList follows the same
        /// order. ConstructObservedDataBindTable first writes the old table back to the previously
        /// loaded post by its Id, so edits survive a post switch. The rebuild runs even when the
        /// index is unchanged.
        /// </summary>
        public int ObservedDataPostSelectorIndex {
            get => _observedDataPostSelectorIndex;
            set {
                this.RaiseAndSetIfChanged(ref _observedDataPostSelectorIndex, value);
                if (_observedDataPostSelectorIndex < 0) {
                    ObservedDataTypeFlag_All = false;
                } else {
                    ObservedDataTypeFlag_All = true;
                }
                ConstructObservedDataBindTable();
            }
        }
        // The grid binds to this table, so each replacement is announced.
        // Таблица привязана к сетке, поэтому каждая замена объявляется.
        private ObservableCollection<ObservedDataViewModel> _observedDataTable;
        public ObservableCollection<ObservedDataViewModel> ObservedDataTable {
            get => _observedDataTable;
            set => this.RaiseAndSetIfChanged(ref _observedDataTable, value);
        }

        /// <summary>
        /// The years already in the table go to the dialog, and the year it returns becomes a new
        /// row. The new row goes right after the selected row, or first when nothing is selected.
        /// For example, with row 2 selected it lands at index 3, and with -1 it lands at 0. The
        /// model is not touched until RefreshObservedData copies the table back.
        /// </summary>
        public async void AddObserved() {
            List<int> lstObservedDataYears = new List<int>();
            if (ObservedDataTable != null) {
                foreach (ObservedDataViewModel observedItem in ObservedDataTable) {
                    lstObservedDataYears.Add(observedItem.Year);
                }
            }
            Zenravo.HydroMaster.Avalonia.Views.Dialog_NewObservedData dlg
                = new Zenravo.HydroMaster.Avalonia.Views.Dialog_NewObservedData(lstObservedDataYears);
            if (global::Avalonia.Application.Current?.ApplicationLifetime
                is IClassicDesktopStyleApplicationLifetime desktop
                && desktop.MainWindow != null) {
                await dlg.ShowDialog(desktop.MainWindow);
            }
            // On OK the changed flag is set even when ObservedDataTable is null and no row was
            // inserted.
            if (dlg.CloseResult == DialogCloseResult.OK) {
                ObservedDataViewModel obj = new ObservedDataViewModel(new HydroDataSerie(dlg.GetNewYear.Value));
                int tmpSelectedObservedDataIndex = 0;
                if (SelectedObservedDataIndex >= 0) {
                    tmpSelectedObservedDataIndex = SelectedObservedDataIndex + 1;
                }
                if (ObservedDataTable != null) {
                    ObservedDataTable.Insert(tmpSelectedObservedDataIndex, obj);
                }
                IsObservedDataChanged = true;
            }
        }

        /// <summary>
        /// Rows are removed in two passes. Selected rows are first mapped to their positions in
        /// ObservedDataTable, then removed from the end backwards, so a removal does not shift
        /// positions still waiting. For example, with rows 1 and 3 selected, index 3 goes before
        /// index 1. An empty selection asks nothing and changes nothing.
        /// </summary>
        public async void EraseObserved() {
            if (SelectedObservedDataItems is IList selectedCollection) {
                List<string> lstRemoveData = new List<string>();
                List<int> lstEraseEnableSelectedObservedDataIndex = new List<int>();
                foreach (object item in selectedCollection) {
                    lstRemoveData.Add((((ObservedDataViewModel)item).Year).ToString());
                    // The recorded positions are positions within the selection itself. With
                    // distinct rows they run from 0 to n-1, so every selected row is still
                    // accepted in the second pass.
                    lstEraseEnableSelectedObservedDataIndex.Add(selectedCollection.IndexOf(item));
                }
                string sQuestion = string.Empty;
                // One selected year is named in the question. Two or more are given as a count.
                if (lstRemoveData.Count == 1) {
                    sQuestion = Resource.Text(Resource.Key.Dialog_EraseObservedDataRecords_Content1) + lstRemoveData[0] + "?";
                } else if (lstRemoveData.Count > 1) {
                    sQuestion = Resource.Text(Resource.Key.Dialog_EraseObservedDataRecords_Content2) + lstRemoveData.Count.ToString() + ".\n" + Resource.Text(Resource.Key.Dialog_EraseObservedDataRecords_Content3);
                }
                if (sQuestion != string.Empty) {
                    Zenravo.Common.UIControls.QuestionDLG dlgQuestion
                        = new Zenravo.Common.UIControls.QuestionDLG(sQuestion
                        , Resource.Text(Resource.Key.Dialog_EraseObservedDataRecords_Title), true);
                    if (global::Avalonia.Application.Current?.ApplicationLifetime
                            is IClassicDesktopStyleApplicationLifetime desktop
                            && desktop.MainWindow != null) {
                        await dlgQuestion.ShowDialog(desktop.MainWindow);
                    }
                    if (dlgQuestion.CloseResult == DialogCloseResult.Yes) {
                        // The list is reused to collect the years actually removed. Its size picks
                        // the closing message: the single year, the count, or the message for none
                        // removed.
                        lstRemoveData = new List<string>();
                        if (ObservedDataTable != null) {
                            List<int> lstIndex = new List<int>();
                            // The selection is read again after the question dialog closes,
                            // through the same IList reference taken at the start.
                            for (int i = 0; i < selectedCollection.Count; i++) {
                                if (lstEraseEnableSelectedObservedDataIndex.Contains(i)) {
                                    object o = selectedCollection[i];
                                    if (o is ObservedDataViewModel observedDataViewModel) {
                                        int j = ObservedDataTable.IndexOf(observedDataViewModel);
                                        if (j >= 0) {
                                            lstIndex.Add(j);
                                        }
                                    }
                                }
                            }
                            // Only rows found in the table are removed. Each removal sets the
                            // changed flag, which also marks the database changed.
                            for (int i = ObservedDataTable.Count - 1; i >= 0; i--) {
                                if (lstIndex.Contains(i)) {
                                    string sYear = (ObservedDataTable[i].Year).ToString();
                                    ObservedDataTable.RemoveAt(i);
                                    lstRemoveData.Add(sYear);
                                    IsObservedDataChanged = true;
                                }
                            }
                        }
                        if (lstRemoveData.Count == 1) {
                            Zenravo.Common.UIControls.MessageDLG dlgMessage
                                = new Zenravo.Common.UIControls.MessageDLG(
                                    Resource.Text(Resource.Key.Dialog_EraseObservedDataRecords_Content4)
                                    + lstRemoveData[0]
                                    + Resource.Text(Resource.Key.Dialog_EraseObservedDataRecords_Content5)
                                    , Common.Resource.Text(Common.Resource.Key.Title_Information)
                                    , Common.Resource.Text(Common.Resource.Key.Button_OK));
                            if (global::Avalonia.Application.Current?.ApplicationLifetime
                                is IClassicDesktopStyleApplicationLifetime desktop_1
                                && desktop_1.MainWindow != null) {
                                await dlgMessage.ShowDialog(desktop_1.MainWindow);
                            }
                        } else if (lstRemoveData.Count > 1) {
                            Zenravo.Common.UIControls.MessageDLG dlgMessage
                                = new Zenravo.Common.UIControls.MessageDLG(
                                    Resource.Text(Resource.Key.Dialog_EraseObservedDataRecords_Content6)
                                    + lstRemoveData.Count.ToString()
                                    , Common.Resource.Text(Common.Resource.Key.Title_Information)
                                    , Common.Resource.Text(Common.Resource.Key.Button_OK));
                            if (global::Avalonia.Application.Current?.ApplicationLifetime
                                is IClassicDesktopStyleApplicationLifetime desktop_1
                                && desktop_1.MainWindow != null) {
                                await dlgMessage.ShowDialog(desktop_1.MainWindow);
                            }
                        } else if (lstRemoveData.Count == 0) {
                            Zenravo.Common.UIControls.MessageDLG dlgMessage
                                = new Zenravo.Common.UIControls.MessageDLG(
                                    Resource.Text(Resource.Key.Dialog_EraseObservedDataRecords_Content7)
                                    , Common.Resource.Text(Common.Resource.Key.Title_Information)
                                    , Common.Resource.Text(Common.Resource.Key.Button_OK));
                            if (global::Avalonia.Application.Current?.ApplicationLifetime
                                is IClassicDesktopStyleApplicationLifetime desktop_1
                                && desktop_1.MainWindow != null) {
                                await dlgMessage.ShowDialog(desktop_1.MainWindow);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// RefreshObservedData runs first, while SelectedPostId still names the previously loaded
        /// post, so that post receives its edited rows before the table is replaced. The new post's
        /// ObservedData is sorted in place in the model, and the rows are then built in that order.
        /// </summary>
        public void ConstructObservedDataBindTable() {
            RefreshObservedData();
            //Таблица наблюдённых данных
            ObservedDataTable = new ObservableCollection<ObservedDataViewModel>();
            // SelectedPostId is cleared before the checks. An out-of-range index, or a post whose
            // ObservedData is null, leaves it empty, and that disables the later write-back.
            SelectedPostId = Guid.Empty;
            //Проверяем корректность выставленного ID текущего поста
            if (HydroDataBaseInstance != null
                    && HydroDataBaseInstance.Posts != null
                    && ObservedDataPostSelectorIndex >= 0
                    && ObservedDataPostSelectorIndex < HydroDataBaseInstance.Posts.Count
                    && HydroDataBaseInstance.Posts[ObservedDataPostSelectorIndex].ObservedData != null) {
                SelectedPostId = HydroDataBaseInstance.Posts[ObservedDataPostSelectorIndex].GetId;
                HydroDataBaseInstance.Posts[ObservedDataPostSelectorIndex].ObservedData.Sort();
                foreach (HydroDataSerie ECObserved in HydroDataBaseInstance.Posts[ObservedDataPostSelectorIndex].ObservedData) {
                    ObservedDataViewModel obj = new ObservedDataViewModel(ECObserved);
                    ObservedDataTable.Add(obj);
                }
            }
        }

        /// <summary>
        /// Only true is passed on: setting this flag true also marks the database changed. Setting
        /// it false after the write-back leaves IsChanged as it was. The post and river changed
        /// flags follow the same rule.
        /// </summary>
        public bool IsObservedDataChanged {
            get => _isObservedDataChanged;
            set {
                this.RaiseAndSetIfChanged(ref _isObservedDataChanged, value);
                if (_isObservedDataChanged) {
                    IsChanged = true;
                }
            }
        }

        /// <summary>
        /// Writes pending grid edits (observed years, posts, rivers) into the model.
        /// Записывает несохранённые правки таблиц (наблюдения, посты, реки) в модель.
        /// </summary>
        public void RefreshChangedData() {
            // Each write-back runs only when its own flag is set, so unchanged grids are not
            // copied over the model.
            if (IsObservedDataChanged) {
                RefreshObservedData();
            }
            if (IsHydroPostListChanged) {
                RefreshHydroPostList();
            }
            if (IsRiverListChanged) {
                RefreshRiverList();
            }
        }

        /// <summary>
        /// Finds the post by SelectedPostId and replaces its ObservedData with a new list built
        /// from the table rows in grid order, so inserts and deletions in the grid take effect
        /// here. Moving the counter to Count ends the loop after the first match. Without a loaded
        /// post or table nothing happens, and IsObservedDataChanged keeps its value.
        /// </summary>
        public void RefreshObservedData() {
            if (HydroDataBaseInstance != null
                && HydroDataBaseInstance.Posts != null
                && ObservedDataTable != null
                && !SelectedPostId.Equals(Guid.Empty)) {
                for (int intPostCounter = 0; intPostCounter < HydroDataBaseInstance.Posts.Count; intPostCounter++) {
                    if (HydroDataBaseInstance.Posts[intPostCounter].GetId.Equals(SelectedPostId)) {
                        List<HydroDataSerie> observedData = new List<HydroDataSerie>();
                        foreach (ObservedDataViewModel observedItem in ObservedDataTable) {
                            observedData.Add(observedItem.GetHydroDataSerie);
                        }
                        HydroDataBaseInstance.Posts[intPostCounter].ObservedData = observedData;
                        IsObservedDataChanged = false;
                        intPostCounter = HydroDataBaseInstance.Posts.Count;
                    }
                }
            }
        }

        public bool IsPostDataGridVisible {
            get => _isPostDataGridVisible;
            set => this.RaiseAndSetIfChanged(ref _isPostDataGridVisible, value);
        }

        public bool IsPostDataGridFocused {
            get => _isPostDataGridFocused;
            set => this.RaiseAndSetIfChanged(ref _isPostDataGridFocused, value);
        }

        public ObservableCollection<string> PostList {
            get => _postList;
            set => this.RaiseAndSetIfChanged(ref _postList, value);
        }

        /// <summary>
        /// Builds one "Code | PostName" entry per model post in Posts order, so a selector index is
        /// also a Posts index. The list is replaced as a whole, which raises one change for bound
        /// selectors.
        /// </summary>
        public void CheckUpPostList() {
            ObservableCollection<string> tempList = new ObservableCollection<string>();
            if (HydroDataBaseInstance != null) {
                foreach (HydroPost post in HydroDataBaseInstance.Posts) {
                    tempList.Add(post.Code + " | " + post.PostName);
                }
            }
            PostList = tempList;
        }

        public int PostNameColumnMaxWidth {
            get => _postNameColumnMaxWidth;
            set => this.RaiseAndSetIfChanged(ref _postNameColumnMaxWidth, value);
        }

        //Список Постов для передачи
        public List<HydroPost> GetHydroPostList {
            // Builds new HydroPost objects that carry only code, name and owner code from the grid
            // rows. Dialogs therefore see unsaved additions and renames. A null table gives an
            // empty list.
            get {
                List<HydroPost> lst = new List<HydroPost>();
                if (PostDataTable != null) {
                    foreach (HydroPostViewModel post in PostDataTable) {
                        HydroPost t = new HydroPost(post.Code, post.PostName, post.OwnerCode);
                        lst.Add(t);
                    }
                }
                return lst;
            }
        }

        public bool IsSelectedTabItemPostsAndPostRecordSelected {
            get => _isSelectedTabItemPostsAndPostRecordSelected;
            set => this.RaiseAndSetIfChanged(ref _isSelectedTabItemPostsAndPostRecordSelected, value);
        }

        /// <summary>
        /// Adding a post needs only this flag. Erase and Properties need the combined flag, which
        /// is recomputed here and in IsPostRecordSelected.
        /// </summary>
        public bool IsTabItemPostsSelected {
            get => _isTabItemPostsSelected;
            set {
                this.RaiseAndSetIfChanged(ref _isTabItemPostsSelected, value);
                IsSelectedTabItemPostsAndPostRecordSelected
                    = IsTabItemPostsSelected && IsPostRecordSelected;
            }
        }

        public bool IsPostRecordSelected {
            get => _isPostRecordSelected;
            set {
                this.RaiseAndSetIfChanged(ref _isPostRecordSelected, value);
                IsSelectedTabItemPostsAndPostRecordSelected
                    = IsTabItemPostsSelected && IsPostRecordSelected;
            }
        }

        private int _selectedPostIndex = -1;
        /// <summary>
        /// Any index of 0 or more sets IsPostRecordSelected, and -1 clears it. The Add and
        /// Properties actions assign -1 and then the target index so that a change is raised.
        /// </summary>
        public int SelectedPostIndex {
            get => _selectedPostIndex;
            set {
                this.RaiseAndSetIfChanged(ref _selectedPostIndex, value);
                if (_selectedPostIndex >= 0) {
                    IsPostRecordSelected = true;
                } else {
                    IsPostRecordSelected = false;
                }
            }
        }

        public IList SelectedPostItems {
            get => _selectedPostItems;
            set => this.RaiseAndSetIfChanged(ref _selectedPostItems, value);
        }

        //CountPost
        public int PostCount {
            get => _postCount;
            set {
                // The post table is rebuilt from the model before the count is stored, and it is
                // rebuilt even when the count is unchanged. Any unsaved grid edits are replaced by
                // the model's rows, which is why the callers that set it write back first or
                // change only the model.
                ConstructPostDataBindTable();
                this.RaiseAndSetIfChanged(ref _postCount, value);
            }
        }

        //Таблица Постов
        public ObservableCollection<HydroPostViewModel> PostDataTable {
            get => _postDataTable;
            set => this.RaiseAndSetIfChanged(ref _postDataTable, value);
        }

        public bool IsHydroPostListChanged {
            get => _isHydroPostListChanged;
            set {
                this.RaiseAndSetIfChanged(ref _isHydroPostListChanged, value);
                if (_isHydroPostListChanged) {
                    // Any post grid edit marks the whole database changed through this path.
                    IsChanged = true;
                }
            }
        }

        //Переключение режима редактирования в DataGrid (TableGridPosts)
        public bool IsPostDataTableEditCancelled {
            // RefreshHydroPostList pulses this false then true before it reads the rows, so a
            // listener sees a change on each pass.
            get => _isPostDataTableEditCancelled;
            set => this.RaiseAndSetIfChanged(ref _isPostDataTableEditCancelled, value);
        }

        /// <summary>
        /// Synchronises the model's Posts with PostDataTable by Id in two passes. Going backwards
        /// over Posts, a post that has a row is replaced with the row's data, and a post with no
        /// row is removed. Going forwards over the rows, any Id not yet seen is appended as a new
        /// post. For example, model A, B, C with rows A, C, D ends as A, C, D. Kept posts keep
        /// their model order, and new ones go at the end.
        /// </summary>
        public void RefreshHydroPostList() {
            //Сбрасывает данные Постов из DataGrid в модель
            if (HydroDataBaseInstance != null) {
                List<Guid> lstHydroPostId = new List<Guid>();
                if (HydroDataBaseInstance.Posts != null) {
                    // The backwards loop lets RemoveAt delete the current post without shifting
                    // the indices still to be visited.
                    for (int intPostCounter = HydroDataBaseInstance.Posts.Count - 1;
                               intPostCounter >= 0; intPostCounter--) {
                        bool bEnable = false;
                        if (PostDataTable != null) {
                            // The pulse sits inside the loop, so it fires once per model post. If
                            // PostDataTable is null, no post is removed or replaced.
                            IsPostDataTableEditCancelled = false;
                            IsPostDataTableEditCancelled = true;
                            foreach (HydroPostViewModel post in PostDataTable) {
                                if (HydroDataBaseInstance.Posts[intPostCounter].GetId.Equals(post.Id)) {
                                    HydroDataBaseInstance.Posts[intPostCounter]
                                        = post.GetHydroPost(HydroDataBaseInstance.Posts[intPostCounter]);
                                    bEnable = true;
                                    lstHydroPostId.Add(post.Id);
                                    break;
                                }
                            }
                            if (!bEnable) {
                                HydroDataBaseInstance.Posts.RemoveAt(intPostCounter);
                            }
                        }
                    }
                }
                // A null list is replaced so the new rows below can be appended.
                if (HydroDataBaseInstance.Posts == null) {
                    HydroDataBaseInstance.Posts = new List<HydroPost>();
                }
                if (PostDataTable != null) {
                    foreach (HydroPostViewModel post in PostDataTable) {
                        if (!lstHydroPostId.Contains(post.Id)) {
                            HydroDataBaseInstance.Posts.Add(post.GetHydroPost(null));
                        }
                    }
                }
                IsHydroPostListChanged = false;
                // The selector strings are rebuilt, so they match the updated Posts positions.
                CheckUpPostList();
            }
        }

        /// <summary>
        /// Opens the properties dialog for a new HydroPost and gives it the rivers and posts
        /// currently in the grids. On OK the model is left alone; only the grid table gains a row,
        /// and the later RefreshHydroPostList copies it into Posts.
        /// </summary>
        public async void AddPost(double RiverNameColumnMaxWidth) {
            int tmpSelectedPostIndex = SelectedPostIndex;
            HydroPost tmpPost = new HydroPost();
            List<River> lstRiver = GetRiverList;
            List<HydroPost> lstPost = GetHydroPostList;
            Zenravo.HydroMaster.Avalonia.Views.Dialog_PostProperties dlg
                = new Zenravo.HydroMaster.Avalonia.Views.Dialog_PostProperties(tmpPost, lstRiver, lstPost, RiverNameColumnMaxWidth);
            if (global::Avalonia.Application.Current?.ApplicationLifetime
                is IClassicDesktopStyleApplicationLifetime desktop
                && desktop.MainWindow != null) {
                await dlg.ShowDialog(desktop.MainWindow);
            }
            if (dlg.CloseResult == DialogCloseResult.OK) {
                HydroPost p = dlg.GetPostProperties;
                if (p != null) {
                    if (PostDataTable == null) {
                        PostDataTable = new ObservableCollection<HydroPostViewModel>();
                    }
                    HydroPostViewModel obj = new HydroPostViewModel(p);
                    // The new row goes right after the selected row, or at the end when the saved
                    // index is not a valid row. For example, with 4 rows and row 1 selected it
                    // lands at 2; with -1 it lands at 4.
                    if (tmpSelectedPostIndex >= 0
                            && tmpSelectedPostIndex < PostDataTable.Count) {
                        tmpSelectedPostIndex++;
                        PostDataTable.Insert(tmpSelectedPostIndex, obj);
                    } else {
                        PostDataTable.Add(obj);
                        tmpSelectedPostIndex = PostDataTable.Count - 1;
                    }

                    IsHydroPostListChanged = true;
                    // When the index already equals the target, it is first set to -1 so the final
                    // assignment is a real change and raises notification.
                    if (SelectedPostIndex == tmpSelectedPostIndex) {
                        SelectedPostIndex = -1;
                    }
                    SelectedPostIndex = tmpSelectedPostIndex;
                    // The new post may name a river as its owner, so each river's child post count
                    // is recomputed from the grids.
                    RecalcDependencyRiversDataTableFields(); //Пересчитываем дочерние с новым кодом
                }
            }
            // The focus flag is pulsed so a listener sees a change even when it was already true.
            // This happens whether or not a post was added.
            IsPostDataGridFocused = false;
            IsPostDataGridFocused = true;
        }

        /// <summary>
        /// Uses the same two-pass, backwards removal as EraseObserved, applied to PostDataTable.
        /// The model keeps the erased posts until RefreshHydroPostList removes every post whose Id
        /// has no row left.
        /// </summary>
        public async void ErasePosts() {
            if (SelectedPostItems is IList selectedCollection) {
                List<string> lstRemoveData = new List<string>();
                List<int> lstEraseEnableSelectedPostIndex = new List<int>();
                foreach (object item in selectedCollection) {
                    lstRemoveData.Add(((HydroPostViewModel)item).Code + " | " + ((HydroPostViewModel)item).PostName);
                    lstEraseEnableSelectedPostIndex.Add(selectedCollection.IndexOf(item));
                }
                string sQuestion = string.Empty;
                if (lstRemoveData.Count == 1) {
                    sQuestion = Resource.Text(Resource.Key.Dialog_ErasePosts_Content1) + lstRemoveData[0] + "?";
                } else if (lstRemoveData.Count > 1) {
                    sQuestion = Resource.Text(Resource.Key.Dialog_EraseRivers_Content2) + lstRemoveData.Count.ToString() + ".\n" + Resource.Text(Resource.Key.Dialog_ErasePosts_Content3);
                }
                if (sQuestion != string.Empty) {
                    Zenravo.Common.UIControls.QuestionDLG dlgQuestion
                        = new Zenravo.Common.UIControls.QuestionDLG(sQuestion
                        , Resource.Text(Resource.Key.Dialog_ErasePosts_Title), true);
                    if (global::Avalonia.Application.Current?.ApplicationLifetime
                            is IClassicDesktopStyleApplicationLifetime desktop
                            && desktop.MainWindow != null) {
                        await dlgQuestion.ShowDialog(desktop.MainWindow);
                    }
                    if (dlgQuestion.CloseResult == DialogCloseResult.Yes) {
                        lstRemoveData = new List<string>();
                        if (PostDataTable != null) {
                            List<int> lstIndex = new List<int>();
                            for (int i = 0; i < selectedCollection.Count; i++) {
                                if (lstEraseEnableSelectedPostIndex.Contains(i)) {
                                    object o = selectedCollection[i];
                                    if (o is HydroPostViewModel hydroPostViewModel) {
                                        int j = PostDataTable.IndexOf(hydroPostViewModel);
                                        if (j >= 0) {
                                            lstIndex.Add(j);
                                        }
                                    }
                                }
                            }
                            for (int i = PostDataTable.Count - 1; i >= 0; i--) {
                                if (lstIndex.Contains(i)) {
                                    string sPostName = PostDataTable[i].Code + " | " + PostDataTable[i].PostName;
                                    PostDataTable.RemoveAt(i);
                                    lstRemoveData.Add(sPostName);
                                }
                            }
                            // The changed flag is set whenever the table exists, even if none of
                            // the selected rows was found in it. River child post counts are then
                            // recomputed without the removed rows.
                            IsHydroPostListChanged = true;
                            RecalcDependencyRiversDataTableFields(); //Пересчитываем дочерние с новым кодом
                        }
                        if (lstRemoveData.Count == 1) {
                            Zenravo.Common.UIControls.MessageDLG dlgMessage
                                = new Zenravo.Common.UIControls.MessageDLG(
                                    Resource.Text(Resource.Key.Dialog_ErasePosts_Content4)
                                    + lstRemoveData[0]
                                    + Resource.Text(Resource.Key.Dialog_ErasePosts_Content5)
                                    , Common.Resource.Text(Common.Resource.Key.Title_Information)
                                    , Common.Resource.Text(Common.Resource.Key.Button_OK));
                            if (global::Avalonia.Application.Current?.ApplicationLifetime
                                is IClassicDesktopStyleApplicationLifetime desktop_1
                                && desktop_1.MainWindow != null) {
                                await dlgMessage.ShowDialog(desktop_1.MainWindow);
                            }
                        } else if (lstRemoveData.Count > 1) {
                            Zenravo.Common.UIControls.MessageDLG dlgMessage
                                = new Zenravo.Common.UIControls.MessageDLG(
                                    Resource.Text(Resource.Key.Dialog_ErasePosts_Content6)
                                    + lstRemoveData.Count.ToString()
                                    , Common.Resource.Text(Common.Resource.Key.Title_Information)
                                    , Common.Resource.Text(Common.Resource.Key.Button_OK));
                            if (global::Avalonia.Application.Current?.ApplicationLifetime
                                is IClassicDesktopStyleApplicationLifetime desktop_1
                                && desktop_1.MainWindow != null) {
                                await dlgMessage.ShowDialog(desktop_1.MainWindow);
                            }
                        } else if (lstRemoveData.Count == 0) {
                            Zenravo.Common.UIControls.MessageDLG dlgMessage
                                = new Zenravo.Common.UIControls.MessageDLG(
                                    Resource.Text(Resource.Key.Dialog_ErasePosts_Content7)
                                    , Common.Resource.Text(Common.Resource.Key.Title_Information)
                                    , Common.Resource.Text(Common.Resource.Key.Button_OK));
                            if (global::Avalonia.Application.Current?.ApplicationLifetime
                                is IClassicDesktopStyleApplicationLifetime desktop_1
                                && desktop_1.MainWindow != null) {
                                await dlgMessage.ShowDialog(desktop_1.MainWindow);
                            }
                        }
                    }
                }
            }
            IsPostDataGridFocused = false;
            IsPostDataGridFocused = true;
        }

        /// <summary>
        /// Works only when exactly one row is selected; zero or several rows give a warning
        /// instead. The dialog edits a HydroPost built from the row. On OK the row is replaced only
        /// if the row at SelectedPostIndex, read after the dialog closes, has the same Id as the
        /// returned post.
        /// </summary>
        public async void PostProperties(double RiverNameColumnMaxWidth) {
            int tmpSelectedPostIndex = SelectedPostIndex;
            if (SelectedPostItems is IList selectedCollection) {
                if (selectedCollection.Count == 1) {
                    if (selectedCollection[0] is HydroPostViewModel hydroPostViewModel) {
                        HydroPost p = hydroPostViewModel.GetHydroPost(null);
                        List<River> lstRiver = GetRiverList;
                        List<HydroPost> lstHydroPost = GetHydroPostList;
                        Zenravo.HydroMaster.Avalonia.Views.Dialog_PostProperties dlg
                            = new Dialog_PostProperties(p, lstRiver, lstHydroPost, RiverNameColumnMaxWidth);
                        if (global::Avalonia.Application.Current?.ApplicationLifetime
                            is IClassicDesktopStyleApplicationLifetime desktop
                            && desktop.MainWindow != null) {
                            await dlg.ShowDialog(desktop.MainWindow);
                        }
                        if (dlg.CloseResult == DialogCloseResult.OK) {
                            HydroPost t = dlg.GetPostProperties;
                            if (t != null
                                    && PostDataTable != null
                                    && SelectedPostIndex < PostDataTable.Count
                                    && SelectedPostIndex >= 0) {
                                // Assigning through the indexer makes ObservableCollection raise a
                                // Replace change for bound grids, instead of editing the old row
                                // object.
                                if (PostDataTable[SelectedPostIndex].Id.Equals(t.GetId)) {
                                    // The row keeps its tick and its count of observed years.
                                    PostDataTable[SelectedPostIndex] = new HydroPostViewModel(t) {
                                        Selected = hydroPostViewModel.Selected,
                                        ObservedDataRecordCount = hydroPostViewModel.ObservedDataRecordCount
                                    };
                                    // Same -1 then target step as in AddPost, so the reselection
                                    // raises a change.
                                    if (SelectedPostIndex == tmpSelectedPostIndex) {
                                        SelectedPostIndex = -1;
                                    }
                                    SelectedPostIndex = tmpSelectedPostIndex;
                                }
                                // These two steps run whenever the index is in range, including
                                // when the Id check above did not match.
                                IsHydroPostListChanged = true;
                                RecalcDependencyRiversDataTableFields();
                            }
                        }
                    }
                } else {
                    Zenravo.Common.UIControls.MessageDLG dlgValidation
                        = new Zenravo.Common.UIControls.MessageDLG(Resource.Text(Resource.Key.Message_OneRecord)
                            , Common.Resource.Text(Common.Resource.Key.Title_Warning)
                            , Common.Resource.Text(Common.Resource.Key.Button_OK));
                    if (global::Avalonia.Application.Current?.ApplicationLifetime
                        is IClassicDesktopStyleApplicationLifetime desktop
                        && desktop.MainWindow != null) {
                        await dlgValidation.ShowDialog(desktop.MainWindow);
                    }
                }
            }
            IsPostDataGridFocused = false;
            IsPostDataGridFocused = true;
        }

        //Построение таблицы Постов для привязки
        public void ConstructPostDataBindTable() {
            // Replaces PostDataTable with one new row per model post, in Posts order. When the
            // instance or its Posts is null, the old table stays.
            if (HydroDataBaseInstance != null
                    && HydroDataBaseInstance.Posts != null) {
                PostDataTable = new ObservableCollection<HydroPostViewModel>();
                foreach (HydroPost post in HydroDataBaseInstance.Posts) {
                    HydroPostViewModel obj = new HydroPostViewModel(post);
                    PostDataTable.Add(obj);
                }
            }
        }

        public bool IsTabItemProlongedDataSelectedAndGridVisible {
            get => _isTabItemProlongedDataSelectedAndGridVisible;
            set => this.RaiseAndSetIfChanged(ref _isTabItemProlongedDataSelectedAndGridVisible, value);
        }

        /// <summary>
        /// The prolonged tab chain has a single link: tab selected and grid visible give the flag
        /// that enables Command_DeleteProlonged.
        /// </summary>
        public bool IsProlongedDataGridVisible {
            get => _isProlongedDataGridVisible;
            set {
                this.RaiseAndSetIfChanged(ref _isProlongedDataGridVisible, value);
                IsTabItemProlongedDataSelectedAndGridVisible
                    = IsTabItemProlongedDataSelected && IsProlongedDataGridVisible;
            }
        }

        public bool IsTabItemProlongedDataSelected {
            get => _isTabItemProlongedDataSelected;
            set {
                this.RaiseAndSetIfChanged(ref _isTabItemProlongedDataSelected, value);
                IsTabItemProlongedDataSelectedAndGridVisible
                    = IsTabItemProlongedDataSelected && IsProlongedDataGridVisible;
            }
        }

        /// <summary>
        /// The assigned value is ignored. The setter works out whether at least one type flag is
        /// true, so assigning true in the flag setters means "recompute". For example, with only
        /// QMonth_05 set it becomes true; with every flag false it becomes false even when true is
        /// assigned.
        /// </summary>
        public bool ProlongedDataTypeFlag_All {
            get => _prolongedDataTypeFlag_All;
            set {
                bool tmpFlag = false;
                if (ProlongedDataTypeFlag_IceThicknessMax)          { tmpFlag = true;} 
                else if (ProlongedDataTypeFlag_LevelAutumnIceDriftMax)   { tmpFlag = true;} 
                else if (ProlongedDataTypeFlag_LevelAutumnIceDriftMin)   { tmpFlag = true;} 
                else if (ProlongedDataTypeFlag_LevelGlaciationMax)       { tmpFlag = true;} 
                else if (ProlongedDataTypeFlag_LevelGlaciationMin)       { tmpFlag = true;} 
                else if (ProlongedDataTypeFlag_LevelIceHigh)             { tmpFlag = true;} 
                else if (ProlongedDataTypeFlag_LevelIceLow)              { tmpFlag = true;} 
                else if (ProlongedDataTypeFlag_LevelOpenWaterMax)        { tmpFlag = true;} 
                else if (ProlongedDataTypeFlag_LevelOpenWaterMin)        { tmpFlag = true;} 
                else if (ProlongedDataTypeFlag_LevelSpringIceDriftMax)   { tmpFlag = true;} 
                else if (ProlongedDataTypeFlag_LevelSpringIceDriftMin)   { tmpFlag = true;} 
                else if (ProlongedDataTypeFlag_LevelYearAverage)         { tmpFlag = true;} 
                else if (ProlongedDataTypeFlag_LevelYearMax)             { tmpFlag = true;} 
                else if (ProlongedDataTypeFlag_LevelYearMin)             { tmpFlag = true;} 
                else if (ProlongedDataTypeFlag_Q30DaysSummerMin)         { tmpFlag = true;} 
                else if (ProlongedDataTypeFlag_Q30DaysWinterMin)         { tmpFlag = true;} 
                else if (ProlongedDataTypeFlag_Q30DaysYearMin)           { tmpFlag = true;} 
                else if (ProlongedDataTypeFlag_QMomentSummerMin)         { tmpFlag = true;} 
                else if (ProlongedDataTypeFlag_QMomentWinterMin)         { tmpFlag = true;} 
                else if (ProlongedDataTypeFlag_QMomentYearMax)           { tmpFlag = true;} 
                else if (ProlongedDataTypeFlag_QMomentYearMin)           { tmpFlag = true;} 
                else if (ProlongedDataTypeFlag_QMonthSummerMinAverage)   { tmpFlag = true;} 
                else if (ProlongedDataTypeFlag_QMonthWinterMinAverage)   { tmpFlag = true;} 
                else if (ProlongedDataTypeFlag_QMonthYearMinAverage)     { tmpFlag = true;} 
                else if (ProlongedDataTypeFlag_QMonth_01)                { tmpFlag = true;} 
                else if (ProlongedDataTypeFlag_QMonth_02)                { tmpFlag = true;} 
                else if (ProlongedDataTypeFlag_QMonth_03)                { tmpFlag = true;} 
                else if (ProlongedDataTypeFlag_QMonth_04)                { tmpFlag = true;} 
                else if (ProlongedDataTypeFlag_QMonth_05)                { tmpFlag = true;} 
                else if (ProlongedDataTypeFlag_QMonth_06)                { tmpFlag = true;} 
                else if (ProlongedDataTypeFlag_QMonth_07)                { tmpFlag = true;} 
                else if (ProlongedDataTypeFlag_QMonth_08)                { tmpFlag = true;} 
                else if (ProlongedDataTypeFlag_QMonth_09)                { tmpFlag = true;} 
                else if (ProlongedDataTypeFlag_QMonth_10)                { tmpFlag = true;} 
                else if (ProlongedDataTypeFlag_QMonth_11)                { tmpFlag = true;} 
                else if (ProlongedDataTypeFlag_QMonth_12)                { tmpFlag = true;} 
                else if (ProlongedDataTypeFlag_QRainFloodBefore)         { tmpFlag = true;} 
                else if (ProlongedDataTypeFlag_QRainFloodMaxAveragePerDay) { tmpFlag = true;} 
                else if (ProlongedDataTypeFlag_QRainFloodMomentMax)      { tmpFlag = true;} 
                else if (ProlongedDataTypeFlag_QSpringFloodMaxAveragePerDay) { tmpFlag = true;} 
                else if (ProlongedDataTypeFlag_QSpringFloodMomentMax)    { tmpFlag = true;} 
                else if (ProlongedDataTypeFlag_QYearAverage)             { tmpFlag = true;} 
                else if (ProlongedDataTypeFlag_RainFloodRunoffDepth)     { tmpFlag = true;} 
                else if (ProlongedDataTypeFlag_RainFloodRunoffDepthBefore) { tmpFlag = true;} 
                else if (ProlongedDataTypeFlag_SpringFloodRunoffDepth)   { tmpFlag = true;} 
                else if (ProlongedDataTypeFlag_UserValue_1)              { tmpFlag = true;} 
                else if (ProlongedDataTypeFlag_UserValue_2)              { tmpFlag = true;} 
                else if (ProlongedDataTypeFlag_UserValue_3)              { tmpFlag = true;} 
                else if (ProlongedDataTypeFlag_UserValue_4)              { tmpFlag = true;} 
                else if (ProlongedDataTypeFlag_UserValue_5)              { tmpFlag = true;} 
                // A change is raised only when the computed result differs from the stored value.
                this.RaiseAndSetIfChanged(ref _prolongedDataTypeFlag_All, tmpFlag);
            }
        }

        /// <summary>
        /// Assigns one value to every type flag through its property. Each assignment raises its
        /// own change and recomputes ProlongedDataTypeFlag_All, so All ends equal to Value.
        /// </summary>
        public void ProlongedDataTypeFlag_Set(bool Value) {
            ProlongedDataTypeFlag_IceThicknessMax = Value;
            ProlongedDataTypeFlag_LevelAutumnIceDriftMax = Value;
            ProlongedDataTypeFlag_LevelAutumnIceDriftMin = Value;
            ProlongedDataTypeFlag_LevelGlaciationMax = Value;
            ProlongedDataTypeFlag_LevelGlaciationMin = Value;
            ProlongedDataTypeFlag_LevelIceHigh = Value;
            ProlongedDataTypeFlag_LevelIceLow = Value;
            ProlongedDataTypeFlag_LevelOpenWaterMax = Value;
            ProlongedDataTypeFlag_LevelOpenWaterMin = Value;
            ProlongedDataTypeFlag_LevelSpringIceDriftMax = Value;
            ProlongedDataTypeFlag_LevelSpringIceDriftMin = Value;
            ProlongedDataTypeFlag_LevelYearAverage = Value;
            ProlongedDataTypeFlag_LevelYearMax = Value;
            ProlongedDataTypeFlag_LevelYearMin = Value;
            ProlongedDataTypeFlag_Q30DaysSummerMin = Value;
            ProlongedDataTypeFlag_Q30DaysWinterMin = Value;
            ProlongedDataTypeFlag_Q30DaysYearMin = Value;
            ProlongedDataTypeFlag_QMomentSummerMin = Value;
            ProlongedDataTypeFlag_QMomentWinterMin = Value;
            ProlongedDataTypeFlag_QMomentYearMax = Value;
            ProlongedDataTypeFlag_QMomentYearMin = Value;
            ProlongedDataTypeFlag_QMonthSummerMinAverage = Value;
            ProlongedDataTypeFlag_QMonthWinterMinAverage = Value;
            ProlongedDataTypeFlag_QMonthYearMinAverage = Value;
            ProlongedDataTypeFlag_QMonth_01 = Value;
            ProlongedDataTypeFlag_QMonth_02 = Value;
            ProlongedDataTypeFlag_QMonth_03 = Value;
            ProlongedDataTypeFlag_QMonth_04 = Value;
            ProlongedDataTypeFlag_QMonth_05 = Value;
            ProlongedDataTypeFlag_QMonth_06 = Value;
            ProlongedDataTypeFlag_QMonth_07 = Value;
            ProlongedDataTypeFlag_QMonth_08 = Value;
            ProlongedDataTypeFlag_QMonth_09 = Value;
            ProlongedDataTypeFlag_QMonth_10 = Value;
            ProlongedDataTypeFlag_QMonth_11 = Value;
            ProlongedDataTypeFlag_QMonth_12 = Value;
            ProlongedDataTypeFlag_QRainFloodBefore = Value;
            ProlongedDataTypeFlag_QRainFloodMaxAveragePerDay = Value;
            ProlongedDataTypeFlag_QRainFloodMomentMax = Value;
            ProlongedDataTypeFlag_QSpringFloodMaxAveragePerDay = Value;
            ProlongedDataTypeFlag_QSpringFloodMomentMax = Value;
            ProlongedDataTypeFlag_QYearAverage = Value;
            ProlongedDataTypeFlag_RainFloodRunoffDepth = Value;
            ProlongedDataTypeFlag_RainFloodRunoffDepthBefore = Value;
            ProlongedDataTypeFlag_SpringFloodRunoffDepth = Value;
            ProlongedDataTypeFlag_UserValue_1 = Value;
            ProlongedDataTypeFlag_UserValue_2 = Value;
            ProlongedDataTypeFlag_UserValue_3 = Value;
            ProlongedDataTypeFlag_UserValue_4 = Value;
            ProlongedDataTypeFlag_UserValue_5 = Value;
        }

        /// <summary>
        /// Recomputes each type flag for the post at the given Posts index. A flag becomes true
        /// when at least one prolonged year of that post holds a non-NaN value of that type. An
        /// invalid index or null ProlongedData leaves every flag as it was. An empty ProlongedData
        /// list clears them all.
        /// </summary>
        public void ProlongedDataTypeFlag_Refresh(int SelectedPostIndex) {
            if (HydroDataBaseInstance != null
                && HydroDataBaseInstance.Posts != null
                && SelectedPostIndex >= 0
                && SelectedPostIndex < HydroDataBaseInstance.Posts.Count
                && HydroDataBaseInstance.Posts[SelectedPostIndex].ProlongedData != null) {
                // Each type has a fixed slot in this array, and the slot, not the order of the
                // checks, ties a value to its flag. The slots used run from 0 to 49, so
                // HydroDataBase.DataTypeCount must be at least 50 or the indexing throws.
                bool[] objFlags = new bool[HydroDataBase.DataTypeCount];
                for (int intRowCounter = 0; intRowCounter < objFlags.Length; intRowCounter++) {
                    objFlags[intRowCounter] = false;
                }
                // A slot only ever turns from false to true, so once it is found the check for
                // that type is skipped in later years. For example, if only the second year holds
                // IceThicknessMax, slot 44 turns true there and stays true.
                foreach (HydroDataSerieProlonged hydroDataSerieProlongedInstance in HydroDataBaseInstance.Posts[SelectedPostIndex].ProlongedData) {
                    if (objFlags[44] == false) {
                        if (!double.IsNaN(hydroDataSerieProlongedInstance.IceThicknessMax.Value))         { objFlags[44] = true; }
                    }
                    if (objFlags[42] == false) {
                        if (!double.IsNaN(hydroDataSerieProlongedInstance.LevelAutumnIceDriftMax.Value))  { objFlags[42] = true; }
                    }
                    if (objFlags[43] == false) {
                        if (!double.IsNaN(hydroDataSerieProlongedInstance.LevelAutumnIceDriftMin.Value))  { objFlags[43] = true; }
                    }
                    if (objFlags[40] == false) {
                        if (!double.IsNaN(hydroDataSerieProlongedInstance.LevelGlaciationMax.Value))      { objFlags[40] = true; }
                    }
                    if (objFlags[41] == false) {
                        if (!double.IsNaN(hydroDataSerieProlongedInstance.LevelGlaciationMin.Value))      { objFlags[41] = true; }
                    }
                    if (objFlags[38] == false) {
                        if (!double.IsNaN(hydroDataSerieProlongedInstance.LevelIceHigh.Value))            { objFlags[38] = true; }
                    }
                    if (objFlags[39] == false) {
                        if (!double.IsNaN(hydroDataSerieProlongedInstance.LevelIceLow.Value))             { objFlags[39] = true; }
                    }
                    if (objFlags[36] == false) {
                        if (!double.IsNaN(hydroDataSerieProlongedInstance.LevelOpenWaterMax.Value))       { objFlags[36] = true; }
                    }
                    if (objFlags[37] == false) {
                        if (!double.IsNaN(hydroDataSerieProlongedInstance.LevelOpenWaterMin.Value))       { objFlags[37] = true; }
                    }
                    if (objFlags[34] == false) {
                        if (!double.IsNaN(hydroDataSerieProlongedInstance.LevelSpringIceDriftMax.Value))  { objFlags[34] = true; }
                    }
                    if (objFlags[35] == false) {
                        if (!double.IsNaN(hydroDataSerieProlongedInstance.LevelSpringIceDriftMin.Value))  { objFlags[35] = true; }
                    }
                    if (objFlags[31] == false) {
                        if (!double.IsNaN(hydroDataSerieProlongedInstance.LevelYearAverage.Value))        { objFlags[31] = true; }
                    }
                    if (objFlags[32] == false) {
                        if (!double.IsNaN(hydroDataSerieProlongedInstance.LevelYearMax.Value))            { objFlags[32] = true; }
                    }
                    if (objFlags[33] == false) {
                        if (!double.IsNaN(hydroDataSerieProlongedInstance.LevelYearMin.Value))            { objFlags[33] = true; }
                    }
                    if (objFlags[9] == false) {
                        if (!double.IsNaN(hydroDataSerieProlongedInstance.Q30DaysSummerMin.Value))        { objFlags[9] = true; }
                    }
                    if (objFlags[10] == false) {
                        if (!double.IsNaN(hydroDataSerieProlongedInstance.Q30DaysWinterMin.Value))        { objFlags[10] = true; }
                    }
                    if (objFlags[8] == false) {
                        if (!double.IsNaN(hydroDataSerieProlongedInstance.Q30DaysYearMin.Value))          { objFlags[8] = true; }
                    }
                    if (objFlags[3] == false) {
                        if (!double.IsNaN(hydroDataSerieProlongedInstance.QMomentSummerMin.Value))        { objFlags[3] = true; }
                    }
                    if (objFlags[4] == false) {
                        if (!double.IsNaN(hydroDataSerieProlongedInstance.QMomentWinterMin.Value))        { objFlags[4] = true; }
                    }
                    if (objFlags[1] == false) {
                        if (!double.IsNaN(hydroDataSerieProlongedInstance.QMomentYearMax.Value))          { objFlags[1] = true; }
                    }
                    if (objFlags[2] == false) {
                        if (!double.IsNaN(hydroDataSerieProlongedInstance.QMomentYearMin.Value))          { objFlags[2] = true; }
                    }
                    if (objFlags[6] == false) {
                        if (!double.IsNaN(hydroDataSerieProlongedInstance.QMonthSummerMinAverage.Value))  { objFlags[6] = true; }
                    }
                    if (objFlags[7] == false) {
                        if (!double.IsNaN(hydroDataSerieProlongedInstance.QMonthWinterMinAverage.Value))  { objFlags[7] = true; }
                    }
                    if (objFlags[5] == false) {
                        if (!double.IsNaN(hydroDataSerieProlongedInstance.QMonthYearMinAverage.Value))    { objFlags[5] = true; }
                    }
                    if (objFlags[11] == false) {
                        if (!double.IsNaN(hydroDataSerieProlongedInstance.QMonth_01.Value))               { objFlags[11] = true; }
                    }
                    if (objFlags[12] == false) {
                        if (!double.IsNaN(hydroDataSerieProlongedInstance.QMonth_02.Value))               { objFlags[12] = true; }
                    }
                    if (objFlags[13] == false) {
                        if (!double.IsNaN(hydroDataSerieProlongedInstance.QMonth_03.Value))               { objFlags[13] = true; }
                    }
                    if (objFlags[14] == false) {
                        if (!double.IsNaN(hydroDataSerieProlongedInstance.QMonth_04.Value))               { objFlags[14] = true; }
                    }
                    if (objFlags[15] == false) {
                        if (!double.IsNaN(hydroDataSerieProlongedInstance.QMonth_05.Value))               { objFlags[15] = true; }
                    }
                    if (objFlags[16] == false) {
                        if (!double.IsNaN(hydroDataSerieProlongedInstance.QMonth_06.Value))               { objFlags[16] = true; }
                    }
                    if (objFlags[17] == false) {
                        if (!double.IsNaN(hydroDataSerieProlongedInstance.QMonth_07.Value))               { objFlags[17] = true; }
                    }
                    if (objFlags[18] == false) {
                        if (!double.IsNaN(hydroDataSerieProlongedInstance.QMonth_08.Value))               { objFlags[18] = true; }
                    }
                    if (objFlags[19] == false) {
                        if (!double.IsNaN(hydroDataSerieProlongedInstance.QMonth_09.Value))               { objFlags[19] = true; }
                    }
                    if (objFlags[20] == false) {
                        if (!double.IsNaN(hydroDataSerieProlongedInstance.QMonth_10.Value))               { objFlags[20] = true; }
                    }
                    if (objFlags[21] == false) {
                        if (!double.IsNaN(hydroDataSerieProlongedInstance.QMonth_11.Value))               { objFlags[21] = true; }
                    }
                    if (objFlags[22] == false) {
                        if (!double.IsNaN(hydroDataSerieProlongedInstance.QMonth_12.Value))               { objFlags[22] = true; }
                    }
                    if (objFlags[25] == false) {
                        if (!double.IsNaN(hydroDataSerieProlongedInstance.QRainFloodBefore.Value))        { objFlags[25] = true; }
                    }
                    if (objFlags[24] == false) {
                        if (!double.IsNaN(hydroDataSerieProlongedInstance.QRainFloodMaxAveragePerDay.Value)) { objFlags[24] = true; }
                    }
                    if (objFlags[23] == false) {
                        if (!double.IsNaN(hydroDataSerieProlongedInstance.QRainFloodMomentMax.Value))     { objFlags[23] = true; }
                    }
                    if (objFlags[29] == false) {
                        if (!double.IsNaN(hydroDataSerieProlongedInstance.QSpringFloodMaxAveragePerDay.Value)) { objFlags[29] = true; }
                    }
                    if (objFlags[28] == false) {
                        if (!double.IsNaN(hydroDataSerieProlongedInstance.QSpringFloodMomentMax.Value))   { objFlags[28] = true; }
                    }
                    if (objFlags[0] == false) {
                        if (!double.IsNaN(hydroDataSerieProlongedInstance.QYearAverage.Value))            { objFlags[0] = true; }
                    }
                    if (objFlags[26] == false) {
                        if (!double.IsNaN(hydroDataSerieProlongedInstance.RainFloodRunoffDepth.Value))    { objFlags[26] = true; }
                    }
                    if (objFlags[27] == false) {
                        if (!double.IsNaN(hydroDataSerieProlongedInstance.RainFloodRunoffDepthBefore.Value)) { objFlags[27] = true; }
                    }
                    if (objFlags[30] == false) {
                        if (!double.IsNaN(hydroDataSerieProlongedInstance.SpringFloodRunoffDepth.Value)) { objFlags[30] = true; }
                    }
                    if (objFlags[45] == false) {
                        if (!double.IsNaN(hydroDataSerieProlongedInstance.UserValue_1.Value))             { objFlags[45] = true; }
                    }
                    if (objFlags[46] == false) {
                        if (!double.IsNaN(hydroDataSerieProlongedInstance.UserValue_2.Value))             { objFlags[46] = true; }
                    }
                    if (objFlags[47] == false) {
                        if (!double.IsNaN(hydroDataSerieProlongedInstance.UserValue_3.Value))             { objFlags[47] = true; }
                    }
                    if (objFlags[48] == false) {
                        if (!double.IsNaN(hydroDataSerieProlongedInstance.UserValue_4.Value))             { objFlags[48] = true; }
                    }
                    if (objFlags[49] == false) {
                        if (!double.IsNaN(hydroDataSerieProlongedInstance.UserValue_5.Value))             { objFlags[49] = true; }
                    }
                }
                // The results are assigned through the properties, so each flag raises its own
                // change and recomputes All.
                ProlongedDataTypeFlag_IceThicknessMax = objFlags[44];
                ProlongedDataTypeFlag_LevelAutumnIceDriftMax = objFlags[42];
                ProlongedDataTypeFlag_LevelAutumnIceDriftMin = objFlags[43];
                ProlongedDataTypeFlag_LevelGlaciationMax = objFlags[40];
                ProlongedDataTypeFlag_LevelGlaciationMin = objFlags[41];
                ProlongedDataTypeFlag_LevelIceHigh = objFlags[38];
                ProlongedDataTypeFlag_LevelIceLow = objFlags[39];
                ProlongedDataTypeFlag_LevelOpenWaterMax = objFlags[36];
                ProlongedDataTypeFlag_LevelOpenWaterMin = objFlags[37];
                ProlongedDataTypeFlag_LevelSpringIceDriftMax = objFlags[34];
                ProlongedDataTypeFlag_LevelSpringIceDriftMin = objFlags[35];
                ProlongedDataTypeFlag_LevelYearAverage = objFlags[31];
                ProlongedDataTypeFlag_LevelYearMax = objFlags[32];
                ProlongedDataTypeFlag_LevelYearMin = objFlags[33];
                ProlongedDataTypeFlag_Q30DaysSummerMin = objFlags[9];
                ProlongedDataTypeFlag_Q30DaysWinterMin = objFlags[10];
                ProlongedDataTypeFlag_Q30DaysYearMin = objFlags[8];
                ProlongedDataTypeFlag_QMomentSummerMin = objFlags[3];
                ProlongedDataTypeFlag_QMomentWinterMin = objFlags[4];
                ProlongedDataTypeFlag_QMomentYearMax = objFlags[1];
                ProlongedDataTypeFlag_QMomentYearMin = objFlags[2];
                ProlongedDataTypeFlag_QMonthSummerMinAverage = objFlags[6];
                ProlongedDataTypeFlag_QMonthWinterMinAverage = objFlags[7];
                ProlongedDataTypeFlag_QMonthYearMinAverage = objFlags[5];
                ProlongedDataTypeFlag_QMonth_01 = objFlags[11];
                ProlongedDataTypeFlag_QMonth_02 = objFlags[12];
                ProlongedDataTypeFlag_QMonth_03 = objFlags[13];
                ProlongedDataTypeFlag_QMonth_04 = objFlags[14];
                ProlongedDataTypeFlag_QMonth_05 = objFlags[15];
                ProlongedDataTypeFlag_QMonth_06 = objFlags[16];
                ProlongedDataTypeFlag_QMonth_07 = objFlags[17];
                ProlongedDataTypeFlag_QMonth_08 = objFlags[18];
                ProlongedDataTypeFlag_QMonth_09 = objFlags[19];
                ProlongedDataTypeFlag_QMonth_10 = objFlags[20];
                ProlongedDataTypeFlag_QMonth_11 = objFlags[21];
                ProlongedDataTypeFlag_QMonth_12 = objFlags[22];
                ProlongedDataTypeFlag_QRainFloodBefore = objFlags[25];
                ProlongedDataTypeFlag_QRainFloodMaxAveragePerDay = objFlags[24];
                ProlongedDataTypeFlag_QRainFloodMomentMax = objFlags[23];
                ProlongedDataTypeFlag_QSpringFloodMaxAveragePerDay = objFlags[29];
                ProlongedDataTypeFlag_QSpringFloodMomentMax = objFlags[28];
                ProlongedDataTypeFlag_QYearAverage = objFlags[0];
                ProlongedDataTypeFlag_RainFloodRunoffDepth = objFlags[26];
                ProlongedDataTypeFlag_RainFloodRunoffDepthBefore = objFlags[27];
                ProlongedDataTypeFlag_SpringFloodRunoffDepth = objFlags[30];
                ProlongedDataTypeFlag_UserValue_1 = objFlags[45];
                ProlongedDataTypeFlag_UserValue_2 = objFlags[46];
                ProlongedDataTypeFlag_UserValue_3 = objFlags[47];
                ProlongedDataTypeFlag_UserValue_4 = objFlags[48];
                ProlongedDataTypeFlag_UserValue_5 = objFlags[49];
                // All is recomputed from the flags just written. The true assigned here does not
                // decide the result.
                ProlongedDataTypeFlag_All = true;
            }
        }

        /// <summary>
        /// Every type flag setter has this shape: store the value, raise the change, then recompute
        /// ProlongedDataTypeFlag_All. Setting a flag does not rebuild the prolonged table. In
        /// ProlongedDataTypeFlag_Refresh, QYearAverage uses slot 0.
        /// </summary>
        public bool ProlongedDataTypeFlag_QYearAverage {
            get => _prolongedDataTypeFlag_QYearAverage;
            set {
                this.RaiseAndSetIfChanged(ref _prolongedDataTypeFlag_QYearAverage, value);
                ProlongedDataTypeFlag_All = true;
            }
        }

        /// <summary>
        /// In ProlongedDataTypeFlag_Refresh the instantaneous-discharge flags use slots 1 to 4:
        /// year maximum, year minimum, summer minimum, winter minimum.
        /// </summary>
        public bool ProlongedDataTypeFlag_QMomentYearMax {
            get => _prolongedDataTypeFlag_QMomentYearMax;
            set {
                this.RaiseAndSetIfChanged(ref _prolongedDataTypeFlag_QMomentYearMax, value);
                ProlongedDataTypeFlag_All = true;
            }
        }

        public bool ProlongedDataTypeFlag_QMomentYearMin {
            get => _prolongedDataTypeFlag_QMomentYearMin;
            set {
                this.RaiseAndSetIfChanged(ref _prolongedDataTypeFlag_QMomentYearMin, value);
                ProlongedDataTypeFlag_All = true;
            }
        }

        public bool ProlongedDataTypeFlag_QMomentSummerMin {
            get => _prolongedDataTypeFlag_QMomentSummerMin;
            set {
                this.RaiseAndSetIfChanged(ref _prolongedDataTypeFlag_QMomentSummerMin, value);
                ProlongedDataTypeFlag_All = true;
            }
        }

        public bool ProlongedDataTypeFlag_QMomentWinterMin {
            get => _prolongedDataTypeFlag_QMomentWinterMin;
            set {
                this.RaiseAndSetIfChanged(ref _prolongedDataTypeFlag_QMomentWinterMin, value);
                ProlongedDataTypeFlag_All = true;
            }
        }

        /// <summary>
        /// The three monthly-minimum average flags use slots 5 to 7 in
        /// ProlongedDataTypeFlag_Refresh, in the order year, summer, winter.
        /// </summary>
        public bool ProlongedDataTypeFlag_QMonthYearMinAverage {
            get => _prolongedDataTypeFlag_QMonthYearMinAverage;
            set {
                this.RaiseAndSetIfChanged(ref _prolongedDataTypeFlag_QMonthYearMinAverage, value);
                ProlongedDataTypeFlag_All = true;
            }
        }
        public bool ProlongedDataTypeFlag_QMonthSummerMinAverage {
            get => _prolongedDataTypeFlag_QMonthSummerMinAverage;
            set {
                this.RaiseAndSetIfChanged(ref _prolongedDataTypeFlag_QMonthSummerMinAverage, value);
                ProlongedDataTypeFlag_All = true;
            }
        }
        public bool ProlongedDataTypeFlag_QMonthWinterMinAverage {
            get => _prolongedDataTypeFlag_QMonthWinterMinAverage;
            set {
                this.RaiseAndSetIfChanged(ref _prolongedDataTypeFlag_QMonthWinterMinAverage, value);
                ProlongedDataTypeFlag_All = true;
            }
        }

        /// <summary>
        /// The three 30-day minimum flags use slots 8 to 10 in ProlongedDataTypeFlag_Refresh, in
        /// the order year, summer, winter.
        /// </summary>
        public bool ProlongedDataTypeFlag_Q30DaysYearMin {
            get => _prolongedDataTypeFlag_Q30DaysYearMin;
            set {
                this.RaiseAndSetIfChanged(ref _prolongedDataTypeFlag_Q30DaysYearMin, value);
                ProlongedDataTypeFlag_All = true;
            }
        }
        public bool ProlongedDataTypeFlag_Q30DaysSummerMin {
            get => _prolongedDataTypeFlag_Q30DaysSummerMin;
            set {
                this.RaiseAndSetIfChanged(ref _prolongedDataTypeFlag_Q30DaysSummerMin, value);
                ProlongedDataTypeFlag_All = true;
            }
        }
        public bool ProlongedDataTypeFlag_Q30DaysWinterMin {
            get => _prolongedDataTypeFlag_Q30DaysWinterMin;
            set {
                this.RaiseAndSetIfChanged(ref _prolongedDataTypeFlag_Q30DaysWinterMin, value);
                ProlongedDataTypeFlag_All = true;
            }
        }

        /// <summary>
        /// The twelve monthly flags use slots 11 to 22 in ProlongedDataTypeFlag_Refresh, in month
        /// order, so QMonth_01 is slot 11 and QMonth_12 is slot 22.
        /// </summary>
        public bool ProlongedDataTypeFlag_QMonth_01 {
            get => _prolongedDataTypeFlag_QMonth_01;
            set {
                this.RaiseAndSetIfChanged(ref _prolongedDataTypeFlag_QMonth_01, value);
                ProlongedDataTypeFlag_All = true;
            }
        }
        public bool ProlongedDataTypeFlag_QMonth_02 {
            get => _prolongedDataTypeFlag_QMonth_02;
            set {
                this.RaiseAndSetIfChanged(ref _prolongedDataTypeFlag_QMonth_02, value);
                ProlongedDataTypeFlag_All = true;
            }
        }
        public bool ProlongedDataTypeFlag_QMonth_03 {
            get => _prolongedDataTypeFlag_QMonth_03;
            set {
                this.RaiseAndSetIfChanged(ref _prolongedDataTypeFlag_QMonth_03, value);
                ProlongedDataTypeFlag_All = true;
            }
        }
        public bool ProlongedDataTypeFlag_QMonth_04 {
            get => _prolongedDataTypeFlag_QMonth_04;
            set {
                this.RaiseAndSetIfChanged(ref _prolongedDataTypeFlag_QMonth_04, value);
                ProlongedDataTypeFlag_All = true;
            }
        }
        public bool ProlongedDataTypeFlag_QMonth_05 {
            get => _prolongedDataTypeFlag_QMonth_05;
            set {
                this.RaiseAndSetIfChanged(ref _prolongedDataTypeFlag_QMonth_05, value);
                ProlongedDataTypeFlag_All = true;
            }
        }
        public bool ProlongedDataTypeFlag_QMonth_06 {
            get => _prolongedDataTypeFlag_QMonth_06;
            set {
                this.RaiseAndSetIfChanged(ref _prolongedDataTypeFlag_QMonth_06, value);
                ProlongedDataTypeFlag_All = true;
            }
        }
        public bool ProlongedDataTypeFlag_QMonth_07 {
            get => _prolongedDataTypeFlag_QMonth_07;
            set {
                this.RaiseAndSetIfChanged(ref _prolongedDataTypeFlag_QMonth_07, value);
                ProlongedDataTypeFlag_All = true;
            }
        }
        public bool ProlongedDataTypeFlag_QMonth_08 {
            get => _prolongedDataTypeFlag_QMonth_08;
            set {
                this.RaiseAndSetIfChanged(ref _prolongedDataTypeFlag_QMonth_08, value);
                ProlongedDataTypeFlag_All = true;
            }
        }
        public bool ProlongedDataTypeFlag_QMonth_09 {
            get => _prolongedDataTypeFlag_QMonth_09;
            set {
                this.RaiseAndSetIfChanged(ref _prolongedDataTypeFlag_QMonth_09, value);
                ProlongedDataTypeFlag_All = true;
            }
        }
        public bool ProlongedDataTypeFlag_QMonth_10 {
            get => _prolongedDataTypeFlag_QMonth_10;
            set {
                this.RaiseAndSetIfChanged(ref _prolongedDataTypeFlag_QMonth_10, value);
                ProlongedDataTypeFlag_All = true;
            }
        }
        public bool ProlongedDataTypeFlag_QMonth_11 {
            get => _prolongedDataTypeFlag_QMonth_11;
            set {
                this.RaiseAndSetIfChanged(ref _prolongedDataTypeFlag_QMonth_11, value);
                ProlongedDataTypeFlag_All = true;
            }
        }
        public bool ProlongedDataTypeFlag_QMonth_12 {
            get => _prolongedDataTypeFlag_QMonth_12;
            set {
                this.RaiseAndSetIfChanged(ref _prolongedDataTypeFlag_QMonth_12, value);
                ProlongedDataTypeFlag_All = true;
            }
        }

        /// <summary>
        /// The rain-flood discharge flags use slots 23 to 25 (moment maximum, daily average
        /// maximum, before), and the two runoff depth flags below use slots 26 and 27.
        /// </summary>
        public bool ProlongedDataTypeFlag_QRainFloodMomentMax {
            get => _prolongedDataTypeFlag_QRainFloodMomentMax;
            set {
                this.RaiseAndSetIfChanged(ref _prolongedDataTypeFlag_QRainFloodMomentMax, value);
                ProlongedDataTypeFlag_All = true;
            }
        }
        public bool ProlongedDataTypeFlag_QRainFloodMaxAveragePerDay {
            get => _prolongedDataTypeFlag_QRainFloodMaxAveragePerDay;
            set {
                this.RaiseAndSetIfChanged(ref _prolongedDataTypeFlag_QRainFloodMaxAveragePerDay, value);
                ProlongedDataTypeFlag_All = true;
            }
        }
        public bool ProlongedDataTypeFlag_QRainFloodBefore {
            get => _prolongedDataTypeFlag_QRainFloodBefore;
            set {
                this.RaiseAndSetIfChanged(ref _prolongedDataTypeFlag_QRainFloodBefore, value);
                ProlongedDataTypeFlag_All = true;
            }
        }

        public bool ProlongedDataTypeFlag_RainFloodRunoffDepth {
            get => _prolongedDataTypeFlag_RainFloodRunoffDepth;
            set {
                this.RaiseAndSetIfChanged(ref _prolongedDataTypeFlag_RainFloodRunoffDepth, value);
                ProlongedDataTypeFlag_All = true;
            }
        }
        public bool ProlongedDataTypeFlag_RainFloodRunoffDepthBefore {
            get => _prolongedDataTypeFlag_RainFloodRunoffDepthBefore;
            set {
                this.RaiseAndSetIfChanged(ref _prolongedDataTypeFlag_RainFloodRunoffDepthBefore, value);
                ProlongedDataTypeFlag_All = true;
            }
        }

        /// <summary>
        /// The spring-flood flags use slots 28 to 30 in ProlongedDataTypeFlag_Refresh: moment
        /// maximum, daily average maximum, then runoff depth.
        /// </summary>
        public bool ProlongedDataTypeFlag_QSpringFloodMomentMax {
            get => _prolongedDataTypeFlag_QSpringFloodMomentMax;
            set {
                this.RaiseAndSetIfChanged(ref _prolongedDataTypeFlag_QSpringFloodMomentMax, value);
                ProlongedDataTypeFlag_All = true;
            }
        }
        public bool ProlongedDataTypeFlag_QSpringFloodMaxAveragePerDay {
            get => _prolongedDataTypeFlag_QSpringFloodMaxAveragePerDay;
            set {
                this.RaiseAndSetIfChanged(ref _prolongedDataTypeFlag_QSpringFloodMaxAveragePerDay, value);
                ProlongedDataTypeFlag_All = true;
            }
        }
        public bool ProlongedDataTypeFlag_SpringFloodRunoffDepth {
            get => _prolongedDataTypeFlag_SpringFloodRunoffDepth;
            set {
                this.RaiseAndSetIfChanged(ref _prolongedDataTypeFlag_SpringFloodRunoffDepth, value);
                ProlongedDataTypeFlag_All = true;
            }
        }

        /// <summary>
        /// The level flags run from slot 31 (year average) to slot 43 (autumn ice drift minimum),
        /// in pairs after the three yearly ones.
        /// </summary>
        public bool ProlongedDataTypeFlag_LevelYearAverage {
            get => _prolongedDataTypeFlag_LevelYearAverage;
            set {
                this.RaiseAndSetIfChanged(ref _prolongedDataTypeFlag_LevelYearAverage, value);
                ProlongedDataTypeFlag_All = true;
            }
        }
        public bool ProlongedDataTypeFlag_LevelYearMax {
            get => _prolongedDataTypeFlag_LevelYearMax;
            set {
                this.RaiseAndSetIfChanged(ref _prolongedDataTypeFlag_LevelYearMax, value);
                ProlongedDataTypeFlag_All = true;
            }
        }
        public bool ProlongedDataTypeFlag_LevelYearMin {
            get => _prolongedDataTypeFlag_LevelYearMin;
            set {
                this.RaiseAndSetIfChanged(ref _prolongedDataTypeFlag_LevelYearMin, value);
                ProlongedDataTypeFlag_All = true;
            }
        }

        public bool ProlongedDataTypeFlag_LevelSpringIceDriftMax {
            get => _prolongedDataTypeFlag_LevelSpringIceDriftMax;
            set {
                this.RaiseAndSetIfChanged(ref _prolongedDataTypeFlag_LevelSpringIceDriftMax, value);
                ProlongedDataTypeFlag_All = true;
            }
        }
        public bool ProlongedDataTypeFlag_LevelSpringIceDriftMin {
            get => _prolongedDataTypeFlag_LevelSpringIceDriftMin;
            set {
                this.RaiseAndSetIfChanged(ref _prolongedDataTypeFlag_LevelSpringIceDriftMin, value);
                ProlongedDataTypeFlag_All = true;
            }
        }

        public bool ProlongedDataTypeFlag_LevelOpenWaterMax {
            get => _prolongedDataTypeFlag_LevelOpenWaterMax;
            set {
                this.RaiseAndSetIfChanged(ref _prolongedDataTypeFlag_LevelOpenWaterMax, value);
                ProlongedDataTypeFlag_All = true;
            }
        }
        public bool ProlongedDataTypeFlag_LevelOpenWaterMin {
            get => _prolongedDataTypeFlag_LevelOpenWaterMin;
            set {
                this.RaiseAndSetIfChanged(ref _prolongedDataTypeFlag_LevelOpenWaterMin, value);
                ProlongedDataTypeFlag_All = true;
            }
        }

        public bool ProlongedDataTypeFlag_LevelIceHigh {
            get => _prolongedDataTypeFlag_LevelIceHigh;
            set {
                this.RaiseAndSetIfChanged(ref _prolongedDataTypeFlag_LevelIceHigh, value);
                ProlongedDataTypeFlag_All = true;
            }
        }
        public bool ProlongedDataTypeFlag_LevelIceLow {
            get => _prolongedDataTypeFlag_LevelIceLow;
            set {
                this.RaiseAndSetIfChanged(ref _prolongedDataTypeFlag_LevelIceLow, value);
                ProlongedDataTypeFlag_All = true;
            }
        }

        public bool ProlongedDataTypeFlag_LevelGlaciationMax {
            get => _prolongedDataTypeFlag_LevelGlaciationMax;
            set {
                this.RaiseAndSetIfChanged(ref _prolongedDataTypeFlag_LevelGlaciationMax, value);
                ProlongedDataTypeFlag_All = true;
            }
        }
        public bool ProlongedDataTypeFlag_LevelGlaciationMin {
            get => _prolongedDataTypeFlag_LevelGlaciationMin;
            set {
                this.RaiseAndSetIfChanged(ref _prolongedDataTypeFlag_LevelGlaciationMin, value);
                ProlongedDataTypeFlag_All = true;
            }
        }

        public bool ProlongedDataTypeFlag_LevelAutumnIceDriftMax {
            get => _prolongedDataTypeFlag_LevelAutumnIceDriftMax;
            set {
                this.RaiseAndSetIfChanged(ref _prolongedDataTypeFlag_LevelAutumnIceDriftMax, value);
                ProlongedDataTypeFlag_All = true;
            }
        }
        public bool ProlongedDataTypeFlag_LevelAutumnIceDriftMin {
            get => _prolongedDataTypeFlag_LevelAutumnIceDriftMin;
            set {
                this.RaiseAndSetIfChanged(ref _prolongedDataTypeFlag_LevelAutumnIceDriftMin, value);
                ProlongedDataTypeFlag_All = true;
            }
        }

        /// <summary>
        /// Ice thickness maximum uses slot 44. It is also the first flag checked in
        /// ProlongedDataTypeFlag_All and the first set in ProlongedDataTypeFlag_Set.
        /// </summary>
        public bool ProlongedDataTypeFlag_IceThicknessMax {
            get => _prolongedDataTypeFlag_IceThicknessMax;
            set {
                this.RaiseAndSetIfChanged(ref _prolongedDataTypeFlag_IceThicknessMax, value);
                ProlongedDataTypeFlag_All = true;
            }
        }
        /// <summary>
        /// The five user value flags use slots 45 to 49 in ProlongedDataTypeFlag_Refresh, in number
        /// order.
        /// </summary>
        public bool ProlongedDataTypeFlag_UserValue_1 {
            get => _prolongedDataTypeFlag_UserValue_1;
            set {
                this.RaiseAndSetIfChanged(ref _prolongedDataTypeFlag_UserValue_1, value);
                ProlongedDataTypeFlag_All = true;
            }
        }
        public bool ProlongedDataTypeFlag_UserValue_2 {
            get => _prolongedDataTypeFlag_UserValue_2;
            set {
                this.RaiseAndSetIfChanged(ref _prolongedDataTypeFlag_UserValue_2, value);
                ProlongedDataTypeFlag_All = true;
            }
        }
        public bool ProlongedDataTypeFlag_UserValue_3 {
            get => _prolongedDataTypeFlag_UserValue_3;
            set {
                this.RaiseAndSetIfChanged(ref _prolongedDataTypeFlag_UserValue_3, value);
                ProlongedDataTypeFlag_All = true;
            }
        }
        public bool ProlongedDataTypeFlag_UserValue_4 {
            get => _prolongedDataTypeFlag_UserValue_4;
            set {
                this.RaiseAndSetIfChanged(ref _prolongedDataTypeFlag_UserValue_4, value);
                ProlongedDataTypeFlag_All = true;
            }
        }
        public bool ProlongedDataTypeFlag_UserValue_5 {
            get => _prolongedDataTypeFlag_UserValue_5;
            set {
                this.RaiseAndSetIfChanged(ref _prolongedDataTypeFlag_UserValue_5, value);
                ProlongedDataTypeFlag_All = true;
            }
        }
        /// <summary>
        /// The prolonged grid binds to this table. Each rebuild assigns a new collection, so the
        /// setter raises one change per rebuild.
        /// </summary>
        public ObservableCollection<ProlongedDataViewModel> ProlongedDataTable {
            get => _prolongedDataTable;
            set => this.RaiseAndSetIfChanged(ref _prolongedDataTable, value);
        }

        /// <summary>
        /// Rebuilds the rows from the post at ProlongedDataPostSelectorIndex for the type index
        /// passed in. When called from the SelectedProlongedDataTypeIndex setter, that index is
        /// stored only after this method returns. The post's ProlongedData is sorted in place
        /// first, so the rows follow year order. An invalid selector or null data leaves an empty
        /// table.
        /// </summary>
        public void ConstructProlongedDataBindTable(int ActualProlongedDataTypeIndex) {
            //Таблица пролонгированных данных
            ProlongedDataTable = new ObservableCollection<ProlongedDataViewModel>();
            if (HydroDataBaseInstance != null
                    && HydroDataBaseInstance.Posts != null
                    && ProlongedDataPostSelectorIndex >= 0
                    && ProlongedDataPostSelectorIndex < HydroDataBaseInstance.Posts.Count
                    && HydroDataBaseInstance.Posts[ProlongedDataPostSelectorIndex].ProlongedData != null) {
                HydroDataBaseInstance.Posts[ProlongedDataPostSelectorIndex].ProlongedData.Sort();
                foreach (HydroDataSerieProlonged ECProlonged
                    in HydroDataBaseInstance.Posts[ProlongedDataPostSelectorIndex].ProlongedData) {
                    ProlongedDataViewModel obj = new ProlongedDataViewModel();
                    obj.Year = ECProlonged.Year;
                    ProlongedData objPD
                        = ECProlonged.GetSpecifiedValue(ActualProlongedDataTypeIndex);
                    // The value is formatted with a tolerance worked out from the value and the
                    // shared DesiredCapacity. Changing that capacity alters the text only after
                    // the next rebuild.
                    obj.ProlongedValue = Strings.GetStringFromDouble(
                        objPD.Value
                        , Common.Evaluations.GetDesiredTolerance(
                            objPD.Value, Resource.DesiredCapacity));
                    obj.Error = objPD.Error;
                    // A year whose formatted text is empty is left out, so the table can have
                    // fewer rows than the post has prolonged years.
                    if (obj.ProlongedValue != string.Empty) {
                        ProlongedDataTable.Add(obj);
                    }
                }
            }
        }

        /// <summary>
        /// The table is rebuilt from the incoming value before the field changes, and on every set,
        /// even with the same index. The old index is saved first.
        /// </summary>
        public int SelectedProlongedDataTypeIndex {
            get => _selectedProlongedDataTypeIndex;
            set {
                _previousSelectedProlongedDataTypeIndex = _selectedProlongedDataTypeIndex;
                ConstructProlongedDataBindTable(value);
                this.RaiseAndSetIfChanged(ref _selectedProlongedDataTypeIndex, value);
            }
        }

        /// <summary>
        /// Choosing a post only refreshes the type flags. The table changes when the type index is
        /// set. A negative or out-of-range index leaves the flags unchanged.
        /// </summary>
        public int ProlongedDataPostSelectorIndex {
            get => _prolongedDataPostSelectorIndex;
            set {
                this.RaiseAndSetIfChanged(ref _prolongedDataPostSelectorIndex, value);
                ProlongedDataTypeFlag_Refresh(value);
            }
        }

        /// <summary>
        /// After a Yes, clears one data type from every prolonged year of the post identified by
        /// SelectedPostId. The selected type index is mapped through
        /// HydroDictionaries.HCD_DataTypeIndex to the code that Set takes. An index below 0 or
        /// missing from that map ends without a question.
        /// </summary>
        public async void DeleteProlonged() {
            if (HydroDataBaseInstance != null
                && HydroDataBaseInstance.Posts != null
                && !SelectedPostId.Equals(Guid.Empty)) {
                int intPostCounter = 0;
                // This finds the model position of the post with SelectedPostId. The position is
                // needed for the flag refresh after the deletion.
                while (intPostCounter < HydroDataBaseInstance.Posts.Count) {
                    if (HydroDataBaseInstance.Posts[intPostCounter].GetId.Equals(SelectedPostId)) {
                        //Проверяем выбор корректного типа пролонгированных данных
                        if (SelectedProlongedDataTypeIndex >= 0
                            && HydroDataBaseInstance.Posts[intPostCounter].ProlongedData != null) {
                            int intProlongedDataCode = -1;
                            if (HydroDictionaries.HCD_DataTypeIndex.TryGetValue(
                                    SelectedProlongedDataTypeIndex, out intProlongedDataCode)) {
                                Zenravo.Common.UIControls.QuestionDLG dlg
                                    = new QuestionDLG(
                                        Resource.Text(Resource.Key.Dialog_DeleteAllProlongedData_Content1)
                                        , Resource.Text(Resource.Key.Dialog_DeleteAllProlongedData_Title), true);
                                if (global::Avalonia.Application.Current?.ApplicationLifetime
                                        is IClassicDesktopStyleApplicationLifetime desktop
                                        && desktop.MainWindow != null) {
                                    await dlg.ShowDialog(desktop.MainWindow);
                                }
                                if (dlg.CloseResult == DialogCloseResult.Yes) {
                                    // Each year gets NaN as both value and error for the chosen
                                    // code. The years themselves stay in place until the filter
                                    // below.
                                    for (int intRowCounter = 0;
                                        intRowCounter < HydroDataBaseInstance.Posts[intPostCounter].ProlongedData.Count;
                                        intRowCounter++) {
                                        HydroDataBaseInstance.Posts[intPostCounter].ProlongedData[intRowCounter]
                                            .Set( intProlongedDataCode, double.NaN, double.NaN);
                                    }
                                    ///Фильтрация (удаление Пустых записей)
                                    for (int intRowCounter
                                        = HydroDataBaseInstance.Posts[intPostCounter].ProlongedData.Count - 1;
                                        intRowCounter >= 0;
                                        intRowCounter--) {
                                        // IsEmpty is judged by the model, so a year that still
                                        // holds another type survives. Going backwards keeps
                                        // RemoveAt from shifting rows not yet checked.
                                        if (HydroDataBaseInstance.Posts[intPostCounter].ProlongedData[intRowCounter].IsEmpty) {
                                            HydroDataBaseInstance.Posts[intPostCounter].ProlongedData.RemoveAt(intRowCounter);
                                        }
                                    }
                                    IsChanged = true;
                                    // The flags are refreshed for the post just edited, using its
                                    // model position rather than the prolonged selector.
                                    ProlongedDataTypeFlag_Refresh(intPostCounter);
                                    // Resetting the type index rebuilds the table with -1. The
                                    // selector is then set to -1 and back to its saved value, so
                                    // its setter refreshes the flags for the shown post again.
                                    SelectedProlongedDataTypeIndex = -1;
                                    int intTmpProlongedDataPostSelectorIndex
                                        = ProlongedDataPostSelectorIndex;
                                    ProlongedDataPostSelectorIndex = -1;
                                    ProlongedDataPostSelectorIndex
                                        = intTmpProlongedDataPostSelectorIndex;
                                }
                            }
                        }
                        // Moving the counter to Count, together with the increment below, ends the
                        // loop after the first matching post.
                        intPostCounter = HydroDataBaseInstance.Posts.Count;
                    }
                    intPostCounter++;
                }
            }
        }

        public bool IsRiverDataGridFocused {
            get => _isRiverDataGridFocused;
            set => this.RaiseAndSetIfChanged(ref _isRiverDataGridFocused, value);
        }

        /// <summary>
        /// Both river collapse and expand commands are enabled from this flag through BindCommands.
        /// </summary>
        public bool IsRiverDataGridVisible {
            get => _isRiverDataGridVisible;
            set => this.RaiseAndSetIfChanged(ref _isRiverDataGridVisible, value);
        }

        public bool IsSelectedTabItemRiversAndRiverRecordSelected {
            get => _isSelectedTabItemRiversAndRiverRecordSelected;
            set => this.RaiseAndSetIfChanged(ref _isSelectedTabItemRiversAndRiverRecordSelected, value);
        }

        /// <summary>
        /// The river chain matches the post chain. Add needs only the tab. Erase, links and
        /// properties need the tab shown and a row selected, which is recomputed here and in
        /// IsRiverRecordSelected.
        /// </summary>
        public bool IsTabItemRiversSelected {
            get => _isTabItemRiversSelected;
            set {
                this.RaiseAndSetIfChanged(ref _isTabItemRiversSelected, value);
                IsSelectedTabItemRiversAndRiverRecordSelected
                    = IsTabItemRiversSelected && IsRiverRecordSelected;
            }
        }

        public bool IsRiverRecordSelected {
            get => _isRiverRecordSelected;
            set {
                this.RaiseAndSetIfChanged(ref _isRiverRecordSelected, value);
                IsSelectedTabItemRiversAndRiverRecordSelected
                    = IsTabItemRiversSelected && IsRiverRecordSelected;
            }
        }

        public IList SelectedRiverItems {
            get => _selectedRiverItems;
            set => this.RaiseAndSetIfChanged(ref _selectedRiverItems, value);
        }

        public int RiverNameColumnMaxWidth {
            get => _riverNameColumnMaxWidth;
            set => this.RaiseAndSetIfChanged(ref _riverNameColumnMaxWidth, value);
        }

        private int _selectedRiverIndex = -1;
        /// <summary>
        /// Any index of 0 or more counts as a selected river, and -1 clears it. The river actions
        /// reselect by assigning -1 and then the target index.
        /// </summary>
        public int SelectedRiverIndex {
            get => _selectedRiverIndex;
            set {
                this.RaiseAndSetIfChanged(ref _selectedRiverIndex, value);
                if (_selectedRiverIndex >= 0) {
                    IsRiverRecordSelected = true;
                } else {
                    IsRiverRecordSelected = false;
                }
            }
        }


        //CountRivers
        public int RiverCount {
            get => _riversCount;
            set {
                // Like PostCount, this rebuilds RiversDataTable from the model on every set,
                // including the child counts, before the count is stored.
                ConstructRiversDataBindTable();
                this.RaiseAndSetIfChanged(ref _riversCount, value);
            }
        }

        //Таблица СЛПВ
        public ObservableCollection<RiversViewModel> RiversDataTable { get; set; }

        /// <summary>
        /// For each river row, counts the rows whose OwnerCode equals its Code: river rows give
        /// ChildrenRiverCount and post rows give ChildrenPostCount. For example, river R1 with two
        /// rivers and one post owned by R1 gets 2 and 1. The counts come from the grid tables, so
        /// unsaved edits count. A river whose OwnerCode equals its own Code counts itself.
        /// </summary>
        public void RecalcDependencyRiversDataTableFields() {
            if (RiversDataTable != null) {
                for (int i = 0; i < RiversDataTable.Count; i++) {
                    int j = 0;
                    foreach (Zenravo.HydroMaster.Avalonia.ViewModels.RiversViewModel r in RiversDataTable) {
                        if (r.OwnerCode == RiversDataTable[i].Code) {
                            j++;
                        }
                    }
                    RiversDataTable[i].ChildrenRiverCount = j;
                    // The counter is reset between the two tallies, so the post count does not
                    // include the rivers.
                    j = 0;
                    if (PostDataTable != null) {
                        foreach (Zenravo.HydroMaster.Avalonia.ViewModels.HydroPostViewModel p in PostDataTable) {
                            if (p.OwnerCode == RiversDataTable[i].Code) {
                                j++;
                            }
                        }
                    }
                    RiversDataTable[i].ChildrenPostCount = j;
                }
            }
        }

        //Список СЛПВ для передачи
        public List<River> GetRiverList {
            // Builds new River objects that carry only code, name and owner code from the grid
            // rows, so dialogs see unsaved river edits. A null table gives an empty list.
            get {
                List<River> lst = new List<River>();
                if (RiversDataTable != null) {
                    foreach (RiversViewModel river in RiversDataTable) {
                        River t = new River(river.Code, river.RiverName, river.OwnerCode);
                        lst.Add(t);
                    }
                }
                return lst;
            }
        }

        /// <summary>
        /// Works only when exactly one river row is selected; other counts give a warning. On OK,
        /// the row at SelectedRiverIndex, read after the dialog closes, is replaced by a new row
        /// for the edited river. The grid changes, but the model does not until RefreshRiverList
        /// runs.
        /// </summary>
        public async void RiverProperties(double RiverNameColumnMaxWidth) {
            int tmpSelectedRiverIndex = SelectedRiverIndex;
            if (SelectedRiverItems is IList selectedCollection) {
                if (selectedCollection.Count == 1) {
                    if (selectedCollection[0] is RiversViewModel river) {
                        River r = river.GetRiver;
                        List<River> allRivers = GetRiverList;
                        Zenravo.HydroMaster.Avalonia.Views.Dialog_RiverProperties dlg
                            = new Zenravo.HydroMaster.Avalonia.Views.Dialog_RiverProperties(r, allRivers, RiverNameColumnMaxWidth);
                        if (global::Avalonia.Application.Current?.ApplicationLifetime
                            is IClassicDesktopStyleApplicationLifetime desktop
                            && desktop.MainWindow != null) {
                            await dlg.ShowDialog(desktop.MainWindow);
                        }
                        //Если нажата кнопка OK, то обновляем данные в таблице
                        if (dlg.CloseResult == DialogCloseResult.OK) {
                            River t = dlg.GetRiverProperties;
                            if (t != null) {
                                // Only the Selected tick carries over to the new row. Child counts
                                // are recomputed below, because the edit may have changed the code
                                // or owner.
                                river = new RiversViewModel(t) { Selected = river.Selected };
                                if (RiversDataTable != null
                                    && SelectedRiverIndex < RiversDataTable.Count
                                    && SelectedRiverIndex >= 0) {
                                    RiversDataTable[SelectedRiverIndex] = river;
                                    // Same -1 then target step as elsewhere, so the reselection
                                    // raises a change.
                                    if (SelectedRiverIndex == tmpSelectedRiverIndex) {
                                        SelectedRiverIndex = -1;
                                    }
                                    SelectedRiverIndex = tmpSelectedRiverIndex;
                                    RecalcDependencyRiversDataTableFields(); //Пересчитываем дочерние с новым кодом
                                    IsRiverListChanged = true;
                                }
                            }
                        }
                    }
                } else {
                    Zenravo.Common.UIControls.MessageDLG dlgValidation
                        = new Zenravo.Common.UIControls.MessageDLG(Resource.Text(Resource.Key.Message_OneRecord)
                            , Common.Resource.Text(Common.Resource.Key.Title_Warning)
                            , Common.Resource.Text(Common.Resource.Key.Button_OK));
                    if (global::Avalonia.Application.Current?.ApplicationLifetime
                        is IClassicDesktopStyleApplicationLifetime desktop
                        && desktop.MainWindow != null) {
                        await dlgValidation.ShowDialog(desktop.MainWindow);
                    }
                }
            }
            IsRiverDataGridFocused = false;
            IsRiverDataGridFocused = true;
        }

        /// <summary>
        /// Follows the same insertion rule as AddPost: the new row goes right after the selected
        /// row, or at the end. Unlike AddPost, a null RiversDataTable is not created here, so
        /// nothing is added when the table is null.
        /// </summary>
        public async void AddRiver(double RiverNameColumnMaxWidth) {
            int tmpSelectedRiverIndex = SelectedRiverIndex;
            River t = new River();
            List<River> lstRiver = GetRiverList;
            Zenravo.HydroMaster.Avalonia.Views.Dialog_RiverProperties dlg
                = new Zenravo.HydroMaster.Avalonia.Views.Dialog_RiverProperties(t, lstRiver, RiverNameColumnMaxWidth);
            if (global::Avalonia.Application.Current?.ApplicationLifetime
                is IClassicDesktopStyleApplicationLifetime desktop
                && desktop.MainWindow != null) {
                await dlg.ShowDialog(desktop.MainWindow);
            }
            if (dlg.CloseResult == DialogCloseResult.OK) {
                River r = dlg.GetRiverProperties;
                if (r != null) {
                    RiversViewModel river = new RiversViewModel(r);
                    if (RiversDataTable != null) {
                        if (tmpSelectedRiverIndex >= 0
                                && tmpSelectedRiverIndex < RiversDataTable.Count) {
                            tmpSelectedRiverIndex++;
                            RiversDataTable.Insert(tmpSelectedRiverIndex, river);
                        } else {
                            RiversDataTable.Add(river);
                            tmpSelectedRiverIndex = RiversDataTable.Count - 1;
                        }
                        // The child counts are recomputed before the changed flag and the
                        // reselection, so a river owned by another one immediately raises that
                        // owner's ChildrenRiverCount.
                        RecalcDependencyRiversDataTableFields();
                        IsRiverListChanged = true;
                        if (SelectedRiverIndex == tmpSelectedRiverIndex) {
                            SelectedRiverIndex = -1;
                        }
                        SelectedRiverIndex = tmpSelectedRiverIndex;
                    }
                }
            }
            IsRiverDataGridFocused = false;
            IsRiverDataGridFocused = true;
        }

        /// <summary>
        /// A river can be erased only when no river row and no post row names it as owner, judged
        /// by the child counts from the last recompute. Referenced rivers are reported in one
        /// warning, and the rest can still be erased after a Yes. For example, of three selected
        /// rivers one has a post: a warning about posts, then a question about erasing 2.
        /// </summary>
        public async void EraseRivers() {
            if (SelectedRiverItems is IList selectedCollection) {
                int intRiverOwnerCount = 0; //Посты ссылаются на СЛПВ
                int intRiverChildrenCount = 0; //СЛПВ ссылаются на другие СЛПВ в качестве своих владельцев
                int intEraseCount = 0;
                List<string> lstRemoveData = new List<string>();
                List<int> lstEraseEnableSelectedRiverIndex = new List<int>();
                foreach (object item in selectedCollection) {
                    // The counts come from the last RecalcDependencyRiversDataTableFields pass
                    // over the grid.
                    if (((RiversViewModel)item).ChildrenPostCount > 0) {
                        intRiverOwnerCount++;
                    }
                    if (((RiversViewModel)item).ChildrenRiverCount > 0) {
                        intRiverChildrenCount++;
                    }
                    if (((RiversViewModel)item).ChildrenPostCount == 0
                        && ((RiversViewModel)item).ChildrenRiverCount == 0) {
                        lstRemoveData.Add(((RiversViewModel)item).Code
                            + " | " + ((RiversViewModel)item).RiverName);
                        lstEraseEnableSelectedRiverIndex.Add(selectedCollection.IndexOf(item));
                        intEraseCount++;
                    }
                }
                string sQuestion = string.Empty;
                string sImpossibleEraseRiverReason = string.Empty;
                // The warning text depends on what holds the referenced rivers: other rivers and
                // posts together, rivers only, or posts only. In each case the question covers
                // only the erasable remainder. When nothing in the selection is erasable, the
                // warning is shown without a question.
                if (intRiverChildrenCount > 0 && intRiverOwnerCount > 0) {
                    sImpossibleEraseRiverReason = Resource.Text(Resource.Key.Message_ImpossibleEraseRiverCombo);
                    if (intEraseCount == 1) {
                        if (lstRemoveData.Count > 0) {
                            sQuestion = Resource.Text(Resource.Key.Dialog_EraseRivers_Content4)
                                        + lstRemoveData[0] + "." + "\n" 
                                        + Resource.Text(Resource.Key.Dialog_EraseRivers_Content5);
                        }
                    } else if (intEraseCount > 1) {
                        sQuestion = Resource.Text(Resource.Key.Dialog_EraseRivers_Content4)
                                        + intEraseCount.ToString() + "." + "\n" + Resource.Text(Resource.Key.Dialog_EraseRivers_Content3);
                    }
                } else if (intRiverChildrenCount > 0) {
                    sImpossibleEraseRiverReason = Resource.Text(Resource.Key.Message_ImpossibleEraseRiverWithChildrenRiver);
                    if (intEraseCount == 1) {
                        if (lstRemoveData.Count > 0) {
                            sQuestion = Resource.Text(Resource.Key.Dialog_EraseRivers_Content4)
                                        + lstRemoveData[0] + "." + "\n" 
                                        + Resource.Text(Resource.Key.Dialog_EraseRivers_Content5);
                        }
                    } else if (intEraseCount > 1) {
                        sQuestion = Resource.Text(Resource.Key.Dialog_EraseRivers_Content4) 
                                        + intEraseCount.ToString() + "." + "\n" + Resource.Text(Resource.Key.Dialog_EraseRivers_Content3);
                    }
                } else if (intRiverOwnerCount > 0) {
                    sImpossibleEraseRiverReason = Resource.Text(Resource.Key.Message_ImpossibleEraseRiverWithPost);
                    if (intEraseCount == 1) {
                        if (lstRemoveData.Count > 0) {
                            sQuestion = Resource.Text(Resource.Key.Dialog_EraseRivers_Content4)
                                        + lstRemoveData[0] + "." 
                                        + "\n" + Resource.Text(Resource.Key.Dialog_EraseRivers_Content5);
                        }
                    } else if (intEraseCount > 1) {
                        sQuestion = Resource.Text(Resource.Key.Dialog_EraseRivers_Content4)
                                        + intEraseCount.ToString() + "." + "\n" + Resource.Text(Resource.Key.Dialog_EraseRivers_Content3);
                    }
                } else if (selectedCollection.Count == 1) {
                    if (selectedCollection[0] is RiversViewModel river && lstRemoveData.Count == 1) {
                        sQuestion = Resource.Text(Resource.Key.Dialog_EraseRivers_Content1) + lstRemoveData[0] + "?";
                    }
                } else if (selectedCollection.Count > 1) {
                    sQuestion = Resource.Text(Resource.Key.Dialog_EraseRivers_Content2) + selectedCollection.Count.ToString() + ".\n" + Resource.Text(Resource.Key.Dialog_EraseRivers_Content3);
                }
                // Rivers are erased only after a Yes. The warning above, when present, is shown
                // before the question in the same call.
                bool bEraseRivers = false;
                if (sImpossibleEraseRiverReason != string.Empty) {
                    Zenravo.Common.UIControls.MessageDLG dlgMessage
                        = new Zenravo.Common.UIControls.MessageDLG(sImpossibleEraseRiverReason
                            , Common.Resource.Text(Common.Resource.Key.Title_Warning)
                            , Common.Resource.Text(Common.Resource.Key.Button_OK));
                    if (global::Avalonia.Application.Current?.ApplicationLifetime
                        is IClassicDesktopStyleApplicationLifetime desktop
                        && desktop.MainWindow != null) {
                        await dlgMessage.ShowDialog(desktop.MainWindow);
                    }
                }
                if (sQuestion != string.Empty) {
                    Zenravo.Common.UIControls.QuestionDLG dlg
                        = new Zenravo.Common.UIControls.QuestionDLG(sQuestion
                        , Resource.Text(Resource.Key.Dialog_EraseRivers_Title), true);
                    if (global::Avalonia.Application.Current?.ApplicationLifetime
                            is IClassicDesktopStyleApplicationLifetime desktop
                            && desktop.MainWindow != null) {
                        await dlg.ShowDialog(desktop.MainWindow);
                    }
                    if (dlg.CloseResult == DialogCloseResult.Yes) {
                        bEraseRivers = true;
                    }
                }
                if (bEraseRivers) {
                    lstRemoveData = new List<string>();
                    if (RiversDataTable != null) {
                        List<int> lstIndex = new List<int>();
                        for (int i = 0; i < selectedCollection.Count; i++) {
                            if (lstEraseEnableSelectedRiverIndex.Contains(i)) {
                                object o = selectedCollection[i];
                                if (o is RiversViewModel riversViewModel) {
                                    int j = RiversDataTable.IndexOf(riversViewModel);
                                    if (j >= 0) {
                                        lstIndex.Add(j);
                                    }
                                }
                            }
                        }
                        // Backwards removal keeps earlier indices valid. Only rows accepted in the
                        // first pass reach lstIndex.
                        for (int i = RiversDataTable.Count - 1; i >= 0; i--) {
                            if (lstIndex.Contains(i)) {
                                string sRiverName = RiversDataTable[i].Code + " | " + RiversDataTable[i].RiverName;
                                RiversDataTable.RemoveAt(i);
                                lstRemoveData.Add(sRiverName);
                            }
                        }
                        // Recomputing matters even though the erased rivers had no children: a
                        // river they pointed to as owner loses one from its ChildrenRiverCount.
                        RecalcDependencyRiversDataTableFields(); //Пересчитываем дочерние с новым кодом
                        IsRiverListChanged = true;
                    }
                    if (lstRemoveData.Count == 1) {
                        Zenravo.Common.UIControls.MessageDLG dlgMessage
                        = new Zenravo.Common.UIControls.MessageDLG(Resource.Text(Resource.Key.Dialog_EraseRivers_Content6)
                            + lstRemoveData[0]
                            + Resource.Text(Resource.Key.Dialog_EraseRivers_Content7)
                            , Common.Resource.Text(Common.Resource.Key.Title_Information)
                            , Common.Resource.Text(Common.Resource.Key.Button_OK));
                        if (global::Avalonia.Application.Current?.ApplicationLifetime
                            is IClassicDesktopStyleApplicationLifetime desktop
                            && desktop.MainWindow != null) {
                            await dlgMessage.ShowDialog(desktop.MainWindow);
                        }
                    } else if (lstRemoveData.Count > 1) {
                        Zenravo.Common.UIControls.MessageDLG dlgMessage
                        = new Zenravo.Common.UIControls.MessageDLG(Resource.Text(Resource.Key.Dialog_EraseRivers_Content8)
                            + lstRemoveData.Count.ToString()
                            , Common.Resource.Text(Common.Resource.Key.Title_Information)
                            , Common.Resource.Text(Common.Resource.Key.Button_OK));
                        if (global::Avalonia.Application.Current?.ApplicationLifetime
                            is IClassicDesktopStyleApplicationLifetime desktop
                            && desktop.MainWindow != null) {
                            await dlgMessage.ShowDialog(desktop.MainWindow);
                        }
                    } else if (lstRemoveData.Count == 0) {
                        Zenravo.Common.UIControls.MessageDLG dlgMessage
                        = new Zenravo.Common.UIControls.MessageDLG(Resource.Text(Resource.Key.Dialog_EraseRivers_Content9)
                            , Common.Resource.Text(Common.Resource.Key.Title_Information)
                            , Common.Resource.Text(Common.Resource.Key.Button_OK));
                        if (global::Avalonia.Application.Current?.ApplicationLifetime
                            is IClassicDesktopStyleApplicationLifetime desktop
                            && desktop.MainWindow != null) {
                            await dlgMessage.ShowDialog(desktop.MainWindow);
                        }
                    }
                }
            }
            IsRiverDataGridFocused = false;
            IsRiverDataGridFocused = true;
        }

        /// <summary>
        /// For one selected river, collects the river and post rows whose OwnerCode equals its
        /// Code. These are direct children only, not their children. With none found an information
        /// message is shown. Otherwise the links dialog gets the river, both lists and both column
        /// widths.
        /// </summary>
        public async void ShowSelectedRiverLinks() {
            List<River> rivers = new List<River>();
            List<HydroPost> posts = new List<HydroPost>();
            int tmpSelectedTableRiversIndex = SelectedRiverIndex;
            if (SelectedRiverItems is IList selectedCollection) {
                if (selectedCollection.Count == 1) {
                    if (selectedCollection[0] is RiversViewModel river) {
                        if (RiversDataTable != null) {
                            foreach (RiversViewModel r in RiversDataTable) {
                                if (r.OwnerCode == river.Code) {
                                    rivers.Add(new River(r.Code, r.RiverName, r.OwnerCode));
                                }
                            }
                        }
                        if (PostDataTable != null) {
                            foreach (HydroPostViewModel p in PostDataTable) {
                                if (p.OwnerCode == river.Code) {
                                    posts.Add(new HydroPost(p.Code, p.PostName, p.OwnerCode));
                                }
                            }
                        }
                        if (posts.Count == 0 && rivers.Count == 0) {
                            Zenravo.Common.UIControls.MessageDLG dlgValidation
                                = new Zenravo.Common.UIControls.MessageDLG(Resource.Text(Resource.Key.Message_RiverHasGotNoLinks)
                                    , Common.Resource.Text(Common.Resource.Key.Title_Information)
                                    , Common.Resource.Text(Common.Resource.Key.Button_OK));
                            if (global::Avalonia.Application.Current?.ApplicationLifetime
                                is IClassicDesktopStyleApplicationLifetime desktop
                                && desktop.MainWindow != null) {
                                await dlgValidation.ShowDialog(desktop.MainWindow);
                            }
                        } else {
                            Zenravo.HydroMaster.Avalonia.Views.Dialog_RiverLinks dlg
                                = new Zenravo.HydroMaster.Avalonia.Views.Dialog_RiverLinks(
                                    new River(river.Code, river.RiverName, river.OwnerCode)
                                    , rivers, posts, RiverNameColumnMaxWidth, PostNameColumnMaxWidth);
                            if (global::Avalonia.Application.Current?.ApplicationLifetime
                                is IClassicDesktopStyleApplicationLifetime desktop
                                && desktop.MainWindow != null) {
                                await dlg.ShowDialog(desktop.MainWindow);
                            }
                        }
                    }
                } else {
                    Zenravo.Common.UIControls.MessageDLG dlgValidation
                        = new Zenravo.Common.UIControls.MessageDLG(Resource.Text(Resource.Key.Message_OneRecord)
                            , Common.Resource.Text(Common.Resource.Key.Title_Warning)
                            , Common.Resource.Text(Common.Resource.Key.Button_OK));
                    if (global::Avalonia.Application.Current?.ApplicationLifetime
                        is IClassicDesktopStyleApplicationLifetime desktop
                        && desktop.MainWindow != null) {
                        await dlgValidation.ShowDialog(desktop.MainWindow);
                    }
                }
            }
            IsRiverDataGridFocused = false;
            IsRiverDataGridFocused = true;
        }

        /// <summary>
        /// Replaces RiversDataTable with one row per model river, then computes child counts
        /// against PostDataTable as it is at that moment. In the constructor the post table is
        /// built first, so the post counts are filled in.
        /// </summary>
        public void ConstructRiversDataBindTable() {
            if (HydroDataBaseInstance != null
                    && HydroDataBaseInstance.Rivers != null) {
                RiversDataTable = new ObservableCollection<RiversViewModel>();
                foreach (River river in HydroDataBaseInstance.Rivers) {
                    RiversViewModel obj = new RiversViewModel(river);
                    RiversDataTable.Add(obj);
                }
                RecalcDependencyRiversDataTableFields();
            }
        }

        public bool IsRiverListChanged {
            get => _isRiverListChanged;
            set {
                this.RaiseAndSetIfChanged(ref _isRiverListChanged, value);
                if (_isRiverListChanged) {
                    IsChanged = true;
                }
            }
        }

        /// <summary>
        /// Unlike the post write-back, this replaces the model's Rivers list as a whole with rivers
        /// built from the rows, in grid order. A null table leaves the model with an empty list.
        /// </summary>
        public void RefreshRiverList() {
            if (HydroDataBaseInstance != null) {
                HydroDataBaseInstance.Rivers = new List<River>();
                if (RiversDataTable != null) {
                    foreach (RiversViewModel river in RiversDataTable) {
                        River r = river.GetRiver; //Пер значения Владельца, т.к. в OwnerCode String
                        HydroDataBaseInstance.Rivers.Add(r);
                    }
                }
                // Clearing the flag leaves IsChanged true, so the title keeps its asterisk.
                IsRiverListChanged = false;
            }
        }
    }
}
