/*
 * Builds, entirely in code, a view of a hydrological database: a group box whose header is bound
 * to the view model's Title, holding a four-tab control for rivers, posts, observed data and
 * prolonged data. The constructor makes the passed view model the DataContext. For each tab it
 * then fills a vertical button panel and wires each icon button to a view-model command. It also
 * sets grid column widths and binds the view's own properties to view-model properties by name,
 * mostly two-way, while the visibility flags are pushed one-way to the view model. The observed
 * and prolonged tabs also get a right-hand selector grid with a post combo box and a data-type
 * chooser. Several change handlers are registered before their bindings, and the constructed flag
 * is raised only after the whole tree exists and CheckUpActiveTab has run.
 */
namespace Zenravo.HydroMaster.Avalonia.Views
{
    using System;
    using System.Collections.Generic;
    using global::Avalonia;
    using global::Avalonia.Controls;
    using global::Avalonia.Controls.Primitives;
    using global::Avalonia.Layout;
    using global::Avalonia.Markup.Xaml;
    using global::Avalonia.Media;
    using Common.UIControls;
    using HydroMaster.Avalonia.ViewModels;

    using static Zenravo.HydroMaster.Avalonia.ViewModels.HydroDataBaseViewModel;

    public partial class HydroDataBaseView : UserControl
    {
        /// <summary>
        /// Запоминает последний выбранный пользователем тип (расход, уровни ...) данных для представления.
        /// Индекс может быть -1.Если еще не было сделано выбора.
        /// </summary>
        int LastUserSelectedProlongedDataTypeIndex = -1;

        List<double> lstRiversColumnMaxWidth = new List<double>();

        List<double> lstPostsColumnMaxWidth = new List<double>();

        List<double> lstProlongedDataColumnMaxWidth = new List<double>();

        List<double> lstObservedDataColumnMaxWidth = new List<double>();

        /// <summary>
        /// Group box that wraps cbObservedDataPostSelector. The constructor places it in row 0,
        /// column 0 of gridObservedDataSelector.
        /// </summary>
        GroupBox gbObservedDataPostSelector = new GroupBox();

        /// <summary>
        /// Lists the view model's PostList and keeps its selected index two-way in
        /// ObservedDataPostSelectorIndex. It shares its SelectionChanged handler with
        /// cbProlongedDataPostSelector.
        /// </summary>
        ComboBox cbObservedDataPostSelector = new ComboBox();

        /// <summary>
        /// Сетка выбора типа (расход, уровни, ...) отображаемых данных и паспортички поста. - Сетка справа в таблице наблюденных данных.
        /// </summary>
        ConfiguredGrid gridObservedDataSelector =
            new ConfiguredGrid(1, 3);

        /// <summary>
        /// Group box for the prolonged data type. Its content is a two-slot vertical panel holding
        /// the name label and the select button, and it sits in row 1 of gridProlongedDataSelector.
        /// </summary>
        GroupBox gbProlongedDataType = new GroupBox();

        /// <summary>
        /// Shows the name of the chosen prolonged data type. The constructor sets its text once
        /// from HydroDataTypeName.GetByIndex, with no binding, so a later change of type only shows
        /// up if the text is assigned again.
        /// </summary>
        TextBlock tbSelectedProlongedDataTypeName = new TextBlock();

        /// <summary>
        /// Button built from two resource strings. Its IsEnabled is bound to
        /// ProlongedDataTypeFlag_All, and its Click goes to OnClickSelectProlongedDataType.
        /// </summary>
        SomeButton btnSelectProlongedDataType = new SomeButton
        (
            Resource.Text(Resource.Key.Button_Select),
            Resource.Text(Resource.Key.Button_Select_ToolTipActive)
        );

        /// <summary>
        /// Passed to HydroDataTypeName.GetByIndex to produce the label's first text. It starts at
        /// -1 and is not changed anywhere in the constructor.
        /// </summary>
        int intProlongedDataTypeSelectedIndex = -1;

        /// <summary>
        /// Same arrangement as the observed-data post selector: a group box wrapping the combo box,
        /// placed in row 0 of gridProlongedDataSelector.
        /// </summary>
        GroupBox gbProlongedDataPostSelector = new GroupBox();

        /// <summary>
        /// Bound to the same PostList as cbObservedDataPostSelector. It keeps a separate index,
        /// ProlongedDataPostSelectorIndex, so the two tabs can show different posts.
        /// </summary>
        ComboBox cbProlongedDataPostSelector = new ComboBox();

        /// <summary>
        /// Сетка выбора типа (расход, уровни, ...) отображаемых данных и паспортички поста - Сетка справа в таблице многолетних данных.
        /// </summary>
        ConfiguredGrid gridProlongedDataSelector =
            new ConfiguredGrid(1, 3);

        /// <summary>
        /// The constructor assigns a new instance with the ten observed-data options before it
        /// attaches the click handler, the bindings and the grid placement. All of those therefore
        /// belong to that new instance, not to this initial one.
        /// </summary>
        FramedRadioButton frbObservedDataType = new FramedRadioButton(string.Empty, new string[0], -1, string.Empty, false);

        /// <summary>
        /// The argument matches the number of slots the constructor fills: seven buttons plus two
        /// separators, at slots 0 to 8.
        /// </summary>
        VerticalPanel vpRiverButtons = new VerticalPanel(9);

        /// <summary>
        /// Seven slots: three view buttons, a separator at slot 3, then add, erase and properties
        /// at slots 4 to 6.
        /// </summary>
        VerticalPanel vpPostButtons = new VerticalPanel(7);

        /// <summary>
        /// Five slots: tolerance, collapse, expand, a separator at slot 3, and delete at slot 4.
        /// </summary>
        VerticalPanel vpProlongedDataButtons = new VerticalPanel(5);

        /// <summary>
        /// Six slots: tolerance, collapse, expand, a separator at slot 3, then add and erase at
        /// slots 4 and 5.
        /// </summary>
        VerticalPanel vpObservedDataButtons = new VerticalPanel(6);

        /// <summary>
        /// The constructor sets widths for columns 0 to 2 here, matching the first argument. The
        /// same pattern holds for the four-column data grids below.
        /// </summary>
        ConfiguredGrid gridRivers = new ConfiguredGrid(3, 1);

        ConfiguredGrid gridPosts = new ConfiguredGrid(3, 1);

        ConfiguredGrid gridProlongedData = new ConfiguredGrid(4, 1);

        ConfiguredGrid gridObservedData = new ConfiguredGrid(4, 1);

        DataGrid dgRivers = new DataGrid();

        DataGrid dgPosts = new DataGrid();

        DataGrid dgObservedData = new DataGrid();

        DataGrid dgProlongedData = new DataGrid();

        /// <summary>
        /// Replaced in the constructor by a new TabControl with a 10-pixel margin. The four tabs
        /// and both event handlers are attached to that replacement.
        /// </summary>
        TabControl tbHydroDatabase = new TabControl();

        /// <summary>
        /// Buttons for the rivers tab, declared in the order they are placed in vpRiverButtons. The
        /// tolerance button on every tab runs the same Command_DataTolerance.
        /// </summary>
        IconButton
            iconToleranceRivers = new IconButton(Resource.Picture(Resource.Key.Icon_Tolerance),
                                                 Resource.Text(Resource.Key.Icon_Tolerance_ToolTip)),
            iconCollapseRivers = new IconButton(Resource.Picture(Resource.Key.Icon_Collapse),
                                                Resource.Text(Resource.Key.Icon_Collapse_ToolTip)),
            iconExpandRivers = new IconButton(Resource.Picture(Resource.Key.Icon_Expand),
                                              Resource.Text(Resource.Key.Icon_Expand_ToolTip)),
            iconAddRecordRivers = new IconButton(Resource.Picture(Resource.Key.Icon_AddRecord),
                                                 Resource.Text(Resource.Key.Icon_AddRecord_ToolTip)),
            iconEraseRivers = new IconButton(Resource.Picture(Resource.Key.Icon_Erase),
                                             Resource.Text(Resource.Key.Icon_Erase_ToolTip)),
            iconShowLinkRivers = new IconButton(Resource.Picture(Resource.Key.Icon_Link),
                                                Resource.Text(Resource.Key.Icon_Link_ToolTip)),
            iconPropertiesRivers = new IconButton(Resource.Picture(Resource.Key.Icon_Properties),
                                                  Resource.Text(Resource.Key.Icon_Properties_ToolTip)) ;

        /// <summary>
        /// Buttons for the posts tab. The posts tab has no link button, which is why vpPostButtons
        /// has two slots fewer than the rivers panel.
        /// </summary>
        IconButton
            iconTolerancePosts = new IconButton(Resource.Picture(Resource.Key.Icon_Tolerance),
                                                Resource.Text(Resource.Key.Icon_Tolerance_ToolTip)),
            iconCollapsePosts = new IconButton(Resource.Picture(Resource.Key.Icon_Collapse),
                                               Resource.Text(Resource.Key.Icon_Collapse_ToolTip)),
            iconExpandPosts = new IconButton(Resource.Picture(Resource.Key.Icon_Expand),
                                             Resource.Text(Resource.Key.Icon_Expand_ToolTip)),
            iconAddPost = new IconButton(Resource.Picture(Resource.Key.Icon_AddRecord),
                                         Resource.Text(Resource.Key.Icon_AddRecord_ToolTip)),
            iconErasePosts = new IconButton(Resource.Picture(Resource.Key.Icon_Erase),
                                            Resource.Text(Resource.Key.Icon_Erase_ToolTip)),
            iconPostProperties = new IconButton(Resource.Picture(Resource.Key.Icon_Properties),
                                                Resource.Text(Resource.Key.Icon_Properties_ToolTip)) ;

        /// <summary>
        /// Buttons for the observed-data tab, filled into vpObservedDataButtons in this order.
        /// </summary>
        IconButton
            iconToleranceObserved = new IconButton(Resource.Picture(Resource.Key.Icon_Tolerance),
                                                   Resource.Text(Resource.Key.Icon_Tolerance_ToolTip)),
            iconCollapseObserved = new IconButton(Resource.Picture(Resource.Key.Icon_Collapse),
                                                  Resource.Text(Resource.Key.Icon_Collapse_ToolTip)),
            iconExpandObserved = new IconButton(Resource.Picture(Resource.Key.Icon_Expand),
                                                Resource.Text(Resource.Key.Icon_Expand_ToolTip)),
            iconAddObserved = new IconButton(Resource.Picture(Resource.Key.Icon_AddRecord),
                                             Resource.Text(Resource.Key.Icon_AddRecord_ToolTip)),
            iconEraseObserved = new IconButton(Resource.Picture(Resource.Key.Icon_Erase),
                                               Resource.Text(Resource.Key.Icon_Erase_ToolTip)) ;

        /// <summary>
        /// Buttons for the prolonged-data tab. Only this tab uses a delete icon in place of add and
        /// erase.
        /// </summary>
        IconButton
            iconToleranceProlonged = new IconButton(Resource.Picture(Resource.Key.Icon_Tolerance),
                                                    Resource.Text(Resource.Key.Icon_Tolerance_ToolTip)),
            iconCollapseProlonged = new IconButton(Resource.Picture(Resource.Key.Icon_Collapse),
                                                   Resource.Text(Resource.Key.Icon_Collapse_ToolTip)),
            iconExpandProlonged = new IconButton(Resource.Picture(Resource.Key.Icon_Expand),
                                                 Resource.Text(Resource.Key.Icon_Expand_ToolTip)),
            iconDeleteProlonged = new IconButton(Resource.Picture(Resource.Key.Icon_Delete),
                                                 Resource.Text(Resource.Key.Icon_Delete_ToolTip)) ;

        /// <summary>
        /// Builds the whole control tree for the given view model. Order matters here. DataContext
        /// comes first so that every path-only binding created afterwards resolves against
        /// hdbViewModel. Each property-changed class handler is added before its binding, so the
        /// value the binding first pulls from the view model can already reach the handler.
        /// _isConstructed is set near the end, so everything raised before that point sees it as
        /// false.
        /// </summary>
        internal HydroDataBaseView(HydroDataBaseViewModel hdbViewModel)
        {
            // Must precede all Bind calls below, since none of their bindings names a source.
            DataContext = hdbViewModel;
            // Kept alongside DataContext. It wraps the same view model instance.
            ContextHelper = new HydroDataBaseDataContext(hdbViewModel);

            // The tab selection is exchanged two-way with the view model, so either side can
            // switch the active tab.
            Bind(SelectedHydroDataBaseTabItemProperty,
                 new global::Avalonia.Data.Binding("SelectedHydroDataBaseTabItem") { Mode = global::Avalonia.Data.BindingMode.TwoWay }
                );

            // Registered before the IsCollapsed binding below, so the initial collapse state from
            // the view model goes through OnIsCollapsedPropertyChanged.
            IsCollapsedProperty
                .Changed
                .AddClassHandler<Control>(OnIsCollapsedPropertyChanged);

            Bind(IsCollapsedProperty,
                 new global::Avalonia.Data.Binding("IsCollapsed") { Mode = global::Avalonia.Data.BindingMode.TwoWay }
                );

            IsExpandedProperty
                .Changed
                .AddClassHandler<Control>(OnIsExpandedPropertyChanged);

            Bind(IsExpandedProperty,
                 new global::Avalonia.Data.Binding("IsExpanded") { Mode = global::Avalonia.Data.BindingMode.TwoWay }
                );

            // OneWayToSource means the view reports this flag to the view model and the view model
            // can never set it back. All five visibility bindings in this constructor use that
            // mode.
            Bind(IsAnyDataGridVisibleProperty,
                 new global::Avalonia.Data.Binding("IsAnyDataGridVisible") { Mode = global::Avalonia.Data.BindingMode.OneWayToSource }
                );

            TabItem TabPageRivers = new TabItem
            {
                Header = Resource.Text(Resource.Key.Tab_Header_Rivers)
            };

            /* Добавить кнопки между разделителей */

            vpRiverButtons.Fill(iconToleranceRivers, 0);
            // Slot 0 holds the tolerance button, filled just above. Slots 3 and 7 get separators,
            // which split the panel into view controls, record editing and properties.
            vpRiverButtons.Fill(iconCollapseRivers, 1);
            vpRiverButtons.Fill(iconExpandRivers, 2);
            vpRiverButtons.Fill(new Separator(), 3);
            vpRiverButtons.Fill(iconAddRecordRivers, 4);
            vpRiverButtons.Fill(iconEraseRivers, 5);
            vpRiverButtons.Fill(iconShowLinkRivers, 6);
            vpRiverButtons.Fill(new Separator(), 7);
            vpRiverButtons.Fill(iconPropertiesRivers, 8);

            vpRiverButtons.VerticalAlignment = VerticalAlignment.Top;

            // Each button reaches the view model only through its command. There are no click
            // handlers here, so the command decides what the button does.
            iconCollapseRivers.Command = hdbViewModel.Command_CollapseRivers;
            iconExpandRivers.Command = hdbViewModel.Command_ExpandRivers;
            iconToleranceRivers.Command = hdbViewModel.Command_DataTolerance;
            iconAddRecordRivers.Command = hdbViewModel.Command_AddRiver;
            iconEraseRivers.Command = hdbViewModel.Command_EraseRivers;
            iconShowLinkRivers.Command = hdbViewModel.Command_ShowRiverLinks;
            iconPropertiesRivers.Command = hdbViewModel.Command_RiverProperties;

            /* Настраиваем три колонки этой сетки: 1 - ширина по содержимому (Auto);
               2 и 3 - ширина пропорциональная (99 : 1), меняется при изменении размеров окна. */
            gridRivers.SetColumnWidth(0, GridLength.Auto);
            // Star sizing splits what the Auto column 0 leaves over in a 99:1 ratio. For example,
            // with 1000 pixels left, column 1 gets 990 and column 2 gets 10.
            gridRivers.SetColumnWidth(1, new GridLength(99, GridUnitType.Star));
            gridRivers.SetColumnWidth(2, new GridLength(1, GridUnitType.Star));

            // This view property is named RiverDataTable but is bound to the view model's
            // IsRiverListChanged. The names differ on the two sides.
            Bind(IsRiverDataTableChangedProperty,
                 new global::Avalonia.Data.Binding("IsRiverListChanged") { Mode = global::Avalonia.Data.BindingMode.TwoWay }
                );

            Bind(ActualRiverCountProperty,
                 new global::Avalonia.Data.Binding("RiverCount") { Mode = global::Avalonia.Data.BindingMode.TwoWay }
                );

            // Focus is a two-way bound property, so the view model can request or read focus on
            // the rivers grid through IsRiverDataGridFocused.
            IsRiverDataGridFocusedProperty
                .Changed
                .AddClassHandler<Control>(OnIsRiverDataGridFocusedPropertyChanged);

            Bind(IsRiverDataGridFocusedProperty,
                 new global::Avalonia.Data.Binding("IsRiverDataGridFocused") { Mode = global::Avalonia.Data.BindingMode.TwoWay }
                );

            Bind(ActualSelectedRiverItemsProperty,
                 new global::Avalonia.Data.Binding("SelectedRiverItems") { Mode = global::Avalonia.Data.BindingMode.TwoWay }
                );

            // Added before the SelectedRiverIndex binding, so the first index the view model
            // supplies also reaches OnActualSelectedRiverIndexPropertyChanged.
            ActualSelectedRiverIndexProperty
                .Changed
                .AddClassHandler<Control>(OnActualSelectedRiverIndexPropertyChanged);

            Bind(ActualSelectedRiverIndexProperty,
                 new global::Avalonia.Data.Binding("SelectedRiverIndex") { Mode = global::Avalonia.Data.BindingMode.TwoWay }
                );

            // The river name column's maximum width is shared two-way with the view model, so
            // either side can change it.
            Bind(RiverNameColumnMaxWidthProperty,
                 new global::Avalonia.Data.Binding("RiverNameColumnMaxWidth") { Mode = global::Avalonia.Data.BindingMode.TwoWay }
                );

            Bind(IsRiverDataGridVisibleProperty,
                 new global::Avalonia.Data.Binding("IsRiverDataGridVisible") { Mode = global::Avalonia.Data.BindingMode.OneWayToSource }
                );

            // Called only after the column widths and all river bindings are in place, and before
            // gridRivers becomes the tab content.
            ConstructRiverDataGrid();

            /* Добавляем сетку на вкладку */
            TabPageRivers.Content = gridRivers;

            // Second tab, laid out the same way as the rivers tab: button panel, columns Auto,
            // 99*, 1*, bindings, then ConstructPostDataGrid.
            TabItem TabPagePosts = new TabItem
            {
                Header = Resource.Text(Resource.Key.Tab_Header_Posts)
            };

            vpPostButtons.Fill(iconTolerancePosts, 0);
            vpPostButtons.Fill(iconCollapsePosts, 1);
            vpPostButtons.Fill(iconExpandPosts, 2);
            vpPostButtons.Fill(new Separator(), 3);
            vpPostButtons.Fill(iconAddPost, 4);
            vpPostButtons.Fill(iconErasePosts, 5);
            vpPostButtons.Fill(iconPostProperties, 6);

            vpPostButtons.VerticalAlignment = VerticalAlignment.Top;

            iconTolerancePosts.Command = hdbViewModel.Command_DataTolerance;
            iconCollapsePosts.Command = hdbViewModel.Command_CollapsePosts;
            iconExpandPosts.Command = hdbViewModel.Command_ExpandPosts;
            iconAddPost.Command = hdbViewModel.Command_AddPost;
            iconErasePosts.Command = hdbViewModel.Command_ErasePosts;
            iconPostProperties.Command = hdbViewModel.Command_PostProperties;

            gridPosts.SetColumnWidth(0, GridLength.Auto);
            // The same 99:1 star split as the rivers grid.
            gridPosts.SetColumnWidth(1, new GridLength(99, GridUnitType.Star));
            gridPosts.SetColumnWidth(2, new GridLength(1, GridUnitType.Star));

            // Bound to IsHydroPostListChanged in the view model, which again differs from the
            // view-side name.
            Bind(IsPostDataTableChangedProperty,
                 new global::Avalonia.Data.Binding("IsHydroPostListChanged") { Mode = global::Avalonia.Data.BindingMode.TwoWay }
                );

            Bind(ActualPostCountProperty,
                 new global::Avalonia.Data.Binding("PostCount") { Mode = global::Avalonia.Data.BindingMode.TwoWay }
                );

            IsPostDataGridFocusedProperty
                .Changed
                .AddClassHandler<Control>(OnIsPostDataGridFocusedPropertyChanged);

            Bind(IsPostDataGridFocusedProperty,
                 new global::Avalonia.Data.Binding("IsPostDataGridFocused") { Mode = global::Avalonia.Data.BindingMode.TwoWay }
                );

            // The posts tab alone has an edit-cancelled property. Its handler is attached before
            // the two-way binding to IsPostDataTableEditCancelled.
            IsPostDataTableEditCancelledProperty
                .Changed
                .AddClassHandler<Control>(OnIsPostDataTableEditCancelledPropertyChanged);

            Bind(IsPostDataTableEditCancelledProperty,
                 new global::Avalonia.Data.Binding("IsPostDataTableEditCancelled") { Mode = global::Avalonia.Data.BindingMode.TwoWay }
                );

            Bind(ActualSelectedPostItemsProperty,
                 new global::Avalonia.Data.Binding("SelectedPostItems") { Mode = global::Avalonia.Data.BindingMode.TwoWay }
                );

            // Registered ahead of the SelectedPostIndex binding, as on the rivers tab.
            ActualSelectedPostIndexProperty
                .Changed
                .AddClassHandler<Control>(OnActualSelectedPostIndexPropertyChanged);

            Bind(ActualSelectedPostIndexProperty,
                 new global::Avalonia.Data.Binding("SelectedPostIndex") { Mode = global::Avalonia.Data.BindingMode.TwoWay }
                );

            Bind(PostNameColumnMaxWidthProperty,
                 new global::Avalonia.Data.Binding("PostNameColumnMaxWidth") { Mode = global::Avalonia.Data.BindingMode.TwoWay }
                );

            Bind(IsPostDataGridVisibleProperty,
                 new global::Avalonia.Data.Binding("IsPostDataGridVisible") { Mode = global::Avalonia.Data.BindingMode.OneWayToSource }
                );

            // Runs after every post binding above, mirroring ConstructRiverDataGrid.
            ConstructPostDataGrid();

            /* Добавляем сетку на вкладку */
            TabPagePosts.Content = gridPosts;

            // Third tab. Its right-hand selector grid combines a post combo box with a
            // radio-button group of observed data types.
            TabItem TabPageObservedData = new TabItem
            {
                Header = Resource.Text(Resource.Key.Tab_Header_ObservedData)
            };

            vpObservedDataButtons.Fill(iconToleranceObserved, 0);
            vpObservedDataButtons.Fill(iconCollapseObserved, 1);
            vpObservedDataButtons.Fill(iconExpandObserved, 2);
            vpObservedDataButtons.Fill(new Separator(), 3);
            vpObservedDataButtons.Fill(iconAddObserved, 4);
            vpObservedDataButtons.Fill(iconEraseObserved, 5);

            vpObservedDataButtons.VerticalAlignment = VerticalAlignment.Top;

            iconToleranceObserved.Command = hdbViewModel.Command_DataTolerance;
            iconCollapseObserved.Command = hdbViewModel.Command_CollapseObserved;
            iconExpandObserved.Command = hdbViewModel.Command_ExpandObserved;
            iconAddObserved.Command = hdbViewModel.Command_AddObserved;
            iconEraseObserved.Command = hdbViewModel.Command_EraseObserved;

            // View name IsObservedDataTableChanged pairs with the view model's
            // IsObservedDataChanged.
            Bind(IsObservedDataTableChangedProperty,
                 new global::Avalonia.Data.Binding("IsObservedDataChanged") { Mode = global::Avalonia.Data.BindingMode.TwoWay }
                );

            Bind(IsObservedDataGridVisibleProperty,
                 new global::Avalonia.Data.Binding("IsObservedDataGridVisible") { Mode = global::Avalonia.Data.BindingMode.OneWayToSource }
                );

            /* * * Add _Post Selector_ * * */

            cbObservedDataPostSelector
                .Bind(ComboBox.ItemsSourceProperty,
                      new global::Avalonia.Data.Binding("PostList")
                     );
            
            // Two-way, so selecting a post in the combo box and setting
            // ObservedDataPostSelectorIndex in the view model stay in step.
            cbObservedDataPostSelector
                .Bind(ComboBox.SelectedIndexProperty,
                      new global::Avalonia.Data.Binding("ObservedDataPostSelectorIndex") { Mode = global::Avalonia.Data.BindingMode.TwoWay }
                     );

            // Attached before the IsObservedDataGridFocused binding below, following the same
            // order as on the other tabs.
            IsObservedDataGridFocusedProperty
                .Changed
                .AddClassHandler<Control>(OnIsObservedDataGridFocusedPropertyChanged);

            Bind(IsObservedDataGridFocusedProperty,
                 new global::Avalonia.Data.Binding("IsObservedDataGridFocused") { Mode = global::Avalonia.Data.BindingMode.TwoWay }
                );

            Bind(ActualSelectedObservedDataIndexProperty,
                 new global::Avalonia.Data.Binding("SelectedObservedDataIndex") { Mode = global::Avalonia.Data.BindingMode.TwoWay }
                );

            // Unlike the rivers and posts tabs, the selected observed items only flow from the
            // view to the view model.
            Bind(ActualSelectedObservedDataItemsProperty,
                 new global::Avalonia.Data.Binding("SelectedObservedDataItems") { Mode = global::Avalonia.Data.BindingMode.OneWayToSource }
                );

            // The prolonged tab's combo box uses this same handler.
            cbObservedDataPostSelector.SelectionChanged += new EventHandler<SelectionChangedEventArgs>(OnPostSelectionIndexChanged);
            // Each combo box has its own Name, which gives the two senders of
            // OnPostSelectionIndexChanged distinct identities.
            cbObservedDataPostSelector.Name = "ObservedDataPostSelector";
            cbObservedDataPostSelector.HorizontalAlignment = HorizontalAlignment.Stretch;
            gbObservedDataPostSelector.Header = Resource.Text(Resource.Key.GroupBox_PostSelector_Title);
            gbObservedDataPostSelector.Content = cbObservedDataPostSelector;

            /* * * */

            string[] ODType = new string[]
            {
                Resource.Text(Resource.Key.GroupBox_ObservedDataSelector_QYear),
                Resource.Text(Resource.Key.GroupBox_ObservedDataSelector_QMonth),
                Resource.Text(Resource.Key.GroupBox_ObservedDataSelector_QMinFullForm),
                Resource.Text(Resource.Key.GroupBox_ObservedDataSelector_QSpringFloodMax),
                Resource.Text(Resource.Key.GroupBox_ObservedDataSelector_QRainFloodMax),
                Resource.Text(Resource.Key.GroupBox_ObservedDataSelector_QDay),
                Resource.Text(Resource.Key.GroupBox_ObservedDataSelector_FloodAndRain),
                Resource.Text(Resource.Key.GroupBox_ObservedDataSelector_LevelsYear),
                Resource.Text(Resource.Key.GroupBox_ObservedDataSelector_LevelsIce),
                Resource.Text(Resource.Key.GroupBox_ObservedDataSelector_Custom)
            };

            /* Создание элемента управления ообщающего о том, какие наблюденные данные отображаются */
            frbObservedDataType =
                new FramedRadioButton
                (
                    Resource.Text(Resource.Key.GroupBox_ObservedDataSelector_Title),
                    ODType,
                    -1,
                    "ObservedData",
                    true
                );

            // Clicks from any option of the group go to one handler. The selected index itself is
            // also exchanged two-way below.
            frbObservedDataType.AnyRadioButtonClick
                                += new EventHandler<global::Avalonia.Interactivity.RoutedEventArgs>(OnSelectedObservedDataTypeIndexChanged);

            // Index positions refer to entries of ODType, so reordering that array changes which
            // option each value of SelectedObservedDataTypeIndex means.
            frbObservedDataType.
                Bind(FramedRadioButton.ActualSelectedRadioButtonIndexProperty,
                     new global::Avalonia.Data.Binding("SelectedObservedDataTypeIndex") { Mode = global::Avalonia.Data.BindingMode.TwoWay }
                    );

            // The whole radio group's IsEnabled follows ObservedDataTypeFlag_All one-way from the
            // view model.
            frbObservedDataType.
                SetBind("ObservedDataTypeFlag_All",
                        IsEnabledProperty,
                        global::Avalonia.Data.BindingMode.OneWay,
                        -1);

            /* Кол-во колонок */
            gridObservedData.SetColumnWidth(0, GridLength.Auto);
            // Columns 0, 1 and 3 size to content, and column 2 takes all the remaining width. The
            // data grid area therefore stretches, while the selector in column 3 keeps its natural
            // width.
            gridObservedData.SetColumnWidth(1, GridLength.Auto);
            gridObservedData.SetColumnWidth(2, new GridLength(1, GridUnitType.Star));
            gridObservedData.SetColumnWidth(3, GridLength.Auto);

            /* Установка сетки выбора поста и принадлежащих ему данных */
            /* По вертикали - по верхнему краю */
            gridObservedDataSelector.VerticalAlignment = VerticalAlignment.Top;

            /* Кол-во строк. В этом случае высота каждой строки в зависимости от контента: */
            gridObservedDataSelector.SetRowHeight(0, GridLength.Auto);   /* Строка (ряд) - выбор поста */
            // Row 2 is a star row that absorbs any leftover height, so the two Auto rows stay
            // packed at the top.
            gridObservedDataSelector.SetRowHeight(1, GridLength.Auto);   /* Строка (ряд) - выбор данных по посту */
            gridObservedDataSelector.SetRowHeight(2, new GridLength(100, GridUnitType.Star));

            // Row 0 holds the post selector, row 1 the data type group, and both use the single
            // column.
            gridObservedDataSelector.Children.Add(gbObservedDataPostSelector);
            Grid.SetRow(gbObservedDataPostSelector, 0);
            Grid.SetColumn(gbObservedDataPostSelector, 0);

            gridObservedDataSelector.Children.Add(frbObservedDataType);
            Grid.SetRow(frbObservedDataType, 1);
            Grid.SetColumn(frbObservedDataType, 0);

            // The selector grid goes into column 3, the rightmost Auto column of gridObservedData.
            gridObservedData.Children.Add(gridObservedDataSelector);
            Grid.SetRow(gridObservedDataSelector, 0);
            Grid.SetColumn(gridObservedDataSelector, 3);

            // An empty 1x1 grid that fills the star column 2 between the data area and the
            // selector.
            ConfiguredGrid gridObservedDataInsertSplitter = new ConfiguredGrid(1, 1);

            gridObservedData.Children.Add(gridObservedDataInsertSplitter);
            Grid.SetRow(gridObservedDataInsertSplitter, 0);
            Grid.SetColumn(gridObservedDataInsertSplitter, 2);

            // Fourth and last tab. It mirrors the observed tab, but picks the data type through a
            // label and a button instead of radio buttons.
            TabPageObservedData.Content = gridObservedData;

            TabItem TabPageProlongedData = new TabItem
            {
                Header = Resource.Text(Resource.Key.Tab_Header_ProlongedData)
            };

            vpProlongedDataButtons.Fill(iconToleranceProlonged, 0);
            vpProlongedDataButtons.Fill(iconCollapseProlonged, 1);
            vpProlongedDataButtons.Fill(iconExpandProlonged, 2);
            vpProlongedDataButtons.Fill(new Separator(), 3);
            vpProlongedDataButtons.Fill(iconDeleteProlonged, 4);

            vpProlongedDataButtons.VerticalAlignment = VerticalAlignment.Top;

            iconToleranceProlonged.Command = hdbViewModel.Command_DataTolerance;
            iconCollapseProlonged.Command = hdbViewModel.Command_CollapseProlonged;
            iconExpandProlonged.Command = hdbViewModel.Command_ExpandProlonged;
            iconDeleteProlonged.Command = hdbViewModel.Command_DeleteProlonged;

            Bind(IsProlongedDataGridVisibleProperty,
                 new global::Avalonia.Data.Binding("IsProlongedDataGridVisible") { Mode = global::Avalonia.Data.BindingMode.OneWayToSource }
                );

            /* Add _PostSelector_ */
            cbProlongedDataPostSelector
                .Bind(ComboBox.ItemsSourceProperty,
                      new global::Avalonia.Data.Binding("PostList")
                     );
            
            // Two-way, with an index kept separately from the observed tab's
            // ObservedDataPostSelectorIndex.
            cbProlongedDataPostSelector
                .Bind(ComboBox.SelectedIndexProperty,
                      new global::Avalonia.Data.Binding("ProlongedDataPostSelectorIndex") { Mode = global::Avalonia.Data.BindingMode.TwoWay }
                     );

            // Same handler as the observed-data combo box, which is told apart by the Name set on
            // the next line.
            cbProlongedDataPostSelector.SelectionChanged += new EventHandler<SelectionChangedEventArgs>(OnPostSelectionIndexChanged);
            cbProlongedDataPostSelector.Name = "ProlongedDataPostSelector";
            cbProlongedDataPostSelector.HorizontalAlignment = HorizontalAlignment.Stretch;
            gbProlongedDataPostSelector.Header = Resource.Text(Resource.Key.GroupBox_PostSelector_Title);
            gbProlongedDataPostSelector.Content = cbProlongedDataPostSelector;
            /* ***/

            /* * * Add _GroupBox_ProlongedDataType_ * * */
            gbProlongedDataType.Header = Resource.Text(Resource.Key.GroupBox_ProlongedDataSelector_Title);

            /* У ярлыка (тестового поля) отображаем текущее имя выбранного пользователем типа данных,
                  для которых будут отображены данные и будет экспорт в EXCEL */
            tbSelectedProlongedDataTypeName.Text = HydroDataTypeName.GetByIndex(intProlongedDataTypeSelectedIndex);

            // The chosen prolonged data type index is exchanged two-way with the view model. The
            // name label is not bound to it.
            Bind(ActualSelectedProlongedDataTypeIndexProperty,
                 new global::Avalonia.Data.Binding("SelectedProlongedDataTypeIndex") { Mode = global::Avalonia.Data.BindingMode.TwoWay }
                );

            // The button is disabled whenever ProlongedDataTypeFlag_All is false in the view
            // model.
            btnSelectProlongedDataType
                .Bind(IsEnabledProperty,
                      new global::Avalonia.Data.Binding("ProlongedDataTypeFlag_All") { Mode = global::Avalonia.Data.BindingMode.TwoWay }
                     );

            btnSelectProlongedDataType.Click += new EventHandler<global::Avalonia.Interactivity.RoutedEventArgs>(OnClickSelectProlongedDataType);

            /* Создаём вертикальную панель для того, чтобы определить  и добавить ярлык (текстовое поле) */
            VerticalPanel vpSelectedProlongedDataType = new VerticalPanel(2);

            // Label in slot 0 and button in slot 1, matching the panel's two slots.
            vpSelectedProlongedDataType.Fill(tbSelectedProlongedDataTypeName, 0);
            vpSelectedProlongedDataType.Fill(btnSelectProlongedDataType, 1);

            gbProlongedDataType.Content = vpSelectedProlongedDataType;
            /* * * */

            /* Кол-во колонок */
            gridProlongedData.SetColumnWidth(0, GridLength.Auto);
            // Same column scheme as the observed tab: Auto, Auto, a star column that takes the
            // rest, and Auto for the selector.
            gridProlongedData.SetColumnWidth(1, GridLength.Auto);
            gridProlongedData.SetColumnWidth(2, new GridLength(1, GridUnitType.Star));
            gridProlongedData.SetColumnWidth(3, GridLength.Auto);

            /* Кол-во строк */
            gridProlongedDataSelector.SetRowHeight(0, GridLength.Auto);  /* Строка (ряд) - выбор поста */
            // The star row below again pushes the post and type rows to the top of the selector.
            gridProlongedDataSelector.SetRowHeight(1, GridLength.Auto);  /* Строка (ряд) - выбор типа данных по посту */
            gridProlongedDataSelector.SetRowHeight(2, new GridLength(100, GridUnitType.Star));

            gridProlongedDataSelector.Children.Add(gbProlongedDataPostSelector);
            Grid.SetRow(gbProlongedDataPostSelector, 0);
            Grid.SetColumn(gbProlongedDataPostSelector, 0);

            gridProlongedDataSelector.Children.Add(gbProlongedDataType);
            Grid.SetRow(gbProlongedDataType, 1);
            Grid.SetColumn(gbProlongedDataType, 0);

            // Placed in column 3, like the observed tab's selector.
            gridProlongedData.Children.Add(gridProlongedDataSelector);
            Grid.SetRow(gridProlongedDataSelector, 0);
            Grid.SetColumn(gridProlongedDataSelector, 3);

            // Empty filler grid in the star column 2, as on the observed tab.
            ConfiguredGrid gridProlongedDataInsertSplitter = new ConfiguredGrid(1, 1);

            gridProlongedData.Children.Add(gridProlongedDataInsertSplitter);
            Grid.SetRow(gridProlongedDataInsertSplitter, 0);
            Grid.SetColumn(gridProlongedDataInsertSplitter, 2);

            TabPageProlongedData.Content = gridProlongedData;
            /* * * */

            tbHydroDatabase = new TabControl
            {
                Margin = new Thickness(10)
            };

            // Items are added in this order, so the tabs sit at positions 0 to 3: rivers, posts,
            // observed, prolonged.
            tbHydroDatabase.Items.Add(TabPageRivers);
            tbHydroDatabase.Items.Add(TabPagePosts);
            tbHydroDatabase.Items.Add(TabPageObservedData);
            tbHydroDatabase.Items.Add(TabPageProlongedData);

            // Both tab-control handlers are attached after the items are added, so adding tabs
            // does not raise them.
            tbHydroDatabase.SizeChanged += new EventHandler<SizeChangedEventArgs>(OnHydroDatabaseTabControlSizeChanged);

            tbHydroDatabase.SelectionChanged += new EventHandler<SelectionChangedEventArgs>(OnHydroDatabaseTabControlSelectionChanged);

            GroupBox gbHydroDatabase = new GroupBox();

            // The outer header follows the view model's Title one-way.
            gbHydroDatabase.Bind(HeaderedContentControl.HeaderProperty,
                                 new global::Avalonia.Data.Binding("Title")
                                );

            gbHydroDatabase.Margin = new Thickness(5);

            gbHydroDatabase.Content = tbHydroDatabase;

            Margin = new Thickness(3);
            Content = gbHydroDatabase;

            // Runs once the view's Content is fully assembled and while _isConstructed is still
            // false.
            CheckUpActiveTab();

            // Устанавливаем, что окно построено
            _isConstructed = true;

            // Registered after _isConstructed is set, so the first tolerance value from the view
            // model reaches its handler with the view already flagged as built.
            DataToleranceValueProperty
                .Changed
                .AddClassHandler<Control>(OnDataToleranceValuePropertyChanged);

            Bind(DataToleranceValueProperty,
                 new global::Avalonia.Data.Binding("DataToleranceValue") { Mode = global::Avalonia.Data.BindingMode.TwoWay }
                );
        }
    }
}
