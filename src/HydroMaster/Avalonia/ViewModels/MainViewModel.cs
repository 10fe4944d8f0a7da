/*
 * Drives the main window of a desktop application. It builds the menu bar, binds each menu entry
 * to a ReactiveUI command, and runs the file actions that create, open, save, import, export and
 * close a hydrological database kept in HydroDataBaseItems at the fixed index
 * SelectedHydroDataBaseIndex. Opening or closing a database sets IsOpened, which feeds every
 * CanExecute stream tied to DataBaseIsOpened. It is then followed by BindCommands and BuildMenu,
 * which rebuild the commands and hang them on a fresh menu tree. Create, Open, Exit and the
 * window-closing hook all run Close_Execute first, which may ask to save, and continue only once
 * HydroDataBaseItems is empty.
 */
using Avalonia.Controls;
using Avalonia.Interactivity;
using Zenravo.Common;
using Zenravo.Common.UIControls;
using Zenravo.Common.DataTypes;
using Zenravo.HydroMaster.Avalonia.Views;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Reactive;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia;
using System.Linq;
using ReactiveUI;
using System.IO;
using System.ComponentModel;

namespace Zenravo.HydroMaster.Avalonia.ViewModels
{
    /// <summary>
    /// Derives from ViewModelBase. Bindable properties here raise change notifications through
    /// RaiseAndSetIfChanged, so replacing MenuItems, OpenedHydroDataBaseView,
    /// OpenedHydroDataBaseVisibility or IsOpened reaches the view without extra calls.
    /// </summary>
    public class MainViewModel : ViewModelBase
    {
        #region DECLARATIONS
        /// <summary>
        /// Identifiers passed as the third argument to MenuCreator.CreateMenuItem, one per menu
        /// entry, including the parent entries that carry no command. All of them are distinct
        /// strings, so a new entry should get a new constant rather than reuse one.
        /// </summary>
        private const string COMMAND_FILE = "FILE";
        private const string COMMAND_CREATE = "CREATE";
        private const string COMMAND_OPEN = "OPEN";
        private const string COMMAND_SAVE = "SAVE";
        private const string COMMAND_WRITE_AS = "WRITE_AS";
        private const string COMMAND_CLOSE = "CLOSE";
        private const string COMMAND_IMPORT = "IMPORT";
        private const string COMMAND_EXPORT = "EXPORT";
        private const string COMMAND_EXIT = "EXIT";

        /// <summary>
        /// The DATA group covers nested submenus: rivers, hydro posts, observed data and prolonged
        /// data each have a parent constant followed by the constants of their leaf entries.
        /// </summary>
        private const string COMMAND_DATA = "DATA";
        private const string COMMAND_RIVERS = "RIVERS";
        private const string COMMAND_RIVERS_ADD = "ADD_RIVER";
        private const string COMMAND_RIVERS_ERASE = "ERASE_RIVER";
        private const string COMMAND_RIVERS_LINKS = "SHOW_RIVER_LINKS";
        private const string COMMAND_RIVERS_PROPERTIES = "RIVER_PROPERTIES";

        private const string COMMAND_POSTS = "POSTS";
        private const string COMMAND_POSTS_ADD = "ADD_POST";
        private const string COMMAND_POSTS_ERASE = "ERASE_POST";
        private const string COMMAND_POSTS_PROPERTIES = "POST_PROPERTIES";

        private const string COMMAND_OBSERVED_DATA = "OBSERVED_DATA";
        private const string COMMAND_OBSERVED_DATA_ADD = "ADD_OBSERVED_DATA";
        private const string COMMAND_OBSERVED_DATA_ERASE = "ERASE_OBSERVED_DATA";

        private const string COMMAND_PROLONGED_DATA = "PROLONGED_DATA";
        private const string COMMAND_PROLONGED_DATA_DELETE_ALL = "DELETE_ALL_PROLONGED_DATA";

        /// <summary>
        /// COMMAND_DIFFERENCE_INTEGRAL_CURVE and COMMAND_PROLONG_DATA carry no EVALUATIONS_ prefix
        /// in their names, but they belong to the Evaluations menu built in BuildMenu.
        /// </summary>
        private const string COMMAND_EVALUATIONS = "EVALUATIONS";
        private const string COMMAND_EVALUATIONS_DATA_LINE_COUNT = "DATA_LINE_COUNT";
        private const string COMMAND_EVALUATIONS_CORRELATION_MATRIX = "CORRELATION_MATRIX";
        private const string COMMAND_DIFFERENCE_INTEGRAL_CURVE = "DIFFERENCE_INTEGRAL_CURVE";
        private const string COMMAND_PROLONG_DATA = "PROLONG_DATA";

        private const string COMMAND_VIEW = "VIEW";
        private const string COMMAND_VIEW_TOLERANCE = "TOLERANCE";
        private const string COMMAND_VIEW_COLLAPSE = "COLLAPSE";
        private const string COMMAND_VIEW_EXPAND = "EXPAND";

        private const string COMMAND_HELP = "HELP";
        private const string COMMAND_HELP_ABOUT = "ABOUT";

        #region PROPERTIES

        /// <summary>
        /// Every command property is assigned in BindCommands and replaced by a new instance on
        /// each rebind. A reference to a command taken before a database is opened or closed
        /// therefore points at the old command, not at the one now shown in the menu.
        /// </summary>
        public ReactiveCommand<Unit, Unit> Command_Create { get; set; }
        public ReactiveCommand<Unit, Unit> Command_Open { get; set; }
        public ReactiveCommand<Unit, Unit> Command_Save { get; set; }
        public ReactiveCommand<Unit, Unit> Command_WriteAs { get; set; }
        /// <summary>
        /// Created with ReactiveCommand.Create over a method returning Task&lt;bool&gt;, so the
        /// command's output is the task itself and is not awaited by the command. The bool inside
        /// is true when the database is still open after the close attempt.
        /// </summary>
        public ReactiveCommand<Unit, Task<bool>> Command_Close { get; set; }
        public ReactiveCommand<Unit, Unit> Command_ImportHCD { get; set; }
        public ReactiveCommand<Unit, Unit> Command_ExportHCD { get; set; }
        public ReactiveCommand<Unit, Unit> Command_Exit { get; set; }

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

        public ReactiveCommand<Unit, Unit> Command_DataLineCount { get; set; }
        public ReactiveCommand<Unit, Unit> Command_CorrelationMatrix { get; set; }
        public ReactiveCommand<Unit, Unit> Command_DifferenceIntegralCurve { get; set; }
        public ReactiveCommand<Unit, Unit> Command_ProlongData { get; set; }

        public ReactiveCommand<Unit, Unit> Command_DataTolerance { get; set; }
        public ReactiveCommand<Unit, Unit> Command_Collapse { get; set; }
        public ReactiveCommand<Unit, Unit> Command_Expand { get; set; }

        public ReactiveCommand<Unit, Unit> Command_About { get; set; }

        #endregion // PROPERTIES

        #endregion // DECLARATIONS

        #region CONSTRUCTOR
        /// <summary>
        /// The order matters. HydroDataBaseItems must exist before BindCommands reads its Count,
        /// and DataBaseIsOpened must be wired before BindCommands copies it into the CanExecute
        /// fields. BindCommands must also run before BuildMenu, because BuildMenu hands the command
        /// properties to the menu items and would otherwise pass nulls.
        /// </summary>
        public MainViewModel()
        {
            HydroDataBaseItems = new ObservableCollection<HydroDataBaseViewModel>();
            // WhenAnyValue emits the current IsOpened at subscription and again on every change.
            // Every CanExecute that BindCommands sets to DataBaseIsOpened therefore follows
            // IsOpened live, without re-creating the commands.
            DataBaseIsOpened = this.WhenAnyValue(vm => vm.IsOpened);
            BindCommands();
            // BuildMenu, called next, assigns MenuItems a new collection of its own, so the one
            // created here is replaced before the constructor returns.
            MenuItems = new ObservableCollection<MenuItem>();
            BuildMenu();
            // At start-up no database is open, so no HydroDataBaseView is shown;
            // SetOpenedHydroDataBaseView assigns a view later when a database is created or
            // opened.
            OpenedHydroDataBaseView = null;
        }
        #endregion // CONSTRUCTOR

        #region METHODS
        #region BUILD AND BIND

        /// <summary>
        /// Builds the whole menu tree from scratch. First it creates every entry with its localized
        /// caption, command and identifier. Then it attaches children to parents bottom-up, and
        /// finally it publishes the five top-level entries through MenuItems. It is called after
        /// every BindCommands so that the new command instances reach the menu.
        /// </summary>
        private void BuildMenu()
        {
            // Create main menu
            var mnuItemFile = MenuCreator.CreateMenuItem(Resource.Text(Resource.Key.Menu_File), null, COMMAND_FILE);
            // Leaf entries read the Command_ properties at this moment. An entry created before
            // BindCommands has run, or kept from an earlier BuildMenu, keeps the command instance
            // it was given here.
            var mnuItemFileCreate = MenuCreator.CreateMenuItem(Resource.Text(Resource.Key.Menu_File_Create), Command_Create, COMMAND_CREATE);
            var mnuItemFileOpen = MenuCreator.CreateMenuItem(Resource.Text(Resource.Key.Menu_File_Open), Command_Open, COMMAND_OPEN);
            var mnuItemFileSave = MenuCreator.CreateMenuItem(Resource.Text(Resource.Key.Menu_File_Save), Command_Save, COMMAND_SAVE);
            var mnuItemFileWriteAs = MenuCreator.CreateMenuItem(Resource.Text(Resource.Key.Menu_File_WriteAs), Command_WriteAs, COMMAND_WRITE_AS);
            var mnuItemFileClose = MenuCreator.CreateMenuItem(Resource.Text(Resource.Key.Menu_File_Close), Command_Close, COMMAND_CLOSE);
            var mnuItemFileImportHCD = MenuCreator.CreateMenuItem(Resource.Text(Resource.Key.Menu_File_Import), Command_ImportHCD, COMMAND_IMPORT);
            var mnuItemFileExportHCD = MenuCreator.CreateMenuItem(Resource.Text(Resource.Key.Menu_File_Export), Command_ExportHCD, COMMAND_EXPORT);
            var mnuItemFileExit = MenuCreator.CreateMenuItem(Resource.Text(Resource.Key.Menu_File_Exit), Command_Exit, COMMAND_EXIT);

            // Parent entries such as View, Data, Rivers and Help get a null command; they only
            // open their submenus.
            var mnuItemView = MenuCreator.CreateMenuItem(Resource.Text(Resource.Key.Menu_View), null, COMMAND_VIEW);
            var mnuItemDataTolerance = MenuCreator.CreateMenuItem(Resource.Text(Resource.Key.Menu_View_DataTolerance), Command_DataTolerance, COMMAND_VIEW_TOLERANCE);
            var mnuItemCollapse = MenuCreator.CreateMenuItem(Resource.Text(Resource.Key.Menu_View_Collapse), Command_Collapse, COMMAND_VIEW_COLLAPSE);
            var mnuItemExpand = MenuCreator.CreateMenuItem(Resource.Text(Resource.Key.Menu_View_Expand), Command_Expand, COMMAND_VIEW_EXPAND);

            var mnuItemData = MenuCreator.CreateMenuItem(Resource.Text(Resource.Key.Menu_Data), null, COMMAND_DATA);
            var mnuItemRivers = MenuCreator.CreateMenuItem(Resource.Text(Resource.Key.Menu_Data_Rivers), null, COMMAND_RIVERS);
            var mnuItemRiversAdd = MenuCreator.CreateMenuItem(Resource.Text(Resource.Key.Menu_Data_Rivers_Add), Command_AddRiver, COMMAND_RIVERS_ADD);
            var mnuItemRiversErase = MenuCreator.CreateMenuItem(Resource.Text(Resource.Key.Menu_Data_Rivers_Erase), Command_EraseRivers, COMMAND_RIVERS_ERASE);
            var mnuItemRiversLinks = MenuCreator.CreateMenuItem(Resource.Text(Resource.Key.Menu_Data_Rivers_ShowLinks), Command_ShowRiverLinks, COMMAND_RIVERS_LINKS);
            var mnuItemRiversProperties = MenuCreator.CreateMenuItem(Resource.Text(Resource.Key.Menu_Data_Rivers_Properties), Command_RiverProperties, COMMAND_RIVERS_PROPERTIES);
            var mnuItemPosts = MenuCreator.CreateMenuItem(Resource.Text(Resource.Key.Menu_Data_HydroPosts), null, COMMAND_POSTS);
            var mnuItemPostsAdd = MenuCreator.CreateMenuItem(Resource.Text(Resource.Key.Menu_Data_HydroPosts_Add), Command_AddPost, COMMAND_POSTS_ADD);
            var mnuItemPostsErase = MenuCreator.CreateMenuItem(Resource.Text(Resource.Key.Menu_Data_HydroPosts_Erase), Command_ErasePosts, COMMAND_POSTS_ERASE);
            var mnuItemPostsProperties = MenuCreator.CreateMenuItem(Resource.Text(Resource.Key.Menu_Data_HydroPosts_Properties), Command_PostProperties, COMMAND_POSTS_PROPERTIES);
            var mnuItemObservedData = MenuCreator.CreateMenuItem(Resource.Text(Resource.Key.Menu_Data_ObservedData), null, COMMAND_OBSERVED_DATA);
            var mnuItemObservedDataAdd = MenuCreator.CreateMenuItem(Resource.Text(Resource.Key.Menu_Data_ObservedData_Add), Command_AddObserved, COMMAND_OBSERVED_DATA_ADD);
            var mnuItemObservedDataErase = MenuCreator.CreateMenuItem(Resource.Text(Resource.Key.Menu_Data_ObservedData_Erase), Command_EraseObserved, COMMAND_OBSERVED_DATA_ERASE);
            var mnuItemProlongedData = MenuCreator.CreateMenuItem(Resource.Text(Resource.Key.Menu_Data_ProlongedData), null, COMMAND_PROLONGED_DATA);
            var mnuItemProlongedDataDeleteAll = MenuCreator.CreateMenuItem(Resource.Text(Resource.Key.Menu_Data_ProlongedData_DeleteAll), Command_DeleteProlonged, COMMAND_PROLONGED_DATA_DELETE_ALL);

            var mnuItemEvaluations = MenuCreator.CreateMenuItem(Resource.Text(Resource.Key.Menu_Evaluations), null, COMMAND_EVALUATIONS);
            var mnuItemDataLineCount = MenuCreator.CreateMenuItem(Resource.Text(Resource.Key.Menu_Evaluations_DataLineCount), Command_DataLineCount, COMMAND_EVALUATIONS_DATA_LINE_COUNT);
            var mnuItemCorrelationMatrix = MenuCreator.CreateMenuItem(Resource.Text(Resource.Key.Menu_Evaluations_CorrelationMatrix), Command_CorrelationMatrix, COMMAND_EVALUATIONS_CORRELATION_MATRIX);
            var mnuItemDifferenceIntegralCurve = MenuCreator.CreateMenuItem(Resource.Text(Resource.Key.Menu_Evaluations_DifferenceIntegralCurve), Command_DifferenceIntegralCurve, COMMAND_DIFFERENCE_INTEGRAL_CURVE);
            var mnuItemProlongData = MenuCreator.CreateMenuItem(Resource.Text(Resource.Key.Menu_Evaluations_ProlongData), Command_ProlongData, COMMAND_PROLONG_DATA);

            var mnuItemHelp = MenuCreator.CreateMenuItem(Resource.Text(Resource.Key.Menu_Help), null, COMMAND_HELP);
            var mnuItemAbout = MenuCreator.CreateMenuItem(Resource.Text(Resource.Key.Menu_Help_About), Command_About, COMMAND_HELP_ABOUT);


            // Конструируем меню -------------------------------------------------
            mnuItemFile = MenuCreator.AddMenuItem(mnuItemFile, new List<Control>() {//item is:Avalonia.Controls.MenuItem || item is:Avalonia.Controls.Separator
                    mnuItemFileCreate,
                    mnuItemFileOpen,
                    mnuItemFileSave,
                    mnuItemFileWriteAs,
                    mnuItemFileClose,
                    new Separator(),
                    mnuItemFileImportHCD,
                    mnuItemFileExportHCD,
                    new Separator(),
                    mnuItemFileExit
                }
            );
            // Each AddMenuItem call returns the parent it filled, and the variable is reassigned
            // to that result. The Rivers, Posts, ObservedData and ProlongedData submenus are
            // filled here before they are nested under Data below.
            mnuItemRivers = MenuCreator.AddMenuItem(mnuItemRivers, new List<Control>() {//item is:Avalonia.Controls.MenuItem || item is:Avalonia.Controls.Separator
                    mnuItemRiversAdd, 
                    mnuItemRiversErase, 
                    new Separator(),
                    mnuItemRiversLinks, 
                    mnuItemRiversProperties 
                }
            );
            mnuItemPosts = MenuCreator.AddMenuItem(mnuItemPosts, new List<Control>() {//item is:Avalonia.Controls.MenuItem || item is:Avalonia.Controls.Separator
                    mnuItemPostsAdd, 
                    mnuItemPostsErase, 
                    mnuItemPostsProperties 
                }
            );
            mnuItemObservedData = MenuCreator.AddMenuItem(mnuItemObservedData, new List<Control>() {//item is:Avalonia.Controls.MenuItem || item is:Avalonia.Controls.Separator
                    mnuItemObservedDataAdd, 
                    mnuItemObservedDataErase 
                }
            );
            mnuItemProlongedData = MenuCreator.AddMenuItem(mnuItemProlongedData, new List<Control>() {//item is:Avalonia.Controls.MenuItem || item is:Avalonia.Controls.Separator
                    mnuItemProlongedDataDeleteAll 
                }
            );

            // Data is filled only after its four submenus have their own children, so it receives
            // fully built branches.
            mnuItemData = MenuCreator.AddMenuItem(mnuItemData, new List<Control>() {//item is:Avalonia.Controls.MenuItem || item is:Avalonia.Controls.Separator
                    mnuItemRivers, 
                    mnuItemPosts, 
                    mnuItemObservedData, 
                    mnuItemProlongedData 
                }
            );

            mnuItemEvaluations = MenuCreator.AddMenuItem(mnuItemEvaluations, new List<Control>() {//item is:Avalonia.Controls.MenuItem || item is:Avalonia.Controls.Separator
                    mnuItemDataLineCount, 
                    mnuItemCorrelationMatrix,
                    mnuItemDifferenceIntegralCurve,
                    mnuItemProlongData 
                }
            );

            // The Separator splits DataTolerance from Collapse and Expand. The Separator entries
            // in the File and Rivers lists group entries in the same way.
            mnuItemView = MenuCreator.AddMenuItem(mnuItemView, new List<Control>() {//item is:Avalonia.Controls.MenuItem || item is:Avalonia.Controls.Separator
                    mnuItemDataTolerance, 
                    new Separator() ,
                    mnuItemCollapse, 
                    mnuItemExpand 
                }
            );

            mnuItemHelp = MenuCreator.AddMenuItem(mnuItemHelp, new List<Control>() {//item is:Avalonia.Controls.MenuItem || item is:Avalonia.Controls.Separator
                    mnuItemAbout
                }
            );

            // Создаем массив для переноса значений в обработчик событий ---------
            MenuItems = new System.Collections.ObjectModel.ObservableCollection<global::Avalonia.Controls.MenuItem>()
            {
                // This list sets the left-to-right order on the menu bar: File, Data, Evaluations,
                // View, Help. This order differs from the order in which the entries were created
                // above. Assigning a new collection raises the MenuItems change notification so
                // the bound menu is replaced as a whole.
                mnuItemFile,
                mnuItemData,
                mnuItemEvaluations,
                mnuItemView,
                mnuItemHelp
            };
        }

        /// <summary>
        /// Re-creates every command. The branch depends on whether a database is loaded. With none,
        /// the data and evaluation commands point at this class's own handlers. With one, most
        /// data, river, post and view commands point at the handlers and CanExecute streams of the
        /// HydroDataBaseViewModel at SelectedHydroDataBaseIndex.
        /// </summary>
        private void BindCommands()
        {
            // Count, not IsOpened, picks the branch. Close_Execute removes the item before calling
            // this, so after a close the first branch is taken. After Create or Open adds an item,
            // the second branch is taken.
            if (HydroDataBaseItems.Count == 0)
            {
                // Сначала надо привязать все CanExecut, так как обработчики Command основываются на этих переменных
                // управляющих событиями доступности элементов меню
                Save_CanExecute = DataBaseIsOpened;
                // These nine file and evaluation CanExecute fields get the same DataBaseIsOpened
                // stream in both branches. Their enabled state therefore follows IsOpened rather
                // than the branch.
                WriteAs_CanExecute = DataBaseIsOpened;
                Close_CanExecute = DataBaseIsOpened;
                ImportHCD_CanExecute = DataBaseIsOpened;
                ExportHCD_CanExecute = DataBaseIsOpened;
                DataLineCount_CanExecute = DataBaseIsOpened;
                CorrelationMatrix_CanExecute = DataBaseIsOpened;
                DifferenceIntegralCurve_CanExecute = DataBaseIsOpened;
                ProlongData_CanExecute = DataBaseIsOpened;

                // Only this branch resets these three. DataTolerance stays available with no
                // database open, while Collapse and Expand are disabled. In the other branch these
                // commands use the item's own CanExecute streams instead.
                DataTolerance_CanExecute = Observable.Return(true);
                Collapse_CanExecute = Observable.Return(false);
                Expand_CanExecute = Observable.Return(false);

                // The async void handlers such as Create_Execute and Open_Execute are wrapped as
                // plain actions. The command counts as finished when the handler reaches its first
                // await, not when its dialogs close.
                Command_Create = ReactiveCommand.Create(Create_Execute, Create_CanExecute);
                Command_Open = ReactiveCommand.Create(Open_Execute, Open_CanExecute);
                // Save and WriteAs return Task, so CreateFromTask is used and the command stays
                // executing until the save, including its message dialog, has finished.
                Command_Save = ReactiveCommand.CreateFromTask(Save_Execute, Save_CanExecute);
                Command_WriteAs = ReactiveCommand.CreateFromTask(WriteAs_Execute, WriteAs_CanExecute);
                Command_Close = ReactiveCommand.Create(Close_Execute, Close_CanExecute);
                Command_ImportHCD = ReactiveCommand.Create(ImportHCD_Execute, ImportHCD_CanExecute);
                Command_ExportHCD = ReactiveCommand.Create(ExportHCD_Execute, ExportHCD_CanExecute);
                Command_Exit = ReactiveCommand.Create(Exit_Execute, Exit_CanExecute);

                // With no database, these river, post and data commands bind to the empty handlers
                // below. Their CanExecute fields keep the false values from their initializers,
                // since this branch does not reassign them.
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

                Command_DataLineCount = ReactiveCommand.Create(DataLineCount_Execute, DataLineCount_CanExecute);
                Command_CorrelationMatrix = ReactiveCommand.Create(CorrelationMatrix_Execute, CorrelationMatrix_CanExecute);
                Command_DifferenceIntegralCurve = ReactiveCommand.Create(DifferenceIntegralCurve_Execute, DifferenceIntegralCurve_CanExecute);
                Command_ProlongData = ReactiveCommand.Create(ProlongData_Execute, ProlongData_CanExecute);

                Command_DataTolerance = ReactiveCommand.Create(DataTolerance_Execute, DataTolerance_CanExecute);
                Command_Collapse = ReactiveCommand.Create(Collapse_Execute, Collapse_CanExecute);
                Command_Expand = ReactiveCommand.Create(Expand_Execute, Expand_CanExecute);

                Command_About = ReactiveCommand.Create(About_Execute, About_CanExecute);
            }
            else
            {
                // Сначала надо привязать все CanExecut, так как обработчики Command основываются на этих переменных
                // управляющих событиями доступности элементов меню
                Save_CanExecute = DataBaseIsOpened;
                WriteAs_CanExecute = DataBaseIsOpened;
                Close_CanExecute = DataBaseIsOpened;
                ImportHCD_CanExecute = DataBaseIsOpened;
                ExportHCD_CanExecute = DataBaseIsOpened;
                DataLineCount_CanExecute = DataBaseIsOpened;
                CorrelationMatrix_CanExecute = DataBaseIsOpened;
                DifferenceIntegralCurve_CanExecute = DataBaseIsOpened;
                ProlongData_CanExecute = DataBaseIsOpened;

                Command_Create = ReactiveCommand.Create(Create_Execute, Create_CanExecute);
                Command_Open = ReactiveCommand.Create(Open_Execute, Open_CanExecute);
                Command_Save = ReactiveCommand.CreateFromTask(Save_Execute, Save_CanExecute);
                Command_WriteAs = ReactiveCommand.CreateFromTask(WriteAs_Execute, WriteAs_CanExecute);
                Command_Close = ReactiveCommand.Create(Close_Execute, Close_CanExecute);
                Command_ImportHCD = ReactiveCommand.Create(ImportHCD_Execute, ImportHCD_CanExecute);
                Command_ExportHCD = ReactiveCommand.Create(ExportHCD_Execute, ExportHCD_CanExecute);
                Command_Exit = ReactiveCommand.Create(Exit_Execute, Exit_CanExecute);

                // Every item handler and CanExecute here is read from
                // HydroDataBaseItems[SelectedHydroDataBaseIndex], which is index 0. The branch is
                // entered only when Count is above zero, so the indexer has an item to return.
                Command_AddRiver = ReactiveCommand.Create(HydroDataBaseItems[SelectedHydroDataBaseIndex].AddRiver_Execute, HydroDataBaseItems[SelectedHydroDataBaseIndex].AddRiver_CanExecute);
                Command_EraseRivers = ReactiveCommand.Create(HydroDataBaseItems[SelectedHydroDataBaseIndex].EraseRivers_Execute, HydroDataBaseItems[SelectedHydroDataBaseIndex].EraseRivers_CanExecute);
                Command_ShowRiverLinks = ReactiveCommand.Create(HydroDataBaseItems[SelectedHydroDataBaseIndex].ShowRiverLinks_Execute, HydroDataBaseItems[SelectedHydroDataBaseIndex].ShowRiverLinks_CanExecute);
                Command_RiverProperties  = ReactiveCommand.Create(HydroDataBaseItems[SelectedHydroDataBaseIndex].RiverProperties_Execute, HydroDataBaseItems[SelectedHydroDataBaseIndex].RiverProperties_CanExecute);

                Command_AddPost = ReactiveCommand.Create(HydroDataBaseItems[SelectedHydroDataBaseIndex].AddPost_Execute, HydroDataBaseItems[SelectedHydroDataBaseIndex].AddPost_CanExecute);
                Command_ErasePosts = ReactiveCommand.Create(HydroDataBaseItems[SelectedHydroDataBaseIndex].ErasePosts_Execute, HydroDataBaseItems[SelectedHydroDataBaseIndex].ErasePosts_CanExecute);
                Command_PostProperties = ReactiveCommand.Create(HydroDataBaseItems[SelectedHydroDataBaseIndex].PostProperties_Execute, HydroDataBaseItems[SelectedHydroDataBaseIndex].PostProperties_CanExecute);

                Command_AddObserved = ReactiveCommand.Create(HydroDataBaseItems[SelectedHydroDataBaseIndex].AddObserved_Execute, HydroDataBaseItems[SelectedHydroDataBaseIndex].AddObserved_CanExecute);
                Command_EraseObserved = ReactiveCommand.Create(HydroDataBaseItems[SelectedHydroDataBaseIndex].EraseObserved_Execute, HydroDataBaseItems[SelectedHydroDataBaseIndex].EraseObserved_CanExecute);
                Command_DeleteProlonged = ReactiveCommand.Create(HydroDataBaseItems[SelectedHydroDataBaseIndex].DeleteProlonged_Execute, HydroDataBaseItems[SelectedHydroDataBaseIndex].DeleteProlonged_CanExecute);

                // The evaluation commands take their handlers from the open item, but their
                // CanExecute stays this class's DataBaseIsOpened-based field, unlike the river,
                // post, observed and view commands above.
                Command_DataLineCount = ReactiveCommand.Create(HydroDataBaseItems[SelectedHydroDataBaseIndex].DataLineCount_Execute, DataLineCount_CanExecute);
                Command_CorrelationMatrix = ReactiveCommand.Create(HydroDataBaseItems[SelectedHydroDataBaseIndex].CorrelationMatrix_Execute, CorrelationMatrix_CanExecute);
                Command_DifferenceIntegralCurve = ReactiveCommand.Create(HydroDataBaseItems[SelectedHydroDataBaseIndex].DifferenceIntegralCurve_Execute, DifferenceIntegralCurve_CanExecute);
                Command_ProlongData = ReactiveCommand.Create(HydroDataBaseItems[SelectedHydroDataBaseIndex].ProlongData_Execute, ProlongData_CanExecute);

                Command_Collapse = ReactiveCommand.Create(HydroDataBaseItems[SelectedHydroDataBaseIndex].Collapse_Execute, HydroDataBaseItems[SelectedHydroDataBaseIndex].Collapse_CanExecute);
                Command_Expand = ReactiveCommand.Create(HydroDataBaseItems[SelectedHydroDataBaseIndex].Expand_Execute, HydroDataBaseItems[SelectedHydroDataBaseIndex].Expand_CanExecute);
                Command_DataTolerance = ReactiveCommand.Create(HydroDataBaseItems[SelectedHydroDataBaseIndex].DataTolerance_Execute, HydroDataBaseItems[SelectedHydroDataBaseIndex].DataTolerance_CanExecute);

                // File commands and About always use this class's handlers in both branches; only
                // their CanExecute streams matter for enabling them.
                Command_About = ReactiveCommand.Create(About_Execute, About_CanExecute);
            }
        }
        #endregion // BUILD AND BIND


        #region FIELDS
        /// <summary>
        /// Starts as a constant false stream so any CanExecute copied from it before the
        /// constructor runs is disabled. The constructor replaces it with the live IsOpened stream
        /// before BindCommands runs.
        /// </summary>
        private IObservable<bool> DataBaseIsOpened = Observable.Return(false);

        private ObservableCollection<MenuItem> _menuItems = new ObservableCollection<MenuItem>();

        /// <summary>
        /// Bound by the main window's menu. The setter only raises a notification when a different
        /// collection instance is assigned, which BuildMenu does on every call.
        /// </summary>
        public ObservableCollection<MenuItem> MenuItems
        {
            get => _menuItems;
            set => this.RaiseAndSetIfChanged(ref _menuItems, value);
        }

        // Поля
        public ObservableCollection<HydroDataBaseViewModel> HydroDataBaseItems { get; set; }

        /// <summary>
        /// Passed to XMLFile.WriteAs by both save paths as the indentation flag for XML output;
        /// nothing in this class changes it.
        /// </summary>
        private bool _xmlIndent = true;

        #endregion


        #region MENUS COMMANDS
        #region CanExecute FIELDS

        /// <summary>
        /// Starting CanExecute streams. BindCommands overwrites the file and evaluation ones with
        /// DataBaseIsOpened on every call. On the no-database path it also overwrites
        /// DataTolerance, Collapse and Expand. The river, post, observed-data and prolonged-data
        /// fields are never reassigned here, so they stay at their initial false.
        /// </summary>
        public IObservable<bool> Create_CanExecute = Observable.Return(true);
        public IObservable<bool> Open_CanExecute = Observable.Return(true);
        public IObservable<bool> Save_CanExecute = Observable.Return(false);
        public IObservable<bool> WriteAs_CanExecute = Observable.Return(false);
        public IObservable<bool> Close_CanExecute = Observable.Return(false);
        public IObservable<bool> ImportHCD_CanExecute = Observable.Return(false);
        /// <summary>
        /// Has no initializer, but BindCommands assigns it in both branches before
        /// Command_ExportHCD is created, so the command never receives a null CanExecute from this
        /// class.
        /// </summary>
        public IObservable<bool> ExportHCD_CanExecute;
        public IObservable<bool> Collapse_CanExecute = Observable.Return(false);
        public IObservable<bool> Expand_CanExecute = Observable.Return(false);
        public IObservable<bool> DataTolerance_CanExecute = Observable.Return(true);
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
        public IObservable<bool> DataLineCount_CanExecute = Observable.Return(false);
        public IObservable<bool> CorrelationMatrix_CanExecute = Observable.Return(false);
        public IObservable<bool> DifferenceIntegralCurve_CanExecute = Observable.Return(false);
        public IObservable<bool> ProlongData_CanExecute = Observable.Return(false);

        public IObservable<bool> Exit_CanExecute = Observable.Return(true);
        public IObservable<bool> About_CanExecute = Observable.Return(true);

        #endregion


        #region Create
        /// <summary>
        /// Creates a new empty database. Any open database is closed first through Close_Execute,
        /// which may ask to save. If the user keeps it open, Count stays above zero and the second
        /// check below skips creation.
        /// </summary>
        private async void Create_Execute()
        {
            if (HydroDataBaseItems.Count > 0)
            {// close current opened database
                await Close_Execute();
            }

            // Rechecked after the await, because Close_Execute can leave the database open when
            // the user cancels or the save fails.
            if (HydroDataBaseItems.Count == 0)
            {
                var dlg = new Dialog_CreateNewDatabase();
                // Without a classic desktop lifetime or a main window, the dialog is never shown
                // and nothing is created.
                var ss = global::Avalonia.Application.Current?.ApplicationLifetime as IClassicDesktopStyleApplicationLifetime;
                if ((ss != null) && (ss.MainWindow != null))
                {
                    await dlg.ShowDialog(ss.MainWindow);
                    if (dlg.CloseResult == DialogCloseResult.OK)
                    {
                        string nameHydroDataBase = dlg.GetDatabaseName;
                        // An empty name from the dialog aborts creation silently even when the
                        // dialog returned OK.
                        if (nameHydroDataBase != string.Empty) 
                        {
                            // create new HydroDataBase
                            var hydroDataBase = new HydroDataBase(nameHydroDataBase);

                            // register new HydroDataBase
                            var hydroDataBaseViewModel = new HydroDataBaseViewModel(nameHydroDataBase, string.Empty, hydroDataBase);
                            // The view model gets an empty file name. A later Save therefore goes
                            // through WriteAs_Execute and asks for a path.
                            HydroDataBaseItems.Add(hydroDataBaseViewModel);

                            // determine activate item - zero-index is active
                            SetOpenedHydroDataBaseView(SelectedHydroDataBaseIndex);

                            // Setting IsOpened before BindCommands means the new commands
                            // subscribe to DataBaseIsOpened after it already holds true, so Save,
                            // Close and the others are enabled at once.
                            IsOpened = true;

                            BindCommands();
                            BuildMenu();
                        }
                    }
                }
            }
        }
        #endregion // Создать базу данных


        #region Open
        /// <summary>
        /// Loads a database from an HMDB (binary) or XML file. Any open database is closed first,
        /// as in Create_Execute. A file is read only when the picker returns true, which needs a
        /// desktop main window.
        /// </summary>
        private async void Open_Execute()
        { // file read
            if (HydroDataBaseItems.Count > 0)
            { // close current opened database
                await Close_Execute();
            }

            if (HydroDataBaseItems.Count == 0)
            { // no opened databases
                // The two patterns become the picker filter. The same HMDB pattern string is also
                // given to BinaryFile below.
                var lstExtensions = new List<string> { Zenravo.Common.Resource.Text(Zenravo.Common.Resource.Key.Pattern_HMDB), Zenravo.Common.Resource.Text(Zenravo.Common.Resource.Key.Pattern_XML) };
                var selectedFile = new Zenravo.Common.SomeFile();
                bool result = false;

                var ss = global::Avalonia.Application.Current?.ApplicationLifetime as IClassicDesktopStyleApplicationLifetime;
                if ((ss != null) && (ss.MainWindow != null))
                {
                    var filter = Zenravo.Common.FilePickerFileTypeFactory.GetFileTypeFilter(lstExtensions, string.Empty);
                    result = await selectedFile.SelectFileForReadAsync(Resource.Text(Resource.Key.Dialog_Open_Title), HomeDirectory.GetReadFolder, false, filter, ss.MainWindow);
                }

                if (result)
                { // if source read from file, try to load
                    // Both the read and the save folder move to the chosen file's folder, so the
                    // next open or save dialog starts there.
                    HomeDirectory.SetReadFolder(selectedFile.Folder);
                    HomeDirectory.SetSaveFolder(selectedFile.Folder);
                    var hydroDataBase = (HydroDataBase?)null;
                    var error = (Exception?)null;
                    // The branch follows the FileType reported by the picked file. Any type other
                    // than XML or HMDB leaves both hydroDataBase and error null, so the failure
                    // message below names the file without detail.
                    switch (selectedFile.FileType)
                    {
                        case Zenravo.Common.FileType.XML:
                            var xmlFile = new XMLFile();
                            var xmlObject = xmlFile.Read(selectedFile.FullFileName, typeof(HydroDataBase));
                            if (xmlFile.IsRead)
                            {
                                try
                                {
                                    if (xmlObject != null)
                                    {
                                        // A loaded object of another type makes this cast throw;
                                        // the catch stores the exception so its message is shown
                                        // instead of crashing the command.
                                        hydroDataBase = (HydroDataBase)xmlObject;
                                    }
                                }
                                catch (Exception ex)
                                {
                                    error = ex;
                                }
                            }
                            else
                            {
                                // When the reader reports IsRead as false, its own Error (possibly
                                // null) becomes the detail text of the failure message.
                                error = xmlFile.Error;
                            }
                            break;
                        case Zenravo.Common.FileType.HMDB:
                            var binaryFile = new BinaryFile(Zenravo.Common.Resource.Text(Zenravo.Common.Resource.Key.Pattern_HMDB));
                            var binaryObject = binaryFile.Read(selectedFile.FullFileName, typeof(HydroDataBase));
                            if (binaryFile.IsRead)
                            {
                                try
                                {
                                    if (binaryObject != null)
                                    {
                                        hydroDataBase = (HydroDataBase)binaryObject;
                                    }
                                }
                                catch (Exception ex)
                                {
                                    error = ex;
                                }
                            }
                            else
                            {
                                error = binaryFile.Error;
                            }
                            break;
                        default:
                            break;
                    }

                    if (hydroDataBase != null)
                    {
                        // Save_Execute removes empty daily-discharge entries before writing, so
                        // they are put back here after loading, matching the pair KillEmptyQDay
                        // and RestoreEmptyQDay around every save.
                        hydroDataBase.RestoreEmptyQDay(); // empty qday spoiled after passing through binaryWriter
                        // add new HydroDataBase
                        var hydroDataBaseViewModel = new HydroDataBaseViewModel(hydroDataBase.Name, selectedFile.FullFileName, hydroDataBase);
                        HydroDataBaseItems.Add(hydroDataBaseViewModel);

                        // determine activate item - zero-index is active
                        SetOpenedHydroDataBaseView(SelectedHydroDataBaseIndex);

                        // Same order as in Create_Execute: the view is set, IsOpened flips to
                        // true, and only then are the commands and menu rebuilt.
                        IsOpened = true;
                        BindCommands();
                        BuildMenu();

                        // The confirmation reports how many rivers and posts were loaded, for
                        // example ten rivers and forty posts give two lines ending in 10 and 40.
                        var m = new MessageDLG(Resource.Text(Resource.Key.Message_RiverLoaded) + hydroDataBase.Rivers.Count.ToString() + "\n" +
                                               Resource.Text(Resource.Key.Message_PostLoaded) + hydroDataBase.Posts.Count.ToString(),
                                               Zenravo.Common.Resource.Text(Zenravo.Common.Resource.Key.Title_Information),
                                               Zenravo.Common.Resource.Text(Zenravo.Common.Resource.Key.Button_OK));
                        var s = global::Avalonia.Application.Current?.ApplicationLifetime as IClassicDesktopStyleApplicationLifetime;
                        if ((s != null) && (s.MainWindow != null))
                        {
                            await m.ShowDialog(s.MainWindow);
                        }
                    }
                    else
                    {
                        // The exception message, when there is one, is appended on its own line
                        // after the unreadable-file text and the file name.
                        string err = string.Empty;
                        if (error != null)
                        {
                            err = "\n" + error.Message;
                        }
                        var m = new MessageDLG(Resource.Text(Resource.Key.Dialog_Open_Content_UnableToRead) + selectedFile.OnlyName + err,
                                               Zenravo.Common.Resource.Text(Zenravo.Common.Resource.Key.Title_Error),
                                               Zenravo.Common.Resource.Text(Zenravo.Common.Resource.Key.Button_OK));
                        var s = global::Avalonia.Application.Current?.ApplicationLifetime as IClassicDesktopStyleApplicationLifetime;
                        if ((s != null) && (s.MainWindow != null))
                        {
                            await m.ShowDialog(s.MainWindow);
                        }
                    }
                }
            }
        }
        #endregion // Открыть базу данных


        #region Save
        /// <summary>
        /// Writes the open database back to its stored path, choosing the format from the path's
        /// extension. With no stored path it delegates to WriteAs_Execute. Nothing happens when no
        /// database is loaded.
        /// </summary>
        private async Task Save_Execute()
        {
            if (HydroDataBaseItems.Count > 0)
            {
                // Pending edits from the view model are pushed into the database instance first,
                // so the written file includes them.
                HydroDataBaseItems[SelectedHydroDataBaseIndex].RefreshChangedData();
                // Empty daily-discharge entries are removed for the write and restored at the end
                // of this method, whichever branch runs.
                HydroDataBaseItems[SelectedHydroDataBaseIndex].HydroDataBaseInstance.KillEmptyQDay(); // empty qday spoil binary serialization

                if (!string.IsNullOrEmpty(HydroDataBaseItems[SelectedHydroDataBaseIndex].FullFileName))
                {
                    // The extension alone picks the format. A path ending in the XML pattern is
                    // written as XML; HMDB, no extension or an unrecognized one fall back to
                    // binary.
                    var fileType = FilePickerFileTypeFactory.GetFileType(Zenravo.Common.StringHandle.Strings.GetFileExtension(HydroDataBaseItems[SelectedHydroDataBaseIndex].FullFileName));

                    bool isSaved = false;
                    Exception? error = null;
                    switch (fileType)
                    {
                        case FileType.HMDB:
                        case FileType.NO_EXT:
                        case FileType.UNKNOWN:
                            var binaryFile = new BinaryFile(Zenravo.Common.Resource.Text(Zenravo.Common.Resource.Key.Pattern_HMDB));
                            // The instance's own GetSerializationVersion is passed along, so the
                            // binary file is written with the version the database reports.
                            binaryFile.WriteAs(HydroDataBaseItems[SelectedHydroDataBaseIndex].FullFileName, HydroDataBaseItems[SelectedHydroDataBaseIndex].HydroDataBaseInstance, HydroDataBaseItems[SelectedHydroDataBaseIndex].HydroDataBaseInstance.GetSerializationVersion);
                            isSaved = binaryFile.IsSaved;
                            error = binaryFile.Error;
                            break;
                        case FileType.XML:
                            var xmlFile = new XMLFile();
                            xmlFile.WriteAs(HydroDataBaseItems[SelectedHydroDataBaseIndex].FullFileName, _xmlIndent, HydroDataBaseItems[SelectedHydroDataBaseIndex].HydroDataBaseInstance);
                            isSaved = xmlFile.IsSaved;
                            error = xmlFile.Error;
                            break;
                        // Any file type not listed above leaves isSaved false and error null,
                        // which produces the failure message without detail.
                        default:
                            break;
                    }

                    if (isSaved)
                    {
                        // IsChanged is cleared only on success. Close_Execute relies on this to
                        // decide whether a save-and-close may remove the database.
                        HydroDataBaseItems[SelectedHydroDataBaseIndex].IsChanged = false;

                        var m = new MessageDLG(Resource.Text(Resource.Key.Dialog_Save_Content_SuccessfullySaved) + "\n" + HydroDataBaseItems[SelectedHydroDataBaseIndex].FullFileName,
                                               Zenravo.Common.Resource.Text(Zenravo.Common.Resource.Key.Title_Information),
                                               Zenravo.Common.Resource.Text(Zenravo.Common.Resource.Key.Button_OK));
                        var ss = global::Avalonia.Application.Current?.ApplicationLifetime as IClassicDesktopStyleApplicationLifetime;
                        if ((ss != null) && (ss.MainWindow != null))
                        {
                            await m.ShowDialog(ss.MainWindow);
                        }
                    }
                    else
                    {
                        string err = string.Empty;
                        if (error != null)
                        {
                            err = "\n" + error.Message;
                        }
                        var m = new MessageDLG(Resource.Text(Resource.Key.Dialog_Save_Content_UnableToSave) + err,
                                               Zenravo.Common.Resource.Text(Zenravo.Common.Resource.Key.Title_Error),
                                               Zenravo.Common.Resource.Text(Zenravo.Common.Resource.Key.Button_OK));
                        var ss = global::Avalonia.Application.Current?.ApplicationLifetime as IClassicDesktopStyleApplicationLifetime;
                        if ((ss != null) && (ss.MainWindow != null))
                        {
                            await m.ShowDialog(ss.MainWindow);
                        }
                    }
                }
                else
                {
                    // A database created with Create_Execute has no file name yet, so its first
                    // save always asks for a path here.
                    await WriteAs_Execute();
                }

                // Runs after both the direct save and WriteAs_Execute, restoring the entries
                // removed before writing.
                HydroDataBaseItems[SelectedHydroDataBaseIndex].HydroDataBaseInstance.RestoreEmptyQDay();
            }
        }
        #endregion


        #region Write As
        /// <summary>
        /// Asks for a new path and writes the database there in the chosen format. On success the
        /// new path becomes the database's stored file name. Cancelling the picker changes nothing
        /// except restoring empty daily entries at the end.
        /// </summary>
        private async Task WriteAs_Execute()
        {
            if (HydroDataBaseItems.Count > 0)
            {
                HydroDataBaseItems[SelectedHydroDataBaseIndex].RefreshChangedData();
                HydroDataBaseItems[SelectedHydroDataBaseIndex].HydroDataBaseInstance.KillEmptyQDay(); // empty qday spoil binary serialization

                List<string> lstExtensions = new List<string> { Zenravo.Common.Resource.Text(Zenravo.Common.Resource.Key.Pattern_HMDB), Zenravo.Common.Resource.Text(Zenravo.Common.Resource.Key.Pattern_XML) };
                var selectedFile = new Zenravo.Common.SomeFile();
                bool result = false;

                var ss = global::Avalonia.Application.Current?.ApplicationLifetime as IClassicDesktopStyleApplicationLifetime;
                if ((ss != null) && (ss.MainWindow != null))
                {
                    var filter = Zenravo.Common.FilePickerFileTypeFactory.GetFileTypeFilter(lstExtensions, string.Empty);
                    // The HMDB pattern, the first list entry, is passed as the picker's fourth
                    // argument, and the same entry is handed to BinaryFile below.
                    result = await selectedFile.SelectFileForWriteAsync(Resource.Text(Resource.Key.Dialog_WriteAs_Title), HomeDirectory.GetSaveFolder, lstExtensions[0], filter, ss.MainWindow);
                }
                
                if (result)
                { // if source read from file, try to save
                    // As in Open_Execute, both remembered folders follow the chosen file.
                    HomeDirectory.SetReadFolder(selectedFile.Folder);
                    HomeDirectory.SetSaveFolder(selectedFile.Folder);
                    bool isSaved = false;
                    Exception? error = null;
                    switch (selectedFile.FileType)
                    { 
                        case FileType.XML:
                            var xmlFile = new XMLFile();
                            xmlFile.WriteAs(selectedFile.FullFileName, _xmlIndent, HydroDataBaseItems[SelectedHydroDataBaseIndex].HydroDataBaseInstance);
                            isSaved = xmlFile.IsSaved;
                            error = xmlFile.Error;
                            break;
                        case FileType.HMDB:
                            var binFile = new BinaryFile(lstExtensions[0]);
                            binFile.WriteAs(selectedFile.FullFileName, HydroDataBaseItems[SelectedHydroDataBaseIndex].HydroDataBaseInstance, HydroDataBaseItems[SelectedHydroDataBaseIndex].HydroDataBaseInstance.GetSerializationVersion);
                            isSaved = binFile.IsSaved;
                            error = binFile.Error;
                            break;
                        // Unlike Save_Execute, which writes binary for NO_EXT and UNKNOWN, this
                        // switch handles only XML and HMDB. Any other type leaves isSaved false
                        // and shows the failure message.
                        default:
                            break;
                    }

                    if (isSaved)
                    {
                        // Recording the new path makes later Save calls write to it directly
                        // without the picker.
                        HydroDataBaseItems[SelectedHydroDataBaseIndex].FullFileName = selectedFile.FullFileName;
                        HydroDataBaseItems[SelectedHydroDataBaseIndex].IsChanged = false;
                        var m = new MessageDLG(Resource.Text(Resource.Key.Dialog_Save_Content_SuccessfullySaved) + "\n" + selectedFile.FullFileName,
                                               Zenravo.Common.Resource.Text(Zenravo.Common.Resource.Key.Title_Information),
                                               Zenravo.Common.Resource.Text(Zenravo.Common.Resource.Key.Button_OK));
                        var s = global::Avalonia.Application.Current?.ApplicationLifetime as IClassicDesktopStyleApplicationLifetime;
                        if ((s != null) && (s.MainWindow != null))
                        {
                            await m.ShowDialog(s.MainWindow);
                        }
                    }
                    else
                    {
                        string err = string.Empty;
                        if (error != null)
                        {
                            err = "\n" + error.Message;
                        }
                        var m = new MessageDLG(Resource.Text(Resource.Key.Dialog_Save_Content_UnableToSave) + err,
                                               Zenravo.Common.Resource.Text(Zenravo.Common.Resource.Key.Title_Error),
                                               Zenravo.Common.Resource.Text(Zenravo.Common.Resource.Key.Button_OK));
                        var s = global::Avalonia.Application.Current?.ApplicationLifetime as IClassicDesktopStyleApplicationLifetime;
                        if ((s != null) && (s.MainWindow != null))
                        {
                            await m.ShowDialog(s.MainWindow);
                        }
                    }
                }

                // The instance is restored even when the picker was cancelled, because the removal
                // above ran before the picker opened.
                HydroDataBaseItems[SelectedHydroDataBaseIndex].HydroDataBaseInstance.RestoreEmptyQDay();
            }
        }
        #endregion // Write As


        #region Close
        private void Close()
        {
        }

        /// <summary>
        /// Tries to close the open database. An unchanged one is removed at once. A changed one
        /// prompts: Yes saves and closes only if the save cleared IsChanged, No discards, and any
        /// other answer keeps it open. Commands and the menu are rebuilt in every case, and the
        /// result is IsOpened.
        /// </summary>
        private async Task<bool> Close_Execute()
        {
            if (HydroDataBaseItems.Count > 0)
            {// Close current opened database

                if (HydroDataBaseItems[SelectedHydroDataBaseIndex].IsChanged)
                {
                    var dlg = new QuestionDLG(Resource.Text(Resource.Key.Dialog_Confirm_Content1) + 
                                              HydroDataBaseItems[SelectedHydroDataBaseIndex].Name + 
                                              Resource.Text(Resource.Key.Dialog_Confirm_Content2) + "\n" + 
                                              Resource.Text(Resource.Key.Dialog_Confirm_Content3),
                                              Zenravo.Common.Resource.Text(Zenravo.Common.Resource.Key.Title_Warning),
                                              true);
                    var ss = global::Avalonia.Application.Current?.ApplicationLifetime as IClassicDesktopStyleApplicationLifetime;
                    if ((ss != null) && (ss.MainWindow != null))
                    {
                        // Without a desktop main window the question is never shown, and the
                        // branches below act on whatever CloseResult the unshown dialog holds.
                        await dlg.ShowDialog(ss.MainWindow);
                    }

                    // Yes means save and then close. No means discard. Any other result, such as
                    // Cancel, leaves the database open.
                    if (dlg.CloseResult == DialogCloseResult.Yes)
                    { // save & close
                        // The save is awaited, and the database is closed below only if it
                        // cleared IsChanged.
                        await Save_Execute();

                        // For example, Yes on a database without a file name runs WriteAs_Execute.
                        // If the user cancels its picker, IsChanged stays true, the database stays
                        // open, and the method returns true.
                        if (!HydroDataBaseItems[SelectedHydroDataBaseIndex].IsChanged)
                        { // Close
                            SetOpenedHydroDataBaseView(-1);
                            // The view is detached before the item is removed, so the displayed
                            // HydroDataBaseView never refers to a view model that is no longer in
                            // the list.
                            HydroDataBaseItems.RemoveAt(SelectedHydroDataBaseIndex);

                            IsOpened = false;
                        }
                    }
                    else if (dlg.CloseResult == DialogCloseResult.No)
                    { // close without saving
                        SetOpenedHydroDataBaseView(-1);
                        HydroDataBaseItems.RemoveAt(SelectedHydroDataBaseIndex);

                        IsOpened = false;
                    }
                }
                else
                { // database unchanged and can be closed mercilessly
                    // No prompt is needed when IsChanged is false; the view is cleared, the item
                    // removed and IsOpened reset, just as in the two confirmed branches.
                    SetOpenedHydroDataBaseView(-1);
                    HydroDataBaseItems.RemoveAt(SelectedHydroDataBaseIndex);

                    IsOpened = false;
                }
            }

            // Runs even when nothing was open or the user kept the database, so the commands
            // always match the current Count afterwards.
            BindCommands();
            BuildMenu();
            // Callers such as Create_Execute, Open_Execute, Exit_Execute and OnMainWindowClosing
            // check HydroDataBaseItems.Count after the await rather than this value.
            return IsOpened;
        }
        #endregion // Закрыть базу данных


        #region Import Form HCD-file
        /// <summary>
        /// Merges data from an HCD file into the open database. A settings dialog is shown first,
        /// and its four options are copied before the file picker opens. Nothing happens unless a
        /// database is loaded, the dialog returns OK and a file is chosen.
        /// </summary>
        private async void ImportHCD_Execute()
        {// create dialog here
            if (HydroDataBaseItems.Count > 0)
            {
                var dlg = new Dialog_ImportHCDSettings();
                var ss = global::Avalonia.Application.Current?.ApplicationLifetime as IClassicDesktopStyleApplicationLifetime;
                if ((ss != null) && (ss.MainWindow != null))
                {
                    await dlg.ShowDialog(ss.MainWindow);
                }

                if (dlg.CloseResult == DialogCloseResult.OK)
                {// add date from csv to current opened HydroDataBase
                    // Pending edits are pushed into the instance before the import, so imported
                    // rows are merged with the current state.
                    HydroDataBaseItems[SelectedHydroDataBaseIndex].RefreshChangedData();
                    bool bAddRiversAndPostsWithInvalidCode = dlg.AddRiversAndPostsWithInvalidCode;
                    bool bOverwriteImportData = dlg.OverwriteImportData;
                    bool bOverwriteAdditionalTables = dlg.OverwriteAdditionalTables;
                    bool bImportProlongedData = dlg.ImportProlongedData;

                    List<string> lstExtensions = new List<string> { Zenravo.Common.Resource.Text(Zenravo.Common.Resource.Key.Pattern_HCD) };
                    var hcdFile = new Zenravo.Common.CSVFile(Zenravo.Common.Resource.Text(Zenravo.Common.Resource.Key.Pattern_HCD));

                    var ss1 = global::Avalonia.Application.Current?.ApplicationLifetime as IClassicDesktopStyleApplicationLifetime;
                    if ((ss1 != null) && (ss1.MainWindow != null))
                    {
                        var filter = Zenravo.Common.FilePickerFileTypeFactory.GetFileTypeFilter(lstExtensions, string.Empty);
                        await hcdFile.SelectFileForReadAsync(Resource.Text(Resource.Key.Dialog_Open_Title), HomeDirectory.GetReadFolder, false, filter, ss1.MainWindow);
                    }

                    // IsSelected, not the picker's return value, decides whether to continue;
                    // cancelling the picker leaves it false and ends the import.
                    if (hcdFile.IsSelected)
                    {
                        HomeDirectory.SetReadFolder(hcdFile.Folder);
                        HomeDirectory.SetSaveFolder(hcdFile.Folder);

                        // Reads the chosen file with true and ';' as arguments; the parsed rows
                        // become hcdFile.Contents for the import.
                        hcdFile.Read(hcdFile.FullFileName, true, ';');
                        if (hcdFile.IsRead)
                        {
                            // The four dialog options go through unchanged. The import updates
                            // RiverImportCounter and PostImportCounter on the instance, and the
                            // report below reads them.
                            HydroDataBaseItems[SelectedHydroDataBaseIndex].HydroDataBaseInstance.ImportFromHCD(hcdFile.Contents, bAddRiversAndPostsWithInvalidCode, bOverwriteImportData, bOverwriteAdditionalTables, bImportProlongedData, true);

                            // Newly imported rivers are always reported, even when zero.
                            // Overwritten, skipped and wrong counts get a line only when above
                            // zero. For example 3 new and 2 skipped rivers give two river lines.
                            string strImportReport = Resource.Text(Resource.Key.Message_RiverNewlyImported) + HydroDataBaseItems[SelectedHydroDataBaseIndex].HydroDataBaseInstance.RiverImportCounter.NewlyImported.ToString();
                            if (HydroDataBaseItems[SelectedHydroDataBaseIndex].HydroDataBaseInstance.RiverImportCounter.Overwrited > 0)
                            {
                                strImportReport += "\n" + Resource.Text(Resource.Key.Message_RiverOverwrited) + HydroDataBaseItems[SelectedHydroDataBaseIndex].HydroDataBaseInstance.RiverImportCounter.Overwrited.ToString();
                            }
                            if (HydroDataBaseItems[SelectedHydroDataBaseIndex].HydroDataBaseInstance.RiverImportCounter.Skipped > 0)
                            {
                                strImportReport += "\n" + Resource.Text(Resource.Key.Message_RiverSkipped) + HydroDataBaseItems[SelectedHydroDataBaseIndex].HydroDataBaseInstance.RiverImportCounter.Skipped.ToString();
                            }
                            if (HydroDataBaseItems[SelectedHydroDataBaseIndex].HydroDataBaseInstance.RiverImportCounter.Wrong > 0)
                            {
                                strImportReport += "\n" + Resource.Text(Resource.Key.Message_RiverWrong) + HydroDataBaseItems[SelectedHydroDataBaseIndex].HydroDataBaseInstance.RiverImportCounter.Wrong.ToString();
                            }

                            // The extra newline leaves an empty line between the river block and
                            // the post block, which follows the same rules.
                            strImportReport += "\n"; // empty newline

                            strImportReport += "\n" + Resource.Text(Resource.Key.Message_PostNewlyImported) + HydroDataBaseItems[SelectedHydroDataBaseIndex].HydroDataBaseInstance.PostImportCounter.NewlyImported.ToString();
                            if (HydroDataBaseItems[SelectedHydroDataBaseIndex].HydroDataBaseInstance.PostImportCounter.Overwrited > 0)
                            {
                                strImportReport += "\n" + Resource.Text(Resource.Key.Message_PostOverwrited) + HydroDataBaseItems[SelectedHydroDataBaseIndex].HydroDataBaseInstance.PostImportCounter.Overwrited.ToString();
                            }
                            if (HydroDataBaseItems[SelectedHydroDataBaseIndex].HydroDataBaseInstance.PostImportCounter.Skipped > 0)
                            {
                                strImportReport += "\n" + Resource.Text(Resource.Key.Message_PostSkipped) + HydroDataBaseItems[SelectedHydroDataBaseIndex].HydroDataBaseInstance.PostImportCounter.Skipped.ToString();
                            }
                            if (HydroDataBaseItems[SelectedHydroDataBaseIndex].HydroDataBaseInstance.PostImportCounter.Wrong > 0)
                            {
                                strImportReport += "\n" + Resource.Text(Resource.Key.Message_PostWrong) + HydroDataBaseItems[SelectedHydroDataBaseIndex].HydroDataBaseInstance.PostImportCounter.Wrong.ToString();
                            }
                            var m = new MessageDLG(strImportReport,
                                                   Zenravo.Common.Resource.Text(Zenravo.Common.Resource.Key.Title_Information),
                                                   Zenravo.Common.Resource.Text(Zenravo.Common.Resource.Key.Button_OK));

                            var ss2 = global::Avalonia.Application.Current?.ApplicationLifetime as IClassicDesktopStyleApplicationLifetime;
                            if ((ss2 != null) && (ss2.MainWindow != null))
                            {
                                await m.ShowDialog(ss2.MainWindow);
                            }

                            // After the report is closed, the post list is checked, the post and
                            // river counts are refreshed from the instance, and both grids are
                            // rebuilt if a view is shown.
                            HydroDataBaseItems[SelectedHydroDataBaseIndex].CheckUpPostList();
                            HydroDataBaseItems[SelectedHydroDataBaseIndex].PostCount = HydroDataBaseItems[SelectedHydroDataBaseIndex].HydroDataBaseInstance.Posts.Count;
                            HydroDataBaseItems[SelectedHydroDataBaseIndex].RiverCount = HydroDataBaseItems[SelectedHydroDataBaseIndex].HydroDataBaseInstance.Rivers.Count;
                            if (OpenedHydroDataBaseView != null)
                            {
                                OpenedHydroDataBaseView.ConstructRiverDataGrid();
                                OpenedHydroDataBaseView.ConstructPostDataGrid();
                            }
                            // An import that changed the instance marks the database changed; an
                            // earlier unsaved change stays marked.
                            HydroDataBaseItems[SelectedHydroDataBaseIndex].IsChanged |= !((HydroDataBaseItems[SelectedHydroDataBaseIndex].HydroDataBaseInstance.IsSaved));
                        }
                        else
                        {
                            string err = string.Empty;
                            if (hcdFile.Error != null)
                            {
                                err = "\n" + hcdFile.Error.Message;
                            }

                            var m = new MessageDLG(Resource.Text(Resource.Key.Dialog_Open_Content_UnableToRead) + hcdFile.OnlyName + err,
                                                   Zenravo.Common.Resource.Text(Zenravo.Common.Resource.Key.Title_Error),
                                                   Zenravo.Common.Resource.Text(Zenravo.Common.Resource.Key.Button_OK));
                            var s = global::Avalonia.Application.Current?.ApplicationLifetime as IClassicDesktopStyleApplicationLifetime;
                            if ((s != null) && (s.MainWindow != null))
                            {
                                await m.ShowDialog(s.MainWindow);
                            }
                        }
                    }
                }
            }
        }
        #endregion // Импортировать данные из файла


        #region Export to HCD-file
        /// <summary>
        /// Writes the open database, or a subset of it, to an HCD file. The export settings dialog
        /// supplies the filters and the start and finish years, and the file picker supplies the
        /// path. Nothing happens unless a database is loaded and the dialog returns OK.
        /// </summary>
        public async void ExportHCD_Execute()
        {
            if (HydroDataBaseItems.Count > 0)
            {
                var dlg = new Dialog_ExportHCDSettings();
                var ss = global::Avalonia.Application.Current?.ApplicationLifetime as IClassicDesktopStyleApplicationLifetime;
                if ((ss != null) && (ss.MainWindow != null))
                {
                    await dlg.ShowDialog(ss.MainWindow);
                }

                if (dlg.CloseResult == DialogCloseResult.OK)
                {
                    HydroDataBaseItems[SelectedHydroDataBaseIndex].RefreshChangedData();
                    bool bOnlySelectedPosts = dlg.OnlySelectedPosts;
                    bool bOnlySelectedRivers = dlg.OnlySelectedRivers;
                    bool bOnlyDependentRivers = dlg.OnlyDependentRivers;
                    bool bIncludeProlongedData = dlg.IncludeProlongedData;
                    // get selected date range
                    int intStartYear = dlg.StartYear;
                    // Both years are passed unchanged to ExportToHCD together with the four
                    // selection flags.
                    int intFinishYear = dlg.FinishYear;

                    List<string> lstExtensions = new List<string> { Zenravo.Common.Resource.Text(Zenravo.Common.Resource.Key.Pattern_HCD) };
                    var hcdFile = new Zenravo.Common.CSVFile(Zenravo.Common.Resource.Text(Zenravo.Common.Resource.Key.Pattern_HCD));

                    var ss1 = global::Avalonia.Application.Current?.ApplicationLifetime as IClassicDesktopStyleApplicationLifetime;
                    if ((ss1 != null) && (ss1.MainWindow != null))
                    {
                        var filter = Zenravo.Common.FilePickerFileTypeFactory.GetFileTypeFilter(lstExtensions, string.Empty);
                        await hcdFile.SelectFileForWriteAsync(Resource.Text(Resource.Key.Dialog_WriteAs_Title), Zenravo.Common.HomeDirectory.GetSaveFolder, lstExtensions[0], filter, ss1.MainWindow);
                    }

                    if (hcdFile.IsSelected)
                    {// if source read from file, try to save
                        HomeDirectory.SetReadFolder(hcdFile.Folder);
                        HomeDirectory.SetSaveFolder(hcdFile.Folder);
                        // When the instance is null, Contents is left as the CSVFile had it, and
                        // WriteAs below still runs.
                        if (HydroDataBaseItems[SelectedHydroDataBaseIndex].HydroDataBaseInstance != null)
                        {
                            hcdFile.Contents = HydroDataBaseItems[SelectedHydroDataBaseIndex].HydroDataBaseInstance.ExportToHCD(bOnlySelectedPosts, bOnlySelectedRivers, bOnlyDependentRivers, bIncludeProlongedData, intStartYear, intFinishYear);
                        }

                        // The outcome of the write is read from IsSaved, and a failure shows the
                        // error detail when the file object reports one.
                        hcdFile.WriteAs(hcdFile.FullFileName);

                        if (hcdFile.IsSaved)
                        {
                            var m = new MessageDLG(Resource.Text(Resource.Key.Dialog_Save_Content_SuccessfullySaved) + "\n" + hcdFile.FullFileName,
                                                   Zenravo.Common.Resource.Text(Zenravo.Common.Resource.Key.Title_Information),
                                                   Zenravo.Common.Resource.Text(Zenravo.Common.Resource.Key.Button_OK));
                            var s = global::Avalonia.Application.Current?.ApplicationLifetime as IClassicDesktopStyleApplicationLifetime;
                            if ((s != null) && (s.MainWindow != null))
                            {
                                await m.ShowDialog(s.MainWindow);
                            }
                        }
                        else
                        {
                            string err = string.Empty;
                            if (hcdFile.Error != null)
                            {
                                err = "\n" + hcdFile.Error.Message;
                            }
                            var m = new MessageDLG(Resource.Text(Resource.Key.Dialog_Save_Content_UnableToSave) + err,
                                                   Zenravo.Common.Resource.Text(Zenravo.Common.Resource.Key.Title_Error),
                                                   Zenravo.Common.Resource.Text(Zenravo.Common.Resource.Key.Button_OK));
                            var ss2 = global::Avalonia.Application.Current?.ApplicationLifetime as IClassicDesktopStyleApplicationLifetime;
                            if ((ss2 != null) && (ss2.MainWindow != null))
                            {
                                await m.ShowDialog(ss2.MainWindow);
                            }
                        }
                    }
                }
            }
        }
        #endregion // Экспорт текущих данных в CSV-файл


        #region Collapse
        /// <summary>
        /// This is the handler bound to Command_Collapse when no database is open; at that point
        /// its CanExecute is set to false in BindCommands.
        /// </summary>
        public void Collapse_Execute()
        {
        }
        #endregion // Свернуть


        #region Expand
        public void Expand_Execute()
        {
        }
        #endregion // Развернуть


        #region DataTolerance
        /// <summary>
        /// Edits the global Resource.DesiredCapacity. The dialog starts from the current value, and
        /// the new value is stored only when the dialog returns OK and the returned LogicInteger
        /// has its Flag set. When no database is open, its command stays enabled, because
        /// DataTolerance_CanExecute is set to true in that branch.
        /// </summary>
        public async void DataTolerance_Execute()
        {
            var dlg = new Dialog_DataTolerance(Resource.DesiredCapacity);
            var ss = global::Avalonia.Application.Current?.ApplicationLifetime as IClassicDesktopStyleApplicationLifetime;
            if ((ss != null) && (ss.MainWindow != null))
            {
                await dlg.ShowDialog(ss.MainWindow);
            }

            if (dlg.CloseResult == DialogCloseResult.OK)
            {
                LogicInteger desireCapacity = dlg.GetDesiredCapacity;
                if (desireCapacity.Flag)
                {
                    Resource.DesiredCapacity = desireCapacity.Value;
                }
            }
        }
        #endregion // Допуск к данным


        #region AddRiver
        /// <summary>
        /// With no database open, Command_AddRiver binds to this handler with AddRiver_CanExecute,
        /// which stays false here; with a database open, the command uses the item's
        /// AddRiver_Execute instead. The other river, post, observed and prolonged handlers below
        /// are bound the same way.
        /// </summary>
        public void AddRiver_Execute()
        {
        }
        #endregion


        #region EraseRivers
        public void EraseRivers_Execute()
        {
        }
        #endregion


        #region ShowRiverLinks
        public void ShowRiverLinks_Execute()
        {
        }
        #endregion


        #region RiverProperties
        public void RiverProperties_Execute()
        {
        }
        #endregion


        #region AddPost
        public void AddPost_Execute()
        {
        }
        #endregion


        #region ErasePosts
        public void ErasePosts_Execute()
        {
        }
        #endregion


        #region PostProperties
        public void PostProperties_Execute()
        {
        }

        #endregion


        #region AddObserved
        public void AddObserved_Execute()
        {
        }
        #endregion


        #region EraseObserved
        public void EraseObserved_Execute()
        {
        }
        #endregion


        #region DeleteProlonged
        public void DeleteProlonged_Execute()
        {
        }
        #endregion


        #region DataLineCount
        /// <summary>
        /// With no database open, Command_DataLineCount binds to this handler under
        /// DataLineCount_CanExecute, which is DataBaseIsOpened. With one open, it uses the item's
        /// handler. The next three evaluation handlers are bound the same way.
        /// </summary>
        public void DataLineCount_Execute()
        {
        }
        #endregion


        #region CorrelationMatrix
        public void CorrelationMatrix_Execute()
        {
        }
        #endregion


        #region DifferenceIntegralCurve
        public void DifferenceIntegralCurve_Execute()
        {
        }
        #endregion


        #region ProlongData
        public void ProlongData_Execute()
        {
        }
        #endregion


        #region Exit
        /// <summary>
        /// Closes the open database through the usual prompt and shuts the application down only if
        /// the list is then empty. If the user keeps the database open, the application keeps
        /// running.
        /// </summary>
        private async void Exit_Execute()
        {
            await Close_Execute();

            // Shutdown needs a classic desktop lifetime, unlike the dialogs, which also need a
            // main window. Without that lifetime, exit does nothing after the close.
            if (HydroDataBaseItems.Count == 0)
            {
                var s = global::Avalonia.Application.Current?.ApplicationLifetime as IClassicDesktopStyleApplicationLifetime;
                if (s != null)
                {
                    s.Shutdown();
                }
            }
        }
        #endregion // Выход из программы


        #region About
        /// <summary>
        /// Shows the two about texts joined by a newline in a modal message over the main window.
        /// Its CanExecute starts as true and is never reassigned in this class.
        /// </summary>
        private async void About_Execute()
        {
            var m = new MessageDLG(Resource.Text(Resource.Key.Dialog_About_Content1) + "\n" + Resource.Text(Resource.Key.Dialog_About_Content2),
                                   Resource.Text(Resource.Key.Dialog_About_Title),
                                   Zenravo.Common.Resource.Text(Zenravo.Common.Resource.Key.Button_OK));
            var ss = global::Avalonia.Application.Current?.ApplicationLifetime as IClassicDesktopStyleApplicationLifetime;
            if ((ss != null) && (ss.MainWindow != null))
            {
                await m.ShowDialog(ss.MainWindow);
            }
        }
        #endregion // Вызов окна "О программе"

        #endregion // MENU




        #region COMMON

        #region SetOpenedHydroDataBaseView
        /// <summary>
        /// Shows or hides the database view. A negative index clears the view and hides it. An
        /// index inside the list builds a new HydroDataBaseView for that item and makes it visible.
        /// </summary>
        public void SetOpenedHydroDataBaseView(int HydroDataBaseIndex)
        {
            if (HydroDataBaseIndex < 0)
            {
                OpenedHydroDataBaseView = null;
                OpenedHydroDataBaseVisibility = false;
                return;
            }

            // An index at or past Count changes nothing. For example, with an empty list an index
            // of 0 leaves the previous view and visibility as they were.
            if (HydroDataBaseIndex < HydroDataBaseItems.Count)
            {
                OpenedHydroDataBaseView = new Zenravo.HydroMaster.Avalonia.Views.HydroDataBaseView(HydroDataBaseItems[HydroDataBaseIndex]);
                OpenedHydroDataBaseVisibility = true;
            }
        }
        #endregion

        /// <summary>
        /// Guards OnMainWindowClosing against re-entry while its own close sequence is running.
        /// </summary>
        bool MainWindowClosingInProcess = false;
        /// <summary>
        /// Used with a cancellable closing event. The first call cancels the close, runs
        /// Close_Execute, and closes the window itself only once no database remains. A cancelled
        /// prompt therefore keeps the window open.
        /// </summary>
        public async void OnMainWindowClosing(object sender, CancelEventArgs e)
        {
            if (!MainWindowClosingInProcess)
            {
                MainWindowClosingInProcess = true;
                // Cancel must be set before the first await, because an async void handler returns
                // to the caller at that await and the caller reads the event args then.
                e.Cancel = true;
                await Close_Execute();
                // When Close() raises the closing event again, the flag is still true, so that
                // nested call neither cancels nor runs Close_Execute, and the window closes.
                if (HydroDataBaseItems.Count == 0 && sender != null && sender is MainWindow)
                {
                    ((MainWindow)sender).Close();
                }
            }
            // Reset on every call, nested or not, so a later close attempt starts the sequence
            // again.
            MainWindowClosingInProcess = false;
        }
        #endregion
        #endregion


        #region Fields
        /// <summary>
        /// Holds the HydroDataBaseView built for the open database, or null when none is open;
        /// SetOpenedHydroDataBaseView is the method here that changes it.
        /// </summary>
        private HydroDataBaseView _openedHydroDataBaseView;
        public HydroDataBaseView OpenedHydroDataBaseView
        {
            get => _openedHydroDataBaseView;
            set => this.RaiseAndSetIfChanged(ref _openedHydroDataBaseView, value);
        }

        /// <summary>
        /// Set together with OpenedHydroDataBaseView by SetOpenedHydroDataBaseView: true when a
        /// view was built, false when it was cleared.
        /// </summary>
        private bool _openedHydroDataBaseVisibility = false;
        public bool OpenedHydroDataBaseVisibility 
        {
            get => _openedHydroDataBaseVisibility;
            set => this.RaiseAndSetIfChanged(ref _openedHydroDataBaseVisibility, value);
        }

        /// <summary>
        /// Fixed at 0 and readonly, so every indexer call on HydroDataBaseItems in this class reads
        /// the first item. Within this class items are added only when the list is empty, so that
        /// first item is the database just created or opened.
        /// </summary>
        readonly int SelectedHydroDataBaseIndex = 0;

        private bool _isOpened = false;
        /// <summary>
        /// The source of DataBaseIsOpened. Setting it re-evaluates every CanExecute tied to that
        /// stream. It is set to true after a create or open and to false when Close_Execute removes
        /// the database.
        /// </summary>
        public bool IsOpened
        {
            get => _isOpened;
            set => this.RaiseAndSetIfChanged(ref _isOpened, value);
        }
        #endregion
    }
}
