/*
 * Drives the started program headlessly through the observed-years tab (index 2) and the
 * prolonged-series tab (index 3). It checks both what the grids show and what the written file
 * holds. Each test starts from OpenSample, which builds a two-post model, opens it at this
 * instance's temporary path and returns an AppDriver; OpenObserved and ChooseProlongedType then
 * reach the wanted grid. Column reads the texts a grid displays. Saved and SaveAndReopen go
 * through File › Save and File › Open, so that assertions see the model as written and as read
 * back.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Headless;
using Avalonia.Headless.XUnit;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.LogicalTree;
using Avalonia.VisualTree;
using Xunit;
using Zenravo.Common.UIControls;
using Zenravo.HydroMaster.Avalonia.ViewModels;
using Zenravo.HydroMaster.Avalonia.Views;
using CommonKey = Zenravo.Common.Resource.Key;

namespace Zenravo.HydroMaster.Tests
{
    /// <summary>
    /// Jobs J26–J33 from the started program: a post's observed years and prolonged series.
    /// </summary>
    public class JobsObservedProlongedTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance for every test, so the GUID gives each test its own file.
        /// OpenSample writes to this path and SaveAndReopen reads it back.
        /// </summary>
        private readonly string path = Path.Combine(Path.GetTempPath(), "hm-observed-" + Guid.NewGuid() + ".hmdb");

        /// <summary>
        /// Runs after each test. File.Delete does not throw when the file is absent.
        /// </summary>
        public void Dispose() => File.Delete(path);

        [AvaloniaFact]
        public void J26_ObservedKindsShowThePostsYearsOnceAPostIsChosen()
        {
            var app = OpenSample(path);
            app.Tab(2);
            var kinds = app.ViewPart<FramedRadioButton>("frbObservedDataType");
            // With no post chosen, the kind buttons are disabled, so the grid cannot be filled
            // yet.
            Assert.False(kinds.GetRadioButton(0).IsEffectivelyEnabled);

            ChoosePost(app, "cbObservedDataPostSelector", 0);
            AppDriver.Click(kinds.GetRadioButton(0));
            var grid = app.ViewPart<DataGrid>("dgObservedData");
            // Kind 0 lists both years of "Upper" in ascending order with one-decimal averages (14
            // shows as "14.0"); 1951 has no maximum note, so its note cell shows an empty text.
            Assert.Equal(new[] { "1950", "1951" }, Column(grid, "Year"));
            Assert.Equal(new[] { "12.5", "14.0" }, Column(grid, "QYearAverage"));
            Assert.Equal(new[] { "2", "" }, Column(grid, "QMomentYearMax_Note"));

            // Kind 4 shows the rain-flood columns with two decimals, so 3.5 appears as "3.50";
            // 1951 never set that value and shows blank.
            AppDriver.Click(kinds.GetRadioButton(4));
            Assert.Equal(new[] { "3.50", "" }, Column(app.ViewPart<DataGrid>("dgObservedData"), "QRainFlood_Before"));
            // Post 1 ("Lower") has no observed years, so the grid empties without the kind being
            // picked again.
            ChoosePost(app, "cbObservedDataPostSelector", 1);
            Assert.Empty(Column(app.ViewPart<DataGrid>("dgObservedData"), "Year"));
        }

        [AvaloniaFact]
        public void J27_AddYearRefusesAYearAlreadyPresentAndReachesTheFile()
        {
            var app = OpenObserved(path, 0);

            app.Click("ADD_OBSERVED_DATA");
            var dlg = app.Dialog<Dialog_NewObservedData>();
            // 1951 already exists, so the dialog refuses it with a message and stays open for a
            // second try.
            AppDriver.Type(dlg, 0, "1951");
            AppDriver.Press(dlg, CommonKey.Button_OK);
            Assert.Contains(Resource.Text(Resource.Key.Message_YearAlreadyExists), app.Message());
            AppDriver.Type(dlg, 0, "1960");
            AppDriver.Press(dlg, CommonKey.Button_OK);

            Assert.False(app.IsOpen<Dialog_NewObservedData>());
            // The grid lists the new year first, while the file read back holds the years in
            // ascending order (1950, 1951, 1960).
            Assert.Equal(new[] { "1960", "1950", "1951" }, Column(app.ViewPart<DataGrid>("dgObservedData"), "Year"));
            // The title ends with an asterisk once the database has unsaved changes.
            Assert.EndsWith("*", app.Db.Title);
            var post = SaveAndReopen(app).Posts[0];
            Assert.Equal(new[] { 1950, 1951, 1960 }, post.ObservedData.Select(s => s.Year));
        }

        [AvaloniaFact]
        public void J28_EraseYearsAsksOnlyForSelectedRows()
        {
            var app = OpenObserved(path, 0);
            // With no row selected, the erase action is disabled.
            Assert.False(app.IsEnabled("ERASE_OBSERVED_DATA"));

            var grid = app.ViewPart<DataGrid>("dgObservedData");
            grid.SelectedIndex = 0;
            // Pump lets the selection change be processed before the icon is clicked.
            AppDriver.Pump();
            AppDriver.Click(app.ViewPart<Control>("iconEraseObserved"));
            AppDriver.Press(app.Dialog<QuestionDLG>(), CommonKey.Button_Yes);
            // The report names the erased year.
            Assert.Contains("1950", app.Message());

            Assert.Equal(new[] { "1951" }, Column(grid, "Year"));
            Assert.Equal(new[] { 1951 }, Saved(app).Posts[0].ObservedData.Select(s => s.Year));
        }

        [AvaloniaFact]
        public void J29_GridEditsOfYearAndValueRestoreAnUnreadableYear()
        {
            var app = OpenObserved(path, 0);
            var grid = app.ViewPart<DataGrid>("dgObservedData");

            // "19x5" cannot be parsed as a year, so the conversion message appears and the editor
            // stays open.
            AppDriver.EditCell(grid, 0, "Year", "19x5");
            Assert.Contains(Resource.Text(Resource.Key.Message_UnableConvertValue), app.Message());
            Assert.True(AppDriver.IsEditing(grid, "Year")); // the refused edit is not committed
            grid.CancelEdit(); // Esc closes the refused editor
            Assert.Equal("1950", Column(grid, "Year")[0]);
            // Row 1 already holds 1951, so moving row 0 to that year is refused in the same way.
            AppDriver.EditCell(grid, 0, "Year", "1951");
            Assert.Contains(Resource.Text(Resource.Key.Message_YearAlreadyExists), app.Message());
            Assert.True(AppDriver.IsEditing(grid, "Year"));
            grid.CancelEdit();
            // 1945 is free and commits; the row keeps its place at index 0, as the check below
            // shows.
            AppDriver.EditCell(grid, 0, "Year", "1945");
            AppDriver.EditCell(grid, 1, "QYearAverage", "15.5");
            // Clearing a value blanks its date cell. / Очистка значения очищает его дату.
            Assert.Equal("1951.08.04", Column(grid, "QMomentYearMin_Date")[1]);
            // An empty text clears the minimum, which becomes NaN in the saved model.
            AppDriver.EditCell(grid, 1, "QMomentYearMin", "");
            Assert.Equal("", Column(grid, "QMomentYearMin_Date")[1]);

            Assert.Equal(new[] { "1945", "1951" }, Column(grid, "Year"));
            var years = Saved(app).Posts[0].ObservedData;
            Assert.Equal(new[] { 1945, 1951 }, years.Select(s => s.Year));
            Assert.Equal(15.5, years[1].QYearAverage);
            // NaN marks an absent value in the model.
            Assert.True(double.IsNaN(years[1].QMomentYearMin));
        }

        [AvaloniaFact]
        public void J30_NoteIsPickedInItsDialogAndRefusedOnAnEmptyValue()
        {
            var app = OpenObserved(path, 0);
            var grid = app.ViewPart<DataGrid>("dgObservedData");

            // 1951 has no maximum value, so its note cell gives the empty-value message and the
            // note dialog never opens.
            AppDriver.EditCell(grid, 1, "QMomentYearMax_Note", null);
            Assert.Contains(Resource.Text(Resource.Key.Message_TargetValueIsEmpty_Note), app.Message());
            Assert.False(app.IsOpen<Dialog_SelectNote>());
            Assert.Equal(new[] { "2", "" }, Column(grid, "QMomentYearMax_Note"));

            // Row 0 (1950) has an average, so a null text opens Dialog_SelectNote instead of
            // typing a note.
            AppDriver.EditCell(grid, 0, "QYearAverage_Note", null);
            var dlg = app.Dialog<Dialog_SelectNote>();
            // The radio button at index 3 gives note 3, which both the grid and the saved model
            // show below.
            AppDriver.Click(dlg.GetLogicalDescendants().OfType<RadioButton>().ElementAt(3));
            AppDriver.Press(dlg, CommonKey.Button_OK);

            Assert.Equal("3", Column(grid, "QYearAverage_Note")[0]);
            Assert.Equal(3, Saved(app).Posts[0].ObservedData[0].QYearAverage_Note);
        }

        [AvaloniaFact]
        public void J31_DailyDischargesAreEditedInTheirDialogAndTextIsIgnored()
        {
            var app = OpenObserved(path, 5);
            var grid = app.ViewPart<DataGrid>("dgObservedData");
            // QDaysCount counts the stored daily values: 1950 has the single QDay[0] set in
            // OpenSample, and 1951 has none.
            Assert.Equal(new[] { "1", "0" }, Column(grid, "QDaysCount"));

            AppDriver.EditCell(grid, 0, "QDaysCount", null);
            var dlg = app.Dialog<Dialog_QDayDataGrid>();
            var days = dlg.GetLogicalDescendants().OfType<DataGrid>().Single();
            // The day rows are laid out within the grid, the first showing 1 January's stored value.
            var firstRow = days.GetVisualDescendants().OfType<DataGridRow>().Single(r => r.Index == 0);
            // The row must have a height and its bottom edge must lie within the grid's height.
            Assert.True(firstRow.Bounds.Height > 0 && firstRow.TranslatePoint(new Point(0, firstRow.Bounds.Height), days).Value.Y <= days.Bounds.Height);
            Assert.Contains(firstRow.GetVisualDescendants().OfType<TextBlock>(), t => t.Text == "50.5" && t.IsEffectivelyVisible);
            // Row 0 of the day grid is the first day. The text "abc" on row 1 is dropped without a
            // message.
            AppDriver.EditCell(days, 0, "QMonth_03", "7.5");
            AppDriver.EditCell(days, 1, "QMonth_03", "abc");
            AppDriver.Press(dlg, CommonKey.Button_OK);

            // The count rises from 1 to 2: the stored first value plus the new 7.5. The ignored
            // text adds nothing.
            Assert.Equal(new[] { "2", "0" }, Column(grid, "QDaysCount"));
            double[] qday = Saved(app).Posts[0].ObservedData[0].QDay;
            // QDay keeps 31 slots per month, so the third month's first day is index 2 × 31 = 62
            // and its second day is 63. Slot 63 stays NaN after the ignored text.
            Assert.Equal(7.5, qday[2 * 31]);
            Assert.True(double.IsNaN(qday[2 * 31 + 1]));
        }

        [AvaloniaFact]
        public void J32_ProlongedTypeIsChosenOnlyForAPostWithValues()
        {
            var app = OpenSample(path);
            app.Tab(3);
            var select = app.ViewPart<SomeButton>("btnSelectProlongedDataType");
            // "Lower" has no prolonged values, so the Select button is disabled for it.
            ChoosePost(app, "cbProlongedDataPostSelector", 1);
            Assert.False(select.IsEffectivelyEnabled);
            ChoosePost(app, "cbProlongedDataPostSelector", 0);

            // Type tab 0, button 0 picks the series that carries 1949's 11 and 1950's 12.5, so
            // both years are listed.
            var grid = ChooseProlongedType(app, 0, 0);
            Assert.Equal(new[] { "1949", "1950" }, Column(grid, "Year"));
            Assert.Equal(new[] { "11.0", "12.5" }, Column(grid, "ProlongedValue"));
            // The header text shown for the chosen type is the data-grid table header of type 0.
            Assert.Equal(HydroDataTypeName.GetDataGridTableHeader(0), app.ViewPart<TextBlock>("tbSelectedProlongedDataTypeName").Text);
        }

        [AvaloniaFact]
        public void J33_DeleteTypeNeedsAChosenTypeAndReachesTheFile()
        {
            var app = OpenSample(path);
            app.Tab(3);
            ChoosePost(app, "cbProlongedDataPostSelector", 0);
            // Before a type is chosen, deleting all prolonged data is disabled.
            Assert.False(app.IsEnabled("DELETE_ALL_PROLONGED_DATA"));

            ChooseProlongedType(app, 0, 0);
            app.Click("DELETE_ALL_PROLONGED_DATA");
            AppDriver.Press(app.Dialog<QuestionDLG>(), CommonKey.Button_Yes);

            // With the type deleted, the header falls back to the data-not-defined text.
            Assert.Equal(Resource.Text(Resource.Key.Message_DataNotDefined), app.ViewPart<TextBlock>("tbSelectedProlongedDataTypeName").Text);
            Assert.Empty(app.Db.ProlongedDataTable);
            // After reopening, 1950 is gone because its only value was the deleted type. 1949
            // survives on its QMonth_01 value of 3, with its average now NaN.
            var kept = SaveAndReopen(app).Posts[0].ProlongedData;
            Assert.Equal(1949, kept.Single().Year);
            Assert.True(double.IsNaN(kept[0].QYearAverage.Value));
            Assert.Equal(3, kept[0].QMonth_01.Value);
        }

        // ---- helpers ----

        /// <summary>
        /// Two posts: "Upper" with two observed years (1 January 1950's discharge 50.5, 1951's
        /// minimum 6 on 4 August) and
        /// prolonged values of two types in 1949, one in 1950; "Lower" with nothing. Written as
        /// Save writes it, opened through File › Open.
        /// </summary>
        private static AppDriver OpenSample(string path)
        {
            var db = new HydroDataBase("Basin");
            var upper = new HydroPost("10001", "Upper", string.Empty);
            upper.ObservedData.Add(new HydroDataSerie(1950) { QYearAverage = 12.5, QMomentYearMax = 80, QMomentYearMax_Note = 2, QRainFlood_Before = 3.5 });
            upper.ObservedData.Add(new HydroDataSerie(1951) { QYearAverage = 14, QMomentYearMin = 6, QMomentYearMin_Date = new DateTime(1951, 8, 4) });
            // QDay[0] is the first slot of the day array; it appears as 50.5 in the daily dialog's
            // first row and makes 1950's QDaysCount 1.
            upper.ObservedData[0].QDay[0] = 50.5;
            var p1949 = new HydroDataSerieProlonged(1949);
            p1949.QYearAverage.Value = 11;
            p1949.QYearAverage.Error = 1.5;
            p1949.QMonth_01.Value = 3;
            var p1950 = new HydroDataSerieProlonged(1950);
            p1950.QYearAverage.Value = 12.5;
            upper.ProlongedData.Add(p1949);
            upper.ProlongedData.Add(p1950);
            db.Posts.Add(upper);
            // "Lower" stays empty and serves the disabled-control and empty-grid cases.
            db.Posts.Add(new HydroPost("10002", "Lower", string.Empty));
            var app = AppDriver.Start();
            app.Open(db, path);
            return app;
        }

        /// <summary>
        /// The sample on the observed tab, post "Upper" and kind Kind chosen.
        /// </summary>
        private static AppDriver OpenObserved(string path, int kind)
        {
            var app = OpenSample(path);
            app.Tab(2);
            ChoosePost(app, "cbObservedDataPostSelector", 0);
            AppDriver.Click(app.ViewPart<FramedRadioButton>("frbObservedDataType").GetRadioButton(kind));
            return app;
        }

        private static void ChoosePost(AppDriver app, string selector, int index)
        {
            // The selection is set directly instead of through the drop-down. Pump lets the view
            // react before the next step.
            app.ViewPart<ComboBox>(selector).SelectedIndex = index;
            AppDriver.Pump();
        }

        /// <summary>
        /// Select › the type's button on tab Tab of the type dialog › OK; the dialog's OK is
        /// disabled until a type is chosen. Returns the prolonged grid.
        /// </summary>
        private static DataGrid ChooseProlongedType(AppDriver app, int tab, int index)
        {
            // The Select button is found by its localized caption inside the gbProlongedDataType
            // part.
            AppDriver.Press(app.ViewPart<Control>("gbProlongedDataType"), Resource.Text(Resource.Key.Button_Select));
            var dlg = app.Dialog<Dialog_SelectHydroDataType>();
            var tabs = dlg.GetLogicalDescendants().OfType<TabControl>().Single();
            tabs.SelectedIndex = tab;
            AppDriver.Pump();
            // The OK button must be disabled before any type is picked, which checks the dialog's
            // guard on each call.
            Assert.False(AppDriver.CanPress(dlg, CommonKey.Button_OK));
            // Items[tab] is the chosen TabItem, so index counts only that tab's radio buttons, in
            // logical order.
            AppDriver.Click(((TabItem)tabs.Items[tab]).GetLogicalDescendants().OfType<RadioButton>().ElementAt(index));
            AppDriver.Press(dlg, CommonKey.Button_OK);
            return app.ViewPart<DataGrid>("dgProlongedData");
        }

        /// <summary>
        /// The texts a grid column shows, row by row; null for a cell whose editor is open.
        /// </summary>
        private static string[] Column(DataGrid grid, string bindingPath)
        {
            DataGridColumn column = AppDriver.Column(grid, bindingPath);
            // Rows come from ItemsSource. A TextBlock gives its text, with null turned into an
            // empty text; any other content, such as an open editor, gives null.
            return ((IEnumerable)grid.ItemsSource).Cast<object>()
                .Select(row => column.GetCellContent(row) is TextBlock shown ? shown.Text ?? string.Empty : null).ToArray();
        }

        /// <summary>
        /// File › Save (its report answered); the model as written.
        /// </summary>
        private static HydroDataBase Saved(AppDriver app)
        {
            app.Click("SAVE");
            // The assertion fails unless the report after saving carries the success text.
            Assert.Contains(Resource.Text(Resource.Key.Dialog_Save_Content_SuccessfullySaved), app.Message());
            return app.Db.HydroDataBaseInstance;
        }

        /// <summary>
        /// File › Save, then File › Open of the same file; the model read back.
        /// </summary>
        private HydroDataBase SaveAndReopen(AppDriver app)
        {
            // Both Save and Open act on the same path. The returned model is the one loaded from
            // disk, so it holds only what was written.
            Saved(app);
            PickerStub.NextPath = path;
            app.Click("OPEN");
            // Message is called to take the load report; its text is not checked here.
            app.Message();
            return app.Db.HydroDataBaseInstance;
        }
    }
}
