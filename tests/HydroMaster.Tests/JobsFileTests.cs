/*
 * UI tests that start the program and drive it only through its menu commands, dialogs and grids,
 * then check what the user would see: messages, the enabled commands, the database header and the
 * files written to disk. Each test starts through AppDriver, either empty or already holding a
 * database, then clicks commands by name and answers dialogs by their button keys.
 * PickerStub.NextPath gives the path that the next file picker returns, so it must be set before
 * the step that asks the picker. Adding a river marks the database as changed, which the header
 * shows with a "*". Tests that write files use a temporary location and remove it in a finally
 * block, even when an assertion fails.
 */
using System;
using System.IO;
using System.Linq;
using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using Avalonia.Interactivity;
using Avalonia.LogicalTree;
using Avalonia.VisualTree;
using Xunit;
using Zenravo.Common;
using Zenravo.Common.UIControls;
using Zenravo.HydroMaster.Avalonia.Views;
using CommonKey = Zenravo.Common.Resource.Key;
using Key = Zenravo.HydroMaster.Resource.Key;

namespace Zenravo.HydroMaster.Tests
{
    /// <summary>
    /// Jobs J1–J14 from the started program: start, file, view, about.
    /// </summary>
    public class JobsFileTests
    {
        /// <summary>
        /// The alias Key means the program's own resource keys and CommonKey means the shared
        /// button keys, so T looks up the program's texts and dialog buttons are pressed by
        /// CommonKey.
        /// </summary>
        private static string T(Key key) => Resource.Text(key);

        /// <summary>
        /// Adds a river through Data › Rivers › Add and its properties dialog.
        /// </summary>
        private static void AddRiver(AppDriver app, string code, string name, string area = "")
        {
            // The first tab is selected first, so the helper can be called after a step that left
            // another tab open.
            app.Tab(0);
            app.Click("ADD_RIVER");
            var dlg = app.Dialog<Dialog_RiverProperties>();
            AppDriver.Type(dlg, T(Key.Dialog_RiverProperties_Code), code);
            AppDriver.Type(dlg, T(Key.Dialog_RiverProperties_RiverName), name);
            // The area is always typed; with the default empty text the field stays blank, and J11
            // passes 1234.5678 to see how the grid rounds it.
            AppDriver.Type(dlg, T(Key.Dialog_RiverProperties_AreaTotal), area);
            // After OK the river is in the database and the database counts as changed, which the
            // tests check as "Basin*" in Header.
            AppDriver.Press(dlg, CommonKey.Button_OK);
        }

        /// <summary>
        /// The database group box header: the name, with "*" while there are unsaved changes.
        /// </summary>
        private static string Header(AppDriver app) => (string)((GroupBox)app.View.Content).Header;

        /// <summary>
        /// Whether the main window draws Text, as a laid-out text block.
        /// </summary>
        private static bool IsShown(AppDriver app, string text) =>
            app.Window.GetVisualDescendants().OfType<TextBlock>().Any(t => t.Text == text && t.IsEffectivelyVisible);

        /// <summary>
        /// Answers the open QuestionDLG with the button Answer and returns its text.
        /// </summary>
        private static string Answer(AppDriver app, CommonKey answer)
        {
            var dlg = app.Dialog<QuestionDLG>();
            // The texts are read while the dialog is still open, before the answer is pressed.
            string text = AppDriver.Texts(dlg);
            AppDriver.Press(dlg, answer);
            return text;
        }

        /// <summary>
        /// Clicks the radio button captioned Caption, as a user does.
        /// </summary>
        private static void Choose(Control root, string caption)
        {
            // Single fails the test if no radio button has this caption or if more than one does,
            // so a changed caption cannot click the wrong option unnoticed.
            RadioButton rb = root.GetLogicalDescendants().OfType<RadioButton>().Single(r => r.Content as string == caption);
            // IsChecked is set and ClickEvent raised by hand, so both the checked state and any
            // Click handler see the change, as they would after a real click.
            rb.IsChecked = true;
            rb.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
            AppDriver.Pump();
        }

        private static string TempDir()
        {
            // The GUID in "N" form (32 hex digits) gives every call its own directory, so runs of
            // the same test never share files.
            string dir = Path.Combine(Path.GetTempPath(), "hm-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        /// <summary>
        /// The reader is picked by extension: a name ending in ".xml" goes to XMLFile and any other
        /// to BinaryFile with the "hmdb" tag. The check is case-sensitive, so ".XML" would go to
        /// the binary reader.
        /// </summary>
        private static HydroDataBase ReadBack(string path) => path.EndsWith(".xml")
            ? (HydroDataBase)new XMLFile().Read(path, typeof(HydroDataBase))
            : (HydroDataBase)new BinaryFile("hmdb").Read(path, typeof(HydroDataBase));

        [AvaloniaFact]
        public void J1_StartShowsMenusWithFileJobsDisabled()
        {
            var app = AppDriver.Start();

            // Before any database exists, only commands that need no database are enabled, and
            // View stays null until one is created or opened.
            Assert.Equal(Resource.Text(Resource.Key.Application_Name), app.Window.Title);
            Assert.Equal(5, app.Main.MenuItems.Count);
            Assert.True(app.IsEnabled("CREATE"));
            Assert.True(app.IsEnabled("OPEN"));
            Assert.False(app.IsEnabled("SAVE"));
            Assert.False(app.IsEnabled("PROLONG_DATA"));
            Assert.Null(app.View);
        }

        [AvaloniaFact]
        public void J2_CreateNamesTheDatabaseAndEmptyNameCreatesNothing()
        {
            var app = AppDriver.Start();

            app.Click("CREATE");
            var dlg = app.Dialog<Dialog_CreateNewDatabase>();
            // With the name still empty, OK cannot be pressed; Cancel then must leave View null.
            Assert.False(AppDriver.CanPress(dlg, CommonKey.Button_OK));
            AppDriver.Press(dlg, CommonKey.Button_Cancel);
            Assert.Null(app.View);

            app.Click("CREATE");
            dlg = app.Dialog<Dialog_CreateNewDatabase>();
            // The name field is addressed by its index 0 in the dialog.
            AppDriver.Type(dlg, 0, "Basin");
            AppDriver.Press(dlg, CommonKey.Button_OK);

            Assert.NotNull(app.View);
            Assert.Equal("Basin", app.Db.HydroDataBaseInstance.Name);
            Assert.True(app.IsEnabled("SAVE"));
            Assert.True(IsShown(app, "Basin"));
            AddRiver(app, "000000001", "Volga");
            // Adding one river turns the drawn header from "Basin" into "Basin*".
            Assert.True(IsShown(app, "Basin*"));
        }

        [AvaloniaFact]
        public void J3_OpenReadsHmdbAndXmlAndReportsAnUnreadableFile()
        {
            string dir = TempDir();
            try
            {
                var db = new HydroDataBase("Sample");
                db.Rivers.Add(new River("000000001", "Volga", string.Empty));
                db.Posts.Add(new HydroPost("70001", "Tver", "000000001"));
                // The same database is written in both formats, and bad.hmdb holds plain text that
                // neither reader can parse.
                new BinaryFile("hmdb").WriteAs(Path.Combine(dir, "s.hmdb"), db, db.GetSerializationVersion);
                new XMLFile().WriteAs(Path.Combine(dir, "s.xml"), true, db);
                File.WriteAllText(Path.Combine(dir, "bad.hmdb"), "not a database");
                var app = AppDriver.Start();

                foreach (string name in new[] { "s.hmdb", "s.xml" })
                {
                    // The path is set before OPEN is clicked, because the picker is asked during
                    // that click.
                    PickerStub.NextPath = Path.Combine(dir, name);
                    app.Click("OPEN");
                    // The message starts with the loaded river count and the loaded post count,
                    // each text followed by its number, here 1 and 1.
                    Assert.StartsWith(T(Key.Message_RiverLoaded) + "1\n" + T(Key.Message_PostLoaded) + "1", app.Message());
                    Assert.Equal("Sample", Header(app));
                    Assert.Equal("Volga", app.Db.RiversDataTable.Single().RiverName);
                    Assert.Equal(Path.Combine(dir, name), app.Db.FullFileName);
                }

                PickerStub.NextPath = Path.Combine(dir, "bad.hmdb");
                app.Click("OPEN");
                string error = app.Message();
                // A failed open reports the file name and leaves no database: View is null and
                // SAVE is disabled.
                Assert.StartsWith(T(Key.Dialog_Open_Content_UnableToRead) + "bad.hmdb", error);
                Assert.Null(app.View);
                Assert.False(app.IsEnabled("SAVE"));
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        [AvaloniaFact]
        public void J4_SaveWritesPendingGridEditsAndAFailedSaveKeepsTheMark()
        {
            string dir = TempDir();
            // The file sits in its own "sub" folder, so removing that folder later makes the
            // second save fail.
            string path = Path.Combine(dir, "sub", "basin.hmdb");
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            try
            {
                var app = AppDriver.StartWithDatabase("Basin");
                AddRiver(app, "000000001", "Volga");
                // The grid cell is edited without any further step, and ReadBack later finds
                // "Volga-2", so Save writes this edit too.
                AppDriver.EditCell(app.ViewPart<DataGrid>("dgRivers"), 0, "RiverName", "Volga-2");
                Assert.Equal("Basin*", Header(app));

                PickerStub.NextPath = path; // no path yet: Save asks as Write As does
                app.Click("SAVE");
                Assert.StartsWith(T(Key.Dialog_Save_Content_SuccessfullySaved) + "\n" + path, app.Message());
                Assert.Equal("Basin", Header(app));
                Assert.Equal("Volga-2", ReadBack(path).Rivers.Single().Name);

                AppDriver.EditCell(app.ViewPart<DataGrid>("dgRivers"), 0, "RiverName", "Volga-3");
                // Without the folder the write fails; the message says so and the header keeps
                // "Basin*" because nothing was stored.
                Directory.Delete(Path.GetDirectoryName(path), true);
                app.Click("SAVE");
                Assert.StartsWith(T(Key.Dialog_Save_Content_UnableToSave), app.Message());
                Assert.Equal("Basin*", Header(app));
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        [AvaloniaFact]
        public void J5_WriteAsChangesFileAndFormatAndRefusesAnUnknownType()
        {
            string dir = TempDir();
            try
            {
                var app = AppDriver.StartWithDatabase("Basin");
                AddRiver(app, "000000001", "Volga");

                string xml = Path.Combine(dir, "basin.xml");
                PickerStub.NextPath = xml;
                app.Click("WRITE_AS");
                Assert.StartsWith(T(Key.Dialog_Save_Content_SuccessfullySaved) + "\n" + xml, app.Message());
                // The picker appends the default extension to a name typed without one.
                Assert.Equal(".hmdb", PickerStub.SaveOptions.DefaultExtension);
                // A successful Write As switches the current file to the new path, and ReadBack
                // finds the river in it as XML.
                Assert.Equal(xml, app.Db.FullFileName);
                Assert.Equal("Volga", ReadBack(xml).Rivers.Single().Name);

                // A ".txt" name is refused: the save reports a failure, the current file stays the
                // XML one and no file is created.
                PickerStub.NextPath = Path.Combine(dir, "basin.txt");
                app.Click("WRITE_AS");
                Assert.StartsWith(T(Key.Dialog_Save_Content_UnableToSave), app.Message());
                Assert.Equal(xml, app.Db.FullFileName);
                Assert.False(File.Exists(Path.Combine(dir, "basin.txt")));
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        [AvaloniaFact]
        public void J6_CloseAsksForUnsavedChangesCancelNoAndYes()
        {
            string dir = TempDir();
            try
            {
                var app = AppDriver.StartWithDatabase("Basin");
                AddRiver(app, "000000001", "Volga");

                app.Click("CLOSE");
                // Cancel keeps the database open and its "*" mark, and the question names the
                // database.
                Assert.Contains(T(Key.Dialog_Confirm_Content1) + "Basin", Answer(app, CommonKey.Button_Cancel));
                Assert.Equal("Basin*", Header(app));

                app.Click("CLOSE");
                // No closes the database without saving, so SAVE becomes disabled again.
                Answer(app, CommonKey.Button_No);
                Assert.Null(app.View);
                Assert.False(app.IsEnabled("SAVE"));

                app.Click("CREATE");
                var dlg = app.Dialog<Dialog_CreateNewDatabase>();
                AppDriver.Type(dlg, 0, "Oka");
                AppDriver.Press(dlg, CommonKey.Button_OK);
                AddRiver(app, "000000002", "Oka");
                string path = Path.Combine(dir, "oka.hmdb");
                // The new database has no file yet, so answering Yes saves through the picker to
                // this path and then closes.
                PickerStub.NextPath = path;
                app.Click("CLOSE");
                Answer(app, CommonKey.Button_Yes);
                Assert.StartsWith(T(Key.Dialog_Save_Content_SuccessfullySaved), app.Message());
                Assert.Null(app.View);
                Assert.Equal("Oka", ReadBack(path).Rivers.Single().Name);
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        [AvaloniaFact]
        public void J7_ImportHcdAddsRiversAndPostsSkipsABadCodeAndReportsAnUnreadableFile()
        {
            string dir = TempDir();
            try
            {
                string hcd = Path.Combine(dir, "in.hcd");
                // One header line, three river rows and one post row; the river with code "12" is
                // the one counted as skipped.
                File.WriteAllLines(hcd, new[]
                {
                    "HCD;1",
                    "R;000000001;Volga;;;;1360000;;;;;;;;;",
                    "R;000000002;Oka;000000001;;;;;1500;;;;;;;",
                    "R;12;Bad;;;;;;;;;;;;;",
                    "P;70001;Kaluga;000000002;;;54.5;;;;;;;;;1900-05-01;;;;;;;;;;;;;;;;;;;;;;;"
                });
                var app = AppDriver.StartWithDatabase("Basin");

                app.Click("IMPORT");
                // The path is set after IMPORT is clicked, because the picker is only asked after
                // the settings dialog's OK.
                PickerStub.NextPath = hcd;
                AppDriver.Press(app.Dialog<Dialog_ImportHCDSettings>(), CommonKey.Button_OK);
                string report = app.Message();
                // The report lists two new rivers and one skipped river, then a blank line, then
                // one new post.
                Assert.Contains(T(Key.Message_RiverNewlyImported) + "2\n" + T(Key.Message_RiverSkipped) + "1\n\n" + T(Key.Message_PostNewlyImported) + "1", report);
                Assert.Equal(new[] { "Oka", "Volga" }, app.Db.RiversDataTable.Select(r => r.RiverName).OrderBy(n => n));
                Assert.Equal("Kaluga", app.Db.PostDataTable.Single().PostName);
                Assert.Equal("Basin*", Header(app));

                app.Click("IMPORT");
                PickerStub.NextPath = Path.Combine(dir, "missing.hcd");
                AppDriver.Press(app.Dialog<Dialog_ImportHCDSettings>(), CommonKey.Button_OK);
                // A missing file is reported by name, and the two rivers already imported remain.
                Assert.StartsWith(T(Key.Dialog_Open_Content_UnableToRead) + "missing.hcd", app.Message());
                Assert.Equal(2, app.Db.RiversDataTable.Count());
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        [AvaloniaFact]
        public void J8_ExportHcdWritesPendingEditsAndRejectsAYearThatIsNotANumber()
        {
            string dir = TempDir();
            try
            {
                var app = AppDriver.StartWithDatabase("Basin");
                AddRiver(app, "000000001", "Volga");
                AppDriver.EditCell(app.ViewPart<DataGrid>("dgRivers"), 0, "RiverName", "Volga-2");

                app.Click("EXPORT");
                var dlg = app.Dialog<Dialog_ExportHCDSettings>();
                // The year field is typed into only after "selected years" is chosen.
                Choose(dlg, T(Key.Dialog_ExportHCDSettings_SelectedYears));
                AppDriver.Type(dlg, 0, "19x0");
                AppDriver.Press(dlg, CommonKey.Button_OK);
                // "19x0" is not a number, so a message is shown and the dialog stays open for
                // another try.
                Assert.StartsWith(T(Key.Message_UnableConvertValue), app.Message());
                Assert.True(app.IsOpen<Dialog_ExportHCDSettings>());

                string hcd = Path.Combine(dir, "out.hcd");
                PickerStub.NextPath = hcd;
                AppDriver.Type(dlg, 0, "1990");
                AppDriver.Press(dlg, CommonKey.Button_OK);
                Assert.StartsWith(T(Key.Dialog_Save_Content_SuccessfullySaved) + "\n" + hcd, app.Message());
                string[] lines = File.ReadAllLines(hcd);
                Assert.Equal("HCD;1", lines[0]);
                // The export contains the grid edit "Volga-2", which was made but never saved.
                Assert.StartsWith("R;000000001;Volga-2;", lines[1]);
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        [AvaloniaFact]
        public void J9_ExitClosesTheDatabaseAndShutsDownCancelKeepsRunning()
        {
            var app = AppDriver.StartWithDatabase("Basin");
            AddRiver(app, "000000001", "Volga");
            int exits = 0;
            // Exit events are counted to see whether the program really shuts down.
            app.Lifetime.Exit += (_, _) => exits++;

            app.Click("EXIT");
            // Cancel keeps the database open, and the count stays at 0.
            Answer(app, CommonKey.Button_Cancel);
            Assert.NotNull(app.View);
            Assert.Equal(0, exits);

            app.Click("EXIT");
            // No closes the database without saving, and Exit fires exactly once.
            Answer(app, CommonKey.Button_No);
            Assert.Null(app.View);
            Assert.Equal(1, exits);
        }

        [AvaloniaFact]
        public void J10_ClosingTheWindowClosesTheDatabaseFirstCancelKeepsTheWindow()
        {
            var app = AppDriver.StartWithDatabase("Basin");
            AddRiver(app, "000000001", "Volga");

            // Closing the window asks the same question; Cancel keeps both the window and the
            // database.
            app.Window.Close();
            Answer(app, CommonKey.Button_Cancel);
            Assert.True(app.Window.IsVisible);
            Assert.NotNull(app.View);

            app.Window.Close();
            Answer(app, CommonKey.Button_No);
            Assert.Null(app.View);
            Assert.False(app.Window.IsVisible);
        }

        /// <summary>
        /// Texts shown in the cells of Grid.
        /// </summary>
        private static string[] Cells(DataGrid grid) =>
            grid.GetVisualDescendants().OfType<DataGridCell>().SelectMany(c => c.GetVisualDescendants().OfType<TextBlock>())
                .Select(t => t.Text).ToArray();

        [AvaloniaFact]
        public void J11_DataToleranceRedrawsNumbersAndABadValueKeepsTheOldOne()
        {
            try
            {
                var app = AppDriver.StartWithDatabase("Basin");
                AddRiver(app, "000000001", "Volga", "1234.5678");
                // At the default tolerance of 3 the area 1234.5678 is drawn as "1235".
                Assert.Contains("1235", Cells(app.ViewPart<DataGrid>("dgRivers")));

                app.Click("TOLERANCE");
                var dlg = app.Dialog<Dialog_DataTolerance>();
                // The value 20 is rejected with a conversion message; Cancel then keeps the old
                // value 3.
                AppDriver.Type(dlg, 0, "20");
                AppDriver.Press(dlg, CommonKey.Button_OK);
                Assert.StartsWith(T(Key.Message_UnableConvertValue), app.Message());
                AppDriver.Press(dlg, CommonKey.Button_Cancel);
                Assert.Equal(3, Resource.DesiredCapacity);

                app.Click("TOLERANCE");
                dlg = app.Dialog<Dialog_DataTolerance>();
                AppDriver.Type(dlg, 0, "6");
                AppDriver.Press(dlg, CommonKey.Button_OK);
                Assert.Equal(6, Resource.DesiredCapacity);
                // After 6 is accepted the grid is redrawn at once, and the same area shows as
                // "1234.57".
                Assert.Contains("1234.57", Cells(app.ViewPart<DataGrid>("dgRivers")));
            }
            finally
            {
                // DesiredCapacity is static and shared by every test, so it is set back to 3 even
                // when an assertion fails.
                Resource.DesiredCapacity = 3;
            }
        }

        [AvaloniaFact]
        public void J12_J13_CollapseShrinksColumnsExpandRestoresThemAndBothNeedAGrid()
        {
            string path = Path.Combine(Path.GetTempPath(), "j12-" + Guid.NewGuid() + ".hmdb");
            try
            {
                var db = new HydroDataBase("Basin");
                var post = new HydroPost("10001", "Upper", string.Empty);
                post.ObservedData.Add(new HydroDataSerie(1950) { QYearAverage = 12.5, QMomentYearMax = 80 });
                db.Posts.Add(post);
                var app = AppDriver.Start();
                app.Open(db, path);

                app.Tab(2); // observed data: no data kind chosen, no grid
                Assert.False(app.IsEnabled("COLLAPSE"));
                Assert.False(app.IsEnabled("EXPAND"));

                // Choosing a post and then the first data type creates the observed data grid that
                // both commands work on.
                app.ViewPart<ComboBox>("cbObservedDataPostSelector").SelectedIndex = 0;
                AppDriver.Pump();
                AppDriver.Click(app.ViewPart<FramedRadioButton>("frbObservedDataType").GetRadioButton(0));
                var grid = app.ViewPart<DataGrid>("dgObservedData");
                // The widths are copied into an array before the collapse, so the expand is
                // compared with the widths from before it.
                double[] before = grid.Columns.Select(c => c.ActualWidth).ToArray();

                app.Click("COLLAPSE");
                Assert.True(grid.Columns.Sum(c => c.ActualWidth) < before.Sum());

                app.Click("EXPAND");
                // Expand must restore each column's width exactly, not just make the columns wider
                // again.
                Assert.Equal(before, grid.Columns.Select(c => c.ActualWidth).ToArray());
            }
            finally
            {
                File.Delete(path);
            }
        }

        [AvaloniaFact]
        public void J14_AboutShowsTheProgramText()
        {
            var app = AppDriver.Start();

            app.Click("ABOUT");
            // About opens a MessageDLG whose title and first two content lines come from the
            // program's resources.
            var box = app.Dialog<MessageDLG>();
            Assert.Equal(T(Key.Dialog_About_Title), box.Title);
            Assert.StartsWith(T(Key.Dialog_About_Content1) + "\n" + T(Key.Dialog_About_Content2), app.Message());
        }
    }
}
