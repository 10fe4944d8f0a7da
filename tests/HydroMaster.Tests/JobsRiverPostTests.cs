/*
 * Drives the started program through the rivers tab (index 0) and posts tab (index 1) of a
 * database view. Actions are reached by menu item names, tab icons, grid cell edits and dialogs,
 * and each test checks the rows shown, the messages raised and the model under app.Db. The private
 * helpers wrap repeated gestures: AddRiver and AddPost fill and confirm property dialogs, Pick
 * selects an owner, Select sets grid selections, Icon invokes a tab icon, and SaveCloseReopen
 * makes a round trip through a file. Most tests start from an empty "Basin" database. J20 and J24
 * open a model written to a temporary path.
 */
using System.IO;
using System.Linq;
using Avalonia;
using Avalonia.Automation.Peers;
using Avalonia.Automation.Provider;
using Avalonia.Controls;
using Avalonia.Headless;
using Avalonia.Headless.XUnit;
using Avalonia.Input;
using Avalonia.LogicalTree;
using Xunit;
using Zenravo.HydroMaster.Avalonia.ViewModels;
using Zenravo.HydroMaster.Avalonia.Views;
using CommonKey = Zenravo.Common.Resource.Key;
using Key = Zenravo.HydroMaster.Resource.Key;

namespace Zenravo.HydroMaster.Tests
{
    /// <summary>
    /// Jobs J15–J25 from the started program: rivers and posts, by menu items, icons and grid cells.
    /// </summary>
    public class JobsRiverPostTests
    {
        /// <summary>
        /// Dialog fields and expected messages are matched by these localized texts rather than by
        /// control names.
        /// </summary>
        private static string T(Key key) => Resource.Text(key);

        /// <summary>
        /// Clicks a tab icon of the database view (a field of HydroDataBaseView) through the
        /// button's own click, as its automation peer does.
        /// </summary>
        private static void Icon(AppDriver app, string name)
        {
            Button icon = app.ViewPart<Button>(name);
            // The test fails with the icon's name when its command never reports that it can
            // execute, so a disabled icon shows as a failure rather than a silent no-op.
            Assert.True(AppDriver.WaitFor(() => icon.Command.CanExecute(null)), name + " is disabled");
            ((IInvokeProvider)ControlAutomationPeer.CreatePeerForElement(icon)).Invoke();
            // Pump lets the invoked action and any dialog it opens be processed before the caller
            // looks for them.
            AppDriver.Pump();
        }

        /// <summary>
        /// Picks the entry starting with Text in whichever combo box of the dialog lists it.
        /// </summary>
        private static void Pick(Control dialog, string text)
        {
            // First throws when no combo box lists a matching entry, so a wrong owner code fails
            // at the pick itself.
            ComboBox box = dialog.GetLogicalDescendants().OfType<ComboBox>()
                .First(c => c.Items.OfType<string>().Any(i => i.StartsWith(text)));
            // Entries are matched by prefix. Callers pass the code followed by " |", so the code
            // must end where the entry's code ends.
            box.SelectedItem = box.Items.OfType<string>().First(i => i.StartsWith(text));
            AppDriver.Pump();
        }

        /// <summary>
        /// Rivers › Add: fills the river dialog and presses OK.
        /// </summary>
        private static void AddRiver(AppDriver app, string code, string name, string owner = null)
        {
            // Tab 0 is the rivers tab. Switching first lets AddRiver follow work done on the posts
            // tab.
            app.Tab(0);
            app.Click("ADD_RIVER");
            var dlg = app.Dialog<Dialog_RiverProperties>();
            AppDriver.Type(dlg, T(Key.Dialog_RiverProperties_Code), code);
            AppDriver.Type(dlg, T(Key.Dialog_RiverProperties_RiverName), name);
            // A null owner leaves the owner box as the dialog opened it.
            if (owner != null)
            {
                Pick(dlg, owner + " |");
            }
            AppDriver.Press(dlg, CommonKey.Button_OK);
        }

        /// <summary>
        /// Posts › Add: fills the post dialog and presses OK.
        /// </summary>
        private static void AddPost(AppDriver app, string code, string name, string owner = null)
        {
            // Tab 1 is the posts tab, so AddPost can follow river work.
            app.Tab(1);
            app.Click("ADD_POST");
            var dlg = app.Dialog<Dialog_PostProperties>();
            AppDriver.Type(dlg, T(Key.Dialog_PostProperties_Code), code);
            AppDriver.Type(dlg, T(Key.Dialog_PostProperties_PostName), name);
            if (owner != null)
            {
                Pick(dlg, owner + " |");
            }
            AppDriver.Press(dlg, CommonKey.Button_OK);
        }

        /// <summary>
        /// File › Write As to Path, File › Close, File › Open of Path.
        /// </summary>
        private static void SaveCloseReopen(AppDriver app, string path)
        {
            // PickerStub.NextPath is the path the file picker returns. It is set before both Write
            // As and Open, since each uses the picker.
            PickerStub.NextPath = path;
            app.Click("WRITE_AS");
            // The report after Write As names the target path.
            Assert.Contains(path, app.Message());
            app.Click("CLOSE");
            // After Close no view remains, so the following Open has to load the database from
            // disk.
            Assert.Null(app.View);
            PickerStub.NextPath = path;
            app.Click("OPEN");
            Assert.Contains(T(Key.Message_RiverLoaded), app.Message());
            Assert.NotNull(app.View);
        }

        /// <summary>
        /// Radio buttons come in logical order, so index 0 is the dialog's first choice.
        /// </summary>
        private static RadioButton Radio(Window dialog, int index) =>
            dialog.GetLogicalDescendants().OfType<RadioButton>().ElementAt(index);

        /// <summary>
        /// Selects the given rows of the grid (none clears the selection), as Ctrl+clicks do.
        /// </summary>
        private static void Select(DataGrid grid, params int[] rows)
        {
            // Clearing first makes the selection exactly the given rows; with no rows, the grid
            // ends with nothing selected.
            grid.SelectedItems.Clear();
            foreach (int row in rows)
            {
                // Rows are taken by index from ItemsSource, which must be an IList.
                grid.SelectedItems.Add(((System.Collections.IList)grid.ItemsSource)[row]);
            }
            AppDriver.Pump();
        }

        [AvaloniaFact]
        public void J15_AddRiverRefusesUsedCodeAndReachesModel()
        {
            var app = AppDriver.StartWithDatabase("Basin");
            AddRiver(app, "000000001", "Volga");

            // AddRiver left the view on tab 0, so ADD_RIVER can be clicked directly.
            app.Click("ADD_RIVER");
            var dlg = app.Dialog<Dialog_RiverProperties>();
            AppDriver.Type(dlg, T(Key.Dialog_RiverProperties_Code), "000000001");
            AppDriver.Type(dlg, T(Key.Dialog_RiverProperties_RiverName), "Oka");
            AppDriver.Press(dlg, CommonKey.Button_OK);
            // The code is already used by Volga. The message appears and the dialog stays open
            // with its entries.
            Assert.Contains(T(Key.Message_CodeAlreadyExists), app.Message());
            Assert.True(app.IsOpen<Dialog_RiverProperties>());
            // Only the code is typed again; the name Oka stays from the first try.
            AppDriver.Type(dlg, T(Key.Dialog_RiverProperties_Code), "000000002");
            AppDriver.Type(dlg, T(Key.Dialog_RiverProperties_AreaTotal), "245");
            // Oka gets Volga as its owner, which raises Volga's ChildrenRiverCount to 1.
            Pick(dlg, "000000001 |");
            AppDriver.Press(dlg, CommonKey.Button_OK);

            var grid = app.ViewPart<DataGrid>("dgRivers");
            // After OK, the new row is the grid's selected item.
            var oka = (RiversViewModel)grid.SelectedItem;
            Assert.Equal(("000000002", "Oka", "000000001"), (oka.Code, oka.RiverName, oka.OwnerCode));
            Assert.Equal(1, app.Db.RiversDataTable[0].ChildrenRiverCount);
            app.Tab(1);
            River river = app.Db.HydroDataBaseInstance.Rivers.Single(r => r.Code == "000000002");
            Assert.Equal(245, river.AreaTotal);
        }

        [AvaloniaFact]
        public void J16_EraseRiversKeepsRiverWithTributaryAndErasesTheOther()
        {
            var app = AppDriver.StartWithDatabase("Basin");
            AddRiver(app, "000000001", "Volga");
            AddRiver(app, "000000002", "Oka", "000000001");
            var grid = app.ViewPart<DataGrid>("dgRivers");

            // Row 0 is Volga, which owns Oka. Erasing it is refused before any question is asked.
            Select(grid, 0);
            Icon(app, "iconEraseRivers");
            Assert.Contains(T(Key.Message_ImpossibleEraseRiverWithChildrenRiver), app.Message());
            Assert.False(app.IsOpen<Zenravo.Common.UIControls.QuestionDLG>());

            // Row 1 is Oka, which has no tributary. The ERASE_RIVER menu item reaches the same
            // erase as the icon.
            Select(grid, 1);
            app.Click("ERASE_RIVER");
            var question = app.Dialog<Zenravo.Common.UIControls.QuestionDLG>();
            // The question names each row as code, " | " and name, followed by a question mark.
            Assert.Contains(T(Key.Dialog_EraseRivers_Content1) + "000000002 | Oka?", AppDriver.Texts(question));
            AppDriver.Press(question, CommonKey.Button_Yes);
            Assert.Contains(T(Key.Dialog_EraseRivers_Content6) + "000000002 | Oka", app.Message());

            Assert.Equal(new[] { "Volga" }, grid.ItemsSource.Cast<RiversViewModel>().Select(r => r.RiverName));
            app.Tab(1);
            Assert.Equal("000000001", app.Db.HydroDataBaseInstance.Rivers.Single().Code);
        }

        [AvaloniaFact]
        public void J17_RiverLinksShowTributaryAndPostForOneRiverOnly()
        {
            var app = AppDriver.StartWithDatabase("Basin");
            AddRiver(app, "000000001", "Volga");
            AddRiver(app, "000000002", "Oka", "000000001");
            AddPost(app, "10001", "Kazan", "000000001");
            app.Tab(0);
            var grid = app.ViewPart<DataGrid>("dgRivers");

            // Two selected rows give the one-record message, and no links dialog opens.
            Select(grid, 0, 1);
            Icon(app, "iconShowLinkRivers");
            Assert.Contains(T(Key.Message_OneRecord), app.Message());
            Assert.False(app.IsOpen<Dialog_RiverLinks>());

            Select(grid, 0);
            app.Click("SHOW_RIVER_LINKS");
            var links = app.Dialog<Dialog_RiverLinks>();
            string shown = AppDriver.Texts(links);
            // Volga owns both Oka and Kazan, so its tributary count and its post count are each 1.
            Assert.Contains(T(Key.Dialog_RiverLinks_ChildrenRiversCount) + "1", shown);
            Assert.Contains(T(Key.Dialog_RiverLinks_ChildrenPostsCount) + "1", shown);
            AppDriver.Press(links, CommonKey.Button_OK);
            Assert.False(app.IsOpen<Dialog_RiverLinks>());
        }

        [AvaloniaFact]
        public void J18_RiverPropertiesRefuseTextMouthDistanceAndRename()
        {
            var app = AppDriver.StartWithDatabase("Basin");
            AddRiver(app, "000000001", "Volga");
            // Tick sets row 0's Selected flag, which must survive the properties edit below.
            AppDriver.Tick(app.ViewPart<DataGrid>("dgRivers"), 0);

            Icon(app, "iconPropertiesRivers");
            var dlg = app.Dialog<Dialog_RiverProperties>();
            Assert.Contains("000000001", AppDriver.Texts(dlg));
            AppDriver.Type(dlg, T(Key.Dialog_RiverProperties_RiverName), "Volga-Kama");
            // "far" is not a number, so the mouth-distance message appears and the dialog stays
            // open.
            AppDriver.Type(dlg, T(Key.Dialog_RiverProperties_MouthDistance), "far");
            AppDriver.Press(dlg, CommonKey.Button_OK);
            Assert.Contains(T(Key.Message_UnableConvertValue_MouthDistance), app.Message());
            AppDriver.Type(dlg, T(Key.Dialog_RiverProperties_MouthDistance), "3530");
            AppDriver.Press(dlg, CommonKey.Button_OK);

            var row = (RiversViewModel)app.ViewPart<DataGrid>("dgRivers").SelectedItem;
            // Replacing the row keeps both the new name and the tick.
            Assert.Equal(("Volga-Kama", true), (row.RiverName, row.Selected));
            app.Tab(1);
            River river = app.Db.HydroDataBaseInstance.Rivers.Single();
            Assert.Equal(("Volga-Kama", 3530.0, true), (river.Name, river.MouthDistance, river.Selected));
        }

        [AvaloniaFact]
        public void J19_RiverGridEditsRefuseShortCodeAndReachSavedFile()
        {
            // The file has a fixed name in the temporary folder; the finally block removes it even
            // when an assertion fails.
            string path = Path.Combine(Path.GetTempPath(), "j19-rivers.hmdb");
            try
            {
                var app = AppDriver.StartWithDatabase("Basin");
                AddRiver(app, "000000001", "Volga");
                AddRiver(app, "000000002", "Oka");
                var grid = app.ViewPart<DataGrid>("dgRivers");

                // Row 1 (Oka) may not take Volga's code, so the editor stays open with the message
                // shown.
                AppDriver.EditCell(grid, 1, "Code", "000000001");
                Assert.Contains(T(Key.Message_CodeAlreadyExists), app.Message());
                Assert.True(AppDriver.IsEditing(grid, "Code")); // the refused edit is not committed
                grid.CancelEdit();
                // A five-digit code is refused as a river code; the codes accepted here have nine
                // digits.
                AppDriver.EditCell(grid, 0, "Code", "12345");
                Assert.Contains(T(Key.Message_IncorrectRiverCode), app.Message());
                Assert.True(AppDriver.IsEditing(grid, "Code"));
                // While the refused editor is open, the row still holds its old code.
                Assert.Equal("000000001", ((RiversViewModel)grid.SelectedItem).Code);
                // A free nine-digit code commits with no message dialog.
                AppDriver.EditCell(grid, 0, "Code", "000000007");
                Assert.False(app.IsOpen<Zenravo.Common.UIControls.MessageDLG>());
                AppDriver.EditCell(grid, 0, "RiverName", "Kama");
                AppDriver.EditCell(grid, 0, "LengthTotal", "1805");
                // The edits flag the river list as changed before it is saved.
                Assert.True(app.Db.IsRiverListChanged);

                SaveCloseReopen(app, path);
                River river = app.Db.HydroDataBaseInstance.Rivers.Single(r => r.Name == "Kama");
                // LenghtTotal is the model property behind the LengthTotal column.
                Assert.Equal(("000000007", "Kama", 1805.0), (river.Code, river.Name, river.LenghtTotal));
                Assert.Equal("000000002", app.Db.HydroDataBaseInstance.Rivers.Single(r => r.Name == "Oka").Code);
                Assert.Contains("Kama", app.ViewPart<DataGrid>("dgRivers").ItemsSource.Cast<RiversViewModel>().Select(r => r.RiverName));
            }
            finally
            {
                File.Delete(path);
            }
        }

        [AvaloniaFact]
        public void J20_RiverTypeDialogStartsAtFirstTypeForUntypedRiverAndSetsTheChoice()
        {
            string path = Path.Combine(Path.GetTempPath(), "j20-untyped.hmdb");
            try
            {
                // A file whose river has no type yet (as an import leaves it).
                var old = new HydroDataBase("Basin");
                old.Rivers.Add(new River("000000001", "Volga", string.Empty));
                var app = AppDriver.Start();
                app.Open(old, path);
                var grid = app.ViewPart<DataGrid>("dgRivers");

                // A null text opens Dialog_SelectRiverType instead of typing into the cell.
                AppDriver.EditCell(grid, 0, "Type", null);
                var dlg = app.Dialog<Dialog_SelectRiverType>();
                // For an untyped river, the dialog starts with the first type checked.
                Assert.True(Radio(dlg, 0).IsChecked);
                AppDriver.Press(dlg, CommonKey.Button_Cancel);
                Assert.False(AppDriver.IsEditing(grid, "Type")); // the type is never typed in
                AppDriver.EditCell(grid, 0, "Type", null);
                dlg = app.Dialog<Dialog_SelectRiverType>();
                // The radio button at index 3 is the fourth type, so the row shows "4" and the
                // model holds 4.
                AppDriver.Click(Radio(dlg, 3));
                AppDriver.Press(dlg, CommonKey.Button_OK);

                Assert.Equal("4", ((RiversViewModel)grid.SelectedItem).Type);
                app.Tab(1);
                Assert.Equal(4, app.Db.HydroDataBaseInstance.Rivers.Single().Type);
            }
            finally
            {
                File.Delete(path);
            }
        }

        [AvaloniaFact]
        public void J21_OwnerRiverPickedInRiverAndPostRowsButNeverItself()
        {
            var app = AppDriver.StartWithDatabase("Basin");
            AddRiver(app, "000000001", "Volga");
            AddRiver(app, "000000002", "Oka");
            AddPost(app, "10001", "Kazan");
            app.Tab(0);
            var rivers = app.ViewPart<DataGrid>("dgRivers");

            // Row 1 is Oka, whose owner is chosen through Dialog_SelectOwnerRiver.
            AppDriver.EditCell(rivers, 1, "OwnerCode", null);
            var dlg = app.Dialog<Dialog_SelectOwnerRiver>();
            // Picking Oka as its own owner leaves OK disabled.
            Pick(dlg, "000000002 |");
            Assert.False(AppDriver.CanPress(dlg, CommonKey.Button_OK));
            Pick(dlg, "000000001 |");
            AppDriver.Press(dlg, CommonKey.Button_OK);
            // Once the owner is confirmed, the cell is not left in editing.
            Assert.Equal("000000001", ((RiversViewModel)rivers.SelectedItem).OwnerCode);
            Assert.False(AppDriver.IsEditing(rivers, "OwnerCode"));

            app.Tab(1);
            var posts = app.ViewPart<DataGrid>("dgPosts");
            // Kazan, the post in row 0, may take Oka as its owner, since a post cannot be its own
            // river.
            AppDriver.EditCell(posts, 0, "OwnerCode", null);
            dlg = app.Dialog<Dialog_SelectOwnerRiver>();
            Pick(dlg, "000000002 |");
            AppDriver.Press(dlg, CommonKey.Button_OK);
            Assert.False(AppDriver.IsEditing(posts, "OwnerCode"));

            app.Tab(0);
            // Volga (row 0) now has one tributary and Oka (row 1) one post.
            Assert.Equal((1, 1), (app.Db.RiversDataTable[0].ChildrenRiverCount, app.Db.RiversDataTable[1].ChildrenPostCount));
            Assert.Equal("000000001", app.Db.HydroDataBaseInstance.Rivers.Single(r => r.Code == "000000002").OwnerCode);
            Assert.Equal("000000002", app.Db.HydroDataBaseInstance.Posts.Single().OwnerCode);
        }

        [AvaloniaFact]
        public void J22_AddPostRefusesShortCodeAndCountsOnItsRiver()
        {
            var app = AppDriver.StartWithDatabase("Basin");
            AddRiver(app, "000000001", "Volga");
            app.Tab(1);

            Icon(app, "iconAddPost");
            var dlg = app.Dialog<Dialog_PostProperties>();
            // A three-digit code is refused as a post code, and the dialog stays open.
            AppDriver.Type(dlg, T(Key.Dialog_PostProperties_Code), "123");
            AppDriver.Type(dlg, T(Key.Dialog_PostProperties_PostName), "Kazan");
            AppDriver.Press(dlg, CommonKey.Button_OK);
            Assert.Contains(T(Key.Message_IncorrectPostCode), app.Message());
            Assert.True(app.IsOpen<Dialog_PostProperties>());
            // "10001" is accepted as a post code, together with the drainage area and Volga as
            // owner.
            AppDriver.Type(dlg, T(Key.Dialog_PostProperties_Code), "10001");
            AppDriver.Type(dlg, T(Key.Dialog_PostProperties_DrainageArea), "1360000");
            Pick(dlg, "000000001 |");
            AppDriver.Press(dlg, CommonKey.Button_OK);

            var row = (HydroPostViewModel)app.ViewPart<DataGrid>("dgPosts").SelectedItem;
            Assert.Equal(("10001", "Kazan", "000000001"), (row.Code, row.PostName, row.OwnerCode));
            // The new post is counted on its owner river.
            Assert.Equal(1, app.Db.RiversDataTable.Single().ChildrenPostCount);
            app.Tab(0);
            HydroPost post = app.Db.HydroDataBaseInstance.Posts.Single();
            Assert.Equal(("10001", 1360000.0), (post.Code, post.DrainageArea));
        }

        [AvaloniaFact]
        public void J23_ErasePostsAsksFirstAndNeedsASelectedPost()
        {
            var app = AppDriver.StartWithDatabase("Basin");
            AddPost(app, "10001", "Kazan");
            AddPost(app, "10002", "Samara");
            var grid = app.ViewPart<DataGrid>("dgPosts");

            Select(grid);
            Assert.False(app.IsEnabled("ERASE_POST"));
            Select(grid, 0);
            Icon(app, "iconErasePosts");
            var question = app.Dialog<Zenravo.Common.UIControls.QuestionDLG>();
            Assert.Contains(T(Key.Dialog_ErasePosts_Content1) + "10001 | Kazan?", AppDriver.Texts(question));
            AppDriver.Press(question, CommonKey.Button_No);
            Assert.Equal(2, grid.ItemsSource.Cast<object>().Count());

            app.Click("ERASE_POST");
            AppDriver.Press(app.Dialog<Zenravo.Common.UIControls.QuestionDLG>(), CommonKey.Button_Yes);
            Assert.Contains(T(Key.Dialog_ErasePosts_Content4) + "10001 | Kazan", app.Message());
            Assert.Equal("10002", grid.ItemsSource.Cast<HydroPostViewModel>().Single().Code);
            app.Tab(0);
            Assert.Equal("10002", app.Db.HydroDataBaseInstance.Posts.Single().Code);
        }

        [AvaloniaFact]
        public void J24_PostPropertiesNeedOneRowAndReplaceIt()
        {
            // Samara gets two observed years so that replacing its row can be checked against
            // ObservedDataRecordCount.
            var db = new HydroDataBase("Basin");
            db.Posts.Add(new HydroPost("10001", "Kazan", string.Empty));
            db.Posts.Add(new HydroPost("10002", "Samara", string.Empty));
            db.Posts[1].ObservedData.Add(new HydroDataSerie(1950));
            db.Posts[1].ObservedData.Add(new HydroDataSerie(1951));
            string path = Path.Combine(Path.GetTempPath(), "j24-posts.hmdb");
            var app = AppDriver.Start();
            app.Open(db, path);
            // The file is removed right after opening; the test then uses only the open view and
            // model.
            File.Delete(path);
            app.Tab(1);
            var grid = app.ViewPart<DataGrid>("dgPosts");
            // Samara's row is ticked, and the tick must survive the properties edit.
            AppDriver.Tick(grid, 1);

            // With two rows selected, POST_PROPERTIES gives the one-record message and opens no
            // dialog.
            Select(grid, 0, 1);
            app.Click("POST_PROPERTIES");
            Assert.Contains(T(Key.Message_OneRecord), app.Message());
            Assert.False(app.IsOpen<Dialog_PostProperties>());

            Select(grid, 1);
            Icon(app, "iconPostProperties");
            var dlg = app.Dialog<Dialog_PostProperties>();
            Assert.Contains("Samara", AppDriver.Texts(dlg));
            AppDriver.Type(dlg, T(Key.Dialog_PostProperties_PostName), "Samara-2");
            AppDriver.Type(dlg, T(Key.Dialog_PostProperties_NullHeight), "27.5");
            AppDriver.Press(dlg, CommonKey.Button_OK);

            var row = (HydroPostViewModel)grid.SelectedItem;
            // A count of 2 shows that the replaced row still holds Samara's two observed years.
            Assert.Equal(("Samara-2", true, 2), (row.PostName, row.Selected, row.ObservedDataRecordCount));
            app.Tab(0);
            HydroPost post = app.Db.HydroDataBaseInstance.Posts.Single(p => p.Code == "10002");
            Assert.Equal(("Samara-2", 27.5, true), (post.PostName, post.NullHeight, post.Selected));
        }

        [AvaloniaFact]
        public void J25_PostGridEditsAndTickRefuseShortCodeAndReachSavedFile()
        {
            string path = Path.Combine(Path.GetTempPath(), "j25-posts.hmdb");
            try
            {
                var app = AppDriver.StartWithDatabase("Basin");
                AddPost(app, "10001", "Kazan");
                var grid = app.ViewPart<DataGrid>("dgPosts");

                // "1234" has four digits and is refused as a post code; the row keeps "10001"
                // while the editor is open.
                AppDriver.EditCell(grid, 0, "Code", "1234");
                Assert.Contains(T(Key.Message_IncorrectPostCode), app.Message());
                Assert.True(AppDriver.IsEditing(grid, "Code"));
                Assert.Equal("10001", ((HydroPostViewModel)grid.SelectedItem).Code);
                // The five-digit "10005" commits without a message dialog.
                AppDriver.EditCell(grid, 0, "Code", "10005");
                Assert.False(app.IsOpen<Zenravo.Common.UIControls.MessageDLG>());
                AppDriver.EditCell(grid, 0, "PostName", "Kazan-2");
                // The open date is typed as dotted year.month.day text and is read back as that
                // DateTime.
                AppDriver.EditCell(grid, 0, "OpenDate", "1950.05.01");
                // Ticking the row sets the post's Selected flag, which is checked after the round
                // trip.
                AppDriver.Tick(grid, 0);

                SaveCloseReopen(app, path);
                // After reopening, the grid is rebuilt from the file, so it has to be fetched
                // again from the view.
                Assert.Equal("Kazan-2", app.ViewPart<DataGrid>("dgPosts").ItemsSource.Cast<HydroPostViewModel>().Single().PostName);
                HydroPost post = app.Db.HydroDataBaseInstance.Posts.Single();
                Assert.Equal(("10005", "Kazan-2", true), (post.Code, post.PostName, post.Selected));
                Assert.Equal(new System.DateTime(1950, 5, 1), post.OpenDate);
            }
            finally
            {
                File.Delete(path);
            }
        }
    }
}
