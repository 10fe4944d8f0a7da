using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Controls.Platform;
using Avalonia.Headless;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.LogicalTree;
using Avalonia.Platform.Storage;
using Avalonia.ReactiveUI;
using Avalonia.Threading;
using Avalonia.VisualTree;
using Xunit;
using Zenravo.HydroMaster.Avalonia;
using Zenravo.HydroMaster.Avalonia.ViewModels;
using Zenravo.HydroMaster.Avalonia.Views;

[assembly: Avalonia.Headless.AvaloniaTestApplication(typeof(Zenravo.HydroMaster.Tests.TestAppBuilder))]
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Zenravo.HydroMaster.Tests
{
    /// <summary>
    /// The program's own App on the headless platform; file pickers answer with PickerStub.NextPath.
    /// </summary>
    public static class TestAppBuilder
    {
        /// <summary>
        /// Each test gets a new App with a classic desktop lifetime, so the App's own start
        /// creates the main window. The builder's lifetime field has no public setter.
        /// </summary>
        public static AppBuilder BuildAvaloniaApp()
        {
            AppBuilder builder = AppBuilder.Configure<App>()
                .UseHeadless(new AvaloniaHeadlessPlatformOptions { UseHeadlessDrawing = true })
                .UseReactiveUI()
                .AfterSetup(_ => BindPicker());
            typeof(AppBuilder).GetField("_lifetime", BindingFlags.NonPublic | BindingFlags.Instance)
                .SetValue(builder, new ClassicDesktopStyleApplicationLifetime { ShutdownMode = ShutdownMode.OnExplicitShutdown });
            return builder;
        }

        // The locator's binding API is left out of Avalonia's reference assemblies.
        private static void BindPicker()
        {
            object locator = typeof(AvaloniaLocator).GetProperty("CurrentMutable").GetValue(null);
            object helper = locator.GetType().GetMethod("Bind").MakeGenericMethod(typeof(IStorageProviderFactory)).Invoke(locator, null);
            helper.GetType().GetMethod("ToConstant").MakeGenericMethod(typeof(PickerStub)).Invoke(helper, new object[] { new PickerStub() });
        }
    }

    /// <summary>
    /// Drives the started program as a user: menu items, dialogs, buttons, text boxes.
    /// </summary>
    internal sealed class AppDriver
    {
        public readonly ClassicDesktopStyleApplicationLifetime Lifetime = (ClassicDesktopStyleApplicationLifetime)Application.Current.ApplicationLifetime;
        public readonly MainWindow Window;

        public MainViewModel Main => (MainViewModel)((Control)Window.Content).DataContext;
        public HydroDataBaseViewModel Db => Main.HydroDataBaseItems.Count > 0 ? Main.HydroDataBaseItems[0] : null;
        public HydroDataBaseView View => Main.OpenedHydroDataBaseView;

        /// <summary>
        /// Starts as the program does: the App's own start creates the main window.
        /// </summary>
        public static AppDriver Start()
        {
            var driver = new AppDriver();
            driver.Window.Show();
            Pump();
            return driver;
        }

        private AppDriver()
        {
            Window = (MainWindow)Lifetime.MainWindow;
        }

        /// <summary>
        /// Starts the program and creates an empty database named Name through File › Create.
        /// </summary>
        public static AppDriver StartWithDatabase(string name)
        {
            var app = Start();
            app.Click("CREATE");
            var dlg = app.Dialog<Dialog_CreateNewDatabase>();
            Type(dlg, 0, name);
            Press(dlg, Zenravo.Common.Resource.Key.Button_OK);
            return app;
        }

        /// <summary>
        /// Writes Database to Path as File › Save does and opens it through File › Open, answering
        /// the loaded-counts message.
        /// </summary>
        public void Open(HydroDataBase database, string path)
        {
            database.KillEmptyQDay();
            new Zenravo.Common.BinaryFile(Zenravo.Common.Resource.Text(Zenravo.Common.Resource.Key.Pattern_HMDB)).WriteAs(path, database, database.GetSerializationVersion);
            database.RestoreEmptyQDay();
            PickerStub.NextPath = path;
            Click("OPEN");
            Message();
        }

        /// <summary>
        /// A left mouse click in the middle of an enabled control (icon, radio or check box).
        /// </summary>
        public static void Click(Control control)
        {
            Assert.True(control.IsEffectivelyEnabled, control + " is disabled");
            var window = (Window)TopLevel.GetTopLevel(control);
            Point centre = control.TranslatePoint(new Point(control.Bounds.Width / 2, control.Bounds.Height / 2), window).Value;
            window.MouseDown(centre, MouseButton.Left);
            window.MouseUp(centre, MouseButton.Left);
            Pump();
        }

        public static void Pump()
        {
            for (int i = 0; i < 20; i++)
            {
                Dispatcher.UIThread.RunJobs();
            }
        }

        /// <summary>
        /// Pumps until Condition holds, for at most two seconds: some continuations (an awaited
        /// command's end) arrive from the thread pool.
        /// </summary>
        public static bool WaitFor(Func<bool> condition)
        {
            for (int i = 0; i < 200 && !condition(); i++)
            {
                System.Threading.Thread.Sleep(10);
                Pump();
            }
            return condition();
        }

        public MenuItem Menu(string name)
        {
            IEnumerable<MenuItem> all(IEnumerable<object> items) =>
                items.OfType<MenuItem>().SelectMany(m => new[] { m }.Concat(all(m.Items.Cast<object>())));
            return all(Main.MenuItems.Cast<object>()).Single(m => m.Name == name);
        }

        /// <summary>
        /// Runs a menu item's command, as a click on the item does.
        /// </summary>
        public void Click(string menuName)
        {
            MenuItem item = Menu(menuName);
            Assert.True(WaitFor(() => item.Command.CanExecute(null)), menuName + " is disabled");
            item.Command.Execute(null);
            Pump();
        }

        public bool IsEnabled(string menuName) => Menu(menuName).Command.CanExecute(null);

        /// <summary>
        /// The topmost open dialog of type T.
        /// </summary>
        public T Dialog<T>() where T : Window
        {
            WaitFor(() => Lifetime.Windows.OfType<T>().Any());
            T dialog = Lifetime.Windows.OfType<T>().LastOrDefault();
            Assert.True(dialog != null, typeof(T).Name + " is not open");
            return dialog;
        }

        public bool IsOpen<T>() where T : Window
        {
            Pump();
            return Lifetime.Windows.OfType<T>().Any();
        }

        /// <summary>
        /// Every text the window shows (labels, text blocks, text boxes), in tree order.
        /// </summary>
        public static string Texts(Control root) =>
            string.Join("\n", root.GetLogicalDescendants().Select(c => c switch
            {
                TextBlock tb => tb.Text,
                Label lb when lb.Content is string s => s,
                TextBox tx => tx.Text,
                _ => null
            }).Where(t => !string.IsNullOrEmpty(t)));

        /// <summary>
        /// Clicks the enabled button whose caption is Caption.
        /// </summary>
        public static void Press(Control root, string caption)
        {
            Button button = root.GetLogicalDescendants().OfType<Button>().Distinct()
                .Single(b => (b.Content as TextBlock)?.Text == caption || b.Content as string == caption);
            Assert.True(button.IsEffectivelyEnabled, caption + " is disabled");
            button.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
            Pump();
        }

        public static void Press(Control root, Zenravo.Common.Resource.Key caption) => Press(root, Zenravo.Common.Resource.Text(caption));

        public static bool CanPress(Control root, Zenravo.Common.Resource.Key caption) =>
            root.GetLogicalDescendants().OfType<Button>().Distinct()
                .Single(b => (b.Content as TextBlock)?.Text == Zenravo.Common.Resource.Text(caption)).IsEffectivelyEnabled;

        /// <summary>
        /// Types Text into the Index-th text box of the window.
        /// </summary>
        public static void Type(Control root, int index, string text)
        {
            root.GetLogicalDescendants().OfType<TextBox>().ElementAt(index).Text = text;
            Pump();
        }

        /// <summary>
        /// Types Text into the InputTextBox captioned Caption (a shown tab's content is met twice
        /// in the logical tree).
        /// </summary>
        public static void Type(Control root, string caption, string text)
        {
            root.GetLogicalDescendants().OfType<Zenravo.Common.UIControls.InputTextBox>().Distinct()
                .Single(i => (i.Children[0] as Label)?.Content as string == caption).SetText(text);
            Pump();
        }

        /// <summary>
        /// A private field of the database view, such as "dgRivers" or "tbHydroDatabase".
        /// </summary>
        public T ViewPart<T>(string name) =>
            (T)typeof(HydroDataBaseView).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(View);

        /// <summary>
        /// Shows tab Index of the database view (0 rivers, 1 posts, 2 observed, 3 prolonged).
        /// </summary>
        public void Tab(int index)
        {
            ViewPart<TabControl>("tbHydroDatabase").SelectedIndex = index;
            Pump();
        }

        public static DataGridColumn Column(DataGrid grid, string path) =>
            grid.Columns.Single(c => ((global::Avalonia.Data.Binding)c.ClipboardContentBinding).Path == path);

        /// <summary>
        /// Starts editing a cell as a double click does (the grid raises BeginningEdit); with Text
        /// it types into the cell's editor and commits (the grid raises CellEditEnding).
        /// </summary>
        public static void EditCell(DataGrid grid, int row, string path, string text)
        {
            DataGridColumn column = Column(grid, path);
            grid.SelectedIndex = row;
            grid.CurrentColumn = column;
            grid.ScrollIntoView(grid.SelectedItem, column);
            Pump();
            grid.BeginEdit();
            Pump();
            if (text != null)
            {
                if (column.GetCellContent(grid.SelectedItem) is TextBox editor)
                {
                    editor.Text = text;
                }
                grid.CommitEdit();
                Pump();
            }
        }

        /// <summary>
        /// Whether the selected row's cell of the column Path shows its editor: a text box, or a
        /// check box that takes clicks.
        /// </summary>
        public static bool IsEditing(DataGrid grid, string path) =>
            Column(grid, path).GetCellContent(grid.SelectedItem) is TextBox or CheckBox { IsHitTestVisible: true };

        /// <summary>
        /// Clicks the Selected check box cell of a row, as a user does: the cell's editor toggles
        /// and the edit is committed.
        /// </summary>
        public static void Tick(DataGrid grid, int row)
        {
            EditCell(grid, row, "Selected", null);
            var box = (CheckBox)Column(grid, "Selected").GetCellContent(grid.SelectedItem);
            box.IsChecked = !box.IsChecked;
            grid.CommitEdit();
            Pump();
        }

        /// <summary>
        /// Answers the open message box (MessageDLG) with its button and returns its text.
        /// </summary>
        public string Message()
        {
            var box = Dialog<Zenravo.Common.UIControls.MessageDLG>();
            string text = Texts(box);
            Press(box, Zenravo.Common.Resource.Key.Button_OK);
            return text;
        }
    }

    /// <summary>
    /// File picker of the test windows: answers with NextPath (once), or with nothing, and keeps
    /// the save options it was given. Avalonia's storage interfaces can't be implemented in code,
    /// so DispatchProxy implements them.
    /// </summary>
    internal sealed class PickerStub : IStorageProviderFactory
    {
        public static string NextPath;
        public static FilePickerSaveOptions SaveOptions;

        public IStorageProvider CreateProvider(TopLevel topLevel) => DispatchProxy.Create<IStorageProvider, Provider>();

        private static string Take()
        {
            string path = NextPath;
            NextPath = null;
            return path;
        }

        public class Provider : DispatchProxy
        {
            protected override object Invoke(MethodInfo method, object[] args)
            {
                switch (method.Name)
                {
                    case "get_CanOpen":
                    case "get_CanSave":
                        return true;
                    case "OpenFilePickerAsync":
                        string open = Take();
                        return Task.FromResult<IReadOnlyList<IStorageFile>>(open == null ? Array.Empty<IStorageFile>() : new[] { File(open) });
                    case "SaveFilePickerAsync":
                        SaveOptions = (FilePickerSaveOptions)args[0];
                        string save = Take();
                        return Task.FromResult(save == null ? null : File(save));
                    case "TryGetFolderFromPathAsync":
                        return Task.FromResult<IStorageFolder>(null);
                    default:
                        throw new NotSupportedException(method.Name);
                }
            }
        }

        public class PickedFile : DispatchProxy
        {
            public string FilePath;

            protected override object Invoke(MethodInfo method, object[] args) => method.Name switch
            {
                "get_Name" => System.IO.Path.GetFileName(FilePath),
                "get_Path" => new Uri(FilePath),
                "Dispose" => null,
                _ => throw new NotSupportedException(method.Name)
            };
        }

        private static IStorageFile File(string path)
        {
            IStorageFile file = DispatchProxy.Create<IStorageFile, PickedFile>();
            ((PickedFile)(object)file).FilePath = path;
            return file;
        }
    }
}
